using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestEnv;

// The test item, the shop's revive boost, the mail rows and the intro's first server copy.
public class TestItemReviveBoostMailAndIntroCopyTests
{
	// J65: the house's test item is an item of the Item table, shown in the item tab.
	[Fact]
	public void J65_TheTestItemShowsInTheItemTab()
	{
		TestEnv.Fresh();
		House();
		HeroShopBookAndShopBoostTests.Play("call csHouseController ButtonActionTestItemAdd", "call csBottomTapController ButtonActionTapItem", "wait 0.1");
		Assert.Equal("1", csGameInfoController.GetInstance().GetItemCount("Item"));
		Assert.EndsWith("B", Find<csHeroItemButton>().mItemClassLabel.text);
	}

	// J27: the shop's revive boost (10 % at level 1) takes 6 s off a 60 s revive, though the item develop level is
	// the one the hero last died with.
	[Fact]
	public void J27_TheReviveBoostShortensTheReviveTime()
	{
		TestEnv.Fresh();
		House();
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "200");
		HeroShopBookAndShopBoostTests.Play("call csMainGameController ButtonActionShowShop", "wait 0.1", "listen csShopItemBaseController ButtonActionListener RESULT=DieTimeAdd",
			"call csShopController ButtonActionClose", "call csMainGameController ButtonActionMainMove", "listen csHouseController MoveMent", "wait 1",
			"call csHeroButtonDragDrop ButtonActionBattle", "wait 1.5");
		csHeroBase _hero = Last<csHeroBase>();
		_hero.SubHp(1000000);
		Assert.Equal("54", csPlayerInfoManager.GetInstance().GetHeroInfo(_hero.mIndex, "CurrentDieTime"));
	}

	// A mail row names a hero or an item by its table name, a currency without its class, a chest with its class.
	[Fact]
	public void MailRowsNameHeroesItemsAndCurrencies()
	{
		TestEnv.Fresh();
		csMainGameController _main = House(false);
		csSolrofenMailController.AddLocalMail("Gift", "Gift", "ItemBox", "SS", "2");
		csSolrofenMailController.AddLocalMail("Gift", "Gift", "Gold", "C", "5000");
		csSolrofenMailController.AddLocalMail("Gift", "Gift", "Item", "Item_Type_01", "1");
		csSolrofenMailController.AddLocalMail("Gift", "Gift", "Hero", "Hero_47", "1");
		_main.ButtonActionMailBox();
		Assert.Equal(new[] { "Gift : Treasure Miner x1", "Gift : Bronze Sword x1", "Gift : Gold x5000", "Gift : ItemBox SS x2" },
			Find<csMailBoxController>().mMailLabel.Take(4).Select(l => l.text));
	}

	// J03: a new player's first start posts nothing; the next start, with a hero list, posts this device's data and
	// keeps the version; a second device of the same player is offered that copy.
	[Fact]
	public void J03_TheIntroPostsTheFirstCopyAndASecondDeviceIsOfferedIt()
	{
		TestEnv.Fresh();
		Returning();
		Intro();
		Assert.Equal("0", csStringUtill.GetCurrentUserDataVersion());
		Load("SceneIntro");
		Assert.Equal("1", csStringUtill.GetCurrentUserDataVersion());

		string _player = Environment.GetEnvironmentVariable("GAME_PLAYER");
		TestEnv.Fresh();
		SignIn(_player);
		Returning();
		Intro();
		Assert.NotNull(Find<csDataVersionCheckPopup>());
	}
}
