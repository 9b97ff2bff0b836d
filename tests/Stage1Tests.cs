/*
 * Drives stage 1 through the host: the speed slider and its buttons, joystick and touch steering,
 * the wall, switching among the eleven cars, the horn, falling effect objects, the balloon and the
 * floor switches. Stage1 starts each test in a fresh Game inside the stage. Main looks up
 * MainController again on each use, so the asserts see whichever car it holds at that moment,
 * which changes with bt_change.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Stage1Tests
{
	static Game Stage1(params string[] args)
	{
		Game game = new Game("en", false, args);
		game.Do("wait 1.1", "click bt_start1", "wait 0.1");
		return game;
	}

	static MainController Main { get { return Game.Get<MainController>("MainController"); } }

	[Fact]
	public void TheCarDrivesAtTheSlidersSpeedAndTheCameraFollows()
	{
		Game game = Stage1();
		// Entering the stage counts one game under prefKeyHowManyGames.
		Assert.Equal(1, PlayerPrefs.GetInt(Define.prefKeyHowManyGames, 0));
		Game.Near(Vector3.zero, Main.targetCar.transform.position);
		game.Do("click bt_speedup", "wait 2");
		// After 2 s at one speed step the car is at x = 30. Precision 0 rounds both values to
		// whole numbers before comparing.
		Assert.Equal(30, Main.targetCar.transform.position.x, 0);
		Game.Near(new Vector3(1, 0, 0), Main.carController.carV);
		// The camera follows at an offset of (0, 100, -120) from the car, within 2 units.
		Assert.True((Camera.main.transform.position - new Vector3(30, 100, -120)).magnitude < 2);
		// Stepping back down to speed 0 stops the car: after a 1 s settle its x no longer changes.
		game.Do("click bt_speeddown", "wait 1");
		float x = Main.targetCar.transform.position.x;
		game.Do("wait 1");
		Assert.Equal(x, Main.targetCar.transform.position.x);
	}

	[Fact]
	public void JoystickTouchAndTapSteering()
	{
		Game game = Stage1();
		// In joystick mode, dragging 100 pixels up from the touch point heads the car to +z at
		// speed 0.5. It also shows UI_Arrow, whose pointer sits 45 up, and release hides the
		// arrow.
		game.Do("touch 300 300", "move 300 400");
		Game.Near(new Vector3(0, 0, 1), Main.carController.carV);
		Assert.Equal(0.5f, Main.carController.speed);
		Assert.NotNull(GameObject.Find("UI_Arrow"));
		Game.Near(new Vector3(0, 45, 0), GameObject.Find("pointer").transform.localPosition);
		game.Do("release");
		Assert.Null(GameObject.Find("UI_Arrow"));

		// A tap 200 pixels right of 360 640 turns the car to +x.
		game.Do("tap 560 640");
		Game.Near(new Vector3(1, 0, 0), Main.carController.carV);

		// After switching to touch mode, a touch 200 pixels below 360 640 heads the car to -z.
		// Moving to 160 640 while held turns it to -x.
		game.Do("click bt_menu", "click bt_touch", "click bt_close", "touch 360 440");
		Game.Near(new Vector3(0, 0, -1), Main.carController.carV);
		game.Do("move 160 640");
		Game.Near(new Vector3(-1, 0, 0), Main.carController.carV);
	}

	[Fact]
	public void TheWallTurnsTheCarBackAndSteeringWaitsUntilItLeaves()
	{
		Game game = Stage1();
		// At four steps, the test waits in 0.1 s steps until crashWall is set. A steer to +z is
		// ignored while crashWall holds (carV.x stays 1), and 0.5 s later the car runs back at -x
		// below x = 160. Once crashWall clears, the same tap turns it to +z.
		game.Do("click bt_speedup", "click bt_speedup", "click bt_speedup", "click bt_speedup");
		while (!Main.carController.crashWall) game.Do("wait 0.1");
		game.Do(Game.SteerTap(new Vector3(0, 0, 1)));
		Assert.Equal(1, Main.carController.carV.x);
		game.Do("wait 0.5");
		Assert.Equal(-1, Main.carController.carV.x);
		Assert.True(Main.targetCar.transform.position.x < 160);
		game.Do("wait 0.5");
		Assert.False(Main.carController.crashWall);
		game.Do(Game.SteerTap(new Vector3(0, 0, 1)));
		Game.Near(new Vector3(0, 0, 1), Main.carController.carV);
	}

	[Fact]
	public void ElevenCarsInTurnKeepPlaceHeadingAndSpeed()
	{
		Game game = Stage1();
		// The car is moved and turned first, so that keeping place and heading is tested away from
		// the start.
		game.Do("click bt_speedup", "wait 1", "tap 560 840", "wait 0.5");
		string printed = "";
		for (int i = 1; i <= 11; i++) {
			Vector3 pos = Main.targetCar.transform.position;
			Quaternion rot = Main.targetCar.transform.rotation;
			printed += game.Do("click bt_change");
			// Each change takes the next of eleven types and wraps around: at i = 11, 11 % 11 = 0
			// brings back the first type. The new car keeps speed 0.25, stays within 1 unit of the
			// old position, keeps the same rotation, and is the only object tagged targetCar.
			Assert.Equal(i % 11, Main.carController.carType);
			Assert.Equal("car_" + MainController.carNames[i % 11] + "(Clone)", Main.targetCar.name);
			Assert.Equal(0.25f, Main.carController.speed);
			Assert.True((Main.targetCar.transform.position - pos).magnitude < 1);
			Assert.Equal(rot, Main.targetCar.transform.rotation);
			Assert.Single(GameObject.FindGameObjectsWithTag("targetCar"));
			// printed accumulates over the loop, so the sound asserts after it cover every change.
			// The pitch 0.375 matches speed 0.25, as in the speed test below.
			if (i == 1) Assert.Contains("play se_car_run2 pitch 0.375", printed);
		}
		Assert.Contains("play se_car_fire", printed);
		Assert.Contains("play se_car_rescue", printed);
		Assert.Contains("play se_car_police", printed);
		Assert.Contains("play se_car_run pitch 0.375", printed);
	}

	[Fact]
	public void SpeedButtonsStepTheSliderWithSoundsAndTheRunningPitch()
	{
		Game game = Stage1();
		// The third AudioSource on MySound is the running sound. Its pitch is 1.5 times the speed:
		// 0.5 gives 0.75 and 0.25 gives 0.375.
		AudioSource run = GameObject.Find("MySound").GetComponents<AudioSource>()[2];
		Assert.Contains("play se_btn_speedup", game.Do("click bt_speedup", "click bt_speedup"));
		Assert.Equal(0.5f, Main.carController.speed);
		Assert.Equal(0.75f, run.pitch);
		Assert.Contains("play se_btn_speeddown", game.Do("click bt_speeddown"));
		Assert.Equal(0.25f, Game.Get<UISlider>("slider_speed").value);
		Assert.Equal(0.375f, run.pitch);
		// Reaching speed 0 stops the running sound. A further speed-down at 0 prints no play line
		// at all, not even the button sound.
		Assert.Contains("stop se_car_run", game.Do("click bt_speeddown"));
		Assert.DoesNotContain("play", game.Do("click bt_speeddown"));
		Assert.Equal(0, Main.carController.speed);
	}

	[Fact]
	public void TappingOwnCarSoundsTheHorn()
	{
		Game game = Stage1();
		// Tap aims at the screen point where the car's position shows. A tap at 100 100 misses it
		// and sounds no horn.
		Assert.Contains("play se_car_horn", game.Do(Game.Tap(Main.targetCar.transform.position)));
		Assert.DoesNotContain("play se_car_horn", game.Do("tap 100 100"));
	}

	[Fact]
	public void EffectObjectsFallInAndReactToTheCar()
	{
		Game game = Stage1();
		string[] kinds = { "icePrefab", "starPrefab", "waterPrefab", "firePrefab" };
		// After 6 s, exactly four objects with the four effect tags are found, all at y = 0, the
		// stub's ground.
		game.Do("wait 6");
		GameObject[] fallen = kinds.SelectMany(GameObject.FindGameObjectsWithTag).ToArray();
		Assert.Equal(4, fallen.Length);
		Assert.All(fallen, o => Assert.Equal(0, o.transform.position.y));
		// The effect nearest the origin is the target, and SteerTap heads the car from the start
		// toward it.
		GameObject target = fallen.OrderBy(o => o.transform.position.magnitude).First();
		string printed = game.Do(Game.SteerTap(target.transform.position), "click bt_speedup");
		// Waits at most 100 steps of 0.1 s, stopping early once the target is inactive or se_star
		// has played.
		for (int i = 0; i < 100 && target.activeSelf && !printed.Contains("play se_star"); i++) printed += game.Do("wait 0.1");
		printed += game.Do("wait 1");
		// The sound is picked by the target's tag index. For example, firePrefab at index 3
		// expects se_explode.
		string sound = new[] { "se_ice", "se_star", "se_water", "se_explode" }[System.Array.IndexOf(kinds, target.tag)];
		Assert.Contains("play " + sound, printed);
		Assert.Contains(kinds.SelectMany(GameObject.FindGameObjectsWithTag), o => o.transform.position.y > 50);

		GameObject fusen = GameObject.Find("fusen");
		// Steering along the vector from the car to fusen for 8 s makes se_fusen play, and the
		// balloon ends somewhere other than (-80, 0, 40).
		printed = game.Do(Game.SteerTap(fusen.transform.position - Main.targetCar.transform.position), "wait 8");
		Assert.Contains("play se_fusen", printed);
		Assert.NotEqual(new Vector3(-80, 0, 40), fusen.transform.position);
	}

	[Fact]
	public void FloorSwitchesCycleEffectsAndSwapColours()
	{
		Game game = Stage1();
		Material wall = Game.Get<btnPrefabColorScript>("btnPrefabColor").wallMat;
		Color start = wall.color;
		// Within 3 s of the tap, the switch sounds, starts the dirt particles as a child of
		// btnPrefab, and disables btnPrefab's collider. Six seconds later the ice sound plays and
		// the dirt particles are gone.
		string printed = game.Do("tap 360 840", "wait 3");
		Assert.Contains("play se_switch", printed);
		Assert.Contains("play se_floor_dirt", printed);
		Assert.NotNull(GameObject.Find("btnPrefab").transform.Find("3D Dirt Cone 01 PS(Clone)"));
		Assert.False(Game.Get<BoxCollider>("btnPrefab").enabled);
		printed = game.Do("wait 6");
		Assert.Contains("play se_floor_ice", printed);
		Assert.Null(GameObject.Find("3D Dirt Cone 01 PS(Clone)"));
		game.Do("wait 2");
		// Five seconds after that, a switch sounds again. The wall material's colour has changed,
		// the wall renderer shows it, and btnPrefabColor's collider is enabled.
		Assert.Contains("play se_switch", game.Do("wait 3"));
		Assert.NotEqual(start, wall.color);
		Assert.Equal(wall.color, GameObject.Find("wall").GetComponent<Renderer>().material.color);
		Assert.True(Game.Get<BoxCollider>("btnPrefabColor").enabled);
	}
}
