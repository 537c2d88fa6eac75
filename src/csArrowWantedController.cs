/*
 * Drives a projectile fired by a hero: while mIsPlay is set, Update moves it toward mTargetPos and
 * removes it on arrival, and a 2D trigger contact inside a horizontal band computes damage from
 * mAttack and the owning hero's bonus fields and applies it. Percentage bonuses are each taken
 * from the unmodified base attack and summed, and the critical bonus is added last. The mType
 * string chooses a direct hit or a magic burst that can splash nearby targets. mHeroController
 * must be assigned before any contact, because every hit reads its state.
 */
using UnityEngine;
using System.Collections.Generic;

public class csArrowWantedController : MonoBehaviour 
{
	public GameObject mHeroObj;
	public Animator mCamAnim;
	public csHeroBase mHeroController;
	/// <summary>
	/// "Long" and "Bullet" hit directly; any other value, including the empty default, takes the
	/// magic path that uses mMagicAnim.
	/// </summary>
	public string mType = string.Empty;
	public int mAttack;
	public bool mIsPlay; 
	/// <summary>
	/// Local units per second, scaled by Time.deltaTime in MoveArrow.
	/// </summary>
	public float mSpeed = 0.8f;
	/// <summary>
	/// Critical chance in percent, compared against a 0 to 100 roll and capped at 90 once the
	/// hero's bonuses are added.
	/// </summary>
	public float mCri;
	public Vector3 mTargetPos = Vector3.zero;
	public Animator mMagicAnim;
	public ParticleSystem mMagicParticle;
	/// <summary>
	/// When true, a Long or Bullet projectile is not destroyed on contact and can go on to hit
	/// further targets.
	/// </summary>
	public bool mIsPass;
	public bool mSilence;
	public bool mDamageUp;
	
	void Update() 
	{
		if( mIsPlay )
		{
			MoveArrow(); 
		}	
	}
	
