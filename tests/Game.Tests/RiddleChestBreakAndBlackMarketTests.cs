using Xunit;
using static TestEnv;

// Riddle chests, breaking a chest's reward, the black market.
public class RiddleChestBreakAndBlackMarketTests
{
	// J48: with no free opens left, a riddle chest costs 30 gems to open.
	[Fact]
	public void J48_RiddleChestWithoutFreeOpensCostsThirtyGems()
	{
		Fresh();
		csMainGameController _main = Battle();
		Set("RiddleBoxNoTimeCount", "Count_0");
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "100");
		_main.BoxGet(null, "J_E", 1, "Riddle");
		csHeroItemButton _slot = _main.mItemButtonController.mListButton[0];

		_slot.ButtonActionShow();
		_slot.ButtonActionShow();
		Find<csBoxInfoController>().ButtonActionGemOpen();
		Find<csSlotBuyPopup>().mYesButton.ButtonAction();

		Assert.Equal("70", Count("CurrentGem"));
		Assert.NotNull(Find<csChestOpenController>());
	}

	// J16: Break on a chest's rolled item breaks that item for dark gems.
	[Fact]
	public void J16_BreakingAChestRewardBreaksItForDarkGems()
	{
		Fresh();
		csMainGameController _main = Battle();
		csChestOpenController _chest = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel").GetComponent<csChestOpenController>();
		_chest.mMainController = _main;
		_chest.ShowChestOpen("Box_0_6", -3, "Box");
		_chest.ButtonActionBoxOpen();
		Run("wait 1.1");

		_chest.ButtonActionBreak();
		Find<csItemBreakController>().ButtonActionBreak();
		Last<csSlotBuyPopup>().mYesButton.ButtonAction();

		Assert.Equal("0", csGameInfoController.GetInstance().GetItemCount("Item"));
		// The seeded roll gives a class SS item: 20 dark gems a level.
		Assert.Equal("20", Count("CurrentDarkGem"));
	}

	// J20: the black dove, tapped, brings the black market; a ware is paid for and its chest opens.
	[Fact]
	public void J20_BlackDoveMarketSellsAChestForGems()
	{
		Fresh();
		StartPlayer();
		csMainGameController _main = Battle();
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "100");
		_main.BlackDoveCreate();

		Run("touch csDoveController", "wait 0.1", "listen csBlackMarketController ButtonActionListener RESULT=3");

		Assert.Equal("50", Count("CurrentGem"));
		Assert.Equal("50", Find<csBlackMarketController>().mGemLabel.text);
		Assert.NotNull(Find<csChestOpenController>());
	}
}
