/*
 * Controls a boss dragon. While idle, it picks a short-range, long-range or all-screen attack from
 * where the heroes stand and a random roll. It takes damage through its own SubHp override, which
 * updates an HP bar and a percentage label. Update calls FindTarget only while mIsState is
 * "Default"; FindTarget sets it to "Attack", and DragonAttackEnd, scheduled after each attack,
 * sets it back. The all-screen attack depends on mType: R drops meteors on five of six zones, G
 * drops lingering ground zones, W fires seven thunder strikes at single zones, and B fires five
 * ice projectiles at random heroes. Each type ends in Attack_3_Come, which starts the landing
 * animation, and Attack_3_Come_End releases the heroes; the sequencing relies on Invoke by method
 * name, so renaming a method breaks its scheduling.
 */
using System.Collections.Generic;
using UnityEngine;

public class csEnemyDragonController : csEnemyBase
{
    public string mType = string.Empty;
    public csDragonMapController mController;
    public Animator mDragonAnim;
    private string mAnimationState = "Default";
    private string mAgoAttackType = string.Empty;
    private string mCurrentAttackType = string.Empty;

    /// <summary>
    /// These serialized delays, in seconds, separate the start of an animation or skill step from
    /// the playing of its sound effect.
    /// </summary>
    [SerializeField]
    private float mEffectAtkTime = 0.9f;
    [SerializeField]
    private float mEffectBrtTime = 0.3f;
    [SerializeField]
    private float mEffectIdleTime = 0.0f;
    [SerializeField]
    private float mEffectFlyTime = 0.0f;
    [SerializeField]
    private float mEffectComeTime = 0.0f;
    [SerializeField]
    private float mEffectMeteorTime = 0.0f;

    [SerializeField]
    private float mEffectIceTime = 0.0f;
    [SerializeField]
    private float mEffectThunderTime = 0.0f;

    public UISlider mDragonHpBar;
    public GameObject mBreathObj;
    public int mAtk_1;
    public int mAtk_2;
    public int mAtk_3;

    /// <summary>
    /// Gates Update: FindTarget runs only while this is "Default", and each attack path restores it
    /// through DragonAttackEnd.
    /// </summary>
    private string mIsState = "Default";

    /// <summary>
    /// The zone left empty by the R and G all-screen attacks; zones are indexed 0 to 5 through
    /// mTargetObj.
    /// </summary>
    private int mTargetSubIndex;
    private int mTargetSubIndex_1;

    public int mSkill_W_SelectIndex;
    public int mSkill_W_Count = 0;

    /// <summary>
    /// Counts the B-skill targetings in the current run; it is reset to 0 when a run ends.
    /// </summary>
    private int mDragon_B_SkillCount;
    public Vector3 mSkill_B_TargetPos = Vector3.zero;
    private int mDragon_B_SkillIndex;
    private GameObject mDragon_B_SkillWaning;

    /// <summary>
    /// Holds the G zones spawned by the latest Skill_G_Start; each is told to end in
    /// Attack_3_Come_End.
    /// </summary>
    private List<csDragon_G_SkillController> mSkill_G_Controller = new List<csDragon_G_SkillController>();

    public UILabel mHpPerLabel;
    
    void Update()
    {
        if ( mIsPlay == true )
        {
            if( mIsState == "Default" )
            {
                FindTarget();
            }
        }
    }

