// The game's scenes and prefabs, built in code as Unity would load them: just the objects, names,
// tags, components and wiring that the scripts look up or that the buttons call. Art is blank:
// placeholder renderers, sounds and particle systems.
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Scene builders are stored by name, and each prefab entry is a factory that builds a new
	/// object on each call.
	/// </summary>
	public static void Register()
	{
		Engine.scenes["Loading"] = Loading;
		Engine.scenes["Title"] = Title;
		Engine.scenes["Stage1"] = Stage1;
		Engine.scenes["Stage2"] = Stage2;
		Engine.scenes["Inventory"] = Inventory;

		Engine.prefabs["MySound"] = () => {
			GameObject g = new GameObject("MySound");
			MySound sound = g.AddComponent<MySound>();
			// Each public AudioClip field gets a blank clip named after the field, so no clip
			// field is left null.
			foreach (FieldInfo f in typeof(MySound).GetFields())
				if (f.FieldType == typeof(AudioClip)) f.SetValue(sound, new AudioClip(f.Name));
			return g;
		};
		// The foreach variable is fresh on each pass, so each lambda builds its own car:
		// "car_sports" calls Car("sports").
		foreach (string name in MainController.carNames) {
			Engine.prefabs["car_" + name] = () => Car(name);
		}
		Engine.prefabs["Stage2"] = () => {
			GameObject g = new GameObject("Stage2");
			// Five obstacles tagged "obj" sit at offsets from the prefab's root; the house gets a
			// collider 20 on a side and the others 8.
			Box(Obj("BigTree01", g, new Vector3(60, 0, 5), "obj"), 8);
			Box(Obj("Rock01", g, new Vector3(-60, 0, 40), "obj"), 8);
			Box(Obj("BarrelOpen", g, new Vector3(40, 0, 60), "obj"), 8);
			Box(Obj("WoodenFence", g, new Vector3(-40, 0, -60), "obj"), 8);
			Box(Obj("House", g, new Vector3(80, 0, -70), "obj"), 20);
			return g;
		};
		foreach (string name in new[] { "icePrefab", "starPrefab", "waterPrefab", "firePrefab" }) {
			Engine.prefabs[name] = () => {
				GameObject g = Obj(name, null, Vector3.zero, name);
				Box(g, 8);
				g.AddComponent<ObjScript>();
				return g;
			};
		}
		foreach (string path in new[] { "FX/3D Ice Explosion 01 PS", "FX/3D Stars Sphere 02 PS", "FX/3D Toon Splash 01 PS",
			"FX/Fire Puff Sharp 01 PS", "FX/3D Dirt Cone 01 PS", "FX/3D Ice Cone 02 PS", "FX/3D Leaves Cone 01 PS",
			"FX/3D Leaves Explosion 01 PS", "FX/Smoke Puff Sharp PS" }) {
			Engine.prefabs[path] = () => {
				// Substring(3) drops "FX/", so "FX/Smoke Puff Sharp PS" builds an object named
				// "Smoke Puff Sharp PS".
				GameObject g = new GameObject(path.Substring(3));
				g.AddComponent<ParticleSystem>().duration = 1;
				return g;
			};
		}
	}

	static GameObject Obj(string name, GameObject parent, Vector3 position, string tag = "Untagged")
	{
		GameObject g = new GameObject(name) { tag = tag };
		// Parenting comes before localPosition because the parent setter keeps world position;
		// position is then set relative to the parent, and with no parent it is the world
		// position.
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = position;
		return g;
	}

	static BoxCollider Box(GameObject g, float size)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(size, size, size);
		return box;
	}

	static GameObject Button(string name, GameObject parent, Action onClick)
	{
		GameObject g = Obj(name, parent, Vector3.zero);
		// The host's click command finds the button by name and sends OnClick, which runs this
		// action.
		g.AddComponent<UIButton>().onClick = onClick;
		return g;
	}

	/// <summary>A car model, tagged "car" as the town cars are: the sports car has its renderers straight under "car", the others a "Mesh1".</summary>
	static GameObject Car(string name)
	{
		// Named after its prefab key; the Rigidbody is what CarController.attackFinger pushes
		// upward. No CarController is added here.
		GameObject g = Obj("car_" + name, null, Vector3.zero, "car");
		Box(g, 8);
		g.AddComponent<Rigidbody>();
		GameObject car = Obj("car", g, Vector3.zero);
		foreach (string part in name == "sports" ? new[] { "body", "wheels" } : new[] { "Mesh1" }) Obj(part, car, Vector3.zero).AddComponent<Renderer>();
		Obj("shadow", g, Vector3.zero).AddComponent<Renderer>();
		return g;
	}

	static void Loading()
	{
		// The object is named "Loading", the name that MyUtility.ShowSplash's answer is sent to.
		Loading loading = new GameObject("Loading").AddComponent<Loading>();
		loading.trains = new GameObject("trains");
		loading.text_en = new GameObject("text_en");
		loading.text_jp = new GameObject("text_jp");
		// Runs forcedNext on this Loading instance; since the button starts hidden, click cannot
		// find it until it is shown.
		loading.nextBtn = Button("nextBtn", null, loading.forcedNext);
		loading.nextBtn.SetActive(false);
	}

	static void Title()
	{
		TitleController title = new GameObject("Title").AddComponent<TitleController>();
		title.monois1 = new GameObject("monois1");
		title.monois2 = new GameObject("monois2");
		new GameObject("TitleLabel").AddComponent<UILabel>();
		Button("bt_start1", null, title.startStage1).AddComponent<UISprite>();
		Button("bt_start2", null, title.startStage2).AddComponent<UISprite>();
		Button("bt_apps", null, title.moreApps);
		// Named as MyUtility.KickPleaseDialog's answer expects.
		new GameObject("PleaseListener").AddComponent<PleaseListener>();
	}

	/// <summary>The camera looks at the car from the controllers' offset (0, 100, -120).</summary>
	static void MainCamera()
	{
		GameObject camera = Obj("Main Camera", null, new Vector3(0, 100, -120), "MainCamera");
		// Looks from (0, 100, -120) back to the origin: the vector's length is about 156.2, so the
		// camera pitches down by asin(100/156.2), about 39.8 degrees, with no yaw.
		camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, -100, 120));
		camera.AddComponent<Camera>();
	}

	static void Stage1()
	{
		MainCamera();
		GameObject controller = new GameObject("MainController");
		controller.AddComponent<MainController>();
		MyUI(controller, false);
		new GameObject("Effect").AddComponent<EffectStage1>();

		// All four walls share wallMat, the same instance handed to the colour switch below, so
		// whatever the switch sets on that material shows on every wall.
		Material wallMat = new Material(), floor1Mat = new Material(), floor2Mat = new Material();
		for (int i = 0; i < 4; i++) {
			// i 0 and 1 place walls at x = 160 and -160, i 2 and 3 at z = 160 and -160; each is 20
			// thick, so the inner faces lie at ±150 and the 340 length reaches the outer corners
			// at ±170. The "wall" tag is what CarController's triggers test.
			float side = i % 2 == 0 ? 160 : -160;
			GameObject wall = Obj("wall", null, i < 2 ? new Vector3(side, 0, 0) : new Vector3(0, 0, side), "wall");
			Box(wall, 20).size = i < 2 ? new Vector3(20, 40, 340) : new Vector3(340, 40, 20);
			wall.AddComponent<Renderer>().material = wallMat;
		}
		Obj("floor1", null, Vector3.zero).AddComponent<Renderer>().material = floor1Mat;
		Obj("floor2", null, Vector3.zero).AddComponent<Renderer>().material = floor2Mat;
		foreach (string tag in new[] { "fusen", "dice" }) {
			// The tag matches the name: "fusen" sits at (-80, 0, 40) and "dice" at (80, 0, 40).
			GameObject obj = Obj(tag, null, new Vector3(tag == "fusen" ? -80 : 80, 0, 40), tag);
			Box(obj, 8);
			obj.AddComponent<ObjScript>().StageSet = true;
		}

		// Two flat switches, 20 by 4 by 20, at z = 80 and z = -80, each with a "Cylinder" child
		// renderer.
		GameObject effectSwitch = Obj("btnPrefab", null, new Vector3(0, 0, 80));
		Box(effectSwitch, 20).size = new Vector3(20, 4, 20);
		effectSwitch.AddComponent<btnPrefabScript>();
		Obj("Cylinder", effectSwitch, Vector3.zero).AddComponent<Renderer>();

		GameObject colorSwitch = Obj("btnPrefabColor", null, new Vector3(0, 0, -80));
		Box(colorSwitch, 20).size = new Vector3(20, 4, 20);
		btnPrefabColorScript colorScript = colorSwitch.AddComponent<btnPrefabColorScript>();
		colorScript.wallMat = wallMat;
		colorScript.floor1Mat = floor1Mat;
		colorScript.floor2Mat = floor2Mat;
		Obj("Cylinder", colorSwitch, Vector3.zero).AddComponent<Renderer>();
	}

	static void Stage2()
	{
		MainCamera();
		GameObject controller = new GameObject("MainController2");
		// No walls or obstacles are built here; the obstacles are in the "Stage2" prefab
		// registered above.
		controller.AddComponent<MainController2>();
		MyUI(controller, true);
	}

	/// <summary>The stages' UI: the menu, the main buttons and the speed slider, the car change button, the banner and the arrow.</summary>
	static void MyUI(GameObject target, bool stage2)
	{
		GameObject ui = new GameObject("MyUI");
		ui.AddComponent<UIRoot>().manualHeight = 640;
		MyUIScript s = ui.AddComponent<MyUIScript>();
		s.target = target;

		s.UI_MENU = Obj("UI_MENU", ui, Vector3.zero);
		Button("bt_music", s.UI_MENU, s.actionMusic);
		Button("bt_se", s.UI_MENU, s.actionSE);
		Button("bt_touch", s.UI_MENU, s.actionTouchMode);
		Button("bt_other", s.UI_MENU, s.actionOther);
		Button("bt_back", s.UI_MENU, s.actionBackToTitle);
		Button("bt_close", s.UI_MENU, s.actionClose);
		s.labelBGM = Obj("labelBGM", s.UI_MENU, Vector3.zero).AddComponent<UILabel>();
		s.labelSE = Obj("labelSE", s.UI_MENU, Vector3.zero).AddComponent<UILabel>();
		s.labelApps = Obj("labelApps", s.UI_MENU, Vector3.zero).AddComponent<UILabel>();
		s.labelTouchMode = Obj("labelTouchMode", s.UI_MENU, Vector3.zero).AddComponent<UILabel>();
		s.labelBackToTitle = Obj("labelBackToTitle", s.UI_MENU, Vector3.zero).AddComponent<UILabel>();
		// The menu is hidden after its buttons and labels exist; GameObject.Find needs
		// activeInHierarchy, so clicks on bt_close and the rest fail until the menu is shown.
		s.UI_MENU.SetActive(false);

		s.UI_MAIN = Obj("UI_MAIN", ui, Vector3.zero);
		s.UI_MAIN.AddComponent<UIWidget>();
		Button("bt_menu", s.UI_MAIN, s.actionMenu);
		Button("bt_speedup", s.UI_MAIN, s.actionSpeedUp);
		Button("bt_speeddown", s.UI_MAIN, s.actionSpeedDown);
		s.slider_speed = Obj("slider_speed", s.UI_MAIN, Vector3.zero);
		// changeSpeed runs only when the clamped value actually changes, as UISlider's value
		// setter works.
		s.slider_speed.AddComponent<UISlider>().onChange = s.changeSpeed;
		if (stage2) Button("bt_other_car", s.UI_MAIN, s.changeOther);

		// bt_change, the banner and the arrow hang straight under MyUI, so hiding UI_MAIN leaves
		// them as they are.
		s.bt_change = Button("bt_change", ui, s.changeCar);
		s.bt_change.AddComponent<UIWidget>();
		s.banner_wrapper = Obj("banner_wrapper", ui, Vector3.zero);
		s.banner_wrapper.AddComponent<UIWidget>();
		s.UI_Arrow = Obj("UI_Arrow", ui, Vector3.zero).AddComponent<UIWidget>();
		Obj("pointer", s.UI_Arrow.gameObject, Vector3.zero);
		s.UI_Arrow.gameObject.SetActive(false);
	}

	/// <summary>NGUI's item example: a character with equipment and attachment points, a database, a random item button, equipment slots and a storage.</summary>
	static void Inventory()
	{
		GameObject character = new GameObject("Character");
		InvEquipment equipment = character.AddComponent<InvEquipment>();
		// Ids 1 and 2 name the Shield and the Helmet built below; 99 matches none of the ids 0 to
		// 3.
		character.AddComponent<EquipItems>().itemIDs = new[] { 1, 2, 99 };
		foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head })
			Obj(slot + "Point", character, Vector3.zero).AddComponent<InvAttachmentPoint>().slot = slot;

		InvDatabase db = new GameObject("Database").AddComponent<InvDatabase>();
		string[] names = { "Sword", "Shield", "Helmet", "Axe" };
		InvBaseItem.Slot[] slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head, InvBaseItem.Slot.Weapon };
		// The id is the index: Sword 0, Shield 1, Helmet 2, Axe 3; Sword and Axe both fit the
		// Weapon slot.
		for (int i = 0; i < names.Length; i++) {
			string model = names[i] + " model";
			// The prefab is registered just before the Resources.Load that asks for it by the same
			// name, such as "Axe model"; model is fresh on each pass, so each factory keeps its
			// own name.
			Engine.prefabs[model] = () => new GameObject(model);
			db.items.Add(new InvBaseItem { id = i, name = names[i], slot = slots[i], attachment = (GameObject)Resources.Load(model) });
		}

		new GameObject("RandomItem").AddComponent<EquipRandomItem>().equipment = equipment;
		foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head }) {
			UIEquipmentSlot equipmentSlot = new GameObject(slot + "Slot").AddComponent<UIEquipmentSlot>();
			equipmentSlot.equipment = equipment;
			equipmentSlot.slot = slot;
		}
		UIItemStorage storage = new GameObject("Storage").AddComponent<UIItemStorage>();
		// maxItemCount is set before the loop, which reads it: four slots, StorageSlot0 to
		// StorageSlot3, with indexes 0 to 3.
		storage.maxItemCount = 4;
		for (int i = 0; i < storage.maxItemCount; i++) {
			UIStorageSlot storageSlot = new GameObject("StorageSlot" + i).AddComponent<UIStorageSlot>();
			storageSlot.storage = storage;
			storageSlot.slot = i;
		}
	}
}
