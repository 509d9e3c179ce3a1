using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The "Game" scene (StageManager plays the chosen stage from the chosen level on) and the
/// "Infinite" scene (InfiniteManager plays random levels for a score): the camera fitted to the
/// screen with letterbox bars coloured per stage, the light, the manager with its stages, and
/// GameUI with its panels (game, pause, fail, clear), the capture, the popups and the REC/LIVE
/// marks. Levels and pets come from Prefabs through Resources.Load.
/// </summary>
public static class GameScene
{
	/// <summary>Per stage: the letterbox bars (as on the title), the fog and the capture's sky.</summary>
	public static readonly Color[] StageColors = Make.Array(Boot.StageNames.Length, i => new Color(0.3f * i, 0.6f, 1f - 0.3f * i));

	public static void Build()
	{
		Build(false);
	}

	public static void BuildInfinite()
	{
		Build(true);
	}

	static void Build(bool infinite)
	{
		Camera camera = Make.Add<Camera>("Main Camera", null, false);
		camera.tag = "MainCamera";
		camera.fieldOfView = 20f;
		camera.transform.localPosition = new Vector3(12f, 14f, -10f);
		Animator shake = camera.gameObject.AddComponent<Animator>();
		camera.gameObject.AddComponent<LookAtPlayer>();
		CameraSetting setting = camera.gameObject.AddComponent<CameraSetting>();
		setting.ratioType = CameraSetting.RatioType.Cut;
		setting.m_objBackScissor = Prefabs.SideBar(StageColors);
		Camera capture = Make.Add<Camera>("CaptureCamera", camera.transform);
		capture.backgroundColor = StageColors[System.Math.Clamp(GameManager.Instance.GetStageIndex(), 0, StageColors.Length - 1)];
		Light light = Make.Add<Light>("Directional Light", null, false);

		GameUI ui = BuildUI(infinite, capture);
		List<Stage> stages = new List<Stage>();
		for (int i = 0; i < Boot.StageNames.Length; i++)
		{
			stages.Add(new Stage { background = Prefabs.Background(i), fogColor = StageColors[i], lightIntensity = 0.75f + 0.1f * i });
		}
		GameObject manager;
		if (infinite)
		{
			InfiniteManager endless = Make.Add<InfiniteManager>("InfiniteManager", null, false);
			endless.stages = stages;
			endless.gameLight = light;
			endless.cameraAnimator = shake;
			manager = endless.gameObject;
		}
		else
		{
			StageManager stageManager = Make.Add<StageManager>("StageManager", null, false);
			stageManager.stages = stages;
			stageManager.gameLight = light;
			stageManager.cameraAnimator = shake;
			stageManager.hiddenAnimalUI = BuildHiddenAnimal(ui.transform);
			stageManager.openStageUI = BuildOpenStage(ui.transform);
			manager = stageManager.gameObject;
		}
		foreach (GameObject root in new[] { camera.gameObject, light.gameObject, ui.gameObject, manager })
		{
			root.SetActive(true);
		}
	}

