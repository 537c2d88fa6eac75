using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;
using static TestEnv;

// Jobs J08-J11, J18, J19 and J51-J57 (battle, its boosts and ads, event bosses and the dungeon modes) played as a
// player would: buttons pressed as the Player's call/listen commands do, and game time for the animations' events.
public class BattleJobsTests
{
	// A tap on the first hero of the bottom list: the hero goes into the fight (the newest fighter).
	static csHeroBase Place()
	{
		Find<csHeroButtonDragDrop>().ButtonActionBattle();
		EngineHost.Run(1.5f);
		return Last<csHeroBase>();
	}

	// Game time for one swing of the hero: its attack clip and the wait before the next.
	static void Swing(csHeroBase _hero)
	{
		EngineHost.Run(1.6f);
	}

	// J08: with only game time passing, a placed hero and the monsters fight: the hero's swings fell a monster,
	// which leaves the field and pays, and the monsters' blows hurt the hero.
	[Fact]
	public void J08_APlacedHeroAndTheMonstersFightWithOnlyGameTime()
	{
		TestEnv.Fresh();
		csEnemyCreateController _spawner = Battle().mEnemyCreateController;
		List<GameObject> _monsters = _spawner.mEnemyContainer.ToList();
		csHeroBase _hero = Place();
		EngineHost.Run(15f);

		Assert.Contains(_monsters, go => go == null);
		Assert.True(_hero.mMoney > 0);
		Assert.True(_hero.mCurrHp < _hero.mMaxHp);
	}

	// J08: a stage with a (middle) boss sends its monsters first, then the boss; its fall clears the stage and drops the stage chest.
	[Fact]
	public void J08_TheBossComesAfterTheMonstersAndItsFallClearsTheStage()
	{
		TestEnv.Fresh();
		Set("StageNumber", "Number_10");
		csEnemyCreateController _spawner = Battle().mEnemyCreateController;
		Assert.True(_spawner.mBossStage);
		Assert.DoesNotContain(_spawner.mEnemyContainer, go => go.GetComponent<csEnemyBase>().mIsMiddleBoss);

		for(int i = 0; i < 30 && !_spawner.mEnemyContainer.Any(go => go.GetComponent<csEnemyBase>().mIsMiddleBoss); i++)
		{
			_spawner.mEnemyContainer.ToList().ForEach(go => go.GetComponent<csEnemyBase>().SubHp(1000000));
			EngineHost.Step(0.1f);
		}
		GameObject _boss = Assert.Single(_spawner.mEnemyContainer);
		Assert.Equal("Boss1", _boss.GetComponent<csEnemyBase>().mEnemyKey);
		_boss.GetComponent<csEnemyBase>().SubHp(1000000);
		EngineHost.Run(2.5f);

		Assert.Equal("Y", Key("Map_1_10_State"));
		Assert.Equal(11, _spawner.mStageNumber);
		Assert.NotNull(Find<csChestButtonSetting>());
		// Left untaken, the chest's time runs out and its Disable clip removes it.
		EngineHost.Run(11f);
		Assert.Null(Find<csChestButtonSetting>());
	}

	// J08: the map boss comes with the camera's boss clip: the boss panel shows, then goes, and the camera zooms back.
	[Fact]
	public void J08_TheMapBossIsAnnouncedByTheCamera()
	{
		TestEnv.Fresh();
		Set("StageNumber", "Number_25");
		csEnemyCreateController _spawner = Battle().mEnemyCreateController;
		float _size = Find<csCamera>().mCam.orthographicSize;
		for(int i = 0; i < 30 && !_spawner.mEnemyContainer.Any(go => go.GetComponent<csEnemyBase>().mIsBoss); i++)
		{
			_spawner.mEnemyContainer.ToList().ForEach(go => go.GetComponent<csEnemyBase>().SubHp(1000000));
			EngineHost.Step(0.1f);
		}
		EngineHost.Run(1.2f);
		Assert.NotNull(Find<csBossAppearedController>());
		EngineHost.Run(3f);
		Assert.Null(Find<csBossAppearedController>());
		Assert.Equal(_size, Find<csCamera>().mCam.orthographicSize);
	}

	// J09: a tap on a hero of the list puts it on the field; it counts as fighting.
	[Fact]
	public void J09_ATappedHeroJoinsTheFight()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();

