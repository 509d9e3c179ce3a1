/*
 * Exercises the title screen's popups end to end. Each test may put keys in PlayerPrefs, launches
 * to the title with the tutorial closed, then clicks, types, drags and waits through host
 * commands, and checks shown texts, coins and saved keys. PlayAndFail gives a short run that ends
 * on the fail screen and returns to the title, so popups that react to play can be checked. Some
 * tests reach into live objects, such as the coupon list or the store callbacks, to build cases
 * the saved data alone cannot. Relaunch followed by Launch keeps PlayerPrefs, which is how
 * persistence across launches is checked.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The title's popups run as a user runs them from the host; the saved data a test needs is put in
/// PlayerPrefs before Launch, as an earlier run would.
/// </summary>
public abstract class PopupFresh : Fresh
{
	/// <summary>Launches to the title and closes the first-run tutorial.</summary>
	protected static void Title()
	{
		Launch();
		// Title expects the tutorial to be up, so it fits tests that save no IsTutorial key,
		// unlike Fresh.Seed.
		Do("click TutorialClose");
	}

	/// <summary>Plays the first level until the pet falls, jumping once if asked, and goes back to the title.</summary>
	protected static void PlayAndFail(bool jump)
	{
		// The 0.1 s press is a short jump. With or without it, the pet falls within the next 4 s.
		Do("click PlayButton", "wait 1", "click MapPlay", "wait 2");
		if (jump)
		{
			Do("press Submit", "wait 0.1", "release Submit");
		}
		Do("wait 4");
		Assert.Equal("Failed!", Shown("FailTitle"));
		// TitleButton on the fail screen returns to the title, and the 4 s wait lets it load.
		Do("click TitleButton", "wait 4");
	}

	protected static int Coins
	{
		get { return GameManager.Instance.GetCoin(); }
	}
}

public class PopupFreeGiftTests : PopupFresh
{
	[Fact]
	public void TheFirstGiftPaysItsCoinsOffersTheHiddenStageAndThenCountsDown()
	{
		// A fresh save has no gift timer, so the button reads Free gift with no time.
		Title();
		Assert.Equal("Free gift", Shown("FreeGiftName"));
		Assert.Null(Shown("FreeGiftTime"));

		Do("click FreeGiftButton", "wait 1");
		// The gift's 120 coins come as six coins collected one by one. Five clicks give 100, so
		// each is worth 20, and the sixth brings the total to 120 and closes the popup.
		Assert.Equal("120", Shown("CoinTotal"));
		Do("click Coin1", "click Coin2", "click Coin3", "click Coin4", "click Coin5");
		Assert.Equal(100, Coins);
		Do("click Coin6", "wait 1");
		Assert.Equal(120, Coins);
		Assert.Null(Shown("CoinTotal"));

		// After the gift, the title offers the day's hidden stage. Hidden Stage reads -1 until Yes
		// saves 0, the first stage.
		Assert.Equal("Today's hidden stage is 1. Forest! Go there now?", Shown("TimeRefreshText"));
		Assert.Equal(-1, PlayerPrefs.GetInt("Hidden Stage"));
		Do("click TimeRefreshYes", "wait 1");
		Assert.Null(Shown("TimeRefreshText"));
		Assert.Equal(0, PlayerPrefs.GetInt("Hidden Stage"));

		Assert.Equal("Free gift in", Shown("FreeGiftName"));
		// Once paid, the gift counts down and reads 05:5x just after. Pressing it then pays
		// nothing.
		Assert.Matches(@"^05:5\d$", Shown("FreeGiftTime"));
		Do("click FreeGiftButton", "wait 1");
		Assert.Null(Shown("CoinTotal"));
		Assert.Equal(120, Coins);
	}
}

public class PopupQuestTests : PopupFresh
{
	[Fact]
	public void AJumpInPlayCompletesAQuestTheBadgeCountsItAndEachRewardIsPaidOnceTheDialogOneOnlyOnOK()
	{
		// The jump quest at 4 of 5, the random third quest fixed to the gacha one, already drawn.
		PlayerPrefs.SetString("SelectedQuests", "100:200:300");
		// Each QuestNDetail is the progress, a colon, then whether the reward was taken. 4:0 is
		// four jumps with the reward open, and 5:1 below is done and paid.
		PlayerPrefs.SetString("Quest0Detail", "4:0");
		PlayerPrefs.SetString("Quest2Detail", "1:0");
		Title();
		Assert.Null(Shown("QuestNoticeText"));

		// The one jump in PlayAndFail takes the count to 5, so the title shows one reward ready.
		PlayAndFail(true);
		Assert.Equal("1 reward(s) ready", Shown("QuestNoticeText"));
		Assert.Equal("5:0", PlayerPrefs.GetString("Quest0Detail"));

		int coins = Coins;
		Do("click QuestButton", "wait 1");
		Assert.Equal("Jump 5 times (5/5)", Shown("Quest1Text"));
		Assert.Equal("Clear!", Shown("Quest1Complete"));
		Assert.Null(Shown("Quest2Complete"));
		// Clicking the reward twice pays 50 only once and marks it taken in Quest0Detail.
		Do("click Quest1Reward", "click Quest1Reward");
		Assert.Equal(coins + 50, Coins);
		Assert.Equal("Received", Shown("Quest1Done"));
		Assert.Equal("5:1", PlayerPrefs.GetString("Quest0Detail"));

		// The third quest's reward opens a dialog. Closing it pays nothing and leaves the reward
		// open, so it can be clicked again.
		Do("click Quest3Reward");
		Assert.Equal("Thanks for drawing! Take your coins.", Shown("QuestDialogText"));
		Do("click QuestDialogClose");
		Assert.Null(Shown("QuestDialogText"));
		Assert.Equal(coins + 50, Coins);
		// OK pays 200 more, for 250 over the balance before the rewards.
		Do("click Quest3Reward", "click QuestDialogOK");
		Assert.Equal(coins + 250, Coins);
		Assert.Equal("Received", Shown("Quest3Done"));

		// With both rewards taken, the notice is gone after closing.
		Do("click QuestClose", "wait 1");
		Assert.Null(Shown("QuestNoticeText"));
	}

	[Fact]
	public void ASavedQuestThatNoLongerExistsLeavesTheBadgeAndListWorking()
	{
		// Quest id 299 matches no quest. With the jump quest done, the badge still counts one
		// reward and the list still opens.
		PlayerPrefs.SetString("SelectedQuests", "100:299:300");
		PlayerPrefs.SetString("Quest0Detail", "5:0");
		Title();
		Assert.Equal("1 reward(s) ready", Shown("QuestNoticeText"));
		Do("click QuestButton", "wait 1");
		Assert.Equal("Jump 5 times (5/5)", Shown("Quest1Text"));
		Assert.Null(Shown("QuestNoticeText"));
	}
}

public class PopupGachaTests : PopupFresh
{
	[Fact]
	public void ADrawForCoinsGivesADogToEquipAndTooFewCoinsRefuse()
	{
		// 150 coins pay one 100-coin draw and leave 50, too few for a second one.
		PlayerPrefs.SetInt("My Golds", 150);
		Title();
		Do("click GachaButton", "wait 1", "click GachaDraw", "wait 2");
		Assert.Equal(50, Coins);
		Assert.Equal("New dog!", Shown("GachaNew"));
		string name = Shown("GachaAnimalName");
		// The drawn dog is looked up by its localized name. It must sit past index 0, and its
		// status becomes 1.
		int drawn = GameManager.Instance.animalData.FindIndex(a => Localization.Instance.Get(a.nameCode) == name);
		Assert.True(drawn > 0, name);
		Assert.Equal(1, GameManager.Instance.animalData[drawn].status);

		// GachaSelect equips it and saves its index as Current Animal.
		Do("click GachaSelect", "wait 1");
		Assert.Null(Shown("GachaAnimalName"));
		Assert.Equal(drawn, PlayerPrefs.GetInt("Current Animal"));

		// With 50 coins the gacha button shows as disabled. A click brings no price and draws
		// nothing, so two dogs stay owned.
		Assert.EndsWith("(disabled)", Shown("GachaButton_State"));
		Do("click GachaButton", "wait 1");
		Assert.Null(Shown("GachaPrice"));
		Assert.Equal(50, Coins);
		Assert.Equal(2, GameManager.Instance.GetAnimalCount());
	}
}

public class PopupDogSelectorTests : PopupFresh
{
	[Fact]
	public void BrowsingEquipsAnOwnedDogAndALockedOneStaysLockedWhenTheStoreDoesNotPay()
	{
		// animal_Husky 1 marks the Husky owned, so the count reads two of four.
		PlayerPrefs.SetInt("animal_Husky", 1);
		Title();
		Do("click DogsButton", "wait 1");
		Assert.Equal("Shiba", Shown("DogName"));
		Assert.Equal("2/4", Shown("DogCount"));

		// Dragging by 0.34 shows the Husky and by 0.68 the Poodle. An owned dog shows no price,
		// and equipping it saves its index 2 as Current Animal.
		Do("drag DogsPopup 0.34", "wait 1");
		Assert.Equal("Husky", Shown("DogName"));
		Assert.Null(Shown("DogPrice"));
		Do("click DogsEquip", "wait 1");
		Assert.Null(Shown("DogName"));
		Assert.Equal(2, PlayerPrefs.GetInt("Current Animal"));

		Do("click DogsButton", "wait 1", "drag DogsPopup 0.68", "wait 1");
		Assert.Equal("Poodle", Shown("DogName"));
		Assert.Equal("$ 0.99", Shown("DogPrice"));
		// Equipping a locked dog starts a purchase. Left unpaid, the dog keeps its price, the
		// count and status 0, the progress text hides, and the Husky stays equipped.
		string log = Logged("click DogsEquip", "wait 1");
		Assert.Contains("IAP: purchase of dog_poodle not paid", log);
		Assert.Equal("$ 0.99", Shown("DogPrice"));
		Assert.Equal("2/4", Shown("DogCount"));
		Assert.Null(Shown("ProgressText"));
		Assert.Equal(0, GameManager.Instance.animalData[1].status);
		Assert.Equal(2, PlayerPrefs.GetInt("Current Animal"));
	}
}

public class PopupCouponTests : PopupFresh
{
	[Fact]
	public void AValidCodePaysOnceEvenAfterARelaunchAndUsedOrUnknownCodesSaySo()
	{
		Title();
		// The code is entered in CouponInput and its result shows right away. WELCOME500 lists 500
		// coins, which are paid on OK.
		Do("click CouponButton", "type CouponInput WELCOME500");
		Assert.Equal("Coupon accepted! You get:", Shown("CouponResultText"));
		Assert.Equal("x500", Shown("CouponItem1Count"));
		Do("click CouponOK");
		Assert.Equal(500, Coins);

		// Entering the same code again is refused as used and lists no items. An unknown code gets
		// its own message, and neither pays.
		Do("type CouponInput WELCOME500");
		Assert.Equal("This coupon was already used.", Shown("CouponResultText"));
		Assert.Null(Shown("CouponItem1Count"));
		Do("click CouponOK", "type CouponInput NOPE");
		Assert.Equal("This coupon code is not valid.", Shown("CouponResultText"));
		Do("click CouponOK");
		Assert.Equal(500, Coins);

		// After Relaunch the used mark is still saved, so the code stays refused.
		Relaunch();
		Launch();
		Do("click CouponButton", "type CouponInput WELCOME500");
		Assert.Equal("This coupon was already used.", Shown("CouponResultText"));
		Do("click CouponOK");
		Assert.Equal(500, Coins);
		// HUSKYFRIEND lists a pet first, whose count text is empty, and 100 coins second.
		Do("type CouponInput HUSKYFRIEND");
		Assert.Equal("", Shown("CouponItem1Count"));
		Assert.Equal("x100", Shown("CouponItem2Count"));
	}

	[Fact]
	public void ACodeWhosePetIsNoLongerInTheGameStillShowsAndPaysItsCoins()
	{
		Title();
		Do("click CouponButton");
		// A coupon is added to the open popup's list at run time. It gives pet index 9, which no
		// dog in the game has, and 100 coins.
		UnityEngine.Object.FindObjectOfType<CouponUI>().coupons.Add(new CouponInfo
		{
			serial = "OLDFRIEND",
			items = new System.Collections.Generic.List<CouponItemInfo>
			{
				new CouponItemInfo { rewardItem = ItemType.Animal, rewardValue = 9 },
				new CouponItemInfo { rewardItem = ItemType.Coin, rewardValue = 100 },
			},
		});
		Do("type CouponInput OLDFRIEND");
		Assert.Equal("Coupon accepted! You get:", Shown("CouponResultText"));
		Assert.Equal("x100", Shown("CouponItem2Count"));
		// OK still pays the coins even though the pet cannot be given.
		Do("click CouponOK");
		Assert.Equal(100, Coins);
	}
}

public class PopupTitleAdsTests : PopupFresh
{
	[Fact]
	public void ARewardedVideoPaysTwentyCoinsAndItsButtonHides()
	{
		Title();
		// A rewarded video pays 20 coins, and its button's text is gone afterwards.
		Assert.Contains("rewarded video played to the end", Logged("click AdsRewardButton", "wait 1"));
		Assert.Equal(20, Coins);
		Assert.Null(Shown("AdsRewardButton_Text"));
	}

	[Fact]
	public void WithNoAdsTheTitleShowsNoInterstitialOrBannerOnItsNextVisit()
	{
		// NoADs SET is saved before the first launch, so ads are off from the start.
		PlayerPrefs.SetString("NoADs", "SET");
		Title();
		// The run goes past the fall, back to the title and into the quest list. The log must show
		// the title reloaded with no interstitial, and no Banner object may exist.
		string log = Logged("click PlayButton", "wait 1", "click MapPlay", "wait 6", "click TitleButton", "wait 4", "click QuestButton", "wait 1");
		Assert.Contains("scene Title loaded", log);
		Assert.DoesNotContain("interstitial shown", log);
		Assert.Equal("Quests", Shown("QuestTitle"));
		Assert.Null(GameObject.Find("Banner"));
	}
}

public class PopupStoreTests : PopupFresh
{
	[Fact]
	public void GoldRemoveAdsAndRestoreAllAnswerUnpaidPayNothingAndLeaveTheShopUsable()
	{
		Title();
		Do("click ShopButton", "wait 1");
		// Both gold purchases come back unpaid, and the progress text must hide after each answer.
		string log = Logged("click BuyGold1", "wait 1", "click BuyGold3", "wait 1");
		Assert.Contains("IAP: purchase of gold_1000 not paid", log);
		Assert.Contains("IAP: purchase of gold_12000 not paid", log);
		Assert.Null(Shown("ProgressText"));

		// A restore that finds nothing pays nothing and leaves the shop open.
		Assert.Contains("IAP: restore found nothing paid", Logged("click RestoreButton", "wait 1"));
		Assert.Null(Shown("ProgressText"));
		Assert.Equal(0, Coins);
		Assert.Equal("Buy gold", Shown("BuyGoldTitle"));

		// NoAdsButton is reached from the fail screen after a fall. An unpaid purchase closes its
		// dialog, returns to the fail screen and leaves ads on, with no NoADs key saved.
		Do("click BuyGoldClose", "wait 1", "click PlayButton", "wait 1", "click MapPlay", "wait 5", "click NoAdsButton");
		Assert.Equal("Play without ads?", Shown("NoAdsText"));
		Assert.Contains("IAP: purchase of no_ads not paid", Logged("click NoAdsBuy", "wait 1"));
		Assert.Null(Shown("NoAdsText"));
		Assert.Null(Shown("ProgressText"));
		Assert.Equal("Failed!", Shown("FailTitle"));
		Assert.False(GameManager.Instance.IsNoADs);
		Assert.False(PlayerPrefs.HasKey("NoADs"));
	}

	/// <summary>The store's answer to a restore, given by the test itself: the stand-in never finds anything.</summary>
	static void RestoreFound(string[] nonConsumables, string[] consumables)
	{
		// Calls the callback the store manager registered, with the arrays as given; null stands
		// for none of that kind.
		GameManager.Instance.iapManager.restoreIAPCallback(nonConsumables, consumables);
	}

	[Fact]
	public void ARestoredGoldPackWhoseConsumeFailsPaysNothingAndLeavesNoHandlerForLaterPurchases()
	{
		Title();
		string log = Logged(() =>
		{
			// Two consumable packs are restored back to back. The log shows gold_5000 finding
			// nothing to consume, and no coins are paid.
			RestoreFound(null, new[] { "gold_1000" });
			RestoreFound(null, new[] { "gold_5000" });
			Do("wait 1");
		});
		Assert.Contains("IAP: nothing paid to consume for gold_5000", log);
		Assert.Equal(0, Coins);

		// A later purchase completing is credited by its own button, not by the restore.
		GameManager.Instance.iapManager.completeIAPCallback?.Invoke("gold_1000");
		// Coins staying at 0 shows the restore left no handler that credits the pack. The ?.
		// covers a callback that is null.
		Assert.Equal(0, Coins);
	}

	[Fact]
	public void ARestoredSkuThatMatchesNoDogOrADogWithNoStoreIdIsSkippedAndTheProgressHides()
	{
		Title();
		// The first dog loses its store id and the progress is shown. The restore must then skip
		// both the null id and the unknown SKU, and still hide the progress.
		GameManager.Instance.animalData[0].iapSKU = null;
		GameManager.Instance.ShowProgress();
		RestoreFound(new[] { "dog_retired" }, null);
		Assert.Null(Shown("ProgressText"));
	}
}

public class PopupOfferwallTests : PopupFresh
{
	[Fact]
	public void OfferwallPointsBecomeCoinsWhenTheirModalIsConfirmed()
	{
		Title();
		try
		{
			// The offerwall is given a 30-point balance. The finally sets it back to 0 even when
			// an assertion fails.
			TapjoyUnity.Tapjoy.SetCurrencyBalanceForTest(30);
			Do("click OfferwallButton", "wait 1");
			Assert.Equal("You earned 30 coins!", Shown("ModalSubQuestion"));
			Assert.Equal(0, Coins);
			// Points are first kept under TapjoyGold, not as coins. Only ModalButton1 moves them
			// to coins and zeroes the key.
			Assert.Equal(30, PlayerPrefs.GetInt("TapjoyGold"));
			Do("click ModalButton1", "wait 1");
			Assert.Equal(30, Coins);
			Assert.Equal(0, PlayerPrefs.GetInt("TapjoyGold"));
			Assert.Null(Shown("ModalSubQuestion"));

			// A second visit shows no modal and pays nothing more.
			Do("click OfferwallButton", "wait 1");
			Assert.Null(Shown("ModalSubQuestion"));
			Assert.Equal(30, Coins);
		}
		finally
		{
			TapjoyUnity.Tapjoy.SetCurrencyBalanceForTest(0);
		}
	}
}

public class PopupRecordingTests : PopupFresh
{
	[Fact]
	public void SignInGoLiveWithTheRecAndLiveMarksStopToUploadAndSignOut()
	{
		Title();
		// The recording popup asks for sign-in first.
		Do("click RecordButton", "wait 1");
		Assert.NotNull(Shown("NicoLoginText"));
		Do("click NicoLoginButton", "wait 1");
		Assert.Null(Shown("NicoLoginText"));
		Assert.Equal("Start a live broadcast", Shown("NicoPublish_Text"));
		Assert.Null(Shown("LiveMark"));

		// Publishing turns on both the live and recording marks and relabels the button.
		Do("click NicoPublish", "wait 1");
		Assert.Equal("LIVE", Shown("LiveMark"));
		Assert.Equal("REC", Shown("RecMark"));
		Assert.Equal("Live broadcast menu", Shown("NicoPublish_Text"));

		// NicoRec stops the broadcast: the log reports an upload, both marks go, and the upload
		// button appears.
		Assert.Contains("uploaded", Logged("click NicoRec", "wait 1"));
		Assert.Null(Shown("LiveMark"));
		Assert.Null(Shown("RecMark"));
		Assert.Equal("Upload video", Shown("NicoUpload_Text"));

		// The auto-record toggle is saved as AutoRecord 1. After sign-out the popup asks for
		// sign-in again, and closing that also closes the recording popup.
		Do("click NicoAutoRecord");
		Assert.Equal(1, PlayerPrefs.GetInt("AutoRecord"));
		Do("click NicoLogout", "click NicoClose", "wait 1", "click RecordButton", "wait 1");
		Assert.NotNull(Shown("NicoLoginText"));
		Do("click NicoLoginClose", "wait 1");
		Assert.Null(Shown("RecordTitle"));
	}
}

public class PopupWebPageTests : PopupFresh
{
	[Fact]
	public void TheNewsPageShowsInTheWebViewAndHides()
	{
		Title();
		// The web view prints the page it loads and that it is shown. WebClose hides it along with
		// the page title.
		string log = Logged("click WebButton", "wait 1");
		Assert.Contains("load https://example.com/news", log);
		Assert.Contains(": shown", log);
		Assert.Equal("News", Shown("WebTitle"));

		Assert.Contains(": hidden", Logged("click WebClose", "wait 1"));
		Assert.Null(Shown("WebTitle"));
	}
}
