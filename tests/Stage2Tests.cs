/*
 * Drives stage 2, where four tiles (stageIma, stageYoko, stageTate, stageNaname) sit around the
 * car, each with a list of eleven cars. It checks that the tiles move as the car crosses them and
 * that cars can be switched, hidden and tapped. It also checks that roadside objects knocked or
 * tapped away come back. As the asserts use it, mode 1 marks the driven car and mode 2 a town car.
 * TownCarsOnTheirStreets is the shared check run after each of these.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Stage2Tests
{
	static MainController2 Main { get { return Game.Get<MainController2>("MainController2"); } }

	static Game Stage2()
	{
		Game game = new Game();
		game.Do("wait 1.1", "click bt_start2", "wait 0.1");
		return game;
	}

	/// <summary>Each town car of each stage is on the street of that stage.</summary>
	static void TownCarsOnTheirStreets()
	{
		foreach ((List<CarController> cars, GameObject stage) in new[] { (Main.imaCars, Main.stageIma), (Main.yokoCars, Main.stageYoko), (Main.tateCars, Main.stageTate), (Main.nanameCars, Main.stageNaname) }) {
			Assert.Equal(11, cars.Count);
			foreach (CarController car in cars.Where(c => c.mode == 2)) {
				Assert.Same(stage, car.belongingStage);
				Vector3 d = car.transform.position - stage.transform.position;
				// The larger of |dx| and |dz| must lie strictly between 115 and 125, a square ring
				// around the tile's centre. For example, d = (120, 0, -30) gives 120 and passes.
				Assert.True(Mathf.Max(Mathf.Abs(d.x), Mathf.Abs(d.z)) > 115 && Mathf.Max(Mathf.Abs(d.x), Mathf.Abs(d.z)) < 125, car.name + " at " + d);
			}
		}
	}

	[Fact]
	public void FourStagesTileAroundTheCarAndTownCarsRunWithThem()
	{
		Game game = Stage2();
		game.Do("wait 1");
		// Tiles start 306 apart, with stageIma at the origin and stageNaname diagonal to it.
		Game.Near(new Vector3(0, 0, 0), Main.stageIma.transform.position);
		Game.Near(new Vector3(306, 0, 306), Main.stageNaname.transform.position);
		int idx = Main.yokoCars[3].autoIdx;
		Vector3 pos = Main.yokoCars[3].transform.position;
		TownCarsOnTheirStreets();
		game.Do("wait 1");
		Assert.NotEqual(idx, Main.yokoCars[3].autoIdx);
		// Within 1 s, yokoCars[3] advances its autoIdx and moves 15 to 20.01 units.
		Assert.InRange((Main.yokoCars[3].transform.position - pos).magnitude, 15, 20.01f);

		game.Do("click bt_speedup", "click bt_speedup", "click bt_speedup", "click bt_speedup", "wait 4");
		// After 4 s at four steps, stageIma has shifted to (306, 0, 0) and stageYoko holds the
		// origin. After the tap at 360 440 and 3 more seconds, stageIma and stageTate have shifted
		// again.
		Game.Near(new Vector3(306, 0, 0), Main.stageIma.transform.position);
		Game.Near(new Vector3(0, 0, 0), Main.stageYoko.transform.position);
		game.Do("tap 360 440", "wait 3");
		Game.Near(new Vector3(306, 0, -306), Main.stageIma.transform.position);
		Game.Near(new Vector3(306, 0, 0), Main.stageTate.transform.position);
		TownCarsOnTheirStreets();
	}

	[Fact]
	public void ChangingCarsAndHidingTheOthers()
	{
		Game game = Stage2();
		CarController first = Main.carController;
		// bt_change hands control to imaCars[1] at speed 0.25 with tag targetCar. The first car
		// goes back to mode 2 with tag car.
		string printed = game.Do("click bt_speedup", "click bt_change", "wait 0.1");
		Assert.Same(Main.imaCars[1], Main.carController);
		Assert.Equal(1, Main.carController.mode);
		Assert.Equal(0.25f, Main.carController.speed);
		Assert.Equal("targetCar", Main.targetCar.tag);
		Assert.Contains("play se_car_run2", printed);
		Assert.Equal(2, first.mode);
		Assert.Equal("car", first.tag);
		Vector3 pos = Main.targetCar.transform.position;
		game.Do("wait 1");
		// At one step, the new car covers 14 to 15.01 units in 1 s.
		Assert.InRange((Main.targetCar.transform.position - pos).magnitude, 14, 15.01f);

		// After a crossing into another stage the previous car is no longer in imaCars.
		CarController second = Main.carController;
		game.Do("click bt_speedup", "click bt_speedup", "click bt_speedup", Game.SteerTap(new Vector3(1, 0, 0)), "wait 3");
		Assert.DoesNotContain(second, Main.imaCars);
		game.Do("click bt_change", "wait 0.1");
		// Exactly one car in mode 1 exists across all four lists, and it is the current one. The
		// car left behind is a non-trigger town car again.
		Assert.Same(Main.carController, Assert.Single(Main.imaCars.Concat(Main.yokoCars).Concat(Main.tateCars).Concat(Main.nanameCars), c => c.mode == 1));
		Assert.Equal(2, second.mode);
		Assert.Equal("car", second.tag);
		Assert.False(second.GetComponent<Collider>().isTrigger);
		game.Do("wait 20");
		TownCarsOnTheirStreets();

		game.Do("click bt_other_car");
		// bt_other_car leaves collider and renderers on only the driven car, checked over the
		// imaCars and nanamaCars lists. A second click shows the other cars again, checked on
		// tateCars[9].
		foreach (CarController car in Main.imaCars.Concat(Main.nanameCars)) {
			bool shown = car == Main.carController;
			Assert.Equal(shown, car.GetComponent<Collider>().enabled);
			Assert.All(car.GetComponentsInChildren<Renderer>(), r => Assert.Equal(shown, r.enabled));
		}
		game.Do("click bt_other_car");
		Assert.All(Main.tateCars[9].GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
	}

	[Fact]
	public void TappingATownCarMakesItJumpAndARoadsideObjectFly()
	{
		Game game = Stage2();
		game.Do("wait 2");
		// Picks the first town car whose screen point lies on screen and whose ray hits it first.
		CarController car = Main.imaCars.Concat(Main.tateCars).First(c => c.mode == 2 && Game.Tappable(c.gameObject));
		string printed = game.Do(Game.Tap(car.transform.position));
		Assert.Contains("play se_collision", printed);
		game.Do("wait 0.5");
		// The tapped car is above y = 5 after 0.5 s and back at y = 0 by 5.5 s.
		Assert.True(car.transform.position.y > 5);
		game.Do("wait 5");
		Assert.Equal(0, car.transform.position.y);
		TownCarsOnTheirStreets();

		Transform barrel = Main.stageIma.transform.Find("BarrelOpen");
		Assert.True(Game.Tappable(barrel.gameObject));
		game.Do(Game.Tap(barrel.position), "wait 1");
		// One second after the tap the barrel is beyond local x 100 and z 120. It ends within 3
		// units of local (40, 0, 60) 4.5 s later.
		Assert.True(barrel.localPosition.x > 100 && barrel.localPosition.z > 120);
		game.Do("wait 4.5");
		Assert.True((barrel.localPosition - new Vector3(40, 0, 60)).magnitude < 3);
	}

	[Fact]
	public void RoadsideObjectsAreKnockedAwayAndComeBack()
	{
		Game game = Stage2();
		Transform tree = Main.stageIma.transform.Find("BigTree01");
		// At two steps, se_tree plays within 2 s and the leaves particles appear, then are gone 1
		// s later. The tree is past local x 70, and 4 s later it is within 1 unit of (60, 0, 5).
		string printed = game.Do("click bt_speedup", "click bt_speedup", "wait 2");
		Assert.Contains("play se_tree", printed);
		Assert.NotNull(GameObject.Find("3D Leaves Explosion 01 PS(Clone)"));
		game.Do("wait 1");
		Assert.Null(GameObject.Find("3D Leaves Explosion 01 PS(Clone)"));
		Assert.True(tree.localPosition.x > 70);
		game.Do("wait 4");
		Assert.True((tree.localPosition - new Vector3(60, 0, 5)).magnitude < 1);
	}
}