    /// <summary>
    /// Heroes within distance 1 of the dragon count as short-range targets and the rest as
    /// long-range ones. A non-empty left list on the map controller also enables long range, and a
    /// non-empty right list enables short range; these are the lists that BreathDamage and
    /// AttackTiming hit.
    /// </summary>
    public override void FindTarget()
    {
        if(mController.mHeroList.Count > 0 )
        {
            List<GameObject> tmpList = mController.mHeroList;

            bool tmpShort = false;
            bool tmpState = false;
            
            for( int i = 0; i < tmpList.Count; i++ )
            {
                float tmpDis = Vector2.Distance( this.transform.position, tmpList[ i ].transform.position );
                float tmpXposition = tmpList[ i ].transform.position.x;

                // Any hero in the list switches mIsState to "Attack", so Update stops re-choosing
                // until DragonAttackEnd.
                if( tmpDis <= 1 ) { tmpShort = true;  mIsState = "Attack"; }
                else { tmpState = true; mIsState = "Attack"; }
            }

            if( mDragonMapController.mLeftCharacter.Count > 0 ) { tmpState = true; }
            if( mDragonMapController.mRightCharacter.Count > 0 ) { tmpShort = true; }

            // Roll 0-99. A roll of 90 or more (10%) gives the all-screen attack regardless of
            // position. With both ranges available, below 50 is short and 50 to 89 is long;
            // otherwise the one available range is used. Example: roll 42 with only long-range
            // targets gives the breath attack.
            int tmpRandomState = Random.Range( 0, 100 );

            if( tmpRandomState >= 90 ) //전체 공격
            {
                mCurrentAttackType = "All";
                mAgoAttackType = "All";
                mDragonAnim.SetTrigger( "Attack_3" );
                Invoke( "EffectFly", mEffectFlyTime );

                // Heroes stop attacking for the whole all-screen attack, until Attack_3_Come_End
                // restarts them.
                HeroAttackStop();
            }
            else if( tmpShort == true && tmpState == true )
            {
                if( tmpRandomState < 50 )  //근거리
                {
                    mCurrentAttackType = "Short";
                    mAgoAttackType = "Short";
                    mDragonAnim.SetTrigger( "Attack_2" );
                    Invoke( "EffectAtk", mEffectAtkTime );
                }
                else  // 원거리
                {
                    mCurrentAttackType = "Long";
                    mAgoAttackType = "Long";
                    mDragonAnim.SetTrigger( "Attack_1" );
                    Invoke( "EffectBrt", mEffectBrtTime );
                }
            }
            else if(tmpShort == true)
            {
                mCurrentAttackType = "Short";
                mAgoAttackType = "Short";
                mDragonAnim.SetTrigger( "Attack_2" );
                Invoke( "EffectAtk", mEffectAtkTime );
            }
            else if( tmpState == true )
            {
                mCurrentAttackType = "Long";
                mAgoAttackType = "Long";
                mDragonAnim.SetTrigger( "Attack_1" );
                Invoke( "EffectBrt", mEffectBrtTime );
            }
        }
        else
        {
            if( mAnimationState != "Default" )
            {
                mDragonAnim.SetTrigger( "Default" );
                mAnimationState = "Default";
            }     
        }
    }

    void EffectFly()
    {
        csBGMManager.PlayEffect( "Snd_Fly" );
    }

    void EffectAtk()
    {
        csBGMManager.PlayEffect( "Snd_Atk" );
    }

    void EffectBrt()
    {
        csBGMManager.PlayEffect( "Snd_Brt" );
    }

    void EffectIdle()
    {
        csBGMManager.PlayEffect( "Snd_Ide" );
    }

    void EffectCome()
    {
        csBGMManager.PlayEffect( "Snd_Lnd" );
    }

    void EffectMeteor()
    {
        csBGMManager.PlayEffect( "Sound_1_13_skill_meteo" );
    }

    void EffectIce()
    {
        csBGMManager.PlayEffect( "Snd_Fall" );
    }

    void EffectThunder() 
    {
        csBGMManager.PlayEffect( "Sound_1_12_skill_thunder" );
    }


    /// <summary>
    /// Turns on the breath visual and starts the damage loop 0.3 s later. mIsAttack keeps the loop
    /// alive until Attack_1_End clears it.
    /// </summary>
    public void Attack_1_Start()
    {
        Debug.Log( "Dragon Breath Start" );
        mIsAttack = true;
        mBreathObj.SetActive( true );

        Invoke( "BreathDamage", 0.3f );
    }

    /// <summary>
    /// Each tick hits every non-null hero in the map controller's left list with mAtk_2, then
    /// schedules itself again 0.3 s later.
    /// </summary>
    void BreathDamage()
    {
        if (mIsAttack)
        {
            List<csHeroBase> mTmpHero = mController.mLeftCharacter  ;

            for (int i = 0; i < mTmpHero.Count; i++)
            {
                if (mTmpHero[i] != null)
                {
                    mTmpHero[i].SubHp( mAtk_2, false, gameObject, false, false, 0.2f, false, 0, 0, false, false, false, false );
                }
            }
            Invoke( "BreathDamage", 0.3f );
        }
    }

