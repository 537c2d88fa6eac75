/*
 * Each test starts from TestEnv.Fresh(), seeds saved keys with Set or the item managers, then
 * drives the game through its start, its button actions or its popup controller. It reads the
 * outcome back through Key, the managers and on-screen labels. Start and Intro are the only ways
 * these tests enter the game's opening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestEnv;

// The confirm popup's close, the daily and weekly resets at the start, the white dove's quest and the mailbox's take.
public class GapsTests
{
	// The game starts from the intro (language chosen earlier) and moves on to its next scene.
	static void Start()
	{
		// Without a language key, the intro stops at its language popup (the first-start test in
		// IntroPopupTests shows this), so setting it first lets the start run on.
		Set("CURRENT_PLAYER_LANGUAGE", "en");
		Intro();
	}

	[Fact]
	public void ConfirmPopupClosesOnItsAnswer()
	{
		TestEnv.Fresh();
		GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
		// Lets the popup come up before its No button is pressed.
		EngineHost.Step(0.1f);
		_popup.GetComponent<csSlotBuyPopup>().mNoButton.ButtonAction();
		EngineHost.Step(0.1f);

		// Uses == rather than Assert.Null because Unity's overloaded equality makes a destroyed
		// GameObject compare equal to null.
		Assert.True(_popup == null);
	}

	[Fact]
	public void NewDayGivesBackTheDailyRewardsOnceAndTheTimeAwayBecomesGems()
	{
		TestEnv.Fresh();
		// A reset date long past makes the start treat today as a new day.
		Set("DailyResetDate", "2000-01-01");
		Set("OneDayRewardState", "Y");
		Set("LuckBoxEnterCount", "Count_0");
		// Stored as "Time_" plus the game timer's seconds, so the player appears to have quit 600
		// seconds ago.
		Set("QuitServerTime", "Time_" + (csTimerCheckedUtill.GetInstance().GetTime() - 600));
		Start();

		Assert.Equal("N", Key("OneDayRewardState"));
		Assert.Equal("Count_3", Key("LuckBoxEnterCount"));
		Assert.Equal("6", csCashItemInfoManager.GetInstance().GetItemCount("AddArbeitCountChargeCount"));
		Assert.Equal("3", csCashItemInfoManager.GetInstance().GetItemCount("QuestCount"));
		Assert.Equal("Y", Key("NewPlayerState"));
		Assert.Equal("Y", Key("QuitRewardState"));
		Assert.Equal("Count_5", Key("QuitRewardCount"));

		// Taken today: a second start the same day gives nothing back.
		Set("OneDayRewardState", "Y");
		// The first start recorded today, so this start is the same day and must leave the Y just
		// set untouched.
		Start();
		Assert.Equal("Y", Key("OneDayRewardState"));
	}

	[Fact]
	public void NewWeekDrawsSevenWeeklyQuestsTheWeekTabShows()
	{
		TestEnv.Fresh();
		// A week date long past makes the start draw a new week.
		Set("WeekQuestDate", "2000-01-03");
		Set("WeekQuset_01_RewardGet", "Y");
		Set("TutorialSate", "Y");
		Start();

		// Checks twelve keys built as "WeekQuset_0" plus the number (1 gives WeekQuset_01_State,
		// 12 gives WeekQuset_012_State) and expects exactly seven of them set to Y.
		Assert.Equal(7, Enumerable.Range(1, 12).Count(i => Key("WeekQuset_0" + i + "_State") == "Y"));
		Assert.Equal("N", Key("WeekQuset_01_RewardGet"));
		Find<csMainGameController>().ButtonActionShowQuestPopup();
		Find<csQuestPopupController>().ButtonActionWeekOn();
		List<csWeekQuestList> _rows = Find<csQuestPopupController>().mWeekController.mQuestList;
		Assert.Equal("0/7", _rows[0].mCountLabel.text);
		// Only the first row's target is fixed at 7, so the other rows are checked just to start
		// from zero.
		Assert.All(_rows.Skip(1), r => Assert.StartsWith("0/", r.mCountLabel.text));
	}

	[Fact]
	public void WhiteDoveGivesAQuestWhileScrollsLast()
	{
		TestEnv.Fresh();
		// Exactly one quest scroll is in stock.
		csCashItemInfoManager.GetInstance().SetItemCount("QuestCount", "1");
		csMainGameController _main = House(false);

		_main.mPopupController.QuestScrollPopupCreate();
		Assert.Equal(1, csPlayerInfoManager.GetInstance().GetQuestCount());
		Assert.Equal("0", csCashItemInfoManager.GetInstance().GetItemCount("QuestCount"));
		Dictionary<string, string> _quest = csPlayerInfoManager.GetInstance().GetQuestInfo(0);
		// The drawn quest is random, so only its type's range is checked.
		Assert.Contains(_quest["Type"], new[] { "Monster", "Middle", "Wave" });
		Assert.Equal("0", _quest["CurrentCount"]);
		Assert.True(Find<csQuestPopupController>().mHaveObj.activeSelf);

		// No scroll left: the dove brings none.
		_main.mPopupController.QuestScrollPopupCreate();
		// With the scroll spent, the second call leaves the quest count at one.
		Assert.Equal(1, csPlayerInfoManager.GetInstance().GetQuestCount());
	}

	[Fact]
	public void MailboxPaysTheMailTakenAndMarksIt()
	{
		TestEnv.Fresh();
		csMainGameController _main = House(false);
		csSolrofenMailController.AddLocalMail("Gift", "Gift", "Gold", "C", "5000");
		csSolrofenMailController.AddLocalMail("Gift", "Gift", "Hero", "Hero_47", "1");
		// The gold before any mail is taken, so that only the mail's 5000 is measured.
		int _gold = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));
		_main.ButtonActionMailBox();
		csMailBoxController _box = Find<csMailBoxController>();

		// Newest first: the hero, then the gold.
		_box.mMailLabel[0].GetComponent<csDefaultButtonListener>().ButtonAction();
		Assert.NotEqual(-1, csPlayerInfoManager.GetInstance().HaveHeroState("Hero_47"));
		// Taking the hero removes it from the top, so label 0 now holds the gold mail.
		_box.mMailLabel[0].GetComponent<csDefaultButtonListener>().ButtonAction();
		Assert.Equal(_gold + 5000, int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold")));
		Assert.False(_box.mMailLabel[0].gameObject.activeSelf);
		// Every mail in the controller's list ends marked taken.
		Assert.All(_box.mMailController.mInfoContainer, m => Assert.Equal("GETITEM", m["STATE"]));
	}
}
