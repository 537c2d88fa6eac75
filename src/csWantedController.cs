/*
 * Runs one timed boss fight against a single "wanted" boss hero, from the intro to a win or a
 * time-out. Start reads the boss key and its data row, then picks a melee or ranged prefab and
 * fills in the name, sprite and timer label. Listener events move the flow forward: "GameStart"
 * spawns the boss through CreateWanted, which scales its stats in HeroValueSetting. It also starts
 * the one-second WantedTimeRefresh loop, which ends in either the fail panel or WantedEnemyDie.
 * The boss's remaining HP is saved as "WantedHp" on both outcomes, and HeroValueSetting reads it
 * back on the next fight.
 */
using System.Collections.Generic;
using UnityEngine;

public class csWantedController : csEventReceiver
{
    public csMainGameController mMainController = null;

    public Camera mUiCam = null;
    public Camera mMainCam = null;

    public Transform mHeroHpbarPanel = null;

    public Animator mMapMoveAnim = null;

    public UILabel mBossName = null;
    public UISprite mBossSprie = null;
    public UILabel mBossHpLabel = null;

    public Animator mMapAnim = null;

    public csHeroBase mWantedBase = null;

    public UILabel mTimeLabel = null;
    /// <summary>
    /// Length of the fight in seconds; mIngTime counts the seconds elapsed, so the label shows
    /// mTime minus mIngTime.
    /// </summary>
    int mTime = 120;
    int mIngTime = 0;

    public string mWantedKey = string.Empty;
    public Dictionary<string, string> mXml = new Dictionary<string, string>();

    /// <summary>
    /// Fixed level and enchant step used by HeroValueSetting to scale the boss's base stats.
    /// </summary>
    int mWantedLevel = 100;
    int mWantedStrongLevel = 10;

    public List<GameObject> mHeroObj = new List<GameObject>();
    public List<GameObject> mEnemyContainer = new List<GameObject>();

    public UISlider mEnemyHpBar = null;

    public float mDamageDown = 0.0f;
    public float mMagicDamageDown = 0.0f;

    public GameObject mWantedObj = null;

    public GameObject mStartObj = null;
    public GameObject mStartCover = null;

    public float mHeroRefreshHpTime = 6.0f;

    string mObjNaem = string.Empty;
    /// <summary>
    /// Multiplier applied to the boss's scaled HP, which gives it a very large health pool.
    /// </summary>
    int mWantedHpAddValue = 60000;

    public float mHeroRefreshHpAdd = 0.0f;

    /// <summary>
    /// Per-boss attack multipliers, used in HeroValueSetting only for the matching hero key.
    /// </summary>
    float mHero_77_Att = 1.2f;
    float mHero_78_Att = 7.0f;
    float mHero_79_Att = 0.6f;
    float mHero_80_Att = 7.0f;
    float mHero_81_Att = 4.0f;

    /// <summary>
    /// Tracks whether the +1 attack-speed change is currently applied, so EnemyAttSpdDonwSetting
    /// changes the value at most once per toggle.
    /// </summary>
    bool mSkill81AttSpdDown = false;

    void Start()
    {
        csBGMManager.PlayBGM("BGM_Renich_Mi_changa");

        mWantedKey = csPlayerSecure.GetInstance().GetString("WantedKey");
        mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mWantedKey);

        // Magic and Long attackers use the ranged prefab; every other attack type uses the melee
        // one. CreateWanted compares this name later to pick the HP-bar controller.
        if (mXml["AttackType"] == "Magic" || mXml["AttackType"] == "Long")
        {
            mObjNaem = "WantedEnemyArrow_Base";
        }
        else
        {
            mObjNaem = "WantedEnemy_Base";
        }

        string lang_type = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
        // An empty language setting falls back to "kr", so the "Name_" lookup always has a suffix.
        if (lang_type == string.Empty)
        {
            lang_type = "kr";
        }

        mBossName.text = mXml["Name_" + lang_type];

        // The "Hero_" prefix is removed, so "Hero_78" gives the sprite "Wanted_Boss_78".
        mBossSprie.spriteName = "Wanted_Boss_" + mWantedKey.Replace("Hero_", string.Empty);

        mMapMoveAnim.SetTrigger("Off");