    public void Attack_1_End()
    {
        Debug.Log( "Dragon Breath End" );
        mBreathObj.SetActive( false );
        mIsAttack = false;

        // Without this cancel, a restart before the queued tick fires would leave two damage loops
        // running at once.
        if( IsInvoking( "BreathDamage" ) )
        {
            CancelInvoke( "BreathDamage" );
        }
        // The dragon rests three seconds after the breath before FindTarget may choose again.
        Invoke( "DragonAttackEnd", 3.0f );

        Invoke( "EffectIdle", mEffectIdleTime );
    }


    /// <summary>
    /// The short-range strike hits every non-null hero in the map controller's right list with
    /// mAtk_1, then returns to choosing after 1.5 s.
    /// </summary>
    public override void AttackTiming()
    {
        List<csHeroBase> mTmpHero = mController.mRightCharacter;

        for (int i = 0; i < mTmpHero.Count; i++)
        {
            if (mTmpHero[i] != null)
            {
                mTmpHero[i].SubHp( mAtk_1, false, gameObject, true, true, 0.2f, false, 0, 0, false, false, false, false );
            }
        }
        Invoke( "DragonAttackEnd", 1.5f );
    }

    /// <summary>
    /// Also sets the map controller's dragon-skill flag, which Attack_3_Come_End clears again.
    /// </summary>
    public void HeroAttackStop()
    {
        List<GameObject> tmpHero = mDragonMapController.mHeroList;

        for( int i = 0; i < tmpHero.Count; i++ )
        {
            if( tmpHero[ i ] != null )
            {
                tmpHero[ i ].GetComponent<csHeroBase>().AttackStop();
            }
        }
        mDragonMapController.mIsDragonSkillState = true;
    }

    public void Attack_3_Start()
    {
        // Random.Range with ints excludes the upper bound, so the spared zone is one of 0 to 3 and
        // zones 4 and 5 are always marked. The markers stay up for four seconds before the meteors
        // fall.
        if (mType == "R")
        {
            //6구역 안에 공격 범위를 나타내주는 이벤트
            mTargetSubIndex = Random.Range(0, 4);
            mTargetSubIndex_1 = Random.Range(0, 4);

            if (mTargetSubIndex_1 == mTargetSubIndex)
            {
                if (mTargetSubIndex_1 < 3) { mTargetSubIndex_1 += 1; }
                else { mTargetSubIndex_1 = 0; }
            }

            for (int i = 0; i < 6; i++)
            {
                if (i != mTargetSubIndex)
                {
                    mDragonMapController.mTargetObj[i].SetActive( true );
                }
            }

            Invoke( "Attack_3_EffectStart", 4.0f );
        }
        else if (mType == "W")
        {
            // One zone out of six is marked and struck 0.7 s later.
            mSkill_W_SelectIndex = Random.Range(0, 6 );
            mDragonMapController.mTargetObj[mSkill_W_SelectIndex].SetActive( true );

            Invoke( "DragonWSkill", 0.7f );
        }
        else if ( mType == "G")
        {
            //6구역 안에 공격 범위를 나타내주는 이벤트
            mTargetSubIndex = Random.Range(0, 4);
            mTargetSubIndex_1 = Random.Range(0, 4);

            if (mTargetSubIndex_1 == mTargetSubIndex)
            {
                if (mTargetSubIndex_1 < 3) { mTargetSubIndex_1 += 1; }
                else { mTargetSubIndex_1 = 0; }
            }

            for (int i = 0; i < 6; i++)
            {
                if (i != mTargetSubIndex)
                {
                    mDragonMapController.mTargetObj[i].SetActive( true );
                }
            }

            // The G zones drop 3.5 s after the markers appear.
            Invoke( "Skill_G_Start", 3.5f );
        }
        else if ( mType == "B" )
        {
            DragonBSkill();
        }
    }

    #region  Dargon_B_Skill

