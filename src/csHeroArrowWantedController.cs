/*
 * Drives one ranged hero in bounty mode through a repeating cycle of searching for a target,
 * moving, attacking and scheduling the next step. FindTarget looks only at the mode's single
 * bounty object, and OnTriggerEnter2D reacts to enemies the hero touches; both end in HeroAttack.
 * HeroAttack either sets a move target or rolls for a skill and plays the attack animation.
 * AttackTiming resolves that swing as a normal shot or as the skill named by mSkillKey, and
 * AttackEnd queues SettingAttack or AttackEndFindTarget after mAttackSpeed seconds, which starts
 * the cycle again. Every method reads and writes the same inherited flags (mIsAttack, mMoveState,
 * mRandomMoveState, mIsSkill) and mSelectEnemy, so a change in one place has to keep the others
 * consistent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Declares no fields of its own: every m-prefixed value it uses, including the state flags, stats
/// and mSkillKey, is inherited from csHeroBase, and this class overrides the attack cycle and the
/// target search.
/// </summary>
public class csHeroArrowWantedController : csHeroBase 
{
    /// <summary>
    /// Left empty because Unity creates the component itself; start-up work happens in Start.
    /// </summary>
    public csHeroArrowWantedController()
    {
    }

	private void Start () 
	{
		// StartUpdate is called by name one second after the component starts, so the hero does
		// nothing for that first second. The string must match a method on this object or its base
		// class for Invoke to find it.
		Invoke("StartUpdate" ,1f);
	}

    /// <summary>
    /// Runs only while mIsPlay is true and the hero is alive. The three movement modes are not
    /// exclusive here: each one runs whenever its own flag is set, so whatever code sets one flag
    /// has to clear the others.
    /// </summary>
    void Update()
    {
        if (mIsPlay == true && mDie == false)
        {
            HeroThouch();

            if (mMoveState)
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
    /// An enemy contact either starts an attack on a new target while the hero is standing still,
    /// or confirms arrival while it moves toward mSelectEnemy. The early return ignores every
    /// contact while an attack is in progress, so overlapping enemies cannot change the target
    /// mid-attack.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (mIsPlay == false || mIsAttack == true || mDie == true)
        {
            return;
        }

        if (other.tag == "enemy")
        {
            if (mMoveState == false)
            {
                    if (mSelectEnemy == null)
                    {
                        Vector3 targetPos = other.gameObject.transform.position;
                        // Only enemies with x strictly between -1.71 and 1.71 count. For example,
                        // an enemy at x = 1.75 is ignored even when it touches the hero.
                        if (targetPos.x > -1.71f && targetPos.x < 1.71f)
                        {
                            // The enemy is taken as the target only when none is selected, and
                            // HeroAttack is given the side it stands on. HeroAttack then decides,
                            // from mRange, whether to attack or to walk closer.
                            mSelectEnemy = other.gameObject;
                            mMoveState = false;
                            mRandomMoveState = false;
                            if (other.gameObject.transform.position.x > this.transform.position.x)
                            {
                                HeroAttack(true);
                            }
                            else
                            {
                                HeroAttack(false);
                            }
                        }
                    }
            }
            else
            {
                // While moving, only the enemy already chosen can end the move; contact with any
                // other enemy leaves the move running.
                if (mSelectEnemy != null)
                {
                    Vector3 targetPos = other.gameObject.transform.position;
                    if (targetPos.x > -1.71f && targetPos.x < 1.71f && other.gameObject == mSelectEnemy)
                    {
                        // Arrival is judged by the distance from the hero's localPosition to
                        // mMoveTargetPos, not to the enemy itself. The attack starts only when
                        // that distance is below mRange.
                        float dis = Vector2.Distance(this.transform.localPosition, mMoveTargetPos);
                        if (dis < mRange)
                        {
                            mMoveState = false;
                            mRandomMoveState = false;
                            // mIsAttack is set before HeroAttack runs, so the guard at the top
                            // rejects any further contacts from here on.
                            mIsAttack = true;
                            HeroAttack(mDirection);
                        }
                    }
                }
            }
        }
        else if (other.tag == "Wall")
        {
            // When the hero hits a wall while not attacking, both movement goals are dropped and
            // their positions zeroed, and then the search runs again. FindTarget does nothing
            // while mMoveState is true, which is why the flag is cleared first.
            if (mIsAttack == false)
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
    /// Turns the hero toward _direction, then either starts moving toward mSelectEnemy when it is
    /// beyond mRange, or rolls for a skill and plays the attack animation. With no target, or with
    /// a dead one, it instead schedules AttackEndFindTarget after mAttackSpeed seconds.
    /// </summary>
    public override void HeroAttack(bool _direction)
    {
        if (_direction)
        {
            // A true direction faces +x with no rotation, and false mirrors the hero with a 180
            // degree turn about y. mCurrentDir is the value that AttackTiming and HeroNormalAttack
            // later read to aim projectiles.
            mDirection = true;
            mCurrentDir = true;
            this.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            mDirection = false;
            mCurrentDir = false;
            this.transform.rotation = Quaternion.Euler(0, 180, 0);
        }

        if (mSelectEnemy != null)
        {
            if (mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
            {
                // Range is checked horizontally only, because the target's y is replaced by the
                // hero's y. For example, a hero at (0, 0.2) and an enemy at (0.8, -0.3) are 0.8
                // apart; with mRange 0.5 the hero moves instead of attacking.
                Vector2 targetPos = mSelectEnemy.transform.position;
                targetPos.y = this.transform.position.y;
                float dis = Vector2.Distance(targetPos, this.transform.position);
                if (dis > mRange)
                {
                    // The move target sits at the hero's own height. Clearing mIsAttack lets
                    // OnTriggerEnter2D confirm arrival when the hero reaches the enemy.
                    mMoveTargetPos = targetPos;
                    mMoveState = true;
                    mIsAttack = false;
                }
                else
                {
                    // When the stored Boss_Skill_7 string is "Y" and mAbsoluteObj is null, the
                    // skill roll is skipped and only the plain attack animation plays.
                    // AttackTiming repeats the same check and falls back to a normal attack.
                    string get = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
                    if (get == "Y" && mAbsoluteObj == null)
                    {
                    }
                    else
                    {
                        string autoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
                        // Both arguments are ints, so Random.Range returns a whole number from 0
                        // to 99 with the upper bound excluded; it is then stored as a float.
                        float percent = UnityEngine.Random.Range(0, 100);
                        // The bonuses apply only when the base chance is nonzero, and the total is
                        // capped at 50. For example, mSkillPer 20 with mAllSkillPerAdd 15 and
                        // mSkillPerAdd 25 sums to 60, which is capped to 50, so draws 0 to 49
                        // trigger. With mSkillPer 0 only mSkill82State can trigger a skill.
                        float sPer = mSkillPer;
                        if (sPer != 0)
                        {
                            if (mAllSkillPerAdd > 0)
                            {
                                sPer += mAllSkillPerAdd;
                            }

                            if (mSkillPerAdd > 0)
                            {
                                sPer += mSkillPerAdd;
                            }
                        }
                        if (sPer > 50)
                        {
                            sPer = 50;
                        }

                        // mSkill82State bypasses the roll. A successful Skill_82 roll below sets
                        // it, so the next HeroAttack enters the skill path without rolling, and
                        // the flag is cleared there.
                        if (percent < sPer || mSkill82State == true)
                        {
                            // Any autoState other than "Y" means manual mode: the skill is offered
                            // through an on-screen button instead of being queued. A new button is
                            // made only when none is showing, so each hero has at most one.
                            if (autoState != "Y")
                            {
                                if (mSkillButtonObj == null)
                                {
                                    bool isSkill=false;
                                    // Some keys need a condition before they are offered. Skill_4
                                    // and Skill_57 need mHealingFieldObj to be null, Skill_33
                                    // needs mTinaShield to be true and Skill_55 needs mAbsolute to
                                    // be true. Every other key is always eligible.
                                    if(mSkillKey == "Skill_4")
                                    {
                                        if (mHealingFieldObj == null)
                                        {
                                            isSkill = true;
                                        }
                                    }
                                    else if(mSkillKey == "Skill_33")
                                    {
                                        if(mTinaShield)
                                        {
                                            isSkill = true;
                                        }
                                    }
                                    else if (mSkillKey == "Skill_55")
                                    {
                                        if (mAbsolute)
                                        {
                                            isSkill = true;
                                        }
                                    }
                                    else if (mSkillKey == "Skill_57")
                                    {
                                        if (mHealingFieldObj == null)
                                        {
                                            isSkill = true;
                                        }
                                    }
                                    else
                                    {
                                        isSkill = true;
                                    }

                                    if(isSkill && mSkill82State == false && mSkill82DoubleSkill)
                                    {
                                        // The Skill_82 chance is read as text from the skill table
                                        // and parsed with int.Parse on every roll, so a
                                        // non-numeric value throws here. The draw is 0 to 99 and
                                        // the test is <=, so a table value of 30 succeeds on 31 of
                                        // 100 draws.
                                        int percent82 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
                                        int per = UnityEngine.Random.Range(0, 100);
                                        if(per <= percent82)
                                        {
                                            mSkill82State = true;
                                        }
                                    }
                                    else if (isSkill && mSkill82State == true)
                                    {
                                        isSkill = true;
                                        mSkill82State = false;
                                    }

                                    // The button is built only when mAngelSkillOff is false and no
                                    // mSilenceObj exists.
                                    if (isSkill && mAngelSkillOff == false && mSilenceObj == null)
                                    {
                                        // The button is parented under mAnchor_Center, its scale
                                        // is reset to 1 after parenting, and its normal sprite
                                        // comes from the SkillIcon column for mSkillKey.
                                        GameObject button = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton", string.Empty);
                                        button.transform.parent = mMainController.mAnchor_Center;
                                        button.transform.localScale = new Vector3(1F, 1F, 1F);
                                        mSkillButtonObj = button;

                                        string icon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillIcon");
                                        button.GetComponent<UIButton>().normalSprite = icon;
                                        // The button's listener is this hero. NGUI's
                                        // UIFollowTarget keeps the button over mDamagePosition by
                                        // projecting from mMainCam into mUiCam.
                                        button.GetComponent<csDefaultButtonListener>().mListener = this;

                                        button.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                                        button.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                                        button.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                                    }
                                }
                            }
                            else
                            {
                                // Auto mode queues the skill directly by setting mIsSkill, which
                                // AttackTiming reads. The eligibility rules are the same as in the
                                // manual branch, and the same mAngelSkillOff and mSilenceObj gate
                                // applies.
                                if (mAngelSkillOff == false && mSilenceObj == null)
                                {
                                    if (mSkillKey == "Skill_4")
                                    {
                                        if (mHealingFieldObj == null)
                                        {
                                            mIsSkill = true;
                                        }
                                    }
                                    else if (mSkillKey == "Skill_33")
                                    {
                                        if (mTinaShield)
                                        {
                                            mIsSkill = true;
                                        }
                                    }
                                    else if (mSkillKey == "Skill_55")
                                    {
                                        if (mAbsolute)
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
                                    else
                                    {
                                        mIsSkill = true;
                                    }


                                    // Handles the Skill_82 double trigger the same way as the
                                    // manual branch, but applies it to mIsSkill.
                                    if (mIsSkill && mSkill82State == false && mSkill82DoubleSkill)
                                    {
                                        int percent82 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
                                        int per = UnityEngine.Random.Range(0, 100);
                                        if (per <= percent82)
                                        {
                                            mSkill82State = true;
                                        }
                                    }
                                    else if (mIsSkill && mSkill82State == true)
                                    {
                                        mIsSkill = true;
                                        mSkill82State = false;
                                    }

                                    // For Skill_14 and Skill_15 the animator runs at speed 4, so
                                    // the repeated swings play quickly. When the repeats end,
                                    // AttackEnd sets the speed back to 1, or to 2 when
                                    // mSpeedUpState is set.
                                    if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
                                    {
                                        mAnimation.mAnimator.speed = 4F;
                                    }
                                }
                            }
                        }
                    }

                    // mIsAttack stays true until SettingAttack or AttackEndFindTarget clears it.
                    // Until then OnTriggerEnter2D ignores new contacts.
                    mIsAttack = true;

                    mAnimation.PlayAttack();
                }
            }
            else
            {
                // A dead target leads to a new search after one attack interval rather than at
                // once.
                Invoke("AttackEndFindTarget", mAttackSpeed);
            }
        }
        else
        {
            Invoke("AttackEndFindTarget", mAttackSpeed);
        }
    }

    /// <summary>
    /// Resolves the swing that HeroAttack started. When mIsSkill is false it makes a normal attack;
    /// otherwise it fires the skill named by mSkillKey with its own crit roll and damage. The final
    /// else repeats the skill resolution for a swing whose selected enemy has become null. That
    /// branch has a shorter key list, no Skill_83 crit bonus and no activation sound.
    /// </summary>
    public override void AttackTiming()
    {
        if (mSelectEnemy != null)
        {
            if (mIsSkill == false)
            {
                HeroNormalAttack();
            }
            else
            {
                string get = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
                if (get == "Y" && mAbsoluteObj == null)
                {
                    HeroNormalAttack();
                }
                else
                {
                    // mCurrentAgainAttack is 0 only on the first swing of a skill. The activation
                    // sound, the map trigger and the start effect therefore play once, even when
                    // Skill_14 or Skill_15 repeat the swing.
                    if (mCurrentAgainAttack == 0)
                    {
                        csBGMManager.PlayEffect("Sound_1_01_skill_activate");
                        mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
                        GameObject damageObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
                        damageObj.transform.position = this.transform.position;
                    }

                    bool hellCri = false;
                    // percent is a float in [0, 100). cri adds every positive bonus to mCri and is
                    // capped at 90, so at least one draw in ten is never a crit.
                    float percent = UnityEngine.Random.Range(0f, 100f);

                    int realAtt = mAttack;
                    float criValue = 0.5F;
                    float cri = mCri;
                    if(mAllCriAdd > 0)
                    {
                        cri += mAllCriAdd;
                    }

                    if (mAllCriAddSkill > 0)
                    {
                       cri += (float)mAllCriAddSkill;
                    }

                    // The Skill_83 SkillPer value is added as crit points for skills only, and it
                    // is parsed from the table on every swing.
                    if(mSkill83SkillCri == true)
                    {
                        int percent83 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
                        cri += percent83;
                    }

                    if (cri > 90)
                    {
                        cri = 90;
                    }

                    // The crit bonus comes from raw mAttack, and it is added after
                    // AttackDamageSetting has applied its percentage bonuses, so the crit does not
                    // grow with them. For example, mAttack 100 with criValue 0.5 plus
                    // mAllCriValueAdd 0.3 gives cAdd 80. If AttackDamageSetting returns 130, the
                    // skill is sent 210.
                    int cAdd = 0;
                    if (percent < cri)
                    {
                        if (mAllCriValueAdd > 0)
                        {
                            criValue += mAllCriValueAdd;
                        }

                        if(mSkill_50_CriAtkAdd > 0)
                        {
                            criValue += mSkill_50_CriAtkAdd;
                        }

                        hellCri = true;
                        cAdd = (int)((float)realAtt * criValue);
                    }

                    realAtt = AttackDamageSetting(mAttack);
                    realAtt += cAdd;
                    int addDamage = AddDamage();

                    // mIsSkill is cleared before the skill is dispatched, so the next swing is a
                    // normal attack unless HeroAttack or AttackEnd sets the flag again.
                    mIsSkill = false;
                    if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
                    {
                        // Picks the hero in mHeroObj with the lowest current-to-max hp ratio. The
                        // comparison is strict, so ties keep the earlier index; for example,
                        // ratios 0.8, 0.5 and 0.5 select index 1. With an empty list,
                        // healerList[0] throws.
                        List<GameObject> healerList = mMainController.mWantedController.mHeroObj;
                        int currentObj = 0;
                        for (int i = 1; i < healerList.Count; i++)
                        {
                            int maxHp = healerList[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = healerList[i].GetComponent<csHeroBase>().mCurrHp;
                            int maxHp1 = healerList[currentObj].GetComponent<csHeroBase>().mMaxHp;
                            int currHp1 = healerList[currentObj].GetComponent<csHeroBase>().mCurrHp;
                            float hpPer = (float)currHp / (float)maxHp;
                            float hpPer1 = (float)currHp1 / (float)maxHp1;
                            if (hpPer < hpPer1)
                            {
                                currentObj = i;
                            }
                        }

                        // Skill_1 to Skill_3 pass null as the fifth argument, while Skill_4 and
                        // Skill_57 pass this hero.
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, healerList[currentObj], realAtt, mHealerHealAdd, null, false);
                    }
                    else if (mSkillKey == "Skill_4")
                    {
                        List<GameObject> healerList = mMainController.mWantedController.mHeroObj;
                        int currentObj = 0;
                        for (int i = 1; i < healerList.Count; i++)
                        {
                            int maxHp = healerList[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = healerList[i].GetComponent<csHeroBase>().mCurrHp;
                            int maxHp1 = healerList[currentObj].GetComponent<csHeroBase>().mMaxHp;
                            int currHp1 = healerList[currentObj].GetComponent<csHeroBase>().mCurrHp;
                            float hpPer = (float)currHp / (float)maxHp;
                            float hpPer1 = (float)currHp1 / (float)maxHp1;
                            if (hpPer < hpPer1)
                            {
                                currentObj = i;
                            }
                        }
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, healerList[currentObj], realAtt, mHealerHealAdd, this, false);
                    }
                    else if (mSkillKey == "Skill_37")
                    {
                        // Skill_37 passes no target hero to ActionSkillHeal.
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, realAtt, mHealerHealAdd,null, false);
                    }
                    else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
                    {
                        // Skill_14 and Skill_15 count each swing in mCurrentAgainAttack. AttackEnd
                        // compares that count with mMaxAgainAttack to decide whether to swing
                        // again.
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, realAtt, this.gameObject, hellCri, mCurrentDir, addDamage, 0, false);
                        mCurrentAgainAttack++;
                    } 
                    else if (mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
                    {
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, realAtt, this.gameObject, hellCri, mCurrentDir, addDamage, 0, false);
                    }
                    else if (mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
                    {
                        // Skill_18 and Skill_19, like most of the magic skills below, pass true
                        // for the direction argument instead of mCurrentDir.
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, realAtt, this.gameObject, hellCri, true, addDamage, 0, false);
                    }
                    else if (mSkillKey == "Skill_20")
                    {
                        // Skill_20, Skill_24, Skill_32 and Skill_33 also fire the "shake" trigger
                        // on the main camera's Animator.
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, realAtt, this.gameObject, mSelectEnemy,
                            hellCri, mCurrentDir, addDamage, 0, false);
                    }
                    else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
                    {
                        // All three keys pass no target enemy, and only Skill_23 passes
                        // mDarkThunderAdd as the extra value; the other two pass 0.
                        if (mSkillKey == "Skill_23")
                        {
                            mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, realAtt, this.gameObject, null,
                                hellCri, true, addDamage, mDarkThunderAdd, false);
                        }
                        else
                        {
                            mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, realAtt, this.gameObject, null,
                                hellCri, true, addDamage, 0, false);
                        }
                    }
                    else if (mSkillKey == "Skill_24")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        // Skill_24 passes mMeteorAdd as its extra value.
                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, realAtt, this.gameObject, mSelectEnemy,
                            hellCri, true, addDamage, mMeteorAdd, false);
                    }
                    else if (mSkillKey == "Skill_32")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        // Skill_32 passes mHellBoomAdd here, but passes 0 in the branch for a
                        // missing enemy.
                        mMainController.mWantedSkillController.ActionSkillHellBoom(mSkillKey, realAtt, hellCri, this.gameObject, addDamage, mHellBoomAdd, false);
                    }
                    else if (mSkillKey == "Skill_33")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        // The shield is given the whole hero list from mWantedController.
                        mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, null, false);
                    }
                    else if (mSkillKey == "Skill_52")
                    {
                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, realAtt, this.gameObject, mSelectEnemy,
                            hellCri, true, addDamage, 0, false);
                    }
                    else if (mSkillKey == "Skill_57")
                    {
                        List<GameObject> healerList = mMainController.mWantedController.mHeroObj;
                        int currentObj = 0;
                        for (int i = 1; i < healerList.Count; i++)
                        {
                            int maxHp = healerList[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = healerList[i].GetComponent<csHeroBase>().mCurrHp;
                            int maxHp1 = healerList[currentObj].GetComponent<csHeroBase>().mMaxHp;
                            int currHp1 = healerList[currentObj].GetComponent<csHeroBase>().mCurrHp;
                            float hpPer = (float)currHp / (float)maxHp;
                            float hpPer1 = (float)currHp1 / (float)maxHp1;
                            if (hpPer < hpPer1)
                            {
                                currentObj = i;
                            }
                        }
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, healerList[currentObj], realAtt, mHealerHealAdd, this, false);
                    }
                    else if (mSkillKey == "Skill_49")
                    {
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, realAtt, this.gameObject, hellCri, mCurrentDir, addDamage, 0, false);
                    }
					else if (mSkillKey == "Skill_66")
                    {
                        // Skill_66 also passes mHellBoomAdd as its extra value.
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, realAtt, this.gameObject, hellCri, mCurrentDir, addDamage,mHellBoomAdd, false);
                    }
                }
            }
        }
        else
        {
            // Reached when mSelectEnemy has become null between HeroAttack and this call. The
            // Boss_Skill_7 gate still sends the swing to HeroNormalAttack.
            string get = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
            if (get == "Y" && mAbsoluteObj == null)
            {
                HeroNormalAttack();
            }
            else
            {
                // Unlike the branch above, nothing happens when mIsSkill is false, and the
                // activation sound is not played.
                if (mIsSkill == true)
                {
                    if (mCurrentAgainAttack == 0)
                    {
                        mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
                        GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
                        startObj.transform.position = this.transform.position;
                    }

                    bool hellCri = false;
                    float percent = UnityEngine.Random.Range(0f, 100f);

                    int realAtt = mAttack;
                    float criValue = 0.5F;
                    float cri = mCri;
                    if (mAllCriAdd > 0)
                    {
                        cri += mAllCriAdd;
                    }

                    if (mAllCriAddSkill > 0)
                    {
                        cri += (float)mAllCriAddSkill;
                    }

                    // The same crit cap of 90 applies, but without the Skill_83 bonus.
                    if (cri > 90)
                    {
                        cri = 90;
                    }

                    int cAdd = 0;
                    if (percent < cri)
                    {
                        if (mAllCriValueAdd > 0)
                        {
                            criValue += mAllCriValueAdd;
                        }

                        if (mSkill_50_CriAtkAdd > 0)
                        {
                            criValue += mSkill_50_CriAtkAdd;
                        }

                        hellCri = true;
                        cAdd = (int)((float)realAtt * criValue);
                    }

                    realAtt = AttackDamageSetting(mAttack);
                    realAtt += cAdd;
                    int addDamage = AddDamage();

                    mIsSkill = false;
                    // This list leaves out Skill_16 to Skill_20 and Skill_24, so those keys clear
                    // mIsSkill and fire nothing when the enemy is gone.
                    if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
                    {
                        List<GameObject> healerList = mMainController.mWantedController.mHeroObj;
                        int currentObj = 0;
                        for (int i = 1; i < healerList.Count; i++)
                        {
                            int maxHp = healerList[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = healerList[i].GetComponent<csHeroBase>().mCurrHp;
                            int maxHp1 = healerList[currentObj].GetComponent<csHeroBase>().mMaxHp;
                            int currHp1 = healerList[currentObj].GetComponent<csHeroBase>().mCurrHp;
                            float hpPer = (float)currHp / (float)maxHp;
                            float hpPer1 = (float)currHp1 / (float)maxHp1;
                            if (hpPer < hpPer1)
                            {
                                currentObj = i;
                            }
                        }

                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, healerList[currentObj], realAtt, mHealerHealAdd, null, false);
                    }
                    else if (mSkillKey == "Skill_4")
                    {
                        List<GameObject> healerList = mMainController.mWantedController.mHeroObj;
                        int currentObj = 0;
                        for (int i = 1; i < healerList.Count; i++)
                        {
                            int maxHp = healerList[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = healerList[i].GetComponent<csHeroBase>().mCurrHp;
                            int maxHp1 = healerList[currentObj].GetComponent<csHeroBase>().mMaxHp;
                            int currHp1 = healerList[currentObj].GetComponent<csHeroBase>().mCurrHp;
                            float hpPer = (float)currHp / (float)maxHp;
                            float hpPer1 = (float)currHp1 / (float)maxHp1;
                            if (hpPer < hpPer1)
                            {
                                currentObj = i;
                            }
                        }
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, healerList[currentObj], realAtt, mHealerHealAdd, this, false);
                    }
                    else if (mSkillKey == "Skill_37")
                    {
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, realAtt, mHealerHealAdd, null, false);
                    }
                    else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
                    {
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, realAtt, this.gameObject, hellCri, mCurrentDir, addDamage, 0, false);
                        mCurrentAgainAttack++;
                    }
                    else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
                    {
                        if (mSkillKey == "Skill_23")
                        {
                            mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, realAtt, this.gameObject, null,
                                hellCri, true, addDamage, mDarkThunderAdd, false);
                        }
                        else
                        {
                            mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, realAtt, this.gameObject, null,
                                hellCri, true, addDamage, 0, false);
                        }
                    }
                    else if (mSkillKey == "Skill_32")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        // Here the extra value is 0 instead of mHellBoomAdd.
                        mMainController.mWantedSkillController.ActionSkillHellBoom(mSkillKey, realAtt, hellCri, this.gameObject, addDamage, 0, false);
                    }
                    else if (mSkillKey == "Skill_33")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, null, false);
                    }
                    else if (mSkillKey == "Skill_52")
                    {
                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, realAtt, this.gameObject, mSelectEnemy,
                            hellCri, true, addDamage, 0, false);
                    }
                    else if (mSkillKey == "Skill_57")
                    {
                        List<GameObject> healerList = mMainController.mWantedController.mHeroObj;
                        int currentObj = 0;
                        for (int i = 1; i < healerList.Count; i++)
                        {
                            int maxHp = healerList[i].GetComponent<csHeroBase>().mMaxHp;
                            int currHp = healerList[i].GetComponent<csHeroBase>().mCurrHp;
                            int maxHp1 = healerList[currentObj].GetComponent<csHeroBase>().mMaxHp;
                            int currHp1 = healerList[currentObj].GetComponent<csHeroBase>().mCurrHp;
                            float hpPer = (float)currHp / (float)maxHp;
                            float hpPer1 = (float)currHp1 / (float)maxHp1;
                            if (hpPer < hpPer1)
                            {
                                currentObj = i;
                            }
                        }
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, healerList[currentObj], realAtt, mHealerHealAdd, this, false);
                    }
                    else if (mSkillKey == "Skill_49")
                    {
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, realAtt, this.gameObject, hellCri, mCurrentDir, addDamage, 0, false);
                    }
                    else if (mSkillKey == "Skill_66")
                    {
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, realAtt, this.gameObject, hellCri, mCurrentDir, addDamage, mHellBoomAdd, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Has three paths. Hero_69 damages the target at once. Hero_84 spawns a root object and hands
    /// it the finished damage. Every other hero spawns a projectile whose csArrowWantedController
    /// receives raw mAttack and mCri, so no crit roll or AttackDamageSetting bonus is worked out
    /// here for those heroes.
    /// </summary>
    private void HeroNormalAttack()
    {
        if (mHeroKey == "Hero_69")
        {
            // Uses the same crit rule as skills, without the Skill_83 bonus, and the crit is added
            // after AttackDamageSetting.
            bool hellCri = false;
            float percent = UnityEngine.Random.Range(0f, 100f);

            int realAtt = mAttack;
            float criValue = 0.5F;
            float cri = mCri;
            if (mAllCriAdd > 0)
            {
                cri += mAllCriAdd;
            }

            if (mAllCriAddSkill > 0)
            {
                cri += (float)mAllCriAddSkill;
            }

            if (cri > 90)
            {
                cri = 90;
            }

            int cAdd = 0;
            if (percent < cri)
            {
                if (mAllCriValueAdd > 0)
                {
                    criValue += mAllCriValueAdd;
                }

                if (mSkill_50_CriAtkAdd > 0)
                {
                    criValue += mSkill_50_CriAtkAdd;
                }
                hellCri = true;
                cAdd = (int)((float)realAtt * criValue);
            }

            realAtt = AttackDamageSetting(mAttack);
            realAtt += cAdd;
            int addDamage = AddDamage();

            csBGMManager.PlayEffect("Sound_2_03_attack_magic");
            csHeroBase hero = mSelectEnemy != null ? mSelectEnemy.GetComponent<csHeroBase>() : null;

            // A crit also spawns the crit effect at the hero and shakes the main camera.
            if (hellCri)
            {
                GameObject effect2 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty);
                effect2.transform.position = this.transform.position;
                mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
            }

            if (mMagicSplashDamage == true)
            {
                // The loop runs over a copy of the enemy container, so changes to mEnemyContainer
                // during the SubHp calls do not disturb it.
                List<GameObject> enemyList = new List<GameObject>(mMainController.mWantedController.mEnemyContainer);
                for (int i = 0; i < enemyList.Count; i++)
                {
                    if (enemyList[i] != null && mSelectEnemy != null)
                    {
                        float dis = Vector2.Distance(mSelectEnemy.transform.position, enemyList[i].transform.position);
                        // Splash hits every enemy within 0.3 world units of the selected enemy,
                        // including that enemy itself at distance 0.
                        if (dis <= 0.3F)
                        {
                            csHeroBase heroBase = enemyList[i].GetComponent<csHeroBase>();
                            heroBase.SubHp(realAtt, hellCri, gameObject, true,false, 0F, false, addDamage, 0);
                        }
                    }
                }
            }
            else if (hero != null)
            {
                // Without splash, only the selected enemy takes the hit.
                hero.SubHp(realAtt, hellCri, gameObject, true,false, 0F, false, addDamage, 0);
            }

            if (mSelectEnemy != null)
            {
                GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase", string.Empty);
                effect.transform.position = mSelectEnemy.transform.position;
            }
        }
        else if (mHeroKey == "Hero_84")
        {
            bool hellCri = false;
            float percent = UnityEngine.Random.Range(0f, 100f);

            int realAtt = mAttack;
            float criValue = 0.5F;
            float cri = mCri;
            if (mAllCriAdd > 0)
            {
                cri += mAllCriAdd;
            }

            if (mAllCriAddSkill > 0)
            {
                cri += (float)mAllCriAddSkill;
            }

            if (cri > 90)
            {
                cri = 90;
            }

            int cAdd = 0;
            if (percent < cri)
            {
                if (mAllCriValueAdd > 0)
                {
                    criValue += mAllCriValueAdd;
                }

                if (mSkill_50_CriAtkAdd > 0)
                {
                    criValue += mSkill_50_CriAtkAdd;
                }
                hellCri = true;
                cAdd = (int)((float)realAtt * criValue);
            }

            realAtt = AttackDamageSetting(mAttack);
            realAtt += cAdd;
            int addDamage = AddDamage();

            csBGMManager.PlayEffect("Sound_2_03_attack_magic");
            if (mSelectEnemy != null)
            {
                // The root object is placed on the enemy and receives the final damage, the bonus
                // damage, the crit flag, the attacker and the target through Setting.
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Hellen_Root", string.Empty);
                obj.transform.position = mSelectEnemy.transform.position;
                obj.GetComponent<csRootController>().Setting(realAtt, addDamage, hellCri, this.gameObject, mSelectEnemy);
            }
        }
        else
        {
            GameObject effect = null;
            bool isPass = false;

            bool isSilence = false;
            // The attack type chooses the projectile prefab, and Hero_67 and Hero_71 have their
            // own prefabs for Long and Magic.
            if (mAttackType == "Long")
            {
                if (mHeroKey == "Hero_67")
                {
                    effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowWantedBase", string.Empty);
                }
                else
                {
                    effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowWantedBase", string.Empty);
                }

                // The pass roll draws a float in [0, 100) and succeeds when it is <=
                // mArrowPassAdd. For example, 20 succeeds on about one shot in five, and the
                // result reaches the projectile as mIsPass.
                if (mArrowPassAdd > 0)
                {
                    float arrowPassPer = UnityEngine.Random.Range(0, 100F);
                    if (arrowPassPer <= mArrowPassAdd)
                    {
                        isPass = true;
                    }
                }
            }
            else if (mAttackType == "Magic")
            {
                if (mHeroKey == "Hero_71")
                {
                    effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedWaterMagicEffect", string.Empty);
                }
                else
                {
                    effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/WantedDefaultMagicEffect", string.Empty);
                }          
            }
            else if(mAttackType == "Bullet")
            {
                effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedBulletBase", string.Empty);
                // Bullets have their projectile speed set to 1.5 here.
                effect.GetComponent<csArrowWantedController>().mSpeed = 1.5F;
                // While mSilenceState is set, the roll succeeds when the draw is at most
                // mSilence; for example, mSilence 70 succeeds on about 70 percent of draws. A
                // success marks this bullet, clears mSilenceState and schedules
                // RefreshSilenceState, so at most one bullet per refresh period can silence.
                if(mSilenceState == true)
                {
                    float percent = UnityEngine.Random.Range(0, 100F);
                    if(percent <= mSilence)
                    {
                        isSilence = true;
                        mSilenceState = false;
                        Invoke("RefreshSilenceState", mSilenceRefreshTiem);
                    }
                }
            }



            // Skill_79 in either of the two skill slots sets mDamageUp on the projectile.
            if (mSkillKey_1 == "Skill_79" || mSkillKey_2 == "Skill_79")
            {
                effect.GetComponent<csArrowWantedController>().mDamageUp = true;
            }

            effect.GetComponent<csArrowWantedController>().mHeroController = this;

            // The projectile receives raw mAttack and mCri, not the values from
            // AttackDamageSetting.
            effect.GetComponent<csArrowWantedController>().mAttack = mAttack;
            effect.GetComponent<csArrowWantedController>().mHeroObj = this.gameObject;
            effect.GetComponent<csArrowWantedController>().mCri = mCri;
            effect.GetComponent<csArrowWantedController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
            effect.GetComponent<csArrowWantedController>().mType = mAttackType;
            effect.GetComponent<csArrowWantedController>().mSilence = isSilence;

            // The projectile starts 0.15 ahead of the hero on the side it faces, with y and z at 0
            // whatever the hero's height. Its mTargetPos is x 1.6 or -1.6, just inside the ±1.71
            // band used for targeting.
            if (mCurrentDir)
            {
                effect.transform.rotation = Quaternion.Euler(0, 0, 0);
                effect.transform.position = new Vector3(this.transform.position.x + 0.15F, 0, 0);
                effect.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(1.6F, 0, 0);
            }
            else
            {
                effect.transform.rotation = Quaternion.Euler(0, 180f, 0);
                effect.transform.position = new Vector3(this.transform.position.x - 0.15F, 0, 0);
                effect.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(-1.6F, 0, 0);
            }
            // mIsPlay and mIsPass are set after every other projectile field.
            effect.GetComponent<csArrowWantedController>().mIsPlay = true;
            effect.GetComponent<csArrowWantedController>().mIsPass = isPass;
        }
    }

    /// <summary>
    /// Adds percentage bonuses to _att, each taken from mAttack rather than from the running total
    /// and rounded up with Mathf.Ceil. For example, mAttack 100 with mAllAttAdd 0.1 and mDamageUp
    /// 0.05 gives 100 + 10 + 5 = 115. The pet bonus at the end is the one step that scales the
    /// running total.
    /// </summary>
    private int AttackDamageSetting(int _att)
    {
        int realAtt = _att;
        // The Skill_51 bonus applies only while mMoneyState is set. When mAngelSkillOff is true,
        // its rate also includes mAngelSkillOffValue.
        if (mSkill_51_AtkAdd > 0 && mMoneyState == true)
        {
            float percent = mSkill_51_AtkAdd;
            if (mAngelSkillOff == true)
            {
                percent += mAngelSkillOffValue;
            }
            float addAtt = mAttack * percent;
            addAtt = Mathf.Ceil(addAtt);
            realAtt += (int)addAtt;
        }

        // This block is entered when either value is positive, but mAngelSkillOffValue is added
        // only when mAngelSkillOff is true.
        if (mAllAttAdd > 0 || mAngelSkillOffValue > 0)
        {
            float percent = mAllAttAdd;
            if (mAngelSkillOff == true)
            {
                percent += mAngelSkillOffValue;
            }

            float addAtt = mAttack * percent;
            addAtt = Mathf.Ceil(addAtt);
            realAtt += (int)addAtt;
        }

        if (mFriendAttAdd > 0)
        {
            float percent = mAttack * mFriendAttAdd;
            percent = Mathf.Ceil(percent);
            realAtt += (int)percent;
        }

        if (mDamageUpSkill > 0)
        {
            float percent = mAttack * mDamageUpSkill;
            percent = Mathf.Ceil(percent);
            realAtt += (int)percent;
        }

        // The gold bonus also needs mMoneyState, like the Skill_51 bonus.
        if (mMoneyState == true && mAllGoldMaxAttAdd > 0)
        {
            float percent = mAttack * mAllGoldMaxAttAdd;
            percent = Mathf.Ceil(percent);
            realAtt += (int)percent;
        }

        if (mDamageUp > 0)
        {
            float percent = mAttack * mDamageUp;
            percent = Mathf.Ceil(percent);
            realAtt += (int)percent;
        }

        // Applies only at exactly full health, when mCurrHp equals mMaxHp.
        if (mMaxHp == mCurrHp && mHpMaxAtkAdd > 0)
        {
            float percent = mAttack * mHpMaxAtkAdd;
            percent = Mathf.Ceil(percent);
            realAtt += (int)percent;
        }

        // With Pet_2 equipped, 15 percent of the running total is added and truncated by the int
        // cast; for example, 115 becomes 115 + 17 = 132.
        string equip2 = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
        if (equip2 == "Y")
        {
            realAtt += (int)((float)realAtt * 0.15);
        }

        return realAtt;
    }

    /// <summary>
    /// Queues the next step after an attack. Normally it schedules SettingAttack after mAttackSpeed
    /// while the target lives, and AttackEndFindTarget otherwise; the IsInvoking checks keep either
    /// call from being queued twice. When mIsAgainAttack is set, only Skill_14 and Skill_15
    /// schedule anything.
    /// </summary>
    public override void AttackEnd()
    {
        if (mIsAgainAttack == false)
        {
            if (mSelectEnemy != null)
            {
                if (mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
                {
                    if (this.IsInvoking("SettingAttack") == false)
                    {
                        Invoke("SettingAttack", mAttackSpeed);
                    }
                }
                else
                {
                    if (this.IsInvoking("AttackEndFindTarget") == false)
                    {
                        Invoke("AttackEndFindTarget", mAttackSpeed);
                    }
                }
            }
            else
            {
                if (this.IsInvoking("AttackEndFindTarget") == false)
                {
                    Invoke("AttackEndFindTarget", mAttackSpeed);
                }
            }
        }
        else 
        {
            if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
            {
                // mIsSkill is forced on for each repeat. For example, with mMaxAgainAttack 3,
                // AttackTiming raises the count to 1, 2 and 3, and AttackEnd replays after 1 and 2
                // and stops at 3, so three swings are made in all.
                if (mCurrentAgainAttack < mMaxAgainAttack)
                {
                    csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                    mIsSkill = true;
                    mAnimation.PlayAttack();
                }
                else
                {
                    // The run is over, so the animator returns to its normal speed and the usual
                    // scheduling follows.
                    mIsAgainAttack = false;
                    if (mSpeedUpState == false)
                    {
                        mAnimation.mAnimator.speed = 1F;
                    }
                    else
                    {
                        mAnimation.mAnimator.speed = 2F;
                    }

                    // Reset so the next activation plays the start effects again.
                    mCurrentAgainAttack = 0;
                    if (mSelectEnemy != null)
                    {
                        if (mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
                        {
                            if (this.IsInvoking("SettingAttack") == false)
                            {
                                Invoke("SettingAttack", mAttackSpeed);
                            }
                        }
                        else
                        {
                            if (this.IsInvoking("AttackEndFindTarget") == false)
                            {
                                Invoke("AttackEndFindTarget", mAttackSpeed);
                            }
                        }
                    }
                    else
                    {
                        if (this.IsInvoking("AttackEndFindTarget") == false)
                        {
                            Invoke("AttackEndFindTarget", mAttackSpeed);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clearing mIsAttack marks the hero idle again, so OnTriggerEnter2D responds to contacts
    /// before the search starts.
    /// </summary>
    private void AttackEndFindTarget()
    {
        mIsAttack = false;
        FindTarget();
    }

    /// <summary>
    /// Attacks the same target again after the interval and works out the facing afresh from
    /// current positions. If the target has died or is gone, or mIsAttack was cleared meanwhile, it
    /// searches instead.
    /// </summary>
    public override void SettingAttack()
    {
        if (mIsAttack == true)
        {
            if (mSelectEnemy != null)
            {
                if (mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
                {
                    if (this.transform.position.x < mSelectEnemy.transform.position.x)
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

    /// <summary>
    /// Forwards to csHeroBase and adds nothing of its own.
    /// </summary>
    public override void MoveToTartget()
    {
        base.MoveToTartget();
    }


    public override void MoveToRandom()
    {
        base.MoveToRandom();
    }

    /// <summary>
    /// Considers only mWantedController.mWantedObj; other enemies are reached only through trigger
    /// contact. Does nothing during whirlwind movement, while dead or not playing, or while
    /// mMoveState is set, so callers clear mMoveState before asking for a new search.
    /// </summary>
    public override void FindTarget()
    {
        if (mWhirlwindState == false)
        {
            if (mIsPlay == true && mDie == false && mMoveState == false)
            {
                // A pending SettingAttack is cancelled so it cannot attack the old target after
                // this search has decided.
                if (IsInvoking("SettingAttack") == true)
                {
                    CancelInvoke("SettingAttack");
                }

                GameObject targetObj = mMainController.mWantedController.mWantedObj;
                bool find = false;
                if (targetObj != null)
                {
                    csHeroBase hero = targetObj.GetComponent<csHeroBase>();
                    if (hero.mDie == false && hero.tag == "enemy")
                    {
                        float dis = Vector2.Distance(this.transform.position, targetObj.transform.position);
                        // The target is accepted within 2 units in any direction and with x
                        // strictly between -1.7 and 1.7. For example, a target at (1.65, 0.5) is
                        // about 1.72 from a hero at the origin, so it is accepted.
                        if (dis <= 2F)
                        {
                            if (targetObj.transform.position.x > -1.7F)
                            {
                                if (targetObj.transform.position.x < 1.7F)
                                {
                                    find = true;
                                }
                            }
                        }
                    }
                }

                if (find == true)
                {
                    mSelectEnemy = targetObj;
                    mMoveState = false;
                    mRandomMoveState = false;
                    // This range check uses full 2D distance, y included, whereas HeroAttack
                    // measures only along x.
                    float dist = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);
                    if (dist <= mRange)
                    {
                        if (mSelectEnemy.transform.position.x > this.transform.position.x)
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
                        // The move target keeps the enemy's own y here, while HeroAttack replaces
                        // it with the hero's y. mIsSelectEnemyMove is set only on this path.
                        mMoveTargetPos = mSelectEnemy.transform.position;
                        mMoveState = true;
                        mIsAttack = false;
                    }
                }
                else
                {
                    // With no target, random movement starts from a zeroed mMoveRandomPos; random
                    // movement that is already running is left as it is.
                    if (mRandomMoveState == false)
                    {
                        mMoveRandomPos = Vector3.zero;
                        mRandomMoveState = true;
                        mIsAttack = false;
                    }
                }

            }
        }

    }


    /// <summary>
    /// Called by name through Invoke from the bullet path of HeroNormalAttack, after
    /// mSilenceRefreshTiem seconds, so the silence roll can happen again.
    /// </summary>
    public void RefreshSilenceState()
    {
        mSilenceState = true;
    }
}
