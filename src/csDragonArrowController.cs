/*
 * Moves a projectile in local space toward mTargetPos each frame while mIsPlay is set, and turns a
 * 2D trigger contact with a qualifying enemy into a damage call on that enemy's csEnemyBase.
 * Damage starts from mAttack. Percentage bonuses read from mHeroController are each computed from
 * that unmodified base, rounded up and summed. A pet bonus and then a critical bonus follow. mType
 * then picks the sound, the effect and whether the projectile is destroyed or stops for its magic
 * animation. mHeroController, and for magic shots mMagicAnim, must be assigned before any hit,
 * since the hit path dereferences them without checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDragonArrowController : MonoBehaviour
{
    public GameObject mHeroObj;
    /// <summary>
    /// Destination in the parent's local space; only x and y are used, because movement and the
    /// arrival check both work in 2D.
    /// </summary>
    public Vector3 mTargetPos = Vector3.zero;
    /// <summary>
    /// "Long" and "Bullet" hits behave identically; any other value takes the magic path in
    /// OnTriggerEnter2D.
    /// </summary>
    public string mType = string.Empty;
    /// <summary>
    /// Distance moved per second, since MoveArrow scales it by Time.deltaTime.
    /// </summary>
    public float mSpeed = 0.8f;
    public Animator mCamAnim;
    public csHeroBase mHeroController;
    public int mAttack;
    public bool mIsPlay;
    /// <summary>
    /// Critical chance in percent, compared against a roll in the range 0 to 100.
    /// </summary>
    public float mCri;
    public Animator mMagicAnim;
    public ParticleSystem mMagicParticle;

    /// <summary>
    /// When true, Long and Bullet shots survive a hit and keep flying; magic shots ignore it.
    /// </summary>
    public bool mIsPass;
    public bool mSilence;
    public bool mDamageUp;

    void Start()
    {

    }

    void Update()
    {
        // Magic hits clear this flag, so the projectile stops in place while its Boom animation
        // plays.
        if (mIsPlay == true)
            MoveArrow();
    }

    public void MoveArrow()
    {
        // z is dropped here and forced to 0 below, so the projectile always stays on the z = 0
        // plane of its parent.
        Vector2 v2Pos = Vector2.MoveTowards(new Vector2(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y), mTargetPos, Time.deltaTime * mSpeed);
        gameObject.transform.localPosition = new Vector3(v2Pos.x, v2Pos.y, 0);

        float fDis = Vector2.Distance(gameObject.transform.localPosition, mTargetPos);

        // MoveTowards never overshoots, so the projectile reaches this threshold exactly at the
        // target and is removed even if nothing was hit.
        if (fDis < 0.01f)
            Destroy(gameObject);     
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Hits are processed only when the collider is tagged enemy or Wall, is not flagged as
        // ore, and its world x lies strictly between -1.7 and 1.7.
        if (other.tag == "enemy" || other.tag == "Wall")
        {
            if (other.gameObject.GetComponent<csEnemyBase>().mIsOre != true)
            {
                if(other.transform.position.x > -1.7f)
                {
                    if(1.7f > other.transform.position.x)
                    {                        
                        bool bCri = false;
                        // The roll is uniform over 0 to 100. With fOrgCri = 30, about 30 percent
                        // of hits are critical.
                        float fCri = Random.Range(0.0f, 100.0f);
                        int iOrgAtk = mAttack;

                        // Base critical multiplier. With mAttack = 100 and no additions, a
                        // critical adds (int)(100 * 0.5) = 50.
                        float f50Cri = 0.5f;

                        float fOrgCri = mCri;
		                    	if(mHeroController.mAllCriAdd > 0f)
		                    	{
			                    	fOrgCri = fOrgCri + mHeroController.mAllCriAdd;
		                    	}
		                    	if(mHeroController.mAllCriAddSkill > 0d)
		                    	{
			                    	fOrgCri = fOrgCri + mHeroController.mAllCriAddSkill;
		                    	}

                        // Capping at 90 keeps at least a 10 percent chance of a normal hit,
                        // whatever the bonuses add up to.
                        if (fOrgCri > 90f) //치명적 추가 퍼센트
                            fOrgCri = 90f;

                        int l_add_cri = 0;
                        if (fCri < fOrgCri)
                        {
                            if (mHeroController.mAllCriValueAdd > 0)
                            {
                                f50Cri = f50Cri + mHeroController.mAllCriValueAdd;
                            }
                            if (mHeroController.mSkill_50_CriAtkAdd > 0f)
                            {
                                f50Cri = f50Cri + mHeroController.mSkill_50_CriAtkAdd;
                            }

                            bCri = true;
                            // The critical bonus is held apart and added only after the pet
                            // multiplier, so that 15 percent never scales it.
                            l_add_cri = (int)((float)(mAttack) * (f50Cri));
                         }

                         // Each percentage bonus below is taken from this unmodified snapshot, so
                         // the bonuses add up rather than compound. The flat mSkill84AttackUpValue
                         // is not part of their base.
                         int iOrgAttPer = iOrgAtk;
                         if (mHeroController.mSkill84AttackUpValue > 0)
                         {
                             iOrgAtk += mHeroController.mSkill84AttackUpValue;
                         }
                         if ( mHeroController.mSkill_51_AtkAdd > 0 && mHeroController.mMoneyState == true)
                         {
                            float l_add_j2 = mHeroController.mSkill_51_AtkAdd;

                            if (mHeroController.mAngelSkillOff == true)
                            {
                                l_add_j2 = l_add_j2 + mHeroController.mAngelSkillOffValue;
                            }

                            float temp_add = ((float)(iOrgAttPer)) * (l_add_j2);
                            // Rounding up means any positive fraction adds at least 1. For
                            // example, 100 * 0.123 = 12.3 adds 13.
                            temp_add = Mathf.Ceil(temp_add);
                            iOrgAtk += (int)temp_add;
                         }
                         // This branch can also run when mAllAttAdd is zero, as long as
                         // mAngelSkillOffValue is positive. The angel value is then added only if
                         // mAngelSkillOff is set.
                         if ( mHeroController.mAllAttAdd > 0 || mHeroController.mAngelSkillOffValue > 0)
                         {
                            float l_add_j2 = 0.0f;

                            l_add_j2 = mHeroController.mAllAttAdd;
                            if (mHeroController.mAngelSkillOff == true)
                            {
                                l_add_j2 = l_add_j2 + mHeroController.mAngelSkillOffValue;
                            }
                            float temp_add = ((float)(iOrgAttPer)) * (l_add_j2);
                            temp_add = Mathf.Ceil(temp_add);
                            iOrgAtk += (int)temp_add;
                         }
                         if ( mHeroController.mDamageUpSkill > 0 )
                         {
                            float temp_add = ((float)(iOrgAttPer)) * (mHeroController.mDamageUpSkill);
                            temp_add = Mathf.Ceil(temp_add);
                            iOrgAtk += (int)temp_add;
                         }
                         if ( mHeroController.mMoneyState == true && mHeroController.mAllGoldMaxAttAdd > 0) //황금시대 클로버 공격력 변경.
                         {
                             float temp_add = ((float)(iOrgAttPer)) * (mHeroController.mAllGoldMaxAttAdd);

                             temp_add = Mathf.Ceil(temp_add);
                             iOrgAtk += (int)temp_add;
                         }
                         if ( mHeroController.mDamageUp > 0 )
                         {
                             float temp_add = ((float)(iOrgAttPer)) * (mHeroController.mDamageUp);

                             temp_add = Mathf.Ceil(temp_add);
                             iOrgAtk += (int)temp_add;
                         }
                         csEnemyBase l_boss_w_j3 = other.gameObject.GetComponent<csEnemyBase>();
                         // Both full bosses and middle bosses receive the boss attack bonus.
                         if (l_boss_w_j3.mIsBoss == true || l_boss_w_j3.mIsMiddleBoss == true) //보스.
                         {
                             if ( mHeroController.mAllBossAttAdd > 0)
                             {
                                float temp_add = ((float)(iOrgAttPer)) * (mHeroController.mAllBossAttAdd);

                                temp_add = Mathf.Ceil(temp_add);

                                iOrgAtk += (int)temp_add;
                              }
                         }
                         if (mHeroController.mFriendAttAdd > 0)
                         {
                             float temp_add = ((float)(iOrgAttPer)) * (mHeroController.mFriendAttAdd);

                             temp_add = Mathf.Ceil(temp_add);

                             iOrgAtk += (int)temp_add;
                         }
                         // Applies only when current HP exactly equals max HP.
                         if (mHeroController.mMaxHp == mHeroController.mCurrHp && mHeroController.mHpMaxAtkAdd > 0)
			             {
				             //체력풀일때 주는 추가 공격력.
				             float temp_add = ((float)(iOrgAttPer)) * (mHeroController.mHpMaxAtkAdd);
				             temp_add = Mathf.Ceil(temp_add);
				             iOrgAtk += (int)temp_add;
			             }

			string str_48 = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
			if (str_48 == "Y")
			{
				// Unlike the other bonuses, this one scales the running total and truncates. With
				// a total of 130 it adds (int)19.5 = 19.
				iOrgAtk += (int)((float)iOrgAtk * (0.15));
		    }
				// Example: base 100, +15 from bonuses, then the pet adds 17 to make 132; a
				// critical adds its 50 last, for 182.
				iOrgAtk = iOrgAtk + l_add_cri;
							if (bCri == true) //치명타 이팩트 여부.
                            {
                            	// The critical effect spawns at the projectile's own position,
                            	// while the hit effects below spawn at the enemy's position.
                            	GameObject l_enemy_j = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri");
                            	l_enemy_j.transform.position = transform.position;
                            	mHeroController.mMainController.mDragonController.mMapAnim.SetTrigger("Cri");
			}
			// Computed once per hit and passed through unchanged to every SubHp call below.
			int l_add_damage = mHeroController.AddDamage();

            if (mType == "Long")
            {
                csBGMManager.PlayEffect("Sound_2_02_attack_punch");

                GameObject l_enemy_j = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
                l_enemy_j.transform.position = other.gameObject.transform.position;

                // Unity defers Destroy to the end of the frame, so the SubHp call below still runs
                // on this hit.
                if (mIsPass != true)
                    Destroy(gameObject);

                // The fourth argument is true for Long and Bullet hits and false on the magic
                // path. The last argument is always false here but carries mDamageUp for magic
                // hits.
                l_boss_w_j3.SubHp(iOrgAtk, bCri, mHeroObj, true, false, 0.0f, false, l_add_damage, mHeroController.mEnemyResistDown, false, false, false, false);
            }
            else if (mType == "Bullet")
            {
                csBGMManager.PlayEffect("Sound_2_02_attack_punch");

                GameObject l_enemy_j = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
                l_enemy_j.transform.position = other.gameObject.transform.position;

                if (mIsPass != true)
                    Destroy(gameObject);

                l_boss_w_j3.SubHp(iOrgAtk, bCri, mHeroObj, true, false, 0.0f, false, l_add_damage, mHeroController.mEnemyResistDown, false, false, false, false);
            }
            else
            {
                csBGMManager.PlayEffect("Sound_2_03_attack_magic");
                // The projectile is not destroyed on the splash path; it only stops moving and
                // triggers the Boom animation.
                mMagicAnim.SetTrigger("Boom");
                mIsPlay = false;

                if (mHeroController.mMagicSplashDamage == true) //마법 스플레시 데미지.
                {
                    List<GameObject> l_pEnemyList_j = new List<GameObject>();
                    // The candidate list holds only the dragon object, so the splash can damage at
                    // most that one target.
                    l_pEnemyList_j.Add(mHeroController.mMainController.mDragonController.mDragonObj);

                    for (int i_j = 0; i_j < l_pEnemyList_j.Count; i_j++)
                    {
                        if (l_pEnemyList_j[i_j] != null)
                        {
                            float l_dist_111 = Vector2.Distance(other.transform.position, l_pEnemyList_j[i_j].transform.position);

                            // Splash damage applies only when the dragon is within 0.3 world units
                            // of the collider that was hit.
                            if (l_dist_111 <= 0.3f)
                            {
                                csEnemyBase l_enemy_111 = l_pEnemyList_j[i_j].GetComponent<csEnemyBase>();

                                l_enemy_111.SubHp(iOrgAtk, bCri, mHeroObj, false, false, 0.0f, false, l_add_damage, mHeroController.mEnemyResistDown, false, false, false, mDamageUp);
                            }
                        }
                    }

                }
                else
                {
                    GameObject l_enemy_j = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
                    l_enemy_j.transform.position = other.gameObject.transform.position;

                    l_boss_w_j3.SubHp(iOrgAtk, bCri, mHeroObj, false, false, 0.0f, false, l_add_damage, mHeroController.mEnemyResistDown, false, false, false, mDamageUp);
                    // Without splash the magic shot is always destroyed after dealing its damage,
                    // whatever mIsPass says.
                    Destroy(gameObject);
                }
            }
                    }
                }
            }            
        }    
    }
}
