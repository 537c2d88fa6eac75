/*
 * Drives one hero fighting a single designated target through Unity callbacks. Update steers the
 * movement states each frame. Trigger contacts and FindTarget pick the target and call HeroAttack,
 * which either walks toward the target or decides whether this swing is a skill and starts the
 * attack animation. AttackTiming deals a normal hit or dispatches the chosen skill to
 * mMainController.mWantedSkillController, and AttackEnd uses Invoke to schedule the next
 * SettingAttack or a new search. The inherited flags mMoveState, mRandomMoveState,
 * mWhirlwindState, mIsAttack and mIsSkill are shared by every method and gate each step. SubHp
 * cuts incoming damage through a chain of percentage reductions, reflects part of it while
 * mAbsoluteObj exists, then updates the health displays and stores current health under a per-hero
 * key.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Overrides the csHeroBase combat hooks for a fight against
/// mMainController.mWantedController.mWantedObj. It declares no fields of its own, so every flag
/// and stat it reads or writes is inherited.
/// </summary>
public class csHeroWantedController : csHeroBase
{
	// Use this for initialization
	void Start ()
    {
        // Unity's Invoke finds StartUpdate by name after one second, so renaming that method
        // breaks the call without a compile error.
        Invoke("StartUpdate", 1.0f);
    }
    // Update is called once per frame
    void Update ()
    {
        // Nothing runs before mIsPlay is set or after death. The three movement checks are
        // independent, so if more than one state is set, each of them runs in the same frame.
        if (mIsPlay && mDie == false)
        {
            // HeroThouch runs on every live frame before any movement step.
            HeroThouch();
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
    /// Reacts only while playing, alive and not already attacking. An "enemy" contact picks a first
    /// target when idle, or confirms arrival at the chosen target during a walk. A "Wall" contact
    /// cancels both kinds of movement and searches again.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (mIsPlay == true && mIsAttack == false && mDie == false)
        {
            if (other.tag == "enemy")
            {
                // When idle, the first enemy touched becomes the target, and later contacts are
                // ignored while mSelectEnemy stays set.
                if (mMoveState == false)
                {
                    if (mSelectEnemy == null)
                    {
                        Vector3 targetPos = other.gameObject.transform.position;
                        // The enemy must lie strictly between -1.71 and 1.71 in world x. An enemy
                        // at exactly 1.71 is ignored.
                        if (targetPos.x > -1.71f && targetPos.x < 1.71f)
                        {
                            mSelectEnemy = other.gameObject;
                            mMoveState = false;
                            mRandomMoveState = false;
                            // An enemy at the same x as the hero counts as being on the left, so
                            // HeroAttack receives false and the hero faces left.
                            if (other.gameObject.transform.position.x > transform.position.x)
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
                    // During a walk, a contact stops the hero only if it is the current target and
                    // the hero is within mRange of mMoveTargetPos.
                    if (mSelectEnemy != null)
                    {
                        Vector3 targetPos = other.gameObject.transform.position;
                        if (targetPos.x > -1.71f && targetPos.x < 1.71f)
                        {
                            if (other.gameObject == mSelectEnemy)
                            {
                                // Vector2.Distance ignores z. Example: a gap of 0.4 with mRange
                                // 0.5 ends the walk and starts the attack, while a gap of 0.6
                                // keeps walking.
                                float targetDis = Vector2.Distance(transform.localPosition, mMoveTargetPos);
                                if (targetDis < mRange)
                                {
                                    mMoveState = false;
                                    mRandomMoveState = false;
                                    // mIsAttack is set before HeroAttack, so the outer guard
                                    // blocks further contacts. The exception is when HeroAttack
                                    // still finds the target out of range and clears the flag to
                                    // walk again.
                                    mIsAttack = true;
                                    HeroAttack(mDirection);
                                }
                            }
                        }
                    }
                }
            }
            else if (other.tag == "Wall")
            {
                if (mIsAttack == false)
                {
                    // mMoveState must be false here, or FindTarget returns without doing anything.
                    // Both movement targets are zeroed so that FindTarget starts from an idle
                    // hero.
                    mMoveState = false;
                    mMoveTargetPos = Vector3.zero;
                    mRandomMoveState = false;
                    mMoveRandomPos = Vector3.zero;
                    FindTarget();
                }
            }
        }
    }
    /// <summary>
    /// Turns the hero toward the target. If the target is beyond mRange, it starts a walk.
    /// Otherwise it decides whether this swing casts a skill and plays the attack animation. With
    /// auto-skill off and mWantedState false, a successful roll spawns a skill button; otherwise it
    /// sets mIsSkill so AttackTiming casts the skill. A dead target triggers a new search half a
    /// second later.
    /// </summary>
    public override void HeroAttack(bool _direction)
    {
        if (mDie == false)
        {
            if (_direction == true)
            {
                mDirection = true;
                mCurrentDir = true;
                // A rotation of 0 or 180 degrees around y mirrors the hero. mCurrentDir keeps the
                // same facing for skills that take a direction.
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            if (mSelectEnemy != null)
            {
                csHeroBase m_heroBase = mSelectEnemy.GetComponent<csHeroBase>();
                if (m_heroBase.mDie == false)
                {
                    // The target's y is replaced by the hero's own y, so only the horizontal gap
                    // decides range. Example: hero at (0,0), target at (1.2,0.8) and mRange 1 give
                    // a distance of 1.2, which starts a walk.
                    Vector2 targetVe2 = mSelectEnemy.transform.position;
                    targetVe2.y = transform.position.y;
                    float targetDis = Vector2.Distance(targetVe2, transform.position);
                    if (targetDis > mRange)
                    {
                        // The walk aims at the flattened point. While mMoveState is true, Update
                        // calls MoveToTartget every frame.
                        mMoveTargetPos = targetVe2;
                        mMoveState = true;
                        mIsAttack = false;
                    }
                    else
                    {
                        // Skills are only set up when the stored "Boss_Skill_7" value is not "Y",
                        // or while mAbsoluteObj exists. Otherwise this swing only plays the
                        // attack.
                        string DungeonSkillState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
                        if (DungeonSkillState != "Y" || mAbsoluteObj != null)
                        {
                            string skillAutoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
                            // Both arguments are ints, so Unity returns a whole number from 0 to
                            // 99, which is then stored as a float.
                            float skillPer = Random.Range(0, 100);
                            float curSkillPer = mSkillPer;
                            // Bonuses are added only when the hero has a base chance, so with
                            // mSkillPer 0 the roll never succeeds unless mSkill82State is set.
                            // Example: 20 + 15 + 25 = 60 is capped to 50, so rolls 0 to 49
                            // succeed.
                            if (curSkillPer != 0)
                            {
                                if (mAllSkillPerAdd > 0)
                                {
                                    curSkillPer += mAllSkillPerAdd;
                                }
                                if (mSkillPerAdd > 0)
                                {
                                    curSkillPer += mSkillPerAdd;
                                }
                            }
                            if (curSkillPer > 50)
                            {
                                curSkillPer = 50;
                            }
                            // mSkill82State forces a skill regardless of the roll. It is the
                            // pending extra cast set by the Skill_82 roll further down.
                            if (skillPer < curSkillPer || mSkill82State == true)
                            {
                                // Manual mode offers a button instead of casting. When
                                // "SkillAutoState" is "Y" or mWantedState is true, the skill is
                                // cast automatically in the else branch.
                                if (skillAutoState != "Y" && mWantedState == false)
                                {
                                    if (mWhirlwindState == false)
                                    {
                                        // Only one button exists at a time. While mSkillButtonObj
                                        // is set, no new button is made and this swing stays a
                                        // normal hit.
                                        if (mSkillButtonObj == null)
                                        {
                                            // Some skills are offered only when their state
                                            // allows. Skill_4 and Skill_57 need no live
                                            // mHealingFieldObj, and Skill_42 needs mAttackPlusAdd
                                            // at or below zero. Skill_33, Skill_46, Skill_55 and
                                            // Skill_62 need their matching flag to be true. Every
                                            // other key is always allowed.
                                            bool canAddSkillButton = false;
                                            if (mSkillKey == "Skill_4")
                                            {
                                                if (mHealingFieldObj == null)
                                                {
                                                    canAddSkillButton = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_33")
                                            {
                                                if (mTinaShield == true)
                                                {
                                                    canAddSkillButton = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_42")
                                            {
                                                if (mAttackPlusAdd <= 0)
                                                {
                                                    canAddSkillButton = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_46")
                                            {
                                                if (mSkillSpeedUpState == true)
                                                {
                                                    canAddSkillButton = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_55")
                                            {
                                                if (mAbsolute == true)
                                                {
                                                    canAddSkillButton = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_57")
                                            {
                                                if (mHealingFieldObj == null)
                                                {
                                                    canAddSkillButton = true;
                                                }
                                            }
                                            else if (mSkillKey == "Skill_62")
                                            {
                                                if (mImmortalityState == true)
                                                {
                                                    canAddSkillButton = true;
                                                }
                                            }
                                            else
                                            {
                                                canAddSkillButton = true;
                                            }
                                            // When a skill is allowed and no extra cast is
                                            // pending, the Skill_82 table value SkillPer decides
                                            // whether the next swing is forced. The roll is 0 to
                                            // 99 compared with <=, so SkillPer 30 succeeds on 31
                                            // of 100 values. int.Parse throws if the table text is
                                            // not a whole number.
                                            if (canAddSkillButton == true && mSkill82State == false && mSkill82DoubleSkill == true)
                                            {
                                                int skillPerValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
                                                int per = Random.Range(0, 100);
                                                if (per <= skillPerValue)
                                                {
                                                    mSkill82State = true;
                                                }
                                            }
                                            else if (canAddSkillButton == true && mSkill82State == true)
                                            {
                                                // A pending forced cast is used up only when a skill
                                                // is allowed. If the skill is not allowed, it stays
                                                // pending for a later swing.
                                                canAddSkillButton = true;
                                                mSkill82State = false;
                                            }
                                            // No button appears while mAngelSkillOff is true or
                                            // mSilenceObj exists, even if the Skill_82 roll above
                                            // has already been consumed.
                                            if (canAddSkillButton == true && mAngelSkillOff == false && mSilenceObj == null)
                                            {
                                                // The button goes under the centre anchor at unit
                                                // scale. UIFollowTarget keeps it over
                                                // mDamagePosition using both cameras.
                                                // csDefaultButtonListener gets this hero as its
                                                // listener, so the press is reported back to this
                                                // object.
                                                GameObject skillButtonObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton", string.Empty);
                                                skillButtonObj.transform.parent = mMainController.mAnchor_Center;
                                                skillButtonObj.transform.localScale = new Vector3(1, 1, 1);
                                                mSkillButtonObj = skillButtonObj;
                                                // The sprite name comes from the Skill table's
                                                // SkillIcon field for mSkillKey.
                                                string skillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillIcon");
                                                skillButtonObj.GetComponent<UIButton>().normalSprite = skillIcon;
                                                skillButtonObj.GetComponent<csDefaultButtonListener>().mListener = this;
                                                skillButtonObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                                                skillButtonObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                                                skillButtonObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Automatic casting uses the same per-skill conditions as the
                                    // button path. Instead of making a button, it sets mIsSkill,
                                    // which AttackTiming reads to choose a skill over a normal
                                    // hit.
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
                                            if (mTinaShield == true)
                                            {
                                                mIsSkill = true;
                                            }
                                        }
                                        else if (mSkillKey == "Skill_42")
                                        {
                                            if (mAttackPlusAdd <= 0)
                                            {
                                                mIsSkill = true;
                                            }
                                        }
                                        else if (mSkillKey == "Skill_46")
                                        {
                                            if (mSkillSpeedUpState == true)
                                            {
                                                mIsSkill = true;
                                            }
                                        }
                                        else if (mSkillKey == "Skill_55")
                                        {
                                            if (mAbsolute == true)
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
                                        else if (mSkillKey == "Skill_62")
                                        {
                                            if (mImmortalityState == true)
                                            {
                                                mIsSkill = true;
                                            }
                                        }
                                        else
                                        {
                                            mIsSkill = true;
                                        }
                                        // Uses the same Skill_82 roll and the same consumption
                                        // rule as the button path.
                                        if (mIsSkill == true && mSkill82State == false && mSkill82DoubleSkill == true)
                                        {
                                            int skillPerValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
                                            int per = Random.Range(0, 100);
                                            if (per <= skillPerValue)
                                            {
                                                mSkill82State = true;
                                            }
                                        }
                                        else if (mIsSkill == true && mSkill82State == true)
                                        {
                                            mIsSkill = true;
                                            mSkill82State = false;
                                        }
                                        // Skill_10 quadruples the animator speed for its repeated
                                        // swings. AttackEnd sets the speed back to 1 or 2 when the
                                        // repeats end.
                                        if (mSkillKey == "Skill_10")
                                        {
                                            mAnimation.mAnimator.speed = 4;
                                        }
                                    }
                                }
                            }
                        }
                        // Reached whenever the target is in range, whether or not a skill was
                        // chosen. mIsAttack blocks new trigger reactions while the animation
                        // plays.
                        mIsAttack = true;
                        mAnimation.PlayAttack();
                    }
                }
                else
                {
                    // The dead target stays in mSelectEnemy until FindTarget selects a target,
                    // which happens no sooner than half a second later.
                    Invoke("FindTarget", 0.5f);
                }
            }
        }
    }
    /// <summary>
    /// Applies the current swing. If there is a target and mIsSkill is false, it deals a normal
    /// hit. If mIsSkill is true, it computes damage with a critical roll and dispatches by
    /// mSkillKey. Without a target, only skills that need no enemy are dispatched. When the
    /// "Boss_Skill_7" check fails, a pending skill is dropped and a normal hit is made instead.
    /// </summary>
    public override void AttackTiming()
    {
        if (mDie == false)
        {
            if (mSelectEnemy != null)
            {
                if (mIsSkill == false)
                {
                    HeroNormalAttack();
                }
                else
                {
                    string DungeonSkillState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
                    if (DungeonSkillState != "Y" || mAbsoluteObj != null)
                    {
                        // Start sound, map trigger and start effect play only when
                        // mCurrentAgainAttack is 0. Skill_10 repeats raise the counter, so later
                        // repeats skip them.
                        if (mCurrentAgainAttack == 0)
                        {
                            csBGMManager.PlayEffect("Sound_1_01_skill_activate");
                            mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
                            GameObject skillStart = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
                            skillStart.transform.position = transform.position;
                        }
                        // Crit chance is mCri plus the positive bonuses, and Skill_83 adds its
                        // table SkillPer. The total is capped at 90. The crit bonus multiplier
                        // starts at 0.5 of mAttack.
                        bool cri = false;
                        float criPer = Random.Range(0.0f, 100.0f);
                        int curDamage = mAttack;
                        float value = 0.5f;
                        float cur = mCri;
                        if (mAllCriAdd > 0)
                        {
                            cur += mAllCriAdd;
                        }
                        if (mAllCriAddSkill > 0)
                        {
                            cur += (float)mAllCriAddSkill;
                        }
                        if (mSkill83SkillCri == true)
                        {
                            int skillPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
                            cur += skillPer;
                        }
                        if (cur > 90)
                        {
                            cur = 90;
                        }
                        int addCriDamage = 0;
                        // criPer is a float from 0 to 100. Example: cur 40, mAttack 1000 and
                        // mAllCriValueAdd 0.2 give roughly a 40 percent chance of an extra
                        // (int)(1000 * 0.7) = 700.
                        if (criPer < cur)
                        {
                            if (mAllCriValueAdd > 0)
                            {
                                value += mAllCriValueAdd;
                            }
                            if (mSkill_50_CriAtkAdd > 0)
                            {
                                value += mSkill_50_CriAtkAdd;
                            }
                            cri = true;
                            addCriDamage = (int)(curDamage * value);
                        }
                        // The crit bonus uses raw mAttack. It is added after AttackDamageSetting
                        // has applied its percentage boosts, so those boosts do not multiply the
                        // crit part.
                        curDamage = AttackDamageSetting(mAttack);
                        curDamage += addCriDamage;
                        // SwordmanPlus from AddDamage is passed separately to most skill calls
                        // rather than added into curDamage.
                        int SwordmanPlus = AddDamage();
                        // mIsSkill is cleared before the dispatch, so one setup yields one cast.
                        // Only the Skill_10 repeat path in AttackEnd sets it again.
                        mIsSkill = false;
                        switch (mSkillKey)
                        {
                            case "Skill_1":
                            case "Skill_2":
                            case "Skill_3":
                                {
                                    // The heal goes to the hero with the lowest current-to-max
                                    // health ratio in mHeroObj. The search starts at the first
                                    // entry and moves only on a strictly lower ratio, so ties keep
                                    // the earlier hero. Example: ratios 0.8, 0.5, 0.5 pick the
                                    // second hero.
                                    List<GameObject> heroObj = mMainController.mWantedController.mHeroObj;
                                    int curUnitIndex = 0;
                                    for (int i = 1; i < heroObj.Count; ++i)
                                    {
                                        int curMaxHp = heroObj[i].GetComponent<csHeroBase>().mMaxHp;
                                        int curHp = heroObj[i].GetComponent<csHeroBase>().mCurrHp;
                                        int minMaxHp = heroObj[curUnitIndex].GetComponent<csHeroBase>().mMaxHp;
                                        int minHp = heroObj[curUnitIndex].GetComponent<csHeroBase>().mCurrHp;
                                        float curHpValue = (float)curHp / (float)curMaxHp;
                                        float minHpValue = (float)minHp / (float)minMaxHp;
                                        if (curHpValue < minHpValue)
                                        {
                                            curUnitIndex = i;
                                        }
                                    }
                                    mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, heroObj[curUnitIndex], curDamage, mHealerHealAdd, null);
                                }
                                break;
                            case "Skill_4":
                                {
                                    List<GameObject> heroObj = mMainController.mWantedController.mHeroObj;
                                    int curUnitIndex = 0;
                                    for (int i = 1; i < heroObj.Count; ++i)
                                    {
                                        int curMaxHp = heroObj[i].GetComponent<csHeroBase>().mMaxHp;
                                        int curHp = heroObj[i].GetComponent<csHeroBase>().mCurrHp;
                                        int minMaxHp = heroObj[curUnitIndex].GetComponent<csHeroBase>().mMaxHp;
                                        int minHp = heroObj[curUnitIndex].GetComponent<csHeroBase>().mCurrHp;
                                        float curHpValue = (float)curHp / (float)curMaxHp;
                                        float minHpValue = (float)minHp / (float)minMaxHp;
                                        if (curHpValue < minHpValue)
                                        {
                                            curUnitIndex = i;
                                        }
                                    }
                                    // Skill_4 uses the same lowest-ratio pick but passes this hero
                                    // as the last argument, while Skill_1 to Skill_3 pass null.
                                    mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, heroObj[curUnitIndex], curDamage, mHealerHealAdd, this);
                                }
                                break;
                            case "Skill_37":
                                {
                                    // Skill_37 passes null both as the heal target and as the last
                                    // argument.
                                    mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, curDamage, mHealerHealAdd, null);
                                }
                                break;
                            case "Skill_5":
                            case "Skill_6":
                            case "Skill_7":
                                {
                                    // Bash skills shake the main camera through its Animator
                                    // "shake" trigger, then pass the facing, the target and this
                                    // hero as caster.
                                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                                    mMainController.mWantedSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, gameObject, curDamage, cri, SwordmanPlus);
                                }
                                break;
                            case "Skill_21":
                            case "Skill_22":
                            case "Skill_23":
                                {
                                    // Only Skill_23 passes mDarkThunderAdd as an extra argument.
                                    // Skill_21 and Skill_22 use the shorter overload.
                                    if (mSkillKey == "Skill_23")
                                    {
                                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, curDamage, gameObject, null, cri, true, SwordmanPlus, mDarkThunderAdd);
                                    }
                                    else
                                    {
                                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, curDamage, gameObject, null, cri, true, SwordmanPlus);
                                    }
                                }
                                break;
                            case "Skill_8":
                            case "Skill_9":
                            case "Skill_10":
                            case "Skill_11":
                                {
                                    // Each sword aura key passes its own add value. Skill_8 keeps
                                    // 0.
                                    float addValue = 0;
                                    if (mSkillKey == "Skill_9")
                                    {
                                        addValue = mDarkSwordAuraAdd;
                                    }
                                    else if (mSkillKey == "Skill_10")
                                    {
                                        addValue = mAgainSwordAuraAdd;
                                    }
                                    else if (mSkillKey == "Skill_11")
                                    {
                                        addValue = mLightSwordAuraAdd;
                                    }
                                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                                    mMainController.mWantedSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, gameObject, curDamage, cri, SwordmanPlus, addValue);
                                    // Each Skill_10 cast counts toward mMaxAgainAttack. AttackEnd
                                    // compares the two counts to decide whether to swing again.
                                    if (mSkillKey == "Skill_10")
                                    {
                                        mCurrentAgainAttack += 1;
                                    }
                                }
                                break;
                            case "Skill_27":
                            case "Skill_28":
                                {
                                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                                    mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, curDamage, gameObject, cri, mSelectEnemy);
                                }
                                break;
                            case "Skill_12":
                            case "Skill_13":
                                {
                                    csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
                                    // SkillPer is read as a percentage, scaled by 0.01 and rounded
                                    // up to a whole multiplier. Example: 150 becomes 1.5 and then
                                    // 2, so 1000 damage becomes 2000. Any value from 1 to 100
                                    // gives a multiplier of 1. float.Parse throws on text that is
                                    // not a number.
                                    float addValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
                                    addValue *= 0.01f;
                                    addValue = Mathf.Ceil(addValue);
                                    // The whirlwind is parented to the hero at its origin, and the
                                    // hero image is hidden while it runs.
                                    mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
                                    mWhirlwindObj.transform.parent = transform;
                                    mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1.0f);
                                    mWhirlwindObj.transform.localPosition = Vector3.zero;
                                    mHeroImageObj.SetActive(false);
                                    int skillDamage = (int)(Mathf.Ceil(curDamage * addValue));
                                    // The global skill bonus mSkillAdd is added on top and rounded
                                    // up. Example: 2000 with 0.25 adds 500, for 2500.
                                    mAllSkillDamageUp = mHeroButton.mMainController.mWantedSkillController.mSkillAdd;
                                    if (mAllSkillDamageUp > 0)
                                    {
                                        float damageValue = skillDamage * mAllSkillDamageUp;
                                        skillDamage += (int)Mathf.Ceil(damageValue);
                                    }
                                    mWhirldwindPos = Vector3.zero;
                                    mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(skillDamage, gameObject, cri, SwordmanPlus, true);
                                    // Setting mWhirlwindState makes Update call WhirlwindMove each
                                    // frame, blocks FindTarget and takes 70 percent off incoming
                                    // hits in SubHp. Clearing mIsAttack and both move states hands
                                    // movement over to the whirlwind.
                                    mWhirlwindState = true;
                                    mIsAttack = false;
                                    mRandomMoveState = false;
                                    mMoveState = false;
                                }
                                break;
                            case "Skill_33":
                                {
                                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                                    // Skill_33 shields the whole mHeroObj list with null as the
                                    // last argument. Skill_55 and Skill_62 pass this hero instead.
                                    mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, null);
                                }
                                break;
                            case "Skill_40":
                                {
                                    mMainController.mWantedSkillController.ActionSkillAggro(mSkillKey, gameObject);
                                }
                                break;
                            case "Skill_42":
                                {
                                    mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, curDamage, gameObject, cri, mSelectEnemy, SwordmanPlus);
                                }
                                break;
                            case "Skill_46":
                                {
                                    // Skill_46 passes this hero to ActionSpeedUp and deals no
                                    // damage here.
                                    mMainController.mWantedSkillController.ActionSpeedUp(this);
                                }
                                break;
                            case "Skill_24":
                                {
                                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                                    // Skill_24 aims at mSelectEnemy and adds mMeteorAdd.
                                    mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, curDamage, gameObject, mSelectEnemy, cri, true, SwordmanPlus, mMeteorAdd);
                                }
                                break;
                            case "Skill_55":
                                {
                                    mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, gameObject);
                                }
                                break;
                            case "Skill_62":
                                {
                                    mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, gameObject);
                                }
                                break;
                            case "Skill_65":
                                {
                                    // Skill_65 passes mCurrentDir where the other magic calls pass
                                    // true, and 0 as the extra value.
                                    mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, curDamage, gameObject, mSelectEnemy, cri, mCurrentDir, SwordmanPlus, 0);
                                }
                                break;
                        }
                    }
                    else
                    {
                        // 스킬 봉인 포인트
                        mIsSkill = false;
                        // The counter is reset so that a later skill plays its start effects
                        // again.
                        mCurrentAgainAttack = 0;
                        // The swing still lands, as a normal hit.
                        HeroNormalAttack();
                    }
                }
            }
            else
            {
                // Runs when no target is selected at this moment. It uses the same damage and crit
                // computation without the Skill_83 bonus and without the start sound, and only
                // skills that need no enemy are dispatched.
                string DungeonSkillState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
                if (DungeonSkillState != "Y" || mAbsoluteObj != null)
                {
                    // When mIsSkill is false nothing happens here, because there is no target for
                    // a normal hit.
                    if (mIsSkill == true)
                    {
                        if (mCurrentAgainAttack == 0)
                        {
                            mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
                            GameObject skillStart = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
                            skillStart.transform.position = transform.position;
                        }
                        bool cri = false;
                        float criPer = Random.Range(0.0f, 100.0f);
                        int curDamage = mAttack;
                        float value = 0.5f;
                        float cur = mCri;
                        if (mAllCriAdd > 0)
                        {
                            cur += mAllCriAdd;
                        }
                        if (mAllCriAddSkill > 0)
                        {
                            cur += (float)mAllCriAddSkill;
                        }
                        if (cur > 90)
                        {
                            cur = 90;
                        }
                        int addCriDamage = 0;
                        if (criPer < cur)
                        {
                            if (mAllCriValueAdd > 0)
                            {
                                value += mAllCriValueAdd;
                            }
                            if (mSkill_50_CriAtkAdd > 0)
                            {
                                value += mSkill_50_CriAtkAdd;
                            }
                            cri = true;
                            addCriDamage = (int)(curDamage * value);
                        }
                        curDamage = AttackDamageSetting(mAttack);
                        curDamage += addCriDamage;
                        int SwordmanPlus = AddDamage();
                        mIsSkill = false;
                        // Keys not listed in this switch, such as Skill_24, Skill_42 or Skill_65,
                        // do nothing here, but mIsSkill has already been cleared.
                        switch (mSkillKey)
                        {
                            case "Skill_1":
                            case "Skill_2":
                            case "Skill_3":
                                {
                                    // Uses the same lowest-health-ratio pick as the branch with a
                                    // target.
                                    List<GameObject> heroObj = mMainController.mWantedController.mHeroObj;
                                    int curUnitIndex = 0;
                                    for (int i = 1; i < heroObj.Count; ++i)
                                    {
                                        int curMaxHp = heroObj[i].GetComponent<csHeroBase>().mMaxHp;
                                        int curHp = heroObj[i].GetComponent<csHeroBase>().mCurrHp;
                                        int minMaxHp = heroObj[curUnitIndex].GetComponent<csHeroBase>().mMaxHp;
                                        int minHp = heroObj[curUnitIndex].GetComponent<csHeroBase>().mCurrHp;
                                        float curHpValue = (float)curHp / (float)curMaxHp;
                                        float minHpValue = (float)minHp / (float)minMaxHp;
                                        if (curHpValue < minHpValue)
                                        {
                                            curUnitIndex = i;
                                        }
                                    }
                                    mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, heroObj[curUnitIndex], curDamage, mHealerHealAdd, null);
                                }
                                break;
                            case "Skill_4":
                                {
                                    List<GameObject> heroObj = mMainController.mWantedController.mHeroObj;
                                    int curUnitIndex = 0;
                                    for (int i = 1; i < heroObj.Count; ++i)
                                    {
                                        int curMaxHp = heroObj[i].GetComponent<csHeroBase>().mMaxHp;
                                        int curHp = heroObj[i].GetComponent<csHeroBase>().mCurrHp;
                                        int minMaxHp = heroObj[curUnitIndex].GetComponent<csHeroBase>().mMaxHp;
                                        int minHp = heroObj[curUnitIndex].GetComponent<csHeroBase>().mCurrHp;
                                        float curHpValue = (float)curHp / (float)curMaxHp;
                                        float minHpValue = (float)minHp / (float)minMaxHp;
                                        if (curHpValue < minHpValue)
                                        {
                                            curUnitIndex = i;
                                        }
                                    }
                                    mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, heroObj[curUnitIndex], curDamage, mHealerHealAdd, this);
                                }
                                break;
                            case "Skill_37":
                                {
                                    mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, curDamage, mHealerHealAdd, null);
                                }
                                break;
                            case "Skill_5":
                            case "Skill_6":
                            case "Skill_7":
                                {
                                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                                    mMainController.mWantedSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, gameObject, curDamage, cri, SwordmanPlus);
                                }
                                break;
                            case "Skill_21":
                            case "Skill_22":
                            case "Skill_23":
                                {
                                    // Here Skill_21 to Skill_23 all shake the camera and none
                                    // passes mDarkThunderAdd.
                                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                                    mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, curDamage, gameObject, null, cri, true, SwordmanPlus);
                                }
                                break;
                            case "Skill_8":
                            case "Skill_9":
                            case "Skill_10":
                            case "Skill_11":
                                {
                                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                                    // This call passes no add value, so Skill_9 to Skill_11 get no
                                    // aura bonus on this path.
                                    mMainController.mWantedSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, gameObject, curDamage, cri, SwordmanPlus);
                                    if (mSkillKey == "Skill_10")
                                    {
                                        mCurrentAgainAttack += 1;
                                    }
                                }
                                break;
                            case "Skill_27":
                            case "Skill_28":
                                {
                                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                                    mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, curDamage, gameObject, cri, mSelectEnemy);
                                }
                                break;
                            case "Skill_12":
                            case "Skill_13":
                                {
                                    csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
                                    // Uses the same rounded-up multiplier and mSkillAdd bonus as
                                    // the branch with a target.
                                    float addValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
                                    addValue *= 0.01f;
                                    addValue = Mathf.Ceil(addValue);
                                    mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
                                    mWhirlwindObj.transform.parent = transform;
                                    mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1.0f);
                                    mWhirlwindObj.transform.localPosition = Vector3.zero;
                                    mHeroImageObj.SetActive(false);
                                    int skillDamage = (int)(Mathf.Ceil(curDamage * addValue));
                                    mAllSkillDamageUp = mHeroButton.mMainController.mWantedSkillController.mSkillAdd;
                                    if (mAllSkillDamageUp > 0)
                                    {
                                        float damageValue = skillDamage * mAllSkillDamageUp;
                                        skillDamage += (int)Mathf.Ceil(damageValue);
                                    }
                                    mWhirldwindPos = Vector3.zero;
                                    mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(skillDamage, gameObject, cri, SwordmanPlus, true);
                                    mWhirlwindState = true;
                                    mIsAttack = false;
                                    mRandomMoveState = false;
                                    mMoveState = false;
                                }
                                break;
                            case "Skill_33":
                                {
                                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                                    mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj, null);
                                }
                                break;
                            case "Skill_40":
                                {
                                    mMainController.mWantedSkillController.ActionSkillAggro(mSkillKey, gameObject);
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // Falls back to HeroNormalAttack, which only plays the weapon sound when there
                    // is no target.
                    mIsSkill = false;
                    mCurrentAgainAttack = 0;
                    HeroNormalAttack();
                }
            }
        }
    }
    /// <summary>
    /// Rolls a crit, builds damage with AttackDamageSetting, rolls a stun from mStunPerAdd and
    /// plays a weapon sound chosen by mAttackType. It then applies the hit through the target's
    /// SubHp. Without a target, only the sound plays.
    /// </summary>
    void HeroNormalAttack()
    {
        bool cri = false;
        float criPer = Random.Range(0.0f, 100.0f);
        int curDamage = mAttack;
        float value = 0.5f;
        float cur = mCri;
        if (mAllCriAdd > 0)
        {
            cur += mAllCriAdd;
        }
        if (mAllCriAddSkill > 0)
        {
            cur += (float)mAllCriAddSkill;
        }
        // The cap of 90 leaves at least a 10 percent chance of no crit however many bonuses stack.
        if (cur > 90)
        {
            cur = 90;
        }
        int addCriDamage = 0;
        if (criPer < cur)
        {
            if (mAllCriValueAdd > 0)
            {
                value += mAllCriValueAdd;
            }
            if (mSkill_50_CriAtkAdd > 0)
            {
                value += mSkill_50_CriAtkAdd;
            }
            cri = true;
            // Example: mAttack 800 and mSkill_50_CriAtkAdd 0.3 give value 0.8 and 640 extra
            // damage, truncated toward zero.
            addCriDamage = (int)(curDamage * value);
        }
        curDamage = AttackDamageSetting(mAttack);
        curDamage += addCriDamage;
        int SwordmanPlus = AddDamage();
        
        // 적에게 기절 효과를 건다
        bool mStunEffect = false;
        // The stun roll uses whole numbers 0 to 99 with <=. mStunPerAdd 10 stuns on 11 of 100
        // values, and 100 or more always stuns.
        if (mStunPerAdd > 0)
        {
            float per = Random.Range(0, 100);
            if (per <= mStunPerAdd)
            {
                mStunEffect = true;
            }
        }

        // Only these three attack types have a sound. Any other type plays none.
        if (mAttackType == "Spear")
        {
            csBGMManager.PlayEffect("Sound_2_06_attack_lance");
        }
        else if (mAttackType == "Sturn")
        {
            csBGMManager.PlayEffect("Sound_2_08_attack_axe");
        }
        else if (mAttackType == "Short")
        {
            csBGMManager.PlayEffect("Sound_2_01_attack_sword");
        }
        if (mSelectEnemy != null)
        {
            csHeroBase m_heroBase = mSelectEnemy.GetComponent<csHeroBase>();
            // A crit spawns its hit effect at the attacker and shakes the camera before the damage
            // is applied.
            if (cri == true)
            {
                GameObject hitObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty);
                hitObj.transform.position = transform.position;
                mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
            }
            int targetDamage = curDamage;
            // When either extra skill slot holds Skill_28, SkillBloodSucking receives the full
            // outgoing damage before the target applies its own reductions.
            if (mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
            {
                SkillBloodSucking(targetDamage);
            }
            // Passes this hero as the source, with _type true, no knockback, the stun result,
            // SwordmanPlus and mEnemyResistDown.
            m_heroBase.SubHp(targetDamage, cri, gameObject, true, false, 0.0f, mStunEffect, SwordmanPlus, mEnemyResistDown);
            // mSelectEnemy is checked again after the target's SubHp has run, before its position
            // is used for the slash effect.
            if (mSelectEnemy != null)
            {
                GameObject slash = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect", string.Empty);
                slash.transform.position = mSelectEnemy.transform.position;
            }
        }
    }
    /// <summary>
    /// Adds percentage boosts to _att. Each boost is computed from raw mAttack, not from the
    /// running total, and rounded up. A 15 percent pet bonus is then applied to the whole sum.
    /// Example: mAttack 1000, mAllAttAdd 0.1 and mDamageUp 0.2 give 1300, and 1495 with the pet
    /// equipped.
    /// </summary>
    int AttackDamageSetting(int _att)
    {
        int att = _att;
        // mSkill_51_AtkAdd applies only while mMoneyState is set. While mAngelSkillOff is true,
        // mAngelSkillOffValue is added to this boost as well as to the next one.
        if (mSkill_51_AtkAdd > 0 && mMoneyState == true)
        {
            float value = mSkill_51_AtkAdd;
            if (mAngelSkillOff == true)
            {
                value += mAngelSkillOffValue;
            }
            float damage = mAttack * value;
            damage = Mathf.Ceil(damage);
            att += (int)damage;
        }
        // Runs when either value is positive, but mAngelSkillOffValue counts only while
        // mAngelSkillOff is true. With mAllAttAdd 0 and the flag off, this adds 0.
        if (mAllAttAdd > 0 || mAngelSkillOffValue > 0)
        {
            float value = mAllAttAdd;
            if (mAngelSkillOff == true)
            {
                value += mAngelSkillOffValue;
            }
            float damage = mAttack * value;
            damage = Mathf.Ceil(damage);
            att += (int)damage;
        }
        if (mMoneyState == true && mAllGoldMaxAttAdd > 0)
        {
            float damage = mAttack * mAllGoldMaxAttAdd;
            damage = Mathf.Ceil(damage);
            att += (int)damage;
        }
        if (mDamageUpSkill > 0)
        {
            float damage = mAttack * mDamageUpSkill;
            damage = Mathf.Ceil(damage);
            att += (int)damage;
        }
        if (mFriendAttAdd > 0)
        {
            float damage = mAttack * mFriendAttAdd;
            damage = Mathf.Ceil(damage);
            att += (int)damage;
        }
        if (mDamageUp > 0)
        {
            float damage = mAttack * mDamageUp;
            damage = Mathf.Ceil(damage);
            att += (int)damage;
        }
        // The full-health bonus needs mCurrHp exactly equal to mMaxHp. One point of damage removes
        // it.
        if (mMaxHp == mCurrHp && mHpMaxAtkAdd > 0)
        {
            float damage = mAttack * mHpMaxAtkAdd;
            damage = Mathf.Ceil(damage);
            att += (int)damage;
        }

        // The pet bonus is taken from the boosted total and truncated. Example: 1300 gains 195.
        string equip = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
        if (equip == "Y")
        {
            att += (int)((float)att * 0.15);
        }
        return att;
    }
    /// <summary>
    /// Schedules what follows a finished attack. Normally it waits the attack interval, halved
    /// while mSkillSpeedUp is set, then calls SettingAttack if the target is alive or
    /// AttackEndFindTarget otherwise. The IsInvoking guards keep at most one pending call of each.
    /// In Skill_10 repeat mode, it replays the skill until mCurrentAgainAttack reaches
    /// mMaxAgainAttack, then restores the animator speed and searches again.
    /// </summary>
    public override void AttackEnd()
    {
        if(mDie == false)
        {
            if(mIsAgainAttack == false)
            {
                float curSpeed = mAttackSpeed;
                if(mSkillSpeedUp == true)
                {
                    // Example: mAttackSpeed 1.2 becomes a wait of 0.6 seconds.
                    curSpeed /= 2.0f;
                }
                if(mSelectEnemy != null)
                {
                    if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
                    {
                        if(IsInvoking("SettingAttack") == false)
                        {
                            Invoke("SettingAttack", curSpeed);
                        }
                    }
                    else
                    {
                        if(IsInvoking("AttackEndFindTarget") == false)
                        {
                            Invoke("AttackEndFindTarget", curSpeed);
                        }
                    }
                }
                else
                {
                    if(IsInvoking("AttackEndFindTarget") == false)
                    {
                        Invoke("AttackEndFindTarget", curSpeed);
                    }
                }
            }
            else
            {
                // While mIsAgainAttack is true, only Skill_10 schedules anything. Other keys leave
                // the hero waiting.
                if(mSkillKey == "Skill_10")
                {
                    if(mCurrentAgainAttack < mMaxAgainAttack)
                    {
                        csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                        // Setting mIsSkill before replaying makes the coming AttackTiming cast
                        // Skill_10 again without a new roll.
                        mIsSkill = true;
                        mAnimation.PlayAttack();
                    }
                    else
                    {
                        mIsAgainAttack = false;
                        mIsSkill = false;
                        // Animator speed returns to 2 while mSpeedUpState is set and to 1
                        // otherwise, undoing the 4 set for Skill_10 in HeroAttack.
                        if(mSpeedUpState == false)
                        {
                            mAnimation.mAnimator.speed = 1;
                        }
                        else
                        {
                            mAnimation.mAnimator.speed = 2;
                        }
                        // Resetting the counter lets the next Skill_10 chain play its start
                        // effects and run its full number of repeats.
                        mCurrentAgainAttack = 0;
                        if(IsInvoking("AttackEndFindTarget") == false)
                        {
                            // This path waits the full mAttackSpeed, not the halved interval.
                            Invoke("AttackEndFindTarget", mAttackSpeed);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Skipped while a walk is in progress, so a delayed search never overrides the walk. Otherwise
    /// mIsAttack is cleared so that trigger contacts and FindTarget can start a new attack.
    /// </summary>
    void AttackEndFindTarget()
    {
        if(mMoveState == false && mDie == false)
        {
            mIsAttack = false;
            FindTarget();
        }
    }
    /// <summary>
    /// Repeats the attack on a live target, or searches for a new one. It does nothing unless
    /// mIsAttack is still true, so a walk or whirlwind started in the meantime cancels the queued
    /// swing.
    /// </summary>
    public override void SettingAttack()
    {
        if (mIsAttack == true && mDie == false)
        {
            if (mSelectEnemy != null)
            {
                if (mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
                {
                    // The hero faces the target again before each repeat, because either of them
                    // may have moved since the last swing. An equal x means facing left, as in the
                    // trigger handler.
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
                    FindTarget();
                }
            }
            else
            {
                FindTarget();
            }
        }
    }
    /// <summary>
    /// Both movement overrides only defer to csHeroBase. Update reaches them through the movement
    /// flags.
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
    /// Selects mMainController.mWantedController.mWantedObj if it is alive, tagged "enemy", within
    /// 2 units and strictly inside x -1.7 to 1.7. It then attacks when within mRange or walks to
    /// the target, and starts a random move otherwise. It does nothing during a whirlwind, before
    /// play, after death or during a walk.
    /// </summary>
    public override void FindTarget()
    {
        if (mWhirlwindState == false)
        {
            if(mIsPlay == true && mDie == false)
            {
                if (mMoveState == false)
                {
                    // The queued swing is cancelled so that it cannot start a second attack after
                    // the one chosen here.
                    if (IsInvoking("SettingAttack") == true)
                    {
                        CancelInvoke("SettingAttack");
                    }
                    GameObject targetObj = mMainController.mWantedController.mWantedObj;
                    bool targetSettingOn = false;
                    if (targetObj != null)
                    {
                        csHeroBase targetHost = targetObj.GetComponent<csHeroBase>();
                        if (targetHost.mDie == false)
                        {
                            if (targetHost.tag == "enemy")
                            {
                                float targetDis = Vector2.Distance(transform.position, targetObj.transform.position);
                                // Example: a hero at (0,0) and a target at (1.5,1.0) are about
                                // 1.80 apart, which is close enough. A target at (1.8,0) is also
                                // within 2 but outside the x band, so a random move starts
                                // instead.
                                if (targetDis <= 2.0f)
                                {
                                    if (targetObj.transform.position.x > -1.7f)
                                    {
                                        if (targetObj.transform.position.x < 1.7f)
                                        {
                                            targetSettingOn = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (targetSettingOn == true)
                    {
                        mSelectEnemy = targetObj;
                        mMoveState = false;
                        mRandomMoveState = false;
                        // Unlike in HeroAttack, this distance keeps the y difference. A target
                        // within 2 can therefore still be beyond mRange and start a walk.
                        float targetDis = Vector2.Distance(transform.position, mSelectEnemy.transform.position);
                        if (targetDis <= mRange)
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
                            // mIsSelectEnemyMove is set only on this path, together with a walk
                            // toward the target's full world position.
                            mIsSelectEnemyMove = true;
                            mMoveTargetPos = mSelectEnemy.transform.position;
                            mMoveState = true;
                            mIsAttack = false;
                        }
                    }
                    else
                    {
                        // A random move already in progress is left alone. Otherwise
                        // mMoveRandomPos is zeroed and a new random move starts.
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
    }
    /// <summary>
    /// Applies incoming damage. Each reduction takes a rounded-up share off the current value and
    /// keeps at least 1, in this order: mAllHitDamageSub, mDamageDown, mAllDamageDown, angel
    /// shield, whirlwind, absolute guard. The Skill_79 state then raises the result. A live
    /// mShieldObj receives the result through ShieldHeal; otherwise health drops, the displays
    /// update and the value is saved.
    /// </summary>
    public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
    {
        // Ignores hits after death or at zero health. Checking mCurrHp as well as mDie stops
        // several hits in one frame from calling HeroDie twice.
        if (mDie == false && mCurrHp > 0)
        {
            // Passes the Skill_79 SkillTime from the table to DamageUpStateOn before any reduction
            // is computed.
            if(_damageUp == true)
            {
                float time = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));
                DamageUpStateOn(time);
            }
            // Hit flash: the hit material is swapped in and MaterialChange is invoked 0.1 seconds
            // later. mMaterialChange stops overlapping hits from scheduling it again.
            if (mMaterialChange == false)
            {
                mMaterialChange = true;
                mRenderer.material = mHitMaterial;
                Invoke("MaterialChange", 0.1f);
            }
            // Example: 100 damage with mAllHitDamageSub 0.25 loses Ceil(25) = 25 and leaves 75. A
            // share of 1.0 or more would reach zero or below and is raised to 1.
            if(mAllHitDamageSub > 0)
            {
                float damage = _damage * mAllHitDamageSub;
                damage = Mathf.Ceil(damage);
                _damage -= (int)damage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }
            if (mDamageDown > 0)
            {
                float downValue = mDamageDown;
                float damage = _damage * downValue;
                damage = Mathf.Ceil(damage);
                _damage -= (int)damage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }
            if (mAllDamageDown > 0)
            {
                float downValue = mAllDamageDown;
                float damage = _damage * downValue;
                damage = Mathf.Ceil(damage);
                _damage -= (int)damage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }
            // While mAngelShieldObj exists, mAngelValue is the share removed. Example: 75 with 0.2
            // loses 15 and leaves 60.
            if (mAngelShieldObj != null)
            {
                float value = mAngelValue;
                float damage = _damage * value;
                damage = Mathf.Ceil(damage);
                _damage -= (int)damage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }
            // The whirlwind takes 70 percent off, rounded up. Example: 60 loses 42 and leaves 18.
            if (mWhirlwindState == true)
            {
                float value = 0.7f;
                float damage = _damage * value;
                damage = Mathf.Ceil(damage);
                _damage -= (int)damage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }
            // While mAbsoluteObj exists, 30 percent of the damage so far (at least 1) is sent back
            // to _obj, unless this hit is itself a reflection. The hero then also keeps only 30
            // percent. Example: 18 sends back 18 - 13 = 5 and the hero takes 5.
            if (mAbsoluteObj != null)
            {
                if (_reflect == false)
                {
                    int targetDamage = _damage;
                    float value = 0.7f;
                    float damage = targetDamage * value;
                    damage = Mathf.Ceil(damage);
                    targetDamage -= (int)damage;
                    if (targetDamage <= 0)
                    {
                        targetDamage = 1;
                    }
                    csHeroBase m_heroBase = _obj.GetComponent<csHeroBase>();
                    // The reflected hit carries _reflect true, no crit and no stun, so a
                    // reflecting receiver does not bounce it back again.
                    m_heroBase.SubHp(targetDamage, false, gameObject, true, false, 0, false, 0, 0, false, true);
                }
                float value2 = 0.7f;
                float damage2 = _damage * value2;
                damage2 = Mathf.Ceil(damage2);
                _damage -= (int)damage2;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }
            // The Skill_79 percentage is scaled to a fraction and rounded up to the next tenth.
            // Example: SkillPer 25 gives 0.25 and then 0.3, so 5 damage gains Ceil(1.5) = 2 for 7.
            if (mDamageUpState == true)
            {
                float damageValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));
                damageValue *= 0.01f;
                damageValue = Mathf.Ceil(damageValue / 0.1f) * 0.1f;
                float damage = _damage * damageValue;
                damage = Mathf.Ceil(damage);
                _damage += (int)damage;
            }
            // With a shield, the whole result goes to ShieldHeal, and health, labels and the saved
            // value are left untouched.
            if (mShieldObj != null)
            {
                ShieldHeal(_damage);
            }
            else
            {
                // Floating numbers appear only while the stored "DamageLabelState" is "Y". Crits
                // use the CriDamageLable prefab.
                string damageLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (damageLabelState == "Y")
                {
                    GameObject damageObj = null;
                    if (_cri == true)
                    {
                        damageObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", string.Empty);
                    }
                    else
                    {
                        damageObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", string.Empty);
                    }
                    // The label is parented to the damage panel at unit scale and placed over
                    // mDamagePosition through UIFollowTarget. The text uses NGUI colour markup to
                    // show the final damage in red.
                    damageObj.transform.parent = mMainController.mDamagePanel;
                    damageObj.transform.localScale = new Vector3(1, 1, 1);
                    damageObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    damageObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    damageObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    damageObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                    damageObj.GetComponentInChildren<UILabel>().text = "[FF0000FF]" + _damage.ToString();
                }
                mCurrHp -= _damage;
                // With mImmortalityOn, this path never leaves health below 1, so HeroDie is not
                // reached.
                if(mImmortalityOn == true && mCurrHp <= 0)
                {
                    mCurrHp = 1;
                }
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                // Labels, the ratio bar and saved health update only when a hero button exists.
                // Health is saved under "CurrentHp_" plus mHeroKey with an "Hp_" prefix, so 350
                // health is saved as Hp_350.
                if (mHeroButton != null)
                {
                    mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
                    mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
                    mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                    mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                    mHeroButton.mCurrentHpValue = mCurrentHpValue;
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp.ToString());
                }
                // Death triggers once health is zero or below, and the outer guard then ignores
                // any further hits.
                if (mCurrHp <= 0)
                {
                    HeroDie();
                }
            }
        }
    }
}
