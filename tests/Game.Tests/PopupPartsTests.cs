/*
 * Each test starts from TestEnv.Fresh and loads a battle through this class's own Battle, which is
 * used in place of TestEnv's. It then writes hero, item and currency values straight into the
 * player, cash and game-info managers and drives a popup through its button methods or Listener
 * calls. Finally it reads the stored values back through Count, GetString and GetItemInfo. Counts
 * such as gold and dark gems are checked as exact strings, so each expected number is the seeded
 * amount minus the price.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestEnv;

// Popups and shop parts: revive/heal, item break and enhance, hero shop and storage, in-app delivery, Tapjoy points.
public class PopupPartsTests
{
	// A battle of a new player (the tutorial not marked done).
	static csMainGameController Battle()
	{
		Load("SceneBattle");
		return FindAny<csMainGameController>();
	}

	[Fact]
	public void HealWithGoldTakesThePriceAndRestoresTheHero()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		csPlayerInfoManager.GetInstance().SetHeroInfo(0, "BattleState", "Refresh", false);
		csPlayerSecure.GetInstance().SetString("CurrentHp_Hero_01", "Hp_10");
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGold", "1500");
		// RefreshList rebuilds the bottom buttons, so button 0 picks up the Refresh state and 10
		// HP that were just written.
		_main.mHeroButtonController.RefreshList(false);

		_main.mHeroButtonController.mListButton[0].ButtonActionHeal();
		FindAny<csRespawnPopup>().ButtonActionYes();

		// The gold was seeded at 1500, so 500 left means the heal cost 1000.
		Assert.Equal("500", Count("CurrentGold"));
		Assert.Equal("Ready", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "BattleState"));
		// The hero is back to 127 HP from the 10 it was given.
		Assert.Equal("Hp_127", csPlayerSecure.GetInstance().GetString("CurrentHp_Hero_01"));
	}

	[Fact]
	public void ReviveWithoutEnoughGemsChangesNothing()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		csPlayerInfoManager.GetInstance().SetHeroInfo(0, "BattleState", "Die", false);
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "0");
		_main.mHeroButtonController.RefreshList(false);

		_main.mHeroButtonController.mListButton[0].ButtonActionRespawn();
		FindAny<csRespawnPopup>().ButtonActionYes();
		// The step lets any delayed handling run before the test checks that the gems, the state
		// and the open popup are all unchanged.
		EngineHost.Step(0.1f);

		Assert.Equal("0", Count("CurrentGem"));
		Assert.Equal("Die", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "BattleState"));
		Assert.Contains(EngineHost.AllObjects(), go => go.GetComponent<csRespawnPopup>() != null);
	}

	[Fact]
	public void AdReviveRevivesTheSlotItNamed()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		csPlayerInfoManager.GetInstance().SetHeroInfo(0, "BattleState", "Die", false);
		_main.mHeroButtonController.RefreshList(false);

		_main.mHeroButtonController.mListButton[0].ButtonActionRespawn();
		FindAny<csRespawnPopup>().ButtonActionUnityAdd();
		// UnityAddEnd stands for the ad finishing, and the revive goes to the slot stored as
		// Index_0.
		_main.UnityAddEnd();

		Assert.Equal("Index_0", csPlayerSecure.GetInstance().GetString("UnityAddRespawnIndex"));
		Assert.Equal("Ready", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "BattleState"));
	}

	[Fact]
	public void BreakingAnItemRemovesItAndPaysDarkGems()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		// A level-2 item is added as item 0, which RESULT 0 then picks in the break list.
		csGameInfoController.GetInstance().AddItemInfo("Item", new Dictionary<string, string> { { "Key", "Item_Type_03" }, { "Level", "2" } }, false);
		csChestOpenController _chest = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel").GetComponent<csChestOpenController>();
		_chest.mMainController = _main;

		_chest.ButtonActionBreak();
		csItemBreakController _break = FindAny<csItemBreakController>();
		_break.Listener("ButtonActionListener", new Dictionary<string, string> { { "RESULT", "0" } });
		_break.Listener("ItemBreakYes");

		// Class S pays 10 dark gems a level.
		Assert.Equal("0", csGameInfoController.GetInstance().GetItemCount("Item"));
		// 2 levels at 10 dark gems each gives 20.
		Assert.Equal("20", Count("CurrentDarkGem"));
	}

	[Fact]
	public void EnhanceSpendsDarkGemsAndStopsAtMaxLevel()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		csGameInfoController.GetInstance().AddItemInfo("Item", new Dictionary<string, string> { { "Key", "Item_Type_02" }, { "Level", "1" } }, false);
		// Item 1 is already at level 10, the level the enhance refuses to go past.
		csGameInfoController.GetInstance().AddItemInfo("Item", new Dictionary<string, string> { { "Key", "Item_Type_02" }, { "Level", "10" } }, false);
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentDarkGem", "100");
		csItemInfoController _info = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemInfo_Panel").GetComponent<csItemInfoController>();
		_info.mMainController = _main;

		// Level 1 always succeeds, for 10 dark gems.
		_info.ShowItemInfo(0, false, false);
		_info.ButtonActionEnhance();
		// The 2.1 s run lets the enhance finish before its panel is closed and the second item is
		// shown.
		EngineHost.Run(2.1f);
		FindAny<csEnhanceController>().ButtonActionClose();
		_info.ShowItemInfo(1, false, false);
		_info.ButtonActionEnhance();

		Assert.Equal("2", csGameInfoController.GetInstance().GetItemInfo("Item", 0)["Level"]);
		Assert.Equal("10", csGameInfoController.GetInstance().GetItemInfo("Item", 1)["Level"]);
		// 100 minus 10 for the single enhance that went through leaves 90, so the refused enhance
		// on the level-10 item cost nothing.
		Assert.Equal("90", Count("CurrentDarkGem"));
	}

	[Fact]
	public void PackagePurchaseIsNotDeliveredWithoutPayment()
	{
		TestEnv.Fresh();
		Battle();

		// A purchase started with no payment behind it; the 1 s run gives any reply time to
		// arrive.
		csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_legend");
		EngineHost.Run(1f);

		Assert.NotEqual("Y", csPlayerSecure.GetInstance().GetString("EventSlot_5"));
		Assert.Equal(string.Empty, csPlayerSecure.GetInstance().GetString("UserLocalMailReadState"));
	}

	[Fact]
	public void VerifiedPackageArrivesAsMailAndIsMarkedBought()
	{
		TestEnv.Fresh();
		Battle();

		// Listener with the product id is the delivery step. It sets EventSlot_5 and puts a mail
		// naming Legend into the local mail state.
		FindAny<csInAppItemController>().Listener("salarywarrior_package_legend");

		Assert.Equal("Y", csPlayerSecure.GetInstance().GetString("EventSlot_5"));
		Assert.Contains("\"Legend\"", csPlayerSecure.GetInstance().GetString("UserLocalMailReadState"));
	}

	[Fact]
	public void TapjoyPointsBecomeGemsOnceAndALostSpendIsDropped()
	{
		TestEnv.Fresh();
		csSolrofenInAppManager _iap = csSolrofenInAppManager.GetInstance();
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "0");

		_iap.HandleGetCurrencyBalanceResponse("gem", 30);
		// A repeated balance answer and a repeated spend answer must not credit twice: 30 gems,
		// not 60.
		_iap.HandleGetCurrencyBalanceResponse("gem", 30);
		_iap.OnSpendCurrencyResponse("gem", 0);
		_iap.OnSpendCurrencyResponse("gem", 0);
		Assert.Equal("30", Count("CurrentGem"));

		// A spend whose answer never comes is given up after three more balance answers.
		_iap.HandleGetCurrencyBalanceResponse("gem", 5);
		for (int i = 0; i < 3; i++)
			_iap.HandleGetCurrencyBalanceResponse("gem", 5);
		Assert.False(csInAppItemManager.GetInstance().IsWaitForTapjoy());
	}

	[Fact]
	public void BuyingAHeroTakesItsPriceAndAddsItOnlyWhenPaid()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		// 6000 gold covers Hero_02's 5000 price once, leaving the 1000 checked below.
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGold", "6000");
		_main.ShowHeroBuyPopup();
		EngineHost.Step(0.1f);
		csHeroBuyController _shop = FindAny<csHeroBuyController>();

		// The list is in key order: Hero_01 is row 0, Hero_02 (Gold 5000) row 1.
		_shop.Listener("ButtonActionListener", new Dictionary<string, string> { { "RESULT", "1" } });
		// The same row is sent twice, yet only one hero is added and only one price is taken.
		_shop.Listener("ButtonActionListener", new Dictionary<string, string> { { "RESULT", "1" } });

		Assert.Equal(2, csPlayerInfoManager.GetInstance().GetHeroCount());
		Assert.Equal("Hero_02", csPlayerInfoManager.GetInstance().GetHeroInfo(1, "Key"));
		// The bought hero starts with a HeroCount of 0.
		Assert.Equal("0", csPlayerInfoManager.GetInstance().GetHeroInfo(1, "HeroCount"));
		Assert.Equal("1000", Count("CurrentGold"));
	}

	[Fact]
	public void DispatchRunsForTheChosenHoursAndPaysHonorByClass()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		// A class C hero at level 3 is added as house row 0. Its pay below depends on that class.
		csPlayerInfoManager.GetInstance().AddHousePopupInfoDic(new Dictionary<string, string> {
			{ "Key", "Hero_02" }, { "Level", "3" }, { "HeroUpGradeCount", "0" }, { "HeroCount", "0" }, { "DieTimeAddCount", "0" }, { "Class", "C" } });
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentHonor", "0");
		csCashItemInfoManager.GetInstance().SetItemCount("YearSalary", "1000000");
		_main.ButtonActionHousePopup();
		EngineHost.Step(0.1f);
		csHeroHousePopupController _house = FindAny<csHeroHousePopupController>();

		_house.mList[0].ButtonActionDispatch();
		// Dispatch_4 sets a 4-hour dispatch: 4 × 3600 = 14400 s.
		_house.ButtonActionDispatch_4();
		Assert.Equal("14400", csPlayerInfoManager.GetInstance().GetHousePopupInfo(0, "DispatchEndTime"));
		Assert.Equal("Count_1", csPlayerSecure.GetInstance().GetString("DispatchCount"));

		// The End state is written directly instead of waiting out the 14400 s.
		csPlayerInfoManager.GetInstance().SetHousePopupInfo(0, "DispatchState", "End");
		_house.RefreshList();
		// A second tap on the same row collects the finished dispatch.
		_house.mList[0].ButtonActionDispatch();

		// 40 honor is paid, the state goes back to N and the dispatch count drops back to 0.
		Assert.Equal("40", Count("CurrentHonor"));
		Assert.Equal("N", csPlayerInfoManager.GetInstance().GetHousePopupInfo(0, "DispatchState"));
		Assert.Equal("Count_0", csPlayerSecure.GetInstance().GetString("DispatchCount"));
	}

	[Fact]
	public void RankPopupShowsTheServerBoardBestFirst()
	{
		TestEnv.Fresh();
		string _server = TestEnv.StartServer();
		csMainGameController _main = Battle();
		// Two results on the D board, floors 5 and 9, are posted to the test server in that order.
		foreach (string[] _result in new[] { new[] { "rank-a", "5" }, new[] { "rank-b", "9" } })
		{
			WWWForm _form = new WWWForm();
			_form.AddField("userId", _result[0]);
			_form.AddField("rankGb", "D");
			_form.AddField("rankFloor", _result[1]);
			_form.AddField("rankTime", "1");
			new WWW(_server + "/rank/userResult", _form);
		}

		csRankPopupController _rank = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel").GetComponent<csRankPopupController>();
		_rank.mMainController = _main;
		_rank.ShowRankPopup("D");
		EngineHost.Step(0.1f);

		// Labels read rank, then floor, so floor 9 comes first even though it was posted second.
		Assert.Equal("1  -  9", _rank.mListLabel[0].text);
		Assert.Equal("2  -  5", _rank.mListLabel[1].text);
	}

	[Fact]
	public void ChestSlotStartsOnTapAndAFinishedAdMakesItFree()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		// A Ready box with a 60 s EndTime becomes item slot 0 once RefreshList runs.
		csGameInfoController.GetInstance().AddItemInfo("Box", new Dictionary<string, string> {
			{ "Key", "Box_1_1" }, { "Top", "box_D_2" }, { "Bottom", "box_D_1" }, { "StartServerTime", "0" }, { "OpenIngTime", "0" },
			{ "OpenBoxPushIndex", "100" }, { "EndTime", "60" }, { "OpenState", "Ready" }, { "Name", "1-1" }, { "Class", "C" } }, false);
		_main.mItemButtonController.RefreshList();
		csHeroItemButton _slot = _main.mItemButtonController.mListButton[0];

		// The first tap on a Ready box starts opening it and sets its state to Ing.
		_slot.ButtonActionShow();
		Assert.Equal("Ing", csGameInfoController.GetInstance().GetItemInfo("Box", 0)["OpenState"]);

		_slot.UnityAddEnd();
		_slot.ButtonActionShow();

		// After the ad, the second tap shows the box info with a gem price of 0.
		Assert.Equal("0", FindAny<csBoxInfoController>().mPriceGemLabel.text);
	}

	[Fact]
	public void ItemDevelopPagesReadTheirOwnTables()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		// Map_5_25_State is set to Y and 1000 gems are seeded before the item develop page is
		// opened.
		csPlayerSecure.GetInstance().SetString("Map_5_25_State", "Y");
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "1000");
		_main.ButtonActionShowItemDevelop();
		EngineHost.Step(0.1f);

		// AllObjects is not filtered by active state here, so the rows of the second page are
		// already in this list before it is shown.
		List<csItemDevlopList> _rows = EngineHost.AllObjects().Select(go => go.GetComponent<csItemDevlopList>()).Where(c => c != null).ToList();
		// The first page builds 11 rows from the GameItem table.
		Assert.Equal(11, _rows.Count(r => r.mXmlKey == "GameItem"));
		FindAny<csItemDevelopController>().ButtonActionUpgrade_2();
		EngineHost.Step(0.1f);
		// A buy on a row of the GameItem_2 table raises Item_2_01_Level, not a first-page level.
		_rows.First(r => r.mXmlKey == "GameItem_2").ButtonActionBuy_1();

		Assert.Equal("1", Count("Item_2_01_Level"));
	}

	[Fact]
	public void HeroBookShowsStatsAtTheHeroLevelOrAtMax()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();

		_main.mHeroButtonController.mListButton[0].ButtonActionShowInfo();
		csHeroInfoBookController _book = FindAny<csHeroInfoBookController>();
		// At the hero's own level the attack shows its base of 13.
		Assert.Equal("13", _book.mAttLabel.text);

		// Hero_01: Att 13, MaxLevel 10, so 13 + ceil(13 * 0.9).
		_book.ShowMaxHeroBookInfo("Hero_01", string.Empty);
		// ceil(13 × 0.9) = ceil(11.7) = 12, and 13 + 12 = 25.
		Assert.Equal("25", _book.mAttLabel.text);
		Assert.Equal("Lv. 10/10", _book.mLevelLabel.text);
	}
}
