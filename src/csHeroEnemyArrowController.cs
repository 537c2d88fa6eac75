/*
 * Runs one enemy unit through a loop of picking a hero target, walking into range, attacking and
 * picking again, all timed with Unity Invoke calls that name methods as strings. Start waits one
 * second, then StartUpdate enables play, starts health regeneration and calls FindTarget.
 * FindTarget either calls HeroAttack or sets movement flags that Update and OnTriggerEnter2D act
 * on. HeroAttack decides whether the next swing is a skill, AttackTiming delivers it, and
 * AttackEnd queues SettingAttack or AttackEndFindTarget, which loop back to HeroAttack or
 * FindTarget. Incoming hits go through SubHp, which shares the NGUI health slider and percent
 * label with SkillHeal and the regeneration tick.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Most of the state read here (mAttack, mCri, mRange, the move flags and skill keys) lives in
/// csHeroBase; this class overrides the targeting, attack, damage and death steps.
/// </summary>
public class csHeroEnemyArrowController : csHeroBase {

    /// <summary>
    /// True while stunned; SubHp will not call StunSetting again until RefreshStun clears it.
    /// </summary>
    public bool mIsStun;
    /// <summary>
    /// Decides whether RefreshStun calls FindTarget when a stun ends; StunSetting sets it true each
    /// time a stun lands.
    /// </summary>
    public bool mStunFindTarget = true;
    /// <summary>
    /// Stun immunity. It is set when the stun starts and cleared by DealyStun three seconds after
    /// RefreshStun, so a new stun cannot land until about six seconds after the last one began.
    /// </summary>
    public bool mStunDelay;
    public UISlider mHpSlider;
    /// <summary>
    /// Seconds between regeneration ticks, and also the delay before the first tick after
    /// StartUpdate.
    /// </summary>
    private float mHpRefreshTime = 5.0f;
    /// <summary>
    /// Fixed HP added on each regeneration tick, before the cap at mMaxHp.
    /// </summary>
    private int mRefreshHpValue = 200000;
    void Start() {
        // Play begins one second after the object starts, through StartUpdate.
        Invoke("StartUpdate", 1f);
    }
    /// <summary>
    /// Regeneration tick that adds mRefreshHpValue to HP, caps it at mMaxHp and refreshes the
    /// slider and label. A full unit only has its HP re-pinned to max.
    /// </summary>
    private void DavilRefreshHp() {
        if (mRefreshHp) {
            if (mCurrHp < mMaxHp) {
                float _refreshValue = 0.01f;
                float _value = mMaxHp * _refreshValue;
                _value = Mathf.Ceil(_value);
                _value = mRefreshHpValue;
                mCurrHp += (int)_value;
                if (mCurrHp > mMaxHp) {
                    mCurrHp = mMaxHp;
                }
                // The slider takes a 0 to 1 fraction, and the label shows it truncated to a whole
                // percent. For example, 4999 of 5000 is 0.9998, which shows as 99%.
                mHpSlider.value = (float)mCurrHp / (float)mMaxHp;
                float t = mHpSlider.value;
                mWantedHpLabel.text = ((int)(t * 100)).ToString() + "%";
            }
            else {
                mCurrHp = mMaxHp;
            }
            // The reschedule sits inside the mRefreshHp check, so clearing mRefreshHp ends the
            // loop after the current tick. Only another StartUpdate starts it again.
            Invoke("DavilRefreshHp", mHpRefreshTime);
        }
    }
    /// <summary>
    /// mIsPlay also gates Update, collisions and FindTarget, so it must be set before the first
    /// FindTarget call.
    /// </summary>
    public override void StartUpdate() {
        mIsPlay = true;
        Invoke("DavilRefreshHp", mHpRefreshTime);
        FindTarget();
    }
    // Update is called once per frame
    void Update() {
        // Nothing runs before StartUpdate or after death. HeroThouch runs every frame, and then
        // each movement mode whose flag is set advances; the flags are checked independently.
        if (mIsPlay && !mDie) {
            HeroThouch();
            if (mMoveState) {
                MoveToTartget();
            }
            if (mRandomMoveState) {
                MoveToRandom();
            }
            if (mWhirlwindState) {
                WhirlwindMove();
            }
        }
    }
    /// <summary>
    /// Turns contact with a hero into an attack and contact with a wall into a new target search.
    /// All contact is ignored while mIsAttack is set, so a swing in progress is not restarted.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {
        if (mIsPlay && !mIsAttack && !mDie) {
            if (other.tag == "hero") {
                // An idle unit with no target takes any hero strictly between x -1.71 and 1.71 as
                // its target and attacks facing toward it.
                if (!mMoveState) {
                    if (mSelectEnemy == null) {
                        Vector3 _pos = other.gameObject.transform.position;
                        if (_pos.x > -1.71f && _pos.x < 1.71f) {
                            mSelectEnemy = other.gameObject;
                            mMoveState = false;
                            mRandomMoveState = false;
                            if (other.gameObject.transform.position.x > this.transform.position.x) {
                                HeroAttack(true);
                            }
                            else {
                                HeroAttack(false);
                            }
                        }
                    }
                }
                else {
                    // While walking to a chosen target, only that same target counts, and only
                    // once the remaining distance to mMoveTargetPos is under mRange. The attack
                    // keeps the current facing in mDirection.
                    if (mSelectEnemy != null) {
                        Vector3 _pos = other.gameObject.transform.position;
                        if (_pos.x > -1.71f && _pos.x < 1.71f) {
                            if (other.gameObject == mSelectEnemy) {
                                float _distance = Vector2.Distance(this.transform.localPosition, mMoveTargetPos);
                                if (_distance < mRange) {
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
            else if (other.tag == "Wall") {
                // Both move targets and both move modes are cleared before FindTarget, because
                // FindTarget does nothing while mMoveState is true.
                if (!mIsAttack) {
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
    /// Faces the target, then either sets up a walk into range or starts the attack animation. The
    /// skill decision is made here and stored in mIsSkill for AttackTiming to read. With no target,
    /// or a dead one, targeting is retried after mAttackSpeed seconds.
    /// </summary>
    public override void HeroAttack(bool _direction) {
        if (_direction) {
            mDirection = true;
            mCurrentDir = true;
            // Y rotation 0 faces right and 180 faces left. AttackTiming and HeroNormalAttack read
            // mCurrentDir to aim projectiles the same way.
            this.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else {
            mDirection = false;
            mCurrentDir = false;
            this.transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        if (mSelectEnemy != null) {
            if (!mSelectEnemy.GetComponent<csHeroBase>().mDie) {
                Vector2 _moveTarget = mSelectEnemy.transform.position;
                // The target's y is replaced with this unit's y, so only horizontal separation
                // counts. A target 0.5 to the right and 1.0 higher is in range when mRange is 0.6.
                _moveTarget.y = this.transform.position.y;
                float _distance = Vector2.Distance(_moveTarget, this.transform.position);
                if (_distance > mRange) {
                    // Out of range: Update calls MoveToTartget every frame while mMoveState is
                    // true.
                    mMoveTargetPos = _moveTarget;
                    mMoveState = true;
                    mIsAttack = false;
                }
                else {
                    // Random.Range with int arguments returns 0 to 99, so mSkillPer is a percent
                    // chance; with mSkillPer 30, rolls 0 to 29 pick a skill. mSkill82State makes
                    // the roll always pass.
                    float _random = Random.Range(0, 100);
                    float _skillPer = mSkillPer;
                    if (_random < _skillPer || mSkill82State) {
                        // No skill starts while mAngelSkillOff is set or while a silence marker
                        // (mSilenceObj) exists.
                        if (!mAngelSkillOff) {
                            if (mSilenceObj == null) {
                                // Skill_4 and Skill_57 need no active mHealingFieldObj, Skill_33
                                // needs mTinaShield, and Skill_55 needs mAbsolute. Any other key
                                // is always allowed.
                                if (mSkillKey == "Skill_4") {
                                    if (mHealingFieldObj == null) {
                                        mIsSkill = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_33") {
                                    if (mTinaShield) {
                                        mIsSkill = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_55") {
                                    if (mAbsolute) {
                                        mIsSkill = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_57") {
                                    if (mHealingFieldObj == null) {
                                        mIsSkill = true;
                                    }
                                }
                                else {
                                    mIsSkill = true;
                                }
                                // Skill_14 and Skill_15 run the animator at 4x for their repeated
                                // swings. AttackEnd sets it back to 1x or 2x when the chain ends.
                                if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15") {
                                    mAnimation.mAnimator.speed = 4f;
                                }
                            }
                        }
                    }
                    // mIsAttack is set whether or not a skill was chosen. It blocks
                    // OnTriggerEnter2D and tells SettingAttack to keep attacking the same target.
                    mIsAttack = true;
                    mAnimation.PlayAttack();
                }
            }
            else {
                // Dead or missing target: after one attack interval, AttackEndFindTarget clears
                // mIsAttack and searches again.
                Invoke("AttackEndFindTarget", mAttackSpeed);
            }
        }
        else {
            Invoke("AttackEndFindTarget", mAttackSpeed);
        }
    }
    /// <summary>
    /// Delivers the swing HeroAttack chose: a normal attack when mIsSkill is false, otherwise the
    /// skill named by mSkillKey. With a target, single heals go to the party member with the lowest
    /// health fraction; with no target, heals go to this unit. Skill damage is worked out here,
    /// while normal projectiles carry raw stats to csArrowWantedController.
    /// </summary>
    public override void AttackTiming() {
        if (mSelectEnemy != null) {
            if (!mIsSkill) {
                HeroNormalAttack();
            }
            else {
                // When the stored Boss_Skill_7 value is "Y", a skill becomes a normal attack
                // unless an mAbsoluteObj exists.
                string _skillLock = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
                if (_skillLock != "Y" || mAbsoluteObj != null) {
                    // The start sound, map animation and start effect play only on the first hit
                    // of a chain. Skill_14 and Skill_15 increase mCurrentAgainAttack on each hit,
                    // so their repeats skip this.
                    if (mCurrentAgainAttack == 0) {
                        csBGMManager.PlayEffect("Sound_1_01_skill_activate");
                        mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
                        GameObject _skillBase = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart");
                        _skillBase.transform.position = this.transform.position;
                    }
                    // Crit chance is mCri plus mAllCriAdd and mAllCriAddSkill, capped at 90
                    // percent. A crit adds mAttack times (0.5 plus the crit value bonuses). For
                    // example, mAttack 1000, mCri 20 and a roll of 12.3 give a crit worth 500.
                    bool _cri = false;
                    float _random = Random.Range(0.0f, 100.0f);
                    int _attack = mAttack;
                    float _addValue = 0.5f;
                    float _cri_per = mCri;
                    if (mAllCriAdd > 0) {
                        _cri_per += mAllCriAdd;
                    }
                    if (mAllCriAddSkill > 0) {
                        _cri_per += (float)mAllCriAddSkill;
                    }
                    if (_cri_per > 90.0f) {
                        _cri_per = 90.0f;
                    }
                    int _value = 0;
                    if (_random < _cri_per) {
                        if (mAllCriValueAdd > 0) {
                            _addValue += mAllCriValueAdd;
                        }
                        if (mSkill_50_CriAtkAdd > 0f) {
                            _addValue += mSkill_50_CriAtkAdd;
                        }
                        _cri = true;
                        _value = (int)((float)_attack * (_addValue));
                    }
                    // The crit bonus comes from raw mAttack and is added after
                    // AttackDamageSetting, so the attack bonuses do not scale it. With 300 of
                    // attack bonuses, the example gives 1300 + 500 = 1800.
                    _attack = AttackDamageSetting(mAttack);
                    _attack += _value;
                    // _plus is passed to the skill calls next to the damage, not added to it.
                    int _plus = AddDamage();

                    // Cleared before the skill is sent, so the next swing is a normal attack
                    // unless HeroAttack or AttackEnd sets mIsSkill again.
                    mIsSkill = false;
                    if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3") {
                        // Picks the entry with the lowest current/max HP fraction, starting from
                        // index 0; ties keep the earlier index. For example, fractions 0.8, 0.5
                        // and 0.5 select index 1.
                        List<GameObject> _party = mMainController.mWantedController.mHeroObj;
                        int _currentWantedId = 0;
                        for (int i = 1; i < _party.Count; i++) {
                            int _maxHp = _party[i].GetComponent<csHeroBase>().mMaxHp;
                            int _currHp = _party[i].GetComponent<csHeroBase>().mCurrHp;

                            int _wantedMaxHp = _party[_currentWantedId].GetComponent<csHeroBase>().mMaxHp;
                            int _wantedCurrHp = _party[_currentWantedId].GetComponent<csHeroBase>().mCurrHp;

                            float _m = (float)_currHp / (float)_maxHp;
                            float _w = (float)_wantedCurrHp / (float)_wantedMaxHp;
                            if (_m < _w) {
                                _currentWantedId = i;
                            }
                        }
                        // Skill_1 to Skill_3 pass null as the source controller, while Skill_4
                        // below passes this controller.
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _party[_currentWantedId], _attack, mHealerHealAdd, null, mWantedState);
                    }
                    else if (mSkillKey == "Skill_4") {


                        List<GameObject> _party = mMainController.mWantedController.mHeroObj;
                        int _currentWantedId = 0;
                        for (int i = 1; i < _party.Count; i++) {
                            int _maxHp = _party[i].GetComponent<csHeroBase>().mMaxHp;
                            int _currHp = _party[i].GetComponent<csHeroBase>().mCurrHp;

                            int _wantedMaxHp = _party[_currentWantedId].GetComponent<csHeroBase>().mMaxHp;
                            int _wantedCurrHp = _party[_currentWantedId].GetComponent<csHeroBase>().mCurrHp;

                            float _m = (float)_currHp / (float)_maxHp;
                            float _w = (float)_wantedCurrHp / (float)_wantedMaxHp;
                            if (_m < _w) {
                                _currentWantedId = i;
                            }
                        }
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _party[_currentWantedId], _attack, mHealerHealAdd, this, mWantedState);


                    }
                    else if (mSkillKey == "Skill_37") {
                        // Skill_37 passes a null target, unlike the single-target heals above.
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, _attack, mHealerHealAdd, null, mWantedState);
                    }
                    else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15") {
                        // Each Skill_14 or Skill_15 hit is counted; AttackEnd compares the count
                        // with mMaxAgainAttack to decide whether to swing again.
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attack, this.gameObject, _cri, mCurrentDir, _plus, 0f, mWantedState);
                        mCurrentAgainAttack++;
                    }
                    else if (mSkillKey == "Skill_16" || mSkillKey == "Skill_17") {
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attack, this.gameObject, _cri, mCurrentDir, _plus, 0f, mWantedState);
                    }
                    else if (mSkillKey == "Skill_18" || mSkillKey == "Skill_19") {
                        // Skill_18 and Skill_19 always pass true as the direction, while Skill_14
                        // to Skill_17 pass mCurrentDir.
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attack, this.gameObject, _cri, true, _plus, 0f, mWantedState);
                    }
                    else if (mSkillKey == "Skill_20") {
                        // Camera shake is the main camera Animator's "shake" trigger, shared by
                        // the heavy skills and by critical direct hits.
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attack, this.gameObject, mSelectEnemy, _cri, mCurrentDir, _plus, 0f, mWantedState);
                    }
                    else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23") {
                        // Skill_21 to Skill_23 pass no target; only Skill_23 adds mDarkThunderAdd
                        // as the extra value.
                        if (mSkillKey == "Skill_23") {
                            mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attack, this.gameObject, null, _cri, true, _plus, mDarkThunderAdd, mWantedState);
                        }
                        else {
                            mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attack, this.gameObject, null, _cri, true, _plus, 0f, mWantedState);
                        }
                    }
                    else if (mSkillKey == "Skill_24") {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attack, this.gameObject, mSelectEnemy, _cri, true, _plus, mMeteorAdd, mWantedState);
                    }
                    else if (mSkillKey == "Skill_32") {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        mMainController.mWantedSkillController.ActionSkillHellBoom(mSkillKey, _attack, _cri, this.gameObject, _plus, mHellBoomAdd, mWantedState);
                    }
                    else if (mSkillKey == "Skill_33") {
                        mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                        List<GameObject> _temp = new List<GameObject>();
                        _temp.Add(this.gameObject);

                        mMainController.mWantedSkillController.ActionShield(mSkillKey, _temp, this.gameObject, mWantedState);
                    }
                    else if (mSkillKey == "Skill_52") {
                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attack, this.gameObject, mSelectEnemy, _cri, true, _plus, 0f, mWantedState);

                    }
                    else if (mSkillKey == "Skill_57") {
                        List<GameObject> _temp = new List<GameObject>();
                        // Skill_57 heals the controller's mWantedObj rather than a party member;
                        // the one-item list only carries it to ActionSkillHeal.
                        _temp.Add(mMainController.mWantedController.mWantedObj);
                        mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _temp[0], _attack, mHealerHealAdd, this, mWantedState);
                    }
                    else if (mSkillKey == "Skill_49") {
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attack, this.gameObject, _cri, mCurrentDir, _plus, 0f, mWantedState);
                    }
                    else if (mSkillKey == "Skill_66") {
                        // Skill_66 is sent as an arrow skill with mHellBoomAdd as its extra value.
                        mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attack, this.gameObject, _cri, mCurrentDir, _plus, mHellBoomAdd, mWantedState);
                    }
                }
                else {
                    // Skill lock active: a normal attack is made instead.
                    HeroNormalAttack();
                }
            }
        }
        else {
            // No target: the same crit and damage steps run, but heals go to this unit and only
            // some keys are handled. Other keys produce nothing on this hit, since mIsSkill is
            // already cleared.
            if (mIsSkill) {
                if (mCurrentAgainAttack == 0) {
                    mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
                    GameObject _skillBase = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart");
                    _skillBase.transform.position = this.transform.position;
                }


                bool _cri = false;
                float _random = Random.Range(0.0f, 100.0f);
                int _attack = mAttack;
                float _addValue = 0.5f;
                float _cri_per = mCri;
                if (mAllCriAdd > 0) {
                    _cri_per += mAllCriAdd;
                }
                if (mAllCriAddSkill > 0) {
                    _cri_per += (float)mAllCriAddSkill;
                }
                if (_cri_per > 90.0f) {
                    _cri_per = 90.0f;
                }
                int _value = 0;
                if (_random < _cri_per) {
                    if (mAllCriValueAdd > 0) {
                        _addValue += mAllCriValueAdd;
                    }
                    if (mSkill_50_CriAtkAdd > 0f) {
                        _addValue += mSkill_50_CriAtkAdd;
                    }
                    _cri = true;
                    _value = (int)((float)_attack * (_addValue));
                }
                _attack = AttackDamageSetting(mAttack);
                _attack += _value;
                int _plus = AddDamage();

                mIsSkill = false;
                if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3") {
                    mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, this.gameObject, _attack, mHealerHealAdd, this, mWantedState);
                }

                else if (mSkillKey == "Skill_4") {
                    mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, this.gameObject, _attack, mHealerHealAdd, this, mWantedState);
                }
                else if (mSkillKey == "Skill_37") {
                    mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, _attack, mHealerHealAdd, this, mWantedState);
                }
                else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15") {
                    mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attack, this.gameObject, _cri, mCurrentDir, _plus, 0f, mWantedState);
                    mCurrentAgainAttack++;
                }
                else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23") {
                    if (mSkillKey == "Skill_23") {
                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attack, this.gameObject, null, _cri, true, _plus, mDarkThunderAdd, mWantedState);
                    }
                    else {
                        mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attack, this.gameObject, null, _cri, true, _plus, 0f, mWantedState);
                    }
                }
                else if (mSkillKey == "Skill_32") {
                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                    mMainController.mWantedSkillController.ActionSkillHellBoom(mSkillKey, _attack, _cri, this.gameObject, _plus, 0, mWantedState);
                }
                else if (mSkillKey == "Skill_33") {
                    mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
                    List<GameObject> _temp = new List<GameObject>();
                    _temp.Add(this.gameObject);

                    mMainController.mWantedSkillController.ActionShield(mSkillKey, _temp, this.gameObject, mWantedState);
                }
                else if (mSkillKey == "Skill_52") {
                    mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attack, this.gameObject, mSelectEnemy, _cri, true, _plus, 0f, mWantedState);
                }
                else if (mSkillKey == "Skill_57") {
                    List<GameObject> _temp = new List<GameObject>();
                    _temp.Add(mMainController.mWantedController.mWantedObj);
                    mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _temp[0], _attack, mHealerHealAdd, this, mWantedState);
                }
                else if (mSkillKey == "Skill_49") {
                    mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attack, this.gameObject, _cri, mCurrentDir, _plus, 0f, mWantedState);
                }
                else if (mSkillKey == "Skill_66") {
                    mMainController.mWantedSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attack, this.gameObject, _cri, mCurrentDir, _plus, mHellBoomAdd, false);
                }
            }
            else {
                HeroNormalAttack();
            }

        }
    }
    /// <summary>
    /// Every unit except Hero_69 fires a projectile carrying its raw attack and crit stats, and the
    /// projectile type follows mAttackType. Hero_69 instead works out crit and damage here and hits
    /// the target at once.
    /// </summary>
    void HeroNormalAttack() {
        if (mHeroKey != "Hero_69") {

            GameObject arrow = null;
            bool _isPass = false;
            bool _silence = false;
            if (mAttackType == "Long") {
                if (mHeroKey == "Hero_67") {
                    arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowWantedBase");
                }
                else {
                    arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowWantedBase");
                }
                // mArrowPassAdd is a percent chance, rolled on each shot, that the arrow is
                // flagged mIsPass.
                if (mArrowPassAdd > 0) {
                    float _randomValue = Random.Range(0.0f, 100.0f);
                    if (_randomValue <= mArrowPassAdd) {
                        _isPass = true;
                    }
                }
            }
            else if (mAttackType == "Magic") {
                if (mHeroKey == "Hero_71") {
                    arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedWaterMagicEffect");
                }
                else {
                    arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/WantedDefaultMagicEffect");
                }
            }
            else if (mAttackType == "Bullet") {
                arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/BulletBase");
                // Bullets override the projectile speed to 1.5.
                arrow.GetComponent<csArrowWantedController>().mSpeed = 1.5f;
                // After a successful roll, the bullet is flagged to silence and mSilenceState
                // stays off until RefreshSilenceState runs, mSilenceRefreshTiem seconds later.
                if (mSilenceState) {
                    float _r = Random.Range(0.0f, 100.0f);
                    if (_r <= mSilence) {
                        _silence = true;
                        mSilenceState = false;
                        Invoke("RefreshSilenceState", mSilenceRefreshTiem);
                    }
                }
            }

            // With Skill_79 in either skill slot, the projectile is flagged mDamageUp.
            if (mSkillKey_1 == "Skill_79" || mSkillKey_2 == "Skill_79") {
                arrow.GetComponent<csArrowWantedController>().mDamageUp = true;
            }

            arrow.GetComponent<csArrowWantedController>().mHeroController = this;
            arrow.GetComponent<csArrowWantedController>().mAttack = mAttack;
            arrow.GetComponent<csArrowWantedController>().mHeroObj = this.gameObject;
            arrow.GetComponent<csArrowWantedController>().mCri = mCri;
            arrow.GetComponent<csArrowWantedController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
            arrow.GetComponent<csArrowWantedController>().mType = mAttackType;
            arrow.GetComponent<csArrowWantedController>().mSilence = _silence;

            // Projectiles start 0.15 ahead of the unit at y 0 and aim at x 1.6 or -1.6, inside the
            // -1.7 to 1.7 band FindTarget uses. Their rotation matches the unit's facing.
            if (mCurrentDir) {
                arrow.transform.rotation = Quaternion.Euler(0, 0, 0);
                arrow.transform.position = new Vector3(this.transform.position.x + 0.15f, 0, 0);
                arrow.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(1.6f, 0, 0);
            }
            else {
                arrow.transform.rotation = Quaternion.Euler(0, 180, 0);
                arrow.transform.position = new Vector3(this.transform.position.x - 0.15f, 0, 0);
                arrow.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(-1.6f, 0, 0);
            }

            // mIsPlay is set last, after every other projectile field is filled in.
            arrow.GetComponent<csArrowWantedController>().mIsPlay = true;
            arrow.GetComponent<csArrowWantedController>().mIsPass = _isPass;

        }
        else {

            // The same crit roll and attack bonuses as skills, applied directly to the target.
            bool _cri = false;
            float _random = Random.Range(0.0f, 100.0f);
            int _attack = mAttack;
            float _addValue = 0.5f;
            float _cri_per = mCri;
            if (mAllCriAdd > 0) {
                _cri_per += mAllCriAdd;
            }

            if (mAllCriAddSkill > 0) {
                _cri_per += (float)mAllCriAddSkill;
            }
            if (_cri_per > 90.0f) {
                _cri_per = 90.0f;
            }

            int _value = 0;
            if (_random < _cri_per) {
                if (mAllCriValueAdd > 0) {
                    _addValue += mAllCriValueAdd;
                }
                if (mSkill_50_CriAtkAdd > 0f) {
                    _addValue += mSkill_50_CriAtkAdd;
                }
                _cri = true;
                _value = (int)((float)_attack * _addValue);
            }
            _attack = AttackDamageSetting(mAttack);
            _attack += _value;
            int _plus = AddDamage();

            csBGMManager.PlayEffect("Sound_2_03_attack_magic");

            csHeroBase _heroBase = mSelectEnemy != null ? mSelectEnemy.GetComponent<csHeroBase>() : null;
            if (_cri) {
                GameObject _CriEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri");
                _CriEffect.transform.position = this.transform.position;
                mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
            }
            // Splash: every entry in the enemy container within 0.3 units of the target takes the
            // full hit, including the target itself if it is in the container. The loop walks a
            // copy of the list, so changes to the container during the loop do not affect it.
            if (mMagicSplashDamage) {
                List<GameObject> _temp = new List<GameObject>(mMainController.mWantedController.mEnemyContainer);
                for (int i = 0; i < _temp.Count; i++) {
                    if (_temp[i] != null && mSelectEnemy != null) {
                        float _distance = Vector2.Distance(mSelectEnemy.transform.position, _temp[i].transform.position);
                        if (_distance <= 0.3f) {
                            csHeroBase _hero = _temp[i].GetComponent<csHeroBase>();
                            _hero.SubHp(_attack, _cri, this.gameObject, true, false, 0f, false, _plus);
                        }
                    }
                }
            }
            else if (_heroBase != null) {
                // _type true selects the mDamageDown path in this class's SubHp.
                _heroBase.SubHp(_attack, _cri, this.gameObject, true, false, 0f, false, _plus);
            }
            if (mSelectEnemy != null) {
                GameObject _effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
                _effect.transform.position = mSelectEnemy.transform.position;
            }
        }
    }
    /// <summary>
    /// Adds each active bonus to the base attack. Each bonus is ceil(mAttack times its ratio) taken
    /// from the unmodified mAttack, so bonuses add up rather than compound. For example, mAttack
    /// 1000 with mAllAttAdd 0.1 and mDamageUp 0.25 gives 1000 + 100 + 250 = 1350.
    /// </summary>
    private int AttackDamageSetting(int _att) {
        int _value = _att;
        // The Skill_51 bonus applies only while mMoneyState is set. When mAngelSkillOff is true,
        // mAngelSkillOffValue is added to this ratio and again to the mAllAttAdd ratio below.
        if (mSkill_51_AtkAdd > 0) {
            if (mMoneyState) {
                float _v = mSkill_51_AtkAdd;
                if (mAngelSkillOff) {
                    _v += mAngelSkillOffValue;
                }
                float _atk = mAttack * _v;
                _atk = Mathf.Ceil(_atk);
                _value += (int)_atk;
            }
        }
        // Runs even when mAllAttAdd is 0 if mAngelSkillOffValue is positive, but the angel value
        // only counts while mAngelSkillOff is set.
        if (mAllAttAdd > 0 || mAngelSkillOffValue > 0) {
            float _v = mAllAttAdd;
            if (mAngelSkillOff) {
                _v += mAngelSkillOffValue;
            }
            float _atk = mAttack * _v;
            _atk = Mathf.Ceil(_atk);
            _value += (int)_atk;
        }
        if (mFriendAttAdd > 0) {
            float _atk = mAttack * mFriendAttAdd;
            _atk = Mathf.Ceil(_atk);
            _value += (int)_atk;
        }

        if (mDamageUpSkill > 0) {
            float _atk = (mAttack) * mDamageUpSkill;
            _atk = Mathf.Ceil(_atk);
            _value += (int)_atk;
        }
        if (mMoneyState) {
            if (mAllGoldMaxAttAdd > 0) {
                float _atk = (mAttack) * mAllGoldMaxAttAdd;
                _atk = Mathf.Ceil(_atk);
                _value += (int)_atk;
            }
        }
        if (mDamageUp > 0) {
            float _atk = (mAttack) * mDamageUp;
            _atk = Mathf.Ceil(_atk);
            _value += (int)_atk;
        }
        // mHpMaxAtkAdd applies only at exactly full HP.
        if (mMaxHp == mCurrHp) {
            if (mHpMaxAtkAdd > 0) {
                float _atk = (mAttack) * mHpMaxAtkAdd;
                _atk = Mathf.Ceil(_atk);
                _value += (int)_atk;
            }
        }
        return _value;
    }
    /// <summary>
    /// Queues the next step after mAttackSpeed seconds: SettingAttack for a living target,
    /// otherwise AttackEndFindTarget. The IsInvoking checks keep at most one of each pending. While
    /// mIsAgainAttack is set, Skill_14 and Skill_15 replay the attack at once until
    /// mCurrentAgainAttack reaches mMaxAgainAttack.
    /// </summary>
    public override void AttackEnd() {
        if (!mIsAgainAttack) {
            if (mSelectEnemy != null) {
                if (!mSelectEnemy.GetComponent<csHeroBase>().mDie) {
                    if (!IsInvoking("SettingAttack"))
                        Invoke("SettingAttack", mAttackSpeed);
                }
                else {
                    if (!IsInvoking("AttackEndFindTarget"))
                        Invoke("AttackEndFindTarget", mAttackSpeed);
                }
            }
            else {
                if (!IsInvoking("AttackEndFindTarget"))
                    Invoke("AttackEndFindTarget", mAttackSpeed);
            }
        }
        else {
            if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15") {
                if (mCurrentAgainAttack < mMaxAgainAttack) {
                    csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                    // Setting mIsSkill sends the replayed swing through AttackTiming's skill
                    // branch again.
                    mIsSkill = true;
                    mAnimation.PlayAttack();
                }
                else {
                    // Chain finished: the animator goes back to 1x (2x while mSpeedUpState is
                    // set), and the counter resets so the next chain plays its start effect.
                    mIsAgainAttack = false;
                    if (!mSpeedUpState) {
                        mAnimation.mAnimator.speed = 1.0f;
                    }
                    else {
                        mAnimation.mAnimator.speed = 2.0f;
                    }
                    mCurrentAgainAttack = 0;
                    if (mSelectEnemy != null) {
                        if (!mSelectEnemy.GetComponent<csHeroBase>().mDie) {
                            if (!IsInvoking("SettingAttack"))
                                Invoke("SettingAttack", mAttackSpeed);
                        }
                        else {
                            if (!IsInvoking("AttackEndFindTarget"))
                                Invoke("AttackEndFindTarget", mAttackSpeed);
                        }
                    }
                    else {
                        if (!IsInvoking("AttackEndFindTarget"))
                            Invoke("AttackEndFindTarget", mAttackSpeed);
                    }
                }
            }
        }
    }
    /// <summary>
    /// mIsAttack is cleared first so SettingAttack and OnTriggerEnter2D treat the unit as free.
    /// </summary>
    private void AttackEndFindTarget() {
        mIsAttack = false;
        FindTarget();
    }
    /// <summary>
    /// Runs the next swing after AttackEnd's delay. It re-faces and attacks the same target while
    /// that target is alive and mIsAttack is still set; otherwise it searches again. A stun clears
    /// mIsAttack, so a pending call after a stun falls through to FindTarget.
    /// </summary>
    public override void SettingAttack() {

        if (mIsAttack) {
            if (mSelectEnemy != null) {
                if (!mSelectEnemy.GetComponent<csHeroBase>().mDie) {
                    if (this.transform.position.x < mSelectEnemy.transform.position.x) {
                        HeroAttack(true);
                    }
                    else {
                        HeroAttack(false);
                    }
                }
                else {
                    mIsAttack = false;
                    FindTarget();
                }
            }
            else {
                mIsAttack = false;
                FindTarget();
            }
        }
        else {
            FindTarget();
        }
    }
    public override void MoveToTartget() {
        base.MoveToTartget();
    }
    public override void MoveToRandom() {
        base.MoveToRandom();
    }
    /// <summary>
    /// Chooses a living hero to attack, or starts random wandering when none qualifies. It does
    /// nothing during whirlwind, before play, after death or while already walking to a target.
    /// </summary>
    public override void FindTarget() {
        if (!mWhirlwindState) {
            if (mIsPlay && !mDie) {
                if (!mMoveState) {
                    // The pending SettingAttack is cancelled so a new choice is not followed by a
                    // second attack on the old target.
                    if (IsInvoking("SettingAttack"))
                        CancelInvoke("SettingAttack");
                    List<GameObject> _wantedTemp = mMainController.mWantedController.mHeroObj;
                    List<int> _selectId = new List<int>();
                    List<float> _selectDistance = new List<float>();
                    if (_wantedTemp.Count > 0) {
                        for (int i = 0; i < _wantedTemp.Count; i++) {
                            if (_wantedTemp[i] != null) {
                                csHeroBase _heroBase = _wantedTemp[i].GetComponent<csHeroBase>();
                                if (!_heroBase.mDie) {
                                    if (_wantedTemp[i].tag == "hero") {
                                        float _distance = Vector2.Distance(this.transform.position, _wantedTemp[i].transform.position);
                                        // A candidate must be tagged hero, be alive, be within
                                        // three times mRange, and lie strictly inside x -1.7 to
                                        // 1.7. With mRange 0.5, a hero 1.4 away qualifies but is
                                        // walked to, not attacked.
                                        if (_distance <= mRange * 3f) {
                                            if (_wantedTemp[i].transform.position.x > -1.7f) {
                                                if (_wantedTemp[i].transform.position.x < 1.7f) {
                                                    _selectId.Add(i);
                                                    _selectDistance.Add(_distance);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (_selectId.Count > 0) {
                        int _selectEnemyId = 0;
                        // FindEnemy returns an index into the two parallel candidate lists, which
                        // is then mapped back to an index in the hero list.
                        int _tmpId = FindEnemy(_selectDistance, _selectId);
                        _selectEnemyId = _selectId[_tmpId];

                        mSelectEnemy = _wantedTemp[_selectEnemyId];
                        mMoveState = false;
                        mRandomMoveState = false;

                        float _distance = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);

                        // This check uses full two-dimensional distance, unlike HeroAttack's
                        // horizontal check. Within mRange the unit attacks now; otherwise it walks
                        // to the target's position.
                        if (_distance <= mRange) {
                            if (mSelectEnemy.transform.position.x > this.transform.position.x) {
                                HeroAttack(true);
                            }
                            else {
                                HeroAttack(false);
                            }
                        }
                        else {
                            mIsSelectEnemyMove = true;
                            mMoveTargetPos = mSelectEnemy.transform.position;
                            mMoveState = true;
                            mIsAttack = false;
                        }
                    }
                    else {
                        // Nothing qualifies: switch to wandering, leaving an active wander as it
                        // is.
                        if (!mRandomMoveState) {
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
    /// Applies one incoming hit in this order: status effects, type reduction, a flat 30 percent
    /// cut, Skill_29, mAbsoluteObj reflection and reduction, damage-up, then shield or HP loss and
    /// death. Example physical hit: 1000 damage with mDamageDown 0.2 and _down 0 leaves 800, and
    /// the 30 percent cut leaves 560. With mAbsoluteObj, 392 goes back to the attacker and this
    /// unit loses 168.
    /// </summary>
    public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false) {
        if (!mDie) {
            // A hit flagged _damageUp starts the damage-up state for Skill_79's configured
            // SkillTime. While mDamageUpState is on, hits are increased further down.
            if (_damageUp) {
                float _t = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));
                DamageUpStateOn(_t);
            }
            // Hit flash: swap to mHitMaterial once and schedule MaterialChange after 0.1 seconds.
            // The flag stops overlapping hits from scheduling it again.
            if (!mMaterialChange) {
                mMaterialChange = true;
                mRenderer.material = mHitMaterial;
                Invoke("MaterialChange", 0.1f);
            }
            // Stun is only considered when not already stunned, without mAbsoluteObj, and outside
            // the immunity window. A hit with _stun false still goes through StunSetting, which
            // then only clears the flags.
            if (!mIsStun && mAbsoluteObj == null && !mStunDelay) {
                StunSetting(_stun);
            }
            if (_silence) {
                EnemySilence();
            }

            float _currDamage = _damage;
            // mDamageDown (for _type true) or mMagicDamageDown is the share of damage removed.
            // _down lowers that share, with a floor of 0, and a share of 0 removes nothing.
            if (_type) {
                if (mDamageDown != 0) {
                    float _dDown = mDamageDown;
                    if (_down > 0) {
                        _dDown -= _down;
                    }
                    if (_dDown < 0) {
                        _dDown = 0;
                    }
                    _currDamage = _currDamage * _dDown;
                    _currDamage = Mathf.Ceil(_currDamage);
                }
                else {
                    _currDamage = 0;
                }
            }
            else {
                if (mMagicDamageDown != 0) {
                    float _dDown = mMagicDamageDown;
                    if (_down > 0) {
                        _dDown -= _down;
                    }
                    if (_dDown < 0) {
                        _dDown = 0;
                    }
                    _currDamage = _currDamage * _dDown;
                    _currDamage = Mathf.Ceil(_currDamage);
                }
                else {
                    _currDamage = 0;
                }
            }

            // After the type reduction, every hit loses another truncated 30 percent: 800 becomes
            // 800 - 240 = 560.
            _damage -= (int)_currDamage;
            _currDamage = _damage;
            _currDamage = _currDamage * 0.3f;
            _damage -= (int)_currDamage;
            // The bonus _plus is cut to a truncated quarter: 10 becomes 2.
            if (_plus > 0) {
                float _f = (float)_plus * 0.25f;
                _plus = (int)_f;
            }
            //몬스터 스킬
            if (mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29") {
                // SkillPer is read as a percent and rounded up to a tenth, so 25 becomes 0.25 and
                // then about 0.3. The hit loses that share rounded up, but never drops below 1.
                float _value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_29", "SkillPer"));
                _value *= 0.01f;
                _value = Mathf.Ceil(_value / 0.1f) * 0.1f;
                float _damDown = (_damage * _value);
                _damDown = Mathf.Ceil(_damDown);
                _damage -= (int)_damDown;
                if (_damage <= 0) {
                    _damage = 1;
                }
            }

            // With mAbsoluteObj, a hit that is not itself a reflection sends 70 percent back to
            // the attacker (a rounded-up 30 percent is removed, minimum 1). The return hit is
            // physical and flagged _reflect, so this class's SubHp does not reflect it again. This
            // unit then loses only what remains after a rounded-up 70 percent is removed, minimum
            // 1.
            if (mAbsoluteObj != null) {
                if (!_reflect) {
                    if (_obj != null) {
                        int _dam = _damage;
                        float _value = 0.3f;
                        float _value2 = _dam * _value;
                        _value2 = Mathf.Ceil(_value2);
                        _dam -= (int)_value2;
                        if (_dam <= 0) {
                            _dam = 1;
                        }
                        csHeroBase _hb = _obj.GetComponent<csHeroBase>();
                        _hb.SubHp(_dam, false, this.gameObject, true, false, 0, false, 0, 0, false, true);
                    }
                }
                float _v = 0.7f;
                float _decHp = _damage * _v;
                _decHp = Mathf.Ceil(_decHp);
                _damage -= (int)_decHp;
                if (_damage <= 0) {
                    _damage = 1;
                }
            }

            // Damage-up adds Skill_79's SkillPer share, rounded up to a tenth the same way as
            // Skill_29.
            if (mDamageUpState) {
                float _value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));
                _value *= 0.01f;
                _value = Mathf.Ceil(_value / 0.1f) * 0.1f;
                float _damDown = (_damage * _value);
                _damDown = Mathf.Ceil(_damDown);
                _damage += (int)_damDown;
            }

            if (_damage < 0) {
                _damage = 0;
            }

            // With a shield object, the hit goes to ShieldHeal, and neither HP nor the damage
            // label changes here.
            if (mShieldObj != null) {
                ShieldHeal(_damage);
            }
            else {
                // Damage numbers appear only when the stored DamageLabelState is "Y". The label
                // goes under the damage panel and follows mDamagePosition once.
                string _damageLable = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (_damageLable == "Y") {
                    GameObject _dLabel = null;
                    if (_cri) {
                        _dLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable");
                    }
                    else {
                        _dLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel");
                    }

                    _dLabel.transform.parent = mMainController.mDamagePanel;
                    _dLabel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                    _dLabel.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    _dLabel.GetComponent<UIFollowTarget>().gameCamera = mMainCam;

                    _dLabel.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    _dLabel.GetComponent<UIFollowTarget>().mOnecFollow = true;

                    // The bonus shows after the main number in NGUI red color markup, for example
                    // "560 +2".
                    if (_plus > 0) {
                        _dLabel.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
                    }
                    else {
                        _dLabel.GetComponentInChildren<UILabel>().text = _damage.ToString();
                    }
                }

                // HP loses the damage plus the bonus; while mImmortalityObj exists, HP stays at 1
                // or more.
                mCurrHp -= (_damage + _plus);
                if (mImmortalityObj != null && mCurrHp <= 0) {
                    mCurrHp = 1;
                }
            }
            mHpSlider.value = (float)mCurrHp / (float)mMaxHp;
            float t = mHpSlider.value;
            mWantedHpLabel.text = ((int)(t * 100)).ToString() + "%";
            // At zero or below, HP is clamped to 0, and a known attacker receives mMoney before
            // HeroDie runs.
            if (mCurrHp <= 0) {
                mCurrHp = 0;
                if (_obj != null) {
                    _obj.GetComponent<csHeroBase>().AddMoney(mMoney);
                }
                HeroDie();
            }
        }
    }
    /// <summary>
    /// Ends a stun three seconds after StunSetting. It clears mIsStun, schedules DealyStun to lift
    /// the immunity three seconds later, removes the stun effect, and resumes targeting if
    /// mStunFindTarget is set.
    /// </summary>
    public override void RefreshStun() {
        mIsStun = false;
        if (!IsInvoking("DealyStun")) {
            Invoke("DealyStun", 3.0f);
        }
        Destroy(mStunObj);
        if (mStunFindTarget) {
            FindTarget();
        }
    }
    public void DealyStun() {
        mStunDelay = false;
    }
    /// <summary>
    /// With _stun true, stops attacking and all movement, shows a single stun effect, and restarts
    /// the three-second timer, so repeat stuns reset rather than stack. With _stun false, both
    /// flags are cleared and nothing else happens.
    /// </summary>
    public virtual void StunSetting(bool _stun) {
        mIsStun = _stun;
        mStunDelay = _stun;
        if (mIsStun) {
            mIsAttack = false;
            mMoveState = false;
            mRandomMoveState = false;
            if (mStunObj == null) {
                mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn");
                Vector3 _pos = this.transform.position;
                Sprite _sp = mAnimation.mMoveSprite[0];
                float _h = _sp.rect.height;
                // The effect height comes from the first move sprite: pixel height times 0.01,
                // divided by 3, minus 0.25. A 150-pixel sprite puts it at y 0.25.
                _h = _h * 0.01f / 3f;
                _h -= 0.25f;
                _pos.y = _h;
                mStunObj.transform.position = _pos;
            }
            mStunFindTarget = true;
            if (IsInvoking("RefreshStun"))
                CancelInvoke("RefreshStun");
            Invoke("RefreshStun", 3.0f);
        }
    }
    /// <summary>
    /// Runs only once because of the mDie guard. It plays the Die trigger, schedules HeroDestroy
    /// after 0.5 seconds, and reports the death to the controller right away.
    /// </summary>
    public override void HeroDie() {
        if (!mDie) {
            mDie = true;
            mAnimation.mAnimator.SetTrigger("Die");
            Invoke("HeroDestroy", 0.5f);
            mMainController.mWantedController.WantedEnemyDie();
        }
    }
    /// <summary>
    /// Adds the mAllHealAdd share, rounded up, before showing and applying the heal: 100 with 0.2
    /// becomes 120. HP is capped at mMaxHp, but the label shows the full amount.
    /// </summary>
    public override void SkillHeal(int _heal) {
        if (!mDie) {
            if (mAllHealAdd > 0) {
                float _r = (float)mAllHealAdd;
                _r = (float)_heal * _r;
                _r = Mathf.Ceil(_r);
                _heal += (int)_r;
            }
            int _value = _heal;
            string _damageLable = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (_damageLable == "Y") {
                GameObject _dLabel = null;
                _dLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel");
                _dLabel.transform.parent = mMainController.mDamagePanel;
                _dLabel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                _dLabel.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                _dLabel.GetComponent<UIFollowTarget>().gameCamera = mMainCam;

                _dLabel.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                _dLabel.GetComponent<UIFollowTarget>().mOnecFollow = true;
                _dLabel.GetComponentInChildren<UILabel>().text = "+ " + _value.ToString();
            }

            mCurrHp += _value;
            if (mCurrHp > mMaxHp) {
                mCurrHp = mMaxHp;
            }

            mHpSlider.value = (float)mCurrHp / (float)mMaxHp;
            float t = mHpSlider.value;
            mWantedHpLabel.text = ((int)(t * 100)).ToString() + "%";
        }

    }
    /// <summary>
    /// Creates one silence marker under the center anchor that follows mSilencePos; while it
    /// exists, HeroAttack starts no skills. A second silence while it is active does not extend it,
    /// and HeroSilenceEnd removes it after five seconds.
    /// </summary>
    public void EnemySilence() {
        if (mSilenceObj == null) {
            GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase");
            _obj.transform.parent = mMainController.mAnchor_Center;
            _obj.transform.localScale = new Vector3(1, 1, 1);
            mSilenceObj = _obj;
            _obj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
            _obj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
            _obj.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
            Invoke("HeroSilenceEnd", 5.0f);
        }
    }
    public void HeroSilenceEnd() {
        if (mSilenceObj != null) {
            // Once destroyed, the reference compares equal to null, so HeroAttack and EnemySilence
            // treat the silence as over.
            Destroy(mSilenceObj);
        }
    }
}
