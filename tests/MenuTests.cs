/*
 * Checks the in-stage menu: its labels in English and Japanese, what each button does to sound,
 * preferences and steering mode, the anchor offsets for phone and tablet screens, and whether
 * settings and the single MySound object survive scene changes and restarts. Stage builds a fresh
 * Game with the given LANG and host arguments, waits 1.1 s and clicks a start button. Each test
 * therefore begins inside a stage with the menu closed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static Game Stage(string lang = "en", string button = "bt_start1", params string[] args)
	{
		Game game = new Game(lang, false, args);
		game.Do("wait 1.1", "click " + button, "wait 0.1");
		return game;
	}

	static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	[Fact]
	public void MenuOpensClosesAndItsButtonsWork()
	{
		Game game = Stage();
		Assert.Null(GameObject.Find("UI_MENU"));
		// Opening the menu plays the common button sound. Each label names the action its button
		// would take, so with music on it reads Music Off.
		Assert.Contains("play se_btn_common", game.Do("click bt_menu"));
		Assert.Equal(new[] { "Music Off", "SE Off", "More Apps", "Change to\nTouch mode", "Back to Home" },
			new[] { "labelBGM", "labelSE", "labelApps", "labelTouchMode", "labelBackToTitle" }.Select(Label));

		Assert.Contains("stop bgm1", game.Do("click bt_music"));
		Assert.Equal("Music On", Label("labelBGM"));
		// Turning music off stores 0 under prefKeyBGM. The default 1 passed to GetInt would show
		// if nothing had been stored.
		Assert.Equal(0, PlayerPrefs.GetInt(MyUIScript.prefKeyBGM, 1));
		Assert.Contains("play bgm1", game.Do("click bt_music"));

		game.Do("click bt_se");
		Assert.Equal("SE On", Label("labelSE"));
		// SE was just turned off, so this click plays no button sound.
		Assert.DoesNotContain("play se_btn_common", game.Do("click bt_touch"));
		Assert.Equal("Change to\nJoystick mode", Label("labelTouchMode"));
		Assert.Contains("open http://apps.example/?utm_source=app&utm_campaign=info&utm_medium=ea15and", game.Do("click bt_other"));
		game.Do("click bt_se", "click bt_close");
		Assert.Null(GameObject.Find("UI_MENU"));
		// With SE back on, a second bt_menu click closes the menu again, and the opening click
		// still sounds.
		Assert.Contains("play se_btn_common", game.Do("click bt_menu", "click bt_menu"));
		Assert.Null(GameObject.Find("UI_MENU"));

		// Back to Home goes through the Loading scene and reaches Title after 1.1 s.
		string printed = game.Do("click bt_menu", "click bt_back");
		Assert.Contains("scene Loading", printed);
		Assert.Contains("scene Title", game.Do("wait 1.1"));
	}

	[Fact]
	public void MenuLabelsInJapanese()
	{
		Game game = Stage("ja_JP.UTF-8");
		game.Do("click bt_menu");
		Assert.Equal("音楽をけす", Label("labelBGM"));
		Assert.Equal("タイトルに戻る", Label("labelBackToTitle"));
	}

	/// <summary>
	/// pos is bt_change's bottom offset. The banner's top anchor sits 320 below pos and UI_MAIN's
	/// 126 above. For example, 540x1280 at 160 dpi gives 25, -295 and 151 at scale 1, while the
	/// tablet shrinks UI_MAIN to 0.7.
	/// </summary>
	[Theory]
	[InlineData("bt_start1", "540x1280", "160", 25, 1f)]
	[InlineData("bt_start2", "540x1280", "160", 25, 1f)]
	[InlineData("bt_start1", "1536x2048", "320", 68, 0.7f)]
	[InlineData("bt_start2", "1536x2048", "320", 68, 0.7f)]
	public void PhoneAndTabletLayouts(string button, string screen, string dpi, int pos, float scale)
	{
		Stage("en", button, "--screen", screen, "--dpi", dpi);
		Assert.Equal(pos - 320, Game.Get<UIWidget>("banner_wrapper").topAnchor.absolute);
		Assert.Equal(pos + 126, Game.Get<UIWidget>("UI_MAIN").topAnchor.absolute);
		Assert.Equal(pos, Game.Get<UIWidget>("bt_change").bottomAnchor.absolute);
		Assert.Equal(scale, GameObject.Find("UI_MAIN").transform.localScale.x);
	}

	[Fact]
	public void SettingsAreKeptOnReturnAndOnRestart()
	{
		Game game = Stage();
		// Music off and touch mode are set before returning to Title.
		game.Do("click bt_menu", "click bt_music", "click bt_touch", "click bt_back", "wait 1.1");
		// The first pass checks the settings on re-entering a stage in the same run. The second
		// pass checks them after a new Game created with keepPrefs true.
		for (int run = 0; run < 2; run++) {
			// In touch mode a touch 200 pixels above 360 640 heads the car to +z, which shows the
			// mode was kept. The absence of a "play bgm" line shows music is still off.
			string printed = game.Do("click bt_start1", "wait 0.1", "touch 360 840", "wait 0.1", "click bt_menu");
			Assert.DoesNotContain("play bgm", printed);
			Game.Near(new Vector3(0, 0, 1), Game.Get<MainController>("MainController").carController.carV);
			Assert.Equal("Music On", Label("labelBGM"));
			Assert.Equal("Change to\nJoystick mode", Label("labelTouchMode"));
			game = new Game("en", true);
			game.Do("wait 1.1");
		}
		// The final bt_touch switches back to joystick mode. SE was never turned off, so its
		// stored value is 1.
		game.Do("click bt_start1", "wait 0.1", "click bt_menu", "click bt_touch");
		Assert.Equal(0, PlayerPrefs.GetInt(MyUIScript.prefKeyBGM, 1));
		Assert.Equal(1, PlayerPrefs.GetInt(MyUIScript.prefKeySE, 0));
	}

	[Fact]
	public void OneSoundObjectAcrossScenesAndAllSoundsStopOnLeavingAStage()
	{
		Game game = Stage();
		// Each pass speeds up so the running sound plays, then leaves with escape, and checks that
		// every sound stops and that only one MySound exists once Title loads.
		foreach (string next in new[] { "bt_start2", "bt_start1" }) {
			game.Do("click bt_speedup");
			string printed = game.Do("key escape");
			Assert.Contains("backToTitle", printed);
			Assert.Contains("stop se_car_run", printed);
			Assert.Contains("stop bgm", printed);
			Assert.Contains("scene Title", game.Do("wait 1.1", "wait 0.1"));
			Assert.Single(Engine.objects, o => o.name == "MySound");
			game.Do("click " + next, "wait 0.1");
		}
		game.Do("click bt_menu", "click bt_se");
		// SE off is stored under MySound.prefKeySE. After that, no menu click, tap or speed button
		// prints a play line.
		Assert.Equal(0, PlayerPrefs.GetInt(MySound.prefKeySE, 1));
		Assert.DoesNotContain("play", game.Do("click bt_menu", "tap 360 640", "click bt_speedup"));
	}
}
