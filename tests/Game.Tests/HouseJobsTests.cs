using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// Jobs J12-J31 (hero management, chests and items, quests, shop) played as a player would, from the house.
public class HouseJobsTests
{
	StringWriter mOut = new StringWriter();

	// A new player from the intro through the opening story into the first battle.
	void ToBattle()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		PlayerLoop.Start(mOut);
		Run("call csLanguagePopupController ButtonActionEn", "call csLanguagePopupController ButtonActionOk", "wait 1",
			"listen csStorySceneController BlackCover", "wait 25", "listen csStorySceneController BlackCover",
			"listen csStorySceneController MoveMap", "wait 1");
	}

	// ... and from the battle home to the house, the tutorial taken as done (its guide blocks every other button).
	void ToHouse()
	{
		ToBattle();
		csPlayerSecure.GetInstance().SetString("TutorialSate", "Y");
		Run("call csBottomTapController ButtonActionTapMap", "call csMapButtonController ButtonActionHome", "wait 1");
	}

	void Run(params string[] _lines)
	{
		foreach (string line in _lines)
			PlayerLoop.Execute(line, mOut);
		string bad = mOut.ToString().Split('\n').FirstOrDefault(l => l.StartsWith("error:") || l.Contains("Exception"));
		Assert.True(bad == null, bad);
	}

	static T Find<T>() where T : Component
	{
		return EngineHost.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	static T Last<T>() where T : Component
	{
		return EngineHost.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).LastOrDefault(c => c != null);
	}

	// The Yes button of the newest confirm popup.
	static void Yes()
	{
		Last<csSlotBuyPopup>().mYesButton.ButtonAction();
	}

	static string Key(string _key)
	{
		return csPlayerSecure.GetInstance().GetString(_key);
	}

	static string Cash(string _key)
	{
		return csCashItemInfoManager.GetInstance().GetItemCount(_key);
	}

	static void Give(string _key, string _count)
	{
		csCashItemInfoManager.GetInstance().AddItemCount(_key, _count);
	}

	// J12: in battle level a hero up for gold and buy a fifth hero slot; at home move the hero into the house.
	[Fact]
	public void J12_LevelUpOpenSlotAndMoveHeroIntoHouse()
	{
		ToBattle();
		Give("CurrentGold", "1000");
		List<csHeroButtonDragDrop> buttons = Find<csHeroButtonController>().mListButton;
		buttons[0].ButtonActionHeroLevelUp();
		Assert.Equal("2", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "Level"));
		buttons[4].ButtonActionSlotOpen();
		Yes();
		Assert.Equal("Count_5", Key("OpenHeroButtonSlotCount"));
		Run("call csBottomTapController ButtonActionTapMap", "call csMapButtonController ButtonActionHome", "wait 1");
		buttons = Find<csHeroButtonController>().mListButton;
		buttons[0].ButtonActionInHouse();
		Run("wait 1");
		Assert.Equal("Count_1", Key("HouseHeroCount"));
		Assert.Empty(csPlayerInfoManager.GetInstance().GetHeroInfo());
	}

	// J13: buy the first hero of the hero shop for its price, then open its info book.
	[Fact]
	public void J13_BuyHeroAndShowItsInfo()
	{
		ToHouse();
		Give("CurrentGold", "100000");
		Give("CurrentHonor", "100000");
		Find<csHeroButtonController>().mListButton[1].ButtonActionHeroBuy();
		Run("wait 0.1");
		Last<csHeroBuyController>().mListButton[1].ButtonAction();
		Assert.Equal(2, csPlayerInfoManager.GetInstance().GetHeroInfo().Count);
		Assert.True(int.Parse(Cash("CurrentGold")) < 100000 || int.Parse(Cash("CurrentHonor")) < 100000);
		Find<csHeroButtonController>().mListButton[1].ButtonActionShowInfo();
		string name = csPlayerInfoManager.GetInstance().GetXmlData("Hero", csPlayerInfoManager.GetInstance().GetHeroInfo(1, "Key"))["Name_en"];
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

	// J14: a dropped chest tapped in battle lands in the item list; tapped there it starts its timer.
	[Fact]
	public void J14_DroppedChestGoesToTheItemListAndStartsOpening()
	{
		ToBattle();
		DropAndTapChest("C");
		Assert.Equal("1", csGameInfoController.GetInstance().GetItemCount("Box"));
		Run("call csBottomTapController ButtonActionTapItem", "wait 0.1");
		Find<csItemButtonController>().GetComponentsInChildren<csHeroItemButton>()[0].ButtonActionShow();
		Assert.Equal("Ing", csGameInfoController.GetInstance().GetItemInfo("Box", 0)["OpenState"]);
	}

	// J15: a chest whose timer ran out opens from its info popup, pays its rolls and leaves the item list.
	[Fact]
	public void J15_OpenChestAndTakeItsRewards()
	{
		ToBattle();
		DropAndTapChest("C");
		Run("call csBottomTapController ButtonActionTapItem", "wait 0.1");
		Find<csItemButtonController>().GetComponentsInChildren<csHeroItemButton>()[0].ButtonActionShow();
		Run("wait 61");
		Find<csItemButtonController>().GetComponentsInChildren<csHeroItemButton>()[0].ButtonActionShow();
		Run("call csBoxInfoController ButtonActionGemOpen", "call csChestOpenController ButtonActionBoxOpen",
			"listen csChestOpenController BoxOpen");
		for (int i = 0; i < 6; i++)
			Run("call csChestOpenController ButtonActionNextItem");
		Run("call csChestOpenController ButtonActionYes", "wait 0.1");
		Assert.Equal("0", csGameInfoController.GetInstance().GetItemCount("Box"));
		Assert.NotEqual("0", Cash("CurrentGold"));
		Assert.Null(Find<csChestOpenController>());
	}

	// J16: an owned item's info popup enhances it for dark gems (level 1 always succeeds).
	[Fact]
	public void J16_EnhanceAnItemFromItsInfoPopup()
	{
		ToHouse();
		csGameInfoController.GetInstance().AddItemInfo("Item", new Dictionary<string, string> { { "Key", "Item_Type_01" }, { "Level", "1" } });
		Give("CurrentDarkGem", "10");
		Run("call csBottomTapController ButtonActionTapItem", "wait 0.1");
		Find<csItemButtonController>().GetComponentsInChildren<csHeroItemButton>()[0].ButtonActionShow();
		Assert.Equal("Bronze Sword", Find<csItemInfoController>().mNameLabel.text);
		Run("call csItemInfoController ButtonActionEnhance", "listen csEnhanceController EnhantEnd", "listen csEnhanceController TapToNext",
			"call csEnhanceController ButtonActionClose", "wait 0.1");
		Assert.Equal("2", csGameInfoController.GetInstance().GetItemInfo("Item", 0)["Level"]);
		Assert.Equal("0", Cash("CurrentDarkGem"));
		Assert.Equal("Lv.2/10", Find<csItemInfoController>().mLevelLabel.text);
	}
}
