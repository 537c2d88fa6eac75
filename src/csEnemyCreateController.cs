using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawner and stage keeper of the battle scene. Stage s of map m is the Map row "Map_m_s":
/// MonsterCount enemies drawn from MonsterComing ("A_B", or "NULL"), then the BossComing enemy
/// unless it is "NULL". Enemy stats come from the Enemy row of each key, raised by the stage Level.
/// Clearing a stage writes "Map_m_s_State" and starts the next one; clearing the last stage of a
/// map goes on to the next map through the story scene. Towers, the devil dome, the lucky box and
/// event bosses are special stages fought on the same field.
/// </summary>
public class csEnemyCreateController : MonoBehaviour
{
	public csMainGameController mMainController;
	public csCamera mCamera;
	public Camera mUiCam;
	public Camera mMainCam;
	public Animator mMapAnim;
	public Transform mHpBarPanel;

	// Run-time lists and the ore: set by the battle, never in the scene.
	[System.NonSerialized]
	public List<GameObject> mHeroObj = new List<GameObject>();
	[System.NonSerialized]
	public List<GameObject> mEnemyContainer = new List<GameObject>();
	[System.NonSerialized]
	public GameObject mOreObj;

	public int mMapNumber = 1;
	public int mStageNumber = 1;
	public bool mBossStage;
	public bool mIsDavilStage;
	public bool mIsHeaven;
	public int mIngTimer;
	public int mDavilBossTime;
	public float mHeroRefreshHpTime = 6.0f;
	public float mHeroRefreshHpAdd;

	// Enemies standing on the field at once; the rest of a stage comes in as they fall.
	public int mFieldMaxCount = 3;
	// Seconds of a tower run, of a devil dome run and of a lucky box run.
	public int mWaveTime = 60;
	public int mDavilTime = 300;
	public int mLuckyBoxTime = 60;
	// Maps 1..mLastMap follow one another; higher map numbers are dungeons (devil dome, heaven).
	public int mLastMap = 6;
	// Tower the next EnterCastleBattle opens: "Wave" (castle), "Tree" or "Gold"; set by the map tab.
	public string mTowerType = "Wave";

	// "Map", "Wave", "Davil" or "LuckyBox".
	string mStageKind = "Map";
	List<string> mMonsterKeys = new List<string>();
	int mMonsterCount;
	int mCreateCount;
	string mBossKey = "NULL";
	bool mBossCreated;
	int mLevel = 1;
	GameObject mCastleObj;
	GameObject mEventBossObj;
	bool mAttSpdDown;
	int mSaveMap = 1;
	int mSaveStage = 1;
	string mLuckyStage = string.Empty;

	void Start()
	{
		BattleHeroHpRefreshSetting();

		// During the tutorial its last step starts the battle.
		string _tuto = csPlayerSecure.GetInstance().GetString("TutorialSate");
		if(_tuto == "Y")
		{
			CreateEnemySetting();
			CreateOreSetting();
		}
		GetAutoGoldSetting();
	}

	#region Stage

	/// <summary>
	/// Starts the stored map and stage ("MapNumber"/"StageNumber" = "Number_n"). A dungeon map left
	/// stored by an interrupted run gives way to the last open map; a stage that the Map table lacks
	/// falls back to map 1 stage 1.
	/// </summary>
	public void CreateEnemySetting()
	{
		mStageKind = "Map";
		mIsDavilStage = false;
		mIsHeaven = false;
		mMapNumber = GetNumber("MapNumber");
		mStageNumber = GetNumber("StageNumber");
		if(mMapNumber > mLastMap)
		{
			mMapNumber = GetCount("MapOpenCount", 1);
			if(mMapNumber > mLastMap)
			{
				mMapNumber = mLastMap;
			}
			mStageNumber = FirstStage(mMapNumber);
		}
		if(GetMapRow(mMapNumber, mStageNumber) == null)
		{
			mMapNumber = 1;
			mStageNumber = 1;
		}
		SaveMapState();
		StartStage();
	}