	public void MoveArrow()
	{
		// Only x and y are used, so mTargetPos.z is ignored and z is forced to 0; MoveTowards
		// never overshoots, so the projectile lands exactly on the target point.
		Vector2 transform = Vector2.MoveTowards(new Vector3(this.transform.localPosition.x, this.transform.localPosition.y), mTargetPos, Time.deltaTime * mSpeed);
		this.transform.localPosition = new Vector3(transform.x, transform.y, 0); 
		float dist = Vector2.Distance(this.transform.localPosition, mTargetPos);
		// Arrival tolerance; without it float error could keep the projectile alive indefinitely.
		if( dist < 0.01f )
		{
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter2D(Collider2D other) 
	{
		string tag = "enemy";
		
		// In wanted state the projectile hunts objects tagged "hero" instead of "enemy"; walls are
		// always accepted.
		if( mHeroController.mWantedState )
		{
			tag = "hero"; 
		}
		
		if( other.tag == tag || other.tag == "Wall" )
		{
			// Contacts are processed only when the collider's world x lies strictly between -1.7
			// and 1.7; outside that band the projectile ignores the contact and keeps moving.
			if( other.transform.position.x > -1.7f ) 
			{
				if( 1.7  > other.transform.position.x ) 
				{
					float rand = Random.Range(0f, 100f);

					int attack = mAttack;

					bool isCri = false;

					float cri = 0.5f;

					float cri2 = mCri;

					if( mHeroController.mAllCriAdd > 0 )
					{
						cri2 += mHeroController.mAllCriAdd; 
					}

					if( mHeroController.mAllCriAddSkill > 0 )
					{
						cri2 += (float)mHeroController.mAllCriAddSkill;
					}

					// Example: mCri 20 plus mAllCriAdd 10 gives 30, so a roll below 30 is
					// critical; a sum of 120 would be clamped to 90.
					if( cri2 > 90 )
					{
						cri2 = 90;
					}

					int skillCriAdd = 0; 

					if( rand < cri2 )
					{
						//크리티컬일때 
						if( mHeroController.mAllCriValueAdd > 0 )
						{
							cri += mHeroController.mAllCriValueAdd; 
						}

						if( mHeroController.mSkill_50_CriAtkAdd > 0 ) 
						{
							cri += mHeroController.mSkill_50_CriAtkAdd; 
						}

						isCri = true;

						// The critical bonus uses the raw mAttack, so none of the later attack
						// bonuses increase it.
						skillCriAdd = (int)(mAttack * cri);
					}
					
					// Snapshot of the base attack; every percentage bonus below multiplies this
					// value, so bonuses add up rather than compound.
					int attack1 = attack; 
					
					//스킬 낫투로 어택 
					if( mHeroController.mSkill84AttackUpValue > 0 )
					{
						attack += mHeroController.mSkill84AttackUpValue; 
					}
					
					if( mHeroController.mSkill_51_AtkAdd > 0 && mHeroController.mMoneyState )
					{
						float value = mHeroController.mSkill_51_AtkAdd; 

						if( mHeroController.mAngelSkillOff ) 
						{
							value += mHeroController.mAngelSkillOffValue; 
						}
						
						float addAtk = attack1 * value;
						
						// Each bonus is rounded up, e.g. 100 * 0.123 = 12.3 becomes 13.
						addAtk = Mathf.Ceil(addAtk); 
						
						attack += (int)addAtk; 
					}
					
					// The block is also entered when only mAngelSkillOffValue is positive, but
					// that value is added only while mAngelSkillOff is set.
					if( mHeroController.mAllAttAdd > 0 || mHeroController.mAngelSkillOffValue > 0 )
					{
						float value = mHeroController.mAllAttAdd;

						if( mHeroController.mAngelSkillOff ) 
						{
							value += mHeroController.mAngelSkillOffValue; 
						}

						float addAtk = attack1 * value;
						
						addAtk = Mathf.Ceil(addAtk); 
						
						attack += (int)addAtk; 
					}
					
					
					if( mHeroController.mDamageUpSkill > 0 ) 
					{
						//스킬 명성 
						float addAtk = attack1 * mHeroController.mDamageUpSkill; 
						
						addAtk = Mathf.Ceil(addAtk); 
						
						attack += (int)addAtk; 
					}
						
					if( mHeroController.mMoneyState && mHeroController.mAllGoldMaxAttAdd > 0 ) 
					{
						float addAtk = attack1 * mHeroController.mAllGoldMaxAttAdd; 
						
						addAtk = Mathf.Ceil(addAtk); 
						
						attack += (int)addAtk; 
					}
					
					if( mHeroController.mDamageUp > 0 ) 
					{
						float addAtk = attack1 * mHeroController.mDamageUp; 
						
						addAtk = Mathf.Ceil(addAtk); 
						
						attack += (int)addAtk; 
					}
					
					if( mHeroController.mFriendAttAdd > 0 ) 
					{
						float addAtk = attack1 * mHeroController.mFriendAttAdd; 
						
						addAtk = Mathf.Ceil(addAtk); 
						
						attack += (int)addAtk; 
					}
					
					if( mHeroController.mMaxHp == mHeroController.mCurrHp && mHeroController.mHpMaxAtkAdd > 0 ) 
					{
						float addAtk = attack1 * mHeroController.mHpMaxAtkAdd; 
						
						addAtk = Mathf.Ceil(addAtk); 
						
						attack += (int)addAtk; 
					}

					string equipState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");

					if( equipState == "Y" )
					{
						// This multiplier applies to the accumulated attack, not the base, and
						// truncates: 115 * 0.15 gives 17.
						int newDamage = (int)((float)attack * 0.15);
						
						attack += newDamage; 
						
					}

					// Example: base 100 with a 0.15 attack bonus gives 115, the equip-state bonus
					// raises it to 132, and a critical with cri 0.7 adds 70 for 202.
					attack += skillCriAdd; 
					
					if( isCri )
					{
						GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty); 
						
						obj.transform.position = transform.position; 
						
						// The "Cri" trigger goes to whichever of the two controllers exists.
						if( mHeroController.mMainController.mWantedController != null )
						{
						mHeroController.mMainController.mWantedController.mMapAnim.SetTrigger("Cri"); 	
						}
						else if( mHeroController.mMainController.mPvpController != null )
						{
							mHeroController.mMainController.mPvpController.mMapAnim.SetTrigger("Cri"); 
						}
					}
					
					// The value returned by AddDamage is passed to SubHp as its hit-rate argument.
					int heroHitRate = mHeroController.AddDamage(); 

					

					csHeroBase controller = other.gameObject.GetComponent<csHeroBase>(); 

						if( mType == "Long" )
						{
							csBGMManager.PlayEffect("Sound_2_02_attack_punch"); 

							GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase", string.Empty); 
							
							obj.transform.position = other.gameObject.transform.position; 
							
							// Destroy takes effect at the end of the frame, so the SubHp call
							// below still runs.
							if( mIsPass == false ) 
							{
								Destroy(gameObject); 
							}	

							if( other.gameObject != null && mHeroController != null )
							{
								controller.SubHp(attack, isCri, mHeroController.gameObject, true, false, 0f, false, heroHitRate, 0, false, false, false, false); 
							}
						}	
						else if( mType == "Bullet" )
					{
						csBGMManager.PlayEffect("Sound_2_02_attack_punch"); 
						
						GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase", string.Empty); 
						
						obj.transform.position = other.gameObject.transform.position; 
						
						if( mIsPass == false ) 
						{
							Destroy(gameObject); 
						}	

						if( other.gameObject != null && mHeroController != null )
						{
							controller.SubHp(attack, isCri, mHeroController.gameObject, true, false, 0f, false, heroHitRate, 0 , false, false, mSilence, false); 
						}
					}
					else //지팡이 
					{
						csBGMManager.PlayEffect("Sound_2_03_attack_magic"); 

						mMagicAnim.SetTrigger("Boom"); 

						// Stops MoveArrow so the burst plays at the contact point.
						mIsPlay = false; 

						if( mHeroController.mMagicSplashDamage )
						{
							List<GameObject> enemyObj = new List<GameObject>();

							// In PvP the splash list is the side opposite to this hero's;
							// otherwise it is the single wanted object.
							if( mHeroController.mMainController.mPvpState )
							{
								if( mHeroController.mWantedState )
								{
									enemyObj = mHeroController.mMainController.mPvpController.mHeroObj;
								}
								else
								{
									enemyObj = mHeroController.mMainController.mPvpController.mEnemyObj;
								}
							}
							else
							{
								enemyObj.Add(mHeroController.mMainController.mWantedController.mWantedObj);
							}

							for( int i = 0; i < enemyObj.Count; i++ )
							{
								if( enemyObj[i] != null )
								{
									float hitDistance = Vector2.Distance(enemyObj[i].transform.position, other.gameObject.transform.position); 
								
									// Every listed target within 0.3 world units of the struck
									// collider takes full damage, including the struck target
									// itself when it is in the list.
									if( hitDistance <= 0.3f )
									{
										csHeroBase controller2 = enemyObj[i].GetComponent<csHeroBase>(); 
	                                      
										controller2.SubHp(attack, isCri, mHeroObj, false, false, 0f, false, heroHitRate, mHeroController.mEnemyResistDown, false, false, false, mDamageUp); 
									}
								}
							}
		
							// Magic projectiles are always removed after a hit, whatever mIsPass
							// holds.
							Destroy(gameObject); 
						}
						else
						{
							GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase", string.Empty); 
							
							obj.transform.position = other.gameObject.transform.position; 


							if( other.gameObject != null && mHeroController != null )
							{
								controller.SubHp(attack, isCri, mHeroController.gameObject, true, false, 0f, false, heroHitRate, 0 , false, false, false, mDamageUp); 
							}
							
							
							Destroy(gameObject); 
						}
					}
				
				}
			}
		}
	} 
}
