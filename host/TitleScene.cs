/*
 * Builds the whole title screen in code under one TitleCanvas root. The root stays inactive until
 * everything is wired, so the scripts wake with their fields already set. Build fills TitleManager
 * field by field with the preview, menu, stage carousel, level map, settings, language and credit
 * popups, tutorial, stage notice and quit dialog. It then hands the root to TitlePopups.Build and
 * activates it only after that. StageItemName renames each carousel item after its stage, and
 * SelectionText shows the name of the selected control.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The "Title" scene: TitleManager's menu, the stage carousel, the level map, the settings,
/// language and credit popups, the tutorial, the open-stage notice, the modal panel and the quit
/// dialog; TitlePopups adds the shop, gacha, characters, quests and the other popups.
/// </summary>
public static class TitleScene
{
	public static void Build()
	{
		// The root is created inactive, so nothing below wakes until root.SetActive(true) at the
		// very end.
		GameObject root = Make.Obj("TitleCanvas", null, false);
		Transform r = root.transform;
		TitleManager title = root.AddComponent<TitleManager>();
		title.countSpeed = 10f;
		BuildPreview(r);

		// The menu.
		title.textCoins = new[] { Make.Text("TitleCoins", r) };
		title.playButton = Make.Click("PlayButton", r, title.PlayGame, "TITLE_PLAY");
		// Picture gives the play button its play sprite. That sprite is kept as playButtonSprite,
		// next to unlockButtonSprite.
		title.playButtonImage = Picture(title.playButton, "play");
		title.playButtonSprite = title.playButtonImage.sprite;
		title.unlockButtonSprite = Make.Sprite("unlock");
		// The play button is the title's first selected control.
		title.firstSelected = title.playButton;
		Make.Click("InfiniteButton", r, title.PlayInfinite, "TITLE_INFINITE");
		title.TestButton = Make.Click("TestButton", r, title.ShowTest, "TITLE_TEST").gameObject;
		Toggle menu = Make.Toggle("MenuToggle", r);
		menu.onValueChanged.AddListener(title.ButtonOpen);
		Transform buttons = Make.Obj("MenuButtons", r).transform;
		title.animatorButtons = Make.Animator(buttons.gameObject);
		Make.Click("SettingButton", buttons, title.ShowSetting, "TITLE_SETTING");
		title.boardButton = Picture(Make.Click("BoardButton", buttons, title.ShowLeaderboard, "TITLE_BOARD"), null);
		// These sprite pairs, like copyImage and creditText, keep the Apple-platform entry at
		// index 0 and the Google Play or Android entry at index 1. Any new entry must keep that
		// order.
		title.boardSprites = new[] { Make.Sprite("board_gamecenter"), Make.Sprite("board_googleplay") };
		title.achieveButton = Picture(Make.Click("AchieveButton", buttons, title.ShowAchievement, "TITLE_ACHIEVE"), null);
		title.achieveSprites = new[] { Make.Sprite("achieve_gamecenter"), Make.Sprite("achieve_googleplay") };
		title.moreButton = Picture(Make.Click("MoreButton", buttons, title.CompanyAPPs, "TITLE_MORE"), null);
		title.moreSprites = new[] { Make.Sprite("more_appstore"), Make.Sprite("more_googleplay") };
		title.copyImage = new[] { Make.Image("CopyrightIOS", r).gameObject, Make.Image("CopyrightAndroid", r).gameObject };
		// The TV highlight: shown by TitleManager on a TV, it names the selected control.
		Text selection = Make.Text("TitleSelection", r);
		selection.gameObject.AddComponent<SelectionText>();
		// The highlight starts hidden.
		selection.gameObject.SetActive(false);
		title.selectObject = new[] { selection.gameObject };
		BuildCarousel(r, title);
		title.levelUI = BuildLevelMap(r);

		// Settings, with the language and credit popups.
		Transform s = Make.Popup("SettingPopup", r, out title.SettingPopup);
		s.gameObject.AddComponent<PopupSelect>();
		// The panel object is switched on here, so it is active in the hierarchy once the root is.
		// The language and credit panels below do the same.
		s.gameObject.SetActive(true);
		Make.Label("SettingTitle", s, "SETTING_TITLE");
		Image image;
		SoundButton sound = Switch<SoundButton>("SettingSound", s, "SETTING_SOUND", out image);
		sound.targetImage = image;
		sound.soundSprite = Make.Sprite("sound_on");
		sound.muteSprite = Make.Sprite("sound_off");
		sound.GetComponent<Button>().onClick.AddListener(sound.Toggle);
		PushButton push = Switch<PushButton>("SettingPush", s, "SETTING_PUSH", out image);
		push.targetImage = image;
		push.pushSprite = Make.Sprite("push_on");
		push.nonPushSprite = Make.Sprite("push_off");
		push.GetComponent<Button>().onClick.AddListener(push.Toggle);
		ShadowButton shadow = Switch<ShadowButton>("SettingShadow", s, "SETTING_SHADOW", out image);
		shadow.targetImage = image;
		shadow.OnSprite = Make.Sprite("shadow_on");
		shadow.OffSprite = Make.Sprite("shadow_off");
		// An empty array: no device names are given to the shadow switch.
		shadow.lowDevice = new string[0];
		shadow.GetComponent<Button>().onClick.AddListener(shadow.Toggle);
		// The login button gets an empty label. LoginButton keeps that Text as its label, found
		// whether the Text is active or not.
		Button loginButton = Make.Button("SettingLogin", s, null, "");
		LoginButton login = loginButton.gameObject.AddComponent<LoginButton>();
		login.label = loginButton.GetComponentInChildren<Text>(true);
		loginButton.onClick.AddListener(login.ToggleUI);
		GameObject gameCenter = Make.Obj("SettingGameCenter", s);
		gameCenter.AddComponent<GameCenterButton>().animator = Make.Animator(gameCenter);
		title.LanguageImage = Picture(Make.Click("SettingLanguage", s, title.ShowLocalize, "SETTING_LANGUAGE"), null);
		title.localizeSprite = new[]
		{
			new LocalizeImage { languageCode = "en", sprite = Make.Sprite("language_en") },
			new LocalizeImage { languageCode = "ja", sprite = Make.Sprite("language_ja") },
		};
		Make.Click("SettingCredit", s, title.ShowCredit, "SETTING_CREDIT");
		title.saveButton = Make.Click("SettingSave", s, title.ShowSaveSelect, "SETTING_SAVE");
		title.loadButton = Make.Click("SettingLoad", s, title.ShowLoadSelect, "SETTING_LOAD");
		Make.Click("SettingClose", s, title.HideSetting, "CLOSE");
		// The login button is marked iOS = false, and the Game Center object is marked Android =
		// false.
		title.platformObjects = new[]
		{
			new PlatformObject { target = loginButton.gameObject, iOS = false },
			new PlatformObject { target = gameCenter, Android = false },
		};

		Transform l = Make.Popup("LocalizePopup", r, out title.LocalizePopup);
		l.gameObject.AddComponent<PopupSelect>();
		l.gameObject.SetActive(true);
		// These are three parallel arrays read with the same index, so they must stay the same
		// length. For example, index 1 gives LanguageJapanese with code ja and the native-script
		// label.
		string[] names = { "English", "Japanese" }, codes = { "en", "ja" }, labels = { "English", "日本語" };
		for (int i = 0; i < names.Length; i++)
		{
			Button button = Make.Button("Language" + names[i], l, null, labels[i]);
			LocalizeButton language = button.gameObject.AddComponent<LocalizeButton>();
			// These codes match the languageCode values in localizeSprite above.
			language.language = codes[i];
			language.buttonImage = Picture(button, null);
			button.onClick.AddListener(language.ChangeLocalize);
		}
		Make.Click("LocalizeClose", l, title.HideLocalize, "CLOSE");

		Transform c = Make.Popup("CreditPopup", r, out title.CreditPopup);
		c.gameObject.AddComponent<PopupSelect>();
		c.gameObject.SetActive(true);
		title.creditText = new[] { Make.Label("CreditIOS", c, "CREDIT_IOS").gameObject, Make.Label("CreditAndroid", c, "CREDIT_ANDROID").gameObject };
		Make.Click("CreditClose", c, title.HideCredit, "CLOSE");

		// The first-run tutorial and the notice of a stage opened by a clear.
		title.tutorialUI = Make.Add<TutorialUI>("TutorialUI", r, false);
		// The tutorial and the stage notice get a PopupSelect with no return target, and each
		// one's OK button is its first selection.
		title.tutorialUI.gameObject.AddComponent<PopupSelect>();
		Make.Label("TutorialText", title.tutorialUI.transform, "TUTORIAL_TEXT");
		Focus(Make.Click("TutorialClose", title.tutorialUI.transform, title.tutorialUI.Close, "OK"));
		title.openStageUI = Make.Add<OpenStageUI>("OpenStageUI", r, false);
		title.openStageUI.gameObject.AddComponent<PopupSelect>();
		title.openStageUI.textDescription = Make.Text("OpenStageText", title.openStageUI.transform);
		// There is only one description key, OPEN_STAGE.
		title.openStageUI.descriptions = new[] { "OPEN_STAGE" };
		Focus(Make.Click("OpenStageClose", title.openStageUI.transform, title.openStageUI.Close, "OK"));

		// The modal panel and its questions, and the quit dialog (Escape).
		Make.Modal(r);
		// Detail takes the question, a second line (null for none), then the button labels: three
		// for the review question and two each for save and quit.
		title.ReviewDetail = Make.Detail("REVIEW_QUESTION", "REVIEW_REWARD", "REVIEW_RATE", "REVIEW_LATER", "REVIEW_NEVER");
		title.SaveDetail = Make.Detail("SAVE_QUESTION", "SAVE_WARNING", "CANCEL", "SAVE_YES");
		title.QuitDetail = Make.Detail("QUIT_QUESTION", null, "QUIT_YES", "CANCEL");
		// The quit object itself stays active, and only its popup starts hidden.
		QuitUI quit = Make.Add<QuitUI>("QuitUI", r);
		quit.quitPopup = Make.Obj("QuitPopup", quit.transform, false);
		quit.quitPopup.AddComponent<PopupSelect>();
		Make.Label("QuitQuestion", quit.quitPopup.transform, "QUIT_QUESTION");
		Make.Click("QuitYes", quit.quitPopup.transform, quit.Quit, "QUIT_YES");
		Focus(Make.Click("QuitNo", quit.quitPopup.transform, quit.Cancel, "CANCEL"));

		// TitlePopups runs while the root is still inactive, so its scripts wake together with
		// these when the root is switched on.
		TitlePopups.Build(r, title);
		root.SetActive(true);
	}

	/// <summary>
	/// The camera, fitted to the screen with letterbox bars coloured per stage, and the preview
	/// behind the menu: the chosen pet runs a loop of the chosen stage.
	/// </summary>
	static void BuildPreview(Transform parent)
	{
		Camera camera = Make.Add<Camera>("TitleCamera", parent);
		// It is tagged MainCamera so that Camera.main finds it.
		camera.tag = "MainCamera";
		CameraSetting setting = camera.gameObject.AddComponent<CameraSetting>();
		setting.ratioType = CameraSetting.RatioType.Cut;
		// The side bars take their per-stage colours from GameScene.StageColors.
		setting.m_objBackScissor = Prefabs.SideBar(GameScene.StageColors);
		StageManager preview = Make.Add<StageManager>("TitlePreview", parent);
		preview.isPreview = true;
		preview.gameLight = Make.Add<Light>("TitleLight", parent);
		// One Stage is made per name in Boot.StageNames, each with its background and the
		// StageColors entry at the same index. StageColors therefore needs at least as many
		// entries as there are stages.
		preview.stages = Make.Array(Boot.StageNames.Length, i => new Stage { background = Prefabs.Background(i), fogColor = GameScene.StageColors[i] }).ToList();
	}

	/// <summary>The stage carousel: StageMenu makes a toggle (StageButton) per stage from the prefab.</summary>
	static void BuildCarousel(Transform parent, TitleManager title)
	{
		int count = Boot.StageNames.Length;
		StageMenu menu = Make.Add<StageMenu>("StageCarousel", parent);
		menu.GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 600f);
		ScrollRect scroll = menu.gameObject.AddComponent<ScrollRect>();
		scroll.content = Make.Obj("StageList", menu.transform).GetComponent<RectTransform>();
		// The list is 800 wide per stage and 600 high, so with 4 stages it is 3200 wide. The grid
		// cells are 760 wide, inside 20 units of padding on the left and right.
		scroll.content.sizeDelta = new Vector2(800f * count, 600f);
		// The ToggleGroup on the list keeps at most one stage toggle on at a time.
		scroll.content.gameObject.AddComponent<ToggleGroup>();
		scroll.content.gameObject.AddComponent<GridLayoutGroup>().cellSize = new Vector2(760f, 600f);
		scroll.content.GetComponent<GridLayoutGroup>().padding = new RectOffset { left = 20, right = 20 };
		menu.group = scroll.content;
		menu.playButton = title.playButton;
		menu.selectObject = Make.Obj("StageHighlight", menu.transform).GetComponent<RectTransform>();
		// One menu item is made per stage: index i, with the sprite named stage_ plus that stage's
		// name.
		menu.menuItems = Make.Array(count, i => new StageMenuItem { stageIndex = i, image = Make.Sprite("stage_" + Boot.StageNames[i]) }).ToList();

		// This one prefab is set up here and stored as menu.itemPrefab, from which StageMenu makes
		// the per-stage items.
		GameObject item = Engine.Prefab("Stage");
		Transform t = item.transform;
		Toggle toggle = item.AddComponent<Toggle>();
		toggle.graphic = Make.Add<Image>("StageCheck", t);
		StageButton button = item.AddComponent<StageButton>();
		toggle.onValueChanged.AddListener(button.ChangeToggle);
		item.AddComponent<SelectableUI>();
		// StageItemName renames each copy and its children after its stage when Start runs.
		item.AddComponent<StageItemName>();
		button.textName = Make.Text("StageName", t);
		button.textStageNumber = Make.Text("StageNumber", t);
		button.textState = Make.Text("StageState", t);
		button.textPrecentage = Make.Text("StageProgress", t);
		button.imageStage = Make.Add<Image>("StageImage", t);
		// The not-clear Animation starts inactive.
		button.nonclearAnimation = Make.Add<Animation>("StageNotClear", t, false);
		button.nonclearAnimation.clip = Make.Clip("stage_not_clear", 1f);
		button.FlowerPopup = Make.Animator(Make.Obj("StageFlowerPopup", t));
		button.LockCover = Make.Label("StageLocked", t, "STAGE_LOCKED").gameObject;
		button.HiddenStage = Make.Label("StageHidden", t, "STAGE_HIDDEN").gameObject;
		button.LockIcon = Make.Image("StageLockIcon", t);
		Make.Animator(button.LockIcon.gameObject);
		button.LockedIcon = Make.Sprite("lock");
		button.UnlockIcon = Make.Sprite("lock_open");
		Make.State(button.LockIcon);
		menu.itemPrefab = item;
	}

	/// <summary>The level map of a stage: a toggle per level (select, then select again or Play), reward, previous and next stage.</summary>
	static StageLevelSelectUI BuildLevelMap(Transform parent)
	{
		StageLevelSelectUI map = Make.Add<StageLevelSelectUI>("LevelMap", parent, false);
		Transform m = map.transform;
		map.gameObject.AddComponent<PopupSelect>();
		map.stageNameText = Make.Text("MapStageName", m);
		map.starCountText = Make.Text("MapStars", m);
		map.coverNormalImage = Make.Image("MapLockCover", m);
		map.lockNormalMsg = Make.Text("MapLockMessage", map.coverNormalImage.transform);
		map.normalMsg = "MAP_LOCKED";
		map.coverHardImage = Make.Image("MapHardCover", m);
		Make.Label("MapHardMessage", map.coverHardImage.transform, "MAP_HARD");
		map.levelToggleGroup = Make.Add<ToggleGroup>("MapLevels", m);
		map.levelButtons = new List<StageLevelItemUI>();
		// Toggles are made up to the largest level count of any stage, starting at Level1. With
		// counts of 10 and 15 that means Level1 to Level15.
		for (int i = 1; i <= Boot.LevelCounts.Max(); i++)
		{
			string name = "Level" + i;
			Toggle toggle = Make.Toggle(name, map.levelToggleGroup.transform);
			StageLevelItemUI item = toggle.gameObject.AddComponent<StageLevelItemUI>();
			toggle.onValueChanged.AddListener(item.Select);
			item.buttonImage = toggle.gameObject.AddComponent<Image>();
			Make.State(item.buttonImage);
			item.levelText = Make.Text(name + "Number", toggle.transform);
			item.testStarCount = Make.Text(name + "Stars", toggle.transform);
			item.starImage = Make.Image(name + "StarImage", toggle.transform);
			item.flowerIcon = Make.Label(name + "Flower", toggle.transform, "MAP_FLOWER").gameObject;
			item.selectCover = Make.Obj(name + "Cover", toggle.transform);
			item.normalButtonSprite = Make.Sprite("level");
			item.clearButtonSprite = Make.Sprite("level_clear");
			item.lockButtonSprite = Make.Sprite("level_lock");
			item.selectedButtonSprite = Make.Sprite("level_selected");
			// Four sprites are made, stars_0 to stars_3, for indices 0 to 3.
			item.starCountSprites = Make.Array(4, n => Make.Sprite("stars_" + n));
			map.levelButtons.Add(item);
		}
		map.playButton = Make.Click("MapPlay", m, map.PlayGame, "MAP_PLAY");
		map.rewardButton = Make.Click("MapReward", m, map.GetReward, "MAP_REWARD");
		// The reward button gets an Image with no sprite.
		Picture(map.rewardButton, null);
		map.rewardInfo = Make.Add<RewardInfoUI>("MapRewardInfo", m);
		map.rewardInfo.rewardIcon = Make.Image("MapRewardIcon", map.rewardInfo.transform);
		map.rewardInfo.rewardValue = Make.Text("MapRewardValue", map.rewardInfo.transform);
		Make.Click("MapPrev", m, map.PrevStage, "MAP_PREV");
		Make.Click("MapNext", m, map.NextStage, "MAP_NEXT");
		Make.Click("MapClose", m, map.Close, "CLOSE");
		return map;
	}

	/// <summary>An Image on the control, with the named sprite, shown by NAME_State when it is a sprite that changes.</summary>
	static Image Picture(Component control, string sprite)
	{
		Image image = control.gameObject.AddComponent<Image>();
		// With a null name the image is left without a sprite, for the holder of the returned
		// Image to set later.
		image.sprite = sprite != null ? Make.Sprite(sprite) : null;
		Make.State(image);
		return image;
	}

	/// <summary>A settings button whose sprite shows the setting (NAME_State).</summary>
	static T Switch<T>(string name, Transform parent, string key, out Image image) where T : MonoBehaviour
	{
		// The click is made with no action, because the component that handles it is added only
		// after this. The callers then add its Toggle as a listener.
		Button button = Make.Click(name, parent, null, key);
		image = Picture(button, null);
		return button.gameObject.AddComponent<T>();
	}

	/// <summary>On a TV the control takes the focus when its popup opens.</summary>
	static void Focus(Button button)
	{
		button.gameObject.AddComponent<SelectableUI>().isSelected = true;
	}
}

/// <summary>Names a stage button made from the prefab after its stage (Stage2, Stage2Name, ...), so that it can be clicked by name.</summary>
public class StageItemName : MonoBehaviour
{
	void Start()
	{
		// It uses the StageButton's StageIndex as it stands at Start, so with index 2 the prefix
		// is Stage2.
		string stage = "Stage" + GetComponent<StageButton>().StageIndex;
		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			// The item itself becomes Stage2, and each child drops its first five characters, the
			// prefab's Stage prefix: StageName becomes Stage2Name. Every child name must be at
			// least five characters long, or Substring throws. The true argument includes inactive
			// children such as StageNotClear.
			t.name = t == transform ? stage : stage + t.name.Substring(5);
		}
	}
}

/// <summary>The TV highlight: shows the name of the selected control.</summary>
public class SelectionText : MonoBehaviour
{
	void LateUpdate()
	{
		// The selection is read in LateUpdate, after the frame's Update calls, so it reflects any
		// change of selection made during that frame. With nothing selected the text is empty.
		GameObject selected = EventSystem.current.currentSelectedGameObject;
		GetComponent<Text>().text = selected != null ? selected.name : "";
	}
}
