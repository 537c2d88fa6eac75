/*
 * Runs the house scene. Start spawns one HouseHeroBase object per saved house hero into
 * mHouseHeroList, whose positions match house indexes and which csArbeitController scans. It also
 * brings the saved "HouseHeroCount" in line with the manager's count, unlocks the dungeon object
 * and, on a device not reported as rooted, reports achievements once. Listener turns the
 * "MoveMent" event into a scene load, and the Google buttons open Play Games screens or start
 * sign-in. The test buttons write hero, item, map, event and currency values straight into the
 * player stores.
 */
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class csHouseController : csEventReceiver
{
    public csMainGameController mMainController;
    public List<GameObject> mHouseHeroList = new List<GameObject>();
    public csHeroButtonController mHeroButtonController;
    public Camera mUiCam;
    public Camera mMainCam;
    public GameObject mUnderBlackCover;
    public UISprite mDragSprite;
    public bool mPopupState;
    /// <summary>
    /// Read by Listener: mSceneMoveState decides whether a scene is loaded, and mDragonMoveState
    /// picks the dragon scene over the battle scene.
    /// </summary>
    public bool mSceneMoveState;
    public bool mDragonMoveState;
    public GameObject mDungeonLockObj;
    public GameObject mGoogleButton;
    int mHouseCount;
    //테스트 코드
    public UILabel mTestHeroAtk;
    public UILabel mTestHeroHp;
    public UILabel mTestItemAtk;
    public UILabel mTestItemHp;
    public UILabel mTestHeroIndexLabel;
    public UILabel mTestHeroGradeLabel;
    public UILabel mTestHeroCountLabel;
    public UILabel mTestHeroLevelLabel;
    public UILabel mTestMapNumber;
    public UILabel mTestMapStage;
    public UILabel mTestEventKey;

    /// <summary>
    /// Item index and level used by ButtonActionTestItemAdd to build an "Item_Type_&lt;index&gt;"
    /// record.
    /// </summary>
    public string mTestItemIndex = string.Empty;
    public string mTestItemLevel = "1";

    /// <summary>
    /// The hero fields are shown in labels at Start and read back from those labels by
    /// ButtonActionTestHeroAdd.
    /// </summary>
    public string mTestHeroIndex = string.Empty;
    public string mTestHeroGrade = "0";
    public string mTestHeroCount = "0";
    public string mTestHeroLevel = "0";

    /// <summary>
    /// Written as the "YearSalary" value by ButtonActionTestYearSalary.
    /// </summary>
    public string mYearSalary = "0";

    // Start is called before the first frame update
    void Start()
    {
        mTestHeroIndexLabel.text = mTestHeroIndex;
        mTestHeroGradeLabel.text = mTestHeroGrade;
        mTestHeroCountLabel.text = mTestHeroCount;
        mTestHeroLevelLabel.text = mTestHeroLevel;
        // The manager's house hero count wins: the saved "Count_N" value, read as 0 when missing,
        // is overwritten when it differs.
        mHouseCount = csPlayerInfoManager.GetInstance().GetHouseHeroCount();
        string _heroCount = csPlayerSecure.GetInstance().GetString("HouseHeroCount");
        _heroCount = _heroCount.Replace("Count_", string.Empty);
        if (_heroCount == string.Empty)
        {
            _heroCount = "0";
        }
        int _count = int.Parse(_heroCount);
        if (mHouseCount != _count)
        {
            _count = mHouseCount;
            csPlayerSecure.GetInstance().SetString("HouseHeroCount", "Count_" + _count.ToString());
        }
        for (int i = 0; i < mHouseCount; i++)
        {
            string _class = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i,"Class");
            string _index = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i, "ImageIndex");
            GameObject _HouseHero = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/HouseHeroBase", string.Empty);
            // Each hero starts at a random x between -0.8 and 0.8 on the y = 0 line.
            float _xPos = Random.Range(-0.8f, 0.8f);
            _HouseHero.transform.position = new Vector3(_xPos, 0, 0);
            csHouseHeroController _HC = _HouseHero.GetComponent<csHouseHeroController>();
            string _key= csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i, "Key");
            // ImageIndex is padded to two digits, so "7" becomes "07".
            if(_index.Length==1)
            {
                _index = "0" + _index;
            }
            _HC.mPackerString = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "Packer");
            _HC.mClass = _class;
            _HC.mImageIndex = _index;
            _HC.mHouseContoller = this;
            _HC.mIconName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "Icon");
            // mHouseIndex is the hero's position both in mHouseHeroList and in the saved house
            // hero records; RefreshHero restores this after the count changes.
            _HC.mHouseIndex = i;
            _HC.mUiCam = mUiCam;
            _HC.mMainCam = mMainCam;
            mHouseHeroList.Add(_HouseHero);
        }
        // The dungeon lock object is hidden once map 6 stage 1 is marked cleared.
        string _DungeonState = csPlayerSecure.GetInstance().GetString("Map_6_1_State");
        if (_DungeonState == "Y")
        {
            mDungeonLockObj.SetActive(false);
        }

        // The achievement pass is skipped on rooted devices, and it runs only until
        // GoogleAchievementsCheck sets "GoogleAchState_6_21".
        if (!csAndroidPlugInManager.GetInstance().IsRootingPhone())
        {
            string _googleAchState = csPlayerSecure.GetInstance().GetString("GoogleAchState_6_21");
            if (_googleAchState != "Y")
            {
                GoogleAchievementsCheck();
            }
        }
    }

    void GoogleAchievementsCheck()
    {
        //재산1000만
        string _yearSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
        // int.Parse needs the count as plain digits; the three salary tiers are checked
        // separately, so a value of 150000000 reports the first two.
        int _yearSalaryValue = int.Parse(_yearSalary);
        if (_yearSalaryValue >= 10000000)
        {
            csGoogleplayGameServiceManager.GoogleAchievement(100, "YOUR_ACHIEVEMENT_ID_1");
        }

        //재산1억
        if (_yearSalaryValue >= 100000000)
        {
            csGoogleplayGameServiceManager.GoogleAchievement(100, "YOUR_ACHIEVEMENT_ID_2");
        }
        //재산20억
        if (_yearSalaryValue >= 2000000000)
        {
            csGoogleplayGameServiceManager.GoogleAchievement(100, "YOUR_ACHIEVEMENT_ID_3");
        }
        //메인 스테이지 Stage_1 클리어
        string _mapclear = csPlayerSecure.GetInstance().GetString("MapClearState_1");
        if (_mapclear == "Y")
        {
            csGoogleplayGameServiceManager.GoogleAchievement(100, "YOUR_ACHIEVEMENT_ID_4");
        }
        //Lord 마설리안 극복
        string _mapDungeon = csPlayerSecure.GetInstance().GetString("Map_6_25_State");
        if (_mapDungeon == "Y")
        {
            csGoogleplayGameServiceManager.GoogleAchievement(100, "YOUR_ACHIEVEMENT_ID_5");
        }

        //월드보스(crimson dragon) 클리어
        bool _isClear = true;
        // All six maps must have stage 25 marked "Y"; the loop stops at the first one that is not.
        for (int i = 1; i <= 6; i++)
        {
            string _mapClear = csPlayerSecure.GetInstance().GetString("Map_" + i.ToString() + "_25_State");
            if (_mapClear != "Y")
            {
                _isClear = false;
                break;
            }
        }
        if (_isClear)
        {
            csGoogleplayGameServiceManager.GoogleAchievement(100, "YOUR_ACHIEVEMENT_ID_6");
        }
        //Fairy 모트 극복
        string _mapDungeon_8 = csPlayerSecure.GetInstance().GetString("Map_7_50_State");
        if (_mapDungeon_8 == "Y")
        {
            csGoogleplayGameServiceManager.GoogleAchievement(100, "YOUR_ACHIEVEMENT_ID_7");
        }
        //고블린을 모두 극복하기
        string _mapGoblin = csPlayerSecure.GetInstance().GetString("Map_8_50_State");
        if (_mapGoblin == "Y")
        {
            csGoogleplayGameServiceManager.GoogleAchievement(100, "YOUR_ACHIEVEMENT_ID_8");
        }

        // The flag is set whether or not any achievement was reported, so Start does not call this
        // again and achievements reached later are not reported from here.
        csPlayerSecure.GetInstance().SetString("GoogleAchState_6_21", "Y");
    }

    /// <summary>
    /// Renumbers mHouseIndex to list positions for the manager's current count; mHouseHeroList must
    /// hold at least that many objects.
    /// </summary>
    public void RefreshHero()
    {
        mHouseCount = csPlayerInfoManager.GetInstance().GetHouseHeroCount();
        for (int i = 0; i < mHouseCount; i++)
        {
            mHouseHeroList[i].GetComponent<csHouseHeroController>().mHouseIndex = i;
        }
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        // Only the "MoveMent" tag is handled; any other tag is ignored.
        if (_tag == "MoveMent")
        {
            if (mSceneMoveState)
            {
                if (!mDragonMoveState)
                {
                    // HouseState is set to "N" before going to the battle scene; the dragon scene
                    // is loaded without changing it.
                    csPlayerSecure.GetInstance().SetString("HouseState", "N");
                    SceneManager.LoadScene("SceneBattle");
                }
                else
                {
                    SceneManager.LoadScene("SceneDragon");
                }
            }
            else
            {
                // With no scene move pending, the move animation object is only hidden.
                mMainController.mSceneMoveAnim.gameObject.SetActive(false);
            }
        }
    }

    public void ButtonactionLeaderBoard()
    {
        // Rooted devices get no response. Otherwise a signed-out user is sent to sign-in and a
        // signed-in user sees the leaderboard, which needs Social.Active to be a PlayGamesPlatform
        // or the cast throws.
        if (!csAndroidPlugInManager.GetInstance().IsRootingPhone())
        {
            Debug.Log("Rooting");
            csBGMManager.PlayEffect("Sound_0_01_button1");
            if (!Social.localUser.authenticated)
            {
                Debug.Log("Google Login Fail");
                GPGSMng.GetInstance().LoginGPGS();
            }
            else
            {
                Debug.Log("ShowLeaderboard");
                ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
            }
        }

    }

    public void ButtonActionAchievements()
    {
        // Same gating as the leaderboard button, ending in the achievements screen.
        if (!csAndroidPlugInManager.GetInstance().IsRootingPhone())
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");
            if (!Social.localUser.authenticated)
            {
                GPGSMng.GetInstance().LoginGPGS();
            }
            else
            {
                ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
            }
        }
    }


    public void ButtonActionTestItemAdd()
    {
        Dictionary<string, string> _Dic = new Dictionary<string, string>();
        // The new item gets upgrade value 0, and its key is "Item_Type_" plus the typed index.
        _Dic.Add("Key", "Item_Type_"+mTestItemIndex);
        _Dic.Add("Level", mTestItemLevel);
        _Dic.Add("UpgradeValue", "0");
        csGameInfoController.GetInstance().AddItemInfo("Item", _Dic, false);
    }

    public void ButtonActionTestHeroAdd()
    {
        // The label texts are copied into the fields first, so the values typed in the UI are the
        // ones used.
        mTestHeroIndex = mTestHeroIndexLabel.text;
        mTestHeroGrade = mTestHeroGradeLabel.text;
        mTestHeroCount = mTestHeroCountLabel.text;
        mTestHeroLevel = mTestHeroLevelLabel.text;
        string _key = "Hero_" + mTestHeroIndex;
        int _index = csPlayerInfoManager.GetInstance().HaveHeroState(_key);
        // -1 means the hero is not owned, so a full record is built from its XML data; otherwise
        // only HeroCount grows, so 2 owned plus a typed 3 gives 5.
        if (_index == -1)
        {
            Dictionary<string, string> _Dic = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key);
            Dictionary<string, string> _heroDic = new Dictionary<string, string>();
            _heroDic.Add("Key", _key);
            _heroDic.Add("Level", mTestHeroLevel);
            _heroDic.Add("BattleState", "Ready");
            _heroDic.Add("CurrentDieTimeIng", "0");
            csPlayerSecure.GetInstance().SetString("DieTimeIng_" + _key, "Time_0");
            _heroDic.Add("DieServerTime", "0");
            _heroDic.Add("AttackType", _Dic["AttackType"]);
            _heroDic.Add("AttackCount", _Dic["AttackCount"]);
            _heroDic.Add("HeroLockState", "UnLock");
            // Short and Sturn map to the trigger "Attack" and Spear to "Degger", all with the
            // Character_Base prefab; Gold uses "Attack" with CharacterGold_Base.
            if (_Dic["AttackType"] == "Short" || _Dic["AttackType"] == "Sturn" || _Dic["AttackType"] == "Spear")
            {
                if (_Dic["AttackType"] == "Short" || _Dic["AttackType"] == "Sturn")
                {
                    _heroDic.Add("AttackTriger", "Attack");
                }
                else if (_Dic["AttackType"] == "Spear")
                {
                    _heroDic.Add("AttackTriger", "Degger");
                }
                _heroDic.Add("HeroObjName", "char/Character_Base");
            }
            else if (_Dic["AttackType"] == "Gold")
            {
                _heroDic.Add("AttackTriger", "Attack");
                _heroDic.Add("HeroObjName", "char/CharacterGold_Base");
            }
            else
            {
                // Long, Magic and Bullet get the triggers "Arrow", "Magic" and "Bullet"; any other
                // type gets no AttackTriger entry but still gets the CharacterArrow_Base prefab.
                if (_Dic["AttackType"] == "Long")
                {
                    _heroDic.Add("AttackTriger", "Arrow");
                }
                else if (_Dic["AttackType"] == "Magic")
                {
                    _heroDic.Add("AttackTriger", "Magic");
                }
                else if (_Dic["AttackType"] == "Bullet")
                {
                    _heroDic.Add("AttackTriger", "Bullet");
                }
                _heroDic.Add("HeroObjName", "char/CharacterArrow_Base");
            }
            // Current HP starts full, stored as "Hp_" plus MaxHp, and the die-time counter starts
            // at "Time_0".
            csPlayerSecure.GetInstance().SetString("CurrentHp_" + _key, "Hp_" + _Dic["MaxHp"]);
            _heroDic.Add("DieTimeAddCount", "0");
            _heroDic.Add("CurrentDieTime", _Dic["DieTime"]);
            _heroDic.Add("HeroCount", mTestHeroCount);
            _heroDic.Add("HeroUpGradeCount", mTestHeroGrade);
            _heroDic.Add("Class", _Dic["Class"]);
            csPlayerInfoManager.GetInstance().AddHeroInfoDic(_heroDic, false);
        }
        else
        {
            int _count = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(_index, "HeroCount"));
            _count += int.Parse(mTestHeroCount);
            csPlayerInfoManager.GetInstance().SetHeroInfo(_index, "HeroCount", _count.ToString(), false);
        }
    }

    public void ButtonActionTestHeroStatusAtk()
    {
        // Each status button stores its label text under its own test key.
        string _value = mTestHeroAtk.text;
        csPlayerSecure.GetInstance().SetString("TestHeroStatusAtk", _value);
    }

    public void ButtonActionTestHeroStatusHp()
    {
        string _value = mTestHeroHp.text;
        csPlayerSecure.GetInstance().SetString("TestHeroStatusHp", _value);
    }

    public void ButtonActionTestItemStatusAtk()
    {
        string _value =mTestItemAtk.text;
        csPlayerSecure.GetInstance().SetString("TestItemStatusAtk", _value);
    }

    public void ButtonActionTestItemStatusHp()
    {
        string _value =mTestItemHp.text;
        csPlayerSecure.GetInstance().SetString("TestItemStatusHp", _value);
    }

    public void ButtonActionTestYearSalary()
    {
        csPlayerSecure.GetInstance().SetString("YearSalary", mYearSalary);
    }

    public void ButtonActionTestMapClear()
    {
        // Marks the typed map and stage as cleared and the typed map as cleared; for example, map
        // 6 stage 25 sets "Map_6_25_State" and "MapClearState_6".
        csPlayerSecure.GetInstance().SetString("Map_" + mTestMapNumber.text + "_" + mTestMapStage.text + "_State", "Y");
        csPlayerSecure.GetInstance().SetString("MapClearState_" + mTestMapNumber.text, "Y");
    }
    //test
    public void ButtonActionTestEvent()
    {
        // Every listed event flag is set to "N" first, so after the typed key is set to "Y" it is
        // the only one of these that is on.
        csPlayerSecure.GetInstance().SetString("EVENT_HALLOWEEN", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_CHRISTMAS", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_XMAS2016_BUY", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_NEWYEAR", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_LUCKYBOX", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_VALENTINE", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_GEMUSE", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_BIG_THREE", "N");
        csPlayerSecure.GetInstance().SetString("EVENT_RIDDLEBOX", "N");
        string _key = mTestEventKey.text;
        csPlayerSecure.GetInstance().SetString(_key, "Y");
    }

    public void ButtonActionTestDarkGem()
    {
        // Adds 500 to "CurrentDarkGem".
        csCashItemInfoManager.GetInstance().AddItemCount("CurrentDarkGem", "500", false);
    }

}
