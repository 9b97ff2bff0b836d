/*
 * Runs the play scene. It keeps one player car built from carNames, steers it by touch or by
 * joystick-style drags, turns it back at a square boundary, and follows it with the camera. Awake
 * makes sure a MySound object exists and increments the saved game count that Loading reads. Start
 * sets up the UI layout and spawns the first car. Update then steers, checks walls, eases the
 * camera and handles the Android back key. The UI handlers change speed, car, sound and input
 * mode, and each plays a button sound.
 */
using UnityEngine;

public class MainController : MonoBehaviour {

	/// <summary>
	/// targetCarType indexes this array, and changeCar and setChangeSERun react to specific
	/// indices, so the order matters.
	/// </summary>
	public static string[] carNames = new string[] {
		"akua", "basu", "box", "gomi", "hashigo", "jeep", 
		"kyukyu", "mikisa", "pato", "sports", "taxi"
	};

	MySound mySound;

	int targetCarType;
	public GameObject targetCar;
	public CarController carController;

	Vector3 targetCarToCameraPos;
	Vector3 targetCarV;

	bool isDrag;
	Vector3 startPos;
	Vector3 movePos;
	Vector3 prevPos;
	bool touchModeFlag;
	MyUIScript myUIScript;

	/// <summary>
	/// Half-width of the square play area on x and z. Past it, checkWall flips the matching
	/// velocity component.
	/// </summary>
	float toWall = 150;

	Ray ray;
	RaycastHit hit;

	void OnEnable () 
	{
		// Making this object the fall-through target lets NGUI send OnPress here for presses that
		// hit no widget.
		UICamera.fallThrough = gameObject;
	}
	void OnDisable () 
	{
		UICamera.fallThrough = null;
	}

	// Use this for initialization
	void Awake () {
		Application.targetFrameRate = 60;
		// An existing MySound object is reused, so this code creates at most one.
		if(GameObject.Find("MySound") == null){
			GameObject mySoundObj = Instantiate(Resources.Load("MySound"), 
			                              new Vector3(0, 0, 0), 
			                              Quaternion.identity) as GameObject;
			mySoundObj.name = "MySound";
		}
		mySound = GameObject.Find("MySound").GetComponent<MySound>();

		int howManyGames = PlayerPrefs.GetInt( Define.prefKeyHowManyGames, 0 );

		// Counted in Awake, so every load of this scene adds one game toward Loading's ad
		// threshold.
		howManyGames += 1;
		PlayerPrefs.SetInt( Define.prefKeyHowManyGames, howManyGames );
		PlayerPrefs.Save();
	}
	void Start () {
		mySound.playBGM1();

		myUIScript = GameObject.Find("MyUI").GetComponent<MyUIScript>();
		if( !MyUtility.isJP() )
		{
			myUIScript.setIsJP( false );
		}
		if( MyUtility.IsTablet() )
		{
			myUIScript.setUIMain( 0.7f );
		}

		float arrowPosY = 50f;
		int manualHeight = GameObject.Find("MyUI").GetComponent<UIRoot>().manualHeight;
		if(MyUtility.IsTablet())
		{
			// Converts a pixel offset into UIRoot units. For example, with manualHeight 640, a
			// screen height of 1280 and ScreenScale 1, a phone gets 50*640/1280 = 25.
			arrowPosY = 110f * MyUtility.ScreenScale() * manualHeight / Screen.height;
		}
		else
		{
			arrowPosY = 50f * MyUtility.ScreenScale() * manualHeight / Screen.height;
		}
		myUIScript.layoutChange((int)arrowPosY);

		touchModeFlag = myUIScript.touchModeFlag;

		// Camera offset from the car. Update lerps towards car position plus this offset with t =
		// deltaTime*10, about a sixth of the gap per frame at 60 fps.
		targetCarToCameraPos = new Vector3(0, 100, -120);
		targetCarV = new Vector3(1, 0, 0);
		targetCarType = 0;
		genCar();
	}
	
	// Update is called once per frame
	void Update () {

		if( touchModeFlag ) {
			detectTouch();
		}else{
			detectJoystick();
		}

		checkWall();

		// Change Camera
		Camera.main.transform.position = Vector3.Lerp(
			Camera.main.transform.position, 
			targetCar.transform.position + targetCarToCameraPos, 
			Time.deltaTime * 10
		);

		checkKeyAction();
	}


