/*
 * xUnit tests that drive the game through the Game harness, whose Do runs text commands (wait,
 * click, key, send, load) and returns what was printed. They cover the timed loading screen,
 * language-dependent texts and sprites, title music, links and stage starts, iPhone behaviour,
 * interstitial ads and the rating dialog. Saved state lives in PlayerPrefs, which several tests
 * set directly to force game counts and dates before acting.
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoadingRunsTheTrainAndReachesTitleAfterOneSecond()
	{
		Game game = new Game();
		// Waiting 0.9 s stays on loading; another 0.2 s (1.1 s in total) crosses the one-second
		// mark.
		Assert.DoesNotContain("scene Title", game.Do("wait 0.9"));
		Assert.True(GameObject.Find("text_en") != null && GameObject.Find("text_jp") == null);
		Assert.True(GameObject.Find("trains").transform.localPosition.x < -200);
		Assert.Contains("scene Title", game.Do("wait 0.2"));
	}

	[Fact]
	public void TextsFollowThePhonesLanguage()
	{
		// A Japanese locale selects text_jp; the parameterless constructor gives the English
		// texts.
		Game game = new Game("ja_JP.UTF-8");
		game.Do("wait 0.1");
		Assert.True(GameObject.Find("text_jp") != null && GameObject.Find("text_en") == null);
		game.Do("wait 1.1");
		Assert.Equal("かんたん車ゲーム", Game.Get<UILabel>("TitleLabel").text);
		Assert.Null(Game.Get<UISprite>("bt_start1").spriteName);

		game = new Game();
		game.Do("wait 1.1", "wait 0.1");
		Assert.Equal("EASY CAR GAME", Game.Get<UILabel>("TitleLabel").text);
		Assert.Equal("bt_stage1_en", Game.Get<UISprite>("bt_start1").spriteName);
		Assert.Equal("bt_stage2_en", Game.Get<UIButton>("bt_start2").normalSprite);
	}

	[Fact]
	public void TitlePlaysMusicTurnsMonoisAndStartsBothStages()
	{
		Game game = new Game();
		Assert.Contains("play bgmTitle", game.Do("wait 1.1", "wait 1"));
		Assert.NotEqual(Quaternion.identity, GameObject.Find("monois1").transform.rotation);
		// The default platform gets the ea15and medium in the more-apps link.
		Assert.Contains("open http://apps.example/?utm_source=app&utm_campaign=info&utm_medium=ea15and", game.Do("click bt_apps"));
		Assert.Contains("scene Stage1", game.Do("click bt_start1"));
		// Escape leaves the stage, and 1.1 s more brings the title buttons back for the next
		// click.
		game.Do("key escape", "wait 1.1");
		Assert.Contains("scene Stage2", game.Do("click bt_start2"));
		game.Do("key escape", "wait 1.1");
		// Escape on the title itself quits, which also sets Engine.quit.
		Assert.Contains("quit", game.Do("key escape"));
		Assert.True(Engine.quit);
	}

	[Theory]
	[InlineData("720x1280", "320", "ea15ipn")]
	[InlineData("1536x2048", "320", "ea15ipa")]
	public void OnIPhoneMoreAppsLinksByScreenAndTheBackKeyDoesNothing(string screen, string dpi, string link)
	{
		// With the same dpi, the screen size alone picks the link: 720x1280 gives ea15ipn and
		// 1536x2048 gives ea15ipa.
		Game game = new Game("en", false, "--platform", "IPhonePlayer", "--screen", screen, "--dpi", dpi);
		game.Do("wait 1.1");
		Assert.Contains("utm_medium=" + link, game.Do("click bt_apps"));
		Assert.DoesNotContain("quit", game.Do("key escape"));
		game.Do("click bt_start1");
		Assert.DoesNotContain("backToTitle", game.Do("key escape"));
	}

	[Fact]
	public void InterstitialFromTheThirdGameAtMostOnceIn65Seconds()
	{
		Game game = new Game();
		game.Do("wait 1.1");
		game.Round();
		Assert.DoesNotContain("interstitial", game.Round());
		// Two finished rounds show no ad; leaving the third game requests one.
		string printed = game.Do("click bt_start1", "key escape", "wait 0.1");
		Assert.Contains("analytics ad admob_inter admob_inter", printed);
		Assert.Contains("interstitial requested", printed);
		string stored = PlayerPrefs.GetString(Define.prefKeyLastInterstitialDate, null);
		// The saved date must parse with Define.dateFormat and lie within 5 s of now.
		Assert.True((DateTime.UtcNow - DateTime.ParseExact(stored, Define.dateFormat, null)).TotalSeconds < 5);

		game.Do("send Loading AdmobInterstitialLoaded");
		// Even after the ad reports loaded, 11 s do not reach the title; a further wait and the
		// nextBtn click do.
		Assert.DoesNotContain("scene Title", game.Do("wait 11"));
		Assert.Contains("scene Title", game.Do("wait 1.1", "click nextBtn"));

		// This round falls within 65 s of the last ad, so none is shown.
		printed = game.Round();
		Assert.DoesNotContain("interstitial", printed);
		Assert.Contains("scene Title", printed);
	}

	[Theory]
	[InlineData("send Loading AdmobInterstitialFailed")]
	[InlineData("send Loading AdmobInterstitialClosed")]
	[InlineData("wait 7.9")]
	public void AFailedClosedOrUnansweredInterstitialLeadsToTitle(string answer)
	{
		Game game = new Game();
		// Five games played and a last ad 70 s ago, past the 65 s gap, make the request come at
		// once.
		PlayerPrefs.SetInt(Define.prefKeyHowManyGames, 5);
		PlayerPrefs.SetString(Define.prefKeyLastInterstitialDate, DateTime.UtcNow.AddSeconds(-70).ToString(Define.dateFormat));
		Assert.Contains("interstitial requested", game.Do("wait 0"));
		// For the timeout case, 7.9 s stays on loading and 0.2 s more (8.1 s) reaches the title;
		// otherwise the title waits for the answer.
		Assert.DoesNotContain("scene Title", game.Do(answer == "wait 7.9" ? answer : "wait 1"));
		Assert.Contains("scene Title", game.Do(answer == "wait 7.9" ? "wait 0.2" : answer));
	}

	[Fact]
	public void RatingAskedAtTheSecondGameThenOncePerIntervalUntilNowOrNever()
	{
		Game game = new Game();
		game.Do("wait 1.1");
		Assert.DoesNotContain("rating dialog", game.Round());
		Assert.Contains("rating dialog shown", game.Round());
		Assert.DoesNotContain("rating dialog", game.Round());

		// A date two days back counts as an elapsed interval.
		string old = DateTime.UtcNow.AddDays(-2).ToString(Define.dateFormat);
		PlayerPrefs.SetString(Define.prefKeyLastPleaseDate, old);
		Assert.Contains("rating dialog shown", game.Do("load Title"));
		game.Do("send PleaseListener PleaseRater");
		PlayerPrefs.SetString(Define.prefKeyLastPleaseDate, old);
		Assert.Contains("rating dialog shown", game.Do("load Title"));

		foreach (string answer in new[] { "PleaseNow", "PleaseNever" }) {
			// Clearing the never flag each pass tests each answer on its own.
			PlayerPrefs.SetInt(Define.prefKeyPleaseNever, 0);
			game.Do("send PleaseListener " + answer);
			PlayerPrefs.SetString(Define.prefKeyLastPleaseDate, old);
			Assert.DoesNotContain("rating dialog", game.Do("load Title"));
		}
	}
}
