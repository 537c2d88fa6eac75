/*
 * Drives the battle field through xUnit facts. Each fact resets the game with TestEnv.Fresh, may
 * preset key-store strings through csPlayerSecure, opens the battle, and advances engine time with
 * EngineHost.Step and Run before it reads keys and controller fields. The stage and map facts
 * share ClearStage, which must finish before time is run on to the next stage. Every fact except
 * the heal test reads the spawner's mEnemyContainer, and both skill facts call the skill
 * controller directly on one target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestEnv;

// Battle field: stages and maps of csEnemyCreateController, tower runs, hero skills.
public class BattleTests
{
	// Kills every enemy on the field until the stage is cleared.
	static void ClearStage(csEnemyCreateController _spawner, string _stateKey)
	{
		// The loop stops after at most 50 rounds of 0.1 s, about 5 s of engine time, so a stage
		// that never reports "Y" cannot hang the test; the assertions after the call then fail
		// instead.
		for(int i = 0; i < 50 && Key(_stateKey) != "Y"; i++)
		{
			// A ToList snapshot is walked because enemies that die during SubHp may leave
			// mEnemyContainer, and changing a List while a foreach walks it throws.
			foreach(GameObject _enemy in _spawner.mEnemyContainer.ToList())
			{
				// 1000000 damage is meant to kill in one hit; the first stage's enemies have 12 HP
				// in the table.
				_enemy.GetComponent<csEnemyBase>().SubHp(1000000);
			}
			// Each 0.1 s step gives the game a frame to react to the deaths before the state key
			// is read again.
			EngineHost.Step(0.1f);
		}
	}

	[Fact]
	public void KillingTheLastEnemyOfAStageClearsItAndStartsTheNext()
	{
		TestEnv.Fresh();
		csEnemyCreateController _spawner = Battle().mEnemyCreateController;
		// A fresh player starts on map 1 with three enemies on the field.
		Assert.Equal(1, _spawner.mMapNumber);
		Assert.Equal(3, _spawner.mEnemyContainer.Count);

		ClearStage(_spawner, "Map_1_1_State");
		Assert.Empty(_spawner.mEnemyContainer);
		// 2.5 s is run after the clear so the spawner can move on to stage 2 before the keys are
		// read.
		EngineHost.Run(2.5f);

		// The key store holds the stage as the string "Number_2", while the spawner holds it as
		// the int 2.
		Assert.Equal("Number_2", Key("StageNumber"));
		Assert.Equal(2, _spawner.mStageNumber);
		Assert.NotEmpty(_spawner.mEnemyContainer);
		// stage 2's monsters are a level up on the table's 12 HP
		Assert.True(_spawner.mEnemyContainer[0].GetComponent<csEnemyBase>().mMaxHp > 12);
	}

	[Fact]
	public void ClearingTheLastStageOfAMapOpensTheNextMapThroughItsStory()
	{
		TestEnv.Fresh();
		// Map 1 at stage 25 sets up the stage that this test clears as the map's last one; its
		// state key is "Map_1_25_State".
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_1");
		csPlayerSecure.GetInstance().SetString("StageNumber", "Number_25");
		csEnemyCreateController _spawner = Battle().mEnemyCreateController;

		ClearStage(_spawner, "Map_1_25_State");
		EngineHost.Run(2.5f);

		// Clearing the stage marks map 1 cleared, raises the open-map count to 2, picks story 2
		// and brings up a story scene controller.
		Assert.Equal("Y", Key("MapClearState_1"));
		Assert.Equal("Count_2", Key("MapOpenCount"));
		Assert.Equal("Number_2", Key("StorySceneNumber"));
		Assert.NotNull(FindAny<csStorySceneController>());
	}

	[Fact]
	public void AHealSkillHealsWhatItsSkillRowGives()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		// The hero is built from its prefab and linked to the battle controller by hand, because
		// the heal skill is called without a battle round.
		GameObject _heroObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Character_Base");
		csHeroBase _hero = _heroObj.GetComponent<csHeroBase>();
		_hero.mMainController = _main;
		_hero.mMaxHp = 1000;
		_hero.mCurrHp = 100;

		// Skill_1 has SkillPer 150: an attack of 120 heals 120 x 2 = 240, and a heal bonus of 0.5 adds 120.
		_main.mSkillController.ActionSkillHeal("Skill_1", _heroObj, 120, 0.5f, null);

		// Worked: 100 + 240 + 120 = 460, which stays under the mMaxHp of 1000.
		Assert.Equal(460, _hero.mCurrHp);
	}

	[Fact]
	public void ABashHitsItsTargetForTheSkillDamageWithTheTeamBonus()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		csEnemyBase _enemy = _main.mEnemyCreateController.mEnemyContainer[0].GetComponent<csEnemyBase>();
		// 5000 HP keeps the enemy alive after the hit, so the HP it lost can be measured.
		_enemy.mMaxHp = 5000;
		_enemy.mCurrHp = 5000;
		_main.mSkillController.mSkillAdd = 0.1f;
		// The expected damage reads SkillPer from the Skill table instead of fixing it, so it
		// follows the table.
		int _per = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_5", "SkillPer"));

		_main.mSkillController.ActionSkillBash("Skill_5", true, _enemy.gameObject, null, 100, false, 0);

		// The percentage becomes a whole multiplier by rounding up. Worked: a SkillPer of 150
		// gives ceil(1.5) = 2, so 100 x 2 = 200 damage; an mSkillAdd of 0.1 then adds ceil(20) =
		// 20, for 220 in all.
		int _damage = (int)Mathf.Ceil(100 * Mathf.Ceil(_per * 0.01f));
		_damage += (int)Mathf.Ceil(_damage * 0.1f);
		Assert.Equal(5000 - _damage, _enemy.mCurrHp);
		// The hit also leaves the target stunned.
		Assert.True(_enemy.mIsStun);
	}

	[Fact]
	public void ATowerFloorEndsWhenItsCastleFallsAndTheRunEndsInTheClearPopup()
	{
		TestEnv.Fresh();
		csMainGameController _main = Battle();
		csEnemyCreateController _spawner = _main.mEnemyCreateController;
		// The "Wave" tower type is set before the castle battle starts, and a 0.1 s step lets the
		// field, castle included, spawn.
		_spawner.mTowerType = "Wave";
		_spawner.EnterCastleBattle();
		EngineHost.Step(0.1f);
		// First throws if no enemy has mIsCastle set, and that exception fails the test.
		csEnemyBase _castle = _spawner.mEnemyContainer.Select(go => go.GetComponent<csEnemyBase>()).First(e => e.mIsCastle);

		_castle.SubHp(1000000);
		// After the castle falls, 1.5 s of play moves the run to wave 2 and sets the gem count to
		// 2. It also writes the castle HP key, and the same castle object is no longer in its die
		// state.
		EngineHost.Run(1.5f);

		Assert.Equal("Wave_2", Key("WaveStage"));
		Assert.Equal("Count_2", Key("WaveGetGem"));
		Assert.Equal("Hp_1100", Key("CastleCurrentHp"));
		Assert.False(_castle.mDieState);

		// Running the whole mWaveTime ends the run: the clear popup appears and the gem count key
		// reads Count_0.
		EngineHost.Run(_spawner.mWaveTime);
		csTowerPopupController _popup = FindAny<csTowerPopupController>();
		Assert.NotNull(_popup);
		Assert.Equal("Count_0", Key("WaveGetGem"));
		// Ending from the popup takes the field off the special stage, and no castle is left among
		// the enemies.
		_popup.ButtonActionClearEnd();
		EngineHost.Step(0.1f);

		Assert.False(_spawner.IsSpecialStage());
		Assert.DoesNotContain(_spawner.mEnemyContainer, go => go.GetComponent<csEnemyBase>().mIsCastle);
	}

	[Fact]
	public void TheDevilDomeRunsItsOwnStagesAndGivesTheMapBackWhenTimeRunsOut()
	{
		TestEnv.Fresh();
		csPlayerSecure.GetInstance().SetString("StageNumber", "Number_3");
		csMainGameController _main = Battle();
		csEnemyCreateController _spawner = _main.mEnemyCreateController;
		// A dome time of 3 lets the 3.5 s run below reach the time-over popup.
		_spawner.mDavilTime = 3;

		// Entry with 12 is refused and entry with 7 is accepted. MapState keys count from zero, so
		// map 7 is MapState_6, just as map 2 is MapState_1 in the map tab test.
		Assert.False(_spawner.EnterDavilBattle("26", 12));
		Assert.True(_spawner.EnterDavilBattle("26", 7));
		Assert.True(_spawner.mIsDavilStage);
		Assert.Equal("Number_7", Key("MapNumber"));
		Assert.Equal("Battle", Key("MapState_6"));
		// A second entry while already in the dome is refused.
		Assert.False(_spawner.EnterDavilBattle("1", 7));

		EngineHost.Run(3.5f);
		csGoldMineClearController _over = FindAny<csGoldMineClearController>();
		Assert.True(_over.mTimeOverObj.activeSelf);
		// Confirming the time-over popup leaves the dome. It sets map 7 back to Wait, returns to
		// map 1 at the saved stage 3 and fills the field again.
		_over.ButtonActionOk();

		Assert.False(_spawner.mIsDavilStage);
		Assert.Equal("Wait", Key("MapState_6"));
		Assert.Equal(1, _spawner.mMapNumber);
		Assert.Equal("Number_3", Key("StageNumber"));
		Assert.NotEmpty(_spawner.mEnemyContainer);
	}

	[Fact]
	public void TheMapTabMovesTheFieldOnlyToAnOpenMap()
	{
		TestEnv.Fresh();
		// Two maps are open, and stage 1 of map 2 is marked "Y".
		csPlayerSecure.GetInstance().SetString("MapOpenCount", "Count_2");
		csPlayerSecure.GetInstance().SetString("Map_2_1_State", "Y");
		csMainGameController _main = Battle();
		Dictionary<string, string> _info = new Dictionary<string, string>();

		// RESULT "3" names a map past the open count of 2, so the field stays on map 1.
		_info["RESULT"] = "3";
		_main.mMapButtonController.Listener("ButtonReady", _info, null);
		Assert.Equal(1, _main.mEnemyCreateController.mMapNumber);

		_info["RESULT"] = "2";
		_main.mMapButtonController.Listener("ButtonReady", _info, null);
		// Map 2 is accepted, and with stage 1 marked "Y" the field lands on stage 2.
		Assert.Equal(2, _main.mEnemyCreateController.mMapNumber);
		Assert.Equal(2, _main.mEnemyCreateController.mStageNumber);
		// Map 1's zero-based state key goes back to Wait and map 2's key becomes Battle.
		Assert.Equal("Wait", Key("MapState_0"));
		Assert.Equal("Battle", Key("MapState_1"));
	}
}
