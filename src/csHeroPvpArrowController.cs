using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ranged hero controller. Targeting only considers enemies inside a horizontal band near x = 0.
/// </summary>
public class csHeroPvpArrowController : csHeroBase {

    /// <summary>
    /// Stun flags. mStunDelay blocks re-stun for 3 seconds after a stun ends, and mStunFindTarget
    /// decides whether ending a stun retargets.
    /// </summary>
    public bool mIsStun;
    public bool mStunDelay = false;
    public bool mStunFindTarget = true;

    // Update is called once per frame
    void Update () {

        // The three movement modes are independent flags checked every frame, and only while
        // playing and alive.
        if(mIsPlay==true && mDie==false)
        {
            if (mMoveState == true)
            {
                MoveToTartget();
            }

            if (mRandomMoveState == true)
            {
                MoveToRandom();
            }

            if (mWhirlwindState == true)
            {
                WhirlwindMove();
            }
        }
    }

    /// <summary>
    /// When idle, the first enemy entering the trigger inside the band becomes the target. When
    /// moving, the hero stops only on its own target and when within range of the move point.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (mIsPlay==true && mIsAttack == false && mDie == false)
        {
            if(other.tag == "enemy")
            {
                if (mMoveState == false)
                {
                    if (mSelectEnemy == null)
                    {
                        Vector3 enemyPos = other.gameObject.transform.position;

                        // This band is ±1.71, while FindTarget uses ±1.7.
                        if (enemyPos.x > -1.71f && enemyPos.x < 1.71f)
                        {
                            mSelectEnemy = other.gameObject;
                            mMoveState = false;
                            mRandomMoveState = false;

                            if (other.gameObject.transform.position.x > gameObject.transform.position.x) { HeroAttack(true); }
                            else { HeroAttack(false); }
                        }
                    }
                }
                else
                {
                    if (mSelectEnemy != null)
                    {
                        Vector3 enemyPos = other.gameObject.transform.position;

                        if (enemyPos.x > -1.71f && enemyPos.x < 1.71f)
                        {
                            if (other.gameObject == mSelectEnemy)
                            {
                                // Measured to mMoveTargetPos, which is the target's position when
                                // the move began, not where it is now.
                                float dis = Vector2.Distance(transform.localPosition, mMoveTargetPos);
                                if (dis < mRange)
                                {
                                    mMoveState = false;
                                    mRandomMoveState = false;
                                    mIsAttack = true;
                                    HeroAttack(mDirection);
                                }
                            }
                        }    
                    }
                }
            }
            else if(other.tag == "Wall" && mIsAttack==false)
            {
                mMoveState = false;
                mMoveTargetPos = Vector3.zero;
                mRandomMoveState = false;
                mMoveRandomPos = Vector3.zero;
                FindTarget();
            }
        }
    }

    /// <summary>
    /// Faces the hero toward the target. Out of range, it walks closer. In range, it decides
    /// whether this swing is a skill and starts the attack animation. The hit itself lands later in
    /// AttackTiming.
    /// </summary>
    public override void HeroAttack(bool _direction)
    {
        if (_direction == true)
        {
            mDirection = true;
            mCurrentDir = true;
            // A Y rotation of 0 faces right and 180 mirrors the sprite to face left.
            transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            mDirection = false;
            mCurrentDir = false;
            transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        }

        if(mSelectEnemy!=null)
        {
            if (mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
            {
                Vector2 enemyPos = mSelectEnemy.transform.position;
                // y is flattened to the hero's own height so only horizontal gap counts against
                // mRange.
                enemyPos.y = transform.position.y;
                float dis = Vector2.Distance(enemyPos, transform.position);

                if (dis > mRange)
                {
                    mMoveTargetPos = enemyPos;
                    mMoveState = true;
                    mIsAttack = false;
                }
                else
                {
                    //Boss_Skill_7 보스전 진행중 공격 마우스 클릭 불가
                    string skill7State = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

                    // While Boss_Skill_7 is "Y", no skill is rolled unless mAbsoluteObj is up, but
                    // the attack still plays as a normal hit.
                    if (skill7State != "Y" || mAbsoluteObj!=null)
                    {
                        // The integer overload returns 0..99.
                        float randomPer = Random.Range(0, 100);

                        float skillPer = mSkillPer;

                        // Bonuses are added only when the hero has a base skill chance, so bonuses
                        // alone never enable skills. Example: 20 + 15 + 25 = 60, which is then
                        // capped to 50.
                        if(skillPer!=0)
                        {
                            if(mAllSkillPerAdd>0f)
                            {
                                skillPer += mAllSkillPerAdd;
                            }

                            if (mSkillPerAdd > 0f)
                            {
                                skillPer += mSkillPerAdd;
                            }
                        }

                        if (skillPer > 50f) 
                        {
                            skillPer = 50f;
                        }

                        // A pending Skill_82 second cast forces a skill regardless of the roll.
                        if (randomPer < skillPer || mSkill82State == true)
                        {
                            // Silence or angel skill-off blocks skill choice entirely.
                            if (mAngelSkillOff == false && mSilenceObj == null)
                            {
                                // Some skills are gated. Skill_4 and Skill_57 need no healing
                                // field already up, Skill_33 needs mTinaShield, and Skill_55 needs
                                // mAbsolute.
                                if (mSkillKey == "Skill_4")
                                {
                                    if (mHealingFieldObj == null)
                                    {
                                        mIsSkill = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_33")
                                {
                                    if(mTinaShield == true)
                                    {
                                        mIsSkill = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_55")
                                {
                                    if(mAbsolute == true)
                                    {
                                        mIsSkill = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_57")
                                {
                                    if (mHealingFieldObj == null)
                                    {
                                        mIsSkill = true;
                                    }
                                }
                                else { mIsSkill = true; }

                                // When a first cast is chosen, a roll against the Skill_82 table
                                // percent (<=, so SkillPer 30 passes 31 of 100) arms a second cast
                                // for the next HeroAttack. The table value must parse as an int.
                                if (mIsSkill == true && mSkill82State == false && mSkill82DoubleSkill == true)
                                {
                                    int randomValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
                                    int skill82RandomPer = Random.Range(0, 100);
                                    if (skill82RandomPer <= randomValue)//테인건 특정 스킬 확률
                                    {
                                        mSkill82State = true;
                                    }
                                }
                                else if (mIsSkill == true && mSkill82State == true)
                                {
                                    mIsSkill = true;
                                    mSkill82State = false;
                                }

                                // Skill_14 and Skill_15 run the animator at 4x. AttackEnd restores
                                // the speed once the repeats are done.
                                if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
                                {
                                    mAnimation.mAnimator.speed = 4f;
                                }
                            }
                        }
                    }

                    // This runs whether or not a skill was chosen. mIsSkill decides what
                    // AttackTiming does.
                    mIsAttack = true;
                    mAnimation.PlayAttack();
                }
            }
            else
            {
                // A dead target is dropped only after one attack interval.
                Invoke("AttackEndFindTarget", mAttackSpeed);
            }
        }
        else
        {
            Invoke("AttackEndFindTarget", mAttackSpeed);
        }
    }

    /// <summary>
    /// Called from the attack animation. It resolves either the chosen skill or a normal hit.
    /// </summary>
    public override void AttackTiming()//애니메이션 플레이의 공격 타이밍에 맞춰서 공격 타격
    {
        if (mSelectEnemy != null)
        {
            if (mIsSkill == false)
            {
                HeroNormalAttack();
            }
            else
            {
                //Boss_Skill_7 보스전 진행중 공격 마우스 클릭 불가
                string skill7State = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

                if (skill7State != "Y" || mAbsoluteObj!=null)
                {
                    // The start effect and sound play only on the first cast of a repeating skill.
                    if(mCurrentAgainAttack==0)
                    {
                        csBGMManager.PlayEffect("Sound_1_01_skill_activate");
                        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", "");
                        obj.transform.position = transform.position;
                    }

                    bool cri = false;

                    float randomCriPer = Random.Range(0f, 100f);

                    int damage = mAttack;

                    // Crit adds 0.5 of raw mAttack plus any crit-value bonuses on top of the
                    // buffed damage. Example: mAttack 100 and crit-value 0.2 give 70 extra, added
                    // to AttackDamageSetting(100).
                    float criPer = 0.5f;

                    float myCri = mCri;

                    if(mAllCriAdd>0f)
                    {
                        myCri += mAllCriAdd;
                    }

                    if(mAllCriAddSkill>0d)
                    {
                        myCri += mAllCriAddSkill;
                    }

                    if(mSkill83SkillCri == true)
                    {
                        int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
                        myCri += value;
                    }

                    // Crit chance is capped at 90, so at least one roll in ten is a normal hit.
                    if (myCri > 90f)
                    {
                        myCri = 90f;
                    }

                    int criDamage = 0;

                    if (randomCriPer < myCri)
                    {
                        if (mAllCriValueAdd > 0f)
                        {
                            criPer += mAllCriValueAdd;
                        }
                        if (mSkill_50_CriAtkAdd > 0f)
                        {
                            criPer += mSkill_50_CriAtkAdd;
                        }
                        cri = true;
                        criDamage = (int)(damage * criPer);
                    }

                    damage = AttackDamageSetting(mAttack);
                    damage += criDamage;

                    int plusDamage = AddDamage();

                    // Cleared before dispatch, so the next AttackTiming is a normal hit unless
                    // AttackEnd re-arms a repeat.
                    mIsSkill = false;

                    if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
                    {
                        List<GameObject> targetObj = mMainController.mPvpController.mHeroObj;

                        // Picks the ally with the lowest HP fraction. Ties keep the earlier index.
                        // Example: 50/100 = 0.5 against 30/120 = 0.25 picks the second.
                        int lowTargetIndex = 0;
                        for (int i = 1; i < targetObj.Count; i++)
                        {
                            int maxHp = targetObj[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = targetObj[i].GetComponent<csHeroBase>().mCurrHp;

                            int maxHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mMaxHp;
                            int currHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mCurrHp;

                            float currHp_per = (float)currHp / (float)maxHp;
                            float currHp_per_2 = (float)currHp2 / (float)maxHp2;

                            if (currHp_per < currHp_per_2)
                            {
                                lowTargetIndex = i;
                            }
                        }

                        // The computed damage is used as the heal amount.
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,targetObj[lowTargetIndex], damage, mHealerHealAdd);
                    }
                    else if (mSkillKey == "Skill_4")
                    {
                        List<GameObject> targetObj = mMainController.mPvpController.mHeroObj;

                        int lowTargetIndex = 0;
                        for (int i = 1; i < targetObj.Count; i++)
                        {
                            int maxHp = targetObj[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = targetObj[i].GetComponent<csHeroBase>().mCurrHp;

                            int maxHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mMaxHp;
                            int currHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mCurrHp;

                            float currHp_per = (float)currHp / (float)maxHp;
                            float currHp_per_2 = (float)currHp2 / (float)maxHp2;

                            if (currHp_per < currHp_per_2)
                            {
                                lowTargetIndex = i;
                            }
                        }

                        // Skill_4 and Skill_57 pass this hero to the heal, while Skill_1 to
                        // Skill_3 do not.
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, targetObj[lowTargetIndex], damage, mHealerHealAdd, this);
                    }
                    else if (mSkillKey == "Skill_37")
                    {
                        // Skill_37 passes no target and leaves the choice to the skill controller.
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,null, damage, mHealerHealAdd);
                    }
                    else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, damage, gameObject, cri, mCurrentDir, plusDamage);
                        // Counts repeats. AttackEnd compares it with mMaxAgainAttack.
                        mCurrentAgainAttack += 1;
                    }
                    else if (mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, damage, gameObject, cri, mCurrentDir, plusDamage);
                    }
                    else if (mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
                    {
                        // Skill_18 and Skill_19 always pass true as the direction rather than
                        // mCurrentDir.
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, damage, gameObject, cri, true, plusDamage);
                    }
                    else if (mSkillKey == "Skill_20")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, damage, gameObject, mSelectEnemy, cri, mCurrentDir, plusDamage);
                    }
                    else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
                    {
                        if (mSkillKey == "Skill_23")
                        {
                            // Each skill that needs one gets its own extra value: Skill_23
                            // mDarkThunderAdd, Skill_24 mMeteorAdd, Skill_32 and Skill_66
                            // mHellBoomAdd.
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, damage, gameObject, null, cri, true, plusDamage, mDarkThunderAdd);
                        }
                        else
                        {
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, damage, gameObject, null, cri, true, plusDamage);
                        }
                    }
                    else if (mSkillKey == "Skill_24")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, damage, gameObject, mSelectEnemy, cri, true, plusDamage, mMeteorAdd);
                    }
                    else if (mSkillKey == "Skill_32")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillHellBoom(mSkillKey, damage, cri, gameObject, plusDamage, mHellBoomAdd);
                    }
                    else if (mSkillKey == "Skill_33")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionShield(mSkillKey, mMainController.mPvpController.mHeroObj);
                    }
                    else if (mSkillKey == "Skill_52")
                    {
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, damage, gameObject, mSelectEnemy, cri, true, plusDamage);
                    }
                    else if (mSkillKey == "Skill_57")
                    {
                        List<GameObject> targetObj = mMainController.mPvpController.mHeroObj;

                        int lowTargetIndex = 0;
                        for (int i = 1; i < targetObj.Count; i++)
                        {
                            int maxHp = targetObj[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = targetObj[i].GetComponent<csHeroBase>().mCurrHp;

                            int maxHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mMaxHp;
                            int currHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mCurrHp;

                            float currHp_per = (float)currHp / (float)maxHp;
                            float currHp_per_2 = (float)currHp2 / (float)maxHp2;

                            if (currHp_per < currHp_per_2)
                            {
                                lowTargetIndex = i;
                            }
                        }

                        if (targetObj.Count > lowTargetIndex)
                        {
                            if (targetObj[lowTargetIndex] != null)
                            {
                                mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, targetObj[lowTargetIndex], damage, mHealerHealAdd, this);
                            }
                        }
                    }
                    else if (mSkillKey == "Skill_49")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, damage, gameObject, cri, mCurrentDir, plusDamage);
                    }
                    else if (mSkillKey == "Skill_66")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, damage, gameObject, cri, mCurrentDir, plusDamage, mHellBoomAdd);
                    }
                }
                else
                {
                    HeroNormalAttack();
                }
            }
        }
        else
        {
            //Boss_Skill_7 보스전 진행중 공격 마우스 클릭 불가
            string skill7State = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

            if (skill7State != "Y" || mAbsoluteObj!=null)
            {
                if (mIsSkill == true)
                {
                    if (mCurrentAgainAttack == 0)
                    {
                        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", "");
                        obj.transform.position = transform.position;
                    }

                    bool cri = false;

                    float randomCriPer = Random.Range(0f, 100f);

                    int damage = mAttack;

                    float criPer = 0.5f;

                    float myCri = mCri;

                    if (mAllCriAdd > 0f)
                    {
                        myCri += mAllCriAdd;
                    }

                    if (mAllCriAddSkill > 0d)
                    {
                        myCri += mAllCriAddSkill;
                    }

                    if (myCri > 90f)
                    {
                        myCri = 90f;
                    }

                    int criDamage = 0;

                    if (randomCriPer < myCri)
                    {
                        if (mAllCriValueAdd > 0f)
                        {
                            criPer += mAllCriValueAdd;
                        }
                        if (mSkill_50_CriAtkAdd > 0f)
                        {
                            criPer += mSkill_50_CriAtkAdd;
                        }
                        cri = true;
                        criDamage = (int)(damage * criPer);
                    }

                    damage = AttackDamageSetting(mAttack);
                    damage += criDamage;

                    int plusDamage = AddDamage();

                    mIsSkill = false;
                    if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
                    {
                        List<GameObject> targetObj = mMainController.mPvpController.mHeroObj;

                        int lowTargetIndex = 0;
                        for (int i = 1; i < targetObj.Count; i++)
                        {
                            int maxHp = targetObj[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = targetObj[i].GetComponent<csHeroBase>().mCurrHp;

                            int maxHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mMaxHp;
                            int currHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mCurrHp;

                            float currHp_per = (float)currHp / (float)maxHp;
                            float currHp_per_2 = (float)currHp2 / (float)maxHp2;

                            if (currHp_per < currHp_per_2)
                            {
                                lowTargetIndex = i;
                            }
                        }

                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, targetObj[lowTargetIndex], damage, mHealerHealAdd);
                    }
                    else if (mSkillKey == "Skill_4")
                    {
                        List<GameObject> targetObj = mMainController.mPvpController.mHeroObj;

                        int lowTargetIndex = 0;
                        for (int i = 1; i < targetObj.Count; i++)
                        {
                            int maxHp = targetObj[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = targetObj[i].GetComponent<csHeroBase>().mCurrHp;

                            int maxHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mMaxHp;
                            int currHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mCurrHp;

                            float currHp_per = (float)currHp / (float)maxHp;
                            float currHp_per_2 = (float)currHp2 / (float)maxHp2;

                            if (currHp_per < currHp_per_2)
                            {
                                lowTargetIndex = i;
                            }
                        }

                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, targetObj[lowTargetIndex], damage, mHealerHealAdd, this);
                    }
                    else if (mSkillKey == "Skill_37")
                    {
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey,null, damage, mHealerHealAdd);
                    }
                    else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, damage, gameObject, cri, mCurrentDir, plusDamage);
                        mCurrentAgainAttack += 1;
                    }
                    else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
                    {
                        if (mSkillKey == "Skill_23")
                        {
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, damage, gameObject, null, cri, true, plusDamage, mDarkThunderAdd);
                        }
                        else
                        {
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, damage, gameObject, null, cri, true, plusDamage);
                        }
                    }
                    else if (mSkillKey == "Skill_32")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillHellBoom(mSkillKey, damage, cri, gameObject, plusDamage);
                    }
                    else if (mSkillKey == "Skill_33")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionShield(mSkillKey, mMainController.mPvpController.mHeroObj);
                    }
                    else if (mSkillKey == "Skill_52")
                    {
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, damage, gameObject, mSelectEnemy, cri, true, plusDamage);
                    }
                    else if (mSkillKey == "Skill_57")
                    {
                        List<GameObject> targetObj = mMainController.mPvpController.mHeroObj;

                        int lowTargetIndex = 0;
                        for (int i = 1; i < targetObj.Count; i++)
                        {
                            int maxHp = targetObj[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = targetObj[i].GetComponent<csHeroBase>().mCurrHp;

                            int maxHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mMaxHp;
                            int currHp2 = targetObj[lowTargetIndex].GetComponent<csHeroBase>().mCurrHp;

                            float currHp_per = (float)currHp / (float)maxHp;
                            float currHp_per_2 = (float)currHp2 / (float)maxHp2;

                            if (currHp_per < currHp_per_2)
                            {
                                lowTargetIndex = i;
                            }
                        }

                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, targetObj[lowTargetIndex], damage, mHealerHealAdd, this);
                    }
                    else if (mSkillKey == "Skill_49")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, damage, gameObject, cri, mCurrentDir, plusDamage);
                    }
                    else if (mSkillKey == "Skill_66")
                    {
                        mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, damage, gameObject, cri, mCurrentDir, plusDamage, mHellBoomAdd);
                    }
                }
            }
            else
            {
                if (mSelectEnemy != null || mHeroKey != "Hero_69")
                {
                    HeroNormalAttack();
                }
            }
        }
    }

    /// <summary>
    /// Three hit styles by hero key. Hero_69 hits at once, optionally with splash. Hero_84 spawns a
    /// root effect. Everyone else fires a projectile.
    /// </summary>
    void HeroNormalAttack()
    {
        if (mHeroKey == "Hero_69")//타이비 일반 공격
        {
            bool cri = false;

            float randomCriPer = Random.Range(0f, 100f);

            int damage = mAttack;

            float criPer = 0.5f;

            float myCri = mCri;

            if(mAllCriAdd>0f)
            {
                myCri += mAllCriAdd;
            }

            if(mAllCriAddSkill>0d)
            {
                myCri += mAllCriAddSkill;
            }

            if (myCri > 90f)
            {
                myCri = 90f;
            }

            int criDamage = 0;

            if (randomCriPer < myCri)
            {
                if(mAllCriValueAdd>0f)
                {
                    criPer += mAllCriValueAdd;
                }
                if(mSkill_50_CriAtkAdd>0f)
                {
                    criPer += mSkill_50_CriAtkAdd;
                }
                cri = true;
                criDamage = (int)(damage * criPer);
            }

            damage = AttackDamageSetting(mAttack);
            damage += criDamage;

            int plusDamage = AddDamage();

            csBGMManager.PlayEffect("Sound_2_03_attack_magic");

            // Read before the splash branch but used only without splash.
            csHeroBase enemyObj = mSelectEnemy.GetComponent<csHeroBase>();

            if (cri == true)
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", "");
                obj.transform.position = transform.position;

                mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
            }

            if (mMagicSplashDamage == true)
            {
                // Iterates over a copy so the loop is not affected if SubHp changes mEnemyObj.
                List<GameObject> objList = new List<GameObject>(mMainController.mPvpController.mEnemyObj);
                for (int i = 0; i < objList.Count; i++)
                {
                    if (objList[i] != null)
                    {
                        if (mSelectEnemy != null)
                        {
                            float newDis = Vector2.Distance(mSelectEnemy.transform.position, objList[i].transform.position);
                            // The splash radius is 0.3 around the selected enemy and includes that
                            // enemy itself at distance 0.
                            if (newDis <= 0.3f)
                            {
                                csHeroBase heroCompo = objList[i].GetComponent<csHeroBase>();
                                heroCompo.SubHp(damage, cri, gameObject, true, false, 0f, false, plusDamage);
                            }
                        }
                    }
                }
            }
            else
            {
                enemyObj.SubHp(damage, cri, gameObject, true, false, 0f, false, plusDamage);
            }

            if (mSelectEnemy != null)
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase", "");
                obj.transform.position = mSelectEnemy.transform.position;
            }
        }
        else if (mHeroKey == "Hero_84")//첼라 일반 공격
        {
            bool cri = false;

            float randomCriPer = Random.Range(0f, 100f);

            int damage = mAttack;

            float criPer = 0.5f;

            float myCri = mCri;

            if (mAllCriAdd > 0f)
            {
                myCri += mAllCriAdd;
            }

            if(mAllCriAddSkill>0d)
            {
                myCri += mAllCriAddSkill;
            }

            if (myCri > 90f)
            {
                myCri = 90f;
            }

            int criDamage = 0;

            if (randomCriPer < myCri)
            {
                if(mAllCriValueAdd>0f)
                {
                    criPer += mAllCriValueAdd;
                }
                if(mSkill_50_CriAtkAdd>0f)
                {
                    criPer += mSkill_50_CriAtkAdd;
                }
                cri = true;
                criDamage = (int)(damage * criPer);
            }

            damage = AttackDamageSetting(mAttack);
            damage += criDamage;

            int plusDamage = AddDamage();

            csBGMManager.PlayEffect("Sound_2_03_attack_magic");

            if (mSelectEnemy != null)
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Hellen_Root", "");
                obj.transform.position = mSelectEnemy.transform.position;
                // csRootController applies the damage. This method only computes it.
                obj.GetComponent<csRootController>().Setting(damage, plusDamage, cri, gameObject, mSelectEnemy);
            }
        }
        else
        {
            GameObject arrowObj = null;
            bool pass = false;
            bool silence = false;

            // Projectiles get raw mAttack and mCri. Crit and attack bonuses are not computed here.
            if (mAttackType == "Long")
            {
                if (mHeroKey == "Hero_67")
                {
                    arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowWantedBase", "");
                }
                else
                {
                    arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowWantedBase", "");
                }

                if(mArrowPassAdd>0f)
                {
                    float newRandomPer = Random.Range(0f, 100f);
                    if(newRandomPer <= mArrowPassAdd)
                    {
                        pass = true;
                    }
                }
            }
            else if (mAttackType == "Magic")
            {
                if (mHeroKey == "Hero_71")
                {
                    arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedWaterMagicEffect", "");
                }
                else
                {
                    arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/WantedDefaultMagicEffect", "");
                }
            }
            else if (mAttackType == "Bullet")
            {
                arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedBulletBase", "");
                // Bullets use a fixed speed of 1.5.
                arrowObj.GetComponent<csArrowWantedController>().mSpeed = 1.5f;

                if (mSilenceState == true)
                {
                    float newRandomPer = Random.Range(0f, 100f);
                    if (newRandomPer <= mSilence)
                    {
                        silence = true;
                        mSilenceState = false;
                        // After a silence proc, further procs stop until RefreshSilenceState runs
                        // mSilenceRefreshTiem seconds later.
                        Invoke("RefreshSilenceState", mSilenceRefreshTiem);
                    }
                }
            }

            if(mSkillKey_1 == "Skill_79" || mSkillKey_2 == "Skill_79")//적중시 피해량 증가
            {
                arrowObj.GetComponent<csArrowWantedController>().mDamageUp = true;
            }

            arrowObj.GetComponent<csArrowWantedController>().mHeroController = this;
            arrowObj.GetComponent<csArrowWantedController>().mAttack = mAttack;
            arrowObj.GetComponent<csArrowWantedController>().mHeroObj = gameObject;
            arrowObj.GetComponent<csArrowWantedController>().mCri = mCri;
            arrowObj.GetComponent<csArrowWantedController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
            arrowObj.GetComponent<csArrowWantedController>().mType = mAttackType;
            arrowObj.GetComponent<csArrowWantedController>().mSilence = silence;



            // The projectile spawns 0.15 ahead at y 0 and flies toward x ±1.6, inside the
            // targeting band.
            if (mCurrentDir == true)
            {
                arrowObj.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                arrowObj.transform.position = new Vector3(transform.position.x + 0.15f, 0f, 0f);
                arrowObj.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(1.6f, 0.0f, 0f);
            }
            else
            {
                arrowObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                arrowObj.transform.position = new Vector3(transform.position.x - 0.15f, 0f, 0f);
                arrowObj.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(-1.6f, 0.0f, 0f);
            }
            // mIsPlay is set after every field so the projectile starts fully configured.
            arrowObj.GetComponent<csArrowWantedController>().mIsPlay = true;
            arrowObj.GetComponent<csArrowWantedController>().mIsPass = pass;
        }
    }

    /// <summary>
    /// Flat Skill_84 bonus first. Each percentage bonus is then taken from that same base and
    /// rounded up, so the bonuses add together rather than compound. The pet multiplier applies
    /// last, to the whole total. Example: _att 100, Skill_84 20 gives a base of 120. mAllAttAdd 0.1
    /// adds 12 and mDamageUp 0.25 adds 30, for 162. The pet adds (int)24.3 = 24, giving 186.
    /// </summary>
    int AttackDamageSetting(int _att)
    {
        int finalDamage = _att;

        if(mSkill84AttackUpValue>0)
        {
            finalDamage = _att + mSkill84AttackUpValue;
            // _att is replaced so every later percentage uses the raised base rather than the raw
            // attack.
            _att = finalDamage;
        }

        if(mSkill_51_AtkAdd>0f && mMoneyState==true)
        {
            float value = mSkill_51_AtkAdd;

            // mAngelSkillOffValue raises this rate and also the general one below, but only while
            // mAngelSkillOff is true.
            if(mAngelSkillOff==true)
            {
                value += mAngelSkillOffValue;
            }

            float skillDamage = _att * value;
            // Each bonus is rounded up on its own, so any positive rate adds at least 1.
            skillDamage = Mathf.Ceil(skillDamage);
            finalDamage += (int)skillDamage;
        }

        // This block is entered when mAngelSkillOffValue is positive even if mAllAttAdd is 0. In
        // that case it adds nothing unless mAngelSkillOff is true.
        if(mAllAttAdd>0f || mAngelSkillOffValue>0f)
        {
            float damageValue = mAllAttAdd;
            if(mAngelSkillOff==true)
            {
                damageValue += mAngelSkillOffValue;
            }

            float upDmg = _att * damageValue;
            upDmg = Mathf.Ceil(upDmg);
            finalDamage += (int)upDmg;
        }


        if (mFriendAttAdd>0f)
        {
            float upDmg = _att * mFriendAttAdd;
            upDmg = Mathf.Ceil(upDmg);
            finalDamage += (int)upDmg;
        }

        if (mDamageUpSkill > 0f)
        {
            float skillDmg = _att * mDamageUpSkill;
            skillDmg = Mathf.Ceil(skillDmg);
            finalDamage += (int)skillDmg;
        }

        if(mMoneyState == true && mAllGoldMaxAttAdd>0f)
        {
            float upDmg = _att * mAllGoldMaxAttAdd;
            upDmg = Mathf.Ceil(upDmg);
            finalDamage += (int)upDmg;
        }

        if(mDamageUp>0f)
        {
            float upDmg = _att * mDamageUp;
            upDmg = Mathf.Ceil(upDmg);
            finalDamage += (int)upDmg;
        }

        // This bonus only applies at exactly full HP.
        if (mMaxHp == mCurrHp)
        {
            if (mHpMaxAtkAdd > 0f)
            {
                float upDmg = _att * mHpMaxAtkAdd;
                upDmg = Mathf.Ceil(upDmg);
                finalDamage += (int)upDmg;
            }
        }

        string myPet2State = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
        if (myPet2State == "Y")
        {
            // The pet bonus is truncated toward zero, unlike the rounded-up bonuses above.
            finalDamage += (int)(finalDamage * 0.15);
        }

        return finalDamage;
    }

    /// <summary>
    /// Runs at animation end. It queues the next swing or a retarget after mAttackSpeed. The
    /// IsInvoking checks keep at most one of each pending.
    /// </summary>
    public override void AttackEnd()
    {
        if (mIsAgainAttack == false)
        {
            if (mSelectEnemy != null)
            {
                if (mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
                {
                    if (IsInvoking("SettingAttack") == false)
                    {
                        Invoke("SettingAttack", mAttackSpeed);
                    }
                }
                else
                {
                    if (IsInvoking("AttackEndFindTarget") == false)
                    {
                        Invoke("AttackEndFindTarget", mAttackSpeed);
                    }
                }
            }
            else
            {
                if (IsInvoking("AttackEndFindTarget") == false)
                {
                    Invoke("AttackEndFindTarget", mAttackSpeed);
                }
            }
        }
        else
        {
            // Skill_14 and Skill_15 repeat the skill animation until mCurrentAgainAttack reaches
            // mMaxAgainAttack, then fall back to normal scheduling.
            if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
            {
                if (mCurrentAgainAttack < mMaxAgainAttack)
                {
                    csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");

                    mIsSkill = true;
                    mAnimation.PlayAttack();
                }
                else
                {
                    mIsAgainAttack = false;

                    // Restores animator speed to 2 under speed-up, otherwise 1.
                    if (mSpeedUpState == false)
                    {
                        mAnimation.mAnimator.speed = 1;
                    }
                    else { mAnimation.mAnimator.speed = 2f; }

                    mCurrentAgainAttack = 0;

                    if (mSelectEnemy != null)
                    {
                        if (mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
                        {
                            if (IsInvoking("SettingAttack") == false)
                            {
                                Invoke("SettingAttack", mAttackSpeed);
                            }
                        }
                        else
                        {
                            if (IsInvoking("AttackEndFindTarget") == false)
                            {
                                Invoke("AttackEndFindTarget", mAttackSpeed);
                            }
                        }
                    }
                    else
                    {
                        if (IsInvoking("AttackEndFindTarget") == false)
                        {
                            Invoke("AttackEndFindTarget", mAttackSpeed);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears mIsAttack so enemy triggers can select again before searching.
    /// </summary>
    void AttackEndFindTarget()
    {
        mIsAttack = false;
        FindTarget();
    }



    /// <summary>
    /// Re-faces the target before every swing so a target that crossed sides is followed.
    /// </summary>
    public override void SettingAttack()
    {

        if (mIsAttack == true)
        {
            if (mSelectEnemy != null)
            {
                if (mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
                {
                    if (transform.position.x < mSelectEnemy.transform.position.x)
                    {
                        HeroAttack(true);
                    }
                    else
                    {
                        HeroAttack(false);
                    }
                }
                else
                {
                    mIsAttack = false;
                    FindTarget();
                }
            }
            else
            {
                mIsAttack = false;
                FindTarget();
            }
        }
        else
        {
            FindTarget();
        }
    }

    public override void MoveToTartget()
    {
        base.MoveToTartget();
    }

    public override void MoveToRandom()
    {
        base.MoveToRandom();
    }

    /// <summary>
    /// Ends stun and removes its effect. mStunDelay stays true for 3 more seconds so SubHp cannot
    /// re-stun at once. An already pending DealyStun is not restarted.
    /// </summary>
    public override void RefreshStun()
    {
        mIsStun = false;

        //바로 공격되지 않도록 3초후 공격가능
        if (IsInvoking("DealyStun") == false)
        {
            Invoke("DealyStun", 3f);
        }


        Destroy(mStunObj);

        if (mStunFindTarget == true)
        {
            FindTarget();
        }
    }

    public void DealyStun()
    {
        mStunDelay = false;
    }

    /// <summary>
    /// Called on every eligible hit. _stun false clears both flags, and true sets both, blocking
    /// further stuns in SubHp.
    /// </summary>
    public virtual void StunSetting(bool _stun)
    {
        mIsStun = _stun;
        mStunDelay = mIsStun;


        if (mIsStun == true)
        {
            mIsAttack = false;
            mMoveState = false;
            mRandomMoveState = false;

            if(mStunObj==null)
            {
                mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn", "");
                Vector3 pos = transform.position;
                // Effect height is sprite pixels * 0.01 / 3 - 0.25. For example, 150 px gives
                // 0.25. It is an absolute y, not an offset from the hero.
                Sprite mySprite = mAnimation.mMoveSprite[0];
                float mySpriteHeight = mySprite.rect.height;
                mySpriteHeight = mySpriteHeight * 0.01f;
                mySpriteHeight = mySpriteHeight / 3f;
                mySpriteHeight -= 0.25f;
                pos.y = mySpriteHeight;
                mStunObj.transform.position = pos;
            }

            mStunFindTarget = true;

            // Restarts the 3-second timer so it counts from the latest call.
            if (IsInvoking("RefreshStun") == true)
            {
                CancelInvoke("RefreshStun");
            }
            Invoke("RefreshStun", 3f);
        }
    }

    /// <summary>
    /// Both bonuses are taken from the original heal and rounded up, then HP is capped at max.
    /// Example: 100 with 0.2 and 0.1 gives 130.
    /// </summary>
    public override void SkillHeal(int _heal)
    {
        if (mDie == false)
        {
            float healValue = _heal;

            if(mAllHealAdd>0f)
            {
                float heal = mAllHealAdd;
                heal = healValue * heal;
                heal = Mathf.Ceil(heal);
                _heal += (int)heal;
            }

            if (mSkill80HealAdd > 0f)
            {
                float healAdd = mSkill80HealAdd;
                healAdd = healValue * healAdd;
                healAdd = Mathf.Ceil(healAdd);
                _heal += (int)healAdd;
            }

            int plus = _heal;

            string labelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (labelState == "Y")
            {
                GameObject labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", "");
                labelObj.transform.parent = mMainController.mDamagePanel;
                labelObj.transform.localScale = new Vector3(1f, 1f, 1f);
                labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                labelObj.GetComponentInChildren<UILabel>().text = "+ " + plus.ToString();
            }

            mCurrHp += plus;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
            HpBarSetting();
        }
    }

    public override void NaturalHeal(int _heal, bool _wanted = false, bool _enemy = false)
    {
        if (mDie == false)
        {
            // This bonus is taken from the heal before Skill_80 and truncated. Example: 10 at 0.5
            // gives 5; Skill_80 at 0.2 adds ceil(2) = 2; total 17.
            int newValue = _heal;
            newValue = (int)(_heal * mRefreshHpAdd);

            if (mSkill80HealAdd > 0)
            {
                float healAdd = mSkill80HealAdd;
                healAdd = _heal * healAdd;
                healAdd = Mathf.Ceil(healAdd);
                _heal += (int)healAdd;
            }

            _heal += newValue;

            string labelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (labelState == "Y")
            {
                GameObject labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", "");
                labelObj.transform.parent = mMainController.mDamagePanel;
                labelObj.transform.localScale = new Vector3(1f, 1f, 1f);
                labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                labelObj.GetComponentInChildren<UILabel>().text = "+ " + _heal.ToString();
            }

            mCurrHp += _heal;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
            HpBarSetting();
        }
    }

    /// <summary>
    /// Only one silence at a time. HeroSilenceEnd runs after 5 seconds, and while mSilenceObj
    /// exists HeroAttack never picks a skill.
    /// </summary>
    public void EnemySilence()
    {
        if (mSilenceObj == null)
        {
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase", "");
            obj.transform.parent = mMainController.mAnchor_Center;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            mSilenceObj = obj;
            obj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
            obj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
            obj.GetComponent<UIFollowTarget>().target = mSilencePos.transform;

            Invoke("HeroSilenceEnd", 5f);
        }
    }

    /// <summary>
    /// Damage pipeline in a fixed order: damage-up debuff, hit flash, stun, silence, each
    /// percentage reduction, the absolute reflect, the damage-up increase, then shield or HP loss.
    /// Every reduction rounds the cut up and then floors the result at 1, so a hit that reaches
    /// this point never deals 0. _plus skips all reductions and is only added when HP is
    /// subtracted.
    /// </summary>
    public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
    {
        if (mDie == false && mCurrHp > 0)
        {
            if (_damageUp == true)
            {
                // The table SkillTime must parse as a float.
                float time = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));
                DamageUpStateOn(time);
            }

            // Flash lasts 0.1 s. The flag stops overlapping hits from restarting it.
            if (mMaterialChange == false)
            {
                mMaterialChange = true;
                mRenderer.material = mHitMaterial;
                Invoke("MaterialChange", 0.1f);
            }

            // Stun only lands when not already stunned, not under absolute, and outside the
            // post-stun delay.
            if (mIsStun == false && mAbsoluteObj == null && mStunDelay == false)
            {
                StunSetting(_stun);
            }

            if (_silence == true)
            {
                EnemySilence();
            }

            // Example of one reduction step: 100 damage at a 0.15 rate gives a cut of ceil(15) =
            // 15, leaving 85. Because the cut rounds up, 1 damage at 0.5 becomes 0 and is then
            // raised back to 1.
            if (mEmblemDamageDown > 0f)
            {
                float value = _damage * mEmblemDamageDown;
                value = Mathf.Ceil(value);
                _damage -= (int)value;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAllHitDamageSub > 0)
            {
                float damageDown = _damage * mAllHitDamageSub;
                damageDown = Mathf.Ceil(damageDown);
                _damage -= (int)damageDown;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mDamageDown > 0)
            {
                float newValue = mDamageDown;

                float damageDown = _damage * newValue;
                damageDown = Mathf.Ceil(damageDown);
                _damage -= (int)damageDown;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAllDamageDown > 0f)
            {
                float newValue = mAllDamageDown;

                float damageDown = _damage * newValue;
                damageDown = Mathf.Ceil(damageDown);
                _damage -= (int)damageDown;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAngelShieldObj != null)
            {
                float value = mAngelValue;

                float damageDown = _damage * value;
                damageDown = Mathf.Ceil(damageDown);
                _damage -= (int)damageDown;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            // Whirlwind removes 70% of what is left, rounding the cut up: 100 becomes 100 - 70 =
            // 30.
            if (mWhirlwindState == true)
            {
                float value = 0.7f;

                float damageDown = _damage * value;
                damageDown = Mathf.Ceil(damageDown);
                _damage -= (int)damageDown;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
            {
                float value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_29", "SkillPer"));
                value *= 0.01f;
                // The table percent is turned into a rate and rounded up to the next tenth, so
                // SkillPer 25 gives 0.25 and then 0.3.
                value = Mathf.Ceil(value / 0.1f) * 0.1f;

                float damageDown = _damage * value;
                damageDown = Mathf.Ceil(damageDown);
                _damage -= (int)damageDown;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAbsoluteObj != null)
            {

                // Reflected hits come back with _reflect true and are not reflected again, so two
                // heroes with absolute up cannot bounce a hit back and forth forever. _obj must
                // carry a csHeroBase.
                if (_reflect == false && _obj != null)
                {
                    // The attacker gets 70% of the damage as it stands after the earlier
                    // reductions, with the 30% cut rounded up. For example, 100 reflects 70 and
                    // the hero keeps 30 for itself.
                    int reflectValue = _damage;

                    float value = 0.3f;

                    float reflectDamage = reflectValue * value;
                    reflectDamage = Mathf.Ceil(reflectDamage);
                    reflectValue -= (int)reflectDamage;
                    if (reflectValue <= 0)
                    {
                        reflectValue = 1;
                    }

                    csHeroBase heroObj = _obj.GetComponent<csHeroBase>();
                    heroObj.SubHp(reflectValue, false, gameObject, true, false, 0f, false, 0, 0f, false, true);
                }

                float value2 = 0.7f;

                float damageDown = _damage * value2;
                damageDown = Mathf.Ceil(damageDown);
                _damage -= (int)damageDown;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            // This increase comes after every reduction, so it scales the final figure. For
            // example, 30 damage at a 0.3 rate adds ceil(9) = 9.
            if (mDamageUpState == true)
            {
                float value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));
                value *= 0.01f;
                value = Mathf.Ceil(value / 0.1f) * 0.1f;

                float damageUp = _damage * value;
                damageUp = Mathf.Ceil(damageUp);
                _damage += (int)damageUp;
            }

            // With a shield up, ShieldHeal takes the whole amount. No label is shown, HP is not
            // reduced, and death is not checked on this path.
            if (mShieldObj != null)//보호막이 있을경우 데미지 치환처리
            {
                ShieldHeal(_damage);
                HpBarSetting();
            }
            else
            {
                string labelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (labelState == "Y")
                {
                    GameObject achievementObj = null;
                    if (_cri == false)
                    {
                        achievementObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", "");
                    }
                    else
                    {
                        achievementObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", "");
                    }
                    achievementObj.transform.parent = mMainController.mDamagePanel;
                    achievementObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    achievementObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    achievementObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    achievementObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    achievementObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                    achievementObj.GetComponentInChildren<UILabel>().text = _damage.ToString();

                    if (_plus > 0)
                    {
                        // The bonus damage is drawn in red after a "+" using an NGUI colour tag.
                        achievementObj.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
                    }
                    else
                    {
                        achievementObj.GetComponentInChildren<UILabel>().text = _damage.ToString();
                    }


                }

                // _plus is added here after all reductions, so it is subtracted at full size.
                mCurrHp -= _damage + _plus;

                //각인_불멸;
                if (mImmortalityOn == true)
                {
                    // With immortality on, HP stops at 1, so the HeroDie call below is never
                    // reached from this path.
                    if (mCurrHp <= 0)
                    {
                        mCurrHp = 1;
                    }
                }

                if (mProgressController != null)
                {
                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                }

                HpBarSetting();

                if (mCurrHp <= 0)
                {
                    HeroDie();
                }
            }
        }
    }

    /// <summary>
    /// mDie is set before RefreshStun, so the FindTarget call inside it does nothing. The guard
    /// makes a second call a no-op.
    /// </summary>
    public override void HeroDie()
    {
        if (mDie == false)
        {
            mDie = true;

            if (mStunObj != null)
            {
                RefreshStun();
            }

            mMainController.mPvpController.HeroDie(gameObject);
            HeroOutSetting(false);

            mAnimation.mAnimator.SetTrigger("Die");

            // Destruction waits 0.5 s, giving the die trigger time to play.
            Invoke("HeroDestroy", 0.5f);
        }
    }

    /// <summary>
    /// Skipped during whirlwind or while moving. Candidates are non-null enemies within 5 units and
    /// strictly inside x -1.7..1.7. FindEnemy returns an index into objIndexList, not objList.
    /// </summary>
    public override void FindTarget()//화살 타겟
    {
        if (mWhirlwindState == false && mIsPlay == true && mDie == false && mMoveState == false)
        {
            // A pending swing is cancelled so it cannot fire at the old target after retargeting.
            if (IsInvoking("SettingAttack") == true)
            {
                CancelInvoke("SettingAttack");
            }

            List<GameObject> objList = mMainController.mPvpController.mEnemyObj;

            List<int> objIndexList = new List<int>();
            List<float> objDistanceList = new List<float>();

            if (objList.Count > 0)
            {
                for (int i = 0; i < objList.Count; i++)
                {
                    if (objList[i] != null)
                    {
                        csHeroBase heroCompo = objList[i].GetComponent<csHeroBase>();

                        float dis = Vector2.Distance(transform.position, objList[i].transform.position);
                        if (dis <= 5f)
                        {
                            if (objList[i].transform.position.x > -1.7f)
                            {
                                if (objList[i].transform.position.x < 1.7f)
                                {
                                    objIndexList.Add(i);
                                    objDistanceList.Add(dis);
                                }
                            }
                        }
                    }
                }
            }

            if (objIndexList.Count > 0)
            {
                int currTargetIndex = 0;

                int selectIndex = FindEnemy(objDistanceList, objIndexList, 0);//typ. 0. 비전투원 체크 안함 1. 비전투원 체크

                currTargetIndex = objIndexList[selectIndex];

                mSelectEnemy = objList[currTargetIndex];
                mMoveState = false;
                mRandomMoveState = false;

                float dis = Vector2.Distance(transform.position, mSelectEnemy.transform.position);
                // Uses full 2D distance, while HeroAttack flattens y before comparing with mRange.
                if (dis <= mRange)
                {
                    if (mSelectEnemy.transform.position.x > transform.position.x)
                    {
                        HeroAttack(true);
                    }
                    else
                    {
                        HeroAttack(false);
                    }
                }
                else
                {
                    mIsSelectEnemyMove = true;
                    mMoveTargetPos = mSelectEnemy.transform.position;
                    mMoveState = true;
                    mIsAttack = false;
                }
            }
            else
            {
                // With no candidates it starts one random move and keeps mSelectEnemy as it was.
                if (mRandomMoveState == false)
                {
                    mMoveRandomPos = Vector3.zero;
                    mRandomMoveState = true;
                    mIsAttack = false;
                }
            }
        }
    }

    public void RefreshSilenceState()
    {
        mSilenceState = true;
    }

    /// <summary>
    /// While mSkill_68_State is true, heals mSkill_68_Value of max HP every second. For example,
    /// 1000 at 0.02 heals 20. The IsInvoking check keeps a single timer.
    /// </summary>
    public override void RefreshHeroHpAdd()
    {
        if (IsInvoking("RefreshHeroHpAdd") == false && mSkill_68_State==true)
        {
            int heal = (int)(mMaxHp * mSkill_68_Value);

            string labelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (labelState == "Y")
            {
                GameObject labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", "");
                labelObj.transform.parent = mMainController.mDamagePanel;
                labelObj.transform.localScale = new Vector3(1f, 1f, 1f);
                labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                labelObj.GetComponentInChildren<UILabel>().text = "+ " + heal.ToString();
            }

            mCurrHp += heal;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
            HpBarSetting();

            if(mSkill_68_State==true)
            {
                Invoke("RefreshHeroHpAdd", 1f);
            }
        }
    }

    /// <summary>
    /// Negative HP shows as an empty bar rather than a negative value.
    /// </summary>
    void HpBarSetting()
    {
        float currHp_per = (float)mCurrHp / (float)mMaxHp;

        if (mCurrHp <= 0)
        {
            currHp_per = 0f;
        }

        //hp바 처리
        if (mTopHpBar != null)
        {
            mTopHpBar.value = currHp_per;
        }

        if (mBottomHpBar != null)
        {
            mBottomHpBar.value = currHp_per;
        }
    }

    /// <summary>
    /// Bonus damage shown in red after the normal figure. It starts at 5, is raised by the Item_03
    /// level and by a hero percentage, and lands only on a chance roll. It is then scaled by
    /// mAttackPlusAdd and divided by ten. mHeroEtcInfo holds numeric strings, and "0" means the
    /// item is absent.
    /// </summary>
    public override int AddDamage()
    {
        int totalPlusDamage = 0;


        string myItemState1 = mHeroEtcInfo[0];
        string myItemState2 = mHeroEtcInfo[1];

        int plusDamage = 5;
        if (myItemState2 != "0")
        {
            int temp = int.Parse(myItemState2);

            int value1 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
            int value2 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));

            // The level adds Value_Add per step above 1. With level 3, Value 10 and Value_Add 5,
            // this gives 10 + 5*2 = 20, so plusDamage becomes 25.
            value1 = value1 + (value2 * (temp - 1));

            plusDamage += value1;
        }



        //영웅 추가 데미지
        int heroState = int.Parse(mHeroEtcInfo[2]);
        if (heroState > 0)
        {
            int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
            int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));

            // Hero level 2 with Value 10 and Value_Add 5 gives 15%. The rate is rounded up to a
            // hundredth, then 25 * 0.15 = 3.75 rounds up to 4, giving 29.
            value = value + ((heroState - 1) * addValue);

            float newValue = value * 0.01f;
            newValue = Mathf.Ceil(newValue / 0.01f) * 0.01f;
            float fff = plusDamage;
            fff *= newValue;
            plusDamage += (int)Mathf.Ceil(fff);
        }

        if (myItemState1 != "0")
        {
            int temp = int.Parse(myItemState1);

            int value1 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
            int value2 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));

            value1 = value1 + (((temp - 1) * value2));

            int randomValue = Random.Range(0, 100);

            // The roll is 0..99 inclusive and uses <=, so a level-1 Item_12 with Value 10 gives 10
            // + 5 = 15, and the chance is 16 in 100.
            value1 += 5;

            //랜덤 크리
            if (randomValue <= value1)
            {
                totalPlusDamage = plusDamage;
            }
        }
        else
        {
            int randomValue = Random.Range(0, 100);

            // Without Item_12 the chance is 6 in 100, since rolls 0 to 5 pass.
            if (randomValue <= 5)
            {
                totalPlusDamage = plusDamage;
            }
        }

        if(totalPlusDamage>0)
        {
            if(mAttackPlusAdd>0f)
            {
                // This multiplies rather than adds, so a value below 1 would shrink the bonus. For
                // example, 29 * 1.5 = 43.
                totalPlusDamage = (int)(totalPlusDamage * mAttackPlusAdd);
            }
        }

        // Truncated to a tenth, so 43 becomes 4 and any total under 10 becomes 0.
        totalPlusDamage = (int)(totalPlusDamage * 0.1f);

        return totalPlusDamage;
    }
}