	static GameUI BuildUI(bool infinite, Camera captureCamera)
	{
		GameUI ui = Make.Add<GameUI>("GameCanvas", null, false);
		Transform c = ui.transform;
		ui.isInfinite = infinite;
		// The TV highlight: SelectableUI moves it to the selected button; it names that button.
		ui.SelectObject = Make.Text("SelectHighlight", c).gameObject;
		ui.SelectObject.AddComponent<SelectionText>();
		ui.SelectObject.SetActive(false);
		GameObject coinBar = Make.Obj("CoinBar", c);
		ui.textCoins = Make.Text("CoinsText", coinBar.transform, "0");

		// The game screen: stage, level (the score in endless mode), stars, pause, quest notice.
		ui.gameGroup = Make.Obj("GamePanel", c, false);
		Transform game = ui.gameGroup.transform;
		ui.textStageName = Make.Text("StageName", game);
		ui.textLevel = new[] { Make.Text("LevelText", game) };
		ui.textLevelTail = new[] { Make.Text("LevelTail", game) };
		ui.starImage = Make.Image("StarImage", game);
		ui.starSprites = Make.Array(4, i => Make.Sprite("stars_" + i));
		ui.starImage.sprite = ui.starSprites[0];
		Make.State(ui.starImage);
		ui.pauseButton = Click("PauseButton", game, ui.ShowPause, "GAME_PAUSE").gameObject;
		ui.questIconObject = new[] { Make.Label("QuestBadge", game, "GAME_QUEST_BADGE").gameObject };
		ui.questTextObject = Make.Obj("QuestComplete", game, false);
		ui.questCompleteText = Make.Text("QuestCompleteText", ui.questTextObject.transform);
		ui.questCompleteMsg = "GAME_QUEST_COMPLETE";

		// The pause screen: the resume count and the quests in play.
		ui.pauseGroup = Make.Obj("PausePanel", c, false);
		Transform pause = ui.pauseGroup.transform;
		Make.Label("PauseTitle", pause, "GAME_PAUSED");
		ui.textCount = Make.Text("PauseCount", pause, "||");
		Text pauseInfo = Make.Text("PauseStageInfo", pause);
		ui.pauseFirstSelect = Click("ResumeButton", pause, ui.Resume, "GAME_RESUME", ui.SelectObject);
		ui.pauseFirstSelect.GetComponent<SelectableUI>().isSelected = true;
		QuestPauseUI quests = Make.Add<QuestPauseUI>("PauseQuests", pause);
		quests.questText = Make.Array(4, i => i < 3 ? Make.Text("PauseQuest" + (i + 1), quests.transform) : Make.Label("PauseQuestNone", quests.transform, "GAME_QUEST_NONE"));
		quests.imageCheckMark = Make.Array(3, i => Make.Image("PauseQuest" + (i + 1) + "Mark", quests.questText[i].transform));
		quests.spriteListMark = Make.Sprite("quest_todo");
		quests.spriteCheckMark = Make.Sprite("quest_done");
		foreach (Image mark in quests.imageCheckMark)
		{
			Make.State(mark);
		}
		ui.pauseADsForm = Make.Obj("PauseAdsForm", pause, false);

		// The fail screen: revive with coins or by an ad, a video for coins, remove ads, restart, title, share.
		ui.failGroup = Make.Obj("FailPanel", c, false);
		Transform fail = ui.failGroup.transform;
		Make.Label("FailTitle", fail, "GAME_FAILED");
		Text failInfo = Make.Text("FailStageInfo", fail);
		ui.starTotalCount = Make.Text("FailStars", fail);
		RawImage failCapture = Make.Add<RawImage>("FailCapture", fail);
		Image failType = Make.Image("FailCaptureType", fail);
		Make.State(failType);
		ui.buttonRevive = Click("ReviveCoinsButton", fail, ui.ReviveWithCoin, "GAME_REVIVE_COINS", ui.SelectObject).gameObject;
		ui.textRevivePrice = Make.Text("RevivePrice", ui.buttonRevive.transform, "200");
		ui.reviveADsGroup = Make.Obj("ReviveAdGroup", fail);
		ui.buttonRevive2 = Click("ReviveAdButton", ui.reviveADsGroup.transform, ui.Revive, "GAME_REVIVE_AD", ui.SelectObject).gameObject;
		ui.imageReviveADs = Make.Label("ReviveAdIcon", ui.buttonRevive2.transform, "GAME_AD_MARK").gameObject;
		Button video = Click("FreeCoinsButton", fail, null, "GAME_FREE_COINS", ui.SelectObject);
		ADsRewardButton reward = video.gameObject.AddComponent<ADsRewardButton>();
		video.onClick.AddListener(reward.ShowAds);
		reward.rewardValue = 20;
		reward.ErrorDetail = Make.Detail("GAME_ADS_ERROR", null, "GAME_OK");
		ui.buttonADs = video.gameObject;
		ui.buttonNoADs = Click("NoAdsButton", fail, ui.ShowNoADs, "GAME_NO_ADS", ui.SelectObject).gameObject;
		ui.failFirstSelect = Click("RestartButton", fail, ui.Restart, "GAME_RESTART", ui.SelectObject);
		Click("TitleButton", fail, ui.MoveTitle, "GAME_TITLE", ui.SelectObject);
		Click("FailShareButton", fail, ui.SharedResult, "GAME_SHARE", ui.SelectObject);

		// The clear screen (the stage's last level done): the capture, share, title.
		ui.clearGroup = Make.Obj("ClearPanel", c, false);
		Transform clear = ui.clearGroup.transform;
		Make.Label("ClearTitle", clear, "GAME_CLEAR");
		Text clearInfo = Make.Text("ClearStageInfo", clear);
		RawImage clearCapture = Make.Add<RawImage>("ClearCapture", clear);
		Image clearType = Make.Image("ClearCaptureType", clear);
		Make.State(clearType);
		ui.clearFirstSelect = Click("ClearShareButton", clear, ui.SharedResult, "GAME_SHARE", ui.SelectObject);
		Click("ClearTitleButton", clear, ui.MoveTitle, "GAME_TITLE", ui.SelectObject);
		ui.textStageInfo = new[] { pauseInfo, failInfo, clearInfo };

		// The capture of the result (Screenshot.png) and the share preview shown before sharing.
		ui.captureClear = Make.Obj("SharePreview", c, false);
		RawImage preview = Make.Add<RawImage>("SharePreviewImage", ui.captureClear.transform);
		Click("SharePreviewClose", ui.captureClear.transform, () => ui.captureClear.SetActive(false), "GAME_CLOSE");
		GameObject logo = Make.Obj("CaptureLogo", c, false);
		Make.Label("CaptureLogoText", logo.transform, "GAME_CAPTURE_LOGO");
		ui.captureHide = new[] { coinBar };
		ui.captureShow = new[] { logo };
		ui.captureRawImages = new[] { failCapture, clearCapture };
		ui.captureTypeImage = new[] { failType, clearType };
		ui.captureTypeSprites = new[] { Make.Sprite("capture_video"), Make.Sprite("capture_photo") };
		ui.sharedMessage = ui.sharedMessageIOS = "GAME_SHARE_MESSAGE";
		CaptureResult capture = Make.Add<CaptureResult>("Capture", c);
		capture.captureCamera = captureCamera;
		capture.captureImage = new[] { failCapture, clearCapture, preview };
		ui.captureGroup = capture;

		// Too few coins to revive: the modal question, whose second button opens the gold shop.
		Make.Modal(c);
		ui.CoinError = Make.Detail("GAME_COIN_ERROR", "GAME_COIN_ERROR_SUB", "GAME_CLOSE", "GAME_SHOP");
		Transform shop = Make.Popup("BuyGoldPopup", c, out ui.BuyGoldPopup);
		Make.Label("BuyGoldTitle", shop, "GAME_SHOP_TITLE");
		Button firstGold = null;
		List<BuyGoldData> packs = GameManager.Instance.goldData;
		for (int i = 0; i < packs.Count; i++)
		{
			string name = "BuyGold" + (i + 1);
			BuyGoldButton gold = Make.Add<BuyGoldButton>(name, shop);
			gold.index = i;
			Button button = gold.gameObject.AddComponent<Button>();
			button.onClick.AddListener(gold.PurchaseGold);
			gold.valueText = Make.Text(name + "Value", gold.transform, "+" + packs[i].value);
			gold.priceText = Make.Label(name + "Price", gold.transform, "GAME_BUY");
			firstGold = firstGold ?? button;
		}
		Click("BuyGoldClose", shop, ui.HideBuyGold, "GAME_CLOSE");
		Focus(shop.gameObject, firstGold);

		// The hidden flower's offer (endless mode: the offer made before the run): double gold by an ad.
		HiddenStageUI hidden = Make.Add<HiddenStageUI>("HiddenChoice", c, false);
		Make.Label("HiddenChoiceText", hidden.transform, infinite ? "GAME_DOUBLE_OFFER" : "GAME_HIDDEN_FOUND");
		Focus(hidden.gameObject, Click("GoldDoubleButton", hidden.transform, hidden.GoldDouble, "GAME_GOLD_DOUBLE"));
		Click("HiddenCloseButton", hidden.transform, hidden.Close, "GAME_NO_THANKS");
		ui.HiddenChoice = hidden;

		NoADsUI noAds = Make.Add<NoADsUI>("NoAdsPanel", c, false);
		Make.Label("NoAdsText", noAds.transform, "GAME_NO_ADS_OFFER");
		noAds.textPrice = Make.Text("NoAdsPrice", noAds.transform);
		Focus(noAds.gameObject, Click("NoAdsBuy", noAds.transform, noAds.NoADs, "GAME_BUY"));
		Click("NoAdsClose", noAds.transform, noAds.Close, "GAME_CLOSE");
		ui.noADsUI = noAds;

		EveryplayHUD hud = Make.Add<EveryplayHUD>("RecordHUD", c);
		hud.recObject = Make.Label("RecMark", hud.transform, "GAME_REC").gameObject;
		hud.liveObject = Make.Label("LiveMark", hud.transform, "GAME_LIVE").gameObject;
		return ui;
	}