	/// <summary>
	/// Moves the field to map _map (called from the map tab), at its first stage not cleared yet.
	/// </summary>
	public void MapMove(int _map)
	{
		if(mStageKind != "Map")
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"), 3.0f);
			return;
		}
		if(_map > mLastMap || GetMapRow(_map, 1) == null)
		{
			return;
		}
		csPlayerSecure.GetInstance().SetString("MapState_" + (mMapNumber - 1).ToString(), "Wait");
		mMapNumber = _map;
		mStageNumber = FirstStage(_map);
		ClearField();
		SaveMapState();
		StartStage();
	}

	/// <summary>
	/// The first stage of _map not cleared yet, or its last stage.
	/// </summary>
	int FirstStage(int _map)
	{
		int _stage = 1;
		while(GetMapRow(_map, _stage + 1) != null && csPlayerSecure.GetInstance().GetString("Map_" + _map + "_" + _stage + "_State") == "Y")
		{
			_stage++;
		}
		return _stage;
	}

	void SaveMapState()
	{
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + mMapNumber);
		csPlayerSecure.GetInstance().SetString("StageNumber", "Number_" + mStageNumber);
		csPlayerSecure.GetInstance().SetString("MapState_" + (mMapNumber - 1).ToString(), "Battle");

		int _open = GetCount("MapOpenCount", 1);
		if(_open < mMapNumber)
		{
			csPlayerSecure.GetInstance().SetString("MapOpenCount", "Count_" + mMapNumber);
		}
		else if(csPlayerSecure.GetInstance().GetString("MapOpenCount") == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString("MapOpenCount", "Count_" + _open);
		}
	}

	void StartStage()
	{
		Dictionary<string, string> _row = GetMapRow(mMapNumber, mStageNumber);
		mMonsterKeys.Clear();
		mMonsterCount = 0;
		mCreateCount = 0;
		mBossKey = "NULL";
		mBossCreated = false;
		mBossStage = false;
		mLevel = 1;
		if(_row == null)
		{
			return;
		}
		if(_row["MonsterComing"] != "NULL")
		{
			mMonsterKeys.AddRange(_row["MonsterComing"].Split('_'));
			mMonsterCount = int.Parse(_row["MonsterCount"]);
		}
		mBossKey = _row["BossComing"];
		mLevel = int.Parse(_row["Level"]);
		mBossStage = mBossKey != "NULL";
		NextEnemy();
	}

	/// <summary>
	/// Fills the field up to mFieldMaxCount from the stage's monsters; once they are all out and
	/// gone the boss comes, and when nothing of the stage is left the stage is cleared.
	/// </summary>
	void NextEnemy()
	{
		while(mCreateCount < mMonsterCount && StageEnemyCount() < mFieldMaxCount)
		{
			string _key = mMonsterKeys[mCreateCount % mMonsterKeys.Count];
			mCreateCount++;
			CreateEnemy(_key, Random.Range(0.2f, 1.4f), false);
		}

		if(mCreateCount >= mMonsterCount && StageEnemyCount() == 0)
		{
			if(mBossStage && !mBossCreated)
			{
				mBossCreated = true;
				CreateEnemy(mBossKey, 1.2f, true);
			}
			else
			{
				StageClear();
			}
		}
	}

	int StageEnemyCount()
	{
		int _count = 0;
		for(int i = 0; i < mEnemyContainer.Count; i++)
		{
			if(mEnemyContainer[i] != null && mEnemyContainer[i] != mEventBossObj)
			{
				_count++;
			}
		}
		return _count;
	}

	/// <summary>
	/// Marks the stage cleared, drops the stage chest and goes on: next stage, or the next map's
	/// story after the last stage. A devil dome stage ends in its clear popup instead.
	/// </summary>
	void StageClear()
	{
		csPlayerSecure.GetInstance().SetString("Map_" + mMapNumber + "_" + mStageNumber + "_State", "Y");
		Dictionary<string, string> _row = GetMapRow(mMapNumber, mStageNumber);
		if(_row != null && _row.ContainsKey("Box") && _row["Box"] != "NULL")
		{
			float _per = float.Parse(_row["BoxPer"]);
			if(Random.Range(0.0f, 100.0f) < _per)
			{
				ChestDrop(_row["Box"]);
			}
		}

		// A dome's rows hold its two maps of 25 stages (the second entered at 26, open once 25 is cleared).
		if(GetMapRow(mMapNumber, mStageNumber + 1) != null && !(mStageKind == "Davil" && mStageNumber % 25 == 0))
		{
			mStageNumber++;
			if(mStageKind == "Map")
			{
				SaveMapState();
			}
			Invoke("StartStage", 2.0f);
		}
		else if(mStageKind == "Davil")
		{
			DavilClear();
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("MapClearState_" + mMapNumber, "Y");
			if(mMapNumber < mLastMap && GetMapRow(mMapNumber + 1, 1) != null)
			{
				if(GetCount("MapOpenCount", 1) < mMapNumber + 1)
				{
					csPlayerSecure.GetInstance().SetString("MapOpenCount", "Count_" + (mMapNumber + 1));
				}
				csPlayerSecure.GetInstance().SetString("StorySceneNumber", "Number_" + (mMapNumber + 1));
				Invoke("MoveNextMap", 2.0f);
			}
			else
			{
				// The last map keeps replaying its last stage.
				Invoke("StartStage", 2.0f);
			}
		}
	}

	void MoveNextMap()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneStory");
	}

	void ChestDrop(string _class)
	{
		csBGMManager.PlayEffect("Sound_0_12_box_drop");
		GameObject _chest = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestButton", string.Empty);
		_chest.transform.parent = mMainController.mChestAnchor;
		_chest.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_chest.transform.localPosition = new Vector3(397.0f, 0.0f, 0.0f);
		csChestButtonSetting _setting = _chest.GetComponent<csChestButtonSetting>();
		_setting.mMainController = mMainController;
		_setting.SettingImage(_class, mMapNumber, mMapNumber + "-" + mStageNumber);
		// The auto chest bought in the shop takes it as a tap on the chest would.
		if(csPlayerSecure.GetInstance().GetString("GetBoxAutoState") == "Y")
		{
			_setting.ButtonActionBoxGet();
		}
	}

	#endregion

	#region Enemies

	/// <summary>
	/// Builds an enemy of Enemy row _key at x = _posX: melee keys use char/Enemy_Base, ranged ones
	/// (EnemyType Arrow, Long or Ent) char/EnemyArrow_Base.
	/// </summary>
	GameObject CreateEnemy(string _key, float _posX, bool _boss)
	{
		Dictionary<string, string> _row = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", _key);
		string _type = _row["EnemyType"];
		string _prefab = "char/Enemy_Base";
		if(_type == "Arrow" || _type == "Long" || _type == "Ent")
		{
			_prefab = "char/EnemyArrow_Base";
		}
		GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_prefab, string.Empty);
		_obj.transform.localScale = new Vector3(0.26f, 0.26f, 1.0f);
		_obj.transform.position = new Vector3(_posX, 0.02f, 0.0f);

		csEnemyBase _enemy = _obj.GetComponent<csEnemyBase>();
		SettingEnemy(_enemy, _key, _row);
		_enemy.mEnemyType = _type;
		_enemy.mAttackType = _row["AttackType"];
		_enemy.mAttackCount = _row["AttackCount"];
		_enemy.mIsArrow = _type == "Long";
		_enemy.mIsEntAttack = _type == "Ent";
		_enemy.mSkillPer = int.Parse(_row["SkillPer"]);
		_enemy.mDamageDown = float.Parse(_row["DamageDown"]);
		_enemy.mMagicDamageDown = float.Parse(_row["MagicDamageDown"]);
		_enemy.mIsDevilStage = mIsDavilStage;
		_enemy.mIsHeaven = mIsHeaven;
		_enemy.mIsWaveStage = mStageKind == "Wave";
		if(_boss)
		{
			// The map's last stage holds its boss; other stage bosses are middle bosses.
			if(GetMapRow(mMapNumber, mStageNumber + 1) == null)
			{
				_enemy.mIsBoss = true;
				if(mCamera != null)
				{
					mCamera.BossAppeared(mMapNumber);
				}
			}
			else
			{
				_enemy.mIsMiddleBoss = true;
			}
		}
		if(mAttSpdDown)
		{
			_enemy.mAttackSpeed += 1.0f;
		}
		// Its move and attack frames, as a placed hero gets its own.
		_enemy.mAnimation.SpriteSetting();
		mEnemyContainer.Add(_obj);
		return _obj;
	}

	/// <summary>
	/// Stats shared by every kind of enemy. Att, MaxHp and Money grow by 10% of the row value for
	/// each stage level above 1, rounded up: Att 20 at level 3 gives 24.
	/// </summary>
	void SettingEnemy(csEnemyBase _enemy, string _key, Dictionary<string, string> _row)
	{
		_enemy.mMainController = mMainController;
		_enemy.mUiCam = mUiCam;
		_enemy.mMainCam = mMainCam;
		_enemy.mEnemyKey = _key;
		float _add = (mLevel - 1) * 0.1f;
		_enemy.mAttack = LevelValue(int.Parse(_row["Att"]), _add);
		_enemy.mMaxHp = LevelValue(int.Parse(_row["MaxHp"]), _add);
		_enemy.mCurrHp = _enemy.mMaxHp;
		_enemy.mMoney = LevelValue(int.Parse(_row["Money"]), _add);
		_enemy.mAttackSpeed = float.Parse(_row["AttSpeed"]);
		_enemy.mMoveSpeed = float.Parse(_row["MoveSpeed"]);
		_enemy.mRange = float.Parse(_row["Range"]);

		GameObject _bar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroHpBar", string.Empty);
		_bar.transform.parent = mHpBarPanel;
		_bar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		csHeroProgressBarController _hp = _bar.GetComponent<csHeroProgressBarController>();
		_hp.target = _enemy.mHpBarPos != null ? _enemy.mHpBarPos.transform : _enemy.transform;
		_hp.gameCamera = mMainCam;
		_hp.uiCamera = mUiCam;
		if(_hp.mMoneyObj != null)
		{
			_hp.mMoneyObj.SetActive(false);
		}
		_enemy.mHpBar = _hp;
		// The bar shows up with the first hit.
		_bar.SetActive(false);
	}

	// A target that stands on the field (castle, ore, lucky box) at _x.
	csEnemyBase CreateStandingEnemy(string _prefab, float _x)
	{
		GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_prefab, string.Empty);
		_obj.transform.localScale = new Vector3(0.26f, 0.26f, 1.0f);
		_obj.transform.position = new Vector3(_x, 0.02f, 0.0f);
		return _obj.GetComponent<csEnemyBase>();
	}

	// The stats of a standing target: it only takes hits.
	Dictionary<string, string> StandingStats(string _maxHp)
	{
		Dictionary<string, string> _stats = new Dictionary<string, string>();
		_stats.Add("Att", "0");
		_stats.Add("MaxHp", _maxHp);
		_stats.Add("Money", "0");
		_stats.Add("AttSpeed", "1");
		_stats.Add("MoveSpeed", "0");
		_stats.Add("Range", "0");
		return _stats;
	}

	// A popup of the center anchor.
	GameObject CenterPopup(string _prefab)
	{
		GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_prefab, string.Empty);
		_popup.transform.parent = mMainController.mAnchor_Center;
		_popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_popup.transform.localPosition = Vector3.zero;
		return _popup;
	}

	int LevelValue(int _value, float _add)
	{
		return _value + (int)Mathf.Ceil(_value * _add);
	}

	/// <summary>
	/// The gold heroes' ore ("Ore" row of the Enemy table) on a normal map; a new one is set up when
	/// the old one is destroyed.
	/// </summary>
	public void CreateOreSetting()
	{
		if(mOreObj == null && mStageKind == "Map")
		{
			Dictionary<string, string> _row = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", "Ore");
			csEnemyBase _ore = CreateStandingEnemy("char/Ore_Base", -1.3f);
			mOreObj = _ore.gameObject;
			_ore.mIsOre = true;
			int _level = mLevel;
			mLevel = 1;
			SettingEnemy(_ore, "Ore", _row);
			// The shop's gold mine bonus: GoldMinegoldPlusValue (0.1 a level) more gold for the broken ore.
			_ore.mMoney += Mathf.RoundToInt(_ore.mMoney * float.Parse(csCashItemInfoManager.GetInstance().GetItemCount("GoldMinegoldPlusValue")));
			mLevel = _level;
		}
	}

	/// <summary>
	/// An enemy (or the castle) has died: its honor (Enemy row Honor) and the quests counting it,
	/// then the next enemy or the stage clear. Ore deaths are handled by the ore itself.
	/// </summary>
	public void EnemyDie(GameObject _obj)
	{
		if(_obj == null)
		{
			return;
		}
		csEnemyBase _enemy = _obj.GetComponent<csEnemyBase>();
		if(_enemy.mIsCastle)
		{
			CastleDestroyed(_enemy);
			return;
		}
		if(_enemy.mIsOre)
		{
			return;
		}
		mEnemyContainer.Remove(_obj);

		Dictionary<string, string> _row = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", _enemy.mEnemyKey);
		if(_row == null)
		{
			_row = new Dictionary<string, string>();
		}
		if(_row.ContainsKey("Honor") && _row["Honor"] != "0")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", _row["Honor"], false);
			mMainController.RefreshCharge();
		}
		QuestCount(_enemy);
		if(_enemy.mIsBoss || _enemy.mIsMiddleBoss)
		{
			csWeekQuestController.GetInstance().SetQuestCount("1", 1);
		}

		if(_obj == mEventBossObj)
		{
			mEventBossObj = null;
			if(_row.ContainsKey("Box") && _row["Box"] != "NULL")
			{
				ChestDrop(_row["Box"]);
			}
			return;
		}

		if(mStageKind == "LuckyBox")
		{
			LuckyBoxClear();
		}
		else if(mStageKind == "Wave")
		{
			// Tower defenders keep coming back while the run lasts.
			if(mMonsterKeys.Count > 0)
			{
				CreateEnemy(mMonsterKeys[Random.Range(0, mMonsterKeys.Count)], Random.Range(0.0f, 1.4f), false);
			}
		}
		else
		{
			NextEnemy();
		}
	}

	/// <summary>
	/// "Monster" quests count kills of their EnemyKey, "Middle" quests kills of their boss (the
	/// record key or its Quest table EnemyKey).
	/// </summary>
	void QuestCount(csEnemyBase _enemy)
	{
		int _count = csPlayerInfoManager.GetInstance().GetQuestCount();
		for(int i = 0; i < _count; i++)
		{
			Dictionary<string, string> _quest = csPlayerInfoManager.GetInstance().GetQuestInfo(i);
			if(!_quest.ContainsKey("Type") || !_quest.ContainsKey("EnemyKey"))
			{
				continue;
			}
			bool _match = false;
			if(_quest["Type"] == "Monster")
			{
				_match = _quest["EnemyKey"] == _enemy.mEnemyKey;
			}
			else if(_quest["Type"] == "Middle" && (_enemy.mIsMiddleBoss || _enemy.mIsBoss))
			{
				_match = _quest["EnemyKey"] == _enemy.mEnemyKey
					|| csGameInfoController.GetInstance().GetItemXmlInfo("Quest", _quest["EnemyKey"], "EnemyKey") == _enemy.mEnemyKey;
			}
			if(_match)
			{
				int _target = int.Parse(_quest["Count"]);
				int _current = int.Parse(_quest["CurrentCount"]);
				if(_current < _target)
				{
					_current++;
					csPlayerInfoManager.GetInstance().SetQuestInfo(i, "CurrentCount", _current.ToString());
					if(_current >= _target && mMainController.mPopupController != null && mMainController.mPopupController.mQuestNewObj != null)
					{
						mMainController.mPopupController.mQuestNewObj.SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Destroys every enemy on the field (not the ore) and any pending stage start.
	/// </summary>
	void ClearField()
	{
		CancelInvoke("StartStage");
		for(int i = 0; i < mEnemyContainer.Count; i++)
		{
			if(mEnemyContainer[i] != null)
			{
				mEnemyContainer[i].GetComponent<csEnemyBase>().EnemyDestroy();
			}
		}
		mEnemyContainer.Clear();
		mEventBossObj = null;
		mCastleObj = null;
		mBossStage = false;
	}

	/// <summary>
	/// An event boss (by the first running event among Halloween, Christmas, New Year and
	/// Valentine) joins a normal stage. False while another event boss lives, in a special stage,
	/// or with no event running.
	/// </summary>
	public bool EventBossCreate()
	{
		if(mStageKind != "Map" || mEventBossObj != null)
		{
			return false;
		}
		string _key = string.Empty;
		if(csPlayerSecure.GetInstance().GetString("EVENT_HALLOWEEN") == "Y")
		{
			_key = "HalloweenBoss";
		}
		else if(csPlayerSecure.GetInstance().GetString("EVENT_CHRISTMAS") == "Y")
		{
			_key = "ChristmasBoss";
		}
		else if(csPlayerSecure.GetInstance().GetString("EVENT_NEWYEAR") == "Y")
		{
			_key = "NewYearBoss";
		}
		else if(csPlayerSecure.GetInstance().GetString("EVENT_VALENTINE") == "Y")
		{
			_key = "ValentineBoss";
		}
		if(_key == string.Empty)
		{
			return false;
		}

		mEventBossObj = CreateEnemy(_key, 1.2f, false);
		csEnemyBase _boss = mEventBossObj.GetComponent<csEnemyBase>();
		_boss.mIsBoss = true;
		_boss.mHalloweenBoss = _key == "HalloweenBoss";
		_boss.mChristmasBoss = _key == "ChristmasBoss";
		_boss.mNewYearBoss = _key == "NewYearBoss";
		_boss.mValentineBoss = _key == "ValentineBoss";
		if(mCamera != null)
		{
			mCamera.BossAppeared(mMapNumber);
		}
		return true;
	}

	/// <summary>
	/// Skill_81 slows every enemy's attacks by one second while it is on; only a change of state
	/// acts, so each +1 has exactly one -1.
	/// </summary>
	public void EnemyAttSpdDonwSetting(bool _state)
	{
		if(mAttSpdDown != _state)
		{
			mAttSpdDown = _state;
			for(int i = 0; i < mEnemyContainer.Count; i++)
			{
				if(mEnemyContainer[i] != null)
				{
					csEnemyBase _enemy = mEnemyContainer[i].GetComponent<csEnemyBase>();
					_enemy.mAttackSpeed += _state ? 1.0f : -1.0f;
				}
			}
		}
	}

	#endregion

	#region Heroes

	/// <summary>
	/// Dead heroes leave the battle list, so enemies and skills no longer pick them.
	/// </summary>
	public void HeroDie(GameObject _obj)
	{
		mHeroObj.Remove(_obj);
	}

	/// <summary>
	/// Heroes stopped for the castle explosion start fighting again.
	/// </summary>
	public void HeroRePlay()
	{
		for(int i = 0; i < mHeroObj.Count; i++)
		{
			if(mHeroObj[i] != null)
			{
				mHeroObj[i].GetComponent<csHeroBase>().StartUpdate();
			}
		}
	}

	void HeroStop()
	{
		for(int i = 0; i < mHeroObj.Count; i++)
		{
			if(mHeroObj[i] != null)
			{
				mHeroObj[i].GetComponent<csHeroBase>().ResetInfo();
			}
		}
	}

	/// <summary>
	/// The map 7 boss skill silences every hero until BossSkillSilenceEnd.
	/// </summary>
	public void BossSkillSilence()
	{
		for(int i = 0; i < mHeroObj.Count; i++)
		{
			if(mHeroObj[i] != null)
			{
				mHeroObj[i].GetComponent<csHeroBase>().HeroSilence();
			}
		}
	}

	public void BossSkillSilenceEnd()
	{
		for(int i = 0; i < mHeroObj.Count; i++)
		{
			if(mHeroObj[i] != null)
			{
				mHeroObj[i].GetComponent<csHeroBase>().HeroSilenceEnd();
			}
		}
	}

	void BattleHeroHpRefreshSetting()
	{
		string _level = csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level");
		if(_level != "0" && !IsInvoking("BattleHeroHpRefresh"))
		{
			Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
		}
	}

	/// <summary>
	/// Item_05 heals the hero with the lowest HP ratio every mHeroRefreshHpTime seconds: Value plus
	/// Value_Add per level above 1, then the Item_22 (+ Item_2_05) percent and mHeroRefreshHpAdd.
	/// </summary>
	void BattleHeroHpRefresh()
	{
		if(mHeroObj.Count != 0)
		{
			int _min = 0;
			for(int i = 1; i < mHeroObj.Count; i++)
			{
				csHeroBase _hero = mHeroObj[i].GetComponent<csHeroBase>();
				csHeroBase _minHero = mHeroObj[_min].GetComponent<csHeroBase>();
				if((float)_hero.mCurrHp / _hero.mMaxHp < (float)_minHero.mCurrHp / _minHero.mMaxHp)
				{
					_min = i;
				}
			}

			int _level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level"));
			int _heal = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value"));
			_heal += (_level - 1) * int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value_Add"));

			int _xtLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_22_Level"));
			if(_xtLevel > 0)
			{
				int _per = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value"));
				_per += (_xtLevel - 1) * int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value_Add"));
				int _artLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_05_Level"));
				if(_artLevel > 0)
				{
					_per += int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value"));
					_per += (_artLevel - 1) * int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value_Add"));
				}
				_heal += (int)(_heal * (_per * 0.01f));
			}
			if(mHeroRefreshHpAdd > 0.0f)
			{
				_heal += (int)(_heal * mHeroRefreshHpAdd);
			}
			// The shop's HP recovery boost: RefreshHp (0.5 a level) more.
			_heal += (int)(_heal * float.Parse(csCashItemInfoManager.GetInstance().GetItemCount("RefreshHp")));
			mHeroObj[_min].GetComponent<csHeroBase>().NaturalHeal(_heal, false, false);
		}
		Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
	}

	/// <summary>
	/// With auto gold on ("GetGoldAutoState" Y and Item_06 owned) every full gold meter is collected
	/// each "GetGoldAuto" seconds (100 until bought in the shop).
	/// </summary>
	public void GetAutoGoldSetting()
	{
		string _state = csPlayerSecure.GetInstance().GetString("GetGoldAutoState");
		string _item = csCashItemInfoManager.GetInstance().GetItemCount("Item_06_Level");
		if(_state == "Y" && _item != "0")
		{
			CancelInvoke("AutoGold");
			Invoke("AutoGold", AutoGoldTime());
		}
	}

	public void GetAutoGoldEnd()
	{
		CancelInvoke("AutoGold");
	}

	int AutoGoldTime()
	{
		int _time = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAuto"));
		if(_time <= 0)
		{
			_time = 100;
		}
		return _time;
	}

	void AutoGold()
	{
		for(int i = 0; i < mHeroObj.Count; i++)
		{
			if(mHeroObj[i] != null)
			{
				csHeroBase _hero = mHeroObj[i].GetComponent<csHeroBase>();
				if(_hero.mMoneyState)
				{
					_hero.Listener("Money");
				}
			}
		}
		Invoke("AutoGold", AutoGoldTime());
	}

	#endregion

	#region SpecialStage

	/// <summary>
	/// True during a tower run, the devil dome or the lucky box.
	/// </summary>
	public bool IsSpecialStage()
	{
		return mStageKind != "Map";
	}

	void SaveNormal()
	{
		mSaveMap = mMapNumber;
		mSaveStage = mStageNumber;
		CancelInvoke("StartStage");
		CancelInvoke("MoveNextMap");
		ClearField();
	}

	/// <summary>
	/// Back from a special stage to the normal map and stage it left.
	/// </summary>
	void RestoreNormal()
	{
		CancelInvoke("WaveTimer");
		CancelInvoke("DavilTimer");
		ClearField();
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + mSaveMap);
		csPlayerSecure.GetInstance().SetString("StageNumber", "Number_" + mSaveStage);
		CreateEnemySetting();
		CreateOreSetting();
		HeroRePlay();
	}

	/// <summary>
	/// Tower run of mTowerType: the castle (tree, gold top) of the stored floor with its stored HP,
	/// defended by the floor row's MonsterComing; the run lasts mWaveTime seconds.
	/// </summary>
	public void EnterCastleBattle()
	{
		if(mStageKind != "Map")
		{
			return;
		}
		SaveNormal();
		mStageKind = "Wave";

		Dictionary<string, string> _row = TowerRow();
		mLevel = 1;
		mMonsterKeys.Clear();
		if(_row.ContainsKey("MonsterComing") && _row["MonsterComing"] != "NULL")
		{
			mMonsterKeys.AddRange(_row["MonsterComing"].Split('_'));
			int _count = int.Parse(_row["MonsterCount"]);
			for(int i = 0; i < _count; i++)
			{
				CreateEnemy(mMonsterKeys[i % mMonsterKeys.Count], Random.Range(0.0f, 1.4f), false);
			}
		}

		csEnemyBase _castle = CreateStandingEnemy("char/Castle_Base", -1.2f);
		mCastleObj = _castle.gameObject;
		_castle.mIsCastle = true;
		_castle.mIsChristmasTree = mTowerType != "Wave";
		_castle.mIsGoldTop = mTowerType == "Gold";
		SettingEnemy(_castle, mTowerType, StandingStats(_row["Hp"]));
		string _hp = csPlayerSecure.GetInstance().GetString(TowerKey("CurrentHp")).Replace("Hp_", string.Empty);
		if(_hp != string.Empty)
		{
			_castle.mCurrHp = int.Parse(_hp);
		}
		mEnemyContainer.Add(mCastleObj);

		mIngTimer = 0;
		Invoke("WaveTimer", 1.0f);
	}

	void WaveTimer()
	{
		mIngTimer++;
		if(mIngTimer >= mWaveTime)
		{
			WaveRunEnd();
		}
		else
		{
			Invoke("WaveTimer", 1.0f);
		}
	}

	/// <summary>
	/// The castle of this floor fell: its Gem and Honor are added to the run's rewards and the next
	/// floor's castle rises after the explosion; after the last floor the tower is all clear.
	/// </summary>
	void CastleDestroyed(csEnemyBase _castle)
	{
		csWeekQuestController.GetInstance().SetQuestCount("7", 1);
		Dictionary<string, string> _row = TowerRow();
		AddCount("WaveGetGem", int.Parse(_row["Gem"]));
		AddCount("WaveGetHonor", int.Parse(_row["Honor"]));

		int _floor = TowerFloor() + 1;
		Dictionary<string, string> _next = csPlayerInfoManager.GetInstance().GetXmlData(TowerTable(), _floor.ToString());
		if(_next != null && _next.ContainsKey("Hp"))
		{
			csPlayerSecure.GetInstance().SetString(TowerKey("Stage"), "Wave_" + _floor);
			csPlayerSecure.GetInstance().SetString(TowerKey("CurrentHp"), "Hp_" + _next["Hp"]);
			_castle.mMaxHp = int.Parse(_next["Hp"]);
			_castle.mCurrHp = _castle.mMaxHp;
			HeroStop();
			if(_castle.mCastleAnim != null)
			{
				_castle.mCastleAnim.SetTrigger("Boom");
			}
			Invoke("CastleRebuild", 1.0f);
		}
		else
		{
			csPlayerSecure.GetInstance().SetString(TowerKey("StageAllClear"), "Y");
			WaveRunEnd();
		}
	}

	void CastleRebuild()
	{
		if(mCastleObj != null)
		{
			csEnemyBase _castle = mCastleObj.GetComponent<csEnemyBase>();
			_castle.mHpBar.SetHpProgressBar(_castle.mMaxHp, _castle.mCurrHp);
			mCastleObj.GetComponent<csEnemyController>().CastleBoomEnd();
		}
	}

	/// <summary>
	/// The run is over (time out or all clear): the field stops and the tower popup shows the
	/// rewards; its OK button comes back through WaveMapEnd.
	/// </summary>
	void WaveRunEnd()
	{
		CancelInvoke("WaveTimer");
		CancelInvoke("CastleRebuild");
		HeroStop();
		ClearField();

		GameObject _popup = CenterPopup("ui/TowerPanel");
		csTowerPopupController _tower = _popup.GetComponent<csTowerPopupController>();
		_tower.mMainController = mMainController;
		_tower.mTreeState = mTowerType == "Tree";
		_tower.mGoldTopState = mTowerType == "Gold";
		mMainController.mPopupState = true;
		_tower.ShowClearPopup(mTowerType == "Tree", mTowerType == "Gold");
	}

	public void WaveMapEnd()
	{
		if(mStageKind == "Wave")
		{
			mStageKind = "Map";
			RestoreNormal();
		}
	}

	string TowerTable()
	{
		return mTowerType;
	}

	string TowerKey(string _name)
	{
		if(mTowerType == "Tree")
		{
			return "Tree" + _name;
		}
		else if(mTowerType == "Gold")
		{
			return "GoldTop" + _name;
		}
		if(_name == "CurrentHp")
		{
			return "CastleCurrentHp";
		}
		return "Wave" + _name;
	}

	int TowerFloor()
	{
		string _floor = csPlayerSecure.GetInstance().GetString(TowerKey("Stage")).Replace("Wave_", string.Empty);
		if(_floor == string.Empty)
		{
			return 1;
		}
		return int.Parse(_floor);
	}

	Dictionary<string, string> TowerRow()
	{
		return csPlayerInfoManager.GetInstance().GetXmlData(TowerTable(), TowerFloor().ToString());
	}

	/// <summary>
	/// Devil dome (_mapNumber 7) or heaven (any other) stage _stage, the Map row "Map_map_stage";
	/// false when another special stage runs or the row does not exist.
	/// </summary>
	public bool EnterDavilBattle(string _stage, int _mapNumber)
	{
		int _stageNumber = int.Parse(_stage);
		if(mStageKind != "Map" || GetMapRow(_mapNumber, _stageNumber) == null)
		{
			return false;
		}
		SaveNormal();
		mStageKind = "Davil";
		mIsDavilStage = true;
		mIsHeaven = _mapNumber != 7;
		mMapNumber = _mapNumber;
		mStageNumber = _stageNumber;
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + mMapNumber);
		csPlayerSecure.GetInstance().SetString("MapState_" + (mMapNumber - 1).ToString(), "Battle");
		StartStage();

		mDavilBossTime = 0;
		Invoke("DavilTimer", 1.0f);
		return true;
	}

	void DavilTimer()
	{
		mDavilBossTime++;
		int _limit = mStageKind == "LuckyBox" ? mLuckyBoxTime : mDavilTime;
		if(mDavilBossTime >= _limit)
		{
			TimeOver();
		}
		else
		{
			Invoke("DavilTimer", 1.0f);
		}
	}

	void DavilClear()
	{
		CancelInvoke("DavilTimer");
		HeroStop();
		StartCoroutine(DavilRankSign(mStageNumber));
		GameObject _popup = CenterPopup("ui/DavilDomClearPanel");
		csDavilDomClearPopup _clear = _popup.GetComponent<csDavilDomClearPopup>();
		_clear.mEnemyCreateController = this;
		_clear.ShowPopup(mMapNumber);
	}

	/// <summary>
	/// Devil dome or lucky box time ran out: the field stops and the time-over popup leads back
	/// through GoldMineClear.
	/// </summary>
	void TimeOver()
	{
		CancelInvoke("DavilTimer");
		HeroStop();
		ClearField();
		if(mStageKind == "Davil")
		{
			StartCoroutine(DavilRankSign(mStageNumber - 1));
		}
		GameObject _popup = CenterPopup("ui/GoldMineClearPanel");
		csGoldMineClearController _over = _popup.GetComponent<csGoldMineClearController>();
		_over.mEnemyCreateController = this;
		_over.mTimeOverObj.SetActive(true);
		_over.mFailObj.SetActive(false);
	}

	/// <summary>
	/// Posts the last stage cleared in the dome to its ranking ("M" devil dome, "C" heaven, as the
	/// entry popup's rank button shows them); nothing without a cloud user id or a cleared stage.
	/// </summary>
	System.Collections.IEnumerator DavilRankSign(int _floor)
	{
		string _uid = csStringUtill.GetUniqueKeyCloud();
		if(_uid != string.Empty && _floor > 0)
		{
			WWWForm _form = new WWWForm();
			_form.AddField("userId", _uid);
			_form.AddField("rankGb", mMapNumber == 7 ? "M" : "C");
			_form.AddField("rankFloor", _floor.ToString());
			_form.AddField("rankTime", mDavilBossTime.ToString());
			WWW _www = new WWW("http://api.game.example:8888/rank/userResult", _form);
			yield return _www;
		}
	}

	/// <summary>
	/// Leaves the devil dome or lucky box (clear or time-over popup OK) for the normal map.
	/// </summary>
	public void GoldMineClear()
	{
		if(mStageKind == "Davil" || mStageKind == "LuckyBox")
		{
			if(mStageKind == "Davil")
			{
				csPlayerSecure.GetInstance().SetString("MapState_" + (mMapNumber - 1).ToString(), "Wait");
			}
			mStageKind = "Map";
			mIsDavilStage = false;
			mIsHeaven = false;
			RestoreNormal();
		}
	}

	/// <summary>
	/// Lucky box stage _stage: one box of LuckBox "luckybox_n" MaxHp to break within mLuckyBoxTime.
	/// </summary>
	public void EnterLuckyBox(string _stage)
	{
		if(mStageKind != "Map")
		{
			return;
		}
		SaveNormal();
		mStageKind = "LuckyBox";
		mLuckyStage = _stage;
		Dictionary<string, string> _row = csGameInfoController.GetInstance().GetItemXmlInfo("LuckBox", "luckybox_" + _stage);

		csEnemyBase _enemy = CreateStandingEnemy("char/LuckyBox_Base", 0.8f);
		_enemy.mIsGold = true;
		mLevel = 1;
		SettingEnemy(_enemy, "LuckyBox", StandingStats(_row["MaxHp"]));
		mEnemyContainer.Add(_enemy.gameObject);

		mDavilBossTime = 0;
		Invoke("DavilTimer", 1.0f);
	}

	/// <summary>
	/// The box broke: the stage is cleared and its chest (LuckBox row Box) goes to the chests.
	/// </summary>
	void LuckyBoxClear()
	{
		CancelInvoke("DavilTimer");
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_" + mLuckyStage + "_Clear", "Y");
		string _class = csGameInfoController.GetInstance().GetItemXmlInfo("LuckBox", "luckybox_" + mLuckyStage, "Box");
		mMainController.BoxGet(null, _class, 30, "LuckyBox", true);
		GoldMineClear();
	}

	#endregion

	Dictionary<string, string> GetMapRow(int _map, int _stage)
	{
		return csPlayerInfoManager.GetInstance().GetXmlData("Map", "Map_" + _map + "_" + _stage);
	}

	int GetNumber(string _key)
	{
		string _value = csPlayerSecure.GetInstance().GetString(_key).Replace("Number_", string.Empty);
		if(_value == string.Empty)
		{
			return 1;
		}
		return int.Parse(_value);
	}

	int GetCount(string _key, int _default)
	{
		string _value = csPlayerSecure.GetInstance().GetString(_key).Replace("Count_", string.Empty);
		if(_value == string.Empty)
		{
			return _default;
		}
		return int.Parse(_value);
	}

	void AddCount(string _key, int _add)
	{
		csPlayerSecure.GetInstance().SetString(_key, "Count_" + (GetCount(_key, 0) + _add));
	}
}