	public void menuOpen() {
		mySound.playSEBtnCommon();
	}
	public void menuClose() {
		mySound.playSEBtnCommon();
	}
	public void moreApps() {
		mySound.playSEBtnCommon();
		MyDebug.Log("moreApps");
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			if( MyUtility.IsTablet() )
			{
				Application.OpenURL(Define.webURL_IPA);
			}
			else
			{
				Application.OpenURL(Define.webURL_IPN);
			}
		}
		else
		{
			Application.OpenURL(Define.webURL_AND);
		}
	}
	public void backToTitle() {
		MyDebug.Log("backToTitle");
		mySound.playSEBtnCommon();

		// sound
		mySound.stopSERun();
		mySound.stopSE();
		mySound.stopBGM();

		Application.LoadLevel("Loading");
	}

	public void toggleBGM(bool val) {
		mySound.setIsPlayBGM(val);
		mySound.playBGM1();
		mySound.playSEBtnCommon();
	}

	public void toggleSE(bool val) {
		mySound.setIsPlaySE(val);
		mySound.playSEBtnCommon();
	}

	public void toggleTouchMode(bool val) {
		touchModeFlag = val;
		mySound.playSEBtnCommon();
	}

	public void changeSpeed(float val) {
		// Only the direction of the change picks a sound. An equal value plays none but still
		// resets the run sound.
		if(carController.speed > val){
			mySound.playSEBtnSpeedDown();
		}else if(carController.speed < val){
			mySound.playSEBtnSpeedUp();
		}
		carController.speed = val;
		setSERunSound(val);
	}

	public void changeCar() {
		targetCarType++;
		if(targetCarType >= carNames.Length){
			targetCarType = 0;
		}
		genCar();

		mySound.playSEBtnCommon();
		// Indices 4, 6 and 8 ("hashigo", "kyukyu", "pato") add an extra sound after the common
		// button sound.
		if(targetCarType == 4){
			mySound.playSECarFire();
		}else if(targetCarType == 6){
			mySound.playSECarRescue();
		}else if(targetCarType == 8){
			mySound.playSECarPolice();
		}
	}

	public void genCar() {
		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		float speed = 0f;
		// A replaced car passes its position, rotation and speed to the new one. The first call
		// starts at the origin with speed zero.
		if(targetCar != null){
			pos = targetCar.transform.position;
			rot = targetCar.transform.rotation;
			speed = carController.speed;
			Destroy(targetCar);
		}

		targetCar = Instantiate(Resources.Load("car_" + carNames[targetCarType]), 
		                                  pos, 
		                                  rot) as GameObject;
		// The tag and trigger collider let the raycast in OnPress recognise the player car.
		targetCar.tag = "targetCar";
		targetCar.GetComponent<Collider>().isTrigger = true;
		carController = targetCar.AddComponent<CarController>();
		carController.mode = 1;
		carController.carType = targetCarType;
		carController.carV = targetCarV;
		carController.speed = speed;

		mySound.stopSE();
		setChangeSERun();
		setSERunSound(speed);
	}

	private void setChangeSERun() 
	{
		if(
		   targetCarType == 1 
		   || targetCarType == 3
		   || targetCarType == 4
		   || targetCarType == 7
		   ){
			mySound.changeSERun(1);
		}else{
			mySound.changeSERun(0);
		}
	}

	private void setSERunSound(float speed) 
	{
		// The run-sound value is speed times 1.5; for example, speed 2 gives 3.
		mySound.playSERun(speed * 1.5f);
	}

	void OnPress( bool isDown ) 
	{
		if(isDown){
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// A press on the player car calls its hitTarget instead of starting a drag.
			if (Physics.Raycast(ray.origin, ray.direction, out hit) && hit.collider.tag == "targetCar"){
				hit.collider.GetComponent<CarController>().hitTarget();
			}else{
				isDrag = true;
				startPos = Input.mousePosition;
				movePos = Vector2.zero;
			}

		}else{
			if(isDrag){
				// A release within 10 pixels of the start is a tap, and the car heads from screen
				// centre toward it, with screen y mapped to world z. In touch mode movePos stays
				// zero, so every release takes this path unless the car has crashed.
				if(movePos.magnitude <= 10 && carController.crashWall == false){
					Vector3 mPos = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y) 
						- new Vector3(Screen.width * 0.5f, 0, Screen.height * 0.5f);
					targetCarV = mPos.normalized;
					carController.carV = targetCarV;
				}
				movePos = Vector2.zero;
				isDrag = false;
				myUIScript.hide_ui_arrow();
			}
		}
	}

	private void checkWall(){
		// Abs only sets the sign, so a car already heading inward keeps its direction while still
		// outside.
		if(carController.transform.position.x > toWall){
			targetCarV.x = -Mathf.Abs(targetCarV.x);
			carController.carV = targetCarV;
		}else if(carController.transform.position.x < -toWall){
			targetCarV.x = Mathf.Abs(targetCarV.x);
			carController.carV = targetCarV;
		}
		if(carController.transform.position.z > toWall){
			targetCarV.z = -Mathf.Abs(targetCarV.z);
			carController.carV = targetCarV;
		}else if(carController.transform.position.z < -toWall){
			targetCarV.z = Mathf.Abs(targetCarV.z);
			carController.carV = targetCarV;
		}
	}

	private void detectTouch() 
	{
		if(isDrag && carController.crashWall == false){
			// While held, touch mode steers every frame toward the pointer relative to screen
			// centre.
			Vector3 mPos = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y) 
				- new Vector3(Screen.width * 0.5f, 0, Screen.height * 0.5f);
			targetCarV = mPos.normalized;
			carController.carV = targetCarV;
			myUIScript.startSpeed();
		}
	}

	private void detectJoystick() 
	{
		if(isDrag){
			movePos = Input.mousePosition - startPos;
			float arr_ang = 0f;
			float arr_size = 0f;
			// Drags of 10 pixels or less do not steer, but the arrow still updates. Multiplying by
			// 640 / Screen.height rescales pixels to a 640-high UI; for example, 100 px on a 1280
			// screen gives a size of 50.
			if(movePos.magnitude > 10 && carController.crashWall == false){
				targetCarV = new Vector3(movePos.x, 0, movePos.y).normalized;
				carController.carV = targetCarV;
			}
			myUIScript.startSpeed();

			arr_ang = Mathf.Atan2(movePos.y, movePos.x);
			arr_size = movePos.magnitude * 640 / Screen.height;

			myUIScript.change_ui_arrow(
				startPos.x * 640 / Screen.height, 
				startPos.y * 640 / Screen.height, 
				arr_ang, arr_size);
		}
	}

	private void checkKeyAction(){
		if (Application.platform == RuntimePlatform.Android) 
		{
			if (Input.GetKeyDown (KeyCode.Escape)) 
			{
				backToTitle();
			}
		}
	}
}