	/// <summary>The pet met in a level, shown when the run ends; GetAnimal gives it.</summary>
	static HiddenAnimalUI BuildHiddenAnimal(Transform parent)
	{
		HiddenAnimalUI panel = Make.Add<HiddenAnimalUI>("HiddenAnimalPanel", parent, false);
		Make.Label("HiddenAnimalTitle", panel.transform, "GAME_ANIMAL_FOUND");
		panel.preview = Make.Obj("HiddenAnimalPreview", panel.transform).GetComponent<RectTransform>();
		panel.animalName = Make.Text("HiddenAnimalName", panel.transform);
		Focus(panel.gameObject, Click("GetAnimalButton", panel.transform, panel.GetAnimal, "GAME_GET_ANIMAL"));
		return panel;
	}

	/// <summary>The notice that 30 stars opened the levels after 10.</summary>
	static OpenStageUI BuildOpenStage(Transform parent)
	{
		OpenStageUI open = Make.Add<OpenStageUI>("OpenStagePanel", parent, false);
		open.textDescription = Make.Text("OpenStageText", open.transform);
		open.descriptions = new[] { "GAME_OPEN_STAGE", "GAME_OPEN_HARD" };
		Focus(open.gameObject, Click("OpenStageClose", open.transform, open.Close, "GAME_OK"));
		return open;
	}

	/// <summary>A button with its label NAME_Text showing the localized key; with a highlight, SelectableUI moves it there on a TV.</summary>
	static Button Click(string name, Transform parent, UnityAction onClick, string key, GameObject highlight = null)
	{
		Button button = Make.Click(name, parent, onClick, key);
		if (highlight != null)
		{
			button.gameObject.AddComponent<SelectableUI>().selectObject = highlight.GetComponent<RectTransform>();
		}
		return button;
	}

	/// <summary>On a TV a popup selects its first button when shown and gives the focus back when closed.</summary>
	static void Focus(GameObject popup, Selectable first)
	{
		popup.AddComponent<PopupSelect>();
		if (first != null)
		{
			first.gameObject.AddComponent<SelectableUI>().isSelected = true;
		}
	}
}
