/*
 * Drives an in-game NGUI menu: button handlers flip the music, sound-effect and touch-mode flags,
 * persist them through PlayerPrefs, refresh the labels in Japanese or English, and forward each
 * action to the target object with SendMessage. Awake loads the saved flags before Start writes
 * the labels, so the first labels reflect stored settings. Other methods reposition the banner,
 * main panel and change button from one vertical value, move a speed slider in quarter steps, and
 * show or hide an on-screen arrow whose pointer follows a clamped polar offset.
 */
using UnityEngine;

public class MyUIScript : MonoBehaviour {

	/// <summary>
	/// PlayerPrefs keys for the three persisted flags; loadSettings and saveSettings use the same
	/// constants so reads and writes agree.
	/// </summary>
	public const string prefKeyBGM = "prefKeyBGM";
	public const string prefKeySE = "prefKeySE";
	public const string prefKeyTouch = "prefKeyTouch";

	private MySound mySound;

    public GameObject target;
    public GameObject UI_MENU;
	public GameObject UI_MAIN;
    public GameObject slider_speed;
    public GameObject bt_change;
    public GameObject banner_wrapper;

    public UIWidget UI_Arrow;

    public UILabel labelBGM;
    public UILabel labelSE;
    public UILabel labelApps;
    public UILabel labelTouchMode;
    public UILabel labelBackToTitle;

    /// <summary>
    /// These defaults are overwritten in Awake by loadSettings, so stored values win over values
    /// set in the Inspector.
    /// </summary>
    public bool musicFlag = false;
    public bool seFlag = false;
    public bool touchModeFlag = false;
    public bool isJP = true;

    public string enMoreAppsString = "More Apps";

    /// <summary>
    /// Changes only the language flag; labels switch language at the next setLabel call, which
    /// happens in Start, when actionMenu opens the menu, or when a toggle fires.
    /// </summary>
    public void setIsJP(bool flag)
    {
        isJP = flag;
    }

	void Awake () {
		loadSettings();
	}

	// Use this for initialization
	void Start () {
		this.setLabel ();
		this.mySound = GameObject.Find ("MySound").GetComponent<MySound> ();

	}

