/*
 * Drives one hero in a PvP battle through a cycle of finding a target, moving, attacking and then
 * scheduling the next attack. The cycle runs FindTarget, then MoveToTartget each frame until the
 * hero is in range, then HeroAttack, which rolls for a skill and starts the attack animation, then
 * AttackTiming, which applies the hit, then AttackEnd, which waits and loops. Unity Invoke timers
 * link these steps, and IsInvoking guards stop them from stacking. Flags inherited from csHeroBase
 * carry the shared state, including mMoveState, mIsAttack, mIsSkill, mWhirlwindState and the stun
 * flags. SubHp, SkillHeal and NaturalHeal apply incoming damage and healing, show NGUI labels and
 * update the health bars, and SubHp ends in HeroDie once HP reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class csHeroPvpController : csHeroBase
{

    /// <summary>
    /// True while the hero is stunned. StunSetting sets it and RefreshStun clears it. While it is
    /// true, SubHp will not stun the hero again.
    /// </summary>
    public bool mIsStun;
    /// <summary>
    /// Stun immunity window. StunSetting sets it together with mIsStun, and DealyStun clears it
    /// three seconds after RefreshStun, so a stun is followed by roughly three seconds in which
    /// SubHp cannot stun the hero again.
    /// </summary>
    public bool mStunDelay;
    /// <summary>
    /// Decides whether RefreshStun calls FindTarget when a stun ends. It starts true and
    /// StunSetting sets it to true on every stun, so in this class it changes only if other code
    /// clears it.
    /// </summary>
    public bool mStunFindTarget = true;

    /// <summary>
    /// Runs each frame, but only while the battle is playing and the hero is alive. The three
    /// movement flags are checked one after another and not exclusively, so any combination that is
    /// set runs in the same frame.
    /// </summary>
    private void Update()
    {

        if (mIsPlay)
        {
            if (!mDie)
            {
                if (mMoveState)
                {
                    MoveToTartget();
                }

                if (mRandomMoveState)
                {
                    MoveToRandom();
                }

                if (mWhirlwindState)
                {
                    WhirlwindMove();
                }
            }
        }

    }


    /// <summary>
    /// Starts one attack cycle against mSelectEnemy. It first faces the requested side, where a
    /// rotation of 0 faces right and a Y rotation of 180 mirrors the hero to face left. No damage
    /// is dealt here, because AttackTiming computes the hit later. If there is no target, only the
    /// facing changes and nothing else is scheduled.
    /// </summary>
    public override void HeroAttack(bool _direction)
    {
        if (!mDie)
        {
            if (_direction)
            {
                mDirection = true;
                mCurrentDir = true;
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                transform.rotation = Quaternion.Euler(0, 180f, 0);
            }

            if (mSelectEnemy != null)
            {
                if(!mSelectEnemy.GetComponent<csHeroBase>().mDie)
                {
                    // Sets the target's y to the hero's own y, so the range check measures
                    // horizontal distance only. MoveToTartget and FindTarget use the full 2D
                    // distance.
                    Vector2 _findpos = mSelectEnemy.transform.position;
                    _findpos.y = transform.position.y;

                    float _currdistance = Vector2.Distance(_findpos, transform.position);


                    // If the target is out of range, the hero switches to moving instead of
                    // attacking. MoveToTartget then calls HeroAttack again once the hero is in
                    // range.
                    if (_currdistance > mRange)
                    {
                        mMoveTargetPos = _findpos;
                        mMoveState = true;
                        mIsAttack = false;
                    }
                    else
                    {
                        
                        // The int overload of Random.Range excludes its upper bound, so the roll
                        // is a whole number from 0 to 99.
                        float _skilltriger = Random.Range(0, 100);

                        float _percent = mSkillPer;
                        // The hero's own skill chance must be non-zero before any bonus is added.
                        // A hero with mSkillPer of 0 can therefore reach this point only through
                        // mSkill82State.
                        if (_percent != 0)
                        {
                            if(mAllSkillPerAdd>0)
                            {
                                _percent += mAllSkillPerAdd;
                            }
                            if (mSkillPerAdd > 0)
                            {
                                _percent += mSkillPerAdd;
                            }
                        }

                        // Caps the skill chance at 50. For example, mSkillPer 30 plus
                        // mAllSkillPerAdd 15 plus mSkillPerAdd 10 gives 55, which is capped to 50,
                        // so rolls 0 to 49 trigger the skill, a 50 percent chance.
                        if (_percent > 50)
                        {
                            _percent = 50;
                        }

                        // A pending mSkill82State forces the skill regardless of the roll. It is
                        // still blocked while mAngelSkillOff is set or a silence effect object
                        // exists.
                        if ((_skilltriger < _percent) || mSkill82State)
                        {
                            if(!mAngelSkillOff && mSilenceObj==null)
                            {
                                // Some skill keys fire only when their own condition holds.
                                // Skill_4 and Skill_57 fire only when no healing field object
                                // exists, Skill_42 only while mAttackPlusAdd is not positive, and
                                // Skill_33, Skill_46, Skill_55 and Skill_62 only when their
                                // matching flag is true. Any other key fires whenever the roll
                                // succeeds.
                                if (mSkillKey == "Skill_4")
                                {
                                    if (mHealingFieldObj == null)
                                    {
                                        mIsSkill = true;
                                    }
                                }
                                else if(mSkillKey == "Skill_33")
                                {
                                    if (mTinaShield)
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
                                    if (mSkillSpeedUpState)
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
                                    if(mHealingFieldObj==null)
                                    {
                                        mIsSkill = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_62")
                                {
                                    if(mImmortalityState)
                                    {
                                        mIsSkill = true;
                                    }
                                }
                                else
                                {
                                    mIsSkill = true;
                                }

                                // On a fresh skill, the extra Skill_82 roll may arm mSkill82State,
                                // which forces a skill on the next attack. When a forced skill
                                // goes through, the state is cleared so the chain stops after one
                                // extra. If a gated skill is refused, mSkill82State stays armed
                                // for the following attack.
                                if (mIsSkill && !mSkill82State)
                                {
                                    if(mSkill82DoubleSkill)
                                    {
                                        // Reads the Skill_82 chance from the item table, and
                                        // int.Parse throws if that value is not an integer.
                                        // Because the comparison is less than or equal, a value of
                                        // 10 succeeds on rolls 0 to 10, which is 11 of the 100
                                        // outcomes.
                                        int _num = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
                                        int _per = Random.Range(0, 100);
                                        if (_per <= _num)
                                        {
                                            mSkill82State = true;
                                        }
                                    }
                                }
                                else if(mIsSkill && mSkill82State)
                                {
                                    mIsSkill = true;
                                    mSkill82State = false;
                                }

                                // Skill_10 plays its attack animation at four times speed.
                                // AttackEnd puts the speed back to 1 or 2 after the last repeated
                                // swing.
                                if (mSkillKey == "Skill_10")
                                {
                                    mAnimation.mAnimator.speed = 4;
                                }
                            }
                        }

                        // The animation is started whether or not a skill was chosen. mIsSkill
                        // alone decides whether AttackTiming applies a skill or a normal hit.
                        mIsAttack = true;
                        mAnimation.PlayAttack();
                    }

                }
                else
                {
                    // If the target is already dead, the hero retargets after half a second
                    // instead of attacking.
                    Invoke("FindTarget", 0.5f);
                }
            }

        }
    }

    /// <summary>
    /// Applies the actual hit of an attack. With a target, it runs either a normal attack or the
    /// skill named by mSkillKey. Without a target, only skills that do not need one are dispatched.
    /// </summary>
    public override void AttackTiming()
    {
        if (!mDie)
        {
            if (mSelectEnemy != null)
            {
                if (!mIsSkill)
                {
                    HeroNormalAttack();
                }
                else
                {
                    // The skill start sound, map animation and effect play only on the first
                    // swing. Repeated Skill_10 swings have mCurrentAgainAttack above 0, so they
                    // skip these.
                    if (mCurrentAgainAttack == 0)
                    {
                        csBGMManager.PlayEffect("Sound_1_01_skill_activate");
                        mMainController.mPvpController.mMapAnim.SetTrigger("Skill");
                        GameObject _effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", "");
                        _effect.transform.position = transform.position;
                    }
                    
                    bool _cri = false;
                    // The crit chance is mCri plus the global crit bonuses plus, when
                    // mSkill83SkillCri is set, the Skill_83 SkillPer from the table, and it is
                    // capped at 90. The float roll runs from 0 to 100, so a chance of 90 leaves
                    // about a 10 percent chance of no crit.
                    float _cridamage = Random.Range(0f, 100f);
                    int _att = mAttack;
                    float _perstr = 0.5f;
                    float _percent = mCri;
                    if (mAllCriAdd > 0)
                    {
                        _percent += mAllCriAdd;
                    }
                    if (mAllCriAddSkill > 0)
                    {
                        _percent += mAllCriAddSkill;
                    }

                    if(mSkill83SkillCri)
                    {
                        int _skillper = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
                        _percent += _skillper;

                    }

                    if (_percent > 90)
                    {
                        _percent = 90;
                    }

                    int _chiatt = 0;
                    // The crit bonus is the raw mAttack times a multiplier that starts at 0.5 and
                    // adds the crit value bonuses. For example, mAttack 200 with no bonuses gives
                    // a bonus of 100. The bonus is added after AttackDamageSetting, so the attack
                    // increases do not scale it.
                    if (_cridamage < _percent)
                    {
                        if (mAllCriValueAdd > 0)
                        {
                            _perstr += mAllCriValueAdd;
                        }

                        if(mSkill_50_CriAtkAdd>0)
                        {
                            _perstr += mSkill_50_CriAtkAdd;
                        }

                        _cri = true;
                        _chiatt = (int)(_att * _perstr);
                    }
                    
                    _att = AttackDamageSetting(mAttack);
                    _att += _chiatt;



                    // Rolls the separate flat bonus damage. This number is passed along as the
                    // bonus-crit value to the skill actions and to SubHp.
                    int _bonuscri = AddDamage();

                    // mIsSkill is cleared before the dispatch, so the next attack uses a normal
                    // hit unless a new roll or a Skill_10 repeat sets it again.
                    mIsSkill = false;

                    if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
                    {
                        // Picks the ally with the lowest current-to-max HP ratio, starting from
                        // index 0. The comparison is strict, so a tie keeps the earlier index. For
                        // example, with ratios 0.8, 0.5 and 0.5, index 1 is healed. The computed
                        // attack value is passed as the heal amount.
                        List<GameObject> _heroobj = mMainController.mPvpController.mHeroObj;

                        int _returnnum = 0;
                        for (int i = 1; i < _heroobj.Count; i++)
                        {
                            int _maxhp = _heroobj[i].GetComponent<csHeroBase>().mMaxHp;
                            int _currhp = _heroobj[i].GetComponent<csHeroBase>().mCurrHp;

                            int _returnmaxhp = _heroobj[_returnnum].GetComponent<csHeroBase>().mMaxHp;
                            int _returncurrhp = _heroobj[_returnnum].GetComponent<csHeroBase>().mCurrHp;

                            float _percent1 = (float)_currhp / (float)_maxhp;
                            float _percent2 = (float)_returncurrhp / (float)_returnmaxhp;

                            if (_percent1 < _percent2)
                            {
                                _returnnum = i;
                            }
                        }

                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, _heroobj[_returnnum], _att, mHealerHealAdd,this, true);

                    }
                    else if (mSkillKey == "Skill_4")
                    {
                        List<GameObject> _heroobj = mMainController.mPvpController.mHeroObj;
                        int _returnnum = 0;
                        for (int i = 1; i < _heroobj.Count; i++)
                        {
                            int _maxhp = _heroobj[i].GetComponent<csHeroBase>().mMaxHp;
                            int _currhp = _heroobj[i].GetComponent<csHeroBase>().mCurrHp;

                            int _returnmaxhp = _heroobj[_returnnum].GetComponent<csHeroBase>().mMaxHp;
                            int _returncurrhp = _heroobj[_returnnum].GetComponent<csHeroBase>().mCurrHp;

                            float _percent1 = (float)_currhp / (float)_maxhp;
                            float _percent2 = (float)_returncurrhp / (float)_returnmaxhp;

                            if (_percent1 < _percent2)
                            {
                                _returnnum = i;
                            }
                        }

                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, _heroobj[_returnnum], _att, mHealerHealAdd, this);

                    }
                    else if (mSkillKey == "Skill_37")
                    {
                        // Skill_37 passes a null target, so the skill controller chooses who is
                        // healed.
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, _att, mHealerHealAdd, this);

                    }
                    else if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, gameObject, _att, _cri, _bonuscri);

                    }
                    else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
                    {
                        if (mSkillKey == "Skill_23")
                        {
                            // Only Skill_23 passes its own bonus, mDarkThunderAdd. Skill_21 and
                            // Skill_22 pass 0.
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, _att, gameObject, null, _cri, true, _bonuscri, mDarkThunderAdd);
                        }
                        else
                        {
                            mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, _att, gameObject, null, _cri, true, _bonuscri, 0);
                        }

                    }
                    else if (mSkillKey == "Skill_8" || mSkillKey == "Skill_9"
                        || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
                    {

                        // Each sword-aura variant passes its own add value. Skill_8 keeps 0.
                        float _skilladd = 0;
                        if (mSkillKey == "Skill_9")
                        {
                            _skilladd = mDarkSwordAuraAdd;
                        }
                        else if (mSkillKey == "Skill_10")
                        {
                            _skilladd = mAgainSwordAuraAdd;
                        }
                        else if (mSkillKey == "Skill_11")
                        {
                            _skilladd = mLightSwordAuraAdd;
                        }

                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, gameObject, _att, _cri, _bonuscri, _skilladd);

                        // Counts Skill_10 swings. AttackEnd compares this count with
                        // mMaxAgainAttack to decide whether to swing again.
                        if (mSkillKey == "Skill_10")
                        {
                            mCurrentAgainAttack++;
                        }
                    }
                    else if (mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, _att,gameObject, _cri, mSelectEnemy);
                    }
                    else if (mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
                    {
                        csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");

                        // Turns the table SkillPer percentage into a whole-number multiplier by
                        // rounding up. SkillPer 150 becomes 1.5 and then 2, and SkillPer 80
                        // becomes 0.8 and then 1. float.Parse throws if the value is not numeric.
                        float _skillper = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
                        _skillper *= 0.01f;
                        _skillper = Mathf.Ceil(_skillper);

                        // The whirlwind effect is parented to the hero at local zero and scaled to
                        // 3.8, and the hero sprite is hidden while it runs.
                        mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", "");
                        mWhirlwindObj.transform.parent = transform;
                        mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
                        mWhirlwindObj.transform.localPosition = Vector3.zero;
                        mHeroImageObj.SetActive(false);
                        int _addatt = (int)Mathf.Ceil(_att * _skillper);

                        // Takes the skill controller's global skill bonus and adds it on top,
                        // rounded up. For example, _att 300 with multiplier 2 gives 600, and with
                        // mSkillAdd 0.2 that becomes 600 plus 120, which is 720.
                        mAllSkillDamageUp = mMainController.mPvpSkillController.mSkillAdd;

                        if (mAllSkillDamageUp > 0)
                        {
                            float _adds = _addatt * mAllSkillDamageUp;
                            _addatt += (int)Mathf.Ceil(_adds);
                        }

                        mWhirldwindPos = Vector3.zero;
                        mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(_addatt, gameObject, _cri, _bonuscri, true);
                        // Hands control to the whirlwind. mWhirlwindState makes Update run
                        // WhirlwindMove, makes FindTarget return early and makes SubHp cut
                        // incoming damage by 70 percent. The move and attack flags are cleared so
                        // nothing else runs in the meantime.
                        mWhirlwindState = true;
                        mIsAttack = false;
                        mRandomMoveState = false;
                        mMoveState = false;
                    }
                    else if (mSkillKey == "Skill_33")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        // Skill_33, Skill_55 and Skill_62 all go to ActionShield with the whole
                        // ally list. The skill key alone tells the controller which shield to
                        // apply.
                        mMainController.mPvpSkillController.ActionShield(mSkillKey, mMainController.mPvpController.mHeroObj, gameObject);
                    }
                    else if (mSkillKey == "Skill_40")
                    {
                        mMainController.mPvpSkillController.ActionSkillAggro(mSkillKey, gameObject);
                    }
                    else if (mSkillKey == "Skill_42")
                    {
                        mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, _att, gameObject, _cri, mSelectEnemy, _bonuscri);
                    }
                    else if (mSkillKey == "Skill_46")
                    {
                        // Skill_46 passes this hero to ActionSpeedUp, which is related to the
                        // mSkillSpeedUp flag that halves the attack delay in AttackEnd and doubles
                        // move speed.
                        mMainController.mPvpSkillController.ActionSpeedUp(this);
                    }
                    else if (mSkillKey == "Skill_24")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, _att, gameObject, mSelectEnemy, _cri, true, _bonuscri, mMeteorAdd);

                    }
                    else if(mSkillKey == "Skill_55")
                    {
                        mMainController.mPvpSkillController.ActionShield(mSkillKey, mMainController.mPvpController.mHeroObj, gameObject);
                    }
                    else if(mSkillKey == "Skill_62")
                    {
                        mMainController.mPvpSkillController.ActionShield(mSkillKey, mMainController.mPvpController.mHeroObj, gameObject);
                    }
                    else if (mSkillKey == "Skill_65")
                    {
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, _att, gameObject, mSelectEnemy, _cri, mCurrentDir, _bonuscri);
                    }
                }
            }
            else
            {
                // This branch runs when there is no selected enemy, and it still consumes a
                // pending skill. It handles only a subset of keys, does not add the Skill_83 crit
                // bonus and passes 0 as the sword-aura add. Bash and the Skill_27 and Skill_28
                // actions receive the null enemy.
                if (mIsSkill)
                {
                    if (mCurrentAgainAttack == 0)
                    {
                        mMainController.mPvpController.mMapAnim.SetTrigger("Skill");
                        GameObject _effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", "");
                        _effect.transform.position = transform.position;
                    }

                    // Uses the same crit calculation as the targeted branch above, but without the
                    // Skill_83 term.
                    bool _cri = false;
                    float _cridamage = Random.Range(0f, 100f);
                    int _att = mAttack;
                    float _perstr = 0.5f;
                    float _percent = mCri;
                    if (mAllCriAdd > 0)
                    {
                        _percent += mAllCriAdd;
                    }
                    if (mAllCriAddSkill > 0)
                    {
                        _percent += mAllCriAddSkill;
                    }

                    if (_percent > 90)
                    {
                        _percent = 90;
                    }

                    int _chiatt = 0;
                    if (_cridamage < _percent)
                    {
                        if (mAllCriValueAdd > 0)
                        {
                            _perstr += mAllCriValueAdd;
                        }

                        if (mSkill_50_CriAtkAdd > 0)
                        {
                            _perstr += mSkill_50_CriAtkAdd;
                        }

                        _cri = true;
                        _chiatt = (int)(_att * _perstr);
                    }

                    _att = AttackDamageSetting(mAttack);
                    _att += _chiatt;

                    int _bonuscri = AddDamage();

                    mIsSkill = false;

                    if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
                    {
                        List<GameObject> _heroobj = mMainController.mPvpController.mHeroObj;

                        int _returnnum = 0;
                        for (int i = 1; i < _heroobj.Count; i++)
                        {
                            int _maxhp = _heroobj[i].GetComponent<csHeroBase>().mMaxHp;
                            int _currhp = _heroobj[i].GetComponent<csHeroBase>().mCurrHp;

                            int _returnmaxhp = _heroobj[_returnnum].GetComponent<csHeroBase>().mMaxHp;
                            int _returncurrhp = _heroobj[_returnnum].GetComponent<csHeroBase>().mCurrHp;

                            float _percent1 = (float)_currhp / (float)_maxhp;
                            float _percent2 = (float)_returncurrhp / (float)_returnmaxhp;

                            if (_percent1 < _percent2)
                            {
                                _returnnum = i;
                            }
                        }

                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, _heroobj[_returnnum], _att, mHealerHealAdd,this);

                    }
                    else if (mSkillKey == "Skill_4")
                    {
                        List<GameObject> _heroobj = mMainController.mPvpController.mHeroObj;
                        int _returnnum = 0;
                        for (int i = 1; i < _heroobj.Count; i++)
                        {
                            int _maxhp = _heroobj[i].GetComponent<csHeroBase>().mMaxHp;
                            int _currhp = _heroobj[i].GetComponent<csHeroBase>().mCurrHp;

                            int _returnmaxhp = _heroobj[_returnnum].GetComponent<csHeroBase>().mMaxHp;
                            int _returncurrhp = _heroobj[_returnnum].GetComponent<csHeroBase>().mCurrHp;

                            float _percent1 = (float)_currhp / (float)_maxhp;
                            float _percent2 = (float)_returncurrhp / (float)_returnmaxhp;

                            if (_percent1 < _percent2)
                            {
                                _returnnum = i;
                            }
                        }

                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, _heroobj[_returnnum], _att, mHealerHealAdd, this);

                    }
                    else if (mSkillKey == "Skill_37")
                    {
                        mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, _att, mHealerHealAdd, this);

                    }
                    else if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, gameObject, _att, _cri, _bonuscri);

                    }
                    else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
                    {
                        // Unlike the targeted branch, every magic variant here shakes the camera
                        // and passes 0 as its bonus.
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, _att, gameObject, null, _cri, true, _bonuscri, 0);
                    }
                    else if (mSkillKey == "Skill_8" || mSkillKey == "Skill_9"
                            || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, gameObject, _att, _cri, _bonuscri, 0);

                        if (mSkillKey == "Skill_10")
                        {
                            mCurrentAgainAttack++;
                        }
                    }
                    else if (mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, _att, gameObject, _cri, mSelectEnemy);
                    }
                    else if (mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
                    {
                        csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");

                        float _skillper = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
                        _skillper *= 0.01f;
                        _skillper = Mathf.Ceil(_skillper);

                        mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", "");
                        mWhirlwindObj.transform.parent = transform;
                        mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
                        mWhirlwindObj.transform.localPosition = Vector3.zero;
                        mHeroImageObj.SetActive(false);
                        int _addatt = (int)Mathf.Ceil(_att * _skillper);

                        mAllSkillDamageUp = mMainController.mPvpSkillController.mSkillAdd;

                        if(mAllSkillDamageUp>0)
                        {
                            float _adds=_addatt * mAllSkillDamageUp;
                            _addatt += (int)Mathf.Ceil(_adds);
                        }

                        mWhirldwindPos = Vector3.zero;
                        mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(_addatt, gameObject, _cri, _bonuscri, true);
                        mWhirlwindState = true;
                        mIsAttack = false;
                        mRandomMoveState = false;
                        mMoveState = false;
                    }
                    else if (mSkillKey == "Skill_33")
                    {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mPvpSkillController.ActionShield(mSkillKey, mMainController.mPvpController.mHeroObj, gameObject);
                    }
                    else if (mSkillKey == "Skill_40")
                    {
                        mMainController.mPvpSkillController.ActionSkillAggro(mSkillKey, gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works out and applies one normal hit. It uses the same crit and damage steps as the skill
    /// path, then adds a stun roll, a sound chosen by attack type, and either a single hit or a
    /// splash.
    /// </summary>
    void HeroNormalAttack()
    {

        bool _cri = false;
        float _cridamage = Random.Range(0f, 100f);
        int _att = mAttack;
        float _perstr = 0.5f;
        float _percent = mCri;
        if (mAllCriAdd > 0)
        {
            _percent += mAllCriAdd;
        }
        if (mAllCriAddSkill > 0)
        {
            _percent += mAllCriAddSkill;
        }

       

        if (_percent > 90)
        {
            _percent = 90;
        }

        

        int _chiatt = 0;
        if (_cridamage < _percent)
        {
            if (mAllCriValueAdd > 0)
            {
                _perstr += mAllCriValueAdd;
            }

            if (mSkill_50_CriAtkAdd > 0)
            {
                _perstr += mSkill_50_CriAtkAdd;
            }

            _cri = true;
            _chiatt = (int)(_att * _perstr);
        }

        _att = AttackDamageSetting(mAttack);
        _att += _chiatt;

        int _bonuscri = AddDamage();
        bool _stun = false;

        // The stun roll is an integer from 0 to 99, compared with less than or equal. An
        // mStunPerAdd of 10 therefore stuns on 11 of the 100 outcomes. The flag is only a request,
        // because SubHp ignores it while the target is stunned, shielded by an absolute shield or
        // in its stun immunity window.
        if (mStunPerAdd > 0)
        {
            float _stunper = Random.Range(0, 100);

            if (_stunper <= mStunPerAdd)
            {
                _stun = true;
            }
        }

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
            csHeroBase _hero = mSelectEnemy.GetComponent<csHeroBase>();

            // On a crit, the crit effect is placed at the attacker and the camera shakes.
            if (_cri)
            {
                GameObject _attackobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", "");
                _attackobj.transform.position = transform.position;
                mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
            }


            // Splash hits every enemy within 0.3 units of the selected target. The target itself
            // is at distance 0, so it is included, and each enemy takes the full damage. Skill_28
            // in either skill slot triggers SkillBloodSucking once per enemy hit.
            if (mSwordSplashDamage)
            {
                List<GameObject> _objlist = mMainController.mPvpController.mEnemyObj;
                for (int i = 0; i < _objlist.Count; i++)
                {
                    if (_objlist[i] != null && mSelectEnemy != null)
                    {
                        float _distance = Vector2.Distance(mSelectEnemy.transform.position, _objlist[i].transform.position);

                        if (_distance <= 0.3f)
                        {
                            csHeroBase _herocomponent = _objlist[i].GetComponent<csHeroBase>();

                            int _attstr = _att;

                            if(mSkillKey_1=="Skill_28" || mSkillKey_2=="Skill_28")
                            {
                                SkillBloodSucking(_attstr);
                            }

                            // Passes the bonus from AddDamage as _plus and mEnemyResistDown as
                            // _down. In this class's SubHp, _plus is added to the HP loss and
                            // shown on the label.
                            _herocomponent.SubHp(_attstr, _cri, gameObject, true, false,0, _stun, _bonuscri, mEnemyResistDown);
                        }
                    }
                }
            }
            else
            {
                int _attstr = _att;

                if (mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
                {
                    SkillBloodSucking(_attstr);
                }

                _hero.SubHp(_attstr, _cri, gameObject, true, false, 0, _stun, _bonuscri, mEnemyResistDown);
            }

            if (mSelectEnemy != null)
            {
                GameObject _attackobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect", "");
                _attackobj.transform.position = mSelectEnemy.transform.position;
            }
        }
    }


    /// <summary>
    /// Returns the attack after all attack increases. A flat Skill_84 bonus is applied first and
    /// becomes the new base. Each percentage bonus after that is taken from this base, not from the
    /// running total, so they add together instead of compounding. Each bonus is rounded up before
    /// it is added. Example: base 100 plus Skill_84 20 gives 120. mAllAttAdd 0.1 adds 12 for 132,
    /// and mDamageUp 0.25 adds 30 for 162.
    /// </summary>
    int AttackDamageSetting(int _att)
    {
        int _addatt = _att;

        if (mSkill84AttackUpValue > 0)
        {
           _addatt = _att + mSkill84AttackUpValue;
            _att = _addatt;
        }


        // Applies only in the mMoneyState condition. While mAngelSkillOff is set,
        // mAngelSkillOffValue is added to this percentage as well as to the one below.
        if (mSkill_51_AtkAdd > 0 && mMoneyState)
        {
            float _per = mSkill_51_AtkAdd;

            if(mAngelSkillOff)
            {
                _per += mAngelSkillOffValue;
            }

            float _adddam = _att * _per;
            _adddam = Mathf.Ceil(_adddam);
            _addatt += (int)_adddam;
        }
       
        // Entered if either value is positive, but mAngelSkillOffValue is added only while
        // mAngelSkillOff is true. With mAllAttAdd at 0 and the flag off, the block adds nothing.
        if(mAllAttAdd>0 || mAngelSkillOffValue>0)
        {
            float _per = mAllAttAdd;

            if (mAngelSkillOff)
            {
                _per += mAngelSkillOffValue;
            }

            float _adddam = _att * _per;
            _adddam = Mathf.Ceil(_adddam);
            _addatt += (int)_adddam;
        }

        if(mMoneyState && mAllGoldMaxAttAdd>0)
        {
            float _per = mAllGoldMaxAttAdd;
            float _adddam = _att * _per;
            _adddam = Mathf.Ceil(_adddam);
            _addatt += (int)_adddam;
        }

        if(mDamageUpSkill>0)
        {
            float _per = mDamageUpSkill;
            float _adddam = _att * _per;
            _adddam = Mathf.Ceil(_adddam);
            _addatt += (int)_adddam;
        }

        if(mFriendAttAdd>0)
        {
            float _per = mFriendAttAdd;
            float _adddam = _att * _per;
            _adddam = Mathf.Ceil(_adddam);
            _addatt += (int)_adddam;
        }

        if (mDamageUp > 0)
        {
            float _per = mDamageUp;
            float _adddam = _att * _per;
            _adddam = Mathf.Ceil(_adddam);
            _addatt += (int)_adddam;
        }

        // Applies only while HP is exactly full.
        if (mMaxHp == mCurrHp && mHpMaxAtkAdd>0)
        {
            float _per = mHpMaxAtkAdd;
            float _adddam = _att * _per;
            _adddam = Mathf.Ceil(_adddam);
            _addatt += (int)_adddam;
        }


        // When the stored Pet_2_EquipState is "Y", adds 15 percent of the running total,
        // truncated. This is the one step that compounds. In the example, 162 gains 24 (from 24.3)
        // and becomes 186.
        string _state = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
        if (_state == "Y")
        {
            _addatt += (int)(_addatt * 0.15f);
        }

        return _addatt;
    }

    /// <summary>
    /// Schedules what happens after the attack animation. A normal cycle waits mAttackSpeed, or
    /// half of it under mSkillSpeedUp, and then either attacks again or retargets. The IsInvoking
    /// guards stop repeated calls from queuing duplicate timers.
    /// </summary>
    public override void AttackEnd()
    {
        if (!mDie)
        {
            if (!mIsAgainAttack)
            {
                float _attspeed = mAttackSpeed;

                if (mSkillSpeedUp)
                {
                    _attspeed /= 2f;
                }

                if (mSelectEnemy != null)
                {
                    if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
                    {
                        if (!IsInvoking("SettingAttack"))
                        {
                            Invoke("SettingAttack", _attspeed);
                        }
                    }
                    else
                    {
                        if(!IsInvoking("AttackEndFindTarget"))
                        {
                            Invoke("AttackEndFindTarget", _attspeed);
                        }
                    }
                }
                else
                {
                    if (!IsInvoking("AttackEndFindTarget"))
                    {
                        Invoke("AttackEndFindTarget", _attspeed);
                    }
                }
            }
            else
            {
                // Repeats Skill_10. While fewer than mMaxAgainAttack swings are done, it re-arms
                // the skill and replays the animation, and AttackTiming adds 1 to the count each
                // time. With a maximum of 3, the swings count 1, 2 and 3, and then the loop stops.
                if (mSkillKey == "Skill_10")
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
                        mIsSkill = false;

                        // Restores the animator speed from the Skill_10 value of 4, to 2 when
                        // mSpeedUpState is set and to 1 otherwise. The counter is reset so the
                        // next Skill_10 plays its start effects again.
                        if (!mSpeedUpState)
                        {
                            mAnimation.mAnimator.speed = 1;
                        }
                        else
                        {
                            mAnimation.mAnimator.speed = 2;
                        }

                        mCurrentAgainAttack = 0;
						if (!IsInvoking("AttackEndFindTarget"))
						{
							// This retarget waits the plain mAttackSpeed, without the
							// mSkillSpeedUp halving used in a normal cycle.
							Invoke("AttackEndFindTarget", mAttackSpeed);
						}
					}
                }
            }
        }
    }


    /// <summary>
    /// Skipped while moving, because the movement code retargets by itself on arrival. mIsAttack is
    /// cleared so FindTarget starts from an idle state.
    /// </summary>
    void AttackEndFindTarget()
    {
        if (!mMoveState && !mDie)
        {
            mIsAttack = false;
            FindTarget();
        }
    }

    /// <summary>
    /// Timed follow-up attack. It acts only if mIsAttack is still true, so a move or a stun that
    /// cleared the flag silently drops the attack. The hero faces the enemy by comparing x
    /// positions before attacking.
    /// </summary>
    public override void SettingAttack()
    {
        if (mIsAttack)
        {
            if(!mDie)
            {
                if (mSelectEnemy != null)
                {
                    if(!mSelectEnemy.GetComponent<csHeroBase>().mDie)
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
                        FindTarget();
                    }
                }
                else
                {
                    FindTarget();
                }
            }
        }
    }

    /// <summary>
    /// Steps toward mMoveTargetPos each frame, horizontally only, because y is forced to the hero's
    /// own height. Any pending SettingAttack is cancelled so a timed attack cannot fire in
    /// mid-move.
    /// </summary>
    public override void MoveToTartget()
    {
        if (mMoveState)
        {
            if (!mWhirlwindState)
            {
                mAnimation.PlayMove();
                mIsAttack = false;
                if (IsInvoking("SettingAttack")) CancelInvoke("SettingAttack");

                mMoveTargetPos.y = transform.position.y;
                if (mMoveTargetPos.x > transform.position.x)
                {
                    mDirection = true;
                    mCurrentDir = true;
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    mDirection = false;
                    mCurrentDir = false;
                    transform.rotation = Quaternion.Euler(0, 180f, 0);
                }



                // mSpeedUpState and mSkillSpeedUp each double the speed, so together they give
                // four times the base speed. When mMoney has reached mMaxMoney and
                // mGoldMaxMoveSpeed is false, the speed is replaced with a fixed value. That value
                // is 0.3, or twice that under mSpeedUpState, and it ignores the multipliers.
                float _movespeed = mMoveSpeed;
                if (mSpeedUpState)
                {
                    _movespeed = _movespeed * 2f;
                }

                if(mSkillSpeedUp)
                {
                    _movespeed = _movespeed * 2f;
                }

                if (mMoney >= mMaxMoney && !mGoldMaxMoveSpeed)
                {
                    if (mSpeedUpState)
                    {
                        _movespeed = 0.3f * 2f;
                    }
                    else
                    {
                        _movespeed = 0.3f;
                    }
                }

                // MoveTowards limits each step to the frame's distance and never passes the target
                // point.
                Vector2 _pos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mMoveTargetPos, Time.deltaTime * _movespeed);
                transform.position = new Vector3(_pos.x, _pos.y, 0);

                float _currdistance = Vector2.Distance(transform.position, mMoveTargetPos);

                // On reaching the stored point, the hero retargets if the enemy is gone or attacks
                // it otherwise. The stored point is the enemy's position at the moment the move
                // was decided.
                if (_currdistance < 0.01f)
                {
                    mIsSelectEnemyMove = false;
                    mMoveState = false;
                    if (mSelectEnemy == null)
                    {
                        FindTarget();
                    }
                    else
                    {
                        mIsAttack = true;
                        mRandomMoveState = false;
                        mMoveState = false;
                        HeroAttack(mDirection);
                    }
                    return;
                }

                // Also stops early once the live enemy is within mRange. This check uses the full
                // 2D distance to the enemy's current position, not to the stored point.
                if (mSelectEnemy != null)
                {
                    float _findtargetdistance = Vector2.Distance(transform.position, mSelectEnemy.transform.position);

                    if (_findtargetdistance <= mRange)
                    {
                        mIsSelectEnemyMove = false;
                        mIsAttack = true;
                        mMoveState = false;
                        mRandomMoveState = false;
                        HeroAttack(mCurrentDir);
                    }
                }
                else if (mIsSelectEnemyMove)
                {
                    mIsSelectEnemyMove = false;
                    mIsAttack = false;
                    mMoveState = false;
                    mRandomMoveState = false;
                    FindTarget();
                }
            }
        }
    }

    public override void MoveToRandom()
    {
        base.MoveToRandom();
    }

    /// <summary>
    /// Ends a stun. It clears mIsStun and starts the three-second immunity timer, unless one is
    /// already pending. It then removes the stun icon and, when mStunFindTarget is set, restarts
    /// targeting.
    /// </summary>
    public override void RefreshStun()
    {
        mIsStun = false;

        if (!IsInvoking("DealyStun"))
        {
            Invoke("DealyStun", 3f);
        }

        Destroy(mStunObj);

        if (mStunFindTarget)
        {
            FindTarget();
        }
    }

    public void DealyStun()
    {
        mStunDelay = false;
    }

    /// <summary>
    /// Called from SubHp on every hit that can stun, using that hit's stun flag. A false flag
    /// clears both stun flags and changes nothing else. A true flag stops attacking and all
    /// movement, shows the icon and schedules RefreshStun in three seconds. Any earlier RefreshStun
    /// timer is cancelled and restarted first.
    /// </summary>
    public virtual void StunSetting(bool _stun)
    {
        mIsStun = _stun;
        mStunDelay = mIsStun;

        if (mIsStun)
        {

            mIsAttack = false;
            mMoveState = false;
            mRandomMoveState = false;

            if (mStunObj == null)
            {
                mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn", "");
                // Sets the icon's y to an absolute height taken from the first move sprite, the
                // pixel height times 0.01, divided by 3, minus 0.25. For example, a height of 150
                // gives 0.5 minus 0.25, which is 0.25. The x and z values come from the hero.
                Vector3 _pos = transform.position;
                Sprite _spr = mAnimation.mMoveSprite[0];
                float _ysum = _spr.rect.height;
                _ysum = (_ysum * 0.01f) / 3f;
                _ysum -= 0.25f;
                _pos.y = _ysum;
                mStunObj.transform.position = _pos;
            }

            mStunFindTarget = true;

            if (IsInvoking("RefreshStun")) CancelInvoke("RefreshStun");
            Invoke("RefreshStun", 3f);
        }
    }

    /// <summary>
    /// The mDie guard makes death run once. An active stun is ended first so its objects are
    /// removed. The battle controller is then told about the death, and the die animation plays
    /// before the object is destroyed half a second later. Update and most methods stop acting once
    /// mDie is true.
    /// </summary>
    public override void HeroDie()
    {
        if (!mDie)
        {
            mDie = true;

            if (mStunObj != null)
            {
                RefreshStun();
            }
            mMainController.mPvpController.HeroDie(gameObject);
            HeroOutSetting(false);
            mAnimation.mAnimator.SetTrigger("Die");
            Invoke("HeroDestroy", 0.5f);
        }
    }

    public virtual void HeroDestroy()
    {
        // Cancels the pending timed call so that calling this method directly does not lead to a
        // second Destroy.
        if (IsInvoking("HeroDestroy")) CancelInvoke("HeroDestroy");
        Destroy(gameObject);
    }

    /// <summary>
    /// Applies one incoming hit. The reductions run in a fixed order, and each takes a fraction of
    /// the damage left after the previous one, is rounded up and leaves at least 1 damage. Example:
    /// 100 damage with mEmblemDamageDown 0.1 loses 10 and becomes 90. mDamageDown 0.2 then takes
    /// ceil(18), leaving 72, and a whirlwind takes ceil(50.4) = 51, leaving 21.
    /// </summary>
    public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false,
        float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0,bool _ignore=false,bool _reflect=false,bool _silence=false,bool _damageUp=false)
    {
        if (!mDie && mCurrHp > 0)
        {
            // A hit flagged _damageUp switches on the damage-increase state for the Skill_79
            // SkillTime. This happens before the damage steps below run.
            if(_damageUp)
            {
                float _time = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));
                DamageUpStateOn(_time);
            }

            // Swaps in the hit material and schedules MaterialChange after 0.1 seconds.
            // mMaterialChange stops overlapping hits from scheduling the swap again.
            if (!mMaterialChange)
            {
                mMaterialChange = true;
                mRenderer.material = mHitMaterial;
                Invoke("MaterialChange", 0.1f);
            }

            // A stun can land only when the hero is not already stunned, has no absolute shield
            // object and is not in the immunity window after a stun.
            if (!mIsStun)
            {
                if (mAbsoluteObj == null && !mStunDelay)
                {
                    StunSetting(_stun);
                }
            }

            if(_silence)
            {
                EnemySilence();
            }

            if(mEmblemDamageDown>0)
            {
                float _adddamage = _damage * mEmblemDamageDown;
                _adddamage = Mathf.Ceil(_adddamage);
                _damage -= (int)_adddamage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if(mAllHitDamageSub>0)
            {
                float _adddamage = _damage * mAllHitDamageSub;
                _adddamage = Mathf.Ceil(_adddamage);
                _damage -= (int)_adddamage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mDamageDown>0)
            {
                float _per = mDamageDown;
                float _adddamage = _damage * _per;
                _adddamage = Mathf.Ceil(_adddamage);

                _damage -= (int)_adddamage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAllDamageDown > 0)
            {
                float _per = mAllDamageDown;
                float _adddamage = _damage * _per;
                _adddamage = Mathf.Ceil(_adddamage);

                _damage -= (int)_adddamage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            // While an angel shield object exists, mAngelValue is the fraction of damage removed.
            if (mAngelShieldObj != null)
            {
                float _per = mAngelValue;
                float _adddamage = _damage * _per;
                _adddamage = Mathf.Ceil(_adddamage);
                _damage -= (int)_adddamage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if(mWhirlwindState)
            {
                float _per = 0.7f;
                float _adddamage = _damage * _per;
                _adddamage = Mathf.Ceil(_adddamage);
                _damage -= (int)_adddamage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
            {
                // Rounds the Skill_29 SkillPer percentage up to a 0.1 step. For example, 15
                // becomes 0.15 and then 0.2, so the reduction is 20 percent.
                float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_29", "SkillPer"));
                _per *= 0.01f;
                _per = Mathf.Ceil(_per / 0.1f) * 0.1f;
                float _adddamage = _damage * _per;
                _adddamage = Mathf.Ceil(_adddamage);
                _damage -= (int)_adddamage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            // An absolute shield hits the attacker back with the damage as it stands here, less 30
            // percent rounded up. For example, 100 becomes a reflected 70. The reflected hit is
            // sent with _reflect true so that it is not reflected again, which stops two shielded
            // heroes from bouncing damage back and forth. The shield then removes 70 percent of
            // the hero's own damage, leaving 30.
            if (mAbsoluteObj != null)
            {
                if (!_reflect)
                {
                    if (_obj != null)
                    {
                        int _absolutedam = _damage;
                        float _absoluteper = 0.3f;
                        float _absoluteadd = _absolutedam * _absoluteper;
                        _absoluteadd = Mathf.Ceil(_absoluteadd);
                        _absolutedam -= (int)_absoluteadd;
                        if (_absolutedam <= 0)
                        {
                            _absolutedam = 1;
                        }
                        csHeroBase _absolutehero = _obj.GetComponent<csHeroBase>();
                        _absolutehero.SubHp(_absolutedam, false, gameObject, true, false, 0, false, 0, 0,false,true);
                    }
                }
     
                float _shieldper = 0.7f;
                float _adddamage = _damage * _shieldper;
                _adddamage = Mathf.Ceil(_adddamage);
                _damage -= (int)_adddamage;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mDamageUpState)
            {
                // The damage-increase state raises the damage instead, by the Skill_79 SkillPer
                // rounded up to a 0.1 step. This step has no minimum, because it can only add
                // damage.
                float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));
                _per *= 0.01f;
                _per = Mathf.Ceil(_per / 0.1f) * 0.1f;
                float _adddamage = _damage * _per;
                _adddamage = Mathf.Ceil(_adddamage);

                _damage += (int)_adddamage;
            }

            // While a shield object exists, the damage goes to ShieldHeal and no HP is lost here.
            // No label is shown, and the _plus bonus is not applied.
            if (mShieldObj != null)
            {
                ShieldHeal(_damage);
                HpBarSetting();
            }
            else
            {
                // The floating label appears only when the stored DamageLabelState is "Y". It is
                // attached to the damage panel, follows mDamagePosition once, and uses the crit
                // prefab on crits. The text ends up as the damage alone, or as the damage followed
                // by a red "+bonus" when _plus is positive.
                string _state = csPlayerSecure.GetInstance().GetString("DamageLabelState");

                if (_state == "Y")
                {
                    GameObject _damageobj = null;
                    if (_cri)
                    {
                        _damageobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", "");
                    }
                    else
                    {
                        _damageobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", "");
                    }

                    _damageobj.transform.parent = mMainController.mDamagePanel;
                    _damageobj.transform.localScale = new Vector3(1f, 1f, 1f);
                    _damageobj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    _damageobj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    _damageobj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    _damageobj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                    _damageobj.GetComponentInChildren<UILabel>().text = "[FF0000FF]" + _damage.ToString();

                    if (_plus > 0)
                    {
                        _damageobj.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
                    }
                    else
                    {
                        _damageobj.GetComponentInChildren<UILabel>().text = _damage.ToString();
                    }
                }

                // The bonus from AddDamage is taken from HP together with the reduced damage.
                mCurrHp -= (_damage+_plus);

                // While mImmortalityOn is set, HP cannot fall below 1, so the death check below
                // never triggers.
                if(mImmortalityOn)
                {
                    if(mCurrHp <= 0)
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
    /// Chooses a new target. It returns at once during a whirlwind, outside play, after death or
    /// while moving. A pending SettingAttack is cancelled so a stale timed attack cannot fire
    /// against the old target.
    /// </summary>
    public override void FindTarget()
    {
        if (!mWhirlwindState)
        {
            if (mIsPlay)
            {
                if (!mDie)
                {
                    if (!mMoveState)
                    {
                        if (IsInvoking("SettingAttack")) CancelInvoke("SettingAttack");
                        List<GameObject> _enemyobj = mMainController.mPvpController.mEnemyObj;

                        List<int> _returnobjnum = new List<int>();
                        List<float> _returnobjdistance = new List<float>();

                        if (_enemyobj.Count > 0)
                        {
                            // An enemy is a candidate only if it is non-null, within 5 units, and
                            // has an x position strictly between -1.7 and 1.7. Enemies outside
                            // that band are never chosen.
                            for (int i = 0; i < _enemyobj.Count; i++)
                            {
                                if (_enemyobj[i] != null)
                                {
                                    csHeroBase _herobase = _enemyobj[i].GetComponent<csHeroBase>();
                                    float _currdistance = Vector2.Distance(transform.position, _enemyobj[i].transform.position);

                                    if (_currdistance <= 5f)
                                    {
                                        if (_enemyobj[i].transform.position.x > -1.7f)
                                        {
                                            if (_enemyobj[i].transform.position.x < 1.7f)
                                            {
                                                _returnobjnum.Add(i);
                                                _returnobjdistance.Add(_currdistance);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (_returnobjnum.Count > 0)
                        {
                            int _returnnum = 0;
                            // FindEnemy's result is used as an index into the candidate lists, and
                            // the matching entry gives the position in mEnemyObj.
                            int _re = FindEnemy(_returnobjdistance, _returnobjnum, 0);
                            _returnnum = _returnobjnum[_re];

                            mSelectEnemy = _enemyobj[_returnnum];
                            mMoveState = false;
                            mRandomMoveState = false;
                            float _currdistance = Vector2.Distance(transform.position, mSelectEnemy.transform.position);

                            // If the chosen enemy is already in range, the hero attacks at once,
                            // facing it by x position. Otherwise it moves toward the enemy's
                            // current position and marks the move as a chase with
                            // mIsSelectEnemyMove.
                            if (_currdistance <= mRange)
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
                        else if (!mRandomMoveState)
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
    /// Heals the hero by the given amount plus bonuses, all taken from the original amount and
    /// rounded up. For example, 100 with mAllHealAdd 0.2 and mSkill80HealAdd 0.1 gives 100 plus 20
    /// plus 10, which is 130. HP is capped at mMaxHp, but the label shows the full amount even when
    /// part of it is lost to the cap.
    /// </summary>
    public override void SkillHeal(int _heal)
    {

        if (!mDie)
        {
            float _bonusheal = _heal;

            if(mAllHealAdd>0)
            {
                float _per = mAllHealAdd;
                _per = _bonusheal * _per;
                _per = Mathf.Ceil(_per);
                _heal += (int)_per;
            }

            if(mSkill80HealAdd>0)
            {
                float _per = mSkill80HealAdd;
                _per = _bonusheal * _per;
                _per = Mathf.Ceil(_per);
                _heal += (int)_per;
            }

            int _damageval = _heal;

            string _state = csPlayerSecure.GetInstance().GetString("DamageLabelState");

            if (_state == "Y")
            {
                GameObject _damageobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", "");
                _damageobj.transform.parent = mMainController.mDamagePanel;
                _damageobj.transform.localScale = new Vector3(1f, 1f, 1f);
                _damageobj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                _damageobj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                _damageobj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                _damageobj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                _damageobj.GetComponentInChildren<UILabel>().text = "+ " + _damageval.ToString();
            }

            mCurrHp += _damageval;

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
    /// Periodic heal. mRefreshHpAdd gives a truncated extra from the original amount, and Skill_80
    /// adds a rounded-up share. For example, 50 with mRefreshHpAdd 0.3 gives 15, and with Skill_80
    /// at 0.1 the heal becomes 50 plus 5, then plus 15, for 70. HP is then capped at the maximum.
    /// </summary>
    public override void NaturalHeal(int _heal,bool _wanted = false, bool _enemy = false)
    {
        if (!mDie)
        {
            int _beforeheal = _heal;
            _beforeheal = (int)(_heal * mRefreshHpAdd);

            if (mSkill80HealAdd > 0)
            {
                float _per = mSkill80HealAdd;
                _per = _heal * _per;
                _per = Mathf.Ceil(_per);
                _heal += (int)_per;
            }
                
            _heal += _beforeheal;

            string _state = csPlayerSecure.GetInstance().GetString("DamageLabelState");

            if (_state == "Y")
            {
                GameObject _damageobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", "");
                _damageobj.transform.parent = mMainController.mDamagePanel;
                _damageobj.transform.localScale = new Vector3(1f, 1f, 1f);
                _damageobj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                _damageobj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                _damageobj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                _damageobj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                _damageobj.GetComponentInChildren<UILabel>().text = "+ " + _heal.ToString();
            }

            mCurrHp += _heal;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            HpBarSetting();

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }
    }

    /// <summary>
    /// Shows the silence marker on the center anchor, following mSilencePos. While mSilenceObj
    /// exists, HeroAttack cannot start a skill. A second silence during the five seconds is ignored
    /// and does not make it last longer.
    /// </summary>
    public void EnemySilence()
    {
        if (mSilenceObj == null)
        {
            GameObject _silenceobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase", "");
            _silenceobj.transform.parent = mMainController.mAnchor_Center;
            _silenceobj.transform.localScale = new Vector3(1f, 1f, 1f);
            mSilenceObj = _silenceobj;
            _silenceobj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
            _silenceobj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
            _silenceobj.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
            Invoke("HeroSilenceEnd", 5f);
        }
    }

    /// <summary>
    /// Destroying the marker ends the silence, because a destroyed Unity object compares equal to
    /// null in the mSilenceObj checks.
    /// </summary>
    public void HeroSilenceEnd()
    {
        if(mSilenceObj!=null)
            Destroy(mSilenceObj);

    }

    /// <summary>
    /// Regeneration that restarts itself every second while mSkill_68_State is set. The IsInvoking
    /// guard stops a direct call from starting a second chain while one is pending. Each tick heals
    /// mMaxHp times mSkill_68_Value, truncated, so 1000 times 0.02 gives 20, capped at the maximum.
    /// Clearing the flag stops the chain after the current tick.
    /// </summary>
    public override void RefreshHeroHpAdd()
    {
        if(!IsInvoking("RefreshHeroHpAdd") && mSkill_68_State)
        {
            int _damageval = (int)(mMaxHp * mSkill_68_Value);

            string _state = csPlayerSecure.GetInstance().GetString("DamageLabelState");

            if (_state == "Y")
            {
                GameObject _damageobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", "");
                _damageobj.transform.parent = mMainController.mDamagePanel;
                _damageobj.transform.localScale = new Vector3(1f, 1f, 1f);
                _damageobj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                _damageobj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                _damageobj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                _damageobj.GetComponent<UIFollowTarget>().mOnecFollow = true;
                _damageobj.GetComponentInChildren<UILabel>().text = "+ " + _damageval.ToString();
            }

            mCurrHp += _damageval;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }

            HpBarSetting();

            if(mSkill_68_State)
            Invoke("RefreshHeroHpAdd", 1f);
        }
    }

    /// <summary>
    /// Sets both NGUI sliders to the HP fraction, or to 0 once HP is at or below zero. Either bar
    /// may be missing.
    /// </summary>
    void HpBarSetting()
    {
        float _percent = (float)mCurrHp / (float)mMaxHp;
        if (mCurrHp <= 0)
        {
            _percent = 0;
        }

        if (mTopHpBar != null)
        {
            mTopHpBar.value = _percent;
        }

        if (mBottomHpBar != null)
        {
            mBottomHpBar.value = _percent;
        }
    }

    /// <summary>
    /// Rolls the extra flat damage. mHeroEtcInfo entries 0 to 2 hold, as strings, the bonus level,
    /// the graph level and the soul count. The base of 5 gains the Item_03 value for the graph
    /// level and then a percentage for the soul count. A chance roll decides whether that total is
    /// returned at one tenth, truncated, or 0 is returned. int.Parse throws if an entry is not an
    /// integer.
    /// </summary>
    public override int AddDamage()
    {
        int _bon = 0;

        string _bonus = mHeroEtcInfo[0];
        string _graph = mHeroEtcInfo[1];

        int _addatt = 5;

        if (_graph != "0")
        {
            int _lv = int.Parse(_graph);
            int _val = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
            int _valadd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));
            // Level 1 gives the base Value, and each further level adds Value_Add. With Value 10
            // and Value_Add 2, level 3 gives 14, so the total becomes 19.
            _val = _val + (_valadd * (_lv - 1));
            _addatt += _val;
        }

        int _soulval = int.Parse(mHeroEtcInfo[2]);

        if (_soulval > 0)
        {
            int _val = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
            int _valadd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));

            if (_soulval > 1)
            {
                _val = _val + ((_soulval - 1) * _valadd);
            }

            // Converts the soul percentage to a fraction rounded up to 0.01 and adds it to the
            // running total, rounded up. For example, 25 percent of 19 is 4.75, which becomes 5,
            // for a total of 24.
            float _add = _val * 0.01f;
            _add = Mathf.Ceil(_add / 0.01f) * 0.01f;

            float _addattfloat = _addatt;
            _addattfloat = _addattfloat * _add;
            _addatt += (int)Mathf.Ceil(_addattfloat);
        }

        if (_bonus != "0")
        {
            int _lv = int.Parse(_bonus);
            int _val = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
            int _valadd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));
            _val = _val + ((_lv - 1) * _valadd);

            // With a bonus level, the trigger chance is the Item_12 value for that level plus 5.
            // Without one, the chance is a roll of 5 or less, which is 6 of the 100 outcomes from
            // 0 to 99.
            int _triggerper = Random.Range(0, 100);
            {
                _val += 5;
                if (_triggerper <= _val)
                {
                    _bon = _addatt;
                }
            }
        }
        else
        {
            int _triggerper = Random.Range(0, 100);
            {
                if (_triggerper <= 5)
                {
                    _bon = _addatt;
                }
            }
        }

        if (_bon > 0)
        {
            // A positive mAttackPlusAdd scales the triggered bonus, truncated. The final one-tenth
            // scale turns 24 into 2.
            if(mAttackPlusAdd>0)
            {
                _bon = (int)(_bon * mAttackPlusAdd);
            }
        }

        _bon = (int)(_bon * 0.1f);
        return _bon;
    }
}
