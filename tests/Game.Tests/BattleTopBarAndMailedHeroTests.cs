using System.Linq;
using UnityEngine;
using Xunit;
using static TestEnv;

// The battle's top bar (csResistLabel) and the hero list after a mail.
public class BattleTopBarAndMailedHeroTests
{
	// The speed-up from the auto popup (no ad is ready, so it is given for 1200 s): its button shows the time left
	// for a second; Physical then Magic swap the resistance markers, which hide a second later.
	[Fact]
	public void TheTopBarShowsTheSpeedUpTimeAndSwapsTheResistMarkers()
	{
		TestEnv.Fresh();
		StartServer();
		Battle();
		HeroShopBookAndShopBoostTests.Play("call csMainGameController ButtonActionShowAutoPopup", "wait 0.1", "call csAutoPopupController ButtonAction_2_On");
		Find<csSlotBuyPopup>().mYesButton.ButtonAction();
		HeroShopBookAndShopBoostTests.Play("call csAutoPopupController ButtonActionClose", "wait 5", "call csResistLabel ButtonActionSpeedUpTime");
		csResistLabel _bar = Find<csResistLabel>();
		Assert.True(_bar.mSpeedUpLabel.gameObject.activeInHierarchy);
		Assert.Equal("00:19", _bar.mSpeedUpLabel.text);

		HeroShopBookAndShopBoostTests.Play("wait 0.5", "call csResistLabel ButtonActionPhysical");
		Assert.True(_bar.mPhysicalObj.activeSelf);
		HeroShopBookAndShopBoostTests.Play("wait 0.6");
		Assert.False(_bar.mSpeedUpLabel.gameObject.activeSelf);
		HeroShopBookAndShopBoostTests.Play("call csResistLabel ButtonActionMagic");
		Assert.False(_bar.mPhysicalObj.activeSelf);
		Assert.True(_bar.mMagicObj.activeSelf);
		HeroShopBookAndShopBoostTests.Play("wait 1.1");
		Assert.False(_bar.mMagicObj.activeSelf);
	}

	// A hero taken from a mail shows in the battle's hero list and its count at once; a mailed auto chest starts
	// its day, whose time left the top bar shows.
	[Fact]
	public void AMailedHeroShowsAtOnceAndAMailedAutoChestShowsItsTime()
	{
		TestEnv.Fresh();
		StartServer();
		csMainGameController _main = Battle();
		csSolrofenMailController.AddLocalMail("Gift", "Gift", "Hero", "Hero_47", "1");
		csSolrofenMailController.AddLocalMail("Gift", "Gift", "AutoBoxOpen", "C", "1");
		int _heroes = csPlayerInfoManager.GetInstance().GetHeroCount();
		_main.ButtonActionMailBox();
		csMailBoxController _box = Find<csMailBoxController>();

		// Newest first: the auto chest, then the hero.
		_box.mMailLabel[0].GetComponent<csDefaultButtonListener>().ButtonAction();
		_box.mMailLabel[0].GetComponent<csDefaultButtonListener>().ButtonAction();
		csHeroButtonController _list = Find<csHeroButtonController>();
		Assert.Equal("(" + (_heroes + 1) + "/4)", _list.mCountLabel.text);
		Assert.Equal("(" + (_heroes + 1) + "/4)", Find<csBottomTapController>().mListCountLabel[0].text);
		Assert.Contains(_list.mListButton.Take(_heroes + 1), b => b.gameObject.activeSelf && b.mKey == "Hero_47");

		HeroShopBookAndShopBoostTests.Play("wait 2", "call csResistLabel ButtonActionAutoBoxTime");
		Assert.Equal("23:59", Find<csResistLabel>().mAutoBoxOpenLabel.text);
	}
}
