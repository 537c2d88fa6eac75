/*
 * Plays reward, mail, social, event and house flows, mostly in the house scene. Each fact resets
 * with TestEnv.Fresh and presets key-store strings. It then loads a scene, presses controller
 * buttons or calls listeners, and runs the engine clock before it checks keys, counts, labels and
 * the local mail store. The local helpers wrap steps that repeat: closing the login sheet,
 * confirming the generic popup, reading the stored mails, and setting up a full team or a shop
 * purchase. Most presses are followed by a short Run so that the popup they open exists before
 * Find looks for it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestEnv;

// Rewards, mail, social, events and the house (jobs J32-J50, J58-J63), played in the house scene.
public class EventJobsTests
{
	// The sheet is closed: the stamp of the day plays, then the next close lets the reward chain go on.
	static void CloseLoginSheet()
	{
		// The 1 s run between the two closes gives the day's stamp time to play before the sheet
		// is closed for good.
		csLoginCheckController _sheet = Find<csLoginCheckController>();
		_sheet.ButtonActionClose();
		EngineHost.Run(1f);
		_sheet.ButtonActionClose();
		EngineHost.Run(0.1f);
	}

	// The Yes button of the generic confirm popup (ui/SlotExtendPanel) on screen.
	static void Yes()
	{
		// The 0.1 s run after the press lets the confirmed action finish before the caller checks
		// its result.
		Find<csSlotBuyPopup>().mYesButton.ButtonAction();
		EngineHost.Run(0.1f);
	}

	// The first hero of the roster is sent into the house (the hero list's house button).
	static void FirstHeroIntoTheHouse()
	{
		Find<csHeroButtonDragDrop>().ButtonActionInHouse();
		EngineHost.Run(0.1f);
	}

	// The local mails (csSolrofenMailController keeps them in the key store) as "item/desc/count".
	static List<string> Mails()
	{
		var _mails = new List<string>();
		// The mail store is a JSON object held under UserLocalMailReadState in the key store.
		var _json = new Valvivel.JSON.JSONObject(Key("UserLocalMailReadState"));
		// keys is null when the JSON holds no fields, and the list then stays empty.
		if (_json.keys != null)
		{
			foreach (string _k in _json.keys)
			{
				Dictionary<string, string> _m = _json.GetField(_k).ToDictionary();
				// Each mail becomes a string such as "Gold/C/5000", the form the asserts compare
				// against.
				_mails.Add(_m["item"] + "/" + _m["desc"] + "/" + _m["count"]);
			}
		}
		return _mails;
	}

	[Fact]
	public void J32_LoginSheetMailsTheFirstDayAndItsCloseShowsTheDailySalary()
	{
		TestEnv.Fresh();
		csMainGameController _main = House();

		// On the first house start the login count is 1, and the day's 5000 gold is mailed.
		Assert.Equal("Count_1", Key("AgoRewardCount"));
		Assert.Contains("Gold/C/5000", Mails());
		CloseLoginSheet();

		// Closing the sheet marks the daily salary as given and shows its panel.
		Assert.Equal("Y", Key("OneDayRewardState"));
		Assert.True(_main.mOneDayObj.activeSelf);
	}

	[Fact]
	public void J33_NewPlayerSheetMailsTodaysGiftOnce()
	{
		TestEnv.Fresh();
		// A new player at pickup 1: closing the login sheet brings up the new-player popup, raises
		// the count to 2 and marks today's gift as taken.
		Set("NewPlayerState", "Y");
		Set("NewPlayerGetCount", "Count_1");
		csMainGameController _main = House();
		CloseLoginSheet();

		Assert.NotNull(Find<csNewPlayerRewardController>());
		Assert.Equal("Count_2", Key("NewPlayerGetCount"));
		Assert.Equal("Y", Key("NewPlayerGetState"));
		// Single fails if Hero_47 is mailed twice, so the gift must arrive exactly once.
		Assert.Single(Mails(), m => m == "Hero/Hero_47/1");
	}

	[Fact]
	public void J34_DailySalaryPaysAYearOverThreeSixtyFiveAndTheMonthPassGivesGems()
	{
		TestEnv.Fresh();
		csMainGameController _main = House();
		// Worked: 3650000 / 365 = 10000 gold for the day, which is also the label's text.
		csCashItemInfoManager.GetInstance().SetItemCount("YearSalary", "3650000");
		// An active month pass with 14 days left pays 100 gems, and its count drops to 13.
		Set("GemMonthState", "Y");
		Set("GemMonthCount", "Count_14");
		Set("GemMonthBuyDate", "2026-12-01");
		_main.ShowOneDayReward();
		// The listener result "OneDayReward" pays the day without the login sheet.
		_main.Listener("ButtonActionListener", new Dictionary<string, string> { { "RESULT", "OneDayReward" } });
		EngineHost.Run(0.1f);

		Assert.Equal("10000", _main.mOnedaySalaryLabel.text);
		Assert.Equal("10000", Count("CurrentGold"));
		Assert.Equal("100", Count("CurrentGem"));
		Assert.Equal("Count_13", Key("GemMonthCount"));
		Assert.NotNull(Find<csGoodsGetPopup>());
	}

	[Fact]
	public void J35_OfflineRewardMailsItsGemsOnce()
	{
		TestEnv.Fresh();
		// An offline reward of 15: the popup's text gets 30 in place of [VALUE], and the mail
		// carries 15 gems.
		Set("QuitRewardState", "Y");
		Set("QuitRewardCount", "Count_15");
		csMainGameController _main = House();
		_main.Listener("ButtonActionListener", new Dictionary<string, string> { { "RESULT", "OneDayReward" } });
		EngineHost.Run(0.1f);

		Assert.Equal(LO.UILabelString("Text_1_601").Replace("[VALUE]", "30"), Find<csTimeRewardPopup>().mTimeLabel.text);
		// The state goes to N, so the reward cannot be paid a second time.
		Assert.Equal("N", Key("QuitRewardState"));
		Assert.Contains("Gem/1/15", Mails());
	}

	[Fact]
	public void J36_MailboxListsTheLocalAndTheServerMail()
	{
		TestEnv.Fresh();
		Set("QuitRewardState", "Y");
		Set("QuitRewardCount", "Count_5");
		csMainGameController _main = House();
		_main.Listener("ButtonActionListener", new Dictionary<string, string> { { "RESULT", "OneDayReward" } });
		EngineHost.Run(0.1f);
		_main.ButtonActionMailBox();
		EngineHost.Run(0.1f);

		// The mailbox lists the 5-gem mail and the 5000-gold mail together.
		List<Dictionary<string, string>> _box = Find<csSolrofenMailController>().mInfoContainer;
		Assert.Contains(_box, m => m["item"] == "Gem" && m["count"] == "5");
		Assert.Contains(_box, m => m["item"] == "Gold" && m["count"] == "5000");
	}

	[Fact]
	public void J37_NicknameIsCheckedThenTakenOnTheServer()
	{
		TestEnv.Fresh();
		// With the daily reward already taken, closing the login sheet leads to the nickname
		// popup.
		Set("OneDayRewardState", "Y");
		csMainGameController _main = House();
		CloseLoginSheet();
		csNickNameCreateController _nick = Find<csNickNameCreateController>();
		_nick.mNickNameLabel.text = "Tom";
		// The name is checked before it is created, and each step gets a run to reach the server.
		_nick.ButtonActionNickNameIdentify();
		EngineHost.Run(0.1f);
		_nick.ButtonActionNickNameCreate();
		EngineHost.Run(0.1f);

		Assert.Equal("Tom", Key("UserNickName"));
		Assert.Null(Find<csNickNameCreateController>());
	}

	[Fact]
	public void J38_RankRewardClosesTheLastSeason()
	{
		TestEnv.Fresh();
		Set("UserNickName", "Tom");
		// A finished season with a stored end time: the reward popup opens, RankEndState goes to
		// N, and the stored time moves into RankEndTime.
		Set("RankEndState", "Y");
		Set("TempRankEndTime", "2026-12-14 00:00:00");
		csMainGameController _main = House();
		_main.Listener("ButtonActionListener", new Dictionary<string, string> { { "RESULT", "OneDayReward" } });
		EngineHost.Run(0.1f);

		Assert.NotNull(Find<csRankRewardController>());
		Assert.Equal("N", Key("RankEndState"));
		Assert.Equal("2026-12-14 00:00:00", Key("RankEndTime"));
	}

	[Fact]
	public void J39_LeaderboardWithoutGooglePlayOnlyTriesToSignIn()
	{
		TestEnv.Fresh();
		House(false);
		Find<csHouseController>().ButtonactionLeaderBoard();
		Find<csHouseController>().ButtonActionAchievements();

		// Neither button signs the player in: the login flag stays false and no cloud key is set.
		Assert.False(GPGSMng.GetInstance().bLogin);
		Assert.Equal(string.Empty, csStringUtill.GetUniqueKeyCloud());
	}

	[Fact]
	public void J40_FacebookSignInIsCancelledAndGivesNoToken()
	{
		TestEnv.Fresh();
		csSolrofenFacebookManager.GetInstance().LoginFacebook();

		// The cancelled sign-in leaves no access token behind.
		Assert.Null(Facebook.Unity.AccessToken.CurrentAccessToken);
	}

	[Fact]
	public void J41_TwitterPopupFillsTheSalaryGrowth()
	{
		TestEnv.Fresh();
		Set("CURRENT_PLAYER_LANGUAGE", "en");
		Set("YearPer", "Per_25");
		Set("UserNickName", "-");
		// The popup is built by hand, and all four labels are assigned before the 0.1 s step in
		// which it fills them.
		GameObject _go = new GameObject("TwitterPopup");
		csTwitterPopup _popup = _go.AddComponent<csTwitterPopup>();
		_popup.mNameLabel = _go.AddComponent<UILabel>();
		_popup.mPerLabel = new GameObject("Per").AddComponent<UILabel>();
		_popup.mCurrentLabel = new GameObject("Current").AddComponent<UILabel>();
		_popup.mNextLabel = new GameObject("Next").AddComponent<UILabel>();
		EngineHost.Step(0.1f);

		// "Per_25" shows as 25%, and the name label keeps no [VALUE] placeholder.
		Assert.Equal("25%", _popup.mPerLabel.text);
		Assert.DoesNotContain("[VALUE]", _popup.mNameLabel.text);
	}

	[Fact]
	public void J42_KakaoButtonRewardIsPaidOnce()
	{
		TestEnv.Fresh();
		// The key is Y before the press; after the press and a reload it reads YY and 50 gems have
		// been paid.
		Set("KakaoButtonAction", "Y");
		csMainGameController _main = House();
		_main.ButtonActionKakao();
		// The house is reloaded, and the gem count still reads 50 afterwards.
		Load("SceneHouse");

		Assert.Equal("YY", Key("KakaoButtonAction"));
		Assert.Equal("50", Count("CurrentGem"));
	}

	// J43: the operator's event switches reach the game at the intro; in the house their popups follow one another.
	[Fact]
	public void J43_EventPopupsFromTheIntroFollowOneAnother()
	{
		TestEnv.Fresh();
		// The server carrying the two event switches runs only for the intro, and the using block
		// disposes it; a plain server is then started for the rest of the test.
		Returning();
		Set("HouseState", "Y");
		using (TestEnv.StartServer("EVENT_RIDDLEBOX=Y,EVENT_CHRISTMAS=Y"))
			Load("SceneIntro");
		TestEnv.StartServer();
		// A switch the server sent on reads Y, and one it did not send reads N.
		Assert.Equal("Y", Key("EVENT_RIDDLEBOX"));
		Assert.Equal("N", Key("EVENT_LUCKYBOX"));

		// Closing each popup opens the next; after both, the intro state is N and the hero event
		// popup is up.
		Find<csRiddleBoxPopup>().ButtonActionClose();
		EngineHost.Run(0.1f);
		Find<csCheckEventPopup>().ButtonActionClose();
		EngineHost.Run(0.1f);

		Assert.Equal("N", Key("IntroSceneState"));
		Assert.Null(Find<csRiddleBoxPopup>());
		Assert.Null(Find<csCheckEventPopup>());
		Assert.NotNull(Find<csHeroEventPopupController>());
	}

	[Fact]
	public void J44_ChristmasPackageWantsAFreeSlotBeforeThePurchase()
	{
		TestEnv.Fresh();
		Set("EVENT_XMAS2016_BUY", "Y");
		// With no free hero item slot, the purchase stops at the Text_1_122 message.
		Set("OpenHeroItemButtonSlotCount", "Count_0");
		csMainGameController _main = House();
		_main.ButtonActionEventPopup();
		EngineHost.Run(0.1f);
		Find<csChristmasEventPopupController>().ButtonActionBuy();
		EngineHost.Run(0.1f);

		Assert.Equal(LO.UILabelString("Text_1_122"), _main.mSysMessageController.mMessageLabel.text);
		// The message's "Off" clip hides it after its three seconds.
		EngineHost.Run(4f);
		Assert.False(_main.mSysMessageController.mMessageObj.activeSelf);
		// Closing the Christmas popup moves on to the hero event popup.
		Find<csChristmasEventPopupController>().ButtonActionClose();
		EngineHost.Run(0.1f);
		Assert.NotNull(Find<csHeroEventPopupController>());
	}

	[Fact]
	public void J45_ValentineItemCostsTenGemsAndCounts()
	{
		TestEnv.Fresh();
		Set("EVENT_VALENTINE", "Y");
		csMainGameController _main = House();
		// Worked: 15 - 10 = 5 gems left after one buy, and the count label reads 1/135.
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "15");
		_main.ButtonActionEventPopup();
		EngineHost.Run(0.1f);
		Find<csValentinePopupController>().ButtonActionBuyItem();
		EngineHost.Run(0.1f);
		Yes();

		Assert.Equal("Count_1", Key("ValentineCount"));
		Assert.Equal("5", Count("CurrentGem"));
		Assert.Equal("1/135", Find<csValentinePopupController>().mCountLabel.text);
	}

	[Fact]
	public void J46_GemsSpentDuringTheEventAreCountedOnTheServer()
	{
		TestEnv.Fresh();
		Set("EVENT_GEMUSE", "Y");
		csMainGameController _main = House();
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "1000");
		// 900 of the 1000 gems are spent while the event is on, and the run lets the spend be
		// counted before the popup opens.
		csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "900");
		EngineHost.Run(0.1f);
		_main.ButtonActionEventPopup();
		EngineHost.Run(0.1f);

		csGemUseEventController _popup = Find<csGemUseEventController>();
		// The popup reads 900 against 6000, and its first check mark is lit.
		Assert.Equal("900/6000", _popup.mCountLabel.text);
		Assert.Equal("Ui_check_On", _popup.mCheck_1.spriteName);
	}

	[Fact]
	public void J47_LuckyBoxEntryUsesOneOfThreeDailyTries()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		Returning();
		Load("SceneBattle");
		Find<csMainGameController>().ButtonActionEventLuckBox();
		EngineHost.Run(0.1f);
		csLuckyBoxPopup _popup = Find<csLuckyBoxPopup>();
		// The count label starts at 3/3 tries.
		Assert.Equal("3/3", _popup.mCountLabel.text);
		// Entering level 2 sets LuckyBoxLevel, sets the enter count to Count_2 and closes the
		// popup.
		_popup.Listener("EnterLuckyBox", new Dictionary<string, string> { { "RESULT", "2" } });
		EngineHost.Run(0.1f);

		Assert.Equal("Level_2", Key("LuckyBoxLevel"));
		Assert.Equal("Count_2", Key("LuckBoxEnterCount"));
		Assert.Null(Find<csLuckyBoxPopup>());
	}

	[Fact]
	public void J48_RiddleBoxPopupTellsTheFreeOpensLeft()
	{
		TestEnv.Fresh();
		Set("IntroSceneState", "Y");
		Set("EVENT_RIDDLEBOX", "Y");
		Set("RiddleBoxNoTimeCount", "Count_2");
		House();

		// [VALUE] is filled with the RiddleBoxNoTimeCount number, 2.
		Assert.Equal(LO.UILabelString("Text_1_696").Replace("[VALUE]", "2"), Find<csRiddleBoxPopup>().mCountLabel.text);
	}

	[Fact]
	public void J49_PackagePurchaseIsRefusedSoNoPackageArrives()
	{
		TestEnv.Fresh();
		Set("EVENT_XMAS2016_BUY", "Y");
		// Five free item slots, so the slot check cannot be what stops this purchase.
		Set("OpenHeroItemButtonSlotCount", "Count_5");
		csMainGameController _main = House();
		_main.ButtonActionEventPopup();
		EngineHost.Run(0.1f);
		Find<csChristmasEventPopupController>().ButtonActionBuy();
		EngineHost.Run(1f);

		// No package popup opens, and every stored mail is a "Gold/C/" mail.
		Assert.Null(Find<csPackageBoxPopup>());
		Assert.DoesNotContain(Mails(), m => !m.StartsWith("Gold/C/"));
	}

	[Fact]
	public void J50_QuartzMineBuyCostsTenGemsAndAddsACrystal()
	{
		TestEnv.Fresh();
		Set("IntroSceneState", "Y");
		Set("EVENT_QUARTZ_EndTime", "2026-12-31");
		csMainGameController _main = House();
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "10");
		csQuartzmineController _mine = Find<csQuartzmineController>();
		// The count starts at 0/60; one buy that spends all 10 gems makes it 1/60.
		Assert.Equal("0/60", _mine.mCountLabel.text);
		_mine.ButtonActionQuartzmineBuy();
		EngineHost.Run(0.1f);
		Yes();

		Assert.Equal("0", Count("CurrentGem"));
		Assert.Equal("1/60", _mine.mCountLabel.text);
	}

	[Fact]
	public void J58_HeroSentHomeRestsInTheHouseAfterAReload()
	{
		TestEnv.Fresh();
		House();
		// The roster size is taken before the move, so it can be compared after the reload.
		int _roster = csPlayerInfoManager.GetInstance().GetHeroCount();
		FirstHeroIntoTheHouse();
		// The house is reloaded, so the checks below read the stored state, not just what the
		// screen showed.
		Load("SceneHouse");

		Assert.Equal(_roster - 1, csPlayerInfoManager.GetInstance().GetHeroCount());
		Assert.Equal("Count_1", Key("HouseHeroCount"));
		csHouseHeroController _resting = Find<csHouseHeroController>();
		Assert.Equal(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(0, "Class"), _resting.mClass);
		Assert.Single(Find<csHouseController>().mHouseHeroList);
	}

	[Fact]
	public void J59_RestingHeroWorksAJobAndItsPayIsCollected()
	{
		TestEnv.Fresh();
		House();
		FirstHeroIntoTheHouse();
		// Going into the house starts job 1: its state key reads Y, and the hero's ArbeitIndex is
		// 1.
		Assert.Equal("Y", Key("Arbeit_State_1"));
		Assert.Equal("1", csPlayerInfoManager.GetInstance().GetHouseHeroInfo(0, "ArbeitIndex"));
		int _jobCount = int.Parse(Count("Arbeit_Count_1"));
		// the job (Arbeit Item_Type_1: 300 s for 500 gold) was started six minutes ago
		int _now = csTimerCheckedUtill.GetInstance().GetTime();
		// The job start is set back 360 s, so the job has run longer than its 300 s by the time
		// the house reloads.
		csPlayerInfoManager.GetInstance().SetHouseHeroInfo(0, "ArbeitServerStartTime", (_now - 360).ToString());
		Load("SceneHouse");
		Find<csArbeitGetButton>().ButtonActionGet();
		EngineHost.Run(0.1f);

		Assert.Equal("500", Count("CurrentGold"));
		// Collecting the pay uses up one job from the Arbeit_Count_1 stock.
		Assert.Equal((_jobCount - 1).ToString(), Count("Arbeit_Count_1"));
	}

	[Fact]
	public void J60_VillageBuysRoomForAThirdHeroWithGems()
	{
		TestEnv.Fresh();
		csMainGameController _main = House();
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "10");
		_main.ButtonActionShowArbeit();
		EngineHost.Run(0.1f);
		csVillageController _village = Find<csVillageController>();
		// The first row shows its job name and 300 s as "05:00".
		Assert.Equal("Sweep the square", _village.mVillageList[0].mNameLabel.text);
		Assert.Equal("05:00", _village.mVillageList[0].mTimeLabel.text);
		// One place is bought for all 10 gems: the maximum goes to 3 heroes, gems go to 0, and the
		// next place is priced at 20.
		_village.ButtonActionHouseCountPlus();

		Assert.Equal("Count_3", Key("HouseMaxHeroCount"));
		Assert.Equal("0", Count("CurrentGem"));
		Assert.Equal("20", _village.mCountPriceLabel.text);
	}

	// A player whose one open hero slot is taken.
	static void FullTeam()
	{
		Set("OpenHeroButtonSlotCount", "Count_1");
		Set("OpenHeroButtonSlot_1", "N");
	}

	// Row _row of the hero shop bought (its button).
	static void BuyHero(csMainGameController _main, int _row)
	{
		// The shop is opened again on each call, and a 0.1 s run lets it appear.
		_main.ShowHeroBuyPopup();
		EngineHost.Run(0.1f);
		// Last takes the newest shop controller, because a test may open the shop more than once.
		Last<csHeroBuyController>().mListButton[_row].ButtonAction();
	}

	[Fact]
	public void J61_HeroBoughtWithAFullTeamIsStoredAndSentOnAnHourLongDispatch()
	{
		TestEnv.Fresh();
		FullTeam();
		csMainGameController _main = House();
		// 5000 gold pays for the row-1 hero, and a salary of 999999 sits below the dispatch tier.
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGold", "5000");
		csCashItemInfoManager.GetInstance().SetItemCount("YearSalary", "999999");
		BuyHero(_main, 1);
		_main.ButtonActionHousePopup();
		EngineHost.Run(0.1f);
		csHeroHousePopupController _storage = Find<csHeroHousePopupController>();
		// below the first salary tier no one is sent
		_storage.mList[0].ButtonActionDispatch();
		Assert.False(_storage.mDispatchObj.activeSelf);
		Assert.Equal(LO.UILabelString("Text_1_432"), _main.mSysMessageController.mMessageLabel.text);
		// 1000000 reaches the tier, so the row's dispatch can go on, and the first dispatch button
		// sends the hero.
		csCashItemInfoManager.GetInstance().SetItemCount("YearSalary", "1000000");
		_storage.mList[0].ButtonActionDispatch();
		_storage.ButtonActionDispatch_1();

		Dictionary<string, string> _stored = csPlayerInfoManager.GetInstance().GetHousePopupInfo(0);
		Assert.Equal("Hero_02", _stored["Key"]);
		Assert.Equal("Y", _stored["DispatchState"]);
		// The stored end time is 3600 for the hour-long dispatch, and the dispatch count key reads
		// Count_1.
		Assert.Equal("3600", _stored["DispatchEndTime"]);
		Assert.Equal("Count_1", Key("DispatchCount"));
	}

	// Past a full team the shop and hero mails store a new hero while a place is free (a mail of four heroes only when
	// all four fit); with storage full the hero is refused, the mail kept and nothing paid.
	[Fact]
	public void HeroesPastAFullTeamAreStoredWhileStorageHasRoom()
	{
		TestEnv.Fresh();
		FullTeam();
		csMainGameController _main = House(false);
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGold", "10000");
		// These keys fix the random hero mail's outcome, so the result can be checked.
		Set("RandomHeroAddHero", "Hero_0");
		for (int i = 0; i < 4; i++)
			Set("RandomHeroGetKey_" + i, (60 + i).ToString());
		csSolrofenMailController.AddLocalMail("Gift", "Gift", "Hero", "Hero_47", "1");
		// This shop package carries the four heroes that the comment above refers to.
		csSolrofenMailController.AddLocalMail("Shop", "Shop", "salarywarrior_package_rank_ss6", "C", "1");
		csSolrofenMailController.AddLocalMail("Gift", "Gift", "RandomHero", "Hero_70", "1");
		_main.ButtonActionMailBox();
		csMailBoxController _box = Find<csMailBoxController>();

		// Newest first: the random hero, the four (two places left), the named hero; then two bought.
		_box.mMailLabel[0].GetComponent<csDefaultButtonListener>().ButtonAction();
		_box.mMailLabel[0].GetComponent<csDefaultButtonListener>().ButtonAction();
		_box.mMailLabel[1].GetComponent<csDefaultButtonListener>().ButtonAction();
		BuyHero(_main, 1);
		BuyHero(_main, 2);

		// Storage holds three places, filled in mail order with Hero_70 and Hero_47 and then the
		// first purchase. The four-hero mail and the second purchase find no room.
		Assert.Equal(new[] { "Hero_70", "Hero_47", "Hero_02" }, Enumerable.Range(0, 3).Select(i => csPlayerInfoManager.GetInstance().GetHousePopupInfo(i, "Key")));
		Assert.Equal(3, csPlayerInfoManager.GetInstance().GetHousePopupCount());
		Assert.Equal(1, csPlayerInfoManager.GetInstance().GetHeroCount());
		// Only one purchase was paid: 10000 - 5000 = 5000 gold left.
		Assert.Equal("5000", Count("CurrentGold"));
		Assert.Equal("salarywarrior_package_rank_ss6", _box.mMailController.mInfoContainer.Single(m => m["STATE"] != "GETITEM")["item"]);
	}

	// A row shows only what its state holds; the top bar follows a bought place and the team list a hero moved back.
	[Fact]
	public void StoragePanelRowsShowTheirStateAndTheTopBarAndTeamFollow()
	{
		TestEnv.Fresh();
		csMainGameController _main = House();
		// Two stored heroes and 100 gems to buy another storage place.
		csPlayerInfoManager.GetInstance().AddHousePopupHero("Hero_02");
		csPlayerInfoManager.GetInstance().AddHousePopupHero("Hero_03");
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "100");
		csCashItemInfoManager.GetInstance().SetItemCount("YearSalary", "1000000");
		_main.ButtonActionHousePopup();
		EngineHost.Run(0.1f);
		csHeroHousePopupController _storage = Find<csHeroHousePopupController>();

		// Buying the place at index 3 costs 20 gems, taking 100 to 80 on the top bar, and its
		// price label hides.
		_storage.mList[3].ButtonActionSlotOpen();
		Yes();
		Assert.False(_storage.mList[3].mPriceLabel.gameObject.activeInHierarchy);
		Assert.Equal("80", _main.mGemLabel.text);

		// Dispatched, then recalled to the team: the emptied place shows no hero, the one moved up no time.
		_storage.mList[0].ButtonActionDispatch();
		_storage.ButtonActionDispatch_1();
		_storage.mList[0].ButtonActionMoveToSlot();
		Yes();
		// The recalled hero fills the team's second button, since Hero_01 holds the first.
		Assert.Equal("Hero_02", _main.mHeroButtonController.mListButton[1].mKey);
		Assert.False(_storage.mList[1].mLevelLabel.gameObject.activeInHierarchy);
		Assert.False(_storage.mList[0].mDispatchTimeLabel.gameObject.activeInHierarchy);

		// Closing the dispatch result hides its result label.
		_storage.DispatchResultPopup("C_1");
		_storage.ButtonActionResultClose();
		Assert.False(_storage.mResultLabel.gameObject.activeInHierarchy);
	}

	[Fact]
	public void J62_DrinkBuffRunsOutAndResets()
	{
		TestEnv.Fresh();
		Set("DrinkItemState", "Y");
		// The drink buff has 3 s left.
		Set("CURRETN_DRINK_TIME", "Time_3");
		csSoulTimerController _drink = csSoulTimerController.GetInstance();
		// 1.5 s later, 2 s are left.
		EngineHost.Run(1.5f);
		Assert.Equal(2, _drink.GetTime());
		EngineHost.Run(2f);

		Assert.Equal("N", Key("DrinkItemState"));
		Assert.Equal(0, _drink.GetTime());
		// When the buff runs out, its state goes to N and the stored time resets to Time_7200.
		Assert.Equal("Time_7200", Key("CURRETN_DRINK_TIME"));
	}

	[Fact]
	public void J63_HousePlaysItsMusicWithSoundOnAndOpensTheOptions()
	{
		TestEnv.Fresh();
		// The music is stopped first, so the house itself must start its track.
		csBGMManager.CompusionStopBGM();
		csMainGameController _main = House();
		Assert.Equal("Y", Key("BGM_AudioOption"));
		Assert.True(AudioController.IsPlaying("BGM_Scott_Holmes_03_Mother_Nature"));
		_main.ButtonActionShowOptionPopup();
		EngineHost.Run(0.1f);
		// The options panel is looked up by name prefix among all engine objects.
		Assert.NotNull(EngineHost.AllObjects().FirstOrDefault(go => go.name.StartsWith("OptionPanel")));
	}
}
