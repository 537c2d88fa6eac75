using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestEnv;

// The hero shop's B and A rows, the hero book's list, auto gold bought in the house, the shop's gold mine and HP
// recovery boosts, and the auto chest, played as the Player's commands do.
public class HeroShopBookAndShopBoostTests
{
	// Player commands on the scene loaded; none may print an error or an exception.
	internal static void Play(params string[] _lines)
	{
		StringWriter _out = new StringWriter();
		foreach (string _line in _lines)
			Player.PlayerLoop.Execute(_line, _out);
		string _bad = _out.ToString().Split('\n').FirstOrDefault(l => l.Contains("error:") || l.Contains("Exception"));
		Assert.True(_bad == null, _bad);
	}

	// J13: the hero shop lists all 47 heroes it sells; the first A row is sold for honor.
	[Fact]
	public void J13_TheHeroShopSellsTheAClassForHonor()
	{
		TestEnv.Fresh();
		House();
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "300");
		Play("call csMainGameController ShowHeroBuyPopup", "wait 0.1");
		csDefaultButtonListener _row = Last<csHeroBuyController>().mListButton[27];
		Assert.Equal("A Silver Paladin 300 Honor", _row.GetComponentInChildren<UILabel>().text);
		_row.ButtonAction();
		Assert.Equal("0", Count("CurrentHonor"));
		Assert.Contains(csPlayerInfoManager.GetInstance().GetHeroInfo(), h => h["Key"] == "Hero_28");
	}

	// J13: the hero book lists every hero: its last page ends with Hero_84, shown when tapped.
	[Fact]
	public void J13_TheHeroBookPagesToTheLastHero()
	{
		TestEnv.Fresh();
		House();
		Play("call csHeroButtonDragDrop ButtonActionShowInfo", "wait 0.1", "call csHeroBookLIstController ButtonActionNextPage",
			"call csHeroBookLIstController ButtonActionNextPage", "call csHeroBookLIstController ButtonActionNextPage",
			"call csHeroBookListButton#12 ButtonActionShow");
		Assert.Equal("4 / 4", Find<csHeroBookLIstController>().mPageNumber.text);
		Assert.Equal(csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_84")["Name_en"], Find<csHeroInfoBookController>().mNameLabel.text);
	}

	// J27: auto gold bought in the house takes its gems and shows its level.
	[Fact]
	public void J27_AutoGoldIsBoughtInTheHouse()
	{
		TestEnv.Fresh();
		House();
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "80");
		Play("call csMainGameController ButtonActionShowShop", "wait 0.1", "listen csShopItemBaseController ButtonActionListener RESULT=GetGoldAuto");
		Assert.Equal("0", Count("CurrentGem"));
		Assert.Equal("Lv.1", Find<csShopItemBaseController>().mGoldLevelLabel.text);
	}

	// J27: the gold mine bonus bought in the shop adds 10 % to the gold of a broken ore (50) and of the next one, and
	// the HP recovery boost adds 50 % to the battle's heal (Item_05 level 1: 100).
	[Fact]
	public void J27_GoldMineAndHpRecoveryBoostsPay()
	{
		TestEnv.Fresh();
		House();
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "40");
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "100");
		csCashItemInfoManager.GetInstance().AddItemCount("Item_05_Level", "1");
		Play("call csMainGameController ButtonActionShowShop", "wait 0.1", "listen csShopItemBaseController ButtonActionListener RESULT=GoldMinePlus",
			"listen csShopItemBaseController ButtonActionListener RESULT=RefreshHpAdd", "call csShopController ButtonActionClose",
			"call csMainGameController ButtonActionMainMove", "wait 2");
		csMainGameController _main = Find<csMainGameController>();
		// the monsters on the field neither hurt the hero nor fall (so only the ore pays, and no others come)
		_main.mEnemyCreateController.mEnemyContainer.ForEach(go => { go.GetComponent<csEnemyBase>().mAttack = 0; go.GetComponent<csEnemyBase>().mCurrHp = 1000000; });
		Play("call csHeroButtonDragDrop ButtonActionBattle", "wait 1.5");
		csHeroBase _hero = Last<csHeroBase>();
		_main.mEnemyCreateController.mOreObj.GetComponent<csEnemyBase>().SubHp(1000000, false, _hero.gameObject);
		Assert.Equal(55, _hero.mMoney);
		// The broken ore goes and a new one comes, with the bonus too.
		Play("wait 1");
		_main.mEnemyCreateController.mOreObj.GetComponent<csEnemyBase>().SubHp(1000000, false, _hero.gameObject);
		Assert.Equal(110, _hero.mMoney);
		_hero.mMaxHp = 1000;
		_hero.mCurrHp = 1;
		Play("wait 6");
		Assert.Equal(151, _hero.mCurrHp);
	}

	// J18: with the auto chest bought in the shop, the chest the event boss drops goes to the chests untapped.
	[Fact]
	public void J18_TheAutoChestTakesADroppedChest()
	{
		TestEnv.Fresh();
		Set("EVENT_CHRISTMAS", "Y");
		csMainGameController _main = Battle();
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "400");
		Play("call csMainGameController ButtonActionShowShop", "wait 0.1", "listen csShopItemBaseController ButtonActionListener RESULT=GetBoxAuto",
			"call csShopController ButtonActionClose", "call csMainGameController EventBoss");
		_main.mEnemyCreateController.mEnemyContainer.Select(go => go.GetComponent<csEnemyBase>()).Single(e => e.mChristmasBoss).SubHp(1000000);
		Play("wait 2");
		Assert.Equal("1", csGameInfoController.GetInstance().GetItemCount("Box"));
	}
}
