/*
 * Drives one enemy unit in a hero battle: it starts after a one-second delay, regenerates health
 * on a timer, picks a hero in a limited play area, moves until in range, and swings. On each swing
 * it rolls for either a normal hit or its special skill (mSkillKey). Every hit or skill shares one
 * crit roll and one bonus-attack calculation. SubHp runs incoming damage through reductions,
 * reflection, shields and immortality, then updates the HP bar and awards gold on death. Stun,
 * silence and the attack-end timers work by Invoke: each scheduled callback clears or re-sets the
 * shared state flags (mIsAttack, mMoveState, mRandomMoveState) that Update reads every frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy-side controller built on csHeroBase. Its targets and heal candidates both come from
/// mMainController.mWantedController.mHeroObj, and it reports its own death back to that
/// controller.
/// </summary>
public class csHeroEnemyController : csHeroBase 
{

	/// <summary>
	/// True while a stun is running. SubHp only applies a new stun when this is false, so stuns
	/// never stack or extend.
	/// </summary>
	public bool mIsStun;
	/// <summary>
	/// Health bar fill, always written as mCurrHp / mMaxHp after any HP change.
	/// </summary>
	public UISlider mHpSlider;
	/// <summary>
	/// Decides whether RefreshStun re-runs FindTarget when a stun wears off. StunSetting sets it
	/// back to true on every stun.
	/// </summary>
	public bool mStunFindTarget = true;

	/// <summary>
	/// Stun immunity flag. StunSetting sets it with the stun, and it stays true through the stun
	/// and the following 3 s window until DealyStun clears it.
	/// </summary>
	public bool mStunDelay;

	/// <summary>
	/// Seconds between two health regeneration ticks.
	/// </summary>
	private float mHpRefreshTime = 5f;
	/// <summary>
	/// Flat HP added on each regeneration tick, before clamping to mMaxHp.
	/// </summary>
	private int mRefreshHpValue = 500000;

	// Use this for initialization
	void Start () 
	{
		// Combat does not begin on spawn: StartUpdate runs one second later, and until then Update
		// and the trigger handler do nothing because mIsPlay is false.
		Invoke("StartUpdate", 1f);
	}
	
	/// <summary>
	/// Timed health regeneration that reschedules itself every mHpRefreshTime seconds for as long
	/// as mRefreshHp is true. Once mRefreshHp turns false the chain stops, and only a new Invoke
	/// restarts it.
	/// </summary>
	void DavilRefreshHp()
	{
		if(mRefreshHp)
		{
			if(mCurrHp < mMaxHp)
			{
				//필수 체력의 0.1%
				float trueRefreshHp = 0.01f;
				float mRefreshValue = mMaxHp * trueRefreshHp;
				mRefreshValue = Mathf.Ceil(mRefreshValue);
				mRefreshValue = mRefreshHpValue;
				// The tick adds mRefreshHpValue and then clamps, so with 500000 any unit with less
				// missing HP than that is refilled to full in one tick.
				mCurrHp += (int)mRefreshValue;
				
				if(mCurrHp > mMaxHp)
				{
					mCurrHp = mMaxHp;
				}		
				mHpSlider.value = (float)mCurrHp / (float)mMaxHp;	
				
				float percentage = mHpSlider.value;
				
				// The label shows the bar ratio truncated, not rounded: 0.999 becomes "99%".
				mWantedHpLabel.text = ((int)(percentage * 100)).ToString()+"%";	
			}
			else
			{
				mCurrHp = mMaxHp;
			}	
			
			// Rescheduled only inside the mRefreshHp check, so the timer keeps running at full
			// health as long as regeneration stays enabled.
			Invoke("DavilRefreshHp", mHpRefreshTime);
		}						
	}	

	/// <summary>
	/// Entry point of the combat loop. It enables Update and the trigger handler, arms the first
	/// regeneration tick, and makes the first target search.
	/// </summary>
	public override void StartUpdate () 
	{
		mIsPlay = true;		
		
		Invoke("DavilRefreshHp", mHpRefreshTime);
		
		FindTarget();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Per-frame work runs only while active and alive. The three movement modes are separate
		// flags, and each is checked independently every frame.
		if(mIsPlay && !mDie)
		{
			HeroThouch();

			if(mMoveState)
			{
				MoveToTartget();
			}
			if(mRandomMoveState)
			{
				MoveToRandom();				
			}
			if(mWhirlwindState)
			{
				WhirlwindMove(); 
			}
		}
	}
	
	/// <summary>
	/// Collision entry point. It either picks up a first target when idle, or stops a chase once
	/// the chased hero is reached. The -1.71..1.71 x check ignores heroes outside the playable
	/// band.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if(mIsPlay && !mIsAttack && !mDie)
		{
			if(other.tag == "hero")
			{
				float damageDist;

				//시작 함수
				if(!mMoveState)
				{
					// When idle with no target, the first hero to touch the trigger becomes the
					// target, and the unit turns to whichever side that hero is on.
					if(mSelectEnemy == null)
					{
						Vector3 enemyPos = other.gameObject.transform.position;
						if(enemyPos.x > -1.71f && enemyPos.x < 1.71f)
						{
							mSelectEnemy = other.gameObject;
							mMoveState = false;
							mRandomMoveState = false;
							if(other.gameObject.transform.position.x > transform.position.x)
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
					// During a chase, only contact with the chosen target counts. The range is
					// measured from localPosition to the stored mMoveTargetPos, not to the hero's
					// live position.
					if(mSelectEnemy != null)
					{
						Vector3 enemyPos = other.gameObject.transform.position;
						if(enemyPos.x > -1.71f && enemyPos.x < 1.71f)
						{
							if(other.gameObject == mSelectEnemy)
							{
								//공격 사거리 체크
								damageDist = Vector2.Distance(transform.localPosition, mMoveTargetPos);
								if(damageDist < mRange)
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
			// Running into a wall cancels both movement modes and clears their destinations, so
			// FindTarget starts from a clean state and can pick a new target or a new random walk.
			if(other.tag == "Wall" && !mIsAttack)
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
	/// Turns toward the target and either starts a chase or starts an attack swing. Distance is
	/// measured on x only, because the target's y is replaced by this unit's own y. A dead target
	/// triggers a new search half a second later.
	/// </summary>
	public override void HeroAttack(bool _direction)
	{
		if(!mDie)
		{
			// A y rotation of 0 faces right and 180 faces left. mDirection and mCurrentDir are
			// kept equal here, and the skill calls later read mCurrentDir.
			if(_direction)
			{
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

			if(mSelectEnemy != null)
			{
				if(!mSelectEnemy.GetComponent<csHeroBase>().mDie)
				{
					Vector2 moveTarget = mSelectEnemy.transform.position;
					moveTarget.y = transform.position.y;
					
					float getDist = Vector2.Distance(moveTarget, this.transform.position);
					
					//이동을 해야 한다.
					if(getDist > mRange)
					{
						// Out of range: store the flattened target position and switch to chase
						// mode. mIsAttack is cleared so OnTriggerEnter2D can stop the chase.
						mMoveTargetPos = moveTarget;
						mMoveState = true;
						mIsAttack = false;
					}
					//공격을 해야 한다.
					else
					{
						// The integer overload of Random.Range returns 0 to 99, so a mSkillPer of
						// 30 gives a 30% skill chance. mSkill82State forces the skill past the
						// roll.
						float checkSkillPer = Random.Range(0, 100);
						float mTruePer = mSkillPer;
						if(checkSkillPer < mTruePer || mSkill82State)
						{
							// Even after a successful roll, no skill is set while mAngelSkillOff
							// is on or while a silence effect (mSilenceObj) exists. The swing then
							// resolves as a normal attack.
							if(!mAngelSkillOff)
							{
								if(mSilenceObj == null)
								{
									// Some buff skills are only set while their condition holds,
									// for example Skill_4 and Skill_57 only when no healing field
									// exists, and Skill_42 only when mAttackPlusAdd is not
									// positive. Any key not listed is always allowed.
									if(mSkillKey == "Skill_4")
									{
										if(mHealingFieldObj == null)
										{
											mIsSkill = true;		
										}
									}
									else if(mSkillKey == "Skill_33")
									{
										if(mTinaShield)
										{
											mIsSkill = true;		
										}
									}
									else if(mSkillKey == "Skill_42")
									{
										if(mAttackPlusAdd <= 0)
										{
											mIsSkill = true;		
										}							
									}
									else if(mSkillKey == "Skill_46")
									{
										if(mSkillSpeedUpState)
										{
											mIsSkill = true;		
										}							
									}
									else if(mSkillKey == "Skill_55")
									{
										if(mAbsolute)
										{
											mIsSkill = true;		
										}							
									}
									else if(mSkillKey == "Skill_57")
									{
										if(mHealingFieldObj == null)
										{
											mIsSkill = true;		
										}							
									}
									else if(mSkillKey == "Skill_62")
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
									
									// Skill_10 runs its animation at four times speed. AttackEnd
									// restores the speed to 1 or 2 when the combo ends.
									if(mSkillKey == "Skill_10")
									{
										mAnimation.mAnimator.speed = 4f;
									}
								}								
							}					
						}
						
						// The swing starts whether or not mIsSkill was set. mIsSkill only decides
						// how AttackTiming resolves the hit.
						mIsAttack = true;
						mAnimation.PlayAttack();
					}					
				}
				else
				{
					// The chosen target is dead, so a new target is looked for after 0.5 s instead
					// of at once.
					Invoke("FindTarget", 0.5f);
				}
			}			
		}
	}
	
	/// <summary>
	/// Resolves one swing. With a target it performs either HeroNormalAttack or the skill in
	/// mSkillKey. Without a target, only a pending skill is resolved. When the "Boss_Skill_7"
	/// setting reads "Y" and no absolute zone exists, any pending skill is dropped and a normal
	/// attack is used instead.
	/// </summary>
	public override void AttackTiming()
	{
		if(!mDie)
		{
			//타겟팅이 안되어있으면 난리
			if(mSelectEnemy != null)
			{	
				//기본 공격
				if(!mIsSkill)
				{	
					HeroNormalAttack();
				}
				//스킬 공격
				else
				{	
					// Skill path. mIsSkill is cleared below before the skill runs, so the next
					// swing has to win a new roll in HeroAttack.
					string bossBugIgnore = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					if(bossBugIgnore != "Y" || mAbsoluteObj != null)
					{
						// The start sound, map "Skill" trigger and start effect play only on the
						// first hit of a Skill_10 chain (counter 0), not on its repeats.
						if(mCurrentAgainAttack == 0)
						{
							csBGMManager.PlayEffect("Sound_1_01_skill_activate");//스킬 발동 사운드
							
							mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
							
							GameObject startSkillCion = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart" ,"");
							startSkillCion.transform.position = this.transform.position;
						}						
						
						// Same crit roll as HeroNormalAttack. The chance is mCri plus both crit
						// bonuses, capped at 90, and it is checked against a float in 0..100.
						bool criState = false;				
						float criPerTrue = Random.Range(0.0f, 100.0f);							
						int criDamage = mAttack;
						float criTrueValue = 0.5f;
						
						float mCriValue = mCri;
						if(mAllCriAdd > 0)
						{
							mCriValue += mAllCriAdd;
						}				
						
						if(mAllCriAddSkill > 0)
						{
							mCriValue += (float)mAllCriAddSkill;
						}
						
						if(mCriValue > 90)
						{
							mCriValue = 90;
						}
						int criValue = 0;							
						if(criPerTrue < mCriValue)
						{
							if(mAllCriValueAdd > 0)
							{
								criTrueValue += mAllCriValueAdd;
							}	
							
							if(mSkill_50_CriAtkAdd > 0)
							{
								criTrueValue += mSkill_50_CriAtkAdd;
							}
							criState = true;
							// Crit bonus is based on raw mAttack. For example, with mAttack 1000
							// and no crit-damage bonuses: 1000 × 0.5 = 500, which is added on top
							// of AttackDamageSetting.
							criValue = (int)((float)criDamage * criTrueValue);
						}

						criDamage = AttackDamageSetting(mAttack);			
						
						criDamage += criValue;
						
						int addDamage = AddDamage();
						
						//기본 공격
						mIsSkill = false;
						
						//힐

						//힐 = 히로인+ 티나 + 리더
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{						
							// Heal target search: keeps the index with the lowest current/max HP
							// ratio in mHeroObj, starting from entry 0. Ties keep the earlier
							// index. For example, ratios [0.8, 0.5, 0.5] pick index 1.
							List<GameObject> mHeroObjList = mMainController.mWantedController.mHeroObj;
							
							int mTrueValue = 0;
							for(int i=1; i<mHeroObjList.Count; i++)
							{
								int trueMax =  mHeroObjList[i].GetComponent<csHeroBase>().mMaxHp;
								int trueCurr =  mHeroObjList[i].GetComponent<csHeroBase>().mCurrHp;							
								
								int trueMax_2 =  mHeroObjList[mTrueValue].GetComponent<csHeroBase>().mMaxHp;
								int trueCurr_2 =  mHeroObjList[mTrueValue].GetComponent<csHeroBase>().mCurrHp;
								
								float mTrureHp = (float)trueCurr / (float)trueMax;
								float mTrueHp_2 = (float)trueCurr_2 / (float)trueMax_2;
								
								//따로 구할 필요는 없고 비교만 해주면 되기 때문에 수식 번호 수정하지 않고 그대로 사용
								if(mTrureHp < mTrueHp_2)
								{
									mTrueValue = i;
								}
							}
							// Heal amount is the crit-adjusted attack value. The fifth argument is
							// null here, while Skill_4 passes this unit.
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, mHeroObjList[mTrueValue], criDamage, mHealerHealAdd, null, mWantedState);
						}
						//자가 회복
						else if(mSkillKey == "Skill_4")
						{
							List<GameObject> mHeroObjList = mMainController.mWantedController.mHeroObj;						
							int mTrueValue = 0;
							for(int i=1; i<mHeroObjList.Count; i++)
							{
								int trueMax =  mHeroObjList[i].GetComponent<csHeroBase>().mMaxHp;
								int trueCurr =  mHeroObjList[i].GetComponent<csHeroBase>().mCurrHp;							
								
								int trueMax_2 =  mHeroObjList[mTrueValue].GetComponent<csHeroBase>().mMaxHp;
								int trueCurr_2 =  mHeroObjList[mTrueValue].GetComponent<csHeroBase>().mCurrHp;
								
								float mTrureHp = (float)trueCurr / (float)trueMax;
								float mTrueHp_2 = (float)trueCurr_2 / (float)trueMax_2;
								
								//따로 구할 필요는 없고 비교만 해주면 되기 때문에 수식 번호 수정하지 않고 그대로 사용
								if(mTrureHp < mTrueHp_2)
								{
									mTrueValue = i;
								}
							}
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, mHeroObjList[mTrueValue], criDamage, mHealerHealAdd, this, mWantedState);					
						}
						//추가 회복
						else if(mSkillKey == "Skill_37")
						{
							// Skill_37 passes no target object, so any targeting is left to
							// ActionSkillHeal.
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, criDamage, mHealerHealAdd, null, mWantedState);		
						}
						
						//공격
						//타격 스킬
						else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							
							mMainController.mWantedSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, criDamage, criState, addDamage, true);					
						}
						//매직 스킬
						//이볼 라이트와 다크는 같은 진영(어둠이 빛을 불른다. 이게 무슨 개소린지, 영어에 대한 무지가 초래한 인류에 대한 재앙)
						else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							// Only Skill_23 passes mDarkThunderAdd as an extra argument. Skill_21
							// and Skill_22 use the shorter overload.
							if(mSkillKey == "Skill_23")
							{	
								mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, criDamage, this.gameObject, null, criState, true, addDamage, mDarkThunderAdd);					
							}
							else
							{
								mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, criDamage, this.gameObject, null, criState, true, addDamage);					
							}							
						}							
						//검기
						else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
						{
							// Each sword-aura variant adds its own bonus. Skill_8 passes 0.
							float auraAdd = 0;
							if(mSkillKey == "Skill_9")
							{
								auraAdd = mDarkSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_10")
							{
								auraAdd = mAgainSwordAuraAdd; //mSkillKey = Skill_10의 값이랑 거의 같아서 혼동오지 않도록 수기 수정함.
							}
							else if(mSkillKey == "Skill_11")
							{
								auraAdd = mLightSwordAuraAdd;
							}
							
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, criDamage, criState, addDamage, auraAdd, mWantedState);							
							//연속기가 아닐 경우 연속 수치를 올려준다.
							if(mSkillKey == "Skill_10")
							{								
								// Counts Skill_10 repeats. AttackEnd compares this with
								// mMaxAgainAttack to decide whether to swing again.
								mCurrentAgainAttack++;
							}
						}
						else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, criDamage, this.gameObject, criState, mSelectEnemy, 0, mWantedState);
						}
						else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
						{
							//이펙트 나오는 방식 creditRescue와 비슷
							//회오리가 나오는 방식 crdit credieRescueBoss와 비슷해야 한다.

							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");//회오리 소리
														
							// SkillPer is read as a percentage and rounded up to a whole
							// multiplier. For example, 150 becomes 1.5 and then 2, so the
							// whirlwind deals twice criDamage.
							float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill" ,mSkillKey, "SkillPer"));
							per *= 0.01f;
							per = Mathf.Ceil(per);
							
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind" ,"");
							mWhirlwindObj.transform.parent = transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							
							// The unit's sprite is hidden while the whirlwind object, parented to
							// it, stands in for it.
							mHeroImageObj.SetActive(false);
							
							int whirlWindDamage = (int)Mathf.Ceil((float)criDamage * per);

							mWhirldwindPos = Vector3.zero;
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(whirlWindDamage, this.gameObject,  criState, addDamage, true);
							
							// Whirlwind mode takes over movement: Update calls WhirlwindMove, and
							// FindTarget refuses to run while mWhirlwindState is true.
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}
						else if(mSkillKey == "Skill_33")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							
							// Shield skills Skill_33, Skill_55 and Skill_62 each shield a
							// one-member list holding only this unit.
							List<GameObject> mShieldMemberList = new List<GameObject>();
							mShieldMemberList.Add(this.gameObject);
							
							mMainController.mWantedSkillController.ActionShield(mSkillKey, mShieldMemberList, this.gameObject, mWantedState);
						}
						else if(mSkillKey == "Skill_40")
						{
							mMainController.mWantedSkillController.ActionSkillAggro(mSkillKey, this.gameObject);
						}
						else if(mSkillKey == "Skill_42")
						{
							mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, criDamage, this.gameObject, criState, mSelectEnemy, addDamage, mWantedState);
						}
						else if(mSkillKey == "Skill_46")
						{
							mMainController.mWantedSkillController.ActionSpeedUp(this);
						}
						else if(mSkillKey == "Skill_24")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, criDamage, this.gameObject, mSelectEnemy, criState, true, addDamage, mMeteorAdd, mWantedState);	
						}					
						else if(mSkillKey == "Skill_55")
						{
							List<GameObject> mShieldMemberList = new List<GameObject>();
							mShieldMemberList.Add(this.gameObject);
							
							mMainController.mWantedSkillController.ActionShield(mSkillKey, mShieldMemberList, this.gameObject, mWantedState);
						}
						else if(mSkillKey == "Skill_62")
						{
							List<GameObject> mShieldMemberList = new List<GameObject>();
							mShieldMemberList.Add(this.gameObject);
							
							mMainController.mWantedSkillController.ActionShield(mSkillKey, mShieldMemberList, this.gameObject, mWantedState);
						}
					}					
					//스킬을 끄고 공격을 시킨다.
					else
					{		
						mIsSkill = false;						
						mCurrentAgainAttack = 0;
						
						HeroNormalAttack();					
					}					
				}
			}	
			else
			{
				// No-target path. A pending skill still fires, because area and self skills work
				// without mSelectEnemy. A non-skill swing does nothing here.
				string bossBugIgnore = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				if(bossBugIgnore != "Y" || mAbsoluteObj != null)
				{				
					// Same crit, damage and skill dispatch as the targeted path, except the heal
					// calls pass false where the targeted path passes mWantedState, and Skill_24
					// and Skill_55/62 are not handled.
					if(mIsSkill)
					{
						//이펙트가 너무 심하면 어느 하나만 나올 수 있음.
						if(mCurrentAgainAttack == 0)
						{
							mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
							
							GameObject startSkillCion = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart" ,"");
							startSkillCion.transform.position = this.transform.position;
						}

						bool criState = false;				
						float criPerTrue = Random.Range(0.0f, 100.0f);							
						int criDamage = mAttack;
						float criTrueValue = 0.5f;
						
						float mCriValue = mCri;
						if(mAllCriAdd > 0)
						{
							mCriValue += mAllCriAdd;
						}						
						if(mAllCriAddSkill > 0)
						{
							mCriValue += (float)mAllCriAddSkill;
						}						
						if(mCriValue > 90)
						{
							mCriValue = 90;
						}							
						
						int criValue = 0;							
						if(criPerTrue < mCriValue)
						{
							if(mAllCriValueAdd > 0)
							{
								criTrueValue += mAllCriValueAdd;
							}	
							
							if(mSkill_50_CriAtkAdd > 0)
							{
								criTrueValue += mSkill_50_CriAtkAdd;
							}							
							
							criState = true;
							criValue = (int)((float)criDamage * criTrueValue);
						}
						
						criDamage = AttackDamageSetting(mAttack);			
						
						criDamage += criValue;
						
						int addDamage = AddDamage();
						
						//기본 공격
						mIsSkill = false;
						
						//힐
						
						//힐 = 히로인+ 티나 + 리더
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{						
							List<GameObject> mHeroObjList = mMainController.mWantedController.mHeroObj;
							
							int mTrueValue = 0;
							for(int i=1; i<mHeroObjList.Count; i++)
							{
								int trueMax =  mHeroObjList[i].GetComponent<csHeroBase>().mMaxHp;
								int trueCurr =  mHeroObjList[i].GetComponent<csHeroBase>().mCurrHp;							
								
								int trueMax_2 =  mHeroObjList[mTrueValue].GetComponent<csHeroBase>().mMaxHp;
								int trueCurr_2 =  mHeroObjList[mTrueValue].GetComponent<csHeroBase>().mCurrHp;
								
								float mTrureHp = (float)trueCurr / (float)trueMax;
								float mTrueHp_2 = (float)trueCurr_2 / (float)trueMax_2;
								
								//따로 구할 필요는 없고 비교만 해주면 되기 때문에 수식 번호 수정하지 않고 그대로 사용
								if(mTrureHp < mTrueHp_2)
								{
									mTrueValue = i;
								}
							}
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, mHeroObjList[mTrueValue], criDamage, mHealerHealAdd, null, false);
						}
						//자가 회복
						else if(mSkillKey == "Skill_4")
						{
							List<GameObject> mHeroObjList = mMainController.mWantedController.mHeroObj;						
							int mTrueValue = 0;
							for(int i=1; i<mHeroObjList.Count; i++)
							{
								int trueMax =  mHeroObjList[i].GetComponent<csHeroBase>().mMaxHp;
								int trueCurr =  mHeroObjList[i].GetComponent<csHeroBase>().mCurrHp;							
								
								int trueMax_2 =  mHeroObjList[mTrueValue].GetComponent<csHeroBase>().mMaxHp;
								int trueCurr_2 =  mHeroObjList[mTrueValue].GetComponent<csHeroBase>().mCurrHp;
								
								float mTrureHp = (float)trueCurr / (float)trueMax;
								float mTrueHp_2 = (float)trueCurr_2 / (float)trueMax_2;
								
								//따로 구할 필요는 없고 비교만 해주면 되기 때문에 수식 번호 수정하지 않고 그대로 사용
								if(mTrureHp < mTrueHp_2)
								{
									mTrueValue = i;
								}
							}
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, mHeroObjList[mTrueValue], criDamage , mHealerHealAdd, this, false);					
						}
						//추가 회복
						else if(mSkillKey == "Skill_37")
						{
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, criDamage, mHealerHealAdd, null, false);		
						}
						
						//공격
						//타격 스킬
						else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							
							mMainController.mWantedSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, criDamage, criState, addDamage, true);					
						}
						//매직 스킬
						//이볼 라이트와 다크는 같은 진영(어둠이 빛을 불른다. 이게 무슨 개소린지, 영어에 대한 무지가 초래한 인류에 대한 재앙)
						else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							
							if(mSkillKey == "Skill_23")
							{	
								mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, criDamage, this.gameObject, null, criState, true, addDamage, mDarkThunderAdd);					
							}
							else
							{
								mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, criDamage, this.gameObject, null, criState, true, addDamage);					
							}		
						}							
						//검기
						else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
						{
							float auraAdd = 0;
							if(mSkillKey == "Skill_9")
							{
								auraAdd = mDarkSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_10")
							{
								auraAdd = mAgainSwordAuraAdd; //mSkillKey = Skill_10의 값이랑 거의 같아서 혼동오지 않도록 수기 수정함.
							}
							else if(mSkillKey == "Skill_11")
							{
								auraAdd = mLightSwordAuraAdd;
							}
							
							
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, criDamage, criState, addDamage, auraAdd, true);							
							//연속기가 아닐 경우 연속 수치를 올려준다.
							if(mSkillKey == "Skill_10")
							{								
								mCurrentAgainAttack++;
							}
						}
						else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, criDamage, this.gameObject, criState, mSelectEnemy, 0, true);
						}
						else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
						{
							//이펙트 나오는 방식 creditRescue와 비슷
							//회오리가 나오는 방식 crdit credieRescueBoss와 비슷해야 한다.		
							
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");//회오리 소리
						
							float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill" ,mSkillKey, "SkillPer"));
							per *= 0.01f;
							per = Mathf.Ceil(per);						
							
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind" ,"");
							mWhirlwindObj.transform.parent = transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;	
							
							mHeroImageObj.SetActive(false);
							
							int whirlWindDamage = (int)Mathf.Ceil((float)criDamage * per);
							
							mWhirldwindPos = Vector3.zero;
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(whirlWindDamage, this.gameObject, criState, addDamage, true);
							
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;

						}
						else if(mSkillKey == "Skill_33")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							
							List<GameObject> mShieldMemberList = new List<GameObject>();
							mShieldMemberList.Add(this.gameObject);
							
							mMainController.mWantedSkillController.ActionShield(mSkillKey, mShieldMemberList, this.gameObject, mWantedState);
						}
						else if(mSkillKey == "Skill_40")
						{
							mMainController.mWantedSkillController.ActionSkillAggro(mSkillKey, this.gameObject);
						}
						else if(mSkillKey == "Skill_42")
						{
							mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, criDamage, this.gameObject, criState, mSelectEnemy, addDamage, true);
						}
						else if(mSkillKey == "Skill_46")
						{
							mMainController.mWantedSkillController.ActionSpeedUp(this);
						}	
					}
				}
				else
				{
					// Runs when Boss_Skill_7 blocks skills. With no target, HeroNormalAttack only
					// computes values and plays the weapon sound, because all its hit code needs
					// mSelectEnemy.
					mIsSkill = false;						
					mCurrentAgainAttack = 0;
					
					HeroNormalAttack();											
				}
					
			}
		}
	}
	
	/// <summary>
	/// Normal hit: rolls a crit, adds bonus attack, plays a sound by weapon type, then damages
	/// either the target alone or every hero within 0.3 units of it when mSwordSplashDamage is on.
	/// </summary>
	void HeroNormalAttack()
	{
		bool criState = false;				
		float criPerTrue = Random.Range(0.0f, 100.0f);				
		int criDamage = mAttack;
		float criTrueValue = 0.5f;
		
		float mCriValue = mCri;
		
		if(mAllCriAdd > 0)
		{
			mCriValue += mAllCriAdd;
		}		
		
		if(mAllCriAddSkill > 0)
		{
			mCriValue += (float)mAllCriAddSkill;
		}
		
		if(mCriValue > 90)
		{
			mCriValue = 90;
		}		
		
		int criValue = 0;							
		// Crit chance is capped at 90 above, so a roll of 90 or more never crits.
		if(criPerTrue < mCriValue)
		{
			if(mAllCriValueAdd > 0)
			{
				criTrueValue += mAllCriValueAdd;
			}	
			
			if(mSkill_50_CriAtkAdd > 0)
			{
				criTrueValue += mSkill_50_CriAtkAdd;
			}							
			criState = true;
			criValue = (int)((float)criDamage * criTrueValue);
		}
		
		// The base hit is the bonus-adjusted attack, and the crit portion computed above from raw
		// mAttack is added on top.
		criDamage = AttackDamageSetting(mAttack);			
		
		criDamage += criValue;

		int addDamage = AddDamage();

		bool mStunState = false;
		if(mStunPerAdd > 0)
		{
			float stunChange = Random.Range(0, 100);
			if(stunChange <= mStunPerAdd)
			{
				mStunState = true;
			}
		}

		// Only "Spear", "Sturn" and "Short" have a sound. Any other mAttackType plays nothing.
		if(mAttackType == "Spear")
		{
			csBGMManager.PlayEffect("Sound_2_06_attack_lance");
		}
		else if(mAttackType == "Sturn")
		{
			csBGMManager.PlayEffect("Sound_2_08_attack_axe");
		}		
		else if(mAttackType == "Short")
		{
			csBGMManager.PlayEffect("Sound_2_01_attack_sword");
		}
		
		if(mSelectEnemy != null)
		{
			csHeroBase mTarget = mSelectEnemy.GetComponent<csHeroBase>();	

			//크리티컬
			if(criState)
			{	
				GameObject mCriEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri" ,"");
				mCriEffect.transform.position = transform.position;
				
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
			}
			//광역
			if(mSwordSplashDamage)
			{
				// The splash list also includes the main target, whose distance to itself is 0, so
				// it is hit once through this loop and not again below.
				List<GameObject> mEnemyList = mMainController.mWantedController.mHeroObj;

				for(int i=0; i<mEnemyList.Count; i++)
				{
					if(mEnemyList[i] != null)
					{
						if(mSelectEnemy != null)
						{
							float splashDist = Vector2.Distance(mSelectEnemy.transform.position, mEnemyList[i].transform.position);
								
							// Each hero within 0.3 units of the target takes the full criDamage,
							// and there is no falloff with distance.
							if(splashDist <= 0.3f)
							{
								csHeroBase mTargetTwo = mEnemyList[i].GetComponent<csHeroBase>();
								
								int splashDamage = criDamage;


								// With Skill_28 in either skill slot, each hit passes its damage
								// to SkillBloodSucking before SubHp applies it, once per hero hit
								// by splash.
								if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
								{
									SkillBloodSucking(splashDamage);
								}
								
								mTargetTwo.SubHp(splashDamage, criState, this.gameObject, false, false, 0.2f, mStunState);
							}
						}
					}
				}
			}
			//단일
			else
			{
				int normalAttackDamage = criDamage;


				if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
				{
					SkillBloodSucking(normalAttackDamage);
				}
				
				mTarget.SubHp(normalAttackDamage, criState, this.gameObject, false, false, 0.2f, mStunState);	
			}
	
			if(mSelectEnemy != null)
			{
				// The slash effect is placed on the target once per swing, even when the splash
				// hit several heroes.
				GameObject mAttackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect" ,"");	
				mAttackEffect.transform.position = mSelectEnemy.transform.position;
			}
		}
	}
	
	//기본 공격력 세팅
	int AttackDamageSetting(int _att)
	{
		// Starts from _att and adds ceil(mAttack × rate) for each active bonus. Every bonus is
		// taken from mAttack, so they add up rather than compound. For example, mAttack 1000 with
		// mDamageUp 0.15 and mFriendAttAdd 0.1 returns 1000 + 150 + 100 = 1250.
		int mTrueValue = _att;

		//돈 버는 비율 본계산이 들어가지 않음. 팀프로젝트할때는 이런거 하지 말자!
		if(mSkill_51_AtkAdd > 0 && mMoneyState)
		{
			// The money-state bonus grows by mAngelSkillOffValue only while mAngelSkillOff is on.
			float trueAttackMoney = mSkill_51_AtkAdd;
			if(mAngelSkillOff)
			{
				trueAttackMoney += mAngelSkillOffValue;
			}
			
			float mMoneyPlus = mAttack * trueAttackMoney;
			mMoneyPlus = Mathf.Ceil(mMoneyPlus);
			mTrueValue += (int)mMoneyPlus;
		}
		
		// This block runs if either value is positive, but mAngelSkillOffValue only adds to the
		// rate while mAngelSkillOff is true.
		if(mAllAttAdd > 0 || mAngelSkillOffValue > 0)
		{
			float trueAllAtt = mAllAttAdd;
			if(mAngelSkillOff)
			{
				trueAllAtt += mAngelSkillOffValue;
			}
			
			float trueAllAttValue = mAttack * trueAllAtt;
			trueAllAttValue = Mathf.Ceil(trueAllAttValue);
			mTrueValue += (int)trueAllAttValue;
		}
		
		if(mMoneyState && (mAllGoldMaxAttAdd > 0))
		{
			float mGoldValue = mAttack * mAllGoldMaxAttAdd;
			mGoldValue = Mathf.Ceil(mGoldValue);
			mTrueValue += (int)mGoldValue;
		}
		
		if(mDamageUpSkill > 0)
		{
			float mDamageValue = mAttack * mDamageUpSkill;
			mDamageValue = Mathf.Ceil(mDamageValue);
			mTrueValue += (int)mDamageValue;
		}		
		
		if(mFriendAttAdd > 0)
		{
			float mFriendValue = mAttack * mFriendAttAdd;
			mFriendValue = Mathf.Ceil(mFriendValue);
			mTrueValue += (int)mFriendValue;
		}				
		
		if(mDamageUp > 0)
		{
			float mDamageSkillValue = mAttack * mDamageUp;
			mDamageSkillValue = Mathf.Ceil(mDamageSkillValue);
			mTrueValue += (int)mDamageSkillValue;
		}			
		
		// This bonus applies only at exactly full health, so one point of damage turns it off.
		if(mMaxHp == mCurrHp && mHpMaxAtkAdd > 0)
		{
			float hpMaxValue = mAttack * mHpMaxAtkAdd;
			hpMaxValue = Mathf.Ceil(hpMaxValue);
			mTrueValue += (int)hpMaxValue;			
		}

		return mTrueValue;
	}
	
	/// <summary>
	/// Schedules what follows a swing. Normally SettingAttack runs after the attack delay if the
	/// target is alive, or AttackEndFindTarget otherwise. During a Skill_10 chain it swings again
	/// at once until mMaxAgainAttack repeats are done.
	/// </summary>
	public override void AttackEnd()
	{
		if(!mDie)
		{
			if(!mIsAgainAttack)
			{
				// mSkillSpeedUp halves the delay between swings: an mAttackSpeed of 1.2 becomes
				// 0.6 s.
				float mTrueSpeed = mAttackSpeed;
				if(mSkillSpeedUp)
				{
					mTrueSpeed /= 2;
				}
										
				if(mSelectEnemy != null)
				{
					if(!mSelectEnemy.GetComponent<csHeroBase>().mDie)
					{
						// The IsInvoking guards keep repeated AttackEnd calls from queuing several
						// follow-ups for the same swing.
						if(!IsInvoking("SettingAttack"))
						{
							Invoke("SettingAttack", mTrueSpeed);	
						}			
					}
					else if(!IsInvoking("AttackEndFindTarget"))
					{
						Invoke("AttackEndFindTarget", mTrueSpeed);
					}
				}	
				else if(!IsInvoking("AttackEndFindTarget"))
				{
					Invoke("AttackEndFindTarget", mTrueSpeed);
				}					
				
			}
			else
			{
				if(mSkillKey == "Skill_10")
				{
					// Keeps mIsSkill true so the next AttackTiming resolves Skill_10 again.
					// mCurrentAgainAttack is raised by AttackTiming, not here.
					if(mCurrentAgainAttack < mMaxAgainAttack)
					{
						csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");//검기 재발동 느낌의 사운드 
						
						mIsSkill = true;
						mAnimation.PlayAttack();
					}
					else
					{
						mIsAgainAttack = false;		
						
						mIsSkill = false;
						// Ends the combo by restoring the animator speed changed by Skill_10: 2 if
						// mSpeedUpState is set, otherwise 1. The counter is reset so the next
						// chain plays its start effects again.
						if(!mSpeedUpState)
						{
							mAnimation.mAnimator.speed = 1f;
						}
						else
						{
							mAnimation.mAnimator.speed = 2f;
						}
						
						mCurrentAgainAttack = 0;
						
						if(!IsInvoking("AttackEndFindTarget"))
						{
							Invoke("AttackEndFindTarget", mAttackSpeed);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Delayed re-search after a swing. It does nothing if a chase began in the meantime, so an
	/// active move is not broken off.
	/// </summary>
	void AttackEndFindTarget()
	{
		if(!mMoveState && !mDie) //무브 스테이트가 몇개의 문제로 인해 켜져 있으면 문제 발생의 여지가 있기 때문에 다시 한번 짝물림.
		{
			mIsAttack = false;
			FindTarget();			
		}
	}	

	/// <summary>
	/// Follow-up swing after the attack delay. It runs only while still in attack mode, turns to
	/// face the target, and falls back to FindTarget if the target is gone or dead.
	/// </summary>
	public override void SettingAttack()
	{	
		if(mIsAttack && !mDie)
		{
			if(mSelectEnemy != null)
			{
				if(!mSelectEnemy.GetComponent<csHeroBase>().mDie)
				{
					if(transform.position.x < mSelectEnemy.transform.position.x)		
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
	/// Movement is left entirely to csHeroBase. This override and MoveToRandom only forward to it.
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
	/// Chooses a target among living "hero"-tagged objects within 2.0 units whose x lies inside the
	/// play band. It then attacks if the target is in range, chases it if not, or starts a random
	/// walk when there is no candidate. It does nothing during a whirlwind, before play, after
	/// death or while moving.
	/// </summary>
	public override void FindTarget()  
	{  
		if(!mWhirlwindState && mIsPlay && !mDie && !mMoveState)
		{
			// A pending SettingAttack would swing at the old target, so it is cancelled before a
			// new one is chosen.
			if(IsInvoking("SettingAttack"))
			{
				CancelInvoke("SettingAttack");
			}
			
			List<GameObject> mHeroObjList = mMainController.mWantedController.mHeroObj;
			
			// The two lists are filled in step: entry k of the index list and entry k of the
			// distance list describe the same hero.
			List<int> mMonsterFindList = new List<int>();
			List<float> mMonsterDist = new List<float>();
			
			if(mHeroObjList.Count > 0)
			{
				for(int i=0; i<mHeroObjList.Count; i++)
				{
					if(mHeroObjList[i] != null)
					{
						csHeroBase mHeroBase = mHeroObjList[i].GetComponent<csHeroBase>();

							if(!mHeroBase.mDie && mHeroBase.tag == "hero")
							{
								float enemyDist = Vector2.Distance(transform.position, mHeroObjList[i].transform.position);

								if(enemyDist <= 2.0f)
								{
									if(mHeroObjList[i].transform.position.x > -1.7f)
									{
										if(mHeroObjList[i].transform.position.x < 1.7f)
										{
											mMonsterFindList.Add(i);
											mMonsterDist.Add(enemyDist);
										}										
									}

								}
							}
					}				
				}
			}	
			
			if(mMonsterFindList.Count > 0)
			{
				int mMonsterTrueNumber = 0;
				// FindEnemy returns a position within these parallel lists, which is then mapped
				// back to the index in mHeroObjList.
				int enemyTargetTarget = FindEnemy(mMonsterDist, mMonsterFindList, 0);
				mMonsterTrueNumber = mMonsterFindList[enemyTargetTarget];
				
				mSelectEnemy = mHeroObjList[mMonsterTrueNumber];
				mMoveState = false;
				mRandomMoveState = false;
				
				float monsterDist = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);	
				
				//공격 사거리 체크
				if(monsterDist <= mRange)
				{		
					// In range: turn to the target's side and start the swing through HeroAttack.
					if(mSelectEnemy.transform.position.x > this.transform.position.x)		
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
					// Out of range: the chase target is the hero's position at this moment,
					// without the y-flattening that HeroAttack applies.
					mIsSelectEnemyMove = true;
					mMoveTargetPos = mSelectEnemy.transform.position;
					mMoveState = true;
					mIsAttack = false;
				}
				
			}	
			else
			{
				// The random walk is started only once. mMoveRandomPos is reset to zero here and
				// later filled by MoveToRandom.
				if(!mRandomMoveState)
				{
					mMoveRandomPos = Vector3.zero;
					mRandomMoveState = true;
					mIsAttack = false;
				}			
			}			
		}
	}
	
	//데미지 계산 공식(숫자가 커서)
	public override void SubHp(int _damage, bool _cri=false, GameObject _obj=null, bool _type=false, bool _knockback= false, float _knockvalue=0.2f, bool _stun=false, int _plus=0, float _down=0, bool _ignore=false, bool _reflect=false, bool _silence=false, bool _damageUp=false)
	{	
		// Damage pipeline in order: armour-type reduction, a flat 20% cut, Skill_29 reduction,
		// absolute-zone split, damage-up increase, then shield or HP loss. For example, 1000
		// damage with mDamageDown 0.3 and _down 0.1 loses 200 (rate 0.2), then 20% of 800 (160),
		// leaving 640.
		if(!mDie)
		{
			// Being hit with _damageUp starts the damage-up state for the Skill_79 SkillTime read
			// from game info.
			if(_damageUp)
			{
				float damageManageoneTime = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill" ,"Skill_79", "SkillTime"));	
				DamageUpStateOn(damageManageoneTime);
			}

			
			// Hit flash: swaps in the hit material for 0.1 s. The flag stops overlapping hits from
			// scheduling extra restores.
			if(!mMaterialChange)
			{
				mMaterialChange = true;
				mRenderer.material = mHitMaterial;
				Invoke("MaterialChange", 0.1f);
			}		
	
			//스턴 활성화(스턴중에 다시 스턴중에 먹어도 계속 지속 같은 스턴이니..! 기획에서도 그 방식을 원했다.)
			if(!mIsStun && mAbsoluteObj == null && !mStunDelay)
			{
				StunSetting(_stun);
			}

			// Silence is applied on any hit that carries the flag, including hits that later land
			// on a shield.
			if(_silence)
			{
				EnemySilence();
			}
			
			//스킬이나 트리거 등으로 인한 데미지 감소
			float mEtcDamageValue = _damage;
			// _type selects mDamageDown and its absence selects mMagicDamageDown. _down lowers the
			// reduction rate, with a floor of 0. When the rate is 0, nothing is reduced.
			if(_type)
			{
				if(mDamageDown != 0)
				{
					float mDamageDownValue = mDamageDown;	
					if(_down > 0)
					{
						mDamageDownValue -= _down;
					}
					//데미지 감소 제한
					if(mDamageDownValue < 0)
					{
						mDamageDownValue = 0;
					}
					
					mEtcDamageValue *= mDamageDownValue;
					mEtcDamageValue = Mathf.Ceil(mEtcDamageValue);
				}
				else
				{
					mEtcDamageValue = 0;
				}																				
	
			}
			else
			{
				if(mMagicDamageDown != 0)
				{
					float mDamageDownValue = mMagicDamageDown;					
					if(_down > 0)
					{
						mDamageDownValue -= _down;
					}					
					//데미지 감소 제한
					if(mDamageDownValue < 0)
					{
						mDamageDownValue = 0;
					}					
					
					mEtcDamageValue *= mDamageDownValue;
					mEtcDamageValue = Mathf.Ceil(mEtcDamageValue);
				}	
				else
				{
					mEtcDamageValue = 0;
				}										
			}
			// The reduced value replaces _damage before the flat cut. The int cast truncates, so
			// the reduction had already been rounded up by Ceil.
			_damage -= (int)mEtcDamageValue;
			
			// Every hit loses 20% after the reduction, truncated: 640 becomes 640 - 128 = 512.
			mEtcDamageValue = _damage;
			mEtcDamageValue *= 0.2f;
			_damage -= (int)mEtcDamageValue;	
			
			//유물로 인한 추가 데미지
			if(_plus > 0)
			{
				// Bonus damage counts at a quarter: a _plus of 100 becomes 25. It is shown and
				// subtracted separately, and no reduction applies to it.
				float mPlusSave = _plus * 0.25f;
				_plus = (int)mPlusSave;
			}
			
			if(mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
			{
				// SkillPer becomes a fraction rounded up to the next tenth. For example, 25
				// becomes 0.3, so 512 loses ceil(153.6) = 154. The result is never below 1.
				float skillPerDamage = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill" ,"Skill_29", "SkillPer"));
				skillPerDamage *= 0.01f;
				skillPerDamage = Mathf.Ceil(skillPerDamage / 0.1f) * 0.1f; 
				
				float mSkillDamageSave = _damage * skillPerDamage;
				mSkillDamageSave = Mathf.Ceil(mSkillDamageSave);
				_damage -= (int)mSkillDamageSave;
				
				if(_damage <= 0)
				{
					_damage = 1; //디펜스보다 범위가 너무 낮을 경우 데미지가 0, 즉 마이너스가 나올수 있다. 이때 0으로 될 경우 타격수(데미지가 막힘) 1을 반환해준다.
				}
			}	
			
			//앱솔루트 존 진영 셋팅
			if(mAbsoluteObj != null)
			{
				// The absolute zone sends damage back to the attacker: the hit minus ceil(30%) of
				// it, at least 1. The reflected call passes _reflect = true, so two such zones
				// cannot bounce damage back and forth.
				if(!_reflect && _obj != null)
				{
					int ajosluteDamage = _damage;
					
					float ajosluteTrueValue = 0.3f;
					float ajosluteDamageChange = ajosluteDamage * ajosluteTrueValue;
					ajosluteDamageChange = Mathf.Ceil(ajosluteDamageChange);
					ajosluteDamage -= (int)ajosluteDamageChange;
					if(ajosluteDamage <= 0)
					{
						ajosluteDamage = 1; //디펜스보다 범위가 너무 낮을 경우 데미지가 0, 즉 마이너스가 나올수 있다. 이때 0으로 될 경우 타격수(데미지가 막힘) 1을 반환해준다.
					}
					
					csHeroBase mWantedHeroSkill = _obj.GetComponent<csHeroBase>();
					
					mWantedHeroSkill.SubHp(ajosluteDamage, false, this.gameObject, true, false, 0, false, 0, 0, false, true);
				}
				
				// The unit itself keeps the hit minus ceil(70%) of it, at least 1. For example,
				// 640 sends 448 back and keeps 192.
				float ajosluteHeroValue = 0.7f;
				float ajosluteDamage_2 = _damage * ajosluteHeroValue;
				ajosluteDamage_2 = Mathf.Ceil(ajosluteDamage_2);
				_damage -= (int)ajosluteDamage_2;
				
				if(_damage <= 0)
				{
					_damage = 1; //디펜스보다 범위가 너무 낮을 경우 데미지가 0, 즉 마이너스가 나올수 있다. 이때 0으로 될 경우 타격수(데미지가 막힘) 1을 반환해준다.
				}
			}			
			

			//데미지 업 셋팅
			if(mDamageUpState)
			{
				// The damage-up state raises damage by the Skill_79 SkillPer rounded up to the
				// next tenth, using the same rounding as Skill_29.
				float skillPerDamage = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill" ,"Skill_79", "SkillPer"));
				
				skillPerDamage *= 0.01f;
				skillPerDamage = Mathf.Ceil(skillPerDamage / 0.1f) * 0.1f; 
				
				float mSkillDamageSave = _damage * skillPerDamage;
				mSkillDamageSave = Mathf.Ceil(mSkillDamageSave);
				_damage += (int)mSkillDamageSave;
			}
			
			//0보다 낮아지면 에러 발생
			if(_damage < 0)
			{
				_damage = 0;
			}		
			
			
			//쉴드가 있을 경우 회복만 해주고 끝낸다. 
			if(mShieldObj !=null)
			{
				// A shield takes the whole hit: ShieldHeal receives the amount, HP is left
				// unchanged and no damage number is shown. The HP bar below is still refreshed.
				ShieldHeal(_damage);
			}
			else
			{
				// Damage numbers appear only when the stored "DamageLabelState" setting reads "Y".
				// HP is reduced either way.
				string damageLabelBit = csPlayerSecure.GetInstance().GetString("DamageLabelState");
				if(damageLabelBit == "Y")
				{
					GameObject mWantedDamageLabel = null;
					//크리티컬
					if(_cri)
					{					
						mWantedDamageLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable" ,"");					
					}
					//일반
					else
					{
						mWantedDamageLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel" ,"");					
					}
					
					mWantedDamageLabel.transform.parent = mMainController.mDamagePanel;
					mWantedDamageLabel.transform.localScale = new Vector3(1f, 1f, 1f);
					
					mWantedDamageLabel.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
					mWantedDamageLabel.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
					mWantedDamageLabel.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
					mWantedDamageLabel.GetComponent<UIFollowTarget>().mOnecFollow = true;
					
					if(_plus > 0)
					{
						// When there is bonus damage, it is appended after the main number as a
						// separate colour-tagged "+" part.
						mWantedDamageLabel.GetComponentInChildren<UILabel>().text = _damage.ToString()+ "[FF0000FF] +"+_plus;
					}
					else
					{
						mWantedDamageLabel.GetComponentInChildren<UILabel>().text = _damage.ToString();					
					}				
				}

				// Main and bonus damage are subtracted together, so the unit can drop below 0
				// before the death check.
				mCurrHp -= (_damage + _plus);	
				
				// While the immortality object exists, HP stops at 1 and the death branch below
				// cannot run.
				if(mImmortalityObj != null)
				{
					if(mCurrHp <= 0)
					{
						mCurrHp = 1;
					}
				}
			}
			
			mHpSlider.value = (float)mCurrHp / (float)mMaxHp;	
			
			float percentage = mHpSlider.value;
			
			mWantedHpLabel.text = ((int)(percentage * 100)).ToString()+"%";	
			
			//체력이 0보다 낮아지면 적이 사망한다. 
			if(mCurrHp <= 0)
			{							
				// HP is clamped to 0 so the bar and any later reads never see negative health.
				mCurrHp = 0;	

				if(_obj != null)
				{
					// Gold goes to whichever unit dealt the killing hit. Damage without a source
					// gives no gold.
					_obj.GetComponent<csHeroBase>().AddMoney(mMoney);
				}
								
				//애니메이션 실행!
				HeroDie();				
			}
		}	
	}

	/// <summary>
	/// End of a stun: clears it, opens a 3 s window of stun immunity through DealyStun, removes the
	/// stun effect, and re-targets if mStunFindTarget is set.
	/// </summary>
	public override void RefreshStun()
	{
		mIsStun = false;

		// mStunDelay is still true from StunSetting, so SubHp cannot apply a new stun until
		// DealyStun runs.
		if(!IsInvoking("DealyStun"))
		{
			Invoke("DealyStun", 3f);
		}
		
		Object.Destroy(mStunObj);
		
		if(mStunFindTarget)
		{
			FindTarget();
		}
	}
	
	/// <summary>
	/// Closes the stun immunity window that RefreshStun opened.
	/// </summary>
	public void DealyStun()
	{
		mStunDelay = false;
	}
	
	/// <summary>
	/// Applies a stun when _stun is true: stops attacking and all movement, shows the stun effect
	/// above the unit, and schedules RefreshStun in 3 s. With _stun false it only clears both stun
	/// flags.
	/// </summary>
	public virtual void StunSetting(bool _stun)
	{
		mIsStun = _stun;	
		mStunDelay = mIsStun;
		
		if(mIsStun)
		{				
			mIsAttack = false;
			mMoveState = false;
			mRandomMoveState = false;
			
			// The effect height comes from the first move sprite's pixel height. For example, 150
			// px gives 150 × 0.01 / 3 - 0.25 = 0.25 world units.
			if(mStunObj == null)
			{
				mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn" ,"");					

				
				Vector3 mPosition = transform.position;
				Sprite mSprite = mAnimation.mMoveSprite[0];
				float mSpriteYpos = mSprite.rect.height;
				mSpriteYpos = mSpriteYpos * 0.01f / 3f;
				
				//적이 작아서 조금 강제 강제로.
				mSpriteYpos -= 0.25f;
				
				mPosition.y = mSpriteYpos;
				
				mStunObj.transform.position = mPosition;
			}
			mStunFindTarget = true;
			
			if(IsInvoking("RefreshStun"))
			{
				CancelInvoke("RefreshStun");
			}
			// Any pending end of stun is replaced, so the stun always lasts 3 s from the latest
			// call.
			Invoke("RefreshStun", 3f);
		}
	}	
	
	/// <summary>
	/// Runs once. It plays the death animation, schedules HeroDestroy after 0.5 s so the animation
	/// can show, and reports the death to the wanted controller.
	/// </summary>
	public override void HeroDie()
	{		
		if(!mDie)
		{		
			mDie = true;
			mAnimation.mAnimator.SetTrigger("Die");			
			
			Invoke("HeroDestroy", 0.5f);	
			
			//hero나 enemy 리스트를 로드해야 한다. 
			mMainController.mWantedController.WantedEnemyDie();
		}
	}
	
	//회복 스킬
	public override void SkillHeal(int _heal)
	{	
		// Heals by _heal, raised by ceil(_heal × mAllHealAdd). For example, 200 with 0.25 becomes
		// 250. HP is clamped to mMaxHp, but the label shows the full amount even when part of it
		// is cut off by the clamp.
		if(!mDie)
		{
			if(mAllHealAdd > 0)
			{
				float mTureHealValue = mAllHealAdd;
				mTureHealValue = _heal * mTureHealValue;
				mTureHealValue = Mathf.Ceil(mTureHealValue);
				_heal += (int)mTureHealValue;
			}
			
			int mTrueHealValue = _heal;
			
			//회복량 연출
			string damageLabelBit = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			if(damageLabelBit == "Y")
			{				
				GameObject mWantedDamageLabel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel" ,"");					
				
				mWantedDamageLabel.transform.parent = mMainController.mDamagePanel;
				mWantedDamageLabel.transform.localScale = new Vector3(1f, 1f, 1f);
				
				mWantedDamageLabel.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				mWantedDamageLabel.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				mWantedDamageLabel.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				mWantedDamageLabel.GetComponent<UIFollowTarget>().mOnecFollow = true;
				
				mWantedDamageLabel.GetComponentInChildren<UILabel>().text = "+ "+mTrueHealValue.ToString();
			}														
			
			// Unlike SubHp, healing ignores shields and stun, and only the dead check stops it.
			mCurrHp += mTrueHealValue;	
			
			if(mCurrHp > mMaxHp)
			{
				mCurrHp = mMaxHp;
			}
			mHpSlider.value = (float)mCurrHp / (float)mMaxHp;	
			
			float percentage = mHpSlider.value;
			
			mWantedHpLabel.text = ((int)(percentage * 100)).ToString()+"%";	
		}		
	}		

	//실버스파크 스킬 전용.
	public void EnemySilence()
	{
		// Silence lasts 5 s from the first application. While the effect exists, further silences
		// neither stack nor extend it. HeroAttack checks mSilenceObj to block skills.
		if(mSilenceObj == null)
		{
			GameObject mSilenceEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase" ,"");	
			
			mSilenceEffectObj.transform.parent = mMainController.mAnchor_Center;
			mSilenceEffectObj.transform.localScale = new Vector3(1f, 1f, 1f);
			
			mSilenceObj = mSilenceEffectObj;
			
			mSilenceEffectObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			mSilenceEffectObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			mSilenceEffectObj.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
			
			// The end is scheduled only when the effect is created, so one effect is paired with
			// exactly one timed removal.
			Invoke("HeroSilenceEnd", 5f);
		}
	}
	
	/// <summary>
	/// Ends the silence by destroying the effect object. Unity then reports the reference as null,
	/// so HeroAttack allows skills again and EnemySilence can create a new effect.
	/// </summary>
	public void HeroSilenceEnd()
	{
		if(mSilenceObj != null)
		{
			Object.Destroy(mSilenceObj);
		}
	}	
	
}