    void DragonBSkill()
    {
        // With no hero left, or only null entries, the dragon lands.
        if( mDragonMapController.mHeroList.Exists( h => h != null ) )
        {
            // Any index can be picked, null entries included; the Exists check guarantees a
            // non-null entry, so the reroll below ends.
            mDragon_B_SkillIndex = Random.Range(0, mDragonMapController.mHeroList.Count );

            // A null entry in the hero list makes it reroll at once by recursion.
            if( mDragonMapController.mHeroList[ mDragon_B_SkillIndex ] != null )
            {
                // The warning appears on the chosen hero and DragonBSkillStart removes it 1 s
                // later. That is before the next targeting at 1.7 s overwrites
                // mDragon_B_SkillWaning and mSkill_B_TargetPos.
                mDragon_B_SkillWaning = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/DragonWarningPanel" );
                mDragon_B_SkillWaning.transform.parent = mMainController.mAnchor_Center;
                mDragon_B_SkillWaning.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
                mDragon_B_SkillWaning.transform.position = mDragonMapController.mHeroList[ mDragon_B_SkillIndex ].transform.position;

                // The position is taken now, so the projectile flies to where the hero stood when
                // warned.
                mSkill_B_TargetPos = mDragonMapController.mHeroList[ mDragon_B_SkillIndex ].transform.position;

                Invoke( "DragonBSkillStart", 1.0f );

                ++mDragon_B_SkillCount;

                // Five targetings per run: the fifth brings the count to 5, which resets it and
                // lands the dragon 2 s later.
                if( mDragon_B_SkillCount < 5 )
                {
                    Invoke( "DragonBSkill", 1.7f );
                }
                else
                {
                    mDragon_B_SkillCount = 0;
                    Invoke( "Attack_3_Come", 2.0f );
                }
            }
            else
            {
                DragonBSkill();
            }
        }
        else
        {
            mDragon_B_SkillCount = 0;
            Invoke( "Attack_3_Come", 2.0f );
        }
    }

    void DragonBSkillStart()
    {
        if( mDragon_B_SkillWaning != null )
        {
            Destroy( mDragon_B_SkillWaning );
        }

        Invoke( "EffectIce", mEffectIceTime );

        GameObject tmpBSkill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "Skill/Dragon_B_Skill_Base" );
        // Every projectile starts from the same fixed point and flies to the stored target with
        // mAtk_3.
        tmpBSkill.transform.position = new Vector3( 1.2f, 1.2f, 0.0f );

