using Xunit;
using static TestEnv;

// Issue 10, items 5, 13 and 15: riddle chests, breaking a chest's reward, the black market.
public class PlayFixesCTests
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
}
