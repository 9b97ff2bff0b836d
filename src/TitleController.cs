/*
 * Runs the title scene: it makes sure a MySound object exists, localizes the title and stage
 * buttons, and decides whether to show the rating prompt. The stage buttons play a click and load
 * Stage1 or Stage2, and moreApps opens a store page chosen by platform. Each frame the two monois
 * objects spin, and on Android the back key quits.
 */
using UnityEngine;

public class TitleController : MonoBehaviour
{
	MySound mySound;
	public GameObject monois1;
	public GameObject monois2;

	void Awake() {
		Application.targetFrameRate = 60;
		// MySound is created from Resources only when none is found, so coming back to this scene
		// does not make a second copy. Its name is set so that GameObject.Find can locate it.
		if( GameObject.Find( "MySound" ) == null )
		{
			GameObject mySoundObj = Instantiate( Resources.Load( "MySound" ), new Vector3( 0, 0, 0 ), Quaternion.identity ) as GameObject;
			mySoundObj.name = "MySound";
		}
		
		mySound = GameObject.Find( "MySound" ).GetComponent<MySound>();
	}

	void Start()
	{
		mySound.playBGMTitle();
		if( MyUtility.isJP() )
		{
			GameObject.Find( "TitleLabel" ).GetComponent<UILabel>().text = "かんたん車ゲーム";
		}
		else
		{
			GameObject.Find( "bt_start1" ).GetComponent<UISprite>().spriteName = "bt_stage1_en";
			GameObject.Find( "bt_start1" ).GetComponent<UIButton>().normalSprite = "bt_stage1_en";
			GameObject.Find( "bt_start2" ).GetComponent<UISprite>().spriteName = "bt_stage2_en";
			GameObject.Find( "bt_start2" ).GetComponent<UIButton>().normalSprite = "bt_stage2_en";
			GameObject.Find( "TitleLabel" ).GetComponent<UILabel>().text = "EASY CAR GAME";
		}



		// The prompt first appears exactly when the stored game count equals dispRatingCount. On
		// later counts it appears only after the interval from getPleaseRateInterval, in minutes,
		// has passed since the stored date.
		if( PlayerPrefs.GetInt( Define.prefKeyPleaseNever, 0 ) == 0 )
		{
			int playCount = PlayerPrefs.GetInt( Define.prefKeyHowManyGames, 0 );
			if( playCount == Define.dispRatingCount )
			{
				PlayerPrefs.SetString( Define.prefKeyLastPleaseDate, System.DateTime.UtcNow.ToString( Define.dateFormat ) );
				PlayerPrefs.Save();
				MyDebug.Log( "KickPleaseDialog" );
				MyUtility.KickPleaseDialog();
			}
			else if( playCount > Define.dispRatingCount )
			{
				string lastPleaseDate = PlayerPrefs.GetString( Define.prefKeyLastPleaseDate, null );
				System.DateTime lastDate;
				// If parsing fails, lastDate stays DateTime.MinValue, so the elapsed time is huge
				// and the prompt is shown.
				System.DateTime.TryParseExact( lastPleaseDate, Define.dateFormat, null, System.Globalization.DateTimeStyles.None, out lastDate );
				if( lastPleaseDate == null || ( System.DateTime.UtcNow - lastDate ).TotalMinutes >= MyUtility.getPleaseRateInterval() )
				{
					PlayerPrefs.SetString( Define.prefKeyLastPleaseDate, System.DateTime.UtcNow.ToString( Define.dateFormat ) );
					PlayerPrefs.Save();
					MyDebug.Log( "KickPleaseDialog" );
					MyUtility.KickPleaseDialog();
				}
			}
		}
	}
	
	void Update()
	{
		checkKeyAction();
		// Scaling by frame time gives 10 degrees per second around the local z axis.
		monois1.transform.Rotate( Vector3.forward, Time.deltaTime * 10f );
		monois2.transform.Rotate( Vector3.forward, Time.deltaTime * 10f );
	}
	
	public void startStage1()
	{
		mySound.playSEBtnCommon();
		Application.LoadLevel( "Stage1" );
	}
	
	public void startStage2()
	{
		mySound.playSEBtnCommon();
		Application.LoadLevel( "Stage2" );
	}
	
	public void moreApps()
	{
		mySound.playSEBtnCommon();
		MyDebug.Log( "moreApps" );
		
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			if( MyUtility.IsTablet() )
			{
				Application.OpenURL( Define.webURL_IPA );
			}
			else
			{
				Application.OpenURL( Define.webURL_IPN );
			}
		} else {
			Application.OpenURL( Define.webURL_AND );
		}
	}
	
	
	void checkKeyAction()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			if( Input.GetKeyDown( KeyCode.Escape ) )
			{
				Application.Quit();
			}
		}
	}
}