		csHeroBase _hero = Place();

		Assert.NotNull(_hero);
		Assert.Equal("Count_1", Key("BattleHeroCount"));
		Assert.Contains(_hero.gameObject, _main.mEnemyCreateController.mHeroObj);
		Assert.Equal("Battle", csPlayerInfoManager.GetInstance().GetHeroInfo(0)["BattleState"]);
		Assert.True(_hero.mIsPlay);
	}

	// J09: a hero dragged from the list onto the field lands where the finger is lifted (the Player's drag); one
	// released below the field's line stays in the list.
	[Fact]
	public void J09_ADraggedHeroLandsWhereReleased()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		var _out = new System.IO.StringWriter();
		Player.PlayerLoop.Execute("drag csHeroButtonDragDrop#1 640 100", _out);
		EngineHost.Run(1f);
		Assert.Null(Find<csHeroBase>());

		Player.PlayerLoop.Execute("drag csHeroButtonDragDrop#1 960 500", _out);

		Assert.DoesNotContain("error", _out.ToString());
		csHeroBase _hero = Last<csHeroBase>();
		Assert.Equal(Find<csHeroButtonDragDrop>().mUiCam.ScreenToWorldPoint(new Vector3(960f, 500f, 0f)).x, _hero.transform.position.x, 1);
		Assert.Equal("Count_1", Key("BattleHeroCount"));
	}

	// J10: the hero's swings kill monsters (its critical hits shake the main camera) and fill its gold meter; the
	// meter's button pays the salary.
	[Fact]
	public void J10_KillsFillTheGoldMeterAndItsButtonPaysTheSalary()
	{
		TestEnv.Fresh();
		Battle();
		csHeroBase _hero = Place();
		_hero.mCri = 100;
		_hero.mMaxMoney = 10;

		for(int i = 0; i < 40 && _hero.mMoneyButtonObj == null; i++)
		{
			Swing(_hero);
		}
		Assert.NotNull(_hero.mMoneyButtonObj);
		Assert.Equal("0", Count("CurrentGold"));
		int _salary = int.Parse(Count("YearSalary"));

		_hero.mMoneyButtonObj.GetComponent<csDefaultButtonListener>().ButtonAction();

		Assert.Equal(_hero.mMaxMoney.ToString(), Count("CurrentGold"));
		Assert.Equal(_hero.mMaxMoney, int.Parse(Count("YearSalary")) - _salary);
		Assert.Equal(0, _hero.mMoney);
	}

	// J11: now and then an attack offers the hero's skill button; pressing it makes the next swing the skill
	// (Squire Tom's Sword Wave: a flying aura that hurts the monsters it passes).
	[Fact]
	public void J11_TheSkillButtonTurnsTheNextSwingIntoTheSkill()
	{
		TestEnv.Fresh();
		Battle();
		csHeroBase _hero = Place();
		for(int i = 0; i < 100 && _hero.mSkillButtonObj == null; i++)
		{
			Swing(_hero);
		}
		GameObject _button = _hero.mSkillButtonObj;
		Assert.NotNull(_button);

		_button.GetComponent<csDefaultButtonListener>().ButtonAction();
		EngineHost.Step(0.1f);
		Assert.True(_button == null);
		Assert.True(_hero.mIsSkill);
		// the next swing (at a monster, once one stands in reach) is the skill
		for(int i = 0; i < 50 && Find<csHeroSwordAuraController>() == null; i++)
		{
			EngineHost.Run(0.1f);
		}

		csHeroSwordAuraController _aura = Find<csHeroSwordAuraController>();
		Assert.NotNull(_aura);
		Assert.Equal("Skill_8", _hero.mSkillKey);
		Assert.True(_aura.mAtt > _hero.mAttack);
	}

	// J18: with the auto-gold item bought, the auto popup's gold switch collects full gold meters by itself.
	[Fact]
	public void J18_AutoGoldCollectsAFullMeterWithoutATap()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		csHeroBase _hero = Place();
		_hero.mMaxHp = _hero.mCurrHp = 100000;
		_hero.mMaxMoney = 10;
		for(int i = 0; i < 40 && !_hero.mMoneyState; i++)
		{
			Swing(_hero);
		}
		csCashItemInfoManager.GetInstance().AddItemCount("Item_06_Level", "1");
		_main.ButtonActionShowAutoPopup();
		csAutoPopupController _auto = Find<csAutoPopupController>();

		_auto.ButtonAction_3_On();
		Assert.Equal("Y", Key("GetGoldAutoState"));
		Assert.Equal("0", Count("CurrentGold"));
		EngineHost.Run(101f);

		// The hero fights on, so the meter may have filled again and again: whole meters only.
		Assert.True(int.Parse(Count("CurrentGold")) >= 10);
		Assert.Equal(0, int.Parse(Count("CurrentGold")) % 10);
	}

	// J19: no rewarded video is ever ready here: the auto-skill offer hides its Yes, and an ad asked for anyway
	// fails without a reward.
	[Fact]
	public void J19_NoAdIsShownSoNoAdRewardIsGiven()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();

		_main.ButtonActionSkillOn();
		csSlotBuyPopup _offer = Last<csSlotBuyPopup>();
		Assert.False(_offer.mYesButton.gameObject.activeSelf);
		_offer.mNoButton.ButtonAction();
		_main.Listener("UnityAddGoldYes");
		EngineHost.Run(1f);

		Assert.NotEqual("Y", Key("SkillAutoState"));
		Assert.Equal("0", Count("CurrentGold"));

		// The auto popup's skill offer asks the ad for the auto skill.
		_main.ButtonActionShowAutoPopup();
		Find<csAutoPopupController>().Listener("UnityAddSkillYes");
		EngineHost.Run(1f);
		Assert.Equal("Skill", Key("UnityAddState"));
		Assert.NotEqual("Y", Key("HeroSpeedUpState"));
	}

	// J51: during the Christmas event the side button calls the event boss into the field; its fall pays honor
	// and drops its chest.
	[Fact]
	public void J51_TheEventBossComesOnCallAndDropsItsChest()
	{
		TestEnv.Fresh();
		Set("EVENT_CHRISTMAS", "Y");
		csMainGameController _main = Battle();

		_main.EventBoss();
		csEnemyBase _boss = _main.mEnemyCreateController.mEnemyContainer.Select(go => go.GetComponent<csEnemyBase>()).Single(e => e.mChristmasBoss);
		Assert.False(_main.mRightChristmasButton.activeSelf);
		_boss.SubHp(1000000);
		EngineHost.Run(2f);

		Assert.DoesNotContain(_boss.gameObject, _main.mEnemyCreateController.mEnemyContainer);
		Assert.Equal("100", Count("CurrentHonor"));
		Assert.NotNull(Find<csChestButtonSetting>());
	}

	// J52: the Christmas tree button opens the tree tower; entering spends one of its three daily entries and
	// starts the defence of the tree; with no entry left the popup refuses.
	[Fact]
	public void J52_TheTreeTowerSpendsAnEntryAndDefendsTheTree()
	{
		TestEnv.Fresh();
		Set("EVENT_CHRISTMAS", "Y");
		csMainGameController _main = Battle();

		_main.EventTreeMap();
		csTowerPopupController _tower = Find<csTowerPopupController>();
		Assert.True(_tower.mTreeState);
		Assert.Equal("(3/3)", _tower.mEnterCountLabel.text.Substring(_tower.mEnterCountLabel.text.IndexOf('(')));
		_tower.ButtonActionEnter();
		EngineHost.Step(0.1f);

		Assert.Equal("Count_2", Key("TreeEnterCount"));
		Assert.Equal("Tree", _main.mEnemyCreateController.mTowerType);
		Assert.True(_main.mEnemyCreateController.IsSpecialStage());
		Assert.Contains(_main.mEnemyCreateController.mEnemyContainer, go => go.GetComponent<csEnemyBase>().mIsCastle);

		Set("TreeEnterCount", "Count_0");
		_main.EventTreeMap();
		Find<csTowerPopupController>().ButtonActionEnter();
		Assert.Equal("Count_0", Key("TreeEnterCount"));
		Assert.NotNull(Find<csTowerPopupController>());
	}

	// J53: the map tab's devil dome entry starts the dome and its 90-minute wait (a second entry is refused);
	// clearing its first map (stages 1-25) shows the clear popup, whose OK brings the normal map back and the
	// second map of the dome is open; the cleared floor goes to the dome's ranking.
	[Fact]
	public void J53_TheDevilDomeIsEnteredOnceAndItsClearOpensTheSecondMap()
	{
		TestEnv.Fresh();
		string _server = TestEnv.StartServer();
		csStringUtill.SetUniqueKeyCloud("dome-user");
		csMainGameController _main = Battle();
		csEnemyCreateController _spawner = _main.mEnemyCreateController;
		Dictionary<string, string> _info = new Dictionary<string, string>();
		_info["RESULT"] = "7";

		_main.mMapButtonController.Listener("ButtonReady", _info, null);
		Find<csDavilEnterPopup>().ButtonActionEnter();
		EngineHost.Step(0.1f);
		Assert.True(_spawner.mIsDavilStage);
		Assert.Equal("Time_0", Key("DavilIngTime_7"));
		_main.mMapButtonController.Listener("ButtonReady", _info, null);
		Find<csDavilEnterPopup>().ButtonActionEnter();
		Assert.Equal(1, _spawner.mStageNumber);

		for(int i = 0; i < 2000 && Find<csDavilDomClearPopup>() == null; i++)
		{
			_spawner.mEnemyContainer.ToList().ForEach(go => go.GetComponent<csEnemyBase>().SubHp(100000000));
			EngineHost.Step(0.1f);
		}
		Assert.Equal(25, _spawner.mStageNumber);
		Find<csDavilDomClearPopup>().ButtonActionOk();

		Assert.False(_spawner.mIsDavilStage);
		Assert.Equal(1, _spawner.mMapNumber);
		Assert.Equal("Y", Key("Map_7_25_State"));
		using(HttpClient _client = new HttpClient())
		{
			string _rank = _client.GetStringAsync(_server + "/rank/rankList?userId=dome-user&rankGb=M").Result;
			Assert.Contains("\"RANK_FLOOR\":\"25\"", _rank);
		}
	}

	// J54: once map 6 is reached the dungeon hub opens; a ticket bought for 30 gems adds one to the tickets left.
	[Fact]
	public void J54_TheDungeonHubSellsATicketForThirtyGems()
	{
		TestEnv.Fresh();
		Set("Map_6_1_State", "Y");
		Set("DungeonTicketCount", "Count_1");
		Set("WantedKey", "Hero_77");
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "40");
		csMainGameController _main = Battle();

		_main.ButtonActionDungeonPopup();
		csDungeonPopupController _hub = Find<csDungeonPopupController>();
		Assert.Equal("1/3", _hub.mCountLabel.text);
		_hub.ButtonActionChargeTicket();
		Last<csSlotBuyPopup>().mYesButton.ButtonAction();

		Assert.Equal("Count_2", Key("DungeonTicketCount"));
		Assert.Equal("10", Count("CurrentGem"));
		Assert.Equal("2/3", _hub.mCountLabel.text);
	}

	// J55: the hub's bounty entry spends a ticket and opens SceneWanted, whose curtain shows the start; the heroes fight the bounty boss and its
	// fall pays 100,000 gold, 2,000 honor and 3 rainbow stones; OK goes home.
	[Fact]
	public void J55_TheBountyBossFallsForItsRewardAndTheHouseFollows()
	{
		TestEnv.Fresh();
		Set("Map_6_1_State", "Y");
		Set("WantedKey", "Hero_77");
		Battle().ButtonActionDungeonPopup();
		Find<csDungeonPopupController>().ButtonActionWantedEnter();
		Find<csWantedEnterController>().ButtonActionWantedEnter();
		EngineHost.Run(1f);
		Assert.Equal("Count_2", Key("DungeonTicketCount"));
		csWantedController _wanted = Find<csWantedController>();
		EngineHost.Run(1f);
		Assert.True(_wanted.mStartObj.activeSelf);
		_wanted.Listener("GameStart");
		EngineHost.Step(0.1f);
		// the boss's blows are left out: one would fell the new hero
		csHeroBase _boss = _wanted.mWantedObj.GetComponent<csHeroBase>();
		_boss.mAttack = 0;

		csHeroBase _hero = Place();
		for(int i = 0; i < 20 && _boss.mCurrHp == _boss.mMaxHp; i++)
		{
			Swing(_hero);
		}
		Assert.True(_boss.mCurrHp < _boss.mMaxHp);
		_boss.mCurrHp = 1;
		for(int i = 0; i < 20 && Find<csWantedClearController>() == null; i++)
		{
			Swing(_hero);
		}

		csWantedClearController _clear = Find<csWantedClearController>();
		Assert.NotNull(_clear);
		Assert.Equal("Y", Key("WantedClearState"));
		Assert.Equal("100000", Count("CurrentGold"));
		Assert.Equal("2000", Count("CurrentHonor"));
		Assert.Equal("3", Count("CurrentRainBow"));
		// the time running out after the fall opens no fail panel over the reward
		for(int i = 0; i < 120; i++)
		{
			EngineHost.Step(1f);
		}
		Assert.Null(Find<csWantedTimeOverController>());
		Assert.Equal("Hp_0", Key("WantedHp"));
		_clear.ButtonActionOk();
		EngineHost.Step(0.1f);
		Assert.NotNull(Find<csHouseController>());
	}

	// From the house's hub: the dragon panel at level 2 spends a ticket on the given dragon instead of the day's,
	// and the fight starts.
	static csDragonMapController EnterDragon(string _type)
	{
		TestEnv.Fresh();
		Set("TutorialSate", "Y");
		Set("HouseState", "Y");
		Set("Map_6_1_State", "Y");
		Set("WantedKey", "Hero_77");
		EngineHost.LoadScene("SceneHouse");
		EngineHost.Run(1f);
		Find<csMainGameController>().ButtonActionDungeonPopup();
		Find<csDungeonPopupController>().ButtonActionDragonEnter();
		csDragonEnterController _enter = Find<csDragonEnterController>();
		_enter.ButtonActionLevelUp();
		Assert.Equal("Lv.2", _enter.mLevelLabel.text);
		Set("DragonDungeonType", _type);
		_enter.ButtonActionDragonEnter();
		Assert.Equal("Count_2", Key("DungeonTicketCount"));
		EngineHost.Run(2f);
		csDragonMapController _map = Find<csDragonMapController>();
		EngineHost.Run(1f);
		Assert.True(_map.mStartObj.activeSelf);
		_map.Listener("GameStart");
		return _map;
	}

	// J56: in the house the hub's dragon panel spends a ticket on a dragon (here B) at the chosen level and the door's
	// curtain opens SceneDragon, whose curtain shows the start; the heroes fight the dragon, its fall pays gold and
	// honor from its Dragon row and counts the hunt, OK goes home.
	[Fact]
	public void J56_TheDragonFallsForItsRewardAndTheHouseFollows()
	{
		csDragonMapController _map = EnterDragon("B");
		int _maxHp = _map.mDragonBase.mMaxHp;

		// the dragon's clips strike the hero by themselves (the new hero is made to outlast them)
		Find<csHeroButtonDragDrop>().ButtonActionBattle();
		csHeroBase _hero = Last<csHeroBase>();
		_hero.mMaxHp = _hero.mCurrHp = 100000000;
		for(int i = 0; i < 10 && (_map.mDragonBase.mCurrHp == _maxHp || _hero.mCurrHp == _hero.mMaxHp); i++)
		{
			Swing(_hero);
		}
		Assert.True(_map.mDragonBase.mCurrHp < _maxHp);
		Assert.True(_hero.mCurrHp < _hero.mMaxHp);
		_map.mDragonBase.mCurrHp = 1;
		for(int i = 0; i < 10 && Find<csDragonClearPopup>() == null; i++)
		{
			Swing(_hero);
		}

		csDragonClearPopup _clear = Find<csDragonClearPopup>();
		Assert.NotNull(_clear);
		Assert.InRange(int.Parse(Count("CurrentGold")), 40000, 79999);
		Assert.InRange(int.Parse(Count("CurrentHonor")), 200, 399);
		Assert.Equal("Count_1", Key("DragonHuntingCount"));
		for(int i = 0; i < 300; i++)
		{
			EngineHost.Step(1f);
		}
		Assert.Null(Find<csWantedTimeOverController>());
		_clear.ButtonActionOk();
		EngineHost.Step(0.1f);
		Assert.NotNull(Find<csHouseController>());
		Assert.Null(Find<csDragonMapController>());
	}

	// J56: each day's dragon (R meteors, B ice bolts, G poison, W lightning) lands after its area attack.
	[Theory]
	[InlineData("R")]
	[InlineData("B")]
	[InlineData("G")]
	[InlineData("W")]
	public void J56_EachDragonLandsAfterItsAreaAttack(string _type)
	{
		csDragonMapController _map = EnterDragon(_type);
		Find<csHeroButtonDragDrop>().ButtonActionBattle();
		csHeroBase _hero = Last<csHeroBase>();
		_hero.mMaxHp = _hero.mCurrHp = 100000000;
		for(int i = 0; i < 1200 && !_map.mIsDragonSkillState; i++)
		{
			EngineHost.Run(0.1f);
		}
		Assert.True(_map.mIsDragonSkillState);
		for(int i = 0; i < 400 && _map.mIsDragonSkillState; i++)
		{
			EngineHost.Run(0.1f);
		}
		Assert.False(_map.mIsDragonSkillState);
	}

	// J56: without a dungeon ticket the dragon panel refuses and the house stays.
	[Fact]
	public void J56_TheDragonPanelRefusesWithoutATicket()
	{
		TestEnv.Fresh();
		Set("TutorialSate", "Y");
		Set("HouseState", "Y");
		Set("Map_6_1_State", "Y");
		Set("WantedKey", "Hero_77");
		Set("DungeonTicketCount", "Count_0");
		EngineHost.LoadScene("SceneHouse");
		EngineHost.Run(1f);
		Find<csMainGameController>().ButtonActionDungeonPopup();
		Find<csDungeonPopupController>().ButtonActionDragonEnter();
		Find<csDragonEnterController>().ButtonActionDragonEnter();
		EngineHost.Run(1f);

		Assert.Equal("Count_0", Key("DungeonTicketCount"));
		Assert.NotEqual("Y", Key("DragonState"));
		Assert.NotNull(Find<csDungeonPopupController>());
	}

	// J57: another player's line-up is on the server; the hub's PvP entry matches the player's line-up against
	// it in ScenePvp. The rival's last hero falls: the server settles the win, the result pays 500 honor, OK goes
	// home.
	[Fact]
	public void J57_APvpWinIsSettledByTheServerAndPaysHonor()
	{
		TestEnv.Fresh();
		using var _app = TestEnv.PvpRival();
		csStringUtill.SetUniqueKeyCloud("battle-user");
		Set("Map_6_1_State", "Y");
		Set("WantedKey", "Hero_77");
		Set("UserNickName", "me");
		csHeroBase _enemy = StartPvpMatch(Battle());
		csHeroBase _hero = Find<csHeroPvpController>();
		_enemy.mCurrHp = 1;
		for(int i = 0; i < 10 && Find<csPvpResultController>() == null; i++)
		{
			Swing(_hero);
		}

		csPvpResultController _result = Find<csPvpResultController>();
		Assert.NotNull(_result);
		Assert.True(_result.mWinObj.activeSelf);
		Assert.False(_result.mLoseObj.activeSelf);
		Assert.Equal("500", Count("CurrentHonor"));
		_result.ButtonActionOk();
		EngineHost.Step(0.1f);
		Assert.Equal("N", Key("PvpState"));
		Assert.NotNull(Find<csHouseController>());
		TestEnv.StartServer();
	}

	// J57: a PvP archer's damage cuts each take their share of a blow once: at half, a blow of 100 takes 50.
	[Fact]
	public void J57_APvpArchersDamageCutTakesItsShareOnce()
	{
		TestEnv.Fresh();
		using var _app = TestEnv.PvpRival();
		csStringUtill.SetUniqueKeyCloud("archer-user");
		Set("Map_6_1_State", "Y");
		Set("WantedKey", "Hero_77");
		Set("UserNickName", "me");
		csMainGameController _main = Battle();
		csPlayerInfoManager.GetInstance().AddHero("Hero_02");
		StartPvpMatch(_main, 1);
		csHeroBase _archer = Find<csHeroPvpArrowController>();
		_archer.mEmblemDamageDown = _archer.mAllHitDamageSub = _archer.mAllDamageDown = 0f;
		_archer.mDamageDown = 0.5f;
		_archer.mMaxHp = _archer.mCurrHp = 1000;
		_archer.SubHp(100);
		TestEnv.StartServer();
		Assert.Equal(950, _archer.mCurrHp);
	}
}
