/*
 * Runs the driving scene. It builds four copies of one stage, fills each with one car of every
 * type, and lets the player steer one car while the camera follows it. Each frame Update reads
 * touch or joystick input, applies any queued car change, and then rearranges the stages. The
 * stage under the player's car is always stageIma, and its X, Z and diagonal neighbours sit beside
 * it, so the street seems to go on without end. Stage references and their car lists are swapped
 * together, which keeps each list tied to the stage its cars belong to. UI buttons call the public
 * methods, and NGUI delivers unhandled presses to OnPress.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainController2 : MonoBehaviour
{
	private MySound mySound;

	/// <summary>
	/// Each list holds one car per entry in carNames, indexed by carType. The lists trade places
	/// along with the stages, so imaCars always means the cars of the stage the player is on.
	/// </summary>
	public List<CarController> imaCars;
	public List<CarController> yokoCars;
	public List<CarController> tateCars;
	public List<CarController> nanameCars;
	/// <summary>
	/// Index into carNames of the player's car; _changeCar steps it and wraps to 0 past the last
	/// name.
	/// </summary>
	private int targetCarType;
	public GameObject targetCar;
	/// <summary>
	/// Always the CarController of the GameObject held in targetCar.
	/// </summary>
	public CarController carController;
	private Vector3 targetCarToCameraPos;
	private Vector3 targetCarV;

	private bool isShowOtherCar = true;
	private bool isDrag;
	private Vector3 startPos;
	private Vector3 movePos;
	private Vector3 prevPos;
	
	/// <summary>
	/// When true, the next setStagePosAndRef places all four stages from scratch instead of
	/// swapping or nudging them.
	/// </summary>
	private bool isNeedInit = false;
	/// <summary>
	/// Set by the changeCar button and consumed in Update, so the car swap runs in the frame loop
	/// rather than inside the UI callback.
	/// </summary>
	private bool isChangeCar = false;

	private bool touchModeFlag;

	public GameObject stageIma, stageYoko, stageTate, stageNaname;
	
	private MyUIScript myUIScript;

	public static string[] carNames = new string[]{ 
		"akua", "basu", "box", "gomi", "hashigo", "jeep", "kyukyu", "mikisa", "pato", "sports", "taxi"
	};

	/// <summary>
	/// World coordinates are multiplied by this to get tile coordinates and divided by it to get
	/// back, so a stage placed at centerX / ratio lines up with tile centerX.
	/// </summary>
	private float ratio = 0.003267974f;

	void OnEnable()
	{
		// NGUI sends presses that hit no widget to this object, which is what makes OnPress fire
		// for taps on the 3D scene.
		UICamera.fallThrough = gameObject;
	}

	void OnDisable()
	{
		UICamera.fallThrough = null;
	}

	void Awake()
	{
		Application.targetFrameRate = 60;
		// MySoundオブジェクトがない場合Prefabからインスタンスを生成する
		if (GameObject.Find("MySound") == null) {
			GameObject mySoundObj = Instantiate(Resources.Load("MySound"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			mySoundObj.name = "MySound";
		}
		mySound = GameObject.Find("MySound").GetComponent<MySound>();

		// ゲーム回数を増やしておく
		int howManyGames = PlayerPrefs.GetInt(Define.prefKeyHowManyGames, 0);
		howManyGames ++;
		PlayerPrefs.SetInt (Define.prefKeyHowManyGames, howManyGames);
		PlayerPrefs.Save();
	}

	void Start ()
	{
		mySound.playBGM2 ();

		// UIスクリプトを取得して初期化しておく
		myUIScript = GameObject.Find("MyUI").GetComponent<MyUIScript>();

		// 日本語かどうか
		if (!MyUtility.isJP ()) {
			myUIScript.setIsJP (false);
		}
        if (MyUtility.IsTablet())
        {
            myUIScript.setUIMain(0.7f);
        }
		// タッチかどうか
		float arrowPosY = 50f;
		int manualHeight = GameObject.Find ("MyUI").GetComponent<UIRoot> ().manualHeight;
		if (MyUtility.IsTablet ()) {
			// Converts a pixel offset into NGUI units: with ScreenScale 1, manualHeight 640 and a
			// 1280-pixel screen, 50 becomes 25.
			arrowPosY = (110.0f * MyUtility.ScreenScale()) * manualHeight / Screen.height;
		} else {
			arrowPosY = ( 50.0f * MyUtility.ScreenScale()) * manualHeight / Screen.height;
		}
		myUIScript.layoutChange ((int)arrowPosY);
		touchModeFlag = myUIScript.touchModeFlag;

		// The camera sits 100 above the car and 120 behind it on Z.
		targetCarToCameraPos = new Vector3 (0, 100.0f, -120.0f);
		targetCarV = new Vector3 (1f, 0.0f, 0.0f);

		// Order matters: genCar assigns cars to the stage objects, so the stages must exist first,
		// and addObjScript only finds tagged objects that are already in the scene.
		addStage ();
		genCar ();
		addObjScript ();
	}
	
	void Update ()
	{
		if (touchModeFlag) { // タッチ方式の時
			detectTouch();
		} else { // ジョイスティック方式の時
			detectJoystick();
		}
		// 車が変えられたとき
		if (isChangeCar) {
			_changeCar();
			isChangeCar = false;
		}

		// Runs after any car change, so a new target is placed using the isNeedInit that
		// _changeCar set in the same frame.
		setStagePosAndRef ();

		// バックボタンで戻る処理
		checkKeyAction ();
	}

	void LateUpdate() {
		// Moves Time.deltaTime * 10 of the remaining gap each frame, about one sixth at 60 fps, so
		// the camera trails the car instead of snapping to it; LateUpdate sees the car after every
		// Update has run.
		Camera.main.transform.position = Vector3.Lerp (Camera.main.transform.position, targetCar.transform.position + targetCarToCameraPos, Time.deltaTime * 10f);
	}

	/***** アプリ内用戻るボタンで戻る処理 *****/
	private void checkKeyAction() {
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape)) {
			backToTitle();
		}
	}
	
	/***** 外部広告用メニュー開ボタンの処理 *****/
	public void menuOpen() {
		mySound.playSEBtnCommon ();
	}
	
	/***** 外部広告用メニュー閉ボタンの処理 *****/
	public void menuClose() {
		mySound.playSEBtnCommon ();
	}

	/***** 自作アプリボタンの処理 *****/
	public void moreApps() {
		mySound.playSEBtnCommon ();
		MyDebug.Log ("moreApps");
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (MyUtility.IsTablet()) {
				Application.OpenURL(Define.webURL_IPA);
			} else {
				Application.OpenURL(Define.webURL_IPN);
			}
		} else {
			Application.OpenURL(Define.webURL_AND);
		}
	}
	
	/***** タイトルに戻るボタンの処理 *****/
	public void backToTitle() {
		MyDebug.Log ("backToTitle");
		mySound.playSEBtnCommon ();
		mySound.stopSERun ();
		mySound.stopSE ();
		mySound.stopBGM ();
		Application.LoadLevel ("Loading");
	}
	
	/***** BGMオンオフボタンの処理 *****/
	public void toggleBGM(bool val) {
		mySound.setIsPlayBGM (val);
		// playBGM2 stops the music and restarts it only when BGM is on, so the same call both
		// mutes and resumes it.
		mySound.playBGM2 ();
		mySound.playSEBtnCommon();
	}
	
	/***** SEオンオフボタンの処理 *****/
	public void toggleSE(bool val) {
		mySound.setIsPlaySE (val);
		mySound.playSEBtnCommon();
	}
	
	/***** タッチの方式選択ボタンの処理 *****/
	public void toggleTouchMode(bool val) {
		// Only picks whether Update calls detectTouch or detectJoystick; a drag already in
		// progress carries over.
		touchModeFlag = val;
		mySound.playSEBtnCommon();
	}

	public void changeSpeed(float val) {
		// Plays the speed-down or speed-up sound by comparing with the current speed, and nothing
		// when they are equal; a speed of 0 then stops the running sound.
		if (carController.speed > val) {
			mySound.playSEBtnSpeedDown ();
		} else if (carController.speed < val) {
			mySound.playSEBtnSpeedUp ();
		}
		carController.speed = val;
		setSERunSound (val);
	}

	/***** 車の変更 *****/
	public void changeCar() {

		isChangeCar = true;
		isNeedInit = true;
		
		mySound.playSEBtnCommon();
	}
	/// <summary>
	/// Switches the player to the next car type taken from the current stage, keeps the old speed,
	/// and hands every other car on that stage back to traffic, then the previous car too. With 11
	/// names, type 10 steps to 11 and wraps to 0.
	/// </summary>
	private void _changeCar() {
		float speed = carController.speed;
		// After a crossing the previous car is in another stage's list, not in imaCars.
		CarController prevCar = carController;

		targetCarType ++;
		if (targetCarType >= carNames.Length) {
			targetCarType = 0;
		}
		for (int i = 0; i < carNames.Length; i++) {
			if (i == targetCarType) {
				carController = imaCars[i];
				carController.mode = 1;
				carController.speed = speed;
				targetCar = carController.gameObject;
				// Layer 10, tag targetCar, a trigger collider and a kinematic body let OnPress and
				// ObjScript tell the player's car from traffic; releaseCar undoes each of these.
				targetCar.layer = 10;
				targetCar.tag = "targetCar";
				targetCar.GetComponent<Collider>().isTrigger = true;
				targetCar.GetComponent<Rigidbody>().isKinematic = true;
				targetCar.GetComponent<Rigidbody>().mass = 100f;
				displayCarRenderer(targetCar, true);
			} else {
				releaseCar(imaCars[i]);
			}
		}
		releaseCar(prevCar);
		// Cuts any siren still playing from the previous car before the new run sound and siren
		// start.
		mySound.stopSE();
		setChangeSERun ();
		setSERunSound (speed);
		if (targetCarType == 4) {	// 消防車
			mySound.playSECarFire();
		} else if (targetCarType == 6) {	// 救急車
			mySound.playSECarRescue();
		} else if (targetCarType == 8) {	// パトカー
			mySound.playSECarPolice();
		}
		isNeedInit = true;
	}

	/// <summary>
	/// The car goes back to traffic as an ordinary car.
	/// </summary>
	private void releaseCar(CarController car) {
		car.mode = 2;
		// Takes its route index from the same-type car in nanameCars rather than keeping its own.
		car.autoIdx = nanameCars[car.carType].autoIdx;
		// Layer 9 and tag car make OnPress treat it as traffic; its visibility follows the
		// show-other-cars switch.
		car.gameObject.layer = 9;
		car.tag = "car";
		car.GetComponent<Collider>().isTrigger = false;
		car.GetComponent<Rigidbody>().isKinematic = false;
		car.GetComponent<Rigidbody>().mass = 100f;
		displayCarRenderer(car.gameObject, isShowOtherCar);
	}

	private void setChangeSERun() {
		// Indexes 1, 3, 4 and 7 ("basu", "gomi", "hashigo", "mikisa") use se_car_run2; every other
		// type uses se_car_run.
		if (targetCarType == 1 || targetCarType == 3 || targetCarType == 4 || targetCarType == 7) {
			mySound.changeSERun(1);
		} else {
			mySound.changeSERun(0);
		}
	}
	
	private void setSERunSound(float speed) {
		// Pitch is speed times 1.5, so speed 2 gives pitch 3; MySound stops the loop at pitch 0.
		mySound.playSERun (speed * 1.5f);
	}
	
	private void displayCarRenderer(GameObject target, bool isShow) {
		// The collider is toggled with the renderers, so hidden cars neither collide nor catch the
		// OnPress raycast.
		target.GetComponent<Collider>().enabled = isShow;
		// Uses the single Mesh1 renderer when the model has one, otherwise each renderer directly
		// under the car child; the shadow is optional.
		if (target.transform.Find("car/Mesh1") != null) {
			target.transform.Find("car/Mesh1").GetComponent<Renderer>().enabled = isShow;
		} else {
			for (int i = 0; i < target.transform.Find ("car").childCount; i++) {
				Renderer obj = target.transform.Find ("car").GetChild(i).GetComponent<Renderer>();
				if (obj != null) {
					obj.enabled = isShow;
				}
			}
		}
		if (target.transform.Find ("shadow") != null) {
			target.transform.Find ("shadow").GetComponent<Renderer>().enabled = isShow;
		}

	}
	
	/// <summary>
	/// Flips visibility for all 44 cars in the four lists, then forces the player's car back on,
	/// since it sits in one of those lists.
	/// </summary>
	public void changeOther() {
		isShowOtherCar = !isShowOtherCar;
		for (int i = 0; i < carNames.Length; i++) {
			displayCarRenderer(imaCars[i].gameObject, isShowOtherCar);
			displayCarRenderer(yokoCars[i].gameObject, isShowOtherCar);
			displayCarRenderer(tateCars[i].gameObject, isShowOtherCar);
			displayCarRenderer(nanameCars[i].gameObject, isShowOtherCar);
		}
		displayCarRenderer(targetCar.gameObject, true);
	}
	
	/// <summary>
	/// Creates one car of every type for each of the four stages, each starting in traffic mode. It
	/// then makes type 0 on stageIma the player's car, heading along +X from (5, 0, 5).
	/// </summary>
	public void genCar() {
		
		// 生成
		Vector3 position = Vector3.zero;
		Quaternion rotation = Quaternion.identity;
		
		imaCars = new List<CarController>();
		tateCars = new List<CarController>();
		yokoCars = new List<CarController>();
		nanameCars = new List<CarController>();
		
		for (int i = 0; i < carNames.Length; i++) {

			GameObject carObj = Instantiate (Resources.Load ("car_" + carNames [i]), position, rotation) as GameObject;
			CarController cc = carObj.AddComponent<CarController> ();
			cc.belongingStage = stageIma;
			// Staggers start indices by type: if streetLength were 110, type 3 would start at 110
			// / 11 * 3 + 1 = 31.
			cc.autoIdx = cc.streetLength / carNames.Length * i + 1;
			cc.mode = 2;
			cc.carType = i;
			imaCars.Add (cc);
			displayCarRenderer(carObj, true);
			
			carObj = Instantiate (Resources.Load ("car_" + carNames [i]), position, rotation) as GameObject;
			cc = carObj.AddComponent<CarController> ();
			cc.belongingStage = stageTate;
			cc.autoIdx = cc.streetLength / carNames.Length * i + 1;
			cc.mode = 2;
			cc.carType = i;
			tateCars.Add (cc);
			displayCarRenderer(carObj, true);

			carObj = Instantiate (Resources.Load ("car_" + carNames [i]), position, rotation) as GameObject;
			cc = carObj.AddComponent<CarController> ();
			cc.belongingStage = stageYoko;
			cc.autoIdx = cc.streetLength / carNames.Length * i + 1;
			cc.mode = 2;
			cc.carType = i;
			yokoCars.Add (cc);
			displayCarRenderer(carObj, true);

			carObj = Instantiate (Resources.Load ("car_" + carNames [i]), position, rotation) as GameObject;
			cc = carObj.AddComponent<CarController> ();
			cc.belongingStage = stageNaname;
			cc.autoIdx = cc.streetLength / carNames.Length * i + 1;
			cc.mode = 2;
			cc.carType = i;
			nanameCars.Add (cc);
			displayCarRenderer(carObj, true);
		}

		targetCarType = 0;
		carController = imaCars[targetCarType];
		carController.mode = 1;
		carController.carV = targetCarV;
		targetCar = carController.gameObject;
		targetCar.transform.position = new Vector3(5, 0, 5);
		targetCar.layer = 10;
		targetCar.tag = "targetCar";
		targetCar.GetComponent<Collider>().isTrigger = true;
		targetCar.GetComponent<Rigidbody>().isKinematic = true;
		targetCar.GetComponent<Rigidbody>().mass = 100f;
		displayCarRenderer(targetCar, true);
		isNeedInit = true;
		setChangeSERun ();
	}
	
	private void addObjScript() {
		// OnPress expects an ObjScript2 on anything tagged obj, so every such object gets one
		// here.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("obj");
		foreach (GameObject item in objs) {
			item.AddComponent<ObjScript2>();
		}
	}

	// Touchで呼ばれる関数
	// Inspectorでフォーカスするオブジェクトを指定しなくて良いのが良い
	private Ray ray;
	private RaycastHit hit;
	/// <summary>
	/// A raycast first dispatches the press by tag; only a miss, or a hit with another tag, starts
	/// a drag.
	/// </summary>
	void OnPress(bool isDown) {
		if (isDown) {
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray.origin, ray.direction, out hit)) {
				if (hit.collider.tag == "car") {
					MyDebug.Log("car!!!");
					hit.collider.GetComponent<CarController>().attackFinger();
					return;
				} else if (hit.collider.tag == "targetCar") {
					hit.collider.GetComponent<CarController>().hitTarget();
					return;
				} else if (hit.collider.tag == "obj") {
					hit.collider.GetComponent<ObjScript2>().attackFinger();
					return;
				}
			}
			isDrag = true;
			startPos = Input.mousePosition;
			// Only detectJoystick updates movePos, so in touch mode it stays zero and every
			// release counts as a tap.
			movePos = Vector2.zero;
		} else {
			if (isDrag) {
				// A release within 10 pixels of the press is a tap: the car turns toward the
				// tapped point relative to screen centre, unless it is against a wall.
				if (movePos.magnitude <= 10.0f && !carController.crashWall) {
					// Screen X maps to world X and screen Y to world Z, so a tap right of centre
					// gives heading (1, 0, 0).
					Vector3 mPos = new Vector3 (Input.mousePosition.x, 0f, Input.mousePosition.y) - new Vector3 (Screen.width * 0.5f, 0f, Screen.height * 0.5f);
					targetCarV = mPos.normalized;
					carController.carV = targetCarV;
				}
				movePos = Vector2.zero;
				isDrag = false;
			}
			myUIScript.hide_ui_arrow();
		}
	}
	
	/***** タッチ方式 *****/
	private void detectTouch() {
		// While the finger is held, the heading follows its direction from screen centre every
		// frame.
		if (isDrag && !carController.crashWall) {
			Vector3 mPos = new Vector3 (Input.mousePosition.x, 0f, Input.mousePosition.y) - new Vector3 (Screen.width * 0.5f, 0f, Screen.height * 0.5f);
			targetCarV = mPos.normalized;
			carController.carV = targetCarV;
			myUIScript.startSpeed();
		}
	}
	
	/***** ジョイスティック方式 *****/
	private void detectJoystick() {
		if (isDrag) {
			movePos = Input.mousePosition - startPos;
			float direction = 0f, distance = 0f;

			// The heading follows the drag offset only once it exceeds 10 pixels, so small jitters
			// leave the direction alone.
			if (movePos.magnitude > 10.0f && !carController.crashWall) {
				targetCarV = new Vector3(movePos.x, 0f, movePos.y).normalized;
				carController.carV = targetCarV;
			}
			myUIScript.startSpeed();
		
			direction = Mathf.Atan2(movePos.y, movePos.x);
			// Scales pixel values to a 640-pixel-high reference for the arrow, so a 100-pixel drag
			// on a 1280-pixel screen gives 50.
			distance = movePos.magnitude * 640.0f / Screen.height;

			myUIScript.change_ui_arrow(startPos.x * 640f / Screen.height, startPos.y * 640f / Screen.height, direction, distance);
		}
	}

	/*** 各方向へつながるStageを追加 ***/
	private void addStage() {
		// All four stages are the same prefab at the origin; the first setStagePosAndRef moves
		// them into place because genCar sets isNeedInit.
		stageIma = Instantiate (Resources.Load("Stage2"), Vector3.zero, Quaternion.identity) as GameObject;
		stageYoko = Instantiate (Resources.Load("Stage2"), Vector3.zero, Quaternion.identity) as GameObject;
		stageTate = Instantiate (Resources.Load("Stage2"), Vector3.zero, Quaternion.identity) as GameObject;
		stageNaname = Instantiate (Resources.Load("Stage2"), Vector3.zero, Quaternion.identity) as GameObject;
	}

	/// <summary>
	/// Public tile state, kept from the last frame, so the next call can spot tile crossings and
	/// threshold crossings.
	/// </summary>
	public float carX, carZ;
	public int centerX, centerZ;
	public int prevCenterX, prevCenterZ;
	public bool aboveX, aboveZ;
	public bool prevAboveX, prevAboveZ;
	public bool aboveXL, aboveXS;
	public bool aboveZL, aboveZS;
	public bool prevAboveXL, prevAboveXS;
	public bool prevAboveZL, prevAboveZS;

	/// <summary>
	/// Works in tile units: carX 0.6 gives centerX 1, offset -0.4, aboveX false and refX 0. The X
	/// neighbour is then tile 0, and the diagonal sits at (0, refZ).
	/// </summary>
	private void setStagePosAndRef() {
		carX = targetCar.transform.position.x * ratio;
		carZ = targetCar.transform.position.z * ratio;
		centerX = (int)Mathf.Floor (carX + 0.5f);
		centerZ = (int)Mathf.Floor (carZ + 0.5f);
		aboveX = carX - centerX > 0;
		aboveZ = carZ - centerZ > 0;

		// The L and S flags mark offsets past +0.1 and -0.1. Neighbours move only when the car
		// passes one of these, so wobbling around the centre does not flip them back and forth.
		aboveXL = carX - centerX > 0.1f;
		aboveZL = carZ - centerZ > 0.1f;
		aboveXS = carX - centerX > -0.1f;
		aboveZS = carZ - centerZ > -0.1f;
		
		GameObject tObj;
		List<CarController> tCars;
		int refX = aboveX ? centerX + 1 : centerX - 1;
		int refZ = aboveZ ? centerZ + 1 : centerZ - 1; 
		
		if (isNeedInit) {
			stageIma.transform.position = new Vector3(centerX / ratio, 0f, centerZ / ratio);
			
			stageTate.transform.position = new Vector3(centerX / ratio, 0f, refZ / ratio);
			
			stageYoko.transform.position = new Vector3(refX / ratio, 0f, centerZ / ratio);
			
			stageNaname.transform.position = new Vector3(refX / ratio, 0f, refZ / ratio);
		} else if (prevCenterX != centerX) {
			
			tObj = stageIma;
			stageIma = stageYoko;
			stageYoko = tObj;
			
			tObj = stageTate;
			stageTate = stageNaname;
			stageNaname = tObj;

			tCars = imaCars;
			imaCars = yokoCars;
			yokoCars = tCars;

			tCars = tateCars;
			tateCars = nanameCars;
			nanameCars = tCars;
		} else if (prevCenterZ != centerZ) {
			
			tObj = stageIma;
			stageIma = stageTate;
			stageTate = tObj;
			
			tObj = stageYoko;
			stageYoko = stageNaname;
			stageNaname = tObj;

			tCars = imaCars;
			imaCars = tateCars;
			tateCars = tCars;
			
			tCars = yokoCars;
			yokoCars = nanameCars;
			nanameCars = tCars;
		} else {
			// An X offset rising past +0.1 or falling past -0.1 re-places the X neighbour and the
			// diagonal on the side the car now sits; the Z check below does the same for the Z
			// pair.
			if (!prevAboveXL && aboveXL || (prevAboveXS && !aboveXS)) {
				stageYoko.transform.position = new Vector3(refX / ratio, 0f, centerZ / ratio);
				
				stageNaname.transform.position = new Vector3(refX / ratio, 0f, refZ / ratio);
			}
			if (!prevAboveZL && aboveZL || (prevAboveZS && !aboveZS)) {
				stageTate.transform.position = new Vector3(centerX / ratio, 0f, refZ / ratio);
				
				stageNaname.transform.position = new Vector3(refX / ratio, 0f, refZ / ratio);
			}
		}
		// Names are reset every frame because the references may just have swapped.
		stageIma.name = "Stage-Ima";
		stageYoko.name = "Stage-Yoko";
		stageTate.name = "Stage-Tate";
		stageNaname.name = "Stage-Naname";
		
		prevCenterX = centerX;
		prevCenterZ = centerZ;
		prevAboveX = aboveX;
		prevAboveZ = aboveZ;
		prevAboveXL = aboveXL;
		prevAboveZL = aboveZL;
		prevAboveXS = aboveXS;
		prevAboveZS = aboveZS;
		
		isNeedInit = false;
	}
}