        tmpBSkill.GetComponent<csDragonBSkill>().SkillSetting( mAtk_3, mSkill_B_TargetPos );
    }

    #endregion


    #region Dragon_W_Skill

    /// <summary>
    /// Counts the strikes; only Attack_3_Come resets the count.
    /// </summary>
    void DragonWSkill()
    {
        ++mSkill_W_Count;
        Invoke( "EffectThunder", mEffectThunderTime );

        GameObject tmpWSkill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "skill/Skill_DragonThunder" );
        // The strike sits at the marked zone's x on the y = 0 line. The back-reference lets it
        // report the heroes it caught to DragonWSkillEnd.
        tmpWSkill.transform.position = new Vector3( mDragonMapController.mTargetObj[ mSkill_W_SelectIndex ].transform.position.x, 0, 0 );
        tmpWSkill.GetComponent<csDragonWSkill>().mDragonController = this;

        mDragonMapController.mTargetObj[mSkill_W_SelectIndex].SetActive( false );
    }

    /// <summary>
    /// Damages each living hero the strike caught with mAtk_2. When nobody was hit, a new zone is
    /// chosen; otherwise the same zone is struck again. The count is checked after each strike, so
    /// seven strikes run: strike seven makes the count 7 and schedules Attack_3_Come.
    /// </summary>
    public void DragonWSkillEnd( List<GameObject> _hero )
    {
        if( _hero.Count > 0 )
        {
            for( int i = 0; i < _hero.Count; i++)
            {
                if( i < _hero.Count)
                {
                    if( _hero[ i ] != null )
                    {
                        csHeroBase tmpHero = _hero[ i ].GetComponent<csHeroBase>();

                        if( !tmpHero.mDie )
                        {
                            tmpHero.SubHp( mAtk_2, false, gameObject, false, false, 0.0f, true, 0, 0, false, false, false, false );
                        }
                    }
                }
            }
        }
        else
        {

            mSkill_W_SelectIndex = Random.Range( 0, 6 );
        }


        if( mSkill_W_Count < 7 )
        {
            Invoke( "ReWarning", 0.7f );
        }
        else
        {
            Invoke( "Attack_3_Come", 2.0f );
        }
    }

    /// <summary>
    /// Shows the marker for the current zone and strikes it 0.7 s later, the same timing as the
    /// first strike.
    /// </summary>
    public void ReWarning()
    {
        mDragonMapController.mTargetObj[mSkill_W_SelectIndex].SetActive( true );
        Invoke( "DragonWSkill", 0.7f );
    }

    #endregion

    /// <summary>
    /// Spawns a meteor above each marked zone at y 1.0 and sends it to that zone's x at y 0 with
    /// mAtk_3. When the camera's orthographic size is above 1.3, fixed x positions replace the
    /// markers' x.
    /// </summary>
    void Attack_3_EffectStart()
    {
        for (int i = 0; i < 6; i++)
        {
            if (i != mTargetSubIndex)
            {
                // Scheduled once per meteor, so five sound calls are queued for the same moment.
                Invoke( "EffectMeteor", mEffectMeteorTime );

                GameObject tmpMeteor = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Dragon");

                Vector3 tmpvec = mDragonMapController.mTargetObj[i].transform.position;

                if( mMainCam.orthographicSize > 1.3f )
                {
                    if( i == 0 ) { tmpvec.x = -1.4f; }
                    else if( i == 1 ) { tmpvec.x = -0.8f; }
                    else if( i == 2 ) { tmpvec.x = -0.3f; }
                    else if( i == 3 ) { tmpvec.x = 0.3f; }
                    else if( i == 4 ) { tmpvec.x = 0.8f; }
                    else if( i == 5 ) { tmpvec.x = 1.4f; }
                }

                tmpMeteor.transform.position = new Vector3(tmpvec.x, 1.0f, 0.0f);

                tmpvec.y = 0.0f;

                tmpMeteor.GetComponent<csDragonMeteorController>().ShowMeteor(gameObject, tmpvec, mAtk_3);
            }
        }

        // All six markers are hidden, including the spared one that was never shown.
        for (int i = 0; i < 6; i++)
        {
            mDragonMapController.mTargetObj[i].SetActive( false );
        }

        Invoke( "Attack_3_Come", 2.0f );
    }

    /// <summary>
    /// Resetting the W strike count lets the next W run fire seven strikes again.
    /// </summary>
    public void Attack_3_Come()
    {
        mSkill_W_Count = 0;
        mDragonAnim.SetTrigger( "Attack_3_End" );
        Invoke( "EffectCome", mEffectComeTime );
    }

    /// <summary>
    /// Ends the all-screen attack. G zones are told to finish in 3 s, and the dragon-skill flags on
    /// the map controller and on each non-null hero are cleared. Heroes without a stun object
    /// resume attacking, and FindTarget may run again 3 s later.
    /// </summary>
    public void Attack_3_Come_End()
    {
        if( mType == "R" )
        { 
            mDragonMapController.mIsDragonSkillState = false;
        }
        else if( mType == "G" )
        {
            for( int i = 0; i < mSkill_G_Controller.Count; i++ )
            {
                mSkill_G_Controller[ i ].SkillEndSetting( 3.0f );
            }
        }

        mDragonMapController.mIsDragonSkillState = false;

        List<GameObject> tmpHero = mDragonMapController.mHeroList;

        for (int i = 0; i < tmpHero.Count; i++)
        {
             // Null or destroyed entries are skipped, as in the other hero loops.
             if( tmpHero[ i ] == null ) { continue; }
             tmpHero[ i ].GetComponent<csHeroBase>().mIsDragonSkillState = false;

            if( tmpHero[ i ].GetComponent<csHeroBase>().mStunObj == null )
            {
                tmpHero[ i ].GetComponent<csHeroBase>().AttackPlay();
            }
        }
        Invoke( "DragonAttackEnd", 3.0f );
    }

    void Skill_G_Start()
    {
        // Only this run's zones are kept, so Attack_3_Come_End ends just those.
        mSkill_G_Controller.Clear();

        for (int i = 0; i < 6; i++)
        {
            if (i != mTargetSubIndex)
            {
                Invoke( "EffectMeteor", mEffectMeteorTime );

                GameObject tmpG_skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Dragon_G_Skill_Base");

                Vector3 tmpvec = mDragonMapController.mTargetObj[i].transform.position;

                if( mMainCam.orthographicSize > 1.3f )
                {
                    if( i == 0 ) { tmpvec.x = -1.4f; }
                    else if( i == 1 ) { tmpvec.x = -0.8f; }
                    else if( i == 2 ) { tmpvec.x = -0.3f; }
                    else if( i == 3 ) { tmpvec.x = 0.3f; }
                    else if( i == 4 ) { tmpvec.x = 0.8f; }
                    else if( i == 5 ) { tmpvec.x = 1.4f; }
                }

                tmpG_skill.transform.position = new Vector3(tmpvec.x, 1.0f, 0.0f);

                tmpvec.y = 0.0f;

                // Setting starts each zone moving toward its zone's x at y 0. The map controller
                // reference gives SkillEnd the full hero list.
                tmpG_skill.GetComponent<csDragon_G_SkillController>().Setting( tmpvec, mAtk_3 );
                tmpG_skill.GetComponent<csDragon_G_SkillController>().mDragonController = mDragonMapController;
                mSkill_G_Controller.Add( tmpG_skill.GetComponent<csDragon_G_SkillController>() );
            }
        }

        for (int i = 0; i < 6; i++)
        {
            mDragonMapController.mTargetObj[i].SetActive( false );
        }

        // The landing starts 1 s after the zones spawn, and the zones end 3 s after
        // Attack_3_Come_End.
        Invoke( "Attack_3_Come", 1.0f );
    }

    void DragonAttackEnd()
    {
        mIsState = "Default";
    }

    /// <summary>
    /// Starting the boost again cancels the pending switch-off, so the latest duration wins: On(5)
    /// at t=0 then On(2) at t=4 ends the boost at t=6, not t=5.
    /// </summary>
    void DamageUpStateOn( float _time )
    {
        mDamageUpState = true;

        if( IsInvoking( "DamageupStateOff" ) )
        {
            CancelInvoke( "DamageupStateOff" );
        }
        Invoke( "DamageupStateOff", _time );
    }

    void DamageupStateOff()
    {
        mDamageUpState = false;
    }



    /// <summary>
    /// Applies a hit in this order: a possible stun and silence, type-based damage reduction, the
    /// damage-up boost and an optional floating number, then the HP change, the HP bar and the
    /// death check.
    /// </summary>
    public override void SubHp( int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false )
    {
        //마법,독,출혈,실드는 무시해서 들어옴
        if( mDieState == false )
        {
            // A stun attempt is made only when the dragon is not already stunned, has no shield
            // and is not in stun delay; StunSetting receives the hit's stun flag.
            if( mIsStun == false && mShieldObj == null && !mStunDelay )
            {
                StunSetting( _stun );
            }

            if( _silence )
            {
                EnemySilence();
            }

            if( !_ignore )
            {
                // With _type true the reduction factor is mDamageDown, otherwise mMagicDamageDown.
                // The factor minus _down, floored at 0, is multiplied by the damage, rounded up
                // and subtracted. Example: 100 damage, factor 0.3 and _down 0.1 give 0.2, so 20 is
                // removed and 80 remains. A factor of exactly 0 removes nothing.
                float tmpDownValue = _damage;

                if( _type )
                {
                    if( mDamageDown != 0 )
                    {
                        float tmpPer = mDamageDown;

                        if( _down > 0 )
                        {
                            tmpPer -= _down;
                        }
                        if( tmpPer < 0 )
                        {
                            tmpPer = 0;
                        }

                        tmpDownValue *= tmpPer;
                        tmpDownValue = Mathf.Ceil( tmpDownValue );
                    }
                    else
                    {
                        tmpDownValue = 0;
                    }
                }
                else
                {
                    if( mMagicDamageDown != 0 )
                    {
                        float tmpPer = mMagicDamageDown;

                        if( _down > 0 ) { tmpPer -= _down; }
                        if( tmpPer < 0 ) { tmpPer = 0; }
                        tmpDownValue *= tmpPer;
                        tmpDownValue = Mathf.Ceil( tmpDownValue );
                    }
                    else { tmpDownValue = 0; }
                }

                _damage -= (int)tmpDownValue;
            }

            if( mDamageUpState )
            {
                // The boost percentage from the item data becomes a fraction rounded up to the
                // next tenth: 35 becomes 0.35, then 0.4, so 80 damage gains 32 and becomes 112.
                float tmpUp = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo( "Skill", "Skill_79", "SkillPer" ) );
                tmpUp = tmpUp * 0.01f;
                tmpUp = Mathf.Ceil( tmpUp / 0.1f ) * 0.1f;

                float tmpUpValue = _damage * tmpUp;
                tmpUpValue = Mathf.Ceil( tmpUpValue );

                _damage += (int)tmpUpValue;
            }

            // A negative result is clamped to 0 before it reaches the label or HP.
            if( _damage < 0 ) { _damage = 0; }

            //Show Damage Text On Screen
            if( this.transform.position.x > -1.65f && this.transform.position.x < 1.65f ) //크리티컬,노말, 힐은 구별해야함
            {
                // Floating numbers appear only when the dragon's x is inside -1.65 to 1.65 and the
                // stored DamageLabelState setting is "Y".
                string tmpLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                
                if (tmpLabelState == "Y")
                {
                    GameObject tmpDamageLabel = null;

                    if (mShieldObj == null)
                    {
                        if (_cri)
                        {
                            tmpDamageLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable");
                        }
                        else
                        {
                            tmpDamageLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel");
                        }
                    }
                    else
                    {
                        tmpDamageLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel");
                    }
                    tmpDamageLabel.transform.parent = mMainController.mDamagePanel;
                    tmpDamageLabel.transform.localScale = new Vector3(1, 1, 1);

                    tmpDamageLabel.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
                    tmpDamageLabel.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
                    tmpDamageLabel.GetComponent<UIFollowTarget>().target = mDamagePos.transform;
                    tmpDamageLabel.GetComponent<UIFollowTarget>().mOnecFollow = true;

                    // _plus is shown in red after the main amount, and it is also added to the HP
                    // change below.
                    if (_plus > 0)
                    {
                        tmpDamageLabel.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
                    }
                    else
                    {
                        tmpDamageLabel.GetComponentInChildren<UILabel>().text = _damage.ToString();
                    }
                }
            }

            // With a shield object, the hit heals by the same amount, capped at mMaxHp.
            if (mShieldObj == null)
            {
                mCurrHp -= (_damage + _plus);
            }
            else
            {
                mCurrHp += (_damage + _plus);
            }

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            mDragonHpBar.value = ( float ) mCurrHp / ( float ) mMaxHp;

            // The percentage text truncates: 1234 of 5000 HP gives 0.2468 on the bar and "24%".
            int tmpHpPer = ( int ) ( mDragonHpBar.value * 100.0f );
            mHpPerLabel.text = tmpHpPer.ToString() + "%";

            if ( mCurrHp <= 0 )
            {
                // For a boss, the Boss_Skill_7 setting is reset and pending boss-skill calls are
                // cancelled before it dies.
                if( mIsBoss )
                {
                    csPlayerSecure.GetInstance().SetString( "Boss_Skill_7", "N" );
                    mMainController.mEnemyCreateController.BossSkillSilenceEnd();

                    if( IsInvoking( "BossSkil_7_End" ) ) { CancelInvoke( "BossSkil_7_End" ); }
                    if( IsInvoking( "BossSkill" ) )
                    {
                        CancelInvoke( "BossSkill" );
                    }
                }

                mCurrHp = 0;
                EnemyDie( false );
            }
        }
    }
}