        // Shows the full time (02:00 for 120 s) before the countdown starts.
        WantedTimeLabelSetting(mIngTime);
    }

    void WantedTimeLabelSetting(int _ing)
    {
        // Converts the remaining seconds to minutes and seconds, e.g. 65 left gives minute 1 and
        // second 5.
        int timeset = mTime - _ing;

        int minute = timeset / 60;
        int second = timeset % 60;

        string minute_str = string.Format("{0:D2}", minute.ToString());
        string second_str = string.Format("{0:D2}", second.ToString());

        // The length checks pad single digits to two characters, so 65 seconds shows as "01:05".
        if (minute_str.Length == 1)
        {
            minute_str = "0" + minute_str;
        }
        if (second_str.Length == 1)
        {
            second_str = "0" + second_str;
        }


        mTimeLabel.text = minute_str + ":" + second_str;
    }

    void WantedTimeRefresh()
    {
        // Each tick adds one second and redraws the label. It re-arms itself only while time
        // remains, so the loop stops on its own at mTime.
        mIngTime++;
        WantedTimeLabelSetting(mIngTime);

        if (mIngTime < mTime)
        {
            Invoke("WantedTimeRefresh", 1.0f);
        }
        else
        {
            // On time-out, boss regen is turned off and its current HP is saved as "Hp_<n>", so
            // the next fight resumes from that HP.
            mWantedBase.mRefreshHp = false;
            csPlayerSecure.GetInstance().SetString("WantedHp", "Hp_" + mWantedBase.mCurrHp.ToString());

            GameObject panel_obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DungeonFailPanel", string.Empty);
            panel_obj.transform.parent = mMainController.mAnchor_Center;
            panel_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            panel_obj.transform.localPosition = Vector3.zero;

            // The fail panel gets this controller as its listener, so its events come back through
            // Listener.
            panel_obj.GetComponent<csWantedTimeOverController>().mListener = this;

            HeroStop();
        }
    }

    /// <summary>
    /// Calls ResetInfo on the boss and on every living hero still in the list; null entries are
    /// skipped.
    /// </summary>
    void HeroStop()
    {
        if (mWantedObj != null)
        {
            mWantedObj.GetComponent<csHeroBase>().ResetInfo();
        }
        for (int i = 0; i < mHeroObj.Count; i++)
        {
            if (mHeroObj[i] != null)
            {
                mHeroObj[i].GetComponent<csHeroBase>().ResetInfo();
            }
        }
    }

    public void TimeOverGameEnd()
    {
        // Flags the return to the house scene and clears the wanted state before loading it.
        csPlayerSecure.GetInstance().SetString("HouseState", "Y");
        csPlayerSecure.GetInstance().SetString("WantedState", "N");
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneHouse");
    }

    public void WantedEnemyDie()
    {
        // Stops the countdown first, so the time-out branch cannot also fire after a win.
        CancelInvoke("WantedTimeRefresh");
        HeroStop();

        // Saves zero HP for the next fight.
        csPlayerSecure.GetInstance().SetString("WantedHp", "Hp_0");

        GameObject panel_obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/WantedClearPanel", string.Empty);
        panel_obj.transform.parent = mMainController.mAnchor_Center;
        panel_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        panel_obj.transform.localPosition = Vector3.zero;

        panel_obj.GetComponent<csWantedClearController>().mWantedController = this;
        panel_obj.GetComponent<csWantedClearController>().ShowClserPopup();

        csPlayerSecure.GetInstance().SetString("WantedClearState", "Y");
        // Adds one to weekly quest "9", and reports the achievement only the first time, guarded
        // by the "GoogleWantedClear" flag.
        csWeekQuestController.GetInstance().SetQuestCount("9", 1);


        // 도전 과제
        string wanted_gg = csPlayerSecure.GetInstance().GetString("GoogleWantedClear");
        if (wanted_gg != "Y")
        {
            csGoogleplayGameServiceManager.GoogleAchievement(100.0f, "YOUR_ACHIEVEMENT_ID");
            csPlayerSecure.GetInstance().SetString("GoogleWantedClear", "Y");
        }
    }

    /// <summary>
    /// Handles UI events by tag. "ExitYes" comes from the popup set up in ButtonActionExit;
    /// "ExitNo" and any unknown tag are ignored.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "MoveMent")
        {
            mStartObj.SetActive(true);
            mMapMoveAnim.gameObject.SetActive(false);
        }
        else if (_tag == "GameStart")
        {
            mStartCover.SetActive(false);

            CreateWanted();

            // The first tick is scheduled one second after spawn; each later tick schedules the
            // next.
            Invoke("WantedTimeRefresh", 1.0f);
        }
        else if (_tag == "ExitYes")
        {
            TimeOverGameEnd();
        }
        else if (_tag == "TimeOver")
        {
            TimeOverGameEnd();
        }
    }

    /// <summary>
    /// The fields must be set on the boss before HeroValueSetting runs, because that method writes
    /// straight into mWantedBase.
    /// </summary>
    void CreateWanted()
    {
        mWantedObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/" + mObjNaem, string.Empty);
        mWantedObj.transform.localScale = new Vector3(0.26f, 0.26f, 1.0f);
        mWantedObj.transform.position = new Vector3(0.0f, 0.02f, 0.0f);

        mWantedBase = mWantedObj.GetComponent<csHeroBase>();
        mWantedBase.mUiCam = mUiCam;
        mWantedBase.mMainCam = mMainCam;
        mWantedBase.mMainController = mMainController;
        mWantedBase.mHeroKey = mWantedKey;
        mWantedBase.mEnemyDamageDown = mDamageDown;
        mWantedBase.mMagicDamageDown = mMagicDamageDown;

        HeroValueSetting(false);

        // The packer string is set before Setting(), which runs after all stats are in place.
        mWantedBase.mAnimation.mPackerString = mXml["Packer"];

        mWantedBase.Setting();

        if (mObjNaem == "WantedEnemy_Base")
        {
            // The shared enemy HP bar goes to whichever controller the chosen prefab carries.
            mWantedObj.GetComponent<csHeroEnemyController>().mHpSlider = mEnemyHpBar;
        }
        else if (mObjNaem == "WantedEnemyArrow_Base")
        {
            mWantedObj.GetComponent<csHeroEnemyArrowController>().mHpSlider = mEnemyHpBar;
        }

        mWantedBase.HeroHpItemAdd(true);

        // The slider is filled from current/max after HeroHpItemAdd, so a resumed boss starts with
        // a partly empty bar.
        if (mObjNaem == "WantedEnemy_Base")
        {
            mWantedObj.GetComponent<csHeroEnemyController>().mHpSlider.value = (float)mWantedBase.mCurrHp / (float)mWantedBase.mMaxHp;
        }
        else if (mObjNaem == "WantedEnemyArrow_Base")
        {
            mWantedObj.GetComponent<csHeroEnemyArrowController>().mHpSlider.value = (float)mWantedBase.mCurrHp / (float)mWantedBase.mMaxHp;
        }

        mMainController.mHeroButtonController.RefreshList(true);
    }

    /// <summary>
    /// Builds the boss's stats from its data row and writes them into mWantedBase. It returns the
    /// money value as a string.
    /// </summary>
    string HeroValueSetting(bool _levelup)
    {
        // With level 100 the factor is (100 - 1) * 0.1 = 9.9, so MultiplicationInfo makes a stat
        // about 10.9 times its base.
        float special_value = mWantedLevel;
        special_value--;
        special_value *= 0.1f;

        int att_value = int.Parse(mXml["Att"]);
        int hp_value = int.Parse(mXml["MaxHp"]);
        int money_value = int.Parse(mXml["Money"]);

        int wanted_hp = int.Parse(mXml["MaxHp"]);
        int wanted_att = int.Parse(mXml["Att"]);
        int wanted_money = int.Parse(mXml["Money"]);

        int hp_add = 0;
        int att_add = 0;
        int money_add = 0;
        float cri_add = 0.0f;

        int hero_strong_level = mWantedStrongLevel;

        if (special_value != 0.0f)
        {
            // For example, Att 15 gives 15 + ceil(15 * 9.9 ≈ 148.5) = 164.
            att_value = MultiplicationInfo(att_value, special_value);
            hp_value = MultiplicationInfo(hp_value, special_value);
        }

        if (hero_strong_level > 0)
        {
            // Each enchant step adds 10%, so step 10 gives a factor of 1.0.
            float class_per = hero_strong_level * 0.1f;   // 클래스 인첸트 단계 씩 10%

            // A bought max-level bonus for the boss's class raises the level used for the class
            // scaling.
            int class_level_value = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mXml["Class"] + "_MaxLevelPlus"));
            float class_level_special_value = mWantedLevel;
            class_level_special_value += class_level_value;
            class_level_special_value--;
            class_level_special_value *= 0.1f;

            int class_hero_att_value = int.Parse(mXml["Att"]);
            int class_hero_hp_value = int.Parse(mXml["MaxHp"]);
            int class_hero_money_value = int.Parse(mXml["Money"]);

            class_hero_att_value = MultiplicationInfo(class_hero_att_value, class_level_special_value);
            class_hero_hp_value = MultiplicationInfo(class_hero_hp_value, class_level_special_value);

            wanted_att = UpGradeValue(class_hero_att_value, class_per);
            wanted_hp = UpGradeValue(class_hero_hp_value, class_per);
            // Uses integer halving, so Money 7 gives (7 / 2) * 10 = 30, and the total money
            // becomes 7 + 30 = 37.
            wanted_money = ((class_hero_money_value / 2) * hero_strong_level);

            att_value += wanted_att + att_add;
            hp_value += wanted_hp + hp_add;
            money_value += wanted_money + money_add;
        }

        // hpvalue keeps the full maximum. hp_value is replaced by the saved "WantedHp" number when
        // one exists, so the fight can resume from an earlier HP.
        hp_value *= mWantedHpAddValue;
        int hpvalue = hp_value;
        string hp_ = csPlayerSecure.GetInstance().GetString("WantedHp");
        hp_ = hp_.Replace("Hp_", string.Empty);
        if (hp_ != string.Empty)
        {
            hp_value = int.Parse(hp_);
        }
        float max_value = hpvalue;
        float curr_value = hp_value;
        // The label shows the remaining share as a whole percent, e.g. 30000 of 120000 shows
        // "25%".
        mBossHpLabel.text = ((int)((curr_value / max_value) * 100.0f)).ToString() + "%";

        // The attack is added onto itself. Keys with a multiplier add attack times that value,
        // e.g. Hero_78 with 328 gives 328 + 2296 = 2624; any other key simply doubles.
        float damage_down = att_value;

        if (mWantedKey == "Hero_78")
        {
            damage_down *= mHero_78_Att;
        }
        else if (mWantedKey == "Hero_81")
        {
            damage_down *= mHero_81_Att;
        }
        else if (mWantedKey == "Hero_80")
        {
            damage_down *= mHero_80_Att;
        }
        else if (mWantedKey == "Hero_77")
        {
            damage_down *= mHero_77_Att;
        }
        else if (mWantedKey == "Hero_79")
        {
            damage_down *= mHero_79_Att;
        }

        att_value += (int)damage_down;

        mWantedBase.mWantedHpLabel = mBossHpLabel;
        mWantedBase.mWantedState = true;

        mWantedBase.mMaxHp = hpvalue;                    // MaxHp
        mWantedBase.mCurrHp = hp_value;                  // CurrHp
        mWantedBase.mItemMaxHp = hpvalue;
        mWantedBase.mCri = float.Parse(mXml["Cri"]); // Cri
        mWantedBase.mCri += cri_add;
        mWantedBase.mAttack = att_value;                 // Attack
        mWantedBase.mAttackSpeed = float.Parse(mXml["AttSpeed"]);    // attackSpeed
        mWantedBase.mItemAttackSpeed = float.Parse(mXml["AttSpeed"]);    // attackSpeed
        mWantedBase.mRange = float.Parse(mXml["Range"]);   // Range
        mWantedBase.mIconName = mXml["Icon"];
        mWantedBase.mClass = mXml["Class"];
        mWantedBase.mMaxMoney = money_value;
        mWantedBase.mItemMaxMoney = money_value;
        mWantedBase.mMoveSpeed = float.Parse(mXml["MoveSpeed"]);
        mWantedBase.mItemMoveSpeed = float.Parse(mXml["MoveSpeed"]);
        mWantedBase.mSkillKey = mXml["SkillType"];

        string skill_key_2 = mXml["SkillType2"];
        bool skill_state_2 = false;
        // "NULL" means the row has no second skill. If the skill has no OpenLevel, it is always
        // enabled; otherwise it needs the fixed level of 100 to reach it.
        if (skill_key_2 != "NULL")
        {
            string info = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", skill_key_2, "OpenLevel");
            if (info != "NULL")
            {
                int open_level = int.Parse(info);
                int check_level = mWantedLevel;
                if (check_level >= open_level)
                {
                    skill_state_2 = true;
                }
            }
            else
            {
                skill_state_2 = true;
            }
        }

        string skill_key_3 = mXml["SkillType3"];
        bool skill_state_3 = false;
        // Same unlock rule as the second skill, applied to the third.
        if (skill_key_3 != "NULL")
        {
            string info = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", skill_key_3, "OpenLevel");
            if (info != "NULL")
            {
                int open_level = int.Parse(info);
                int check_level = mWantedLevel; ;
                if (check_level >= open_level)
                {
                    skill_state_3 = true;
                }
            }
            else
            {
                skill_state_3 = true;
            }
        }

        mWantedBase.mAttackType = mXml["AttackType"];

        string ani_attack_type = string.Empty;

        // Picks the animation by attack type; an unlisted type leaves the string empty.
        if (mXml["AttackType"] == "Short" || mXml["AttackType"] == "Sturn")
        {
            ani_attack_type = "Attack";
        }
        else if (mXml["AttackType"] == "Spear")
        {
            ani_attack_type = "Degger";
        }
        else if (mXml["AttackType"] == "Gold")
        {
            ani_attack_type = "Degger";
        }
        else if (mXml["AttackType"] == "Long")
        {
            ani_attack_type = "Arrow";
        }
        else if (mXml["AttackType"] == "Magic")
        {
            ani_attack_type = "Magic";
        }
        int ani_att_count = int.Parse(mXml["AttackCount"]);
        // A special attack count of 8, 10, 12 or 21 overrides the type-based animation name.
        if (ani_att_count == 10)
        {
            ani_attack_type = "Attack_10";
        }
        else if (ani_att_count == 8)
        {
            ani_attack_type = "Attack_8";
        }
        else if (ani_att_count == 12)
        {
            ani_attack_type = "Attack_12";
        }
        else if (ani_att_count == 21)
        {
            ani_attack_type = "Attack_21";
        }
        mWantedBase.mAnimation.mAttackType = ani_attack_type;
        mWantedBase.mAnimation.mAttackCount = ani_att_count;

        mWantedBase.mHeroKey = mWantedKey;

        if (mXml["SkillType"] != "NULL")
        {
            // The boss's skill chance is halved once for each living Hero_76 that has Skill_63 in
            // either slot, e.g. two such heroes give 4.
            mWantedBase.mSkillPer = 16.0f;

            for (int i = 0; i < mHeroObj.Count; i++)
            {
                if (mHeroObj[i] != null && mHeroObj[i].GetComponent<csHeroBase>().mHeroKey == "Hero_76")
                {
                    if (mHeroObj[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_63" || mHeroObj[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_63")
                    {
                        mWantedBase.mSkillPer /= 2.0f;
                    }
                }
            }
        }

        if (skill_state_2 == true)
        {
            mWantedBase.mSkillKey_1 = mXml["SkillType2"];
        }
        if (skill_state_3 == true)
        {
            mWantedBase.mSkillKey_2 = mXml["SkillType3"];
        }

        string icon_str = mXml["ImageIndex"];
        // Pads a one-character image index to two, e.g. "7" becomes "07".
        if (icon_str.Length == 1)
        {
            icon_str = "0" + icon_str;
        }

        mWantedBase.mImageIndex = icon_str;

        return money_value.ToString();
    }

    /// <summary>
    /// Returns only the rounded-up scaled part, ceil(value * add), while MultiplicationInfo returns
    /// the base plus that part.
    /// </summary>
    int UpGradeValue(int _value, float _add)
    {
        float val_ = (float)_value * _add;
        val_ = Mathf.Ceil(val_);
        _value = (int)val_;
        return _value;
    }
    int MultiplicationInfo(int _value, float _add)
    {
        float val_ = (float)_value * _add;
        val_ = Mathf.Ceil(val_);
        _value += (int)val_;
        return _value;
    }

    /// <summary>
    /// Up to level 9, each level adds the full amount. Above 9, each extra level adds half, so
    /// level 12 with 2 gives 18 + 3 = 21.
    /// </summary>
    float AddSkillPer(int _level, float _add)
    {
        if (_level > 9)
        {
            float start = _add / 2.0f;

            _add *= 9.0f;
            start *= (_level - 9);

            _add += start;
        }
        else
        {
            _add *= _level;
        }

        return _add;
    }

    /// <summary>
    /// Removes a dead hero, so the heal loop and HeroStop no longer see it.
    /// </summary>
    public void HeroDie(GameObject _obj)
    {
        mHeroObj.Remove(_obj);
    }

    public void BattleHeroHpRefreshSetting()
    {
        // The periodic heal starts only when item 05 has a level other than "0". The IsInvoking
        // check stops a second timer from being stacked.
        string info = csCashItemInfoManager.GetInstance().GetItemCount(string.Format("Item_0{0}_Level", 5));
        if (info != "0")
        {
            if (IsInvoking("BattleHeroHpRefresh") == false)
            {
                Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
            }
        }
    }

    void BattleHeroHpRefresh()
    {
        // Finds the hero with the lowest current/max HP ratio; a strict comparison keeps the
        // earlier hero on ties.
        if (mHeroObj.Count != 0)
        {
            int min_num = 0;
            for (int i = 1; i < mHeroObj.Count; i++)
            {
                int max_hp = mHeroObj[i].GetComponent<csHeroBase>().mMaxHp;
                int curr_hp = mHeroObj[i].GetComponent<csHeroBase>().mCurrHp;

                int min_max_hp = mHeroObj[min_num].GetComponent<csHeroBase>().mMaxHp;
                int min_curr_hp = mHeroObj[min_num].GetComponent<csHeroBase>().mCurrHp;

                float max_per = (float)curr_hp / (float)max_hp;
                float min_per = (float)min_curr_hp / (float)min_max_hp;

                if (max_per < min_per)
                {
                    min_num = i;
                }
            }


            int item_level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount(string.Format("Item_0{0}_Level", 5)));
            int hp_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", string.Format("Item_0{0}", 5), "Value"));
            int hp_value_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", string.Format("Item_0{0}", 5), "Value_Add"));
            // The base heal grows by Value_Add for each item level above 1.
            hp_value += (item_level - 1) * hp_value_add;

            int item_xt_level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_22_Level"));
            // Item_22, plus Item_2_05 when owned, adds a percentage to the heal. For example, a
            // total of 20 gives a 0.2 factor, so a heal of 100 becomes 120.
            if (item_xt_level > 0)
            {
                int hp_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value"));
                int hp_add_per = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value_Add"));

                hp_add += (item_xt_level - 1) * hp_add_per;

                int item_art_level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_05_Level"));
                if (item_art_level > 0)
                {
                    int item_art_hp_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value"));
                    int item_art_hp_value_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value_Add"));

                    if (item_art_level > 1)
                    {
                        item_art_hp_add += (item_art_level - 1) * item_art_hp_value_add;
                    }

                    hp_add += item_art_hp_add;
                }

                float hp_per = (float)hp_add * 0.01f;
                // Rounds the fraction up to whole hundredths.
                hp_per = Mathf.Ceil(hp_per / 0.01f) * 0.01f;

                hp_value += (int)(hp_value * hp_per);
            }

            // An extra heal bonus stacks as a fraction of the heal already worked out, cut to an
            // int.
            if (mHeroRefreshHpAdd > 0.0f)
            {
                float heal_add = hp_value * mHeroRefreshHpAdd;
                hp_value += (int)heal_add;
            }

            csHeroBase min_hp_obj = mHeroObj[min_num].GetComponent<csHeroBase>();
            min_hp_obj.NaturalHeal(hp_value, false, false);
        }

        // Re-arms every mHeroRefreshHpTime seconds, even when no heroes are left.
        Invoke("BattleHeroHpRefresh", mHeroRefreshHpTime);
    }

    public void ButtonActionExit()
    {
        GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
        _obj.transform.parent = mMainController.mAnchor_Center;
        _obj.transform.position = Vector3.zero;
        _obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        // The popup sends "ExitYes" or "ExitNo" back to Listener; only "ExitYes" leaves the scene.
        _obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_564"), "ExitYes", "ExitNo", false);

        // The popup is stored in the first free slot of three; if all three are taken, it is not
        // stored.
        if (mMainController.mPopupController.mPopupBase_1 == null)
        {
            mMainController.mPopupController.mPopupBase_1 = _obj.GetComponent<csSlotBuyPopup>();
        }
        else if (mMainController.mPopupController.mPopupBase_2 == null)
        {
            mMainController.mPopupController.mPopupBase_2 = _obj.GetComponent<csSlotBuyPopup>();
        }
        else if (mMainController.mPopupController.mPopupBase_3 == null)
        {
            mMainController.mPopupController.mPopupBase_3 = _obj.GetComponent<csSlotBuyPopup>();
        }
    }

    public void EnemyAttSpdDonwSetting(bool _state)
    {
        // Acts only when the state changes, so repeated calls do not keep adding or removing the
        // 1.
        if (mSkill81AttSpdDown != _state)
        {
            mSkill81AttSpdDown = _state;

            if (mWantedBase != null)
            {
                if (_state)//적용
                {
                    mWantedBase.mAttackSpeed = mWantedBase.mAttackSpeed + 1;
                }
                else
                {
                    mWantedBase.mAttackSpeed = mWantedBase.mAttackSpeed - 1;
                }
            }
        }
    }
}
