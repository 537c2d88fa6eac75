/*
 * Runs one hero unit in battle. It finds the nearest live enemy, walks toward it or wanders when
 * none is near, and hands each strike to the virtual HeroAttack, with a direction of true meaning
 * the target lies toward +x. Incoming hits pass through SubHp, which stacks percentage cuts,
 * reflection and shield conversion, then updates the HP bars, the hero button and the stored
 * "CurrentHp_" string, and calls HeroDie at zero. Many public fields are team bonuses that other
 * heroes write, and HeroOutSetting takes back this hero's share when it dies or is dragged into
 * the bottom slot. Timed effects run through MonoBehaviour Invoke on method-name strings, so
 * renaming a method silently breaks its timer. StartUpdate must run first, because FindTarget does
 * nothing while mIsPlay is false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csHeroBase : csCharacterBase
{
    /// <summary>
    /// Sprite name put on the drag icon when the hero is dragged below the y = 0 line in
    /// HeroThouch.
    /// </summary>
    public string mIconName = string.Empty;

    /// <summary>
    /// Appended to the stored "CurrentHp_" key whenever HP is saved, used to look up DieTime in
    /// HeroDie, and compared with Hero_69, Hero_71, Hero_63 and Hero_67 in HeroOutSetting.
    /// </summary>
    public string mHeroKey = string.Empty;

    // UI 카메라
    public Camera mUiCam;

    // 메인 카메라
    public Camera mMainCam;

    // 드레그용 화살표 컨트롤러
    public csDragArrowController mDragArrowController;

    // 메인 게임 컨트롤러
    public csMainGameController mMainController;

    // 메인 버튼
    public csHeroButtonDragDrop mHeroButton;

    // 랜더러
    public SpriteRenderer mRenderer;

    // 머터리얼
    private Material mDefaultMaterial;

    // 피격 머터리얼
    public Material mHitMaterial;

    // 머터리얼 변경 상태
    public bool mMaterialChange;

    // 얼이붙는 머터리얼
    public Material mFrozenMaterial;

    // 침묵 오브젝트 이동 좌표
    public GameObject mSilencePos;

    // 방패
    public bool mTinaShield = true;

    // 절대 방어
    public bool mAbsolute = true;

    // 피격시 불사조 충전 상태
    public bool mImmortalityState = true;

    // 이미지 오브젝트
    public GameObject mHeroImageObj;

    // 원명베기 오브젝트
    public GameObject mWhirlwindObj;

    // 회오리 베기 상태
    public bool mWhirlwindState = false;

    // 영웅타입
    public string mHeroType = string.Empty;

    // 영웅 공격상태 어빌리티에 따라 변경 
    public bool mIsAttackState = true;

    // 영웅 클레스
    public string mClass = string.Empty;

    // 애니메이션
    public csHeroAnimation mAnimation;

    // 영웅 인덱스
    public int mIndex = 0;

    // 공격속도
    public float mAttackSpeed = 1.0f;

    // 장비 공격속도
    public float mItemAttackSpeed = 1.0f;

    // 스킬 이미지 선택기준
    public string mImageIndex = string.Empty;

    // 침묵 확률
    public float mSilence = 50.0f;

    // 침묵 갱신 시간
    public float mSilenceRefreshTiem = 8.0f;

    // 드레그용 오브젝트
    public GameObject mCharDragObj;

    // 스킬키
    public string mSkillKey = string.Empty;

    // 장착된 스킬키 1번
    public string mSkillKey_1 = string.Empty;

    // 장착된 스킬키 2번
    public string mSkillKey_2 = string.Empty;

    // 장착된 스킬키 3번
    public string mSkillKey_3 = string.Empty;

    // 어택타입
    public string mAttackType = string.Empty;

    // 체력,마나바 제어
    public csHeroProgressBarController mProgressController;

    // 데미지 산출 오브젝트
    public GameObject mDamagePosition;

    // 방패 오브젝트
    public GameObject mShieldObj;

    // 방패 위치
    public Transform mShieldPosition;

    // 절대방어 오브젝트
    public GameObject mAbsoluteObj;

    // 이동좌표
    public Vector3 mMoveTargetPos = Vector3.zero;

    // 랜덤 이동좌표
    public Vector3 mMoveRandomPos = Vector3.zero;

    // 회오리 이동 좌표
    public Vector3 mWhirldwindPos = Vector3.zero;

    // 공격력
    public int mAttack = 0;

    // 최대 체력
    public int mMaxHp = 0;

    // 아이템 적용전 최대 체력
    public int mItemMaxHp = 0;

    // 현재 체력
    public int mCurrHp = 0;

    // 불사조 오브젝트
    public GameObject mImmortalityObj;

    // 불사조 상태
    public bool mImmortalityOn = false;

    // 골드 획득량
    public int mMoney = 0;

    // 골드 최대 획득량
    public int mMaxMoney = 0;

    // 아이템 적용 전 골드 최대 획득량
    public int mItemMaxMoney = 0;

    // 골든 상태
    public bool mMoneyState = false;

    // 방패 파괴시 체력 회복상태
    public bool mRefreshHp = true;

    // 앤젤 쉴드 오브젝트
    public GameObject mAngelShieldObj;

    // 이동속도
    public float mMoveSpeed = 0.0f;

    // 아이템 적용 전 이동속도
    public float mItemMoveSpeed = 0.0f;

    // 필살확률
    public float mCri = 0.0f;

    // 사거리
    public float mRange = 0.0f;

    /// <summary>
    /// True when the hero faces +x; every turn sets it together with mCurrentDir and the
    /// transform's y rotation, 0 for right and 180 for left.
    /// </summary>
    public bool mDirection = false;

    /// <summary>
    /// Facing read by KnockBackMove to push the hero the opposite way, and by the in-range attack
    /// in MoveToTarget.
    /// </summary>
    public bool mCurrentDir = false;

    public bool mSilenceState = false;

    // 스킬 퍼센트
    public float mSkillPer = 0.0f;

    // 선택된 몬스터
    public GameObject mSelectEnemy;

    // 이동상태
    public bool mMoveState = false;

    // 랜덤이동 상태
    public bool mRandomMoveState = false;

    // 플레이 가능상태
    public bool mIsPlay = false;

    // 공격상태
    public bool mIsAttack = false;

    // 버튼행동 스킬오브젝트
    public GameObject mMoneyButtonObj;

    /// <summary>
    /// Skill button tied to this hero. A successful cast in Listener, HeroSilence and
    /// SkillAutobuttonActive each destroy it, so once destroyed no cast is waiting.
    /// </summary>
    public GameObject mSkillButtonObj;

    // 침묵 오브젝트
    public GameObject mSilenceObj;

    // 앤젤쉴드 수치
    public float mAngelValue = 0.0f;

    public bool mIsDragonSkillState;

    // 스턴 오브젝트
    public GameObject mStunObj;

    // 터치 선택 상태
    public bool mClickMe;

    // 영웅  죽음 상태
    public bool mDie = false;

    // 스킬 발동 상태
    public bool mIsSkill = false;

    // 다단히트 상태
    public bool mIsAgainAttack = false;

    // 다단히트 최대 히트수
    public int mMaxAgainAttack = 0;

    // 다단히트 현재 히트수
    public int mCurrentAgainAttack = 0;

    // 화살표 상태
    public bool mArrowState = false;

    // 몬스터에게 이동 상태 
    public bool mIsSelectEnemyMove = false;

    // 힐링 필드 오브젝트
    public GameObject mHealingFieldObj;

    // 소환수 파장 스킬 이펙트용 오비젝트
    public GameObject mShawerSkillObj;

    // 현상 수배 상태
    public bool mWantedState = false;

    // 현상 수배 체력 라벨
    public UILabel mWantedHpLabel;

    // p v p 영웅 상태
    public bool mPvpState = false;

    // p v p 적 상태
    public bool mPvPEnemy = false;

    /// <summary>
    /// True while an iTween knockback runs; SubHp starts no second knockback until KnockBackMoveEnd
    /// clears it.
    /// </summary>
    public bool mIsKnockBack = false;

    /// <summary>
    /// Must be true for SubHp to start any knockback at all.
    /// </summary>
    public bool mIsKnockBackState = true;

    /// <summary>
    /// Horizontal distance in world units that one knockback pushes the hero, e.g. from x 0.3 to
    /// 0.1 when facing right.
    /// </summary>
    public float mKnockBackValue = 0.2f;

    /// <summary>
    /// Knockback destination. Vector3.zero marks that none is pending, so KnockBackMove computes a
    /// new one only then, and KnockBackMoveEnd puts the zero back.
    /// </summary>
    private Vector3 mKnockBackMove = Vector3.zero;

    /// <summary>
    /// While true, RefreshHeroHpAdd queues itself again every second. HeroOutSetting turns it off
    /// on the other heroes when the last holder of Skill_68 leaves, which ends their loop at the
    /// next tick.
    /// </summary>
    public bool mSkill_68_State = false;

    /// <summary>
    /// Fraction of mMaxHp healed per tick of RefreshHeroHpAdd, e.g. 0.02 on 1000 max HP heals 20.
    /// </summary>
    public float mSkill_68_Value = 0.0f;

    /// <summary>
    /// Fraction of the base attack that AttackDamageSetting adds. Leaving heroes subtract their
    /// Skill_25 and Skill_45 shares from it in HeroOutSetting, so it is a running sum kept by
    /// several heroes.
    /// </summary>
    public float mFriendAttAdd = 0.0f;

    /// <summary>
    /// From here to mAngelSkillOffValue the fields are team bonuses that ResetAddValue zeroes. Each
    /// is used as a fraction of a base value and rounded up, e.g. mAllAttAdd 0.1 on 150 attack adds
    /// 15.
    /// </summary>
    public float mAllAttAdd = 0.0f;

    public float mAllCriValueAdd = 0.0f;

    public float mAllCriAdd = 0.0f;

    public float mAllHpAdd = 0.0f;

    public float mAllHealAdd = 0.0f;

    public float mAllSkillPerAdd = 0.0f;

    public float mAllBossAttAdd = 0.0f;

    public float mAllSpeedAdd = 0.0f;

    public float mAllAttSpeedAdd = 0.0f;

    /// <summary>
    /// Extra attack fraction that AttackDamageSetting applies only while mMoneyState is true, that
    /// is while the gold meter is full.
    /// </summary>
    public float mAllGoldMaxAttAdd = 0.0f;

    /// <summary>
    /// Fraction cut from every incoming hit in SubHp, applied first before any other reduction.
    /// </summary>
    public float mAllHitDamageSub = 0.0f;

    /// <summary>
    /// Fraction of mMaxMoney added to the amount collected when the gold button fires
    /// Listener("Money").
    /// </summary>
    public float mGetGoldAdd = 0.0f;

    public float mStunPerAdd = 0.0f;

    public bool mBluntStiff = false;

    public bool mSwordSplashDamage = false;

    public bool mMagicSplashDamage = false;

    /// <summary>
    /// When false, a full gold meter slows MoveToTarget to a fixed crawl; when true the hero keeps
    /// its normal speed while full.
    /// </summary>
    public bool mGoldMaxMoveSpeed = false;

    public float mHealerHealAdd = 0.0f;

    /// <summary>
    /// Fraction that HeroMoneyAdd adds to mItemMaxMoney to get mMaxMoney.
    /// </summary>
    public float mRichMoneyAdd = 0.0f;

    public float mLightSwordAuraAdd = 0.0f;

    public float mAgainSwordAuraAdd = 0.0f;

    public float mDarkThunderAdd = 0.0f;

    public float mHellBoomAdd = 0.0f;

    public float mMeteorAdd = 0.0f;

    public float mDarkSwordAuraAdd = 0.0f;

    public float mArrowPassAdd = 0.0f;

    /// <summary>
    /// When true, AttackDamageSetting adds mAngelSkillOffValue to both the Skill_51 fraction and
    /// the team attack fraction.
    /// </summary>
    public bool mAngelSkillOff = false;

    public float mAngelSkillOffValue = 0.0f;

    public float mDragonAttAdd = 0.0f;

    public float mDragonAttDown = 0.0f;

    public float mDragonHpDown = 0.0f;

    public float mDragonBoxPerAdd = 0.0f;

    /// <summary>
    /// Fraction of incoming damage that SubHp removes right after mAllHitDamageSub, taken from the
    /// already reduced amount.
    /// </summary>
    public float mDamageDown = 0.0f;

    /// <summary>
    /// Fraction of the base attack that AttackDamageSetting adds.
    /// </summary>
    public float mDamageUp = 0.0f;

    /// <summary>
    /// Team damage reduction tied to Skill_34 holders. HeroOutSetting sets it outright to the full
    /// value or to zero rather than subtracting, so several holders never stack.
    /// </summary>
    public float mAllDamageDown = 0.0f;

    /// <summary>
    /// Fraction the whirlwind branch of Listener adds on top of the finished skill damage, e.g. 0.1
    /// on 1500 adds 150.
    /// </summary>
    public float mAllSkillDamageUp = 0.0f;

    /// <summary>
    /// Attack fraction added in AttackDamageSetting. HeroOutSetting zeroes it on Skill_36, Skill_38
    /// and Skill_39 holders when Hero_71, Hero_63 or Hero_67 leaves.
    /// </summary>
    public float mDamageUpSkill = 0.0f;

    /// <summary>
    /// Lowered by the Skill_41 share on every hero in the team list when a Skill_41 holder leaves.
    /// </summary>
    public float mEnemyResistDown = 0.0f;

    /// <summary>
    /// Crit chance in percentage points added for the whirlwind roll in Listener, before the cap of
    /// 90.
    /// </summary>
    public float mAllCriAddSkill = 0.0f;

    /// <summary>
    /// Multiplier for NaturalHeal's extra amount: 0 gives no extra, and 0.5 adds half the base heal
    /// on top.
    /// </summary>
    public float mRefreshHpAdd = 0.0f;

    /// <summary>
    /// Multiplier that AddDamage applies to its bonus when above zero. While it is above zero,
    /// Listener refuses a Skill_42 cast.
    /// </summary>
    public float mAttackPlusAdd = 0.0f;

    public float mBossDamageAdd = 0.0f;

    /// <summary>
    /// Doubles MoveToTarget's speed while true; SpeedUpEnd clears it.
    /// </summary>
    public bool mSkillSpeedUp = false;

    /// <summary>
    /// Gate for Skill_46 in Listener. SpeedUpReset sets it true again 3 seconds after the speed-up
    /// ends.
    /// </summary>
    public bool mSkillSpeedUpState = true;

    /// <summary>
    /// Lowered by the raw Skill_54 SkillPer value, without percent scaling, when a Skill_54 holder
    /// leaves.
    /// </summary>
    public float mSkillPerAdd = 0.0f;

    /// <summary>
    /// Attack fraction that AttackDamageSetting adds only while mCurrHp equals mMaxHp exactly.
    /// </summary>
    public float mHpMaxAtkAdd = 0.0f;

    /// <summary>
    /// Fraction of mItemMaxHp that HeroHpItemAdd and HeroMaxHpAdd add to max HP.
    /// </summary>
    public float mSkillHpAdd = 0.0f;

    /// <summary>
    /// Attack fraction added in AttackDamageSetting only while mMoneyState is true.
    /// </summary>
    public float mSkill_51_AtkAdd = 0.0f;

    /// <summary>
    /// Added to the 0.5 crit multiplier in the whirlwind roll. HeroOutSetting subtracts the raw
    /// Skill_50 SkillPer from it.
    /// </summary>
    public float mSkill_50_CriAtkAdd = 0.0f;

    /// <summary>
    /// Marks that this hero currently carries the Skill_45 share inside mFriendAttAdd, so
    /// HeroOutSetting removes that share exactly once and clears the flag.
    /// </summary>
    public bool mSkill45State = false;

    /// <summary>
    /// Fraction added on top of heals in SkillHeal, NaturalHeal and SkillBloodSucking, always
    /// computed from the amount before other boosts.
    /// </summary>
    public float mSkill80HealAdd = 0.0f;

    public bool mSkill82DoubleSkill = false;

    /// <summary>
    /// When true, every per-skill precondition in Listener("ActionSkill") counts as met.
    /// </summary>
    public bool mSkill82State = false;

    public bool mSkill83SkillCri = false;

    /// <summary>
    /// Enables the cycle between HeroAttUpSKill and HeroAttackupSkillOff.
    /// </summary>
    public bool mSkill84AttackUp = false;

    /// <summary>
    /// Flat attack bonus that AttackDamageSetting adds before any percentage. The sum then becomes
    /// the base those percentages multiply, so 20 here on 100 attack makes every fraction work on
    /// 120.
    /// </summary>
    public int mSkill84AttackUpValue = 0;

    public float mEnemyDamageDown = 0.0f;

    public float mMagicDamageDown = 0.0f;

    public float mEmblemDamageDown = 0.0f;

    /// <summary>
    /// HP ratio from 0 to 1 shown on the hero button, e.g. 750 of 1000 gives 0.75.
    /// </summary>
    public float mCurrentHpValue = 1.0f;

    /// <summary>
    /// Set by RefreshSpeedUp. It doubles MoveToTarget speed and picks the lower crawl speed when
    /// gold is full.
    /// </summary>
    public bool mSpeedUpState = false;

    public float mSkil84Time = 3.0f;

    /// <summary>
    /// While true, SubHp adds the Skill_79 fraction to damage taken; DamageUpStateOn and
    /// DamageupStateOff manage it.
    /// </summary>
    public bool mDamageUpState = false;

    public List<string> mHeroEtcInfo = new List<string>();

    public UISlider mTopHpBar;

    public int mTopIndex = 0;

    public UISlider mBottomHpBar;

    #region StartFunction

    /// <summary>
    /// Only the first call while mIsPlay is false switches play on and runs FindTarget, so repeated
    /// calls are harmless. ResetInfo and StunSetting clear mIsPlay, after which a later call
    /// restarts targeting.
    /// </summary>
    public virtual void StartUpdate()
    {
        if (mIsPlay == false)
        {
            mIsPlay = true;
            FindTarget();
        }
    }

    #endregion

    #region OnRefreshHpSkill

    public virtual void RefreshHeroHpAdd()
    {
        // The IsInvoking guard keeps an outside call from starting a second one-second chain while
        // a tick is already queued. The state flag lets HeroOutSetting stop the loop.
        if (IsInvoking("RefreshHeroHpAdd") == false && mSkill_68_State == true)
        {
            // Truncating cast: 1000 max HP at 0.025 gives 25, and 999 at 0.02 gives 19 rather than
            // 19.98.
            int hp = (int)(mMaxHp * mSkill_68_Value);

            // The floating "+ n" label appears only when the stored DamageLabelState is "Y"; the
            // heal itself always happens.
            string damageState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (damageState == "Y")
            {
                GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                startObj.transform.parent = mMainController.mDamagePanel;
                startObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                startObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                startObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                startObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                startObj.GetComponent<UIFollowTarget>().mOnecFollow = true;

                startObj.GetComponentInChildren<UILabel>().text = "+ " + hp.ToString();
            }

            // Heals past max are clamped, so the label can show more than was actually restored.
            mCurrHp += hp;
            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                // The stored "CurrentHp_" string and the button labels update only when
                // mProgressController exists.
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);

                if (mHeroButton != null)
                {
                    mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
                    mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
                    // Float division keeps the ratio fractional, e.g. 750 / 1000 gives 0.75
                    // instead of integer 0.
                    mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                    mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                    mHeroButton.mCurrentHpValue = mCurrentHpValue;
                }
            }

            if (mSkill_68_State == true)
            {
                // Queues the next tick one second later (scaled time), so the regen loop lasts
                // exactly as long as mSkill_68_State stays true.
                Invoke("RefreshHeroHpAdd", 1.0f);
            }
        }
    }

    #endregion
    #region OnRefreshSpeedUp

    /// <summary>
    /// Passing true sets the animator to speed 2 and divides both attack-speed values, by 1.5 when
    /// the enemy controller reports mIsDavilStage and by 2 otherwise. For example, 1.2 becomes 0.8
    /// or 0.6. Passing false sets the animator back to speed 1 and multiplies both values by the same
    /// divisor.
    /// MoveToTarget also reads mSpeedUpState to double walking speed.
    /// </summary>
    public void RefreshSpeedUp(bool _state = false)
    {
        // With no enemy-create controller, as in other battle modes, the divisor is always 2.
        float factor = 2.0f;
        if (mMainController.mEnemyCreateController != null && mMainController.mEnemyCreateController.mIsDavilStage == true)
        {
            factor = 1.5f;
        }

        if (_state == true)
        {
            mSpeedUpState = true;
            mAnimation.mAnimator.speed = 2.0f;
            mAttackSpeed = mAttackSpeed / factor;
            mItemAttackSpeed = mItemAttackSpeed / factor;
        }
        else
        {
            mSpeedUpState = false;
            mAnimation.mAnimator.speed = 1.0f;
            mAttackSpeed = mAttackSpeed * factor;
            mItemAttackSpeed = mItemAttackSpeed * factor;
        }
    }

    #endregion

    #region OnResetAddValue

    /// <summary>
    /// Zeroes only the team bonuses listed here. mFriendAttAdd, mDamageDown, mAllDamageDown and the
    /// skill-specific fields keep their values. Derived stats such as mMaxHp, mMoveSpeed and
    /// mAttackSpeed are not recomputed; HeroMaxHpAdd, HeroMoveSpeedAdd, HeroAttSpeedAdd and
    /// HeroMoneyAdd read these fields and must run again before a reset shows.
    /// </summary>
    public void ResetAddValue()
    {
        mAllAttAdd = 0.0f;
        mAllCriValueAdd = 0.0f;
        mAllCriAdd = 0.0f;
        mAllHpAdd = 0.0f;
        mAllHealAdd = 0.0f;
        mAllSkillPerAdd = 0.0f;
        mAllBossAttAdd = 0.0f;
        mAllSpeedAdd = 0.0f;
        mAllAttSpeedAdd = 0.0f;
        mAllGoldMaxAttAdd = 0.0f;
        mAllHitDamageSub = 0.0f;
        mGetGoldAdd = 0.0f;
        mStunPerAdd = 0.0f;
        mBluntStiff = false;
        mSwordSplashDamage = false;
        mMagicSplashDamage = false;
        mGoldMaxMoveSpeed = false;
        mHealerHealAdd = 0.0f;
        mRichMoneyAdd = 0.0f;
        mLightSwordAuraAdd = 0.0f;
        mAgainSwordAuraAdd = 0.0f;
        mDarkThunderAdd = 0.0f;
        mHellBoomAdd = 0.0f;
        mMeteorAdd = 0.0f;
        mDarkSwordAuraAdd = 0.0f;
        mArrowPassAdd = 0.0f;
        mAngelSkillOff = false;
        mAngelSkillOffValue = 0.0f;
    }

    #endregion

    #region OnUpdateProcessEvent_

    /// <summary>
    /// Drops the target and every move and attack flag and switches play off, so FindTarget stays
    /// inert until mIsPlay is set again by StartUpdate, RefreshStun or RefreshDragon_B_Skill.
    /// StunSetting relies on this.
    /// </summary>
    public void ResetInfo()
    {
        mSelectEnemy = null;
        mIsAgainAttack = false;
        mIsAttack = false;
        mMoveState = false;
        mRandomMoveState = false;
        mIsPlay = false;
        mAnimation.PlayIdel();
    }

    /// <summary>
    /// Builds the gold cap from the Item_01 base plus Value_Add times its level, then applies up to
    /// three percentage boosts in order. Each boost works on the running total and is rounded up.
    /// Example: value 1000, add 100, level 2 gives 1200; Item_11 at 10% adds 120 for 1320.
    /// int.Parse throws if any stored string is not an integer.
    /// </summary>
    private int GoldMaxValue()
    {
        string itemLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_01_Level");
        string itemValue = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value");
        string itemValueAdd = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value_Add");

        int cLevel = int.Parse(itemLevel);
        int nValue = int.Parse(itemValue);
        int nValueAdd = int.Parse(itemValueAdd);

        // Item_01 multiplies Value_Add by the full level, while the boosts below use level minus
        // one, so level 1 of a boost gives exactly its base Value.
        nValue = nValue + (nValueAdd * cLevel);

        // The level string is compared with "0" as text here, while the next two boosts parse it
        // and compare numbers.
        itemLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_11_Level");
        if (itemLevel != "0")
        {
            int Level = int.Parse(itemLevel);

            int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_11", "Value"));
            int addValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_11", "Value_Add"));

            addValue = addValue + ((Level - 1) * addValueAdd);

            float addPer = (float)addValue;
            addPer = addPer * 0.01f;
            // Rounds the fraction up to a whole hundredth, e.g. 15 becomes 0.15, before it
            // multiplies the current cap.
            addPer = Mathf.Ceil(addPer / 0.01f) * 0.01f;

            float per = (float)nValue * addPer;
            // Rounded up to whole gold, e.g. 1320 × 0.15 = 198, and 1321 × 0.15 = 198.15 becomes
            // 199.
            per = Mathf.Ceil(per);

            nValue = nValue + (int)per;
        }

        int level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_21_Level"));
        if (level != 0)
        {
            int Level = level;

            int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_21", "Value"));
            int addValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_21", "Value_Add"));

            addValue = addValue + ((Level - 1) * addValueAdd);

            float addPer = (float)addValue;
            addPer = addPer * 0.01f;
            addPer = Mathf.Ceil(addPer / 0.01f) * 0.01f;

            float per = (float)nValue * addPer;
            per = Mathf.Ceil(per);

            nValue = nValue + (int)per;
        }

        level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_01_Level"));
        if (level > 0)
        {
            int Level = level;

            int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_01", "Value"));
            int addValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_01", "Value_Add"));

            addValue = addValue + ((Level - 1) * addValueAdd);

            float addPer = (float)addValue;
            addPer = addPer * 0.01f;
            addPer = Mathf.Ceil(addPer / 0.01f) * 0.01f;

            float per = (float)nValue * addPer;
            per = Mathf.Ceil(per);

            nValue = nValue + (int)per;
        }

        return nValue;
    }

    /// <summary>
    /// Answers the two tags that buttons send to this hero. "Money" collects the full gold meter
    /// into the stored CurrentGold, clipped to the cap. "ActionSkill" checks the equipped skill's
    /// preconditions and range, then starts the attack animation with mIsSkill set, or for Skill_12
    /// and Skill_13 launches the whirlwind at once.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "Money")
        {
            int maxValue = GoldMaxValue();

            // Current gold is stored as a string; int.Parse throws if it is not an integer.
            int current = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));

            int value = mMaxMoney;

            // Bonus gold is computed from mMaxMoney and rounded up, e.g. 200 × 0.15 adds 30 for
            // 230.
            if (mGetGoldAdd > 0.0f)
            {
                float goldvalue = (float)mMaxMoney;
                goldvalue = goldvalue * mGetGoldAdd;
                goldvalue = Mathf.Ceil(goldvalue);

                value = value + (int)goldvalue;
            }

            // When the cap is already reached, only a message is shown. The button is still
            // destroyed and the meter reset below, so the collected gold is dropped.
            if (maxValue <= current)
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_313"), 3.0f);
            }
            else if (mMoneyButtonObj != null)
            {
                // Clips the payout to the room left, e.g. cap 5000, current 4900 and 230 to add
                // gives 100.
                int currValue = value + current;

                if (currValue > maxValue)
                {
                    value = maxValue - current;
                }

                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", value.ToString(), false);

                csBGMManager.PlayEffect("Sound_0_17_retro_coin");

                // The main controller is told the clipped amount, not the full meter, so totals
                // shown there match what was stored.
                mMainController.GetGoldInvoke(value);

                GameObject getCoinObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/FX_Coin_get", string.Empty);
                getCoinObj.transform.position = mMoneyButtonObj.transform.position;

                GameObject getMoneyLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/MoneyGetLabel", string.Empty);
                getMoneyLabel.transform.parent = mMainController.mAnchor_Center;
                getMoneyLabel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                getMoneyLabel.transform.position = mMoneyButtonObj.transform.position;
                getMoneyLabel.GetComponentInChildren<UILabel>().text = "+" + value.ToString();
            }

            Destroy(mMoneyButtonObj);

            // ResetMoney empties the meter and clears mMoneyState, which also switches off the
            // gold-only attack bonuses and the full-gold crawl.
            ResetMoney();
        }
        else if (_tag == "ActionSkill")
        {
            // When the stored Boss_Skill_7 flag is "Y", the whole request is ignored unless
            // mAbsoluteObj exists.
            string boss = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
            if (boss != "Y" || mAbsoluteObj != null)
            {
                // Skill_12 and Skill_13 skip range and precondition checks and go straight to the
                // whirlwind branch at the end.
                if (mSkillKey != "Skill_12" && mSkillKey != "Skill_13")
                {
                    if (mSelectEnemy != null)
                    {
                        float dis = Vector2.Distance((Vector2)transform.position, (Vector2)mSelectEnemy.transform.position);
                        // In range: the per-skill precondition below decides. Out of range or
                        // without a target, only the listed skill keys may cast at all.
                        if (dis <= mRange)
                        {
                            // Skill_4 and Skill_57 need no healing field already present, Skill_33
                            // needs mTinaShield, Skill_42 needs mAttackPlusAdd at or below zero,
                            // Skill_46 needs mSkillSpeedUpState, and Skill_55 needs mAbsolute.
                            // Every other key passes.
                            bool checkAction = false;
                            if (mSkillKey == "Skill_4")
                            {
                                if (mHealingFieldObj == null)
                                {
                                    checkAction = true;
                                }
                            }
                            else if (mSkillKey == "Skill_33")
                            {
                                if (mTinaShield == true)
                                {
                                    checkAction = true;
                                }
                            }
                            else if (mSkillKey == "Skill_42")
                            {
                                if (mAttackPlusAdd <= 0.0f)
                                {
                                    checkAction = true;
                                }
                            }
                            else if (mSkillKey == "Skill_46")
                            {
                                if (mSkillSpeedUpState == true)
                                {
                                    checkAction = true;
                                }
                            }
                            else if (mSkillKey == "Skill_55")
                            {
                                if (mAbsolute == true)
                                {
                                    checkAction = true;
                                }
                            }
                            else if (mSkillKey == "Skill_57")
                            {
                                if (mHealingFieldObj == null)
                                {
                                    checkAction = true;
                                }
                            }
                            else
                            {
                                checkAction = true;
                            }

                            // mSkill82State overrides every precondition above.
                            if (mSkill82State == true)
                            {
                                checkAction = true;
                            }

                            if (checkAction == true)
                            {
                                // Stops walking and wandering and resets the multi-hit counter so
                                // the skill's hits count from zero.
                                mMoveState = false;
                                mRandomMoveState = false;
                                mIsAttack = true;
                                mIsSkill = true;
                                mCurrentAgainAttack = 0;

                                // These three keys play their attack animation at four times
                                // speed.
                                if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15" || mSkillKey == "Skill_10")
                                {
                                    mAnimation.mAnimator.speed = 4.0f;
                                }

                                mAnimation.PlayAttack();

                                // The button is consumed only on a successful cast; a refused cast
                                // shows Text_1_156 and leaves the button for a later try.
                                Destroy(mSkillButtonObj);
                                csWeekQuestController.GetInstance().SetQuestCount("8", 1);
                            }
                            else
                            {
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_156"), 3.0f);
                            }
                        }
                        else
                        {
                            // Only these keys may fire when the target is out of range; any other
                            // key shows Text_1_118 and keeps its button.
                            if (mSkillKey == "Skill_1" ||
                                mSkillKey == "Skill_2" ||
                                mSkillKey == "Skill_3" ||
                                mSkillKey == "Skill_4" ||
                                mSkillKey == "Skill_8" ||
                                mSkillKey == "Skill_9" ||
                                mSkillKey == "Skill_10" ||
                                mSkillKey == "Skill_11" ||
                                mSkillKey == "Skill_16" ||
                                mSkillKey == "Skill_17" ||
                                mSkillKey == "Skill_21" ||
                                mSkillKey == "Skill_22" ||
                                mSkillKey == "Skill_23" ||
                                mSkillKey == "Skill_32" ||
                                mSkillKey == "Skill_33" ||
                                mSkillKey == "Skill_37" ||
                                mSkillKey == "Skill_40" ||
                                mSkillKey == "Skill_42" ||
                                mSkillKey == "Skill_46")
                            {
                                bool checkAction = false;
                                if (mSkillKey == "Skill_4")
                                {
                                    if (mHealingFieldObj == null)
                                    {
                                        checkAction = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_33")
                                {
                                    if (mTinaShield == true)
                                    {
                                        checkAction = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_42")
                                {
                                    if (mAttackPlusAdd <= 0.0f)
                                    {
                                        checkAction = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_46")
                                {
                                    if (mSkillSpeedUpState == true)
                                    {
                                        checkAction = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_55")
                                {
                                    if (mAbsolute == true)
                                    {
                                        checkAction = true;
                                    }
                                }
                                else if (mSkillKey == "Skill_57")
                                {
                                    if (mHealingFieldObj == null)
                                    {
                                        checkAction = true;
                                    }
                                }
                                else
                                {
                                    checkAction = true;
                                }
                                if (mSkill82State == true)
                                {
                                    checkAction = true;
                                }

                                if (checkAction == true)
                                {
                                    mMoveState = false;
                                    mRandomMoveState = false;
                                    mIsAttack = true;
                                    mIsSkill = true;
                                    mCurrentAgainAttack = 0;

                                    mAnimation.PlayAttack();

                                    Destroy(mSkillButtonObj);
                                    csWeekQuestController.GetInstance().SetQuestCount("8", 1);

                                    if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15" || mSkillKey == "Skill_10")
                                    {
                                        mAnimation.mAnimator.speed = 4.0f;
                                    }
                                }
                                else
                                {
                                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_156"), 3.0f);
                                }
                            }
                            else
                            {
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_118"), 3.0f);
                            }
                        }
                    }
                    else
                    {
                        // With no selected enemy, the same list of keys decides whether a
                        // targetless cast is allowed.
                        if (mSkillKey == "Skill_1" ||
                                    mSkillKey == "Skill_2" ||
                                    mSkillKey == "Skill_3" ||
                                    mSkillKey == "Skill_4" ||
                                    mSkillKey == "Skill_8" ||
                                    mSkillKey == "Skill_9" ||
                                    mSkillKey == "Skill_10" ||
                                    mSkillKey == "Skill_11" ||
                                    mSkillKey == "Skill_16" ||
                                    mSkillKey == "Skill_17" ||
                                    mSkillKey == "Skill_21" ||
                                    mSkillKey == "Skill_22" ||
                                    mSkillKey == "Skill_23" ||
                                    mSkillKey == "Skill_32" ||
                                    mSkillKey == "Skill_33" ||
                                    mSkillKey == "Skill_37" ||
                                    mSkillKey == "Skill_40" ||
                                    mSkillKey == "Skill_42" ||
                                    mSkillKey == "Skill_46")
                        {
                            bool checkAction = false;
                            if (mSkillKey == "Skill_4")
                            {
                                if (mHealingFieldObj == null)
                                {
                                    checkAction = true;
                                }
                            }
                            else if (mSkillKey == "Skill_33")
                            {
                                if (mTinaShield == true)
                                {
                                    checkAction = true;
                                }
                            }
                            else if (mSkillKey == "Skill_42")
                            {
                                if (mAttackPlusAdd <= 0.0f)
                                {
                                    checkAction = true;
                                }
                            }
                            else if (mSkillKey == "Skill_46")
                            {
                                if (mSkillSpeedUpState == true)
                                {
                                    checkAction = true;
                                }
                            }
                            else if (mSkillKey == "Skill_55")
                            {
                                if (mAbsolute == true)
                                {
                                    checkAction = true;
                                }
                            }
                            else if (mSkillKey == "Skill_57")
                            {
                                if (mHealingFieldObj == null)
                                {
                                    checkAction = true;
                                }
                            }
                            else
                            {
                                checkAction = true;
                            }
                            if (mSkill82State == true)
                            {
                                checkAction = true;
                            }

                            if (checkAction == true)
                            {
                                mMoveState = false;
                                mRandomMoveState = false;
                                mIsAttack = true;
                                mIsSkill = true;
                                mCurrentAgainAttack = 0;

                                mAnimation.PlayAttack();

                                Destroy(mSkillButtonObj);
                                csWeekQuestController.GetInstance().SetQuestCount("8", 1);

                                if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15" || mSkillKey == "Skill_10")
                                {
                                    mAnimation.mAnimator.speed = 4.0f;
                                }
                            }
                            else
                            {
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_156"), 3.0f);
                            }
                        }
                        else
                        {
                            mMainController.ShowSysMessage(LO.UILabelString("Text_1_118"), 3.0f);
                        }
                    }
                }
                else
                {
                    // Whirlwind: no target or range is needed. The map plays its "Skill" trigger
                    // and a start effect spawns at the hero's position.
                    csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");

                    mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");

                    GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
                    startObj.transform.position = transform.position;

                    bool criCheck = false;

                    // Crit roll: a float in 0–100 is compared with mCri plus the team and skill
                    // crit bonuses, capped at 90. With mCri 30 and mAllCriAdd 10 the chance is 40,
                    // so a roll of 25 crits.
                    float criPer = UnityEngine.Random.Range(0.0f, 100.0f);

                    int attack = mAttack;

                    // Base crit bonus is half of mAttack. The team and Skill_50 crit fractions add
                    // to it, e.g. 0.5 + 0.2 on 200 attack gives 140 extra.
                    float cri = 0.5f;

                    float criPercent = mCri;
                    if (mAllCriAdd > 0.0f)
                    {
                        criPercent = criPercent + mAllCriAdd;
                    }
                    if (mAllCriAddSkill > 0.0)
                    {
                        criPercent = criPercent + mAllCriAddSkill;
                    }

                    if (criPercent > 90.0f)
                    {
                        criPercent = 90.0f;
                    }

                    int addValue = 0;
                    if (criPer < criPercent)
                    {
                        if (mAllCriValueAdd > 0.0f)
                        {
                            cri = cri + mAllCriValueAdd;
                        }
                        if (mSkill_50_CriAtkAdd > 0.0f)
                        {
                            cri = cri + mSkill_50_CriAtkAdd;
                        }
                        criCheck = true;
                        // The crit bonus uses raw mAttack, not the result of AttackDamageSetting,
                        // so attack percentages never enlarge it.
                        addValue = (int)(attack * cri);
                    }

                    attack = AttackDamageSetting(mAttack);

                    attack = attack + addValue;

                    int addDamage = AddDamage();

                    // SkillPer is a percent rounded up to a whole multiplier, e.g. 250 becomes 2.5
                    // and then 3.
                    float dmgPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
                    dmgPer = dmgPer * 0.01f;
                    dmgPer = Mathf.Ceil(dmgPer);

                    // The whirlwind effect is parented to the hero and scaled up. The hero sprite
                    // stays hidden until EndWhirlwind shows it again.
                    mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
                    mWhirlwindObj.transform.parent = transform;
                    mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1.0f);
                    mWhirlwindObj.transform.localPosition = Vector3.zero;

                    mHeroImageObj.SetActive(false);

                    // Example: 500 attack × 3 = 1500; mAllSkillDamageUp 0.1 adds 150 for 1650.
                    int dmg = (int)Mathf.Ceil(attack * dmgPer);

                    if (mAllSkillDamageUp > 0.0f)
                    {
                        float dmgUp = dmg * mAllSkillDamageUp;
                        dmg = dmg + (int)Mathf.Ceil(dmgUp);
                    }

                    // A zero position makes WhirlwindMove choose a fresh destination on its next
                    // call.
                    mWhirldwindPos = Vector3.zero;

                    mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(dmg, gameObject, criCheck, addDamage, false, false);

                    // mWhirlwindState blocks FindTarget, MoveToTarget and MoveToRandom, and makes
                    // SubHp cut incoming damage by 70%, until EndWhirlwind clears it.
                    mWhirlwindState = true;
                    mIsAttack = false;
                    mRandomMoveState = false;
                    mMoveState = false;

                    Destroy(mSkillButtonObj);
                    csWeekQuestController.GetInstance().SetQuestCount("8", 1);
                }
            }
        }
    }

    /// <summary>
    /// Silencing removes any waiting skill button and creates one silence marker that follows the
    /// hero on screen. When the hero is already silenced, the pending end is cancelled so the next
    /// HeroSilenceEndTimeSet starts a fresh duration rather than keeping the old one.
    /// </summary>
    public void HeroSilence()
    {
        if (mSkillButtonObj != null)
        {
            Destroy(mSkillButtonObj);
        }

        if (mSilenceObj == null)
        {
            GameObject silence = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase", string.Empty);
            silence.transform.parent = mMainController.mAnchor_Center;
            silence.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            mSilenceObj = silence;

            silence.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
            silence.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
            silence.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
        }
        else
        {
            if (IsInvoking("HeroSilenceEnd") == true)
            {
                CancelInvoke("HeroSilenceEnd");
            }
        }
    }

    /// <summary>
    /// Schedules the end only when a marker exists and no end is pending, so repeated calls without
    /// a new HeroSilence do not extend it.
    /// </summary>
    public void HeroSilenceEndTimeSet(float _time)
    {
        if (mSilenceObj != null)
        {
            if (IsInvoking("HeroSilenceEnd") == false)
            {
                Invoke("HeroSilenceEnd", _time);
            }
        }
    }

    /// <summary>
    /// After Destroy, Unity's null comparison reports mSilenceObj as null, so the next HeroSilence
    /// creates a new marker.
    /// </summary>
    public void HeroSilenceEnd()
    {
        if (mSilenceObj != null)
        {
            Destroy(mSilenceObj);
        }
    }

    /// <summary>
    /// Adds the Skill_84 flat bonus first and uses that sum as the base for every percentage. Each
    /// percentage is rounded up and added, not compounded. Example: 100 + 20 = 120; mAllAttAdd 0.1
    /// adds 12 and mFriendAttAdd 0.25 adds 30, giving 162. With the Pet_2 flag "Y", 15% of the
    /// total is added and truncated: 162 gives 186.
    /// </summary>
    private int AttackDamageSetting(int _att)
    {
        int damage = _att;

        if (mSkill84AttackUpValue > 0)
        {
            damage = _att + mSkill84AttackUpValue;
            _att = damage;
        }

        if (mSkill_51_AtkAdd > 0.0f)
        {
            // Skill_51 counts only while the gold meter is full.
            if (mMoneyState == true)
            {
                float skill_51_Atk = mSkill_51_AtkAdd;

                if (mAngelSkillOff == true)
                {
                    skill_51_Atk += mAngelSkillOffValue;
                }

                float atkPer = _att * skill_51_Atk;
                atkPer = Mathf.Ceil(atkPer);
                damage = damage + (int)atkPer;
            }
        }


        // The angel value joins the team fraction only when mAngelSkillOff is true. If mAllAttAdd
        // is zero, only the angel value is used.
        if (mAllAttAdd > 0.0f || mAngelSkillOffValue > 0.0f)
        {
            float allAttkAdd = mAllAttAdd;

            if (mAngelSkillOff == true)
            {
                allAttkAdd += mAngelSkillOffValue;
            }

            float atkPer = _att * allAttkAdd;
            atkPer = Mathf.Ceil(atkPer);
            damage = damage + (int)atkPer;
        }

        if (mFriendAttAdd > 0.0f)
        {
            float friendAdd = _att * mFriendAttAdd;
            friendAdd = Mathf.Ceil(friendAdd);
            damage = damage + (int)friendAdd;
        }

        if (mDamageUpSkill > 0.0f)
        {
            float skillUpAdd = _att * mDamageUpSkill;
            skillUpAdd = Mathf.Ceil(skillUpAdd);
            damage = damage + (int)skillUpAdd;
        }

        if (mMoneyState == true)
        {
            if (mAllGoldMaxAttAdd > 0.0f)
            {
                float goldAdd = _att * mAllGoldMaxAttAdd;
                goldAdd = Mathf.Ceil(goldAdd);
                damage = damage + (int)goldAdd;
            }
        }

        if (mDamageUp > 0.0f)
        {
            float upAdd = _att * mDamageUp;
            upAdd = Mathf.Ceil(upAdd);
            damage = damage + (int)upAdd;
        }

        // The full-HP bonus needs exact equality, so being one HP short drops it.
        if (mMaxHp == mCurrHp)
        {
            if (mHpMaxAtkAdd > 0.0f)
            {
                float hpMaxAdd = _att * mHpMaxAtkAdd;
                hpMaxAdd = Mathf.Ceil(hpMaxAdd);
                damage = damage + (int)hpMaxAdd;
            }
        }

        if (mSelectEnemy != null)
        {
            csEnemyBase eBase = mSelectEnemy.GetComponent<csEnemyBase>();
            // The boss bonus checks the currently selected enemy, so it depends on mSelectEnemy
            // still pointing at that boss or middle boss.
            if (eBase.mIsBoss == true || eBase.mIsMiddleBoss == true)
            {
                if (mAllBossAttAdd > 0.0f)
                {
                    float bossAdd = _att * mAllBossAttAdd;
                    bossAdd = Mathf.Ceil(bossAdd);
                    damage = damage + (int)bossAdd;
                }
            }
        }

        string pets = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");

        if (pets == "Y")
        {
            // Unlike the other steps, this works on the running total and truncates, e.g. 107 ×
            // 0.15 = 16.05 adds 16.
            damage += (int)((float)damage * 0.15);
        }

        return damage;
    }

    #endregion

    #region OnStatusSetting

    /// <summary>
    /// Caches the current renderer material so MaterialChange can restore it after a hit flash, and
    /// loads the hit and frozen materials. Outside wanted mode it counts the hero into the stored
    /// BattleHeroCount, which HeroDie and InBottomSlot count back down. It then builds the
    /// animation name prefixes and applies the stored speed-up.
    /// </summary>
    public void Setting()
    {
        mDefaultMaterial = mRenderer.material;
        mHitMaterial = Resources.Load("Material/HitMaterial_Default", typeof(Material)) as Material;

        mFrozenMaterial = Resources.Load("Material/Crystal01_add", typeof(Material)) as Material;

        if (mWantedState == false)
        {
            string battleCount = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
            // The count is stored as "Count_N"; stripping the prefix and treating an empty result
            // as 0 handles a first-ever entry.
            battleCount = battleCount.Replace("Count_", string.Empty);

            if (battleCount == string.Empty)
            {
                battleCount = "0";
            }

            int count = int.Parse(battleCount);
            count += 1;

            csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_" + count);
        }


        string heroClass = ClassConverter(mClass);
        // Example: class "SS" and mImageIndex "3" give "chara_ss_move_3_" and
        // "chara_ss_attack_3_".
        mAnimation.mMoveString = "chara_" + heroClass + "_move_" + mImageIndex + "_";
        mAnimation.mAttackString = "chara_" + heroClass + "_attack_" + mImageIndex + "_";
        mAnimation.SpriteSetting();
        mAnimation.mAnimator.SetTrigger("Drop");
        // Shows the first move frame at once, before the animator has switched sprites.
        gameObject.GetComponentInChildren<SpriteRenderer>().sprite = mAnimation.mMoveSprite[0];

        string speedUpState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
        if (speedUpState == "Y")
        {
            RefreshSpeedUp(true);
        }

    }

    /// <summary>
    /// Lower-cases the five known class letters; any other value, including empty, falls back to
    /// "c".
    /// </summary>
    private string ClassConverter(string _class)
    {
        if (_class == "C")
        {
            return "c";
        }
        else if (_class == "B")
        {
            return "b";
        }
        else if (_class == "A")
        {
            return "a";
        }
        else if (_class == "S")
        {
            return "s";
        }
        else if (_class == "SS")
        {
            return "ss";
        }

        return "c";
    }

    /// <summary>
    /// Consumes a waiting skill button and flags mIsSkill directly, without the range and
    /// precondition checks in Listener.
    /// </summary>
    public void SkillAutobuttonActive()
    {
        if (mSkillButtonObj != null)
        {
            Destroy(mSkillButtonObj);
            mIsSkill = true;
        }
    }

    #endregion

    #region OnFindTarget

    /// <summary>
    /// Ends the whirlwind and goes back to normal targeting. mWhirlwindState must be false before
    /// FindTarget runs, or FindTarget would return at once.
    /// </summary>
    public virtual void EndWhirlwind()
    {
        mSelectEnemy = null;
        mWhirlwindState = false;
        mHeroImageObj.SetActive(true);
        mAnimation.IdleAnimation();

        FindTarget();
    }

    /// <summary>
    /// Rebuilds mMaxHp from mItemMaxHp plus two bonuses, both taken from mItemMaxHp and rounded up,
    /// so they add rather than compound. Example: 1000 with 0.1 and 0.05 gives 1150. With _charge,
    /// current HP rises by the same amounts, e.g. 800 to 950. With no bonus, max HP falls back to
    /// the base and current HP is clamped.
    /// </summary>
    public virtual void HeroHpItemAdd(bool _charge = true)
    {
        bool mAddState = false;

        float maxPercent = (float)mItemMaxHp;

        if (mAllHpAdd > 0.0f)
        {
            mAddState = true;
            maxPercent *= mAllHpAdd;
            maxPercent = Mathf.Ceil(maxPercent);

            mMaxHp = mItemMaxHp + (int)maxPercent;

            if (_charge == true)
            {
                mCurrHp = mCurrHp + (int)maxPercent;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        maxPercent = (float)mItemMaxHp;
        if (mSkillHpAdd > 0.0f)
        {
            mAddState = true;
            maxPercent *= mSkillHpAdd;
            maxPercent = Mathf.Ceil(maxPercent);


            // When the team bonus already set mMaxHp, the skill bonus adds to it; otherwise it
            // starts again from mItemMaxHp.
            if (mAllHpAdd > 0.0f)
            {
                mMaxHp = mMaxHp + (int)maxPercent;
            }
            else
            {
                mMaxHp = mItemMaxHp + (int)maxPercent;
            }

            if (_charge == true)
            {
                mCurrHp = mCurrHp + (int)maxPercent;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        if (mAddState == false)
        {
            mMaxHp = mItemMaxHp;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        // Final clamp in case a charge pushed current HP above the new max.
        if (mCurrHp > mMaxHp)
        {
            mCurrHp = mMaxHp;
        }
    }

    /// <summary>
    /// Same max-HP computation as HeroHpItemAdd, but current HP is never raised, only clamped down
    /// when the new max is lower.
    /// </summary>
    public virtual void HeroMaxHpAdd()
    {
        bool mAddState = false;

        float maxPercent = (float)mItemMaxHp;

        if (mAllHpAdd > 0.0f)
        {
            mAddState = true;
            maxPercent *= mAllHpAdd;
            maxPercent = Mathf.Ceil(maxPercent);

            mMaxHp = mItemMaxHp + (int)maxPercent;

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        maxPercent = (float)mItemMaxHp;

        if (mSkillHpAdd > 0.0f)
        {
            mAddState = true;
            maxPercent *= mSkillHpAdd;
            maxPercent = Mathf.Ceil(maxPercent);


            if (mAllHpAdd > 0.0f)
            {
                mMaxHp = mMaxHp + (int)maxPercent;
            }
            else
            {
                mMaxHp = mItemMaxHp + (int)maxPercent;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        if (mAddState == false)
        {
            mMaxHp = mItemMaxHp;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            }
        }

        if (mCurrHp > mMaxHp)
        {
            mCurrHp = mMaxHp;
        }
    }

    /// <summary>
    /// Not rounded: 1.0 with mAllSpeedAdd 0.2 gives 1.2. Without a bonus the speed resets to
    /// mItemMoveSpeed.
    /// </summary>
    public virtual void HeroMoveSpeedAdd()
    {
        if (mAllSpeedAdd > 0.0f)
        {
            float maxPercent = (float)mItemMoveSpeed;
            maxPercent *= mAllSpeedAdd;
            mMoveSpeed = mItemMoveSpeed + maxPercent;
        }
        else
        {
            mMoveSpeed = mItemMoveSpeed;
        }
    }

    /// <summary>
    /// The bonus is taken from mItemAttackSpeed and subtracted from whatever mAttackSpeed currently
    /// holds, with a floor of 0.05. For example, 1.0 with 0.2 subtracts 0.2. Without a bonus the
    /// value resets to mItemAttackSpeed.
    /// </summary>
    public virtual void HeroAttSpeedAdd()
    {
        if (mAllAttSpeedAdd > 0.0f)
        {
            float maxPercent = (float)mItemAttackSpeed;
            maxPercent *= mAllAttSpeedAdd;
            mAttackSpeed -= maxPercent;
            if (mAttackSpeed < 0.05f)
            {
                mAttackSpeed = 0.05f;
            }
        }
        else
        {
            mAttackSpeed = mItemAttackSpeed;
        }
    }

    /// <summary>
    /// Example: 300 with mRichMoneyAdd 0.2 gives 360. mProgressController must be set, because both
    /// branches refresh the gold bar without a null check.
    /// </summary>
    public virtual void HeroMoneyAdd()
    {
        if (mRichMoneyAdd > 0.0f)
        {
            float maxPercent = (float)mItemMaxMoney;
            maxPercent *= mRichMoneyAdd;
            maxPercent = Mathf.Ceil(maxPercent);
            mMaxMoney = mItemMaxMoney + (int)maxPercent;

            mProgressController.SetGoldProgressBar(mMaxMoney, mMoney);
        }
        else
        {
            mMaxMoney = mItemMaxMoney;

            mProgressController.SetGoldProgressBar(mMaxMoney, mMoney);
        }
    }

    #endregion

    #region OnHeroAction

    /// <summary>
    /// The mDie flag makes the body run only once. Outside wanted mode it lowers BattleHeroCount,
    /// records the death time and "Die" state, works out the revive time, and removes this hero's
    /// team bonuses. The death animation then gets 0.5 seconds before HeroDestroy removes the
    /// object.
    /// </summary>
    public virtual void HeroDie()
    {
        if (mDie == false)
        {
            mDie = true;
            if (mStunObj != null)
            {
                // RefreshStun destroys the stun marker. Because mDie is already true, it does not
                // restart targeting.
                RefreshStun();
            }

            if (mWantedState == false)
            {
                string battleCount = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
                battleCount = battleCount.Replace("Count_", string.Empty);

                if (battleCount == string.Empty)
                {
                    battleCount = "0";
                }

                int count = int.Parse(battleCount);
                count -= 1;

                csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_" + count);

                int time = csTimerCheckedUtill.GetInstance().GetTime(); ;

                // A zero from the timer skips writing DieServerTime, so an earlier stored time
                // stays.
                if (time != 0)
                {
                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "DieServerTime", time.ToString(), false);
                }

                csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Die", false);

                int dieCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_03_Level"));

                int dieAddCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "DieTimeAddCount"));
                float dieShop = float.Parse(csCashItemInfoManager.GetInstance().GetItemCount("DieTimeAdd"));

                // Revive time is recalculated when the Item_2_03 level differs from the level
                // recorded at the last death, or while the shop's DieTimeAdd share is held.
                if (dieCount != dieAddCount || dieShop > 0)
                {
                    int dieTime = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroKey, "DieTime"));
                    dieTime -= (int)Mathf.Ceil(dieTime * dieShop);

                    if (dieCount > 0)
                    {
                        int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_03", "Value"));
                        int addValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_03", "Value_Add"));
                        if (dieCount > 1)
                        {
                            addValue += ((dieCount - 1) * addValueAdd);
                        }

                        // Example: DieTime 600, Value 10, Value_Add 5 at level 3 gives 20%, so 120
                        // is removed for 480. The result never goes below 0.
                        float per = (float)addValue * 0.01f;

                        float time2 = dieTime * per;

                        time2 = Mathf.Ceil(time2);

                        dieTime -= (int)time2;

                        if (dieTime < 0)
                        {
                            dieTime = 0;
                        }
                    }

                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "CurrentDieTime", dieTime.ToString(), false);
                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "DieTimeAddCount", dieCount.ToString(), false);
                }

                HeroOutSetting();
            }



            mAnimation.mAnimator.SetTrigger("Die");
            Invoke("HeroDestroy", 0.5f);
        }
    }

    public virtual void HeroDestroy()
    {
        // Cancels the pending timer in case HeroDestroy is called directly, so it cannot run a
        // second time on a destroyed object.
        if (IsInvoking("HeroDestroy") == true)
        {
            CancelInvoke("HeroDestroy");
        }
        mMainController.HeroDie(gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Empty here. Callers pass true when the target lies to the right, at a greater x.
    /// </summary>
    public virtual void HeroAttack(bool _direction)
    {
    }

    /// <summary>
    /// Closes the drag interface and restores time scale: 2 when the stored SpeedUpState is "Y",
    /// otherwise 1. It is queued when a drag starts, and Invoke runs on scaled time, so at time
    /// scale 0.01 the 0.05 second delay lasts about 5 real seconds.
    /// </summary>
    private void DragTimeOut()
    {
        mClickMe = false;
        mCharDragObj.SetActive(false);
        mDragArrowController.mTargetObj.SetActive(false);
        mDragArrowController.mInfoObj.SetActive(false);
        mMainController.mDragGrid.gameObject.SetActive(false);
        mMainController.mUnderBlackCover.SetActive(false);
        mDragArrowController.mIsPlay = false;
        mDragArrowController.RefreshList();

        string speedUpState = csPlayerSecure.GetInstance().GetString("SpeedUpState");
        if (speedUpState == "Y")
        {
            Time.timeScale = 2.0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }

    /// <summary>
    /// Reads only the first touch. A Began touch on this hero opens the drag grid and nearly stops
    /// time. Moved either aims the arrow at an enemy above the y = 0 line or drags the hero icon
    /// below it. Ended restores time, then moves, retargets or sends the hero to the bottom slot.
    /// Popups and wanted mode switch touch handling off.
    /// </summary>
    public virtual void HeroThouch()
    {
        if (mMainController.mPopupState == false && mWantedState == false)
        {
            if (Input.touchCount > 0)
            {
                int touchCount = Input.touchCount;
                Touch touch = Input.touches[0];
                Vector3 touchPos = touch.position;
                // Positions are converted through the UI camera; world y = 0 divides the
                // battlefield above from the slot area below.
                Vector2 worldPos = mUiCam.ScreenToWorldPoint(touchPos);
                if (mClickMe == false && touch.phase == TouchPhase.Began)
                {
                    Ray2D ray = new Ray2D(worldPos, Vector2.zero);
                    // Casts through every collider at the touch point, so this hero is found even
                    // when another collider overlaps it.
                    RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction);
                    for (int i = 0; i < hits.Length; i++)
                    {
                        if (hits[i].collider.tag == "hero")
                        {
                            if (hits[i].collider.gameObject == gameObject)
                            {
                                // An active drag grid means a drag is already open, so only one
                                // hero can be dragged at a time.
                                if (mMainController.mDragGrid.gameObject.activeSelf == false)
                                {
                                    mMainController.mDragGrid.transform.position = new Vector3(transform.position.x, mMainController.mDragGrid.transform.position.y, mMainController.mDragGrid.transform.position.z);
                                    mMainController.mDragGrid.gameObject.SetActive(true);
                                    mMainController.mUnderBlackCover.SetActive(true);
                                    mDragArrowController.mIsPlay = true;
                                    mDragArrowController.mLastOpenIndex = 0;
                                    mClickMe = true;
                                    mArrowState = true;

                                    // Time slows almost to a stop while the player aims.
                                    Time.timeScale = 0.01f;

                                    Invoke("DragTimeOut", 0.05f);
                                }
                            }
                        }
                    }
                }

                if (touch.phase == TouchPhase.Ended)
                {
                    if (mClickMe == true)
                    {
                        mMainController.mUnderBlackCover.SetActive(false);
                        mDragArrowController.mInfoObj.SetActive(false);
                        mClickMe = false;

                        string speedUpState = csPlayerSecure.GetInstance().GetString("SpeedUpState");
                        if (speedUpState == "Y")
                        {
                            Time.timeScale = 2.0f;
                        }
                        else
                        {
                            Time.timeScale = 1.0f;
                        }

                        // Released above the line: when the arrow controller is in move mode the
                        // hero walks to the release point; otherwise, if attacks are allowed, it
                        // retargets. Released below the line it tries to leave battle.
                        if (worldPos.y >= 0.0f)
                        {
                            if (mDragArrowController.mMoveState == true)
                            {
                                // A queued SettingAttack would override the new move order, so it
                                // is cancelled first.
                                if (IsInvoking("SettingAttack") == true)
                                {
                                    CancelInvoke("SettingAttack");
                                }
                                mMoveState = true;
                                mRandomMoveState = false;
                                // Any enemy chosen during the drag stays in mSelectEnemy, so
                                // MoveToTarget stops and attacks once that enemy is in range.
                                mMoveTargetPos = worldPos;
                                mIsAttack = false;

                                if (mMoveTargetPos.x > transform.position.x)
                                {
                                    mDirection = true;
                                    mCurrentDir = true;
                                    transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                                }
                                else
                                {
                                    mDirection = false;
                                    mCurrentDir = false;
                                    transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                                }
                            }
                            else
                            {
                                if (mIsAttackState == true)
                                {
                                    mMoveState = false;
                                    FindTarget();
                                }
                            }
                        }
                        else
                        {
                            InBottomSlot();
                        }

                        mDragArrowController.mTargetObj.SetActive(false);
                        mDragArrowController.mInfoObj.SetActive(false);
                        mMainController.mDragGrid.gameObject.SetActive(false);
                        mCharDragObj.SetActive(false);
                        mDragArrowController.mIsPlay = false;
                        mDragArrowController.RefreshList();
                    };
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    if (mClickMe == true)
                    {
                        // Feeds the arrow controller the finger position for drawing.
                        mDragArrowController.mDragPos = worldPos;
                        if (worldPos.y >= 0.0f)
                        {
                            // Coming back above the line after dragging below it reopens the grid
                            // at the hero's current position.
                            if (mArrowState == false)
                            {
                                mCharDragObj.SetActive(false);
                                mArrowState = true;
                                mMainController.mDragGrid.transform.position = transform.position;
                                mMainController.mDragGrid.gameObject.SetActive(true);
                                mDragArrowController.mIsPlay = true;
                                mDragArrowController.mLastOpenIndex = 0;
                            }

                            Ray ray = mUiCam.ScreenPointToRay(touchPos);
                            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
                            if (hit.collider != null)
                            {
                                if (hit.collider.gameObject.tag == "enemy")
                                {
                                    csEnemyBase eScript = hit.collider.gameObject.GetComponent<csEnemyBase>();
                                    // Enemies flagged mIsOre cannot be chosen as targets.
                                    if (eScript.mIsOre == false)
                                    {
                                        mDragArrowController.ChangeArrow(true);
                                        mSelectEnemy = hit.collider.gameObject;
                                        mIsSelectEnemyMove = true;
                                    }
                                }
                                else
                                {
                                    mDragArrowController.ChangeArrow(false);
                                    mSelectEnemy = null;
                                    mIsSelectEnemyMove = false;
                                }
                            }
                            else
                            {
                                mDragArrowController.ChangeArrow(false);
                                mSelectEnemy = null;
                                mIsSelectEnemyMove = false;
                            }
                        }
                        else
                        {
                            // Below the line, the arrow is hidden and the hero's icon follows the
                            // finger instead.
                            if (mCharDragObj.activeSelf == false)
                            {
                                mCharDragObj.SetActive(true);
                                mCharDragObj.GetComponent<UISprite>().spriteName = mIconName;
                            }
                            mDragArrowController.mTargetObj.SetActive(false);
                            mMainController.mDragGrid.gameObject.SetActive(false);
                            mDragArrowController.mIsPlay = false;
                            mDragArrowController.RefreshList();
                            mArrowState = false;
                            mCharDragObj.transform.position = worldPos;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Leaving battle is allowed only when neither stored MapState_6 nor MapState_7 is "Battle" and
    /// no wanted or dragon battle is running. The hero is counted out, marked "Refresh" when hurt
    /// or "BattleReady" with a 3 second ready time when at full HP, its team bonuses are removed,
    /// and the object is destroyed.
    /// </summary>
    public void InBottomSlot()
    {
        string stage = csPlayerSecure.GetInstance().GetString("MapState_6");
        string dungeon = csPlayerSecure.GetInstance().GetString("MapState_7");
        if (stage != "Battle" && dungeon != "Battle" && mMainController.mWantedController == null && mMainController.mIsDragon == false)
        {
            string battleCount = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
            battleCount = battleCount.Replace("Count_", string.Empty);

            if (battleCount == string.Empty)
            {
                battleCount = "0";
            }

            int count = int.Parse(battleCount);

            count -= 1;

            csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_" + count);

            if (mCurrHp < mMaxHp)
            {
                csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Refresh", false);
            }
            else
            {
                csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "BattleReady", false);
                mHeroButton.mBattleReadyTime = 3;
            }

            HeroOutSetting();

            mMainController.HeroDie(gameObject);
            Destroy(gameObject);
        }
        else
        {
            // The [VALUE] placeholder is filled from the first matching reason, checked in this
            // order: stage, dungeon, dragon, anything else.
            string sysMessage = LO.UILabelString("Text_1_380");
            if (stage == "Battle")
            {
                sysMessage = sysMessage.Replace("[VALUE]", LO.UILabelString("Text_1_381"));
            }
            else if (dungeon == "Battle")
            {
                sysMessage = sysMessage.Replace("[VALUE]", LO.UILabelString("Text_1_382"));
            }
            else if (mMainController.mIsDragon == true)
            {
                sysMessage = sysMessage.Replace("[VALUE]", LO.UILabelString("Text_1_651"));
            }
            else
            {
                sysMessage = sysMessage.Replace("[VALUE]", LO.UILabelString("Text_1_569"));
            }

            mMainController.ShowSysMessage(sysMessage, 3.0f);
        }
    }

    /// <summary>
    /// Undoes this hero's contribution to shared skill bonuses. The team list comes from the first
    /// active controller, in the order enemy-create, wanted, dragon, then PvP, which uses the enemy
    /// side when _enemy is true. Some skills subtract a fixed share from everyone. Others first
    /// check whether another hero still holds the same key and act only when none does.
    /// </summary>
    public void HeroOutSetting(bool _enemy = false)
    {
        // 적용중인 스킬 내림
        List<GameObject> mHeroList = null;
        if (mMainController.mEnemyCreateController != null)
        {
            mHeroList = mMainController.mEnemyCreateController.mHeroObj;
        }
        else if (mMainController.mWantedController != null)
        {
            mHeroList = mMainController.mWantedController.mHeroObj;
        }
        else if (mMainController.mDragonController != null)
        {
            mHeroList = mMainController.mDragonController.mHeroList;
        }
        else if (mMainController.mPvpController != null)
        {
            if (_enemy == true)
            {
                mHeroList = mMainController.mPvpController.mEnemyObj;
            }
            else
            {
                mHeroList = mMainController.mPvpController.mHeroObj;
            }
        }

        // Every hero loses the Skill_41 share from mEnemyResistDown, and the active skill
        // controller's mResistDown drops by the same amount.
        if (mSkillKey_1 == "Skill_41" || mSkillKey_2 == "Skill_41")
        {
            float skill41 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
            skill41 = skill41 * 0.01f;
            // Rounds the percent up to a whole hundredth, e.g. SkillPer 15 gives 0.15.
            skill41 = Mathf.Ceil(skill41 / 0.01f) * 0.01f;

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    mHeroList[i].GetComponent<csHeroBase>().mEnemyResistDown = mHeroList[i].GetComponent<csHeroBase>().mEnemyResistDown - skill41;
                }
            }

            if (mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mResistDown = mMainController.mSkillController.mResistDown - skill41;
            }
            else if (mMainController.mWantedSkillController != null)
            {
                mMainController.mWantedSkillController.mResistDown = mMainController.mWantedSkillController.mResistDown - skill41;
            }
        }

        // Removes the Skill_25 share from mFriendAttAdd on every listed hero, this one included.
        if (mSkillKey_1 == "Skill_25" || mSkillKey_2 == "Skill_25")
        {
            float skill25 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));
            skill25 = skill25 * 0.01f;
            skill25 = Mathf.Ceil(skill25 / 0.01f) * 0.01f;

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    mHeroList[i].GetComponent<csHeroBase>().mFriendAttAdd = mHeroList[i].GetComponent<csHeroBase>().mFriendAttAdd - skill25;
                }
            }
        }

        if (mSkillKey_1 == "Skill_34" || mSkillKey_2 == "Skill_34")
        {
            float skillAdd = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));
            skillAdd = skillAdd * 0.01f;
            skillAdd = Mathf.Ceil(skillAdd / 0.01f) * 0.01f;

            // Skill_34 is set outright rather than subtracted: the full value stays while another
            // holder remains, and it becomes zero otherwise.
            bool skillState = false;

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    if (mHeroList[i] != gameObject)
                    {
                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_34" || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_34")
                        {
                            skillState = true;
                        }
                    }
                }
            }

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    if (skillState == false)
                    {
                        mHeroList[i].GetComponent<csHeroBase>().mAllDamageDown = 0.0f;
                    }
                    else
                    {
                        mHeroList[i].GetComponent<csHeroBase>().mAllDamageDown = skillAdd;
                    }
                }
            }

        }

        // The shared mSkillAdd is rebuilt from scratch: it is set to zero, then each remaining
        // hero's Skill_35, Skill_44 and Skill_53 values are added back. Example: two other
        // Skill_35 holders at 0.1 and one Skill_53 holder at 0.05 give 0.25.
        if (mSkillKey_1 == "Skill_35" || mSkillKey_2 == "Skill_35" ||
            mSkillKey_1 == "Skill_44" || mSkillKey_2 == "Skill_44" ||
            mSkillKey_1 == "Skill_53" || mSkillKey_2 == "Skill_53")

        {
            float skill35 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_35", "SkillPer"));
            skill35 = skill35 * 0.01f;
            skill35 = Mathf.Ceil(skill35 / 0.01f) * 0.01f;

            float skill44 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_44", "SkillPer"));
            skill44 = skill44 * 0.01f;
            skill44 = Mathf.Ceil(skill44 / 0.01f) * 0.01f;

            float skill53 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_53", "SkillPer"));
            skill53 = skill53 * 0.01f;
            skill53 = Mathf.Ceil(skill53 / 0.01f) * 0.01f;

            bool stateSkill = false;

            bool stateJine = false;
            bool stateDragon = false;
            bool statePvp = false;

            // The controller found here decides which field the loop below adds to. When none of
            // the later ones is set, the loop writes mSkillController.
            if (mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mSkillAdd = 0.0f;
            }
            else if (mMainController.mWantedSkillController != null)
            {
                stateJine = true;
                mMainController.mWantedSkillController.mSkillAdd = 0.0f;
            }
            else if (mMainController.mDragonSkillController != null)
            {
                stateDragon = true;
                mMainController.mDragonSkillController.mSkillAdd = 0.0f;
            }
            else if (mMainController.mPvpController != null)
            {
                statePvp = true;
                if (_enemy == true)
                {
                    mMainController.mPvpSkillController.mEnemySkillAdd = 0.0f;
                }
                else
                {
                    mMainController.mPvpSkillController.mSkillAdd = 0.0f;
                }
            }

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    if (mHeroList[i] != gameObject)
                    {
                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_35"
                            || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_35")
                        {
                            if (stateJine == true)
                            {
                                mMainController.mWantedSkillController.mSkillAdd += skill35;
                            }
                            else if (stateDragon == true)
                            {
                                mMainController.mDragonSkillController.mSkillAdd += skill35;
                            }
                            else if (statePvp == true)
                            {
                                if (_enemy == true)
                                {
                                    mMainController.mPvpSkillController.mEnemySkillAdd += skill35;
                                }
                                else
                                {
                                    mMainController.mPvpSkillController.mSkillAdd += skill35;
                                }
                            }
                            else
                            {
                                mMainController.mSkillController.mSkillAdd += skill35;
                            }
                        }

                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_44"
                            || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_44")
                        {
                            if (stateJine == true)
                            {
                                mMainController.mWantedSkillController.mSkillAdd += skill44;
                            }
                            else if (stateDragon == true)
                            {
                                mMainController.mDragonSkillController.mSkillAdd += skill44;
                            }
                            else if (statePvp == true)
                            {
                                if (_enemy == true)
                                {
                                    mMainController.mPvpSkillController.mEnemySkillAdd += skill44;
                                }
                                else
                                {
                                    mMainController.mPvpSkillController.mSkillAdd += skill44;
                                }
                            }
                            else
                            {
                                mMainController.mSkillController.mSkillAdd += skill44;
                            }
                        }

                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_53"
                            || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_53")
                        {
                            if (stateJine == true)
                            {
                                mMainController.mWantedSkillController.mSkillAdd += skill53;
                            }
                            else if (stateDragon == true)
                            {
                                mMainController.mDragonSkillController.mSkillAdd += skill53;
                            }
                            else if (statePvp == true)
                            {
                                if (_enemy == true)
                                {
                                    mMainController.mPvpSkillController.mEnemySkillAdd += skill53;
                                }
                                else
                                {
                                    mMainController.mPvpSkillController.mSkillAdd += skill53;
                                }
                            }
                            else
                            {
                                mMainController.mSkillController.mSkillAdd += skill53;
                            }
                        }
                    }
                }
            }

        }

        // The Skill_45 bonus stays only while both another Skill_45 holder and another Hero_69
        // remain. Otherwise every hero flagged mSkill45State loses the share once and the flag
        // clears, so a later departure cannot subtract it again.
        if (mSkillKey_1 == "Skill_45" || mSkillKey_2 == "Skill_45" || mHeroKey == "Hero_69")
        {
            float skillAdd = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_45", "SkillPer"));
            skillAdd = skillAdd * 0.01f;
            skillAdd = Mathf.Ceil(skillAdd / 0.01f) * 0.01f;

            bool mCheck = false;
            bool mSkil45 = false;
            bool mHero69 = false;

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] == null)
                {
                    continue;
                }
                // A hero holding Skill_45 is not also checked as Hero_69, because of the else-if.
                if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_45" || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_45")
                {
                    if (mHeroList[i].Equals(gameObject) == false)
                    {
                        mSkil45 = true;
                    }
                }
                else if (mHeroList[i].GetComponent<csHeroBase>().mHeroKey == "Hero_69")
                {
                    if (mHeroList[i].Equals(gameObject) == false)
                    {
                        mHero69 = true;
                    }
                }
            }

            if (mHero69 == true && mSkil45 == true)
            {
                mCheck = true;
            }

            if (mCheck == false)
            {
                for (int i = 0; i < mHeroList.Count; i++)
                {
                    if (mHeroList[i] != null)
                    {
                        csHeroBase hScript = mHeroList[i].GetComponent<csHeroBase>();
                        if (hScript.mSkill45State == true)
                        {
                            hScript.mFriendAttAdd = hScript.mFriendAttAdd - skillAdd;
                            hScript.mSkill45State = false;
                        }
                    }
                }
            }
        }

        if (mSkillKey_1 == "Skill_50" || mSkillKey_2 == "Skill_50")
        {
            // Skill_50 and Skill_54 subtract the SkillPer value as stored, without the percent
            // scaling used above.
            float skillAdd = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_50", "SkillPer"));

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    csHeroBase hScript = mHeroList[i].GetComponent<csHeroBase>();
                    hScript.mSkill_50_CriAtkAdd = hScript.mSkill_50_CriAtkAdd - skillAdd;
                }
            }
        }

        if (mSkillKey_1 == "Skill_54" || mSkillKey_2 == "Skill_54")
        {
            float skillAdd = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_54", "SkillPer"));

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    csHeroBase hScript = mHeroList[i].GetComponent<csHeroBase>();
                    hScript.mSkillPerAdd = hScript.mSkillPerAdd - skillAdd;
                }
            }
        }

        // When the last Skill_59 holder leaves, the active controller's HP refresh time goes back
        // to 6.0.
        if (mSkillKey_1 == "Skill_59" || mSkillKey_2 == "Skill_59")
        {
            bool stateCheck = false;

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    if (mHeroList[i] != gameObject)
                    {
                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_59" || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_59")
                        {
                            stateCheck = true;
                        }
                    }
                }
            }

            if (stateCheck == false)
            {
                if (mMainController.mEnemyCreateController != null)
                {
                    mMainController.mEnemyCreateController.mHeroRefreshHpTime = 6.0f;
                }
                else if (mMainController.mWantedController != null)
                {
                    mMainController.mWantedController.mHeroRefreshHpTime = 6.0f;
                }
                else if (mMainController.mPvpController != null)
                {
                    if (_enemy == true)
                    {
                        mMainController.mPvpController.mEnemyRefreshHpTime = 6.0f;
                    }
                    else
                    {
                        mMainController.mPvpController.mHeroRefreshHpTime = 6.0f;
                    }
                }
            }
        }

        if (mSkillKey_1 == "Skill_56" || mSkillKey_2 == "Skill_56")
        {
            float skillAdd = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_56", "SkillPer"));
            skillAdd = skillAdd * 0.01f;
            skillAdd = Mathf.Ceil(skillAdd / 0.01f) * 0.01f;

            // The Skill_56 share is taken off only when no other holder remains, so the controller
            // carries it once however many heroes hold it.
            bool stateCheck = false;

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    if (mHeroList[i] != gameObject)
                    {
                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_56" || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_56")
                        {
                            stateCheck = true;
                        }
                    }
                }
            }

            if (stateCheck == false)
            {
                if (mMainController.mEnemyCreateController != null)
                {
                    mMainController.mEnemyCreateController.mHeroRefreshHpAdd = mMainController.mEnemyCreateController.mHeroRefreshHpAdd - skillAdd;
                }
                else if (mMainController.mWantedController != null)
                {
                    mMainController.mWantedController.mHeroRefreshHpAdd = mMainController.mWantedController.mHeroRefreshHpAdd - skillAdd;
                }
                else if (mMainController.mPvpController != null)
                {
                    if (_enemy == true)
                    {
                        mMainController.mPvpController.mEnemyRefreshHpAdd = mMainController.mPvpController.mEnemyRefreshHpAdd - skillAdd;
                    }
                    else
                    {
                        mMainController.mPvpController.mHeroRefreshHpAdd = mMainController.mPvpController.mHeroRefreshHpAdd - skillAdd;
                    }
                }
            }
        }

        // Doubles mSkillPer on every opposing unit: enemies of the enemy-create controller, the
        // wanted object, or the other PvP side. A value of 10 becomes 20.
        if (mSkillKey_1 == "Skill_63" || mSkillKey_2 == "Skill_63")
        {
            List<GameObject> mEnemyList = new List<GameObject>();

            if (mMainController.mEnemyCreateController != null)
            {
                mEnemyList = mMainController.mEnemyCreateController.mEnemyContainer;
            }
            else if (mMainController.mWantedController != null)
            {
                mEnemyList.Add(mMainController.mWantedController.mWantedObj);
            }
            else if (mMainController.mPvpController != null)
            {
                if (_enemy == true)
                {
                    mEnemyList = mMainController.mPvpController.mHeroObj;
                }
                else
                {
                    mEnemyList = mMainController.mPvpController.mEnemyObj;
                }
            }

            for (int i = 0; i < mEnemyList.Count; i++)
            {
                if (mEnemyList[i] != null)
                {
                    if (mMainController.mEnemyCreateController != null)
                    {
                        mEnemyList[i].GetComponent<csEnemyBase>().mSkillPer = mEnemyList[i].GetComponent<csEnemyBase>().mSkillPer * 2;
                    }
                    else
                    {
                        mEnemyList[i].GetComponent<csHeroBase>().mSkillPer = mEnemyList[i].GetComponent<csHeroBase>().mSkillPer * 2.0f;
                    }
                }
            }
        }

        // When this was the last Skill_68 holder, the other heroes' per-second regen is switched
        // off and its value zeroed.
        if (mSkillKey_1 == "Skill_68" || mSkillKey_2 == "Skill_68")
        {
            bool Skill_68 = false;
            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    if (mHeroList[i] != gameObject)
                    {
                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_68" || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_68")
                        {
                            Skill_68 = true;
                        }
                    }
                }
            }

            if (Skill_68 == false)
            {
                for (int i = 0; i < mHeroList.Count; i++)
                {
                    if (mHeroList[i] != null)
                    {
                        if (mHeroList[i] != gameObject)
                        {
                            mHeroList[i].GetComponent<csHeroBase>().mSkill_68_State = false;
                            mHeroList[i].GetComponent<csHeroBase>().mSkill_68_Value = 0.0f;
                        }
                    }
                }
            }
        }

        // Skill_80 and Skill_81 are read from the third skill slot only.
        if (mSkillKey_3 == "Skill_80")
        {
            float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_80", "SkillPer"));
            skillValue = skillValue * 0.01f;
            skillValue = Mathf.Ceil(skillValue / 0.01f) * 0.01f;

            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    csHeroBase hScript = mHeroList[i].GetComponent<csHeroBase>();
                    hScript.mSkill80HealAdd = hScript.mSkill80HealAdd - skillValue;
                }
            }
        }

        if (mSkillKey_3 == "Skill_81" || mSkillKey_3 == "Skill_81")
        {
            bool mSkill = false;
            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    if (mHeroList[i] != gameObject)
                    {
                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_3 == "Skill_81" || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_3 == "Skill_81")
                        {
                            mSkill = true;
                        }
                    }
                }
            }

            // With no other Skill_81 holder, the controller's attack-speed setting is called with
            // false once for each other hero in the list.
            if (mSkill == false)
            {
                for (int i = 0; i < mHeroList.Count; i++)
                {
                    if (mHeroList[i] != null)
                    {
                        if (mHeroList[i] != gameObject)
                        {
                            if (mMainController.mEnemyCreateController != null)
                            {
                                mMainController.mEnemyCreateController.EnemyAttSpdDonwSetting(false);
                            }
                            else if (mMainController.mWantedController != null)
                            {
                                mMainController.mWantedController.EnemyAttSpdDonwSetting(false);
                            }
                            else if (mMainController.mPvpController != null)
                            {
                                if (_enemy == true)
                                {
                                    mMainController.mPvpController.HeroAttSpdDwonSetting(false);
                                }
                                else
                                {
                                    mMainController.mPvpController.EnemyAttSpdDonwSetting(false);
                                }
                            }
                        }
                    }
                }
            }
        }

        // When Hero_71, Hero_63 or Hero_67 leaves, the damage bonus of heroes holding the matching
        // Skill_36, Skill_38 or Skill_39 drops to zero.
        if (mHeroKey == "Hero_71")
        {
            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    if (mHeroList[i] != gameObject)
                    {
                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_36" || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_36")
                        {
                            mHeroList[i].GetComponent<csHeroBase>().mDamageUpSkill = 0.0f;
                        }
                    }
                }
            }
        }
        else if (mHeroKey == "Hero_63")
        {
            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    if (mHeroList[i] != gameObject)
                    {
                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_38" || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_38")
                        {
                            mHeroList[i].GetComponent<csHeroBase>().mDamageUpSkill = 0.0f;
                        }
                    }
                }
            }
        }
        else if (mHeroKey == "Hero_67")
        {
            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i] != null)
                {
                    if (mHeroList[i] != gameObject)
                    {
                        if (mHeroList[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_39" || mHeroList[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_39")
                        {
                            mHeroList[i].GetComponent<csHeroBase>().mDamageUpSkill = 0.0f;
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region OnAttackSetting

    /// <summary>
    /// AttackTiming and AttackEnd are empty here, and nothing in this class calls them.
    /// </summary>
    public virtual void AttackTiming()
    {
    }

    public virtual void AttackEnd()
    {
    }

    /// <summary>
    /// Walks toward mMoveTargetPos by Time.deltaTime × speed per call, so speed is in world units
    /// per second when called once a frame. Speed-up and the skill speed-up each double it, e.g.
    /// 0.5 becomes 2.0. A full gold meter without mGoldMaxMoveSpeed replaces it with 0.3, or twice
    /// that under speed-up.
    /// </summary>
    public virtual void MoveToTartget()
    {
        if (mMoveState == true)
        {
            if (mWhirlwindState == false)
            {
                mAnimation.PlayMove();
                mIsAttack = false;
                if (IsInvoking("SettingAttack") == true)
                {
                    CancelInvoke("SettingAttack");
                }
                // Locks the destination to the hero's own height, so movement is horizontal even
                // when the release point was higher up.
                mMoveTargetPos.y = transform.position.y;
                if (mMoveTargetPos.x > transform.position.x)
                {
                    mDirection = true;
                    mCurrentDir = true;
                    transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                }
                else
                {
                    mDirection = false;
                    mCurrentDir = false;
                    transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                }

                float speed = mMoveSpeed;

                if (mSpeedUpState == true)
                {
                    speed = speed * 2.0f;
                }

                if (mSkillSpeedUp == true)
                {
                    speed = speed * 2.0f;
                }

                if (mMoney >= mMaxMoney && mGoldMaxMoveSpeed == false)
                {
                    if (mSpeedUpState == true)
                    {
                        speed = 0.3f * 2.0f;
                    }
                    else
                    {
                        speed = 0.3f;
                    }
                }

                Vector2 mPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mMoveTargetPos, Time.deltaTime * speed);

                transform.position = new Vector3(mPos.x, mPos.y, 0.0f);

                float dis = Vector2.Distance(transform.position, mMoveTargetPos);

                // On arrival the hero looks for a target if it has none; if it has one, it attacks
                // from where it stands.
                if (dis < 0.01f)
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
                        return;
                    }
                }

                // Range is checked on every call, so the hero stops and attacks as soon as the
                // target comes within mRange, before reaching the point.
                if (mSelectEnemy != null)
                {
                    float dis2 = Vector2.Distance(transform.position, mSelectEnemy.transform.position);
                    if (dis2 <= mRange)
                    {
                        mIsSelectEnemyMove = false;
                        mIsAttack = true;
                        mMoveState = false;
                        mRandomMoveState = false;
                        HeroAttack(mCurrentDir);
                    }
                }
                else
                {
                    // A chased target destroyed mid-walk compares as null, so the hero drops the
                    // chase and retargets.
                    if (mIsSelectEnemyMove == true)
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
    }

    /// <summary>
    /// Wanders while there is no target. Vector3.zero marks that no destination is set, so a random
    /// x in −1.4 to 1.4 at the hero's height is picked, and the hero walks toward it at a fixed 0.1
    /// units per second. FindTarget runs on every call, so an enemy coming within reach interrupts
    /// the wander.
    /// </summary>
    public virtual void MoveToRandom()
    {
        if (mRandomMoveState == true)
        {
            if (mWhirlwindState == false)
            {
                if (mSelectEnemy == null)
                {
                    mIsAttack = false;
                    mMoveState = false;

                    if (mMoveRandomPos == Vector3.zero)
                    {
                        mAnimation.PlayMove();
                        float randomValue = UnityEngine.Random.Range(-1.4f, 1.4f);
                        mMoveRandomPos = new Vector3(randomValue, transform.position.y, 0.0f);
                    }

                    if (mMoveRandomPos.x > transform.position.x)
                    {
                        mDirection = true;
                        mCurrentDir = true;
                        transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                    }
                    else
                    {
                        mDirection = false;
                        mCurrentDir = false;
                        transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                    }

                    Vector2 mPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mMoveRandomPos, Time.deltaTime * 0.1f);

                    transform.position = new Vector3(mPos.x, mPos.y, 0.0f);

                    float dis = Vector2.Distance(transform.position, mMoveRandomPos);

                    if (dis < 0.01f)
                    {
                        mRandomMoveState = false;
                        mMoveRandomPos = Vector3.zero;
                    }

                    FindTarget();
                }
            }
        }
    }

    /// <summary>
    /// Steers the whirlwind at 0.3 units per second. With a target it heads for the target's x with
    /// ±0.05 jitter. Without one it takes the nearest enemy of the active mode inside −1.68 to 1.68
    /// as the new target, or a random x when none qualifies. Reaching the spot zeroes the
    /// destination so the next call picks again.
    /// </summary>
    public virtual void WhirlwindMove()
    {
        if (mSelectEnemy != null)
        {
            if (mWhirldwindPos == Vector3.zero)
            {
                float pointX = mSelectEnemy.transform.position.x;
                float randomValue = UnityEngine.Random.Range(pointX - 0.05f, pointX + 0.05f);
                mWhirldwindPos = new Vector3(randomValue, transform.position.y, 0.0f);
            }

            if (mWhirldwindPos.x > transform.position.x)
            {
                mDirection = true;
                mCurrentDir = true;
                transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }

            Vector2 mPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mWhirldwindPos, Time.deltaTime * 0.3f);

            transform.position = new Vector3(mPos.x, mPos.y, 0.0f);

            float dis = Vector2.Distance(transform.position, mWhirldwindPos);

            if (dis < 0.01f)
            {
                mWhirldwindPos = Vector3.zero;
            }
        }
        else
        {
            if (mWhirldwindPos == Vector3.zero)
            {
                List<GameObject> eList = new List<GameObject>();
                if (mMainController.mEnemyCreateController != null)
                {
                    eList = mMainController.mEnemyCreateController.mEnemyContainer;
                }
                else if (mMainController.mWantedController != null)
                {
                    eList.Add(mMainController.mWantedController.mWantedObj);
                }
                else if (mMainController.mDragonController != null)
                {
                    eList.Add(mMainController.mDragonController.mDragonObj);
                }
                else if (mMainController.mPvpController != null)
                {
                    if (mWantedState == true)
                    {
                        eList = mMainController.mPvpController.mHeroObj;
                    }
                    else
                    {
                        eList = mMainController.mPvpController.mEnemyObj;
                    }
                }

                if (eList.Count > 0)
                {
                    float dis2 = 0.0f; ;
                    float minDis = 0.0f;

                    int index = 0;

                    bool stateCheck = false;

                    // The minimum starts at the first entry's distance even when it lies outside
                    // the band; a later entry wins only if it is inside the band and strictly
                    // closer.
                    minDis = Vector2.Distance(transform.position, eList[index].transform.position);

                    if (eList[0].transform.position.x > -1.68f)
                    {
                        if (eList[0].transform.position.x < 1.68f)
                        {
                            stateCheck = true;
                        }
                    }

                    for (int i = 1; i < eList.Count; i++)
                    {
                        if (eList[i].transform.position.x > -1.68f)
                        {
                            if (eList[i].transform.position.x < 1.68f)
                            {
                                dis2 = Vector2.Distance(transform.position, eList[i].transform.position);
                                if (dis2 < minDis)
                                {
                                    stateCheck = true;
                                    minDis = dis2;
                                    index = i;
                                }
                            }
                        }
                    }

                    if (stateCheck == true)
                    {
                        float pointX = eList[index].transform.position.x;
                        mWhirldwindPos = new Vector3(pointX, transform.position.y, 0.0f);
                        mSelectEnemy = eList[index];
                    }
                    else
                    {
                        float randomValue = UnityEngine.Random.Range(-1.4f, 1.4f);
                        mWhirldwindPos = new Vector3(randomValue, transform.position.y, 0.0f);
                    }
                }
                else
                {
                    float randomValue = UnityEngine.Random.Range(-1.4f, 1.4f);
                    mWhirldwindPos = new Vector3(randomValue, transform.position.y, 0.0f);
                }
            }

            if (mWhirldwindPos.x > transform.position.x)
            {
                mDirection = true;
                mCurrentDir = true;
                transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }

            Vector2 mPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mWhirldwindPos, Time.deltaTime * 0.3f);

            transform.position = new Vector3(mPos.x, mPos.y, 0.0f);

            float dis = Vector2.Distance(transform.position, mWhirldwindPos);

            if (dis < 0.01f)
            {
                mWhirldwindPos = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Acts only while not whirling, playing, alive and not already walking. Candidates are live,
    /// non-ore enemies within 2.0 units with x inside −1.7 to 1.7. The nearest one is attacked when
    /// in range and chased otherwise. With none, the hero starts to wander.
    /// </summary>
    public virtual void FindTarget()
    {
        if (mWhirlwindState == false)
        {
            if (mIsPlay == true)
            {
                if (mDie == false)
                {
                    if (mMoveState == false)
                    {
                        if (IsInvoking("SettingAttack") == true)
                        {
                            // Cancels a queued SettingAttack so it cannot fire against the
                            // previous target.
                            CancelInvoke("SettingAttack");
                        }

                        List<GameObject> mEnemyList = mMainController.mEnemyCreateController.mEnemyContainer;
                        List<int> gap = new List<int>();
                        List<float> dis = new List<float>();

                        if (mEnemyList.Count > 0)
                        {
                            for (int i = 0; i < mEnemyList.Count; i++)
                            {
                                if (mEnemyList[i] != null)
                                {
                                    csEnemyBase eBase = mEnemyList[i].GetComponent<csEnemyBase>();
                                    if (eBase.mDieState == false && eBase.mIsOre == false)
                                    {
                                        float dis2 = Vector2.Distance(transform.position, mEnemyList[i].transform.position);
                                        if (dis2 <= 2.0f)
                                        {
                                            if (mEnemyList[i].transform.position.x > -1.7f)
                                            {
                                                if (mEnemyList[i].transform.position.x < 1.7f)
                                                {
                                                    gap.Add(i);
                                                    dis.Add(dis2);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (gap.Count > 0)
                        {
                            int mEnemyIndex = 0;

                            // FindEnemy returns a position in the filtered lists, which gap then
                            // maps back to the container index.
                            int index = FindEnemy(dis, gap, 0);

                            mEnemyIndex = gap[index];
                            mSelectEnemy = mEnemyList[mEnemyIndex];
                            mMoveState = false;
                            mRandomMoveState = false;

                            float dis2 = Vector2.Distance(transform.position, mSelectEnemy.transform.position);

                            if (dis2 <= mRange)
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
                            // An ongoing wander keeps its destination, which matters because
                            // MoveToRandom calls this on every step.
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
    }

    /// <summary>
    /// Returns the position of the smallest distance, keeping the earlier one on ties, e.g. [1.2,
    /// 0.8, 0.8] gives 1. An empty or single-entry list returns _winIndex unchanged.
    /// </summary>
    public int FindEnemy(List<float> _dis, List<int> _index, int _winIndex = 0)
    {
        for (int i = 1; i < _dis.Count; i++)
        {

            if (_dis[_winIndex] > _dis[i])
            {
                _winIndex = i;
            }
        }
        return _winIndex;
    }

    /// <summary>
    /// Gives a chance-based flat bonus. The amount starts at 5 and grows with Item_03 and
    /// Item_2_02. For example, Item_03 level 2 with Value 3 and Value_Add 1 gives 9, and a 20%
    /// Item_2_02 adds 2 for 11. Random.Range(0, 100) on integers yields 0 to 99, so "&lt;= 5" hits
    /// 6 of 100 rolls. With Item_12 the threshold is its value plus 5. mAttackPlusAdd then scales
    /// the bonus with truncation.
    /// </summary>
    public virtual int AddDamage()
    {
        int damage = 0;

        string skillLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");

        string addLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");

        int per = 5;

        if (addLevel != "0")
        {
            int cLevel = int.Parse(addLevel);

            int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
            int addValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));

            addValue = addValue + (addValueAdd * (cLevel - 1));

            per = per + addValue;
        }

        int levelCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));
        if (levelCount > 0)
        {
            int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
            int addValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));
            if (levelCount > 1)
            {
                addValue += ((levelCount - 1) * addValueAdd);
            }

            float ap = (float)addValue * 0.01f;
            // Rounds the fraction up to a whole hundredth before it multiplies the bonus amount.
            ap = Mathf.Ceil(ap / 0.01f) * 0.01f;

            float apValue = per * ap;
            apValue = Mathf.Ceil(apValue);

            per = per + (int)Mathf.Ceil(apValue);
        }

        if (skillLevel != "0")
        {
            int levelValue = int.Parse(skillLevel);

            int curPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
            int addPer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));

            curPer = curPer + ((levelValue - 1) * addPer);

            int random = UnityEngine.Random.Range(0, 100);
            // Example: Item_12 at level 1 with Value 3 gives a threshold of 8, so rolls 0 to 8
            // hit, 9 chances in 100.
            curPer += 5;
            if (random <= curPer)
            {
                damage = per;
            }
        }
        else
        {
            int random = UnityEngine.Random.Range(0, 100);
            if (random <= 5)
            {
                damage = per;
            }
        }

        if (damage > 0 && mAttackPlusAdd > 0.0f)
        {
            damage = (int)(damage * mAttackPlusAdd);
        }

        return damage;
    }

    /// <summary>
    /// Called through Invoke by name, and cancelled by name in FindTarget, MoveToTarget and
    /// HeroThouch. It repeats the attack toward a live target, facing by x, and otherwise
    /// retargets.
    /// </summary>
    public virtual void SettingAttack()
    {
        if (mIsAttack == true)
        {
            if (mSelectEnemy != null)
            {
                if (mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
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

    #endregion

    #region OnSkillPlugins

    /// <summary>
    /// Ends the 0.1 second hit flash and clears the flag so the next hit can flash again.
    /// </summary>
    private void MaterialChange()
    {
        mMaterialChange = false;
        mRenderer.material = mDefaultMaterial;
    }

    /// <summary>
    /// Creates one stun marker just below the damage point and stops everything through ResetInfo;
    /// mIsPlay false keeps FindTarget inert. The 3 second timer restarts on each stun, so
    /// overlapping stuns last 3 seconds from the latest one.
    /// </summary>
    public virtual void StunSetting()
    {
        if (mStunObj == null)
        {
            mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn", string.Empty);

            Vector3 pos = mDamagePosition.transform.position;
            pos.y -= 0.2f;

            mStunObj.transform.position = pos;
        }

        ResetInfo();

        if (IsInvoking("RefreshStun") == true)
        {
            CancelInvoke("RefreshStun");
        }

        Invoke("RefreshStun", 3.0f);
    }

    /// <summary>
    /// Switches play back on and removes the marker. It retargets only when the hero is alive and
    /// no dragon skill state is active, and it also sets mIsAttackState true again, undoing
    /// AttackStop.
    /// </summary>
    public virtual void RefreshStun()
    {
        bool mDragonCheck = false;
        if (mMainController.mDragonController != null)
        {
            mDragonCheck = mMainController.mDragonController.mIsDragonSkillState;
        }

        mIsPlay = true;
        Destroy(mStunObj);

        if (mDragonCheck == false && mDie == false)
        {
            mIsAttackState = true;
            FindTarget();
        }
    }

    /// <summary>
    /// Runs 3 seconds after Dragon_B_SkillEnd. It switches play back on but retargets only when
    /// attacks are allowed.
    /// </summary>
    private void RefreshDragon_B_Skill()
    {
        mIsPlay = true;
        if (mIsAttackState == true)
        {
            FindTarget();
        }
    }

    public void Dragon_B_SkillEnd()
    {
        Invoke("RefreshDragon_B_Skill", 3.0f);
    }

    /// <summary>
    /// Each call cancels and restarts the timer, so the latest duration wins. The Invoke string
    /// must match DamageupStateOff exactly, including the lower-case u.
    /// </summary>
    public void DamageUpStateOn(float _time)
    {
        mDamageUpState = true;
        if (IsInvoking("DamageupStateOff") == true)
        {
            CancelInvoke("DamageupStateOff");
        }
        Invoke("DamageupStateOff", _time);
    }

    public void DamageupStateOff()
    {
        mDamageUpState = false;
    }

    /// <summary>
    /// Works only on a living hero with HP left. Reductions apply in this fixed order, each to the
    /// already reduced amount, each rounded up and never below 1: team cut, mDamageDown,
    /// mAllDamageDown, angel shield, whirlwind 70%, Skill_29, absolute defense 70%. Damage-up then
    /// raises the result. Example: 1000 with 0.1 and then 0.2 gives 720, and a whirlwind leaves
    /// 216.
    /// </summary>
    public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0.0f, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
    {
        if (mDie == false && mCurrHp > 0)
        {
            // The damage-up state starts before the reductions, so this same hit already takes the
            // increase below.
            if (_damageUp == true)
            {
                float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));

                DamageUpStateOn(skillValue);
            }

            // The flag stops overlapping hits from queuing several restores.
            if (mMaterialChange == false)
            {
                mMaterialChange = true;
                mRenderer.material = mHitMaterial;
                Invoke("MaterialChange", 0.1f);
            }
            if (_knockback == true && mIsKnockBack == false && mIsKnockBackState == true)
            {
                mIsAttack = false;
                mIsKnockBack = true;
                mMoveState = false;
                mRandomMoveState = false;

                // In dragon battles a knockback always pushes toward −x, whatever the facing.
                if (mMainController.mDragonController != null)
                {
                    KnockBackMove(true);
                }
                else
                {
                    KnockBackMove();
                }
            }
            if (_stun == true)
            {
                StunSetting();
            }

            if (mAllHitDamageSub > 0.0f)
            {
                float subPer = _damage * mAllHitDamageSub;
                subPer = Mathf.Ceil(subPer);
                _damage = _damage - (int)subPer;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mDamageDown > 0.0f)
            {
                float downPercent = mDamageDown;
                float calPer = _damage * downPercent;
                calPer = Mathf.Ceil(calPer);
                _damage -= (int)calPer;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAllDamageDown > 0.0f)
            {
                float downPercent = mAllDamageDown;
                float calPer = _damage * downPercent;
                calPer = Mathf.Ceil(calPer);
                _damage -= (int)calPer;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAngelShieldObj != null)
            {
                float downPercent = mAngelValue;
                float calPer = _damage * downPercent;
                calPer = Mathf.Ceil(calPer);
                _damage -= (int)calPer;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mWhirlwindState == true)
            {
                float hitPer = 0.7f;
                float damagePer = _damage * hitPer;
                damagePer = Mathf.Ceil(damagePer);
                _damage -= (int)damagePer;
                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
            {
                float atkAdd = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_29", "SkillPer"));

                atkAdd = atkAdd * 0.01f;
                // Rounds the percent up to a tenth, e.g. SkillPer 25 gives 0.25 and then 0.3.
                atkAdd = Mathf.Ceil(atkAdd / 0.1f) * 0.1f;

                float damagePer = _damage * atkAdd;
                damagePer = Mathf.Ceil(damagePer);
                _damage -= (int)damagePer;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mAbsoluteObj != null)
            {
                // Reflection needs a source object and never answers a hit that is itself a
                // reflection (_reflect true), which stops two reflectors bouncing damage forever.
                // The source is read as a csEnemyBase.
                if (_reflect == false && _obj != null)
                {
                    int reflaceDamage = _damage;

                    float reflace = 0.3f;
                    // The attacker receives 70% of the damage after the earlier cuts, e.g. 200
                    // sends 140 back, while this hero then takes only 60.
                    float reDamage = reflaceDamage * reflace;
                    reDamage = Mathf.Ceil(reDamage);

                    reflaceDamage -= (int)reDamage;

                    if (reflaceDamage <= 0)
                    {
                        reflaceDamage = 1;
                    }

                    csEnemyBase eScript = _obj.GetComponent<csEnemyBase>();
                    eScript.SubHp(reflaceDamage, false, gameObject, true, false, 0.0f, false, 0, 0.0f, false, true, false, false);
                }

                float hitPer = 0.7f;
                float damagePer = _damage * hitPer;
                damagePer = Mathf.Ceil(damagePer);
                _damage -= (int)damagePer;

                if (_damage <= 0)
                {
                    _damage = 1;
                }
            }

            if (mDamageUpState == true)
            {
                float atkAdd = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));

                atkAdd = atkAdd * 0.01f;
                // Example: SkillPer 15 gives 0.15, rounded up to 0.2, so a 100 hit becomes 120.
                atkAdd = Mathf.Ceil(atkAdd / 0.1f) * 0.1f;

                float damagePer = _damage * atkAdd;
                damagePer = Mathf.Ceil(damagePer);

                _damage += (int)damagePer;
            }

            // With a shield object present, the whole hit is turned into healing through
            // ShieldHeal, so HP can only rise and the hero cannot die from this hit.
            if (mShieldObj != null)
            {
                ShieldHeal(_damage);
            }
            else
            {
                string damageState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                if (damageState == "Y")
                {
                    GameObject labelObj = null;

                    if (_cri == false)
                    {
                        labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", string.Empty);
                    }
                    else
                    {
                        labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", string.Empty);
                    }

                    labelObj.transform.parent = mMainController.mDamagePanel;
                    labelObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                    labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                    labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;

                    // The NGUI colour tag paints the number red.
                    labelObj.GetComponentInChildren<UILabel>().text = "[FF0000FF]" + _damage.ToString();
                }

                mCurrHp -= _damage;

                // Immortality holds HP at 1 before the clamp to 0 can act, so HeroDie is never
                // reached while it is on.
                if (mImmortalityOn == true && mCurrHp <= 0)
                {
                    mCurrHp = 1;
                }

                if (mCurrHp < 0)
                {
                    mCurrHp = 0;
                }

                if (mProgressController != null)
                {
                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                }

                if (mHeroButton != null)
                {
                    mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
                    mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
                    mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                    mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                    mHeroButton.mCurrentHpValue = mCurrentHpValue;
                    // Here the stored "CurrentHp_" string is written only when a hero button
                    // exists.
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
                }

                if (mCurrHp <= 0)
                {
                    HeroDie();
                }
            }
        }
    }

    /// <summary>
    /// Computes the destination once per knockback, using the zero marker, and pushes away from the
    /// facing: facing right moves toward −x, e.g. from 0.3 to 0.1. iTween moves only x, at
    /// mMoveSpeed + 0.5, then calls KnockBackMoveEnd on this object.
    /// </summary>
    public virtual void KnockBackMove(bool _dragon = false)
    {
        if (_dragon == true)
        {
            if (mKnockBackMove == Vector3.zero)
            {
                mKnockBackMove = new Vector3(transform.position.x - mKnockBackValue, transform.position.y, transform.position.z);
                if (mAnimation != null)
                {
                    mAnimation.PlayMove();
                }
            }
        }
        else
        {
            if (mCurrentDir == true)
            {
                if (mKnockBackMove == Vector3.zero)
                {
                    mKnockBackMove = new Vector3(transform.position.x - mKnockBackValue, transform.position.y, transform.position.z);
                    if (mAnimation != null)
                    {
                        mAnimation.PlayMove();
                    }
                }
            }
            else
            {
                if (mKnockBackMove == Vector3.zero)
                {
                    mKnockBackMove = new Vector3(transform.position.x + mKnockBackValue, transform.position.y, transform.position.z);
                    if (mAnimation != null)
                    {
                        mAnimation.PlayMove();
                    }
                }
            }
        }

        iTween.MoveTo(gameObject, iTween.Hash("x", mKnockBackMove.x, "Speed", mMoveSpeed + 0.5f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "KnockBackMoveEnd", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Clears the knockback and resumes. With a target still selected the chase continues toward
    /// the old mMoveTargetPos; otherwise the hero retargets.
    /// </summary>
    private void KnockBackMoveEnd()
    {
        mIsKnockBack = false;
        mKnockBackMove = Vector3.zero;
        if (mSelectEnemy == null)
        {
            FindTarget();
        }
        else
        {
            mMoveState = true;
        }
    }

    #endregion

    #region OnHealing

    /// <summary>
    /// Adds the amount straight to HP, clamped to max, with no bonuses and no check for death.
    /// </summary>
    public void ShieldHeal(int _damage)
    {
        int allDamage = _damage;

        string damageState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
        if (damageState == "Y")
        {
            GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
            startObj.transform.parent = mMainController.mDamagePanel;
            startObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            startObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
            startObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
            startObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
            startObj.GetComponent<UIFollowTarget>().mOnecFollow = true;

            startObj.GetComponentInChildren<UILabel>().text = "+ " + allDamage.ToString();
        }

        mCurrHp = mCurrHp + allDamage;

        if (mCurrHp > mMaxHp)
        {
            mCurrHp = mMaxHp;
        }

        if (mProgressController != null)
        {
            mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);

            if (mHeroButton != null)
            {
                mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
                mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
                mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                mHeroButton.mCurrentHpValue = mCurrentHpValue;
            }
        }
    }

    /// <summary>
    /// Both bonuses are taken from the original heal and added, not compounded. For example, 100
    /// with mAllHealAdd 0.2 and mSkill80HealAdd 0.1 gives 130, clamped to max HP. Dead heroes are
    /// skipped.
    /// </summary>
    public virtual void SkillHeal(int _heal)
    {
        if (mDie == false)
        {
            float heals = _heal;
            if (mAllHealAdd > 0.0f)
            {
                float value = mAllHealAdd;
                value = heals * value;
                value = Mathf.Ceil(value);

                _heal = _heal + (int)value;
            }
            if (mSkill80HealAdd > 0.0f)
            {
                float value = mSkill80HealAdd;
                value = heals * value;
                value = Mathf.Ceil(value);

                _heal = _heal + (int)value;
            }

            int mHeal = _heal;

            string damageState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (damageState == "Y")
            {
                GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                startObj.transform.parent = mMainController.mDamagePanel;
                startObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                startObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                startObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                startObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                startObj.GetComponent<UIFollowTarget>().mOnecFollow = true;

                startObj.GetComponentInChildren<UILabel>().text = "+ " + mHeal.ToString();
            }

            mCurrHp = mCurrHp + mHeal;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
            }

            if (mHeroButton != null)
            {
                mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
                mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
                mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                mHeroButton.mCurrentHpValue = mCurrentHpValue;
            }
        }
    }

    public virtual void NaturalHeal(int _heal, bool _wanted = false, bool _enemy = false)
    {
        if (mDie == false)
        {
            int healValue = _heal;
            // The extra is the truncated product of the original heal and mRefreshHpAdd, so 0 adds
            // nothing.
            healValue = (int)(_heal * mRefreshHpAdd);
            if (mSkill80HealAdd > 0.0f)
            {
                float value = mSkill80HealAdd;
                value = _heal * value;
                value = Mathf.Ceil(value);

                _heal = _heal + (int)value;
            }

            // Example: 50 with mRefreshHpAdd 0.5 and mSkill80HealAdd 0.2 gives 50 + 10 + 25 = 85.
            _heal = _heal + healValue;

            string damageState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (damageState == "Y")
            {
                GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                startObj.transform.parent = mMainController.mDamagePanel;
                startObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                startObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                startObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                startObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                startObj.GetComponent<UIFollowTarget>().mOnecFollow = true;

                startObj.GetComponentInChildren<UILabel>().text = "+ " + _heal.ToString();
            }

            int beforHp = mCurrHp;
            mCurrHp = mCurrHp + _heal;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            beforHp = mCurrHp - beforHp;

            if (mProgressController != null)
            {
                csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                if (mHeroButton != null)
                {
                    mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
                    mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
                    mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                    mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                    mHeroButton.mCurrentHpValue = mCurrentHpValue;
                }
            }
        }
    }

    /// <summary>
    /// Heals a share of the attack dealt. Skill_28 SkillPer is scaled and rounded up to a tenth.
    /// For example, 300 at 15 gives 0.2 and heals 60, and mSkill80HealAdd 0.1 raises it to 66.
    /// </summary>
    public virtual void SkillBloodSucking(int _atk)
    {
        if (mDie == false)
        {
            int atk = _atk;

            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_28", "SkillPer"));
            per = per * 0.01f;
            per = Mathf.Ceil(per / 0.1f) * 0.1f;

            atk = (int)(atk * per);

            if (mSkill80HealAdd > 0.0f)
            {
                float value = mSkill80HealAdd;
                value = atk * value;
                value = Mathf.Ceil(value);

                atk = atk + (int)value;
            }

            string damageState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (damageState == "Y")
            {
                GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                startObj.transform.parent = mMainController.mDamagePanel;
                startObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                startObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                startObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                startObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                startObj.GetComponent<UIFollowTarget>().mOnecFollow = true;

                startObj.GetComponentInChildren<UILabel>().text = "+ " + atk.ToString();
            }

            mCurrHp = mCurrHp + atk;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
            }

            if (mHeroButton != null)
            {
                mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
                mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
                mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                mHeroButton.mCurrentHpValue = mCurrentHpValue;
            }
        }
    }

    /// <summary>
    /// Heals exactly the given amount, with no bonuses, clamped to max HP.
    /// </summary>
    public virtual void SkillBlood(int _value, bool _wanted = false, bool _enemy = false)
    {
        if (mDie == false)
        {
            int heal = _value;

            string damageState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (damageState == "Y")
            {
                GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                startObj.transform.parent = mMainController.mDamagePanel;
                startObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                
                startObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                startObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                startObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                startObj.GetComponent<UIFollowTarget>().mOnecFollow = true;

                startObj.GetComponentInChildren<UILabel>().text = "+ " + heal.ToString();
            }

            mCurrHp = mCurrHp + heal;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            if (mProgressController != null)
            {
                mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
                csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
                if (mHeroButton != null)
                {
                    mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
                    mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
                    mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                    mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                    mHeroButton.mCurrentHpValue = mCurrentHpValue;
                }
            }
        }
    }

    #endregion

    #region OnMoneyPlugins

    /// <summary>
    /// Fills the gold meter. Overflow past mMaxMoney is discarded, and once the meter is full
    /// further calls do nothing until ResetMoney.
    /// </summary>
    public virtual void AddMoney(int _money)
    {
        if (mDie == false)
        {
            if (mMoney < mMaxMoney)
            {
                mMoney += _money;
                // Reaching full switches on mMoneyState and spawns one collect button that follows
                // the hero. The button's listener is this object, so pressing it calls
                // Listener("Money").
                if (mMoney >= mMaxMoney)
                {
                    mMoneyState = true;
                    Debug.Log("MoneyButton");
                    mMoney = mMaxMoney;

                    GameObject gold = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/MoneyButton", string.Empty);
                    gold.transform.parent = mMainController.mChestAnchor;
                    gold.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                    mMoneyButtonObj = gold;

                    gold.GetComponent<csDefaultButtonListener>().mListener = this;

                    gold.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    gold.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    gold.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
                }

                if (mMoney >= mMaxMoney)
                {
                    // With Skill_26 in the active or first slot, the gold is collected
                    // automatically 0.3 seconds later.
                    if (mSkillKey == "Skill_26" || mSkillKey_1 == "Skill_26")
                    {
                        Invoke("GetMoneyListener", 0.3f);
                    }
                }

                mProgressController.SetGoldProgressBar(mMaxMoney, mMoney);
            }
        }
    }

    /// <summary>
    /// Named target for that Invoke, because Invoke cannot pass the "Money" tag.
    /// </summary>
    private void GetMoneyListener()
    {
        Listener("Money");
    }

    /// <summary>
    /// Also clears mMoneyState, which ends the gold-only attack bonuses and the full-gold crawl.
    /// </summary>
    public virtual void ResetMoney()
    {
        mMoneyState = false;
        mMoney = 0;
        mProgressController.SetGoldProgressBar(mMaxMoney, mMoney);
    }

    #endregion

    #region OnActionSkills

    /// <summary>
    /// After _time seconds, SpeedUpEnd clears the skill speed-up and sets the animator back to 1.
    /// SpeedUpReset allows Skill_46 again 3 seconds later.
    /// </summary>
    public void SpeedUpSkillInvoke(int _time)
    {
        Invoke("SpeedUpEnd", _time);
    }

    private void SpeedUpEnd()
    {
        mSkillSpeedUp = false;
        mAnimation.mAnimator.speed = 1.0f;

        Invoke("SpeedUpReset", 3.0f);
    }

    private void SpeedUpReset()
    {
        mSkillSpeedUpState = true;
    }


    #endregion

    #region PvpFunctions

    /// <summary>
    /// mIsAttackState false keeps HeroThouch and RefreshDragon_B_Skill from retargeting. FindTarget
    /// does not check it, and RefreshStun sets it back to true.
    /// </summary>
    public void AttackStop()
    {
        mIsAttackState = false;
        mIsAttack = false;
        mAnimation.PlayIdel();
    }

    public virtual void AttackPlay()
    {
        mIsAttackState = true;
        FindTarget();
    }

    #endregion

    #region SubCaculatorFunction

    /// <summary>
    /// While mSkill84AttackUp is on, each call adds the integer Skill_84 SkillPer to the flat
    /// bonus. Only the first call starts the SkillTime timer, so calls before it ends stack the
    /// value without extending it.
    /// </summary>
    public void HeroAttUpSKill()
    {
        if (mSkill84AttackUp == true)
        {
            int skillAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_84", "SkillPer"));

            mSkill84AttackUpValue += skillAdd;

            float skilltime = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_84", "SkillTime"));

            if (IsInvoking("HeroAttackupSkillOff") == false)
            {
                Invoke("HeroAttackupSkillOff", skilltime);
            }
        }
    }

    /// <summary>
    /// Clears the flat bonus and calls HeroAttUpSKill again after 10 seconds, so the bonus comes
    /// and goes in a cycle as long as mSkill84AttackUp stays true.
    /// </summary>
    public void HeroAttackupSkillOff()
    {
        mSkill84AttackUpValue = 0;

        if (IsInvoking("HeroAttUpSKill") == false)
        {
            Invoke("HeroAttUpSKill", 10.0f);
        }
    }

    #endregion
}
