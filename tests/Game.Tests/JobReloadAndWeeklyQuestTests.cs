using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestEnv;

// A job kept over a reload (J59) and the other weekly quest kinds (J22), played from the house and the battle.
public class JobReloadAndWeeklyQuestTests
{
	static csHouseHeroController HouseHero(int _index)
	{
		return Find<csHouseController>().mHouseHeroList[_index].GetComponent<csHouseHeroController>();
	}

	// A tap on the first rested hero of the bottom list: the hero goes into the fight.
	static csHeroBase Place()
	{
		EngineHost.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<csHeroButtonDragDrop>())
			.First(b => b != null && b.mHeroInfo.ContainsKey("BattleState") && b.mHeroInfo["BattleState"] == "Ready").ButtonActionBattle();
		EngineHost.Run(1.5f);
		return Last<csHeroBase>();
	}

	// The hero's swings (game time for its attack clips) until that is so.
	static void SwingUntil(csHeroBase _hero, System.Func<bool> _until)
	{
		for(int i = 0; i < 100 && !_until(); i++)
		{
			EngineHost.Run(1.2f);
		}
		Assert.True(_until());
	}

	// J59: two heroes go to rest and take jobs 1 and 2; the first finishes the last job of its kind and idles, the
	// second has worked 400 s of its 600 s job. After a reload the second still holds job 2 with its time left.
	[Fact]
	public void J59_JobStaysWithItsHeroAfterAReload()
	{
		TestEnv.Fresh();
		House();
		// a second C hero, as a mailed hero arrives
		csPlayerInfoManager.GetInstance().AddHero("Hero_02");
		Load("SceneHouse");
		csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_1", "1");
		Find<csHeroButtonDragDrop>().ButtonActionInHouse();
		EngineHost.Run(0.1f);
		Find<csHeroButtonDragDrop>().ButtonActionInHouse();
		EngineHost.Run(305f);
		Find<csArbeitGetButton>().ButtonActionGet();
		EngineHost.Run(0.1f);
		int _now = csTimerCheckedUtill.GetInstance().GetTime();
		csPlayerInfoManager.GetInstance().SetHouseHeroInfo(1, "ArbeitServerStartTime", (_now - 400).ToString());
		Load("SceneHouse");

		Assert.Equal(string.Empty, HouseHero(0).mArbeitIndex);
		Assert.Equal("2", HouseHero(1).mArbeitIndex);
		Assert.StartsWith("03:", HouseHero(1).mArbeitTimeLabel.text);
	}

	// J22: with all twelve kinds drawn this week, a battle counts the hero levelled up (5), the skill cast (8), the
	// boss felled (1) and the tower floor cleared (7); the bounty boss (9), the dragon (11) and the PvP rival (12)
	// count as they fall.
	[Fact]
	public void J22_TheOtherWeeklyQuestKindsCount()
	{
		TestEnv.Fresh();
		for(int i = 1; i <= 12; i++)
		{
			Set("WeekQuset_0" + i + "_State", "Y");
			Set("WeekQuset_0" + i + "_MaxCount", csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", i.ToString(), "MaxCount"));
		}
		using var _server = TestEnv.PvpRival();
		csStringUtill.SetUniqueKeyCloud("week-user");
		Set("Map_6_1_State", "Y");
		Set("WantedKey", "Hero_77");
		Set("StageNumber", "Number_10");
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGold", "10000");
		csMainGameController _main = Battle();
		// two more heroes, as mailed heroes arrive, for the bounty and the dragon while the first rests
		csPlayerInfoManager.GetInstance().AddHero("Hero_02");
		csPlayerInfoManager.GetInstance().AddHero("Hero_03");
		Find<csHeroButtonDragDrop>().ButtonActionHeroLevelUp();
		csHeroBase _hero = Place();
		_hero.mMaxHp = _hero.mCurrHp = 100000;
		SwingUntil(_hero, () => _hero.mSkillButtonObj != null);
		_hero.mSkillButtonObj.GetComponent<csDefaultButtonListener>().ButtonAction();
		csEnemyCreateController _spawner = _main.mEnemyCreateController;
		for(int i = 0; i < 30 && Key("Map_1_10_State") != "Y"; i++)
		{
			_spawner.mEnemyContainer.ToList().ForEach(go => go.GetComponent<csEnemyBase>().SubHp(1000000));
			EngineHost.Step(0.1f);
		}
		FindAny<csMapButtonController>().Listener("ButtonReady", new Dictionary<string, string> { { "RESULT", "10" } });
		Find<csTowerPopupController>().ButtonActionEnter();
		EngineHost.Step(0.1f);
		_spawner.mEnemyContainer.Find(go => go.GetComponent<csEnemyBase>().mIsCastle).GetComponent<csEnemyBase>().SubHp(100000000);
		EngineHost.Step(0.1f);

		_main.ButtonActionDungeonPopup();
		Find<csDungeonPopupController>().ButtonActionWantedEnter();
		Find<csWantedEnterController>().ButtonActionWantedEnter();
		EngineHost.Run(1f);
		csWantedController _wanted = Find<csWantedController>();
		EngineHost.Run(1f);
		_wanted.Listener("GameStart");
		EngineHost.Step(0.1f);
		_wanted.mWantedObj.GetComponent<csHeroBase>().mAttack = 0;
		_hero = Place();
		_wanted.mWantedObj.GetComponent<csHeroBase>().mCurrHp = 1;
		SwingUntil(_hero, () => Find<csWantedClearController>() != null);
		Find<csWantedClearController>().ButtonActionOk();
		EngineHost.Run(1f);

		Find<csMainGameController>().ButtonActionDungeonPopup();
		Find<csDungeonPopupController>().ButtonActionDragonEnter();
		Find<csDragonEnterController>().ButtonActionDragonEnter();
		EngineHost.Run(2f);
		csDragonMapController _map = Find<csDragonMapController>();
		EngineHost.Run(1f);
		_map.Listener("GameStart");
		// the dragon's blows are left out: one would fell the new hero
		csEnemyDragonController _dragon = (csEnemyDragonController)_map.mDragonBase;
		_dragon.mAtk_1 = _dragon.mAtk_2 = _dragon.mAtk_3 = 0;
		_hero = Place();
		_map.mDragonBase.mCurrHp = 1;
		SwingUntil(_hero, () => Find<csDragonClearPopup>() != null);
		Find<csDragonClearPopup>().ButtonActionOk();
		EngineHost.Step(0.1f);

		csHeroBase _enemy = StartPvpMatch(Find<csMainGameController>());
		_hero = Find<csHeroPvpController>();
		_enemy.mCurrHp = 1;
		SwingUntil(_hero, () => Find<csPvpResultController>() != null);
		TestEnv.StartServer();

		Assert.All(new[] { "1", "5", "7", "8", "9", "11", "12" }, k => Assert.Equal("1", Key("WeekQuset_0" + k + "_Count")));
	}
}