	/// <summary>
	/// Sets absolute anchor offsets of three widgets from one base value; for pos 0 the banner gets
	/// top -320 and bottom -720, UI_MAIN 126 and 26, and bt_change 152 and 0.
	/// </summary>
	public void layoutChange(int pos){
		MyDebug.Log("layoutChange:" + pos);
		this.banner_wrapper.GetComponent<UIWidget>().topAnchor.absolute = pos - 320;
        this.banner_wrapper.GetComponent<UIWidget>().bottomAnchor.absolute = pos - 720;
		this.UI_MAIN.GetComponent<UIWidget>().topAnchor.absolute = pos + 126;
        this.UI_MAIN.GetComponent<UIWidget>().bottomAnchor.absolute = pos + 26;
		this.bt_change.GetComponent<UIWidget>().topAnchor.absolute = pos + 152;
        this.bt_change.GetComponent<UIWidget>().bottomAnchor.absolute = pos;

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setUIMain(float scale) {
        MyDebug.Log("setUIMain");
        this.UI_MAIN.transform.localScale = new Vector3(scale, scale, 1);
    }

    /// <summary>
    /// Each toggle label names the action the button would take next: while musicFlag is true the
    /// music label offers to turn music off.
    /// </summary>
    private void setLabel()
    {
        if (this.isJP)
        {
            this.labelBGM.text = this.musicFlag ? "音楽をけす" : "音楽をつける";
            this.labelSE.text = this.seFlag ? "効果音をけす" : "効果音をつける";
            this.labelApps.text = "ほかのアプリ";
            this.labelTouchMode.text = this.touchModeFlag ? "ジョイスティック\nで動かす" : "タッチ\nで動かす";
            this.labelBackToTitle.text = "タイトルに戻る";
        }
        else
        {
            this.labelBGM.text = this.musicFlag ? "Music Off" : "Music On";
            this.labelSE.text = this.seFlag ? "SE Off" : "SE On";
            this.labelApps.text = this.enMoreAppsString;
            this.labelTouchMode.text = this.touchModeFlag ? "Change to\nJoystick mode" : "Change to\nTouch mode";
            this.labelBackToTitle.text = "Back to Home";
        }
    }

    public void actionMenu() {
        MyDebug.Log("actionMenu");
        // Toggles the menu; setLabel runs before showing it so the labels match the current flags
        // and language.
        if(NGUITools.GetActive(this.UI_MENU)){
            NGUITools.SetActive(this.UI_MENU, false);
            
            if (this.target != null)
            {
                this.target.SendMessage("menuClose", this.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }else{
            setLabel();
            NGUITools.SetActive(this.UI_MENU, true);
            
            if (this.target != null)
            {
                this.target.SendMessage("menuOpen", this.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }


        this.mySound.playSEBtnCommon();
    }

    public void actionMusic()
    {
        MyDebug.Log("actionMusic");
        // Flip, relabel, persist, then notify, so the saved value and label change even when
        // target is null or has no toggleBGM receiver.
        this.musicFlag = !this.musicFlag;

        this.setLabel();
        this.saveSettings();
	
        if (this.target != null)
        {
            this.target.SendMessage("toggleBGM", this.musicFlag, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void actionSE()
    {
        MyDebug.Log("actionSE");
        this.seFlag = !this.seFlag;
        
        this.setLabel();
        this.saveSettings();
        
        if (this.target != null)
        {
            this.target.SendMessage("toggleSE", this.seFlag, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void actionTouchMode()
    {
        MyDebug.Log("actionTouchMode");
        this.touchModeFlag = !this.touchModeFlag;

        this.setLabel();
        this.saveSettings();

        if (this.target != null)
        {
            this.target.SendMessage("toggleTouchMode", this.touchModeFlag, SendMessageOptions.DontRequireReceiver);
        }
    }

	public void actionOther() {
		MyDebug.Log("actionOther");
		
		if (this.target != null)
		{
			this.target.SendMessage("moreApps", this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
    }

    public void actionBackToTitle() {
        MyDebug.Log("actionBackToTitle");

        if (this.target != null)
        {
            this.target.SendMessage("backToTitle", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Unlike actionMenu, this always hides the menu and sends menuClose to a non-null target even
    /// if the menu was already hidden, and plays no sound.
    /// </summary>
    public void actionClose() {
        MyDebug.Log("actionClose");
        NGUITools.SetActive(this.UI_MENU, false);

        if (this.target != null)
        {
            this.target.SendMessage("menuClose", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void actionSpeedUp()
    {
        MyDebug.Log("actionSpeedUp");
        // Adds a quarter step capped at 1, so 0.9 becomes 1 rather than 1.15; actionSpeedDown
        // mirrors this with a floor of 0.
        float value = Mathf.Min(1, this.slider_speed.GetComponent<UISlider>().value + 0.25f);
        this.slider_speed.GetComponent<UISlider>().value = value;
    }

    public void actionSpeedDown()
    {
        MyDebug.Log("actionSpeedDown");
        float value = Mathf.Max(0, this.slider_speed.GetComponent<UISlider>().value - 0.25f);
        this.slider_speed.GetComponent<UISlider>().value = value;
    }

    /// <summary>
    /// Forwards the slider's current value to the target without changing that value.
    /// </summary>
    public void changeSpeed()
    {
        MyDebug.Log("changeSpeed");

        float value = this.slider_speed.GetComponent<UISlider>().value;

        if (this.target != null) {
            this.target.SendMessage("changeSpeed", value, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void changeCar() {
        MyDebug.Log("changeCar");

        if (this.target != null) {
            this.target.SendMessage("changeCar", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void startSpeed()
    {
        MyDebug.Log("startSpeed");
        
        // Only a slider at exactly zero is raised to 0.5; any other value is left alone.
        if(this.slider_speed.GetComponent<UISlider>().value == 0){
            this.slider_speed.GetComponent<UISlider>().value = 0.5f;
        }
    }

    public void changeOther() {
        MyDebug.Log("changeOther");

        if (this.target != null) {
            this.target.SendMessage("changeOther", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void loadSettings()
    {
        // Missing keys default to music and sound effects on and touch mode off; any stored value
        // other than 1 reads as false.
        this.musicFlag = PlayerPrefs.GetInt(prefKeyBGM, 1) == 1;
        this.seFlag = PlayerPrefs.GetInt(prefKeySE, 1) == 1;
        this.touchModeFlag = PlayerPrefs.GetInt(prefKeyTouch, 0) == 1;
    }

    private void saveSettings()
    {
        PlayerPrefs.SetInt(prefKeyBGM, this.musicFlag ? 1 : 0);
        PlayerPrefs.SetInt(prefKeySE, this.seFlag ? 1 : 0);
        PlayerPrefs.SetInt(prefKeyTouch, this.touchModeFlag ? 1 : 0);
        
        // Save writes the preferences to disk immediately instead of waiting for the application
        // to quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Shows the arrow at (x, y) in its parent's space without moving its pointer child.
    /// </summary>
    public void show_ui_arrow(float x, float y)
    {
        NGUITools.SetActive(this.UI_Arrow.gameObject, true);

        this.UI_Arrow.transform.localPosition = new Vector3(x, y, 0);
    }

    public void hide_ui_arrow()
    {
        NGUITools.SetActive(this.UI_Arrow.gameObject, false);
    }

    /// <summary>
    /// Shows the arrow at (x, y) and offsets its child named pointer by dis along angle rad in
    /// radians, with dis capped at 45; rad 0 and dis 60 place the pointer at (45, 0, 0).
    /// </summary>
    public void change_ui_arrow(float x, float y, float rad, float dis)
    {
        MyDebug.Log("change_ui_arrow");

        NGUITools.SetActive(this.UI_Arrow.gameObject, true);
        
        this.UI_Arrow.transform.localPosition = new Vector3(x, y, 0);

        if (dis > 45)
        {
            dis = 45;
        }
        
        this.UI_Arrow.transform.Find("pointer").localPosition = new Vector3(dis * Mathf.Cos(rad), dis * Mathf.Sin(rad), 0);
    }
}
