/*
 * Unit tests that drive the game's rule classes directly: stage unlocking and level and star
 * progress, quest counting, the random-number helpers, the modal choice panel, jump physics,
 * save-data round trips and animation callbacks. Most classes derive from Fresh and build a
 * GameManager with NewGameManager before touching stage or quest state. After Relaunch, a test
 * builds fresh objects and expects the earlier progress to be read back from storage. Timed
 * behaviour advances only through Engine.Frame and Engine.Run, so each assertion is checked at a
 * chosen point in simulated time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageRuleTests : Fresh
{
	/// <summary>
	/// Returns a new object on each call, so the manager built after Relaunch starts from a Forest
	/// with no in-memory progress.
	/// </summary>
	static StageData Forest()
	{
		return new StageData { name = "Forest", levelCount = 3, rewardValue = 500 };
	}

	[Fact]
	public void OnlyTheFirstStageStartsOpenAndLevelAndStarsOnlyRiseUnlessReset()
	{
		// Forest is passed first, so it is the only open stage (level 0) and Beach starts locked
		// at -1.
		StageData first = Forest(), stage = new StageData { name = "Beach", levelCount = 3 };
		NewGameManager(first, stage);
		Assert.Equal(new[] { 0, -1 }, new[] { first.level, stage.level });
		// SetLevel returns the resulting level: asking for 2 gives 2, a lower 1 keeps 2, and 9 is
		// capped at levelCount 3.
		Assert.Equal(2, stage.SetLevel(2));
		Assert.Equal(2, stage.SetLevel(1));
		Assert.Equal(3, stage.SetLevel(9));
		// Stars never drop: after 2 then 1, slot 0 still holds 2.
		stage.SetLevelStatus(0, 2);
		stage.SetLevelStatus(0, 1);
		Assert.Equal(2, stage.LevelStatus[0]);

		// LevelStatus has one entry per level, and levels never given stars read back as -1. A
		// score of 2 matches the single stored star, with the -1 slots not lowering it.
		Relaunch();
		stage = new StageData { name = "Beach", levelCount = 3 };
		NewGameManager(Forest(), stage);
		Assert.Equal(3, stage.level);
		Assert.Equal(new[] { 2, -1, -1 }, stage.LevelStatus);
		Assert.Equal(2, stage.GetLevelScore());
		// The true argument is the reset that lets the level fall back to 0.
		Assert.Equal(0, stage.SetLevel(0, true));
	}
}

public class QuestRuleTests : Fresh
{
	QuestManager quests;
	/// <summary>
	/// Collects the quest indexes passed to QuestCompleteCallback, in the order they complete.
	/// </summary>
	readonly List<int> completed = new List<int>();

	/// <summary>
	/// The GameObject stays inactive while the lists and callback are assigned, so they are in
	/// place before the component's lifecycle runs on SetActive(true). The frame lets that start-up
	/// finish.
	/// </summary>
	void Start()
	{
		NewGameManager(new StageData { name = "Forest", levelCount = 3 });
		GameObject go = new GameObject("QuestManager");
		go.SetActive(false);
		quests = go.AddComponent<QuestManager>();
		// Slot 0 completes after two jumps. Slot 1 needs one coin event on stage 1 with a value
		// from 10 to 20.
		quests.normalQuests = new List<QuestInfo>
		{
			new QuestInfo { id = "100", questType = eQuestType.Jump, countValue = 2, reward = 50 },
			new QuestInfo { id = "200", questType = eQuestType.Coin, stage = 1, minValue = 10, maxValue = 20, countValue = 1, reward = 50 },
		};
		quests.specialQuest = new List<QuestInfo> { new QuestInfo { id = "300", questType = eQuestType.Gacha, countValue = 1 } };
		quests.QuestCompleteCallback = completed.Add;
		go.SetActive(true);
		Engine.Frame();
	}

	[Fact]
	public void ProgressCountsOnlyMatchingPlayUpToItsCountAndIsKept()
	{
		Start();
		// The third jump finds the quest full, so its value stays at countValue 2.
		quests.QuestCheck(eQuestType.Jump);
		quests.QuestCheck(eQuestType.Jump);
		quests.QuestCheck(eQuestType.Jump);
		// The wrong stage (2) and an out-of-range value (5) must both leave the coin quest at 0.
		quests.QuestCheck(eQuestType.Coin, 2, 15);
		quests.QuestCheck(eQuestType.Coin, 1, 5);
		Assert.Equal(2, quests.GetQuest(0).value);
		Assert.Equal(0, quests.GetQuest(1).value);
		// Stage 1 with 15 completes slot 1, so the callback sees 0 (done at the second jump) and
		// then 1.
		quests.QuestCheck(eQuestType.Coin, 1, 15);
		Assert.Equal(new[] { 0, 1 }, completed);
		Assert.Equal(2, quests.GetCompleteCount());

		// Start runs again on the same stored data, and both quest values must come back.
		Relaunch();
		Start();
		Assert.Equal(2, quests.GetQuest(0).value);
		Assert.Equal(1, quests.GetQuest(1).value);
	}

	[Fact]
	public void ASlotWithNoQuestOpenYetForTheStageStillGetsANormalQuestThatIsKept()
	{
		Start();
		// The stage limit is raised past the one open stage, yet UpdateQuest is expected to keep
		// quest 200 in slot 1.
		quests.normalQuests[1].LimitStage = 2;
		quests.UpdateQuest();
		Assert.Equal("200", quests.GetQuest(1).id);

		Relaunch();
		Start();
		Assert.Equal("200", quests.GetQuest(1).id);
	}
}

public class MyUtilsTests
{
	[Fact]
	public void RandomPicksStayInRangeDistinctAndAvoidTheExcludedValue()
	{
		// The upper bound is exclusive and 1 is excluded, so 200 draws from 0..2 may give only 0
		// or 2.
		for (int i = 0; i < 200; i++)
		{
			int value = MyUtils.RandomNumber(0, 3, 1);
			Assert.True(value == 0 || value == 2);
		}
		// When the excluded value is the only one in range, the call is expected to return it
		// rather than fail.
		Assert.Equal(5, MyUtils.RandomNumber(5, 6, 5));

		// The HashSet count of 4 proves the four picks are distinct, and each one lies in 10..19.
		int[] picked = MyUtils.RandomNumbers(10, 20, 4);
		Assert.Equal(4, new HashSet<int>(picked).Count);
		Assert.All(picked, v => Assert.InRange(v, 10, 19));
		// A request for every value of 0..2 must yield each exactly once.
		Assert.Empty(MyUtils.SRandomNumbers(0, 5, 0));
		Assert.Equal(3, new HashSet<int>(MyUtils.SRandomNumbers(0, 3, 3)).Count);

		// Sorting shows the shuffle is a permutation of 3..7, with 8 left out.
		List<int> shuffled = new List<int>(MyUtils.ShufflingNumbers(3, 8));
		shuffled.Sort();
		Assert.Equal(new[] { 3, 4, 5, 6, 7 }, shuffled);
	}
}

public class ModalPanelTests : Fresh
{
	[Fact]
	public void ShowsOneLocalizedButtonPerDetailAndAClickRunsItsActionAndCloses()
	{
		NewGameManager();
		// One English table, and SetLanguage(0) selects it, so codes resolve to these contents.
		Localization localization = new GameObject("Localization").AddComponent<Localization>();
		localization.localizeList = new List<LocalizeInfo>
		{
			new LocalizeInfo { languageCode = "en", localizeContent = new List<LocalizeContent>
			{
				new LocalizeContent { code = "ASK", content = "Spend {0} coins?" },
				new LocalizeContent { code = "YES", content = "Yes" },
			} },
		};
		localization.SetLanguage(0);

		// The panel is built inactive so its references are set before activation. Instance() is
		// then expected to return this panel.
		GameObject go = new GameObject("Modal");
		go.SetActive(false);
		ModalPanel panel = go.AddComponent<ModalPanel>();
		panel.modalPanelObject = new GameObject("Panel");
		panel.question = new GameObject("Question").AddComponent<Text>();
		Button[] buttons = new Button[4];
		for (int i = 0; i < 4; i++)
		{
			buttons[i] = new GameObject("Button" + i).AddComponent<Button>();
		}
		panel.button1 = buttons[0];
		panel.button2 = buttons[1];
		panel.button3 = buttons[2];
		panel.button4 = buttons[3];
		panel.button1Text = new GameObject("Button0Text").AddComponent<Text>();
		go.SetActive(true);

		int clicks = 0;
		// The question and titles are codes. The object array fills {0}, so "Spend {0} coins?"
		// with 100 becomes "Spend 100 coins?".
		ModalPanel.Instance().NewChoice(new ModalPanelDetails
		{
			question = "ASK",
			button1Details = new EventButtonDetails { buttonTitle = "YES", action = () => clicks++ },
			button3Details = new EventButtonDetails { buttonTitle = "NO" },
		}, new object[] { 100 });

		Assert.Equal("Spend 100 coins?", panel.question.text);
		Assert.Equal("Yes", panel.button1Text.text);
		// Only buttons that were given details are shown, which here means the first and third.
		Assert.Equal(new[] { true, false, true, false }, System.Array.ConvertAll(buttons, b => b.gameObject.activeSelf));
		// A click must run its action once and also close the panel.
		buttons[0].onClick.Invoke();
		Assert.Equal(1, clicks);
		Assert.False(panel.isModalView);
		Assert.False(panel.modalPanelObject.activeSelf);
	}
}

public class JumpPhysicsTests : Fresh
{
	/// <summary>
	/// Presses jump and steps CheckCollision until landing, releasing after the given step count,
	/// and returns the highest y reached. A release at step 1000 lands first, so it acts as a held
	/// jump.
	/// </summary>
	static float Peak(JumpPhysics jump, int releaseAfterSteps)
	{
		jump.JumpInputDown(true);
		float peak = 0f;
		for (int step = 0; !jump.IsGrounded; step++)
		{
			if (step == releaseAfterSteps)
			{
				jump.JumpInputUp(true);
			}
			jump.CheckCollision();
			peak = System.Math.Max(peak, jump.transform.position.y);
		}
		return peak;
	}

	[Fact]
	public void JumpsOnlyFromTheGroundLandsWhereItStartedAndATapIsShorter()
	{
		JumpPhysics jump = new GameObject("Pet").AddComponent<JumpPhysics>();
		int starts = 0;
		jump.JumpStart = () => starts++;
		// The second press comes while airborne and must not fire JumpStart again.
		jump.JumpInputDown(true);
		jump.CheckCollision();
		jump.JumpInputDown(true);
		Assert.Equal(1, starts);
		while (!jump.IsGrounded)
		{
			jump.CheckCollision();
		}
		// Landing snaps back exactly to the starting height 0.
		Assert.Equal(0f, jump.transform.position.y);

		float tap = Peak(jump, 1);
		float hold = Peak(jump, 1000);
		Assert.True(tap < hold);
		Assert.Equal(0f, jump.transform.position.y);
	}
}

public class SaveTests : Fresh
{
	[Fact]
	public void SaveDataRoundTripsProgress()
	{
		StageData stage = new StageData { name = "Forest", levelCount = 3 };
		NewGameManager(stage);
		stage.SetLevel(2);
		stage.SetLevelStatus(1, 3);
		SaveData data = new SaveData();
		// The arguments are stage 1, animal 2, 700 coins, one owned animal and the Forest
		// progress.
		data.SetData(1, 2, 700, new[] { new AnimalData { name = "Shiba", status = 1 } }, new[] { stage });

		// The data is rebuilt only from GetBytes output. Star index 1 is keyed "level_1", and the
		// reward reads false because it was never claimed.
		SaveData back = new SaveData().GetData(data.GetBytes());
		Assert.Equal(new[] { 1, 2, 700 }, new[] { back.currentStage, back.currentAnimal, back.currentCoin });
		Assert.Equal(1, back.animals["Shiba"]);
		Assert.Equal(2, back.stages["Forest"]);
		Assert.Equal(3, back.levels["Forest"]["level_1"]);
		Assert.False(back.stagesReward["Forest"]);
	}
}

public class AnimationRuleTests : Fresh
{
	/// <summary>
	/// Only the name and length matter here, since the lengths set when playback ends in simulated
	/// time.
	/// </summary>
	static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip { name = name, length = length };
	}

	[Fact]
	public void EndCallsItsOwnCallbackAfterTheEndClipAndAutoDestroyWaitsForIt()
	{
		int ended = 0;
		AnimationInfo info = new GameObject("Prop").AddComponent<AnimationInfo>();
		info.endClip = Clip("out", 0.5f);
		// The callback fires once, after the 0.5 s end clip.
		info.End(() => ended++);
		Engine.Run(0.6f);
		Assert.Equal(1, ended);

		GameObject go = new GameObject("AutoProp");
		info = go.AddComponent<AnimationInfo>();
		info.startClip = Clip("in", 1f);
		info.endClip = Clip("out", 0.5f);
		// End comes 0.5 s into the 1 s start clip. The callback waits for the end clip's own 0.5
		// s, and the object is destroyed only after that; Unity's == null reports the destroyed
		// object.
		info.isAutoDestory = true;
		info.Begin();
		Engine.Run(0.5f);
		info.End(() => ended++);
		Engine.Run(0.1f);
		Assert.True(go != null);
		Assert.Equal(1, ended);
		Engine.Run(0.5f);
		Assert.Equal(2, ended);
		Assert.True(go == null);
	}

	[Fact]
	public void AFinishAfterATriggerTouchEndedThePropStillCallsBack()
	{
		AnimationInfo info = new GameObject("Hurdle").AddComponent<AnimationInfo>();
		info.endClip = Clip("out", 0.5f);
		info.isTriggerMode = true;
		GameObject player = new GameObject("Player") { tag = "Player" };
		// Simulates the player touching the trigger by sending the message with a Player-tagged
		// collider.
		info.gameObject.SendMessage("OnTriggerEnter", player.AddComponent<BoxCollider>());
		int finished = 0;
		info.Finish(() => finished++);
		Engine.Run(0.6f);
		Assert.Equal(1, finished);
		// A second Finish calls back at once, without any time passing.
		info.Finish(() => finished++);
		Assert.Equal(2, finished);
	}

	static TriggerAnimation Trigger()
	{
		TriggerAnimation trigger = new GameObject("Trigger").AddComponent<TriggerAnimation>();
		trigger.targetTransform = trigger.transform;
		return trigger;
	}

	[Fact]
	public void TriggerFinishWaitsForItsEndClipWhenItCutsTheStartClip()
	{
		// Targets its own transform, so the animation acts on the trigger object.
		TriggerAnimation trigger = Trigger();
		trigger.startClip = Clip("in", 1f);
		trigger.idleClip = Clip("idle", 1f);
		trigger.endClip = Clip("out", 0.5f);
		int finished = 0;
		trigger.AnimationStart();
		Engine.Run(0.5f);
		// Finish cuts the 1 s start clip at 0.5 s. The end clip must be playing, and the callback
		// waits its full 0.5 s.
		trigger.Finish(() => finished++);
		Engine.Run(0.1f);
		Assert.Equal(0, finished);
		Assert.True(trigger.animation.IsPlaying("out"));
		Engine.Run(0.5f);
		Assert.Equal(1, finished);
	}

	[Fact]
	public void ATriggerStartTweenPlaysAgainOnTheNextStart()
	{
		TriggerAnimation trigger = Trigger();
		// Auto start is off, so the tween runs only when AnimationStart asks for it.
		trigger.startTween = trigger.gameObject.AddComponent<Tween>();
		trigger.startTween.isAutoStart = false;
		trigger.startTween.time = 0.5f;
		int started = 0;
		trigger.AnimationStart(() => started++);
		Engine.Run(0.6f);
		Assert.Equal(1, started);

		// The replay starts from the beginning: nothing at 0.1 s, and the callback after a further
		// 0.5 s.
		trigger.AnimationStart(() => started++);
		Engine.Run(0.1f);
		Assert.Equal(1, started);
		Engine.Run(0.5f);
		Assert.Equal(2, started);
	}
}
