/*
 * Runs the loading scene. It slides the train object leftwards, shows the label for the detected
 * language, and decides whether to request an interstitial ad. Start bases that decision on the
 * saved game count and the last ad time. callAd and skipAd both start WaitTimeOut, which loads
 * Title unless AdmobInterstitialLoaded has set isLoadAdmob first, in which case the next button
 * appears four seconds later. The ad failed and closed callbacks and forcedNext each load Title
 * directly.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {

	public GameObject trains;
	public GameObject text_en;
	public GameObject text_jp;
	public GameObject nextBtn;

	public float speed;

	public bool isLoadAdmob = false;

	// Use this for initialization
	void Awake () {
		Application.targetFrameRate = 60;
	}
	void Start () {
		if(MyUtility.isJP()){
			NGUITools.SetActive(text_jp, true);
			NGUITools.SetActive(text_en, false);
		}else{
			NGUITools.SetActive(text_en, true);
			NGUITools.SetActive(text_jp, false);
		}
		// Units per second; Update multiplies this by deltaTime to move the trains left.
		speed = Random.Range(300f, 700f);
		
		int howManyGames = PlayerPrefs.GetInt( Define.prefKeyHowManyGames, 0 );
		// Ads start only after dispAdCount (3) games. For example, a count of 2 skips straight to
		// the one-second wait.
		if(howManyGames >= Define.dispAdCount){
			string lastInterstitialDate = 
				PlayerPrefs.GetString( Define.prefKeyLastInterstitialDate, string.Empty );
			Debug.Log("lastInterstitialDate:"+lastInterstitialDate);
			// With no stored time, an ad is requested at once.
			if(lastInterstitialDate == string.Empty){
				callAd();
				return;
			}
			System.DateTime lastDate;
			// The parse result is not checked; an unparsable string leaves lastDate at
			// DateTime.MinValue, which makes the interval huge and triggers an ad plus a counter
			// reset.
			System.DateTime.TryParseExact(
				lastInterstitialDate, 
				Define.dateFormat, 
				null,
				System.Globalization.DateTimeStyles.None, 
				out lastDate
			);

			// Example: a last ad 100 s ago is at least 65, so an ad is requested. One 4000 s ago
			// also resets the counter first, since 4000 is at least 3600.
			double dispIntervalSec = 
				System.DateTime.UtcNow.Subtract(lastDate).TotalSeconds;
			if(dispIntervalSec >= Define.dispAdInterval){
				if(dispIntervalSec >= Define.howManyCallAdmobInterstitialResetSec){
					Define.howManyCallAdmobInterstitial = 0;
				}
				callAd();
			}else{
				skipAd();
			}
		}else{
			skipAd();
		}
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = trains.transform.localPosition;
		trains.transform.localPosition = new Vector3(
			pos.x - Time.deltaTime * speed,
			pos.y,
			pos.z
		);

		if (Application.platform == RuntimePlatform.Android) 
		{
			if (Input.GetKeyDown (KeyCode.Escape)) 
			{
				Application.Quit ();
			}
		}
	
	}

	private void callAd(){
		Define.howManyCallAdmobInterstitial += 1;
		MyUtility.PostAnalyticsEvent( "ad", 
			                             "admob_inter", 
			                             "admob_inter" + Define.howManyCallAdmobInterstitial );

		// Waits eight seconds for the load callback before deciding. The timestamp is saved at
		// request time, so the 65-second gap counts from the request, not from display.
		StartCoroutine(WaitTimeOut(8f));

		PlayerPrefs.SetString(
			Define.prefKeyLastInterstitialDate, 
			System.DateTime.UtcNow.ToString(Define.dateFormat)
		);
		PlayerPrefs.Save();

		MyUtility.ShowSplash();
	}

	private void skipAd(){
		StartCoroutine(WaitTimeOut(1f));
	}
	
	private IEnumerator WaitTimeOut(float waitTime ) {
		yield return new WaitForSeconds(waitTime);
		// Only AdmobInterstitialLoaded sets this flag. It chooses between waiting for the user to
		// press next and leaving at once.
		if(isLoadAdmob){
			Invoke("ShowNextBtn", 4f);
		}else{
			MyDebug.Log("WaitTimeOut");
			Application.LoadLevel("Title");
		}
	}

	private void ShowNextBtn(){
		NGUITools.SetActive(nextBtn, true);
	}

	public void AdmobInterstitialLoaded() {
		MyDebug.Log("Loading AdmobInterstitialLoaded");
		isLoadAdmob = true;
	}
	public void AdmobInterstitialFailed() {
		Application.LoadLevel("Title");
	}
	public void AdmobInterstitialClosed() {
		Application.LoadLevel("Title");
	}
	public void forcedNext() {
		Application.LoadLevel("Title");
	}
}
