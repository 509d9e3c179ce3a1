/*
 * Adds each title popup and the control that opens it under the title's root. It fills
 * TitleManager's fields and the popup scripts' fields so every script has its references before it
 * wakes. Build calls one builder per popup in a set order, because some builders look up buttons
 * that earlier builders made, by name. Each builder creates objects through Make, wires clicks to
 * methods of TitleManager or of the popup script, and usually ends with Focus, which links the
 * popup to its opener for TV focus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The title's popups and the buttons that open them (TitleScene builds the rest): character
/// selector, gacha, gold shop with remove-ads and restore, coupon, quest list, free gift with its
/// coin collect screen and hidden-stage offer, recording and live menu with the REC/LIVE marks,
/// offerwall, rewarded video, web page. Built under the title's root while it is inactive, so the
/// scripts' Awake sees these fields. Labels are localization keys (host/Data/TitlePopups.tsv).
/// On a TV, each popup takes the focus (SelectableUI) and gives it back on close (PopupSelect).
/// </summary>
public static class TitlePopups
{
	public static void Build(Transform root, TitleManager title)
	{
		// Dogs must run before Gacha, and Shop before FreeGift. Gacha and FreeGift find DogsButton
		// and ShopButton under the root by name for their fallback focus, and Find would return
		// null if those were not yet built.
		Dogs(root, title);
		Gacha(root, title);
		Shop(root, title);
		Coupon(root, title);
		Quests(root, title);
		FreeGift(root, title);
		Recording(root, title);
		Offers(root, title);
		// Web is the only builder that takes no TitleManager, and it stores nothing on the title.
		Web(root);
	}

	/// <summary>The character selector: a carousel of the previews; equip an owned one, buy a locked one.</summary>
	static void Dogs(Transform root, TitleManager title)
	{
		// The opener sits on the root. The popup starts inactive, and TitleManager reaches it
		// through the DogsPopup field set at the end.
		Button open = Make.Click("DogsButton", root, title.ShowDogs, "DOGS_OPEN");
		GameObject popup = Make.Obj("DogsPopup", root, false);
		ScrollRect scroll = popup.AddComponent<ScrollRect>();
		scroll.content = (RectTransform)Make.Obj("DogsContent", popup.transform).transform;
		AnimalSelector selector = popup.AddComponent<AnimalSelector>();
		// Every change of the scroll position is passed to the selector's SelectCheck.
		scroll.onValueChanged.AddListener(selector.SelectCheck);
		selector.lockText = "DOGS_LOCK";
		Text name = Make.Text("DogName", popup.transform);
		// The name label gets an Outline added on its own object, and the two are handed over
		// together as one OutlineText.
		selector.nameText = new OutlineText { textUI = name, outline = name.gameObject.AddComponent<Outline>() };
		selector.animalCountText = Make.Text("DogCount", popup.transform);
		selector.lockedText = Make.Label("DogLocked", popup.transform, "DOGS_LOCKED");
		// The equip button gets no label key (null). The DOGS_EQUIP label and the price text are
		// made as its children instead.
		Button equip = Make.Click("DogsEquip", popup.transform, selector.ChangeAnimal, null);
		selector.buttonIcon = Make.Label("DogsEquip_Text", equip.transform, "DOGS_EQUIP").gameObject;
		selector.costText = Make.Text("DogPrice", equip.transform);
		Make.Click("DogsClose", popup.transform, title.HideDogs, "POPUP_CLOSE");
		// Opening the popup selects the equip button, and closing it returns the focus to the
		// DogsButton opener.
		Focus(popup, open, equip);
		title.DogsPopup = popup;
	}

	/// <summary>The gacha: a draw for coins shows a random character (new or already owned); equip it or draw again.</summary>
	static void Gacha(Transform root, TitleManager title)
	{
		Button open = Make.Click("GachaButton", root, title.ShowGacha, "GACHA_OPEN");
		// The opener also gets an Animator and an Image carrying the gacha sprite, with Make.State
		// applied to that image.
		Make.Animator(open.gameObject);
		Image image = open.gameObject.AddComponent<Image>();
		image.sprite = Make.Sprite("btn_gacha");
		Make.State(image);
		GameObject popup = Make.Obj("GachaPopup", root, false);
		GachaUI gacha = popup.AddComponent<GachaUI>();
		// The draw price is read from TitleManager's gachaPay, so it is set on the title, not
		// here.
		gacha.payValue = title.gachaPay;
		gacha.startClip = Make.Clip("gacha_start", 0.5f);
		gacha.openClip = Make.Clip("gacha_open", 1f);
		gacha.closeClip = Make.Clip("gacha_close", 0.5f);
		Make.Label("GachaPrice", popup.transform, "GACHA_PRICE");
		gacha.gachaButton = Make.Click("GachaDraw", popup.transform, gacha.StartGacha, "GACHA_DRAW");
		gacha.backButton = Make.Click("GachaBack", popup.transform, title.HideGacha, "POPUP_CLOSE").gameObject;
		Transform result = Make.Obj("GachaResult", popup.transform, false).transform;
		gacha.preview = result;
		gacha.animalName = Make.Text("GachaAnimalName", result);
		gacha.SuccessEffect = Make.Label("GachaNew", result, "GACHA_NEW").gameObject;
		gacha.FailedEffect = Make.Label("GachaOwned", result, "GACHA_OWNED").gameObject;
		// Both result labels start hidden, inside a result panel that is itself hidden.
		gacha.SuccessEffect.SetActive(false);
		gacha.FailedEffect.SetActive(false);
		gacha.selectButton = Make.Click("GachaSelect", result, gacha.SelectAnimal, "GACHA_SELECT");
		// Select has two listeners, run in the order added: SelectAnimal on the gacha first, then
		// HideGacha on the title.
		gacha.selectButton.onClick.AddListener(title.HideGacha);
		gacha.oneMoreButton = Make.Click("GachaOneMore", result, gacha.OneMore, "GACHA_ONE_MORE");
		// No first control is given, so nothing is selected on open. On close the focus goes back
		// to the opener, or else to DogsButton as the fallback.
		Focus(popup, open, null, root.Find("DogsButton").GetComponent<Button>());
		title.gachaButton = open;
		title.gachaUI = gacha;
		title.GachaPopup = popup;
	}

	/// <summary>The gold shop: one button per gold pack, remove ads (a confirm popup), restore purchases.</summary>
	static void Shop(Transform root, TitleManager title)
	{
		Button open = Make.Click("ShopButton", root, title.ShowBuyGold, "SHOP_OPEN");
		Animator animator;
		// Make.Popup returns the panel and, through out, the Animator that TitleManager keeps as
		// BuyGoldPopup.
		GameObject panel = Make.Popup("BuyGoldPopup", root, out animator).gameObject;
		Make.Label("BuyGoldTitle", panel.transform, "SHOP_TITLE");
		Button first = null;
		// One button is made per entry of GameManager's goldData, so GameManager.Instance must
		// exist before Build runs. With an empty list no pack button is made.
		List<BuyGoldData> packs = GameManager.Instance.goldData;
		for (int i = 0; i < packs.Count; i++)
		{
			// Names count from one: with three packs the buttons are BuyGold1, BuyGold2 and
			// BuyGold3, and index 0 is BuyGold1.
			string name = "BuyGold" + (i + 1);
			BuyGoldButton gold = Make.Add<BuyGoldButton>(name, panel.transform);
			// index ties this button to packs[i], the entry whose purchase its click starts.
			gold.index = i;
			Button button = gold.gameObject.AddComponent<Button>();
			button.onClick.AddListener(gold.PurchaseGold);
			Make.Label(name + "Name", gold.transform, packs[i].name);
			// The value reads as a plus sign and the pack's value, so a value of 500 shows +500.
			// The price label starts as the SHOP_BUY key.
			gold.valueText = Make.Text(name + "Value", gold.transform, "+" + packs[i].value);
			gold.priceText = Make.Label(name + "Price", gold.transform, "SHOP_BUY");
			// Only the first pack's button is kept, as the first selection. If the loop never
			// runs, first stays null and Focus selects nothing.
			first = first ?? button;
		}
		Make.Click("RestoreButton", panel.transform, title.RestoreAnimal, "SHOP_RESTORE");
		Make.Click("BuyGoldClose", panel.transform, title.HideBuyGold, "POPUP_CLOSE");
		Focus(panel, open, first);
		title.BuyGoldPopup = animator;
	}

	/// <summary>The coupon (serial code) entry, shown when the remote switch allows it: type a code, see what it gives.</summary>
	static void Coupon(Transform root, TitleManager title)
	{
		// SerialCode holds both the opener and the popup, so showing or hiding the one
		// SerialCodeUI object shows or hides the whole coupon entry.
		GameObject serial = Make.Obj("SerialCode", root);
		GameObject popup = Make.Obj("CouponPopup", serial.transform, false);
		// The opener and the close button only switch the popup's active state, through lambdas
		// that capture popup.
		Button open = Make.Click("CouponButton", serial.transform, () => popup.SetActive(true), "COUPON_OPEN");
		CouponUI coupon = popup.AddComponent<CouponUI>();
		Make.Label("CouponTitle", popup.transform, "COUPON_TITLE");
		coupon.inputField = Make.Add<InputField>("CouponInput", popup.transform);
		coupon.inputField.textComponent = Make.Text("CouponInputText", coupon.inputField.transform);
		// The typed code is passed to InputCoupon when editing ends.
		coupon.inputField.onEndEdit.AddListener(coupon.InputCoupon);
		Button close = Make.Click("CouponClose", popup.transform, () => popup.SetActive(false), "POPUP_CLOSE");
		Focus(popup, open, coupon.inputField);

		// The result panel is a hidden child of the coupon popup.
		CouponResultUI result = Make.Add<CouponResultUI>("CouponResult", popup.transform, false);
		result.Description = Make.Text("CouponResultText", result.transform);
		result.successText = "COUPON_SUCCESS";
		result.failedText = "COUPON_USED";
		result.invalidText = "COUPON_INVALID";
		result.valueFormat = "x{0}";
		coupon.resultUI = result;
		// There are two item slots, CouponItem1 and CouponItem2, each hidden with an icon and a
		// count. The longest reward list below also has two items.
		result.itemUI = Make.Array(2, i =>
		{
			string name = "CouponItem" + (i + 1);
			GameObject group = Make.Obj(name, result.transform, false);
			Image icon = Make.Image(name + "Icon", group.transform);
			Make.State(icon);
			return new CouponItemUI { group = group, icon = icon, count = Make.Text(name + "Count", group.transform) };
		});
		// The result panel has no opener to return to, so on close the focus falls back to the
		// popup's close button. OK, which calls Submit, is selected when the panel opens.
		Focus(result.gameObject, null, Make.Click("CouponOK", result.transform, result.Submit, "POPUP_OK"), close);
		// The accepted codes live in this list on the coupon script. One gives 500 coins, and the
		// other gives an Animal item with value 2 plus 100 coins.
		coupon.coupons = new List<CouponInfo>
		{
			new CouponInfo { serial = "WELCOME500", items = new List<CouponItemInfo> { new CouponItemInfo { rewardItem = ItemType.Coin, rewardValue = 500 } } },
			new CouponInfo
			{
				serial = "HUSKYFRIEND",
				items = new List<CouponItemInfo>
				{
					new CouponItemInfo { rewardItem = ItemType.Animal, rewardValue = 2 },
					new CouponItemInfo { rewardItem = ItemType.Coin, rewardValue = 100 },
				},
			},
		};
		title.SerialCodeUI = serial;
	}

	/// <summary>The quest list (opened and closed by its Animator), three quests, the reward dialog and the button's badge.</summary>
	static void Quests(Transform root, TitleManager title)
	{
		Animator animator;
		GameObject panel = Make.Popup("QuestList", root, out animator).gameObject;
		// The list script goes on the object that carries the popup's Animator, and the quest_open
		// and quest_close names are given to it with that Animator.
		QuestListUI quests = animator.gameObject.AddComponent<QuestListUI>();
		quests.animator = animator;
		quests.openAnimation = "quest_open";
		quests.closeAnimation = "quest_close";
		Make.Label("QuestTitle", panel.transform, "QUEST_TITLE");

		// The opener calls the list's own OpenList, and the close button further down calls the
		// same method.
		Button open = Make.Click("QuestButton", root, quests.OpenList, "QUEST_OPEN");
		quests.questButton = open;
		quests.questCloseNavigation = Navigation.defaultNavigation;
		// The badge and the notice text are children of the opener, so they show on the button
		// itself. Their texts use the QUEST_READY and QUEST_NEW keys.
		quests.completeObject = Make.Image("QuestBadge", open.transform).gameObject;
		quests.questTextObject = Make.Obj("QuestNotice", open.transform);
		quests.completeText = Make.Text("QuestNoticeText", quests.questTextObject.transform);
		quests.completeMsg = "QUEST_READY";
		quests.updateMsg = "QUEST_NEW";

		// The dialog is built before the quests because each QuestUI keeps a reference to it.
		QuestDialogUI dialog = Make.Add<QuestDialogUI>("QuestDialog", panel.transform, false);
		dialog.description = Make.Text("QuestDialogText", dialog.transform);
		// OK, which calls GetReward, is selected when the dialog opens. With no opener given, the
		// focus goes to the quest opener on close as the fallback.
		Focus(dialog.gameObject, null, Make.Click("QuestDialogOK", dialog.transform, dialog.GetReward, "QUEST_GET"), open);
		Make.Click("QuestDialogClose", dialog.transform, dialog.Close, "POPUP_CLOSE");
		quests.questDialogUI = dialog;

		// Three quests are made, indices 0 to 2, named Quest1 to Quest3. Each returns its reward
		// button, and these become the list's rewardButtons in index order.
		quests.rewardButtons = Make.Array<Selectable>(3, i =>
		{
			string name = "Quest" + (i + 1);
			QuestUI quest = Make.Add<QuestUI>(name, panel.transform);
			quest.questList = quests;
			quest.questIndex = i;
			quest.questDialog = dialog;
			quest.description = Make.Text(name + "Text", quest.transform);
			quest.rewardButton = Make.Click(name + "Reward", quest.transform, quest.GetReward, null);
			// The coin amount and the coin icon are children of the reward button and are handed
			// over together as one ColorTintTextWithImage.
			quest.rewardText = new ColorTintTextWithImage
			{
				textUI = Make.Text(name + "Coins", quest.rewardButton.transform),
				imageUI = Make.Image(name + "CoinIcon", quest.rewardButton.transform),
			};
			quest.completeObjet = Make.Label(name + "Complete", quest.transform, "QUEST_COMPLETE").gameObject;
			quest.rewardedObject = Make.Label(name + "Done", quest.transform, "QUEST_DONE").gameObject;
			return quest.rewardButton;
		});
		Make.Click("QuestClose", panel.transform, quests.OpenList, "POPUP_CLOSE");
		title.questListUI = quests;
	}

	/// <summary>
	/// The free gift button (ready, or the countdown to the next), the coin collect screen it opens
	/// (tap each coin, or collect all) and the hidden-stage offer shown after it.
	/// </summary>
	static void FreeGift(Transform root, TitleManager title)
	{
		// The collect screen and the hidden-stage offer are made first, because the gift button
		// below keeps references to both.
		CoinCollectUI collect = Make.Add<CoinCollectUI>("CoinCollect", root, false);
		Make.Label("CoinCollectTitle", collect.transform, "COLLECT_TITLE");
		RectTransform area = (RectTransform)Make.Obj("CoinArea", collect.transform).transform;
		// The coins are laid out in a 380 by 190 area.
		area.sizeDelta = new Vector2(380f, 190f);
		collect.coins = area;
		collect.totalText = Make.Text("CoinTotal", collect.transform);
		// Six coins, Coin1 to Coin6, are made, each worth 20, so together they hold 120.
		collect.coinItem = Make.Array(6, i =>
		{
			CoinCollectButton coin = Make.Add<CoinCollectButton>("Coin" + (i + 1), area, false);
			coin.coinValue = 20;
			coin.collectUI = collect;
			Button button = coin.gameObject.AddComponent<Button>();
			button.onClick.AddListener(coin.GetCoin);
			// Listeners run in the order added: GetCoin runs first, then the coin's object is
			// hidden.
			button.onClick.AddListener(() => coin.gameObject.SetActive(false));
			Make.Text("Coin" + (i + 1) + "Value", coin.transform, "+" + coin.coinValue);
			return coin;
		});
		Make.Click("CoinCollectAll", collect.transform, collect.CollectALL, "COLLECT_ALL");

		TimeRefreshUI refresh = Make.Add<TimeRefreshUI>("TimeRefresh", root, false);
		refresh.contentText = Make.Text("TimeRefreshText", refresh.transform);
		refresh.content = "HIDDEN_STAGE_OFFER";
		// Both answers call Close, with true for the go button and false for the later button.
		Button yes = Make.Click("TimeRefreshYes", refresh.transform, () => refresh.Close(true), "HIDDEN_STAGE_GO");
		Make.Click("TimeRefreshNo", refresh.transform, () => refresh.Close(false), "HIDDEN_STAGE_LATER");

		FreeGiftButton gift = Make.Add<FreeGiftButton>("FreeGiftButton", root);
		Button giftButton = gift.gameObject.AddComponent<Button>();
		giftButton.onClick.AddListener(gift.GetFreeGift);
		gift.textButtonName = Make.Text("FreeGiftName", gift.transform);
		// The countdown texts sit under TimerUI, which starts hidden, as does the blink line.
		gift.TimerUI = Make.Obj("FreeGiftTimer", gift.transform, false);
		gift.textGiftTime = Make.Text("FreeGiftTime", gift.TimerUI.transform);
		gift.textGiftTimeSecond = Make.Text("FreeGiftSecond", gift.TimerUI.transform);
		gift.BlinkLine = Make.Obj("FreeGiftBlink", gift.transform, false);
		Image icon = Make.Image("FreeGiftIcon", gift.transform);
		Make.Animator(icon.gameObject);
		gift.icon = new ColorTintImage { imageUI = icon };
		gift.timeFont = new Font();
		gift.readyTimeText = "FREE_READY";
		gift.buttonName_01 = "FREE_GIFT";
		gift.buttonName_02 = "FREE_GIFT_IN";
		gift.coinCollector = collect;
		gift.timeRefreshUI = refresh;
		// The collect screen gives no focus back: the hidden-stage offer that follows it takes it.
		collect.coinItem[0].gameObject.AddComponent<SelectableUI>().isSelected = true;
		// The offer selects its go button when it opens. On close the focus goes to the gift
		// button, or to ShopButton as the fallback.
		Focus(refresh.gameObject, giftButton, yes, root.Find("ShopButton").GetComponent<Button>());

		title.freegoldUI = collect;
		title.timeRefreshUI = refresh;
	}

	/// <summary>The recording and live-streaming menu (niconico), its sign-in popup, and the REC/LIVE marks.</summary>
	static void Recording(Transform root, TitleManager title)
	{
		// The sign-in component is added at most once. It is made, with no parent, only when no
		// instance exists yet.
		if (MyNicoNico.Instance == null)
		{
			Make.Add<MyNicoNico>("MyNicoNico", null);
		}
		EveryplayHUD hud = Make.Add<EveryplayHUD>("RecordMarks", root);
		hud.recObject = Make.Text("RecMark", hud.transform, "REC").gameObject;
		hud.liveObject = Make.Text("LiveMark", hud.transform, "LIVE").gameObject;
		// Both marks start hidden.
		hud.recObject.SetActive(false);
		hud.liveObject.SetActive(false);

		EveryplayMenuUI menu = Make.Add<EveryplayMenuUI>("RecordMenu", root, false);
		Button open = Make.Click("RecordButton", root, title.ShowEveryplay, "REC_OPEN");
		Make.Label("RecordTitle", menu.transform, "REC_TITLE");
		// The publish button gets no label key. The menu holds its Image, the start and stop
		// sprites, its Text and the two keys for that text.
		Button publish = Make.Click("NicoPublish", menu.transform, menu.ShowPublishMenu, null);
		menu.publishImage = publish.gameObject.AddComponent<Image>();
		menu.publishStart = Make.Sprite("rec_start");
		menu.publishStop = Make.Sprite("rec_stop");
		menu.publishText = Make.Text("NicoPublish_Text", publish.transform);
		menu.createPublish = "NICO_CREATE_LIVE";
		menu.publishMenu = "NICO_LIVE_MENU";
		menu.recButton = Make.Click("NicoRec", menu.transform, menu.Recoding, "NICO_REC").gameObject;
		menu.uploadButton = Make.Click("NicoUpload", menu.transform, menu.UploadVideo, "NICO_UPLOAD").gameObject;
		menu.portalButton = Make.Click("NicoPortal", menu.transform, menu.ShowPortal, "NICO_PORTAL").gameObject;
		menu.autoRecordToggle = Make.Toggle("NicoAutoRecord", menu.transform);
		menu.autoRecordToggle.onValueChanged.AddListener(menu.AutoRecord);
		Make.Label("NicoAutoRecordText", menu.autoRecordToggle.transform, "NICO_AUTO_REC");
		// Logout calls the same Authenticate method as sign-in.
		Make.Click("NicoLogout", menu.transform, menu.Authenticate, "NICO_LOGOUT");
		Make.Click("NicoClose", menu.transform, menu.Close, "POPUP_CLOSE");
		menu.loginPopup = Make.Obj("NicoLogin", menu.transform, false);
		Make.Label("NicoLoginText", menu.loginPopup.transform, "NICO_LOGIN_TEXT");
		Button login = Make.Click("NicoLoginButton", menu.loginPopup.transform, menu.Authenticate, "NICO_LOGIN");
		// After Authenticate runs, this second listener moves the selection to the publish button.
		login.onClick.AddListener(publish.Select);
		login.gameObject.AddComponent<SelectableUI>().isSelected = true;
		Make.Click("NicoLoginClose", menu.loginPopup.transform, menu.Close, "POPUP_CLOSE");
		// Opening the menu selects the publish button, and closing it returns the focus to
		// RecordButton.
		Focus(menu.gameObject, open, publish);
		title.everyplayUI = menu;
	}

	/// <summary>The offerwall (Tapjoy points become coins through the modal panel) and the rewarded video.</summary>
	static void Offers(Transform root, TitleManager title)
	{
		// The offerwall opener is stored as title.freeButton. Its modal text is kept on the title
		// as TapjoyDetail, with a single OK button.
		title.freeButton = Make.Click("OfferwallButton", root, title.ShowFreeGold, "OFFERWALL_OPEN");
		title.TapjoyDetail = new ModalPanelDetails
		{
			question = "OFFERWALL_TITLE",
			subQuestion = "OFFERWALL_COINS",
			button1Details = new EventButtonDetails { buttonTitle = "POPUP_OK" },
		};

		ADsRewardButton ads = Make.Add<ADsRewardButton>("AdsRewardButton", root);
		ads.gameObject.AddComponent<Button>().onClick.AddListener(ads.ShowAds);
		Make.Label("AdsRewardButton_Text", ads.transform, "ADS_REWARD");
		// Each rewarded video is set to 20. On an error, ADS_ERROR shows with an empty second line
		// and one OK button.
		ads.rewardValue = 20;
		ads.ErrorDetail = new ModalPanelDetails
		{
			question = "ADS_ERROR",
			subQuestion = string.Empty,
			button1Details = new EventButtonDetails { buttonTitle = "POPUP_OK" },
		};
	}

	/// <summary>The news page in the embedded web view.</summary>
	static void Web(Transform root)
	{
		WebViewUI web = Make.Add<WebViewUI>("WebView", root, false);
		web.url = "https://example.com/news";
		web.isAndroidWebView = true;
		// The view is laid out against a 1280 by 720 reference, with width and height weighted
		// equally at 0.5. The margins add up to 80 across and 240 down.
		web.referenceResolution = new Vector2(1280f, 720f);
		web.matchWidthOrHeight = 0.5f;
		web.webViewMargin = new WebviewMargin { left = 40, top = 120, right = 40, bottom = 120 };
		Make.Label("WebTitle", web.transform, "WEB_TITLE");
		Button open = Make.Click("WebButton", root, web.ShowWebView, "WEB_OPEN");
		// The close button is the first selection, and on close the focus returns to WebButton.
		Focus(web.gameObject, open, Make.Click("WebClose", web.transform, web.HideWebView, "POPUP_CLOSE"));
	}

	/// <summary>TV remote: the popup selects first when shown, and gives the focus back to back (else fallback) when hidden.</summary>
	static void Focus(GameObject popup, Selectable back, Selectable first, Selectable fallback = null)
	{
		// back is stored as closeSelect and fallback as closeSubSelect.
		PopupSelect select = popup.AddComponent<PopupSelect>();
		select.closeSelect = back;
		select.closeSubSelect = fallback;
		// With no first control, the popup still gets its PopupSelect, but nothing is selected
		// when it opens.
		if (first != null)
		{
			first.gameObject.AddComponent<SelectableUI>().isSelected = true;
		}
	}
}
