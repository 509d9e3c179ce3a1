/*
 * Registers the three scene builders and the prefab resolver with Engine, then builds the kept
 * managers (localization, game manager, ads, quests) and the boot scene's camera and splash. Each
 * builder fills its inspector fields on an inactive root, and Start activates the roots only at
 * the end. The stage and animal tables here are shared: GameScene sizes its stages and colours by
 * StageNames, and Prefabs checks level and pet paths against StageNames and AnimalNames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalberioLibs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The boot scene: the objects Unity would load first, with their inspector values, and the
/// builders of the other scenes and of the prefabs that Resources.Load asks for.
/// </summary>
public static class Boot
{
	/// <summary>
	/// The count of names sets the count of stages everywhere; LevelCounts is indexed by the same
	/// stage index, so it needs at least as many entries.
	/// </summary>
	public static readonly string[] StageNames = { "Forest", "Beach", "Snow" };
	public static readonly int[] LevelCounts = { Prefabs.LevelsPerStage, Prefabs.LevelsPerStage, Prefabs.LevelsPerStage };
	/// <summary>
	/// Index i maps to pet prefab CUTE_dog_(i+1), so "Corgi" (i 3) is CUTE_dog_04, with icon
	/// "icon_Corgi" and SKU "dog_corgi"; Prefabs rejects pet numbers outside 1 to this length.
	/// </summary>
	public static readonly string[] AnimalNames = { "Shiba", "Poodle", "Husky", "Corgi" };

	public static void Start()
	{
		// Scenes and the resolver are set first, so any scene load or Resources.Load made once the
		// objects below wake finds them.
		Engine.RegisterScene("Title", TitleScene.Build);
		Engine.RegisterScene("Game", GameScene.Build);
		Engine.RegisterScene("Infinite", GameScene.BuildInfinite);
		Engine.ResourceResolver = Prefabs.Load;

		// The EventSystem is active at once and kept across scene loads; Commands send clicks and
		// selection through EventSystem.current.
		UnityEngine.Object.DontDestroyOnLoad(Make.Add<EventSystem>("EventSystem", null).gameObject);
		// These roots come back inactive and wake at the loop below in this list order,
		// localization first.
		List<Component> roots = new List<Component> { BuildLocalization(), BuildGameManager(), BuildAds(), BuildQuests() };

		// Built inactive, so SplashManager has its splash list before it wakes.
		GameObject root = Make.Obj("Boot", null, false);
		Camera camera = Make.Add<Camera>("Main Camera", root.transform);
		camera.tag = "MainCamera";
		SplashManager splash = Make.Add<SplashManager>("SplashManager", root.transform);
		GameObject logo = Make.Obj("Splash", root.transform, false);
		Make.Text("SplashLogo", logo.transform, "Logo");
		// A single splash: the logo shown for 1 second on white, with no sub-objects.
		splash.splashsAOS = new List<SplashInfo>
		{
			new SplashInfo { splashObject = logo, subObjects = new SplashSubObject[0], showTime = 1f, background = Color.white },
		};
		foreach (Component c in roots)
		{
			c.gameObject.SetActive(true);
		}
		// The boot root wakes last, after every manager is active.
		root.SetActive(true);
	}

	/// <summary>The language table: host/Data/*.tsv, a key and its English and Japanese text a line.</summary>
	static Localization BuildLocalization()
	{
		Localization localization = Make.Add<Localization>("Localization", null, false);
		LocalizeInfo en = new LocalizeInfo { languageName = "English", languageCode = "en", font = new Font(), localizeContent = new List<LocalizeContent>() };
		LocalizeInfo ja = new LocalizeInfo { languageName = "日本語", languageCode = "ja", font = new Font(), localizeContent = new List<LocalizeContent>() };
		// Every .tsv in the Data folder beside the executable is read, in the order GetFiles
		// returns.
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data"), "*.tsv"))
		{
			foreach (string line in File.ReadAllLines(file))
			{
				string[] cells = line.Split('\t');
				// Only lines of exactly three tab-separated cells that do not start with "#"
				// count; a line with a fourth cell is skipped. For example "TIP_1<tab>A\nB<tab>…"
				// gives key TIP_1 with English "A", a line break, then "B". Repeated keys are
				// added again.
				if (cells.Length == 3 && !line.StartsWith("#"))
				{
					en.localizeContent.Add(new LocalizeContent { code = cells[0], content = cells[1].Replace("\\n", "\n") });
					ja.localizeContent.Add(new LocalizeContent { code = cells[0], content = cells[2].Replace("\\n", "\n") });
				}
			}
		}
		// Each accepted line adds to both lists, so English and Japanese stay the same length and
		// order; localizeCode follows localizeList's order.
		localization.localizeList = new List<LocalizeInfo> { en, ja };
		localization.localizeCode = new List<string> { "en", "ja" };
		UnityEngine.Object.DontDestroyOnLoad(localization.gameObject);
		return localization;
	}

	static GameManager BuildGameManager()
	{
		GameManager manager = Make.Add<GameManager>("GameManager", null, false);
		manager.versionCode = 1;
		manager.iconGold = Make.Sprite("icon_gold");
		manager.stageData = new List<StageData>();
		for (int i = 0; i < StageNames.Length; i++)
		{
			// For i 2: "Snow", code STAGE_3, 20 levels, reward 500.
			manager.stageData.Add(new StageData { name = StageNames[i], nameCode = "STAGE_" + (i + 1), levelCount = LevelCounts[i], rewardValue = 500 });
		}
		manager.animalData = new List<AnimalData>();
		for (int i = 0; i < AnimalNames.Length; i++)
		{
			manager.animalData.Add(new AnimalData
			{
				name = AnimalNames[i],
				nameCode = "ANIMAL_" + (i + 1),
				prefab = Prefabs.Pet(i),
				preview = Prefabs.Preview(i),
				icon = Make.Sprite("icon_" + AnimalNames[i]),
				status = i == 0 ? 1 : 0,
				iapSKU = new SKU { google = "dog_" + AnimalNames[i].ToLower(), apple = "dog_" + AnimalNames[i].ToLower() },
			});
		}
		manager.goldData = new List<BuyGoldData>
		{
			new BuyGoldData { name = "GOLD_1", value = 1000, iapSKU = new SKU { google = "gold_1000", apple = "gold_1000" } },
			new BuyGoldData { name = "GOLD_2", value = 5000, iapSKU = new SKU { google = "gold_5000", apple = "gold_5000" } },
			new BuyGoldData { name = "GOLD_3", value = 12000, iapSKU = new SKU { google = "gold_12000", apple = "gold_12000" } },
		};
		manager.NoADsSKU = new SKU { google = "no_ads", apple = "no_ads" };

		RemoteVisibleChecker serial = manager.gameObject.AddComponent<RemoteVisibleChecker>();
		serial.Status = true;
		manager.serialCodeVisible = serial;

		// The loading covers: a fade in before the scene changes, a fade out after, with a tip.
		MoveScene move = Make.Add<MoveScene>("MoveScene", manager.transform);
		// Make.Fade builds both inactive and fading from clear to black in 0.5 real-time seconds.
		move.ShowObject = Make.Fade("LoadingCover", move.transform, 0.5f);
		move.HideObject = Make.Fade("LoadingReveal", move.transform, 0.5f);
		// Swapping the colours makes the reveal run the other way, from black to clear.
		move.HideObject.startColor = Color.black;
		move.HideObject.endColor = new Color(0f, 0f, 0f, 0f);
		move.ShowImage = move.ShowObject.GetComponent<Image>();
		move.HideImage = move.HideObject.GetComponent<Image>();
		move.ShowText = Make.Text("LoadingTip", move.ShowObject.transform);
		move.HideText = Make.Text("RevealTip", move.HideObject.transform);
		move.sprites = new[] { Make.Sprite("loading_1"), Make.Sprite("loading_2") };
		move.texts = new[] { "TIP_1", "TIP_2" };
		move.Delay = 0.2f;
		manager.sceneManager = move;

		// The progress overlay and the debug board (its title button shows only where isTest is set,
		// which the host never does).
		GameManagerUI ui = Make.Add<GameManagerUI>("GameManagerUI", manager.transform);
		// The progress overlay and the test board both start hidden.
		ui.progress = Make.Obj("Progress", ui.transform, false);
		Make.Text("ProgressText", ui.progress.transform, "Loading...");
		ui.testBoard = Make.Obj("TestBoard", ui.transform, false);
		Transform board = ui.testBoard.transform;
		Make.Button("TestResetStage", board, ui.ResetStage, "Reset stages");
		Make.Button("TestResetAnimal", board, ui.ResetAnimal, "Reset characters");
		Make.Button("TestClearAll", board, ui.ClearStageALL, "Clear all");
		// The lambdas fix the amount at 1000 for the add and spend buttons.
		Make.Button("TestAddCoin", board, () => ui.AddCoin(1000), "+1000");
		Make.Button("TestSpendCoin", board, () => ui.SpendCoin(1000), "-1000");
		Make.Button("TestClose", board, ui.HideTest, "Close");
		ui.LogText = Make.Text("TestLog", board);
		manager.specialUI = ui;
		return manager;
	}

	static AdsManager BuildAds()
	{
		AdsManager ads = Make.Add<AdsManager>("AdsManager", null, false);
		AdsAppLovin video = Make.Add<AdsAppLovin>("AppLovinVideo", ads.transform);
		// Only the video unit is flagged rewarded; the interstitial keeps the default.
		video.isRewarded = true;
		video.androidKey = video.iosKey = "applovin-sdk-key";
		AdsAppLovin interstitial = Make.Add<AdsAppLovin>("AppLovinInterstitial", ads.transform);
		interstitial.androidKey = interstitial.iosKey = "applovin-sdk-key";
		// One unit in each list, both children of the AdsManager object.
		ads.Videos = new List<AdsInfo> { video };
		ads.Interstitials = new List<AdsInfo> { interstitial };

		AdsRandomBanner banner = Make.Add<AdsRandomBanner>("AdsRandomBanner", ads.transform);
		banner.banners = new[] { Make.Obj("Banner", banner.transform) };
		banner.pauseBanners = new[] { Make.Obj("PauseBanner1", banner.transform), Make.Obj("PauseBanner2", banner.transform) };
		return ads;
	}

	static QuestManager BuildQuests()
	{
		QuestManager quests = Make.Add<QuestManager>("QuestManager", null, false);
		// Only the clear quest names a stage (1); the rest leave stage at its default.
		quests.normalQuests = new List<QuestInfo>
		{
			new QuestInfo { id = "100", name = "QUEST_JUMP", description = "QUEST_JUMP_DESC", questType = eQuestType.Jump, countValue = 5, reward = 50 },
			new QuestInfo { id = "101", name = "QUEST_COIN", description = "QUEST_COIN_DESC", questType = eQuestType.Coin, countValue = 10, reward = 50 },
			new QuestInfo { id = "200", name = "QUEST_CLEAR", description = "QUEST_CLEAR_DESC", questType = eQuestType.Clear, stage = 1, countValue = 1, reward = 100 },
			new QuestInfo { id = "201", name = "QUEST_REVIVE", description = "QUEST_REVIVE_DESC", questType = eQuestType.ReviveADs, countValue = 1, reward = 100 },
		};
		// The special quests alone carry a sub-description and set isDialogResult.
		quests.specialQuest = new List<QuestInfo>
		{
			new QuestInfo { id = "300", name = "QUEST_GACHA", description = "QUEST_GACHA_DESC", subDescription = "QUEST_GACHA_SUB", questType = eQuestType.Gacha, countValue = 1, reward = 200, isDialogResult = true },
			new QuestInfo { id = "301", name = "QUEST_FLOWER", description = "QUEST_FLOWER_DESC", subDescription = "QUEST_FLOWER_SUB", questType = eQuestType.HiddenFlower, countValue = 1, reward = 200, isDialogResult = true },
		};
		return quests;
	}
}
