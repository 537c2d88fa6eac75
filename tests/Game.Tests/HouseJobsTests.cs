using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestEnv;

// Jobs J12-J31 (hero management, chests and items, quests, shop) played as a player would, from the house.
public class HouseJobsTests
{
	// A new player (signed in to Google Play unless told otherwise) from the intro through the opening story into the first battle.
	void ToBattle(bool _signedIn = true)
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		if (!_signedIn)
			SignIn("none");
		StartPlayer();
		Run("call csLanguagePopupController ButtonActionEn", "call csLanguagePopupController ButtonActionOk", "wait 1",
			"wait 40");
	}

	// ... the tutorial played through (its chest, the hero shop, the town button that ends it), then home to the house.
	void ToHouse(bool _signedIn = true)
	{
		ToBattle(_signedIn);
		Run(TutorialFight);
		Run(TutorialShop);
		Assert.Equal("Y", Key("TutorialSate"));
		Run("call csMapButtonController ButtonActionHome", "wait 1");
		Assert.NotNull(Find<csHouseController>());
	}

	// ... and through the house door back into a battle, past the tutorial.
	void ToLaterBattle()
	{
		ToHouse();
		Run("call csMainGameController ButtonActionMainMove", "wait 2");
	}

	// The Yes button of the newest confirm popup.
	static void Yes()
	{
		Last<csSlotBuyPopup>().mYesButton.ButtonAction();
	}

	static int Count(string _key)
	{
		return int.Parse(TestEnv.Count(_key));
	}

	// J12: in battle level a hero up for gold and buy a fifth hero slot; at home move the hero into the house.
	[Fact]
	public void J12_LevelUpOpenSlotAndMoveHeroIntoHouse()
	{
		ToLaterBattle();
		int gold = Count("CurrentGold");
		List<csHeroButtonDragDrop> buttons = Find<csHeroButtonController>().mListButton;
		int price = int.Parse(buttons[0].mInfoLevelUpLabel.text);
		buttons[0].ButtonActionHeroLevelUp();
		Assert.Equal("2", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "Level"));
		Assert.Equal(gold - price, Count("CurrentGold"));
		buttons[4].ButtonActionSlotOpen();
		Yes();
		Assert.Equal("Count_5", Key("OpenHeroButtonSlotCount"));
		Assert.Equal(gold - price - 500, Count("CurrentGold"));
		Run("call csBottomTapController ButtonActionTapMap", "call csMapButtonController ButtonActionHome", "wait 1");
		buttons = Find<csHeroButtonController>().mListButton;
		buttons[0].ButtonActionInHouse();
		Run("wait 1");
		Assert.Equal("Count_1", Key("HouseHeroCount"));
		Assert.Equal(1, csPlayerInfoManager.GetInstance().GetHouseHeroCount());
		Assert.Single(csPlayerInfoManager.GetInstance().GetHeroInfo());
	}

	// J13: buy the third hero of the hero shop for its price (the tutorial bought the second), then open its info book.
	[Fact]
	public void J13_BuyHeroAndShowItsInfo()
	{
		ToHouse();
		int gold = Count("CurrentGold"), honor = Count("CurrentHonor");
		Find<csHeroButtonController>().mListButton[2].ButtonActionHeroBuy();
		Run("wait 0.1");
		Last<csHeroBuyController>().mListButton[2].ButtonAction();
		Assert.Equal(3, csPlayerInfoManager.GetInstance().GetHeroInfo().Count);
		Assert.True(Count("CurrentGold") < gold || Count("CurrentHonor") < honor);
		Find<csHeroButtonController>().mListButton[2].ButtonActionShowInfo();
		string name = csPlayerInfoManager.GetInstance().GetXmlData("Hero", csPlayerInfoManager.GetInstance().GetHeroInfo(2, "Key"))["Name_en"];
		Assert.Equal(name, Last<csHeroInfoBookController>().mNameLabel.text);
	}

	// A class _class chest dropped on the battle field (as the wave spawner drops it) and tapped.
	static void DropAndTapChest(string _class)
	{
		GameObject chest = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestButton", string.Empty);
		csChestButtonSetting setting = chest.GetComponent<csChestButtonSetting>();
		setting.mMainController = Find<csMainGameController>();
		setting.SettingImage(_class, 1, "1-1");
		EngineHost.Step(0.1f);
		setting.ButtonActionBoxGet();
	}

	// A class C chest dropped, kept, timed out (60 s), opened from its info popup and all its rewards taken.
	void OpenChest()
	{
		DropAndTapChest("C");
		Run("call csBottomTapController ButtonActionTapItem", "wait 0.1");
		Find<csItemButtonController>().GetComponentsInChildren<csHeroItemButton>()[0].ButtonActionShow();
		Run("wait 61");
		Find<csItemButtonController>().GetComponentsInChildren<csHeroItemButton>()[0].ButtonActionShow();
		Run("call csBoxInfoController ButtonActionGemOpen", "call csChestOpenController ButtonActionBoxOpen",
			"wait 1.1");
		for (int i = 0; i < 6; i++)
			Run("call csChestOpenController ButtonActionNextItem");
		Run("call csChestOpenController ButtonActionYes", "wait 0.1");
	}

	// J14: a dropped chest tapped in battle lands in the item list; tapped there it starts its timer.
	[Fact]
	public void J14_DroppedChestGoesToTheItemListAndStartsOpening()
	{
		ToLaterBattle();
		DropAndTapChest("C");
		Assert.Equal("1", csGameInfoController.GetInstance().GetItemCount("Box"));
		Run("wait 1");
		Assert.Null(Find<csChestButtonSetting>());
		Run("call csBottomTapController ButtonActionTapItem", "wait 0.1");
		Find<csItemButtonController>().GetComponentsInChildren<csHeroItemButton>()[0].ButtonActionShow();
		Assert.Equal("Ing", csGameInfoController.GetInstance().GetItemInfo("Box", 0)["OpenState"]);
	}

	// J15: a chest whose timer ran out opens from its info popup, pays its rolls and leaves the item list.
	[Fact]
	public void J15_OpenChestAndTakeItsRewards()
	{
		ToLaterBattle();
		int gold = Count("CurrentGold");
		OpenChest();
		Assert.Equal("0", csGameInfoController.GetInstance().GetItemCount("Box"));
		Assert.True(Count("CurrentGold") > gold);
		Assert.Null(Find<csChestOpenController>());
	}

	// J16: an owned item's info popup enhances it for 10 dark gems (level 1 always succeeds).
	[Fact]
	public void J16_EnhanceAnItemFromItsInfoPopup()
	{
		ToHouse();
		csGameInfoController.GetInstance().AddItemInfo("Item", new Dictionary<string, string> { { "Key", "Item_Type_01" }, { "Level", "1" } });
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentDarkGem", "10");
		Run("call csBottomTapController ButtonActionTapItem", "wait 0.1");
		Find<csItemButtonController>().GetComponentsInChildren<csHeroItemButton>()[0].ButtonActionShow();
		Assert.Equal("Bronze Sword", Find<csItemInfoController>().mNameLabel.text);
		Run("call csItemInfoController ButtonActionEnhance", "wait 2.1",
			"call csEnhanceController ButtonActionClose", "wait 0.1");
		Assert.Equal("2", csGameInfoController.GetInstance().GetItemInfo("Item", 0)["Level"]);
		Assert.Equal("0", TestEnv.Count("CurrentDarkGem"));
		Assert.Equal("Lv.2/10", Find<csItemInfoController>().mLevelLabel.text);
	}

	// J17: once stage 1-1 is cleared the item develop popup sells the first upgrade's next level at its shown price.
	[Fact]
	public void J17_BuyAnItemDevelopLevel()
	{
		ToHouse();
		csPlayerSecure.GetInstance().SetString("Map_1_1_State", "Y");
		int gold = Count("CurrentGold");
		Run("call csMainGameController ButtonActionShowItemDevelop", "wait 0.1");
		csItemDevlopList row = Find<csItemDevlopList>();
		int price = int.Parse(row.mItemPrice[0].text);
		row.ButtonActionBuy_1();
		Assert.Equal(gold - price, Count("CurrentGold"));
		Assert.Equal("1", TestEnv.Count("Item_01_Level"));
	}

	// J18: the auto popup turns the hero speed-up on for 1200 s (no ad is ready, so it is given) and refuses the
	// auto chest until its upgrade is bought.
	[Fact]
	public void J18_AutoPopupSpeedUpOnAutoBoxRefused()
	{
		ToLaterBattle();
		Run("call csMainGameController ButtonActionShowAutoPopup", "wait 0.1", "call csAutoPopupController ButtonAction_2_On");
		Yes();
		Assert.Equal("Y", Key("HeroSpeedUpState"));
		Run("wait 3.5");
		Assert.Equal("Time_3", Key("HeroSpeedUpIngTime"));
		Run("call csAutoPopupController ButtonAction_4_On");
		Assert.NotEqual("Y", Key("GetBoxAutoState"));
	}

	// J19: no ad is ever ready here, so asking for the honor ad shows none and grants nothing.
	[Fact]
	public void J19_HonorAdIsNotShownAndGivesNothing()
	{
		ToLaterBattle();
		int honor = Count("CurrentHonor");
		Assert.False(csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD());
		Run("call csMainGameController ButtonActionHonorPlus", "wait 0.1");
		Assert.NotNull(Find<csUnityAddGetItemPopup>());
		Run("listen csMainGameController UnityAddHonorYes", "wait 1");
		Assert.Equal(honor, Count("CurrentHonor"));
		Assert.Equal("Honor", Key("UnityAddState"));
	}

	// J20: a black dove bought for 100 honor flies into the battle.
	[Fact]
	public void J20_BuyBlackDoveWithHonor()
	{
		ToLaterBattle();
		int honor = Count("CurrentHonor");
		Run("call csMainGameController ButtonActionDove", "wait 0.1", "call csBlackDoveCreatePopup ButtonActionHonor", "wait 0.1");
		Assert.Equal(honor - 100, Count("CurrentHonor"));
		Assert.Equal("Y", Key("BlackDoveCreateState"));
		Assert.Equal("Black", Find<csDoveController>().mDoveState);
		Assert.Null(Find<csBlackDoveCreatePopup>());
	}

	// J21: the quest popup shows three open slots; the fourth is bought for gems.
	[Fact]
	public void J21_QuestPopupBuysTheNextQuestSlot()
	{
		ToLaterBattle();
		int gem = Count("CurrentGem");
		Run("call csMainGameController ButtonActionShowQuestPopup", "wait 0.1");
		csQuestPopupController popup = Find<csQuestPopupController>();
		int price = int.Parse(popup.mQuestList[3].mPriceLabel.text);
		popup.mQuestList[3].ButtonActionSlotOpen();
		Assert.Equal("Y", Key("QuestSlotOpen_3"));
		Assert.Equal(gem - price, Count("CurrentGem"));
	}

	// J22: with this week's quests 1-7 drawn (the weekly reset that draws them is not in the code; see the report) the
	// 20th chest opened completes quest 4 and its gold reward is claimed on the week tab.
	[Fact]
	public void J22_WeeklyChestQuestCompletesAndPays()
	{
		ToLaterBattle();
		for (int i = 1; i <= 7; i++)
		{
			csPlayerSecure.GetInstance().SetString("WeekQuset_0" + i + "_State", "Y");
			csPlayerSecure.GetInstance().SetString("WeekQuset_0" + i + "_MaxCount", csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", i.ToString(), "MaxCount"));
		}
		csPlayerSecure.GetInstance().SetString("WeekQuset_04_Count", "19");
		OpenChest();
		Assert.Equal("20", Key("WeekQuset_04_Count"));
		int gold = int.Parse(TestEnv.Count("CurrentGold"));
		Run("call csMainGameController ButtonActionShowQuestPopup", "wait 0.1", "call csQuestPopupController ButtonActionWeekOn");
		Find<csWeekQuestBaseController>().mQuestList[4].ButtonActionInfo();
		Run("call csWeekQuestBaseController ButtonActionRewardGet");
		Assert.Equal("Y", Key("WeekQuset_04_RewardGet"));
		Assert.Equal(gold + 20000, int.Parse(TestEnv.Count("CurrentGold")));
	}

	// J23: the shop opens on its gem tab and switches to chests, packages, incentives and pets, then closes.
	[Fact]
	public void J23_ShopTabsSwitchAndClose()
	{
		ToHouse();
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1");
		Assert.NotNull(Find<csShopItemBaseController>());
		Run("call csShopController TapChest", "wait 0.1");
		Assert.NotNull(Find<csShopChestBaseController>());
		Assert.Null(Find<csShopItemBaseController>());
		Run("call csShopController TapPakage", "wait 0.1");
		Assert.NotNull(Find<csEventPopupController>());
		Run("call csShopController TapIncentive", "wait 0.1");
		Assert.NotNull(Find<csIncentiveController>());
		Run("call csShopController TapPet", "wait 0.1");
		Assert.NotNull(Find<csPetBasePopupController>());
		Run("call csShopController ButtonActionClose", "wait 0.1");
		Assert.Null(Find<csShopController>());
	}

	// J24: buying gems goes to the store, which answers "not paid": no gems, no purchase counted, no bonus slot used.
	[Fact]
	public void J24_GemPurchaseStaysUnpaid()
	{
		ToHouse();
		int gem = Count("CurrentGem");
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1",
			"listen csChargeBaseController ButtonActionListener RESULT=INAPP_5500",
			"listen csChargeBaseController ButtonActionListener RESULT=INAPP_Event_1", "wait 2");
		Assert.Equal(gem, Count("CurrentGem"));
		Assert.Equal("0", TestEnv.Count("InAppCount"));
		Assert.NotEqual("Y", Key("ShopEvent_Type_1"));
	}

	// J25: the package tab trades 250 gems for 500 honor and 3 gems for the hero speed-up; the month package (store)
	// stays unpaid.
	[Fact]
	public void J25_PackageTabGemDealsAndUnpaidPackage()
	{
		ToHouse();
		int gem = Count("CurrentGem"), honor = Count("CurrentHonor");
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1", "call csShopController TapPakage", "wait 0.1",
			"call csEventPopupController ButtonActionSlot_2");
		Yes();
		Assert.Equal(honor + 500, Count("CurrentHonor"));
		Run("call csEventPopupController ButtonActionSlot_1");
		Yes();
		Assert.Equal("Y", Key("HeroSpeedUpState"));
		Assert.Equal(gem - 253, Count("CurrentGem"));
		Run("call csEventPopupController ButtonActionSlot_3", "wait 2");
		Assert.NotEqual("Y", Key("EventSlot_3"));
		Assert.Equal(gem - 253, Count("CurrentGem"));
	}

	// J25: the auto chest opening, bought, greys its package; when its day is over the open package takes a purchase again.
	[Fact]
	public void J25_AnEndedAutoChestPackageOpensAgain()
	{
		ToHouse();
		Set("BoxAutoOpenState", "Y");
		Set("EventSlot_12", "Y");
		Set("AutoBoxOpenIngTime", "Time_86398");
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1", "call csShopController TapPakage", "wait 0.1");
		csEventPopupController _event = Find<csEventPopupController>();
		Assert.False(_event.mButtonList[11].enabled);
		Run("call csMainGameController AutoBoxOpenTimeSetting", "wait 2.5");
		Assert.Equal("N", Key("EventSlot_12"));
		Assert.True(_event.mButtonList[11].enabled);
	}

	// J26: a shop box held in stock opens at once from the chest tab and pays out.
	[Fact]
	public void J26_ShopBoxOpensFromTheChestTab()
	{
		ToHouse();
		csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "1");
		int gold = Count("CurrentGold");
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1", "call csShopController TapChest", "wait 0.1",
			"call csShopChestBaseController ButtonActionShopBoxGet", "wait 0.1",
			"call csChestOpenController ButtonActionBoxOpen", "wait 1.1");
		Assert.Equal("0", TestEnv.Count("ShopFreeBox"));
		for (int i = 0; i < 6; i++)
			Run("call csChestOpenController ButtonActionNextItem");
		Run("call csChestOpenController ButtonActionYes", "wait 0.1");
		Assert.Null(Find<csChestOpenController>());
		Assert.True(Count("CurrentGold") > gold);
	}

	// J27: the revive-time boost costs 20 honor, then 70 for its second level; each level shortens the revive.
	[Fact]
	public void J27_BuyReviveTimeBoostTwice()
	{
		ToHouse();
		int honor = Count("CurrentHonor");
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1",
			"listen csShopItemBaseController ButtonActionListener RESULT=DieTimeAdd",
			"listen csShopItemBaseController ButtonActionListener RESULT=DieTimeAdd");
		Assert.Equal(honor - 450, Count("CurrentHonor"));
		Assert.Equal("2", TestEnv.Count("DieTimeAddCount"));
		Assert.Equal(0.15f, float.Parse(TestEnv.Count("DieTimeAdd")), 3);
	}

	// J28: a salary of 1,000,000 claims the first incentive (30,000 gold) once; the next tier waits for more salary.
	[Fact]
	public void J28_ClaimTheFirstIncentiveOnce()
	{
		ToHouse();
		csCashItemInfoManager.GetInstance().AddItemCount("YearSalary", (1000000 - Count("YearSalary")).ToString());
		int gold = Count("CurrentGold");
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1", "call csShopController TapIncentive", "wait 0.1",
			"call csIncentiveController ButtonActionGet", "call csIncentiveController ButtonActionGet", "wait 0.1");
		Assert.Equal(gold + 30000, Count("CurrentGold"));
		Assert.Equal("Y", Key("GetIncentiveState_0"));
		Assert.Equal("Count_1", Key("GetIncentiveCount"));
		Assert.NotNull(Find<csGetIncentivePopup>());
	}

	// J28: the fifth tier grants Hero_54; a player who holds it at its top grade gets its price, 800 honor, once.
	[Fact]
	public void J28_AHeroTierPaysAMaxedHerosPriceOnce()
	{
		ToHouse();
		Dictionary<string, string> _hero = new Dictionary<string, string>(csPlayerInfoManager.GetInstance().GetHeroInfo(0));
		_hero["Key"] = "Hero_54";
		_hero["HeroUpGradeCount"] = "10";
		csPlayerInfoManager.GetInstance().AddHeroInfoDic(_hero, false);
		Set("OpenHeroButtonSlot_" + csPlayerInfoManager.GetInstance().GetHeroCount(), "Y");
		Set("GetIncentiveCount", "Count_4");
		csCashItemInfoManager.GetInstance().AddItemCount("YearSalary", (8000000 - Count("YearSalary")).ToString());
		int honor = Count("CurrentHonor");
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1", "call csShopController TapIncentive", "wait 0.1",
			"call csIncentiveController ButtonActionGet", "wait 0.1");
		Assert.Equal("Y", Key("GetIncentiveState_4"));
		Assert.Equal(honor + 800, Count("CurrentHonor"));
	}

	// J29: the dodo pet is bought for 700 gems (7 days), equipped (it shows at once), and follows the heroes into the
	// next battle, walking.
	[Fact]
	public void J29_BuyEquipPetAndSeeItInBattle()
	{
		ToHouse();
		int gem = Count("CurrentGem");
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1", "call csShopController TapPet", "wait 0.1",
			"listen csPetBasePopupController ButtonActionListener RESULT=0", "listen csPetBasePopupController PetBuy");
		Yes();
		Assert.Equal("Y", Key("Pet_0_BuyState"));
		Assert.Equal(gem - 700, Count("CurrentGem"));
		Run("listen csPetBasePopupController ButtonActionListener RESULT=0");
		Assert.Equal("1", Find<csPetMoveController>().mPetIndex);
		Run("call csShopController ButtonActionClose", "call csMainGameController ButtonActionMainMove", "wait 3");
		Assert.Equal("Y", Key("Pet_0_EquipState"));
		csPetMoveController _pet = Find<csPetMoveController>();
		Assert.Equal("1", _pet.mPetIndex);
		// Its walk steps the sprite through its frames with game time alone.
		string _frame = _pet.mSpriteRenderer.sprite.name;
		Run("wait 0.1");
		Assert.StartsWith("pet_ss_move_1_0", _pet.mSpriteRenderer.sprite.name);
		Assert.NotEqual(_frame, _pet.mSpriteRenderer.sprite.name);
	}

	// J30: free charge needs a signed-in player (signed out, it stays covered); once the player signs in (the house's
	// leaderboard button) it shows level 1 at 0/60 points from the server, and the offerwalls credit nothing.
	[Fact]
	public void J30_FreeChargeCoveredThenShowsServerPoints()
	{
		ToHouse(false);
		int gem = Count("CurrentGem");
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1", "call csShopController ButtonActionFreeCharge", "wait 0.1");
		Assert.True(Find<csFreeChargePopup>().mCoverObj.activeSelf);
		Run("call csShopController ButtonActionClose", "call csShopController ButtonActionClose", "wait 0.1");
		SignIn("cloud-j30");
		Run("call csHouseController ButtonactionLeaderBoard");
		Assert.Equal("cloud-j30", csStringUtill.GetUniqueKeyCloud());
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1", "call csShopController ButtonActionFreeCharge", "wait 1",
			"call csFreeChargePopup ButtonActionGetItem", "call csFreeChargePopup ButtonActionTnk",
			"call csFreeChargePopup ButtonActionPopcon", "call csFreeChargePopup ButtonActionTapjoy",
			"call csFreeChargePopup ButtonActionNas", "wait 1");
		csFreeChargePopup popup = Find<csFreeChargePopup>();
		Assert.False(popup.mCoverObj.activeSelf);
		Assert.Equal("0/60", popup.mPointLabel.text);
		Assert.Equal(gem, Count("CurrentGem"));
	}

	// J31: the purchase-reward bar of a signed-in player reads 0/40 from the server; as purchases stay unpaid no
	// point is added and no reward can be taken.
	[Fact]
	public void J31_InappChargeRewardStaysEmpty()
	{
		ToHouse();
		int gem = Count("CurrentGem");
		Run("call csMainGameController ButtonActionShowShop", "wait 0.1",
			"listen csChargeBaseController ButtonActionListener RESULT=INAPP_20000", "wait 1",
			"call csInappChargeRewardPopup ButtonActionGetReward", "call csInappChargeRewardPopup CustomStart", "wait 1");
		csInappChargeRewardPopup popup = Find<csInappChargeRewardPopup>();
		Assert.False(popup.mCoverObj.activeSelf);
		Assert.Equal("0/40", popup.mChargeLabel.text);
		Assert.Equal(gem, Count("CurrentGem"));
	}
}
