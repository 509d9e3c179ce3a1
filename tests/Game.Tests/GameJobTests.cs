/*
 * Drives the game scene end to end through host commands, the way a player would: each test
 * launches with seeded PlayerPrefs, then clicks, presses and waits in game seconds, and reads the
 * shown texts, saved keys and printed log. GameJob gathers the shared moves, and their waits are
 * tuned to the game's timings so the pet stands at a jump spot right when PlayLevel or LongJump
 * returns. The test classes share nothing but the saved data that Relaunch keeps. Each test
 * depends on its steps running in the order written, since every wait advances the same engine
 * clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs of the game scene, run as a user runs them from the host. Timings (the pet appears
/// about 1.75 s after MapPlay; a long jump is pressed 1 s later) are those the host developer measured.
/// </summary>
public abstract class GameJob : Fresh
{
	/// <summary>Plays the current stage's level from the title, up to the moment of a long jump.</summary>
	protected static void PlayLevel()
	{
		// MapPlay's 2.75 s wait is the 1.75 s until the pet appears plus the 1 s until the jump
		// spot, so the next press lands on that spot.
		Do("click PlayButton", "wait 1", "click MapPlay", "wait 2.75");
	}

	/// <summary>Holds Submit 0.5 s (a long jump), then runs until the next level's jump moment.</summary>
	protected static void LongJump()
	{
		// Holding 0.5 s makes the jump long. That 0.5 s plus the 6.77 s after it gives 7.27 s from
		// press to the next level's jump moment, which is why these calls can be chained.
		Do("press Submit", "wait 0.5", "release Submit", "wait 6.77");
	}

	/// <summary>Escape pauses the run and, pressed again, resumes it after the count.</summary>
	protected static void PauseAndResumeByEscape()
	{
		// The 0.1 s wait lets the pause screen come up before its title is read.
		Do("key Escape", "wait 0.1");
		Assert.Equal("Paused", Shown("PauseTitle"));
		// 3.1 s covers the three-second count before the run resumes, so the pause title is gone
		// when it is checked.
		Do("key Escape", "wait 3.1");
		Assert.Null(Shown("PauseTitle"));
	}

	/// <summary>
	/// The -99 default tells an unsaved key apart from any saved star count or marker such as 0 or
	/// -1.
	/// </summary>
	protected static int Saved(string key)
	{
		return PlayerPrefs.GetInt(key, -99);
	}
}

public class RunLevelJobTests : GameJob
{
	[Fact]
	public void ATapClearsTheLogALongJumpTheRockStarsAreSavedAndTheLastLevelShowsTheResultWithItsCapture()
	{
		// A saved Forest_level of 8 starts the run on the level shown as 9, one before the last,
		// so two jumps reach the clear screen.
		LaunchWith(("Forest_level", 8));
		PlayLevel();
		Assert.Equal("9", Shown("LevelText"));
		// A tap held 0.05 s after a 0.15 s delay, then a 7.05 s wait: 7.25 s in all, close to the
		// 7.27 s a long jump takes to the next jump moment.
		Do("wait 0.15", "press Submit", "wait 0.05", "release Submit", "wait 7.05");

		Assert.Equal("10", Shown("LevelText"));
		// Stars are saved under Forest_level_ plus the zero-based level index, here 8 for the
		// level shown as 9.
		Assert.Equal(3, Saved("Forest_level_8"));
		Assert.True(GameManager.Instance.GetCoin() > 0);

		// The old capture is deleted so that the file check below proves the clear screen wrote a
		// new one.
		File.Delete(Path.Combine(SaveFolder, "Screenshot.png"));
		Do("press Submit", "wait 0.5", "release Submit", "wait 6");
		Assert.Equal("Stage clear!", Shown("ClearTitle"));
		Assert.Equal(3, Saved("Forest_level_9"));
		Assert.Equal("capture_photo", Shown("ClearCaptureType_State"));
		Assert.NotNull(GameObject.Find("ClearCapture").GetComponent<RawImage>().texture);
		Assert.True(File.Exists(Path.Combine(SaveFolder, "Screenshot.png")));
	}

	[Fact]
	public void ThreeStarsArePlacedWhenExactlyThreePointsFollowTheCoins()
	{
		LaunchWith();
		Do("click PlayButton", "wait 1", "click MapPlay", "wait 1");
		StageInfo level = GameObject.Find("Stage_1").GetComponent<StageInfo>();
		// Both bounds are set to three less than the coin points, before the pet appears at 1.75
		// s, which leaves exactly three points for stars.
		level.minCoin = level.maxCoin = level.coinPoints.Count - 3;

		// 1 s plus 1.75 s equals PlayLevel's 2.75 s, so the LongJump below hits the jump spot.
		Do("wait 1.75");
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<StarInfo>().Length);
		LongJump();
		Assert.Equal(3, Saved("Forest_level_0"));
	}

	[Fact]
	public void MatchStartKeepsTheWalkingSpeed()
	{
		LaunchWith();
		Do("click PlayButton", "wait 1", "click MapPlay", "wait 1.9");
		PlayerInfo pet = UnityEngine.Object.FindObjectOfType<PlayerInfo>();
		// Measures how far the pet walks in 0.3 s. After MatchStart it should cover about the same
		// again, so the total from this mark is twice the first stretch, within 0.1.
		float start = pet.transform.position.z;
		Do("wait 0.3");
		float walked = pet.transform.position.z - start;
		Assert.True(walked > 0.5f);

		pet.MatchStart();
		Do("wait 0.3");
		Assert.InRange(pet.transform.position.z - start, 2 * walked - 0.1f, 2 * walked + 0.1f);
	}
}

public class FailJobTests : GameJob
{
	[Fact]
	public void RevivesWithCoinsOrAnAdOffersTheShopWhenShortAndRestartsTheLevel()
	{
		// 250 coins pay one 200-coin revive and leave 50, too few for a second one. A saved level
		// of 2 shows as 3.
		LaunchWith(("My Golds", 250), ("Forest_level", 2));
		PlayLevel();
		// Without a jump the pet falls, and 2.75 s plus 2.25 s brings up the fail screen.
		Do("wait 2.25");
		Assert.Equal("Failed!", Shown("FailTitle"));

		int coins = GameManager.Instance.GetCoin();
		Do("click ReviveCoinsButton", "wait 0.1");
		Assert.Equal(coins - 200, GameManager.Instance.GetCoin());
		// The revive starts a three-second count. The 0.1 s and 3.85 s waits get past it to the
		// jump spot.
		Assert.Equal("3", Shown("PauseCount"));
		Do("wait 3.85");
		LongJump();
		// The revived run goes on at the same level, so the jump takes it from 3 to 4.
		Assert.Equal("4", Shown("LevelText"));
		PauseAndResumeByEscape();

		Do("wait 4");
		Assert.Equal("Failed!", Shown("FailTitle"));
		Do("click ReviveCoinsButton", "wait 0.1");
		Assert.Equal("Not enough coins.", Shown("ModalQuestion"));
		// ModalButton2 on the not-enough-coins dialog opens the gold shop, which is closed again
		// before the ad revive.
		Do("click ModalButton2", "wait 1");
		Assert.Equal("Buy gold", Shown("BuyGoldTitle"));
		Do("click BuyGoldClose", "wait 1");

		// A revive by ad costs no coins, so it works with the 50 that are left.
		string ad = Logged(() => Do("click ReviveAdButton", "wait 0.1"));
		Assert.Contains("AppLovin: interstitial shown and closed", ad);
		Assert.Equal("3", Shown("PauseCount"));
		Do("wait 3");
		Assert.Null(Shown("FailTitle"));
		Assert.Equal("4", Shown("LevelText"));
		Do("wait 4");
		Assert.Equal("Failed!", Shown("FailTitle"));

		// Restart reloads the level at 4. 3.45 s brings the new run to its jump spot, and the jump
		// then reaches 5.
		Do("click RestartButton", "wait 3.45");
		Assert.Null(Shown("FailTitle"));
		LongJump();
		Assert.Equal("5", Shown("LevelText"));
	}

	[Fact]
	public void RestartReloadsALevelThatHasNoEndClip()
	{
		LaunchWith();
		PlayLevel();
		Do("wait 2.25");
		Assert.Equal("Failed!", Shown("FailTitle"));
		// With endClip cleared, the restart must still reload the level. The wait after it is 0.5
		// s shorter than the restart in the test above.
		UnityEngine.Object.FindObjectOfType<StageInfo>().endClip = null;

		Do("click RestartButton", "wait 2.95");
		LongJump();
		// The saved level was 0, shown as 1, so reaching 2 proves the reloaded run played.
		Assert.Equal("2", Shown("LevelText"));
	}

	[Fact]
	public void PausesByButtonEscapeOrBackgroundResumesAfterACountAndEscapeLeavesTheFailScreenForTheTitle()
	{
		LaunchWith();
		// Pausing at 1 s, before the pet appears, and then waiting 5 s shows that a paused run
		// does not fail.
		Do("click PlayButton", "wait 1", "click MapPlay", "wait 1", "click PauseButton", "wait 5");
		Assert.Equal("||", Shown("PauseCount"));
		Assert.Null(Shown("FailTitle"));
		Do("click ResumeButton", "wait 1");
		// One second into the count it reads 2, so the count starts at 3.
		Assert.Equal("2", Shown("PauseCount"));
		Do("wait 2.1");
		Assert.Null(Shown("PauseTitle"));
		Assert.Equal("1", Shown("LevelText"));

		PauseAndResumeByEscape();

		// The host's pause and resume commands act as the app going to the background and back.
		// The run stays paused, showing ||, until Escape.
		Do("pause", "wait 0.1", "resume", "wait 1");
		Assert.Equal("||", Shown("PauseCount"));
		// Escape resumes the run. After 3.1 s for the count and 5 s without a jump, the pet falls.
		Do("key Escape", "wait 3.1", "wait 5");
		Assert.Equal("Failed!", Shown("FailTitle"));

		// Escape on the fail screen goes to the title, whose coin text is then shown.
		Do("key Escape", "wait 2");
		Assert.Null(Shown("FailTitle"));
		Assert.NotNull(Shown("TitleCoins"));
	}
}

public class HiddenJobTests : GameJob
{
	[Fact]
	public void TheFlowerLeadsToTheHiddenLevelWhoseGoldAVideoDoubles()
	{
		// Hidden Stage 0 and Hidden Level 0 put the hidden entrance on the first level. Free Coins
		// is saved as a time one hour ahead.
		LaunchWith(("Hidden Stage", 0), ("Hidden Level", 0), ("Free Coins", DateTime.Now.AddHours(1).ToString()));
		PlayLevel();
		LongJump();
		Assert.NotNull(Shown("HiddenChoiceText"));

		int coins = GameManager.Instance.GetCoin();
		// Once the video ends, the doubled gold adds 50 coins and Hidden Stage is saved as -1.
		// Play then goes on at level 2 after 1.5 s.
		string video = Logged(() => Do("click GoldDoubleButton", "wait 6"));
		Assert.Contains("AppLovin: rewarded video played to the end", video);
		Assert.Equal(coins + 50, GameManager.Instance.GetCoin());
		Assert.Equal(-1, Saved("Hidden Stage"));
		Do("wait 1.5");
		Assert.Equal("2", Shown("LevelText"));
	}

	[Fact]
	public void TheHiddenLevelOffersNoHiddenEntranceAgain()
	{
		LaunchWith(("Hidden Stage", 0), ("Hidden Level", 0), ("Free Coins", DateTime.Now.AddHours(1).ToString()));
		PlayLevel();
		LongJump();
		Do("click HiddenCloseButton", "wait 1");
		// The hidden level's own StageInfo has isHidden off, so it offers no further entrance.
		Assert.False(GameObject.Find("Stage_Hidden").GetComponent<StageInfo>().isHidden);
	}

	[Fact]
	public void APetMetInALevelIsGivenWhenTheRunEnds()
	{
		// A saved level of 1 plays the level where the Poodle waits. After 4 s without a jump, the
		// pet meets it.
		LaunchWith(("Forest_level", 1));
		PlayLevel();
		Do("wait 4");
		Assert.Equal("Poodle", Shown("HiddenAnimalName"));
		// Meeting the Poodle does not give it. The key stays unsaved here and reads -99, not 1.
		Assert.NotEqual(1, Saved("animal_Poodle"));

		// Only GetAnimalButton saves the pet, and the run's fail screen follows.
		Do("click GetAnimalButton", "wait 0.5");
		Assert.Equal(1, Saved("animal_Poodle"));
		Assert.Equal("Failed!", Shown("FailTitle"));
	}

	[Fact]
	public void APetWhoseColliderIsATriggerIsGivenToo()
	{
		LaunchWith(("Forest_level", 1));
		Do("click PlayButton", "wait 1", "click MapPlay", "wait 1");
		// The collider becomes a trigger before the pet reaches it at 1 + 5.75 = 6.75 s, the same
		// moment as PlayLevel plus 4 s in the test above.
		GameObject.Find("HiddenAnimal").GetComponent<BoxCollider>().isTrigger = true;

		Do("wait 5.75");
		Assert.Equal("Poodle", Shown("HiddenAnimalName"));
	}
}

public class EndlessJobTests : GameJob
{
	/// <summary>
	/// Plays an endless run from the title and returns what it printed. With jump true it adds one
	/// long jump and an Escape pause, then waits 4 s for the fall.
	/// </summary>
	static string PlayEndless(bool jump)
	{
		return Logged(() =>
		{
			// The popup that HiddenCloseButton closes comes up first. The 2.2 s wait after closing
			// it brings the pet to its jump spot.
			Do("click InfiniteButton", "wait 2", "click HiddenCloseButton", "wait 2.2");
			if (jump)
			{
				LongJump();
				Assert.Equal("110", Shown("LevelText"));
				PauseAndResumeByEscape();
			}
			Do("wait 4");
		});
	}

	[Fact]
	public void ScoresLevelsKeepsTheBestAcrossLaunchesAndReportsIt()
	{
		LaunchWith();
		// With a jump the run scores 120, which is saved as bestInfinite and reported to the
		// leaderboard.
		string log = PlayEndless(true);
		Assert.Equal("120", Shown("FailStageInfo"));
		Assert.Contains("PlayGames: score 120 reported to leaderboard CgkIyJq1kfUHEAIQEw", log);
		Assert.Equal(120, Saved("bestInfinite"));

		// Relaunch keeps the saved data. The second, lower score of 20 leaves the best at 120 and
		// is not reported.
		Relaunch();
		Launch();
		log = PlayEndless(false);
		Assert.Equal("20", Shown("FailStageInfo"));
		Assert.DoesNotContain("leaderboard CgkIyJq1kfUHEAIQEw", log);
		Assert.Equal(120, Saved("bestInfinite"));
	}
}

public class QuestJobTests : GameJob
{
	[Fact]
	public void AJumpCompletesTheJumpQuestShownDoneInThePauseListAndOnTheBadge()
	{
		// Quest0Detail 4:0 puts the first selected quest, the jump quest, one jump short of its
		// five.
		LaunchWith(("SelectedQuests", "100:201:301"), ("Quest0Detail", "4:0"));
		PlayLevel();
		Assert.Null(Shown("QuestBadge"));
		// The pause list is read 1 s after the jump, which has raised the saved count to 5:0.
		Do("press Submit", "wait 0.5", "release Submit", "wait 1", "click PauseButton", "wait 0.1");

		Assert.Equal("Jump 5 times (5/5)", Shown("PauseQuest1"));
		Assert.Equal("quest_done", Shown("PauseQuest1Mark_State"));
		Assert.Equal("quest_todo", Shown("PauseQuest2Mark_State"));
		Assert.Equal("5:0", PlayerPrefs.GetString("Quest0Detail"));

		// The badge appears only after resuming, once the count is over.
		Do("click ResumeButton", "wait 3.1");
		Assert.Equal("Quest!", Shown("QuestBadge"));
		Assert.Equal("1 quest(s) complete!", Shown("QuestCompleteText"));
	}
}

public class InterstitialJobTests : GameJob
{
	/// <summary>
	/// Fails the first level and restarts it five times. It returns the numbers of the restarts
	/// whose 6 s printed an interstitial, and it expects to start from the title.
	/// </summary>
	static List<int> AdsOverFiveRestarts()
	{
		List<int> ads = new List<int>();
		PlayLevel();
		Do("wait 2.25");
		for (int restart = 1; restart <= 5; restart++)
		{
			Assert.Equal("Failed!", Shown("FailTitle"));
			// 6 s covers the restart, any ad, and the fall that brings back the fail screen for
			// the next round.
			if (Logged(() => Do("click RestartButton", "wait 6")).Contains("AppLovin: interstitial shown"))
			{
				ads.Add(restart);
			}
		}
		return ads;
	}

	[Fact]
	public void TheFifthRestartShowsAnInterstitialUnlessAdsAreRemoved()
	{
		LaunchWith();
		Assert.Equal(new[] { 5 }, AdsOverFiveRestarts());

		// NoADs is written after Relaunch and before Launch, so the new launch reads it as saved
		// data.
		Relaunch();
		PlayerPrefs.SetString("NoADs", "SET");
		PlayerPrefs.Save();
		Launch();
		Assert.Empty(AdsOverFiveRestarts());
	}
}

public class ShareJobTests : GameJob
{
	[Fact]
	public void ShareWritesTheResultScreenshotShowsItsPreviewAndSharesIt()
	{
		LaunchWith();
		PlayLevel();
		Do("wait 2.25");
		string png = Path.Combine(SaveFolder, "Screenshot.png");
		// The file is deleted so the read below gets the one the share button writes.
		File.Delete(png);

		string log = Logged(() => Do("click FailShareButton", "wait 0.1"));
		Assert.NotNull(Shown("SharePreviewClose_Text"));
		// The first four bytes are the PNG signature. Bytes 16 to 24 are the width and height
		// fields of its header, which pins the capture's size.
		byte[] bytes = File.ReadAllBytes(png);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, bytes[0..4]);
		Assert.Equal(new byte[] { 0, 0, 1, 224, 0, 0, 1, 14 }, bytes[16..24]);
		// The image is written at once, but the share is printed only later, within the next
		// second.
		Assert.DoesNotContain("Util: share", log);

		log = Logged(() => Do("wait 1"));
		Assert.Contains("Util: share \"", log);
		// The shared path is the save folder plus /Screenshot.png, at the end of the printed line.
		Assert.Contains("with " + SaveFolder + "/Screenshot.png" + Environment.NewLine, log);
	}
}

public class AnalyticsJobTests : GameJob
{
	[Fact]
	public void TheTrackerHearsTheAppOpenTheSessionStartAndItsEndOnQuit()
	{
		// Launching alone opens the app and starts the session. EndSession comes only with the
		// host's quit command.
		string start = Logged(() => LaunchWith());
		Assert.Contains("Nex8: OpenedApp", start);
		Assert.Contains("Nex8: StartSession", start);
		Assert.DoesNotContain("Nex8: EndSession", start);

		Assert.Contains("Nex8: EndSession", Logged(() => Commands.Do("quit")));
	}

	[Fact]
	public void ABoughtItemIsSentAsValidJsonWhateverItsTextAndTheLocale()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so a number formatted by the current culture would
		// break the JSON.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		string log;
		try
		{
			// The name holds quotes and a backslash, which the JSON must escape.
			Nex8Tracking.Item item = new Nex8Tracking.Item.Builder().SetName("Big \"Gold\" C:\\pack").SetUnitPrice(1.5).Build();
			log = Logged(() => Nex8Tracking.Tracker.Instance.BoughtItems("order-1", 1.5, 0, 0, 0, new List<Nex8Tracking.Item> { item }));
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
		// The JSON starts at the first brace of the printed text. Parsing throws if the text is
		// not valid JSON.
		LitJson.JsonData bought = LitJson.JsonMapper.ToObject(log.Substring(log.IndexOf('{')).Trim());
		Assert.Equal(1.5, (double)bought["ez"]);
		Assert.Equal("Big \"Gold\" C:\\pack", (string)bought["items"][0]["en"]);
		Assert.Equal(1.5, (double)bought["items"][0]["eup"]);
	}
}

public class LanguageTableJobTests : GameJob
{
	[Fact]
	public void AnExportedTableImportsBackIntoTheGameTexts()
	{
		LaunchWith();
		// ExportData writes under the relative Assets/Resources/Language path. The working folder
		// is moved to the test's save folder and put back in finally, even on failure.
		string folder = Directory.GetCurrentDirectory();
		try
		{
			Directory.SetCurrentDirectory(SaveFolder);
			Localization.Instance.ExportData();
			string[] files = Directory.GetFiles("Assets/Resources/Language", "*.txt");
			Assert.Single(files);

			// Emptying both lists first means the codes and texts checked afterwards come only
			// from the import.
			Localization.Instance.localizeList = new List<LocalizeInfo>();
			Localization.Instance.localizeCode = null;
			Localization.Instance.ImportData(new TextAsset(File.ReadAllText(files[0])));
		}
		finally
		{
			Directory.SetCurrentDirectory(folder);
		}
		Assert.Equal(new List<string> { "en", "ja" }, Localization.Instance.localizeCode);
		Localization.Instance.SetLanguage(1);
		// The 0.1 s wait lets the shown texts update to the new language.
		Do("wait 0.1");
		Assert.Equal("プレイ", Shown("PlayButton_Text"));
		Localization.Instance.SetLanguage(0);
		Do("wait 0.1");
		Assert.Equal("Play", Shown("PlayButton_Text"));
	}
}
