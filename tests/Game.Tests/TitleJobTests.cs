/*
 * End-to-end tests of the title screen, driven by text commands through Do and Logged and checked
 * through Shown, which gives null for an element that is not on screen. A typical test seeds
 * stored values, launches to the title, acts, and often calls Restart to prove the result survives
 * a quit on the same saved data. Device traits come from environment variables, and every test
 * that sets one clears it in a finally block so later tests run as a phone. Logged returns the
 * output text for effects that leave no mark on screen.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The title's jobs, run through the host's commands on the game as Boot builds it.</summary>
public abstract class TitleFresh : Fresh
{
	/// <summary>Quits and starts the program again on the same saved data, up to the title.</summary>
	protected static void Restart()
	{
		Do("quit");
		Relaunch();
		Launch();
	}

	/// <summary>Runs the steps on an Android TV (DEVICE_TV=1), then makes the device a phone again.</summary>
	protected static void OnATv(Action steps)
	{
		Environment.SetEnvironmentVariable("DEVICE_TV", "1");
		try
		{
			steps();
		}
		finally
		{
			// This runs in finally so a failing assertion inside steps cannot leave later tests on
			// a TV.
			Environment.SetEnvironmentVariable("DEVICE_TV", null);
		}
	}
}

public class TitleJobsStartTests : TitleFresh
{
	[Fact]
	public void SplashThenSavedProgressOnATitleRevealedFromUnderTheLoadingCover()
	{
		// Seed writes stored key/value pairs before the program starts; here Forest has 10 cleared
		// levels and 250 coins.
		Seed(("Forest_level", 10), ("My Golds", 250));
		Boot.Start();
		Engine.Run(0.5f);
		Assert.NotNull(Shown("SplashLogo"));
		// At 0.5 s only the splash is up and no scene has loaded yet.
		Assert.Null(Application.loadedLevelName);
		// The loop is capped at 300 frames so a title that never appears fails the test instead of
		// hanging it.
		for (int i = 0; i < 300 && Shown("Stage1Name") == null; i++)
		{
			Engine.Frame();
		}
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.NotNull(Shown("RevealTip"));

		Do("wait 3");
		Assert.Null(Shown("RevealTip"));
		Assert.Null(Shown("SplashLogo"));
		// Progress reads cleared out of 20 levels, and a stage never played shows 0/20.
		Assert.Equal("10/20", Shown("Stage1Progress"));
		Assert.Equal("0/20", Shown("Stage2Progress"));
		Assert.Equal("250", Shown("TitleCoins"));
	}

	[Fact]
	public void TitleCoinsFollowEarningAndSpendingAndAreKept()
	{
		Seed(("My Golds", 300));
		Launch();
		Assert.Equal("300", Shown("TitleCoins"));
		GameManager.Instance.AddCoin(500);
		// The coin label is expected to catch up within the wait, not at once.
		Do("wait 2");
		Assert.Equal("800", Shown("TitleCoins"));
		Assert.True(GameManager.Instance.SpendCoin(200));
		Do("wait 2");
		Assert.Equal("600", Shown("TitleCoins"));

		Restart();
		Assert.Equal("600", Shown("TitleCoins"));
	}

	[Fact]
	public void TutorialShowsOnTheFirstRunOnly()
	{
		// There is no Seed, so this is a first run. Closing the tutorial must be stored, since it
		// is gone after Restart.
		Launch();
		Assert.StartsWith("Tap to jump", Shown("TutorialText"));
		Do("click TutorialClose", "wait 1");
		Assert.Null(Shown("TutorialText"));

		Restart();
		Assert.Null(Shown("TutorialText"));
		Assert.Equal("Play", Shown("PlayButton_Text"));
	}

	[Fact]
	public void EscapeAsksBeforeQuittingAndYesEndsTheProgram()
	{
		Seed();
		Launch();
		Do("key Escape", "wait 1");
		Assert.Equal("Quit the game?", Shown("QuitQuestion"));
		Do("click QuitNo", "wait 1");
		Assert.Null(Shown("QuitQuestion"));
		// The first Escape opens the question and the second closes it, so nothing is left showing
		// and the program is still running.
		Do("key Escape", "wait 1", "key Escape", "wait 1");
		Assert.Null(Shown("QuitQuestion"));
		Assert.False(Application.isQuitting);
		Do("key Escape", "wait 1");
		// Once the program ends, the command is expected to report false, and the log must carry
		// the session-end line.
		string log = Logged(() => Assert.False(Commands.Do("click QuitYes")));
		Assert.Contains("Nex8: EndSession", log);
	}
}

public class TitleJobsStageTests : TitleFresh
{
	[Fact]
	public void StageAfterAClearedOneOpensAndALockedOneRefusesPlay()
	{
		// Ten cleared Forest levels open stage 2, while stage 3 stays locked.
		Seed(("Forest_level", 10));
		Launch();
		Assert.Null(Shown("Stage2Locked"));
		Assert.Equal("Locked", Shown("Stage3Locked"));
		Do("click Stage3", "wait 1");
		Assert.EndsWith("(disabled)", Shown("PlayButton_State"));
		// Play on a locked stage must not open the map.
		Do("click PlayButton", "wait 1");
		Assert.Null(Shown("MapStageName"));

		Do("click Stage2", "wait 1", "click PlayButton", "wait 1");
		Assert.Equal("Beach(0/20)", Shown("MapStageName"));
	}

	[Fact]
	public void PickingALevelOnTheMapPlaysItInTheGameScene()
	{
		Seed(("Forest_level", 5));
		Launch();
		// The first click on a level only selects it and the title scene stays loaded. The second
		// click loads Game at level 3.
		Do("click PlayButton", "wait 1", "click Level3", "wait 1");
		Assert.Equal("Title", Application.loadedLevelName);
		Do("click Level3", "wait 2");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(3, GameManager.Instance.currentLevel);
	}

	[Fact]
	public void StageRewardPaysOnceWhenEveryLevelHasThreeStars()
	{
		// Gives all 20 Forest levels three stars through the per-level keys Forest_level_0 to
		// Forest_level_19.
		for (int i = 0; i < 20; i++)
		{
			PlayerPrefs.SetInt("Forest_level_" + i, 3);
		}
		Seed(("Forest_level", 20));
		Launch();
		Do("click Stage1", "wait 1", "click PlayButton", "wait 1");
		Assert.Equal("500", Shown("MapRewardValue"));
		// A double click must pay 500 once, and after Restart another claim pays nothing.
		Do("click MapReward", "click MapReward", "wait 1");
		Assert.Equal(500, GameManager.Instance.GetCoin());

		Restart();
		Do("click Stage1", "wait 1", "click PlayButton", "wait 1", "click MapReward", "wait 1");
		Assert.Equal(500, GameManager.Instance.GetCoin());
	}
}

public class TitleJobsStageClearTests : TitleFresh
{
	[Fact]
	public void ClearingBeachLevel10OpensSnowReportsProgressAndAReviewPays500()
	{
		// Current Stage 1 is Beach with 9 levels cleared, so MapPlay starts its level 10. The
		// timed Submit press and hold play that level through.
		Seed(("Beach_level", 9), ("Forest_level", 10), ("Current Stage", 1));
		Launch();
		string log = Logged("click PlayButton", "wait 1", "click MapPlay", "wait 2.6", "press Submit", "wait 1", "release Submit", "wait 12");
		Assert.Contains("achievement CgkIyJq1kfUHEAIQAg at 50%", log);
		Assert.Contains("reported to leaderboard CgkIyJq1kfUHEAIQFQ", log);
		// Clearing Beach is what opens stage 3, and it is shown through the new-stage popup.
		Do("click ClearTitleButton", "wait 3");
		Assert.Equal("A new stage is open!", Shown("OpenStageText"));
		Assert.Null(Shown("Stage3Locked"));

		Do("click OpenStageClose", "wait 1");
		Assert.Equal("Enjoying the game? Please rate it!", Shown("ModalQuestion"));
		int coins = GameManager.Instance.GetCoin();
		// Accepting the review prompt is expected to add exactly 500 coins and close it.
		Do("click ModalButton1", "wait 3");
		Assert.Equal(coins + 500, GameManager.Instance.GetCoin());
		Assert.Null(Shown("ModalQuestion"));
	}

	[Fact]
	public void OnATvTheReviewPromptKeepsTheFocusTheRemoteMovesTo()
	{
		OnATv(() =>
		{
			Seed(("Beach_level", 9), ("Forest_level", 10), ("Current Stage", 1));
			Launch();
			Do("click PlayButton", "wait 1", "click MapPlay", "wait 2.6", "press Submit", "wait 1", "release Submit", "wait 12");
			Do("click ClearTitleButton", "wait 3", "click OpenStageClose", "wait 1");
			// On a TV the prompt first focuses ModalButton2, and a remote selection must stay
			// where it moved.
			Assert.Equal("ModalButton2", Shown("TitleSelection"));
			Do("select ModalButton1", "wait 0.5");
			Assert.Equal("ModalButton1", Shown("TitleSelection"));
		});
	}
}

public class TitleJobsSettingTests : TitleFresh
{
	[Fact]
	public void SettingsSwitchAreKeptAndJapaneseChangesTheTexts()
	{
		Seed();
		Launch();
		// Each switch is toggled once, and sound off drives AudioListener.volume to 0.
		Do("click SettingButton", "wait 1", "click SettingSound", "click SettingPush", "click SettingShadow");
		Assert.Equal(0f, AudioListener.volume);
		Do("click SettingLanguage", "wait 1", "click LanguageJapanese", "wait 1");
		Assert.Equal("プレイ", Shown("PlayButton_Text"));
		Assert.Equal("森", Shown("Stage1Name"));

		// All three switch states, the volume and the Japanese texts must survive Restart.
		Restart();
		Do("click SettingButton", "wait 1");
		Assert.Equal("sound_off", Shown("SettingSound_State"));
		Assert.Equal("push_off", Shown("SettingPush_State"));
		Assert.Equal("shadow_off", Shown("SettingShadow_State"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("プレイ", Shown("PlayButton_Text"));
	}

	[Fact]
	public void TitleArtShownBeforeTheLanguageTableExistsDoesNotFail()
	{
		// The TitleSprite is added while no Localization exists, and the log must show no
		// exception.
		GameObject art = new GameObject("TitleArt");
		art.AddComponent<UnityEngine.UI.Image>();
		Assert.DoesNotContain("Exception", Logged(() => art.AddComponent<TitleSprite>()));
	}

	[Fact]
	public void SignedOutInSettingsTheLeaderboardSignsInAgain()
	{
		Seed();
		Launch();
		Do("click SettingButton", "wait 1");
		// The button label shows the action, so Logout means the player is signed in.
		Assert.Equal("Logout", Shown("SettingLogin_Text"));
		string log = Logged("click SettingLogin", "wait 1");
		Assert.Contains("PlayGames: signed out", log);
		Assert.Equal("Login", Shown("SettingLogin_Text"));
		Do("click SettingClose", "wait 1");
		// The board and achievements buttons must sign in again before opening their screens.
		log = Logged("click BoardButton", "wait 1", "click AchieveButton", "wait 1");
		Assert.Contains("PlayGames: signed in", log);
		Assert.Contains("leaderboard UI shown", log);
		Assert.Contains("achievements UI shown", log);
	}

	[Fact]
	public void CloudSaveBringsTheCoinsAndThePetBack()
	{
		// Starts with animal_Husky owned. The cloud save is confirmed with ModalButton2 while
		// holding the extra 1000 coins.
		Seed(("animal_Husky", 1));
		Launch();
		GameManager.Instance.AddCoin(1000);
		Do("click SettingButton", "wait 1", "click SettingSave", "wait 1", "click ModalButton2", "wait 2");
		Assert.True(GameManager.Instance.SpendCoin(1000));
		// Spending the coins and dragging the pet list to 0.34 equips index 2, so the load has a
		// change to undo.
		Do("click SettingClose", "wait 1", "click DogsButton", "wait 1", "drag DogsPopup 0.34", "wait 1", "click DogsEquip", "wait 1");
		Assert.Equal(2, GameManager.Instance.GetAnimalIndex());
		Do("click SettingButton", "wait 1", "click SettingLoad", "wait 3");
		Assert.Equal(1000, GameManager.Instance.GetCoin());
		Do("click SettingClose", "wait 2");
		Assert.Equal("1000", Shown("TitleCoins"));
		// Both the loaded 1000 coins and animal index 0 must hold after Restart.
		Restart();
		Assert.Equal(1000, GameManager.Instance.GetCoin());
		Assert.Equal(0, GameManager.Instance.GetAnimalIndex());
	}
}

public class TitleJobsDeviceTests : TitleFresh
{
	[Fact]
	public void DebugBoardMovesCoinsAndResetsOrClearsStages()
	{
		Seed(("Forest_level", 10));
		Boot.Start();
		// isTest is set right after Boot.Start, before the 5 s of start-up, so the debug button is
		// there on the title.
		GameManager.Instance.isTest = true;
		Engine.Run(5f);
		Do("click TestButton", "wait 1", "click TestAddCoin", "click TestAddCoin", "click TestSpendCoin", "wait 2");
		Assert.Equal("1000", Shown("TitleCoins"));
		// Reset locks stage 2 again, and Clear All fills stage 3 to 20/20.
		Do("click TestResetStage", "wait 1");
		Assert.Equal("Locked", Shown("Stage2Locked"));
		Do("click TestClearAll", "wait 1");
		Assert.Equal("20/20", Shown("Stage3Progress"));
		Do("click TestClose", "wait 1");
		Assert.Null(Shown("TestAddCoin_Text"));
	}

	[Fact]
	public void AProgressShownAgainWaitsItsOwnTimeoutBeforeItHidesAndCancels()
	{
		LaunchWith();
		int first = 0, second = 0;
		// The timeouts run from 0 s and from 5 s. At 11 s the second timeout, due at 15 s, keeps
		// the progress up. By 16 s it has hidden, calling only the second callback once.
		GameManager.Instance.ShowProgress(10f, () => first++);
		Engine.Run(5f);
		GameManager.Instance.ShowProgress(10f, () => second++);
		Engine.Run(6f);
		Assert.True(GameManager.Instance.IsProgress);
		Engine.Run(5f);
		Assert.False(GameManager.Instance.IsProgress);
		Assert.Equal((0, 1), (first, second));
	}

	[Fact]
	public void WideScreenBarsTakeTheSelectedStageColour()
	{
		// A 2340x1080 screen is wide enough for side bars, whose colour follows the selected stage
		// index.
		Environment.SetEnvironmentVariable("SCREEN_SIZE", "2340x1080");
		try
		{
			Seed(("Forest_level", 10));
			Launch();
			Assert.Equal(Hex(GameScene.StageColors[1]), Shown("BarColor"));
			Do("click Stage3", "wait 1");
			Assert.Equal(Hex(GameScene.StageColors[2]), Shown("BarColor"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("SCREEN_SIZE", null);
		}
	}

	/// <summary>
	/// Formats the colour as uppercase #RRGGBB and drops alpha, to match the BarColor text.
	/// </summary>
	static string Hex(Color32 c)
	{
		return string.Format("#{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
	}

	[Fact]
	public void TvFocusStartsOnPlayAndPopupsGiveItBack()
	{
		OnATv(() =>
		{
			Launch();
			// Focus starts on the tutorial's close button, then moves to Play. Each popup returns
			// focus to the button that opened it.
			Assert.Equal("TutorialClose", Shown("TitleSelection"));
			Do("click TutorialClose", "wait 1");
			Assert.Equal("PlayButton", Shown("TitleSelection"));
			Do("select SettingButton", "click SettingButton", "wait 1", "select SettingSound", "click SettingClose", "wait 1");
			Assert.Equal("SettingButton", Shown("TitleSelection"));
			Do("select PlayButton", "click PlayButton", "wait 1");
			Assert.Equal("MapPlay", Shown("TitleSelection"));
			Do("key Escape", "wait 1");
			Assert.Equal("PlayButton", Shown("TitleSelection"));

			// With no input for 5 s the run fails. On a TV the revive-ad button must show no
			// interstitial, and the pause count reads 3.
			Do("click PlayButton", "wait 1", "click MapPlay", "wait 5");
			Assert.Equal("Failed!", Shown("FailTitle"));
			Assert.DoesNotContain("interstitial shown", Logged("click ReviveAdButton", "wait 0.1"));
			Assert.Equal("3", Shown("PauseCount"));
		});
	}

	[Fact]
	public void OnATvClosingTheCouponWithItsResultUpGivesTheFocusBackToTheCouponButton()
	{
		OnATv(() =>
		{
			Launch();
			// Typing the coupon code brings up its result with focus on CouponOK. Closing it hands
			// focus back to CouponButton.
			Do("click TutorialClose", "wait 1", "select CouponButton", "click CouponButton", "wait 1", "type CouponInput WELCOME500", "wait 1");
			Assert.Equal("CouponOK", Shown("TitleSelection"));
			Do("click CouponClose", "wait 1");
			Assert.Equal("CouponButton", Shown("TitleSelection"));
		});
	}
}
