/*
 * Drives a ranged hero in the dragon fight: about a second after Start it looks for the dragon,
 * walks toward a standing point at x = 0.6, and once in range loops attack animations. HeroAttack
 * decides on each swing whether a skill is queued, either by spawning a tap button or, in auto
 * mode, by setting mIsSkill. AttackTiming then either casts that skill through
 * mDragonSkillController or calls HeroNormalAttack, and AttackEnd schedules the next SettingAttack
 * or a fresh FindTarget via Invoke after mAttackSpeed. Shared csHeroBase flags (mMoveState,
 * mIsAttack, mIsSkill, mSelectEnemy) tie these steps together, and IsInvoking guards keep at most
 * one pending timer of each kind.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroDragonArrowController : csHeroBase
{
	//========================
	// 일반 함수 
	//========================

	void Start()
	{
		// StartUpdate runs one second after Start rather than at once, so Update, OnTriggerEnter2D
		// and FindTarget stay idle until then unless mIsPlay was already set.
		Invoke("StartUpdate",1.0f);
	}
	
	// 업데이트 시작
	public override void StartUpdate()
	{
		// mIsPlay gates Update, collision handling and FindTarget. A target search only starts
		// here if AttackPlay already set mIsAttackState; otherwise AttackPlay starts it later.
		mIsPlay = true;
		
		if(mIsAttackState)
		{
			FindTarget();
		}
	}
	
	// 업데이트 부분
	void Update()
	{
		// Runs each frame only while playing and alive. Movement and whirlwind can both be called
		// in one frame, but MoveToTartget does nothing while mWhirlwindState is true.
		if(mIsPlay && mDie == false)
		{
			// 터치 체크
			HeroThouch();
			
			// 이동 상태
			if(mMoveState == true)
			{
				// MoveToTartget steps toward mMoveTargetPos and also performs the arrival and
				// in-range checks that start an attack.
				MoveToTartget();
			}
			
			// 회오리 상태
			if(mWhirlwindState == true)
			{
				WhirlwindMove();
			}
		}
	}
	
	// 충돌 체크
	void OnTriggerEnter2D(Collider2D other)
	{
		// Collisions only matter while the hero is not attacking, which lets a walking hero stop
		// early when its trigger touches the selected enemy.
		if(mIsPlay == true && mIsAttack == false)
		{
			if(other.tag == "enemy")
			{
				if(mSelectEnemy != null && mIsAttackState == true)
				{
					Vector3 tClosePos = other.gameObject.transform.position;
					
					// Only enemies with x strictly between -1.71 and 1.71 count; an enemy at x =
					// 1.8 is ignored here and the hero keeps walking.
					if(tClosePos.x > -1.71f && tClosePos.x < 1.71f)
					{	
						if(other.gameObject == mSelectEnemy)
						{
							// Distance is taken from the hero's localPosition to the walk
							// destination, not to the enemy. Example: with mRange 0.5 and
							// mMoveTargetPos 0.3 away, movement stops and the attack starts.
							float tDis = Vector2.Distance(transform.localPosition, mMoveTargetPos);
							if(tDis < mRange)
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
			else if(other.tag == "Wall")
			{
				// 다시 순찰시작
				if(mIsAttack == false)
				{
					// Both the chase and random-walk destinations are reset before searching
					// again. mMoveState must be cleared first because FindTarget returns
					// immediately while it is true.
					mMoveState = false;
					mMoveTargetPos = Vector3.zero;
					mRandomMoveState = false;
					mMoveRandomPos = Vector3.zero;
					FindTarget();
				}
			}
		}
	}
	
	// 공격
	public override void HeroAttack(bool _direction)
	{
		// true faces right with no rotation, false flips 180 degrees about Y. mCurrentDir is what
		// HeroNormalAttack later uses to aim the projectile.
		if(_direction)
		{
			mDirection = true;
			mCurrentDir = true;
			transform.rotation = Quaternion.Euler(0.0f,0.0f,0.0f);
		}
		else
		{
			mDirection = false;
			mCurrentDir = false;
			transform.rotation = Quaternion.Euler(0.0f,180.0f,0.0f);
		}

		if(mSelectEnemy != null)
		{
			// A dead target falls through to the else below, which schedules AttackEndFindTarget
			// after mAttackSpeed instead of swinging.
			if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
			{
				// Range 비교 
				Vector2 tTargetPos = mSelectEnemy.transform.position;
				
				// The range check uses the hero's own y and a fixed x of 0.6, the same standing
				// point FindTarget and MoveToTartget use. Example: hero at x = 1.2 and mRange 0.5
				// gives distance 0.6 > 0.5, so the hero chases.
				tTargetPos.y = transform.position.y;
				tTargetPos.x = 0.6f;
				
				float tDis = Vector2.Distance(tTargetPos,transform.position);
				
				// Out of range, the hero sets a chase destination and lets MoveToTartget walk
				// there. Clearing mIsAttack lets the trigger and arrival checks start the next
				// swing.
				if(tDis > mRange)
				{
					// 추적상태 
					mMoveTargetPos = tTargetPos;
					mMoveState = true;
					
					// 공격하지 않는 상태 (범위가 벗어났기때문에)
					mIsAttack = false;
				}
				else
				{
					// While the stored "Boss_Skill_7" flag is "Y", no skill roll happens unless
					// mAbsoluteObj exists. AttackTiming repeats the same gate before casting.
					string tBossSkillState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					if(tBossSkillState != "Y" || mAbsoluteObj != null)
					{
						string tSkillAutoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
						// Random.Range with int arguments excludes the upper bound, so the roll is
						// 0..99, stored as a float and compared with a percent.
						float tSkillRandom = Random.Range(0,100);
						
						// 스킬 확률
						float tSkillPer = mSkillPer;
						// Bonuses are added only when the hero has a base skill chance, so
						// mSkillPer 0 never gets one from the add fields alone. The total is
						// capped at 50: 30 + 15 + 10 = 55 becomes 50, so rolls 0..49 succeed.
						if(tSkillPer != 0.0f)
						{
							if(mAllSkillPerAdd > 0)
							{
								tSkillPer += mAllSkillPerAdd;
							}
							if(mSkillPerAdd > 0)
							{
								tSkillPer += mSkillPerAdd;
							}
						}
						
						if(tSkillPer > 50.0f)
						{
							tSkillPer = 50.0f;
						}
						
						// An armed mSkill82State forces this branch whatever the roll.
						if(tSkillRandom < tSkillPer || mSkill82State)
						{
							// The stored "SkillAutoState" decides the path: any value other than
							// "Y" spawns a tap button, while "Y" sets mIsSkill so the next
							// AttackTiming casts directly.
							if(tSkillAutoState != "Y")
							{
								// 스킬 버튼 생성
								if(mSkillButtonObj == null)
								{
									bool tSkillReady = false;
									// Readiness rules: Skill_4 and Skill_57 need no live
									// mHealingFieldObj, Skill_33 needs mTinaShield, and Skill_55
									// needs mAbsolute. Every other key is always ready.
									if(mSkillKey == "Skill_4")
									{
										if(mHealingFieldObj == null)
										{
											tSkillReady = true;
										}
									}
									else if(mSkillKey == "Skill_33")
									{
										if(mTinaShield)
										{
											tSkillReady = true;
										}
									}
									else if(mSkillKey == "Skill_55")
									{
										if(mAbsolute)
										{
											tSkillReady = true;
										}
									}
									else if(mSkillKey == "Skill_57")
									{
										if(mHealingFieldObj == null)
										{
											tSkillReady = true;
										}
									}
									else
									{
										tSkillReady = true;
									}
									
									// When a skill is ready and no double is armed, a second roll
									// against the Skill_82 table "SkillPer" arms mSkill82State,
									// which forces the next skill check above. The test uses <=,
									// so a value of 10 succeeds on 11 of 100 rolls (0..10).
									if(tSkillReady && mSkill82State == false && mSkill82DoubleSkill)
									{
										int tDoublePer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_82","SkillPer"));
										int tDoubleRandom = Random.Range(0,100);
										if(tDoubleRandom <= tDoublePer)
										{
											mSkill82State = true;
										}
									}
									else if(tSkillReady && mSkill82State)
									{
										// This is the forced cast, so the armed state is consumed
										// and the next double needs a fresh roll.
										tSkillReady = true;
										mSkill82State = false;
									}
									
									// The button is withheld while mAngelSkillOff is set or a
									// silence object exists, even though the roll and any Skill_82
									// change above have already happened.
									if(tSkillReady && mAngelSkillOff == false && mSilenceObj == null)
									{
										// The button is parented under the centre anchor, and its
										// local scale is reset to 1 after reparenting so the
										// widget keeps unit scale.
										GameObject tSkillButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton",string.Empty);
										tSkillButton.transform.parent = mMainController.mAnchor_Center;
										tSkillButton.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
										mSkillButtonObj = tSkillButton;
										
										string tSkillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",mSkillKey,"SkillIcon");
										tSkillButton.GetComponent<UIButton>().normalSprite = tSkillIcon;
										// The listener is set to this hero, so the button's events
										// reach this controller.
										tSkillButton.GetComponent<csDefaultButtonListener>().mListener = this;
										// UIFollowTarget maps mDamagePosition from the game camera
										// into the UI camera, so the button tracks the hero on
										// screen.
										tSkillButton.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
										tSkillButton.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
										tSkillButton.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
									}
								}
							}
							else if(mAngelSkillOff == false && mSilenceObj == null)
							{
								// 자동 스킬
								if(mSkillKey == "Skill_4")
								{
									// Auto mode uses the same readiness rules as the button path
									// but sets mIsSkill, so the cast happens at the next
									// AttackTiming without any tap.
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
								else
								{
									mIsSkill = true;
								}
								
								if(mIsSkill && mSkill82State == false && mSkill82DoubleSkill)
								{
									int tDoublePer = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_82","SkillPer"));
									int tDoubleRandom = Random.Range(0,100);
									if(tDoubleRandom <= tDoublePer)
									{
										mSkill82State = true;
									}
								}
								else if(mIsSkill && mSkill82State)
								{
									mIsSkill = true;
									mSkill82State = false;
								}
								
								if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
								{
									// Skill_14 and Skill_15 repeat their swing. The animator runs
									// at 4x for the chain, and AttackEnd restores speed 1 or 2
									// after the last repeat.
									mAnimation.mAnimator.speed = 4.0f;
								}
							}
						}
					}
				
					// 공격 상태
					mIsAttack = true;
					// In range, the attack animation plays whether or not a skill was queued.
					// mIsAttack true blocks trigger handling and marks the hero busy.
					mAnimation.PlayAttack();
				}
			}
			else
			{
				// 공격대상이 죽었을 경우
				Invoke("AttackEndFindTarget",mAttackSpeed);
			}
		}
		else
		{
			// 공격대상이 없을 경우
			Invoke("AttackEndFindTarget",mAttackSpeed);
		}
	}
	
	// 공격 타이밍 체크
	public override void AttackTiming()
	{
		// With a target, a queued skill is cast and otherwise a normal attack runs. Without a
		// target, only a subset of skill keys is handled below.
		if(mSelectEnemy != null)
		{
			if(mIsSkill == false)
			{
				HeroNormalAttack();
			}
			else
			{
				string tBossSkillState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				if(tBossSkillState != "Y" || mAbsoluteObj != null)
				{
					// mCurrentAgainAttack counts Skill_14/15 repeats, so the start sound and
					// effect play only on the first hit of a chain.
					if(mCurrentAgainAttack == 0)
					{
						// 스킬시작 이펙트
						csBGMManager.PlayEffect("Sound_1_01_skill_activate");
						GameObject tStartEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
						tStartEffect.transform.position = transform.position;
					}
					
					// Crit roll: a float from 0 to 100 against mCri plus bonuses, capped at 90. A
					// crit adds mAttack × (0.5 + bonuses), based on raw mAttack rather than the
					// boosted total. Example: mAttack 1000 with no bonuses adds 500.
					bool tCriState = false;
					float tCriRandom = Random.Range(0.0f,100.0f);
					int tTotalAtt = mAttack;					
					float tCriDamagePer = 0.5f;

					float tAllCriAdd = mCri;
					if(mAllCriAdd > 0)
					{
						tAllCriAdd += mAllCriAdd;
					}
					if(mAllCriAddSkill > 0)
					{
						tAllCriAdd += mAllCriAddSkill;
					}
					// The Skill_83 table "SkillPer" raises crit chance only in this targeted skill
					// path, not in the targetless branch or in normal attacks.
					if(mSkill83SkillCri)
					{
						int tSkill83Cri = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_83","SkillPer"));
						tAllCriAdd += tSkill83Cri;
					}
					if(tAllCriAdd > 90.0f)
					{
						tAllCriAdd = 90.0f;
					}
					
					int tSkillCri = 0;
					if(tCriRandom < tAllCriAdd)
					{
						if(mAllCriValueAdd > 0)
						{
							tCriDamagePer += mAllCriValueAdd;
						}
						if(mSkill_50_CriAtkAdd > 0)
						{
							tCriDamagePer += mSkill_50_CriAtkAdd;
						}
						tCriState = true;
						tSkillCri = (int)(tTotalAtt * tCriDamagePer);
					}
					
					// 기본 공격력 합산
					tTotalAtt = AttackDamageSetting(mAttack);
					tTotalAtt += tSkillCri;

					int tAddDamage = AddDamage();
					
					// mIsSkill is cleared before dispatch, so the next AttackTiming is a normal
					// attack unless HeroAttack or AttackEnd queues a skill again.
					mIsSkill = false;

					// 힐러 계열 스킬
					if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						// Heal target: the scan keeps the hero with the lowest current/max HP
						// ratio, replacing only on a strictly lower ratio, so ties keep the
						// earlier index. Example: ratios 0.8, 0.5, 0.5 select index 1.
						List<GameObject> tHeroList = mMainController.mDragonController.mHeroList;
						
						int tHP = 0;
						for(int i=1;i<tHeroList.Count;i++)
						{
							int tMaxHp = tHeroList[i].GetComponent<csHeroBase>().mMaxHp;
							int tCurrHp = tHeroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tPrevMaxHp = tHeroList[tHP].GetComponent<csHeroBase>().mMaxHp;
							int tPrevCurrHp = tHeroList[tHP].GetComponent<csHeroBase>().mCurrHp;
							
							float tNewHpRatio = (float)tCurrHp / (float)tMaxHp;
							float tOldHpRatio = (float)tPrevCurrHp / (float)tPrevMaxHp;
							
							
							if(tNewHpRatio < tOldHpRatio)
							{
								tHP = i;
							}
						}
						
						// Skills 1 to 3 pass null as the last argument, while Skill_4 and Skill_57
						// pass this hero; those two are also the ones gated on mHealingFieldObj.
						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey,tHeroList[tHP],tTotalAtt,mHealerHealAdd,null);
					}
					else if(mSkillKey == "Skill_4")
					{
						List<GameObject> tHeroList = mMainController.mDragonController.mHeroList;
						
						int tHP = 0;
						for(int i=1;i<tHeroList.Count;i++)
						{
							int tMaxHp = tHeroList[i].GetComponent<csHeroBase>().mMaxHp;
							int tCurrHp = tHeroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tPrevMaxHp = tHeroList[tHP].GetComponent<csHeroBase>().mMaxHp;
							int tPrevCurrHp = tHeroList[tHP].GetComponent<csHeroBase>().mCurrHp;
							
							float tNewHpRatio = (float)tCurrHp / (float)tMaxHp;
							float tOldHpRatio = (float)tPrevCurrHp / (float)tPrevMaxHp;
							
							if(tNewHpRatio < tOldHpRatio)
							{
								tHP = i;
							}
						}
						
						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey,tHeroList[tHP],tTotalAtt,mHealerHealAdd,this);
					}
					else if(mSkillKey == "Skill_37")
					{
						// Skill_37 passes no hero target; only the key, amount and heal bonus go
						// along.
						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey,null,tTotalAtt,mHealerHealAdd,null);
					}
					// 화살 계열
					else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
					{
						mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tTotalAtt,this.gameObject,tCriState,mCurrentDir,tAddDamage,0.0f);
						
						// Each Skill_14/15 hit bumps the counter that AttackEnd compares with
						// mMaxAgainAttack to decide whether to swing again.
						mCurrentAgainAttack ++;
					}
					else if(mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
					{
						mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tTotalAtt,this.gameObject,tCriState,mCurrentDir,tAddDamage,0.0f);
					}
					else if(mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
					{
						// Skills 18 and 19 always pass true for direction, whereas 14 to 17 pass
						// the current facing.
						mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tTotalAtt,this.gameObject,tCriState,true,tAddDamage,0.0f);
					}
					else if(mSkillKey == "Skill_20")
					{
						// 베놈웨이브 (단일)
						mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey,tTotalAtt,this.gameObject,mSelectEnemy,tCriState,mCurrentDir,tAddDamage,0.0f);
					}
					else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						// Skill_23 passes mDarkThunderAdd as its extra value, while 21 and 22 pass
						// 0; none of the three gets the selected enemy.
						if(mSkillKey == "Skill_23")
						{
							// 다크선더
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey,tTotalAtt,this.gameObject,null,tCriState,true,tAddDamage,mDarkThunderAdd);
						}
						else
						{
							// 체인라이트닝,,프로즌 보울
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey,tTotalAtt,this.gameObject,null,tCriState,true,tAddDamage,0.0f);
						}
					}
					else if(mSkillKey == "Skill_24")
					{
						// 메테오 
						mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey,tTotalAtt,this.gameObject,mSelectEnemy,tCriState,true,tAddDamage,mMeteorAdd);
					}
					else if(mSkillKey == "Skill_32")
					{
						// Hell Boom
						mMainController.mDragonSkillController.ActionSkillHellBoom(mSkillKey,tTotalAtt,tCriState,this.gameObject,tAddDamage,mHellBoomAdd);
					}
					else if(mSkillKey == "Skill_33")
					{
						// Shield	
						mMainController.mDragonSkillController.ActionShield(mSkillKey,mMainController.mDragonController.mHeroList,null);
					}
					else if(mSkillKey == "Skill_52")
					{
						// Skill_52 targets the selected enemy like Skill_24 but passes no extra
						// value.
						mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey,tTotalAtt,this.gameObject,mSelectEnemy,tCriState,true,tAddDamage,0.0f);
					}
					else if(mSkillKey == "Skill_57")
					{
						// Sola Bell	
						List<GameObject> tHeroList = mMainController.mDragonController.mHeroList;
						
						int tHP = 0;
						for(int i=1;i<tHeroList.Count;i++)
						{
							int tMaxHp = tHeroList[i].GetComponent<csHeroBase>().mMaxHp;
							int tCurrHp = tHeroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tPrevMaxHp = tHeroList[tHP].GetComponent<csHeroBase>().mMaxHp;
							int tPrevCurrHp = tHeroList[tHP].GetComponent<csHeroBase>().mCurrHp;
							
							float tNewHpRatio = (float)tCurrHp / (float)tMaxHp;
							float tOldHpRatio = (float)tPrevCurrHp / (float)tPrevMaxHp;
							
							
							if(tNewHpRatio < tOldHpRatio)
							{
								tHP = i;
							}
						}
						// Same lowest-ratio pick as Skill_4, and also passes this hero.
						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey,tHeroList[tHP],tTotalAtt,mHealerHealAdd,this);
					}
					else if(mSkillKey == "Skill_49")
					{
						// Burning Bow	
						mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tTotalAtt,this.gameObject,tCriState,mCurrentDir,tAddDamage,0.0f);
					}
					else if(mSkillKey == "Skill_66")
					{
						// 화살비
						mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tTotalAtt,this.gameObject,tCriState,mCurrentDir,tAddDamage,mHellBoomAdd);
					}
				}
				else
				{
					// With skills blocked by the boss flag, the swing becomes a normal attack.
					HeroNormalAttack();
				}
			}
		}
		else
		{
			// Targetless branch: it mirrors the skill dispatch above for fewer keys. It has no
			// Skill_83 crit bonus and no start sound, and Skill_32 passes 0 instead of
			// mHellBoomAdd. Keys 16 to 20 and 24 are not handled here.
			string tBossSkillState = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
			if(tBossSkillState != "Y" || mAbsoluteObj != null)
			{
				if(mIsSkill == true)
				{
					if(mCurrentAgainAttack == 0)
					{
						// 스킬시작 이펙트
						GameObject tStartEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
						tStartEffect.transform.position = transform.position;
					}
					
					bool tCriState = false;
					float tCriRandom = Random.Range(0.0f,100.0f);
					int tTotalAtt = mAttack;					
					float tCriDamagePer = 0.5f;

					float tAllCriAdd = mCri;
					if(mAllCriAdd > 0)
					{
						tAllCriAdd += mAllCriAdd;
					}
					if(mAllCriAddSkill > 0)
					{
						tAllCriAdd += mAllCriAddSkill;
					}
					if(tAllCriAdd > 90.0f)
					{
						tAllCriAdd = 90.0f;
					}
					
					int tSkillCri = 0;
					if(tCriRandom < tAllCriAdd)
					{
						if(mAllCriValueAdd > 0)
						{
							tCriDamagePer += mAllCriValueAdd;
						}
						if(mSkill_50_CriAtkAdd > 0)
						{
							tCriDamagePer += mSkill_50_CriAtkAdd;
						}
						tCriState = true;
						tSkillCri = (int)(tTotalAtt * tCriDamagePer);
					}
					
					// 기본 공격력 합산
					tTotalAtt = AttackDamageSetting(mAttack);
					tTotalAtt += tSkillCri;
					
					int tAddDamage = AddDamage();

					mIsSkill = false;
					
					// 힐러 계열 스킬
					if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						List<GameObject> tHeroList = mMainController.mDragonController.mHeroList;
						
						int tHP = 0;
						for(int i=1;i<tHeroList.Count;i++)
						{
							int tMaxHp = tHeroList[i].GetComponent<csHeroBase>().mMaxHp;
							int tCurrHp = tHeroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tPrevMaxHp = tHeroList[tHP].GetComponent<csHeroBase>().mMaxHp;
							int tPrevCurrHp = tHeroList[tHP].GetComponent<csHeroBase>().mCurrHp;
							
							float tNewHpRatio = (float)tCurrHp / (float)tMaxHp;
							float tOldHpRatio = (float)tPrevCurrHp / (float)tPrevMaxHp;
							
							if(tNewHpRatio < tOldHpRatio)
							{
								tHP = i;
							}
						}
						
						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey,tHeroList[tHP],tTotalAtt,mHealerHealAdd,null);
					}
					else if(mSkillKey == "Skill_4")
					{
						List<GameObject> tHeroList = mMainController.mDragonController.mHeroList;
						
						int tHP = 0;
						for(int i=1;i<tHeroList.Count;i++)
						{
							int tMaxHp = tHeroList[i].GetComponent<csHeroBase>().mMaxHp;
							int tCurrHp = tHeroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tPrevMaxHp = tHeroList[tHP].GetComponent<csHeroBase>().mMaxHp;
							int tPrevCurrHp = tHeroList[tHP].GetComponent<csHeroBase>().mCurrHp;
							
							float tNewHpRatio = (float)tCurrHp / (float)tMaxHp;
							float tOldHpRatio = (float)tPrevCurrHp / (float)tPrevMaxHp;
							
							if(tNewHpRatio < tOldHpRatio)
							{
								tHP = i;
							}
						}
						
						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey,tHeroList[tHP],tTotalAtt,mHealerHealAdd,this);
					}
					else if(mSkillKey == "Skill_37")
					{
						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey,null,tTotalAtt,mHealerHealAdd,null);
					}
					// 화살 계열
					else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
					{
						mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tTotalAtt,this.gameObject,tCriState,mCurrentDir,tAddDamage,0.0f);
						
						mCurrentAgainAttack ++;
					}
					else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						if(mSkillKey == "Skill_23")
						{
							// 다크선더
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey,tTotalAtt,this.gameObject,null,tCriState,true,tAddDamage,mDarkThunderAdd);
						}
						else
						{
							// 체인라이트닝,,프로즌 보울
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey,tTotalAtt,this.gameObject,null,tCriState,true,tAddDamage,0.0f);
						}
					}
					else if(mSkillKey == "Skill_32")
					{
						// Hell Boom
						mMainController.mDragonSkillController.ActionSkillHellBoom(mSkillKey,tTotalAtt,tCriState,this.gameObject,tAddDamage,0.0f);
					}
					else if(mSkillKey == "Skill_33")
					{
						// Shield	
						mMainController.mDragonSkillController.ActionShield(mSkillKey,mMainController.mDragonController.mHeroList,null);
					}
					else if(mSkillKey == "Skill_52")
					{
						mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey,tTotalAtt,this.gameObject,mSelectEnemy,tCriState,true,tAddDamage,0.0f);
					}
					else if(mSkillKey == "Skill_57")
					{
						// Sola Bell	
						List<GameObject> tHeroList = mMainController.mDragonController.mHeroList;
							
						int tHP = 0;
						for(int i=1;i<tHeroList.Count;i++)
						{
							int tMaxHp = tHeroList[i].GetComponent<csHeroBase>().mMaxHp;
							int tCurrHp = tHeroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int tPrevMaxHp = tHeroList[tHP].GetComponent<csHeroBase>().mMaxHp;
							int tPrevCurrHp = tHeroList[tHP].GetComponent<csHeroBase>().mCurrHp;
							
							float tNewHpRatio = (float)tCurrHp / (float)tMaxHp;
							float tOldHpRatio = (float)tPrevCurrHp / (float)tPrevMaxHp;
							
							
							if(tNewHpRatio < tOldHpRatio)
							{
								tHP = i;
							}
						}

						mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey,tHeroList[tHP],tTotalAtt,mHealerHealAdd,this);
					}
					else if(mSkillKey == "Skill_49")
					{
						// Burning Bow
						mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tTotalAtt,this.gameObject,tCriState,mCurrentDir,tAddDamage,0.0f);
					}
					else if(mSkillKey == "Skill_66")
					{
						// 화살비
						mMainController.mDragonSkillController.ActionSkillArrow(mSkillKey,mSelectEnemy,tTotalAtt,this.gameObject,tCriState,mCurrentDir,tAddDamage,mHellBoomAdd);
					}
				}
			}
			else
			{
				HeroNormalAttack();
			}
		}
	}
	
	void HeroNormalAttack()
	{
        // Three normal-attack styles: Hero_69 applies damage at once, Hero_84 hands the computed
        // damage to a spawned root effect, and every other hero fires a projectile.
        if(mHeroKey == "Hero_69")
        {
			// 공격 성공시 
			bool tCriState = false;
			// Same crit formula as skills: chance capped at 90 and bonus based on raw mAttack,
			// with no Skill_83 term.
			float tCriRandom = Random.Range(0.0f,100.0f);
			int tTotalAtt = mAttack;					
			float tCriDamagePer = 0.5f;

			float tAllCriAdd = mCri;
			if(mAllCriAdd > 0)
			{
				tAllCriAdd += mAllCriAdd;
			}
			if(mAllCriAddSkill > 0)
			{
				tAllCriAdd += mAllCriAddSkill;
			}
			if(tAllCriAdd > 90.0f)
			{
				tAllCriAdd = 90.0f;
			}
				
			int tSkillCri = 0;

			if(tCriRandom < tAllCriAdd)
			{
				if(mAllCriValueAdd > 0)
				{
					tCriDamagePer += mAllCriValueAdd;
				}
				if(mSkill_50_CriAtkAdd > 0)
				{
					tCriDamagePer += mSkill_50_CriAtkAdd;
				}
				tCriState = true;
				tSkillCri = (int)(tTotalAtt * tCriDamagePer);
			}
	
			// 기본 공격력 합산
			tTotalAtt = AttackDamageSetting(mAttack);
			tTotalAtt += tSkillCri;
			
			int tAddDamage = AddDamage();

			csBGMManager.PlayEffect("Sound_2_03_attack_magic");
        	
        	// 단일 공격
        	csEnemyBase tTargetEnemy = mSelectEnemy.GetComponent<csEnemyBase>();
			
			if(tCriState)
			{
				GameObject tEffectCri = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri",string.Empty);
				tEffectCri.transform.position = this.transform.position;
			}
			// Splash mode checks only the dragon object. It is hit if it lies within 0.3 units of
			// the selected enemy, which is always true when the selected enemy is the dragon
			// itself.
			if(mMagicSplashDamage)
			{
				List<GameObject> tEnemy = new List<GameObject>();
            	tEnemy.Add(mMainController.mDragonController.mDragonObj);
				
				
				for(int i=0;i<tEnemy.Count;i++)
				{
					if(tEnemy[i] != null && mSelectEnemy != null)
					{
						float tDis = Vector2.Distance(mSelectEnemy.transform.position,tEnemy[i].transform.position);
						
						if(tDis <= 0.3f)
						{
							csEnemyBase tEnemyBase = tEnemy[i].GetComponent<csEnemyBase>();
							
							int tTotalAtt2 = tTotalAtt;
							// mBossDamageAdd multiplies rather than adds. Example: 1700 × 1.2
							// gives 2040, truncated to int.
							if(tEnemyBase.mIsBoss == true)
							{
								if(mBossDamageAdd > 0)
								{
									tTotalAtt2 = (int)(tTotalAtt * mBossDamageAdd);
								}
							}							
							// Besides the damage, the call forwards the crit flag, this attacker,
							// tAddDamage and mEnemyResistDown; the remaining arguments are fixed.
							tEnemyBase.SubHp(tTotalAtt2,tCriState,this.gameObject,false,false,0.0f,false,tAddDamage,mEnemyResistDown,false,false,false,false);
						}
					}
				}
			}
			else
			{
				int tTotalAtt2 = tTotalAtt;
				if(tTargetEnemy.mIsBoss == true)
				{
					if(mBossDamageAdd > 0)
					{
						tTotalAtt2 = (int)(tTotalAtt * mBossDamageAdd);
					}
				}
				tTargetEnemy.SubHp(tTotalAtt2,tCriState,this.gameObject,false,false,0.0f,false,tAddDamage,mEnemyResistDown,false,false,false,false);
			}
			
			if(mSelectEnemy != null)
			{
				// 일반 이펙트
       			GameObject tEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase",string.Empty);
				tEffect.transform.position = mSelectEnemy.transform.position;
			}
        }
        else if(mHeroKey == "Hero_84")
        {
			// 공격 성공시 
			bool tCriState = false;
			float tCriRandom = Random.Range(0.0f,100.0f);

			int tTotalAtt = mAttack;					
			float tCriDamagePer = 0.5f;

			float tAllCriAdd = mCri;
			if(mAllCriAdd > 0)
			{
				tAllCriAdd += mAllCriAdd;
			}
			if(mAllCriAddSkill > 0)
			{
				tAllCriAdd += mAllCriAddSkill;
			}
			if(tAllCriAdd > 90.0f)
			{
				tAllCriAdd = 90.0f;
			}
				
			int tSkillCri = 0;
			if(tCriRandom < tAllCriAdd)
			{
				if(mAllCriValueAdd > 0)
				{
					tCriDamagePer += mAllCriValueAdd;
				}
				if(mSkill_50_CriAtkAdd > 0)
				{
					tCriDamagePer += mSkill_50_CriAtkAdd;
				}
				tCriState = true;
				tSkillCri = (int)(tTotalAtt * tCriDamagePer);
			}
			
			// 기본 공격력 합산
			tTotalAtt = AttackDamageSetting(mAttack);
			tTotalAtt += tSkillCri;
			
			int tAddDamage = AddDamage();
			
			csBGMManager.PlayEffect("Sound_2_03_attack_magic");
			
			
			if(mSelectEnemy != null)
			{
				// 일반 이펙트
       			GameObject tEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Hellen_Root",string.Empty);
				tEffect.transform.position = mSelectEnemy.transform.position;
				
				// Hero_84 does not damage the enemy here; the computed total, extra damage and
				// crit flag go to the root effect's Setting call.
				tEffect.GetComponent<csRootController>().Setting(tTotalAtt,tAddDamage,tCriState,this.gameObject,mSelectEnemy);
			}
        }
        else
        {
	        GameObject tDamageObject = null;
			
			// 공격 계열에 따라서 다르게 처리
			bool tPass = false;
        	bool tSilence = false;
        	
        	// The attack type string picks the projectile prefab. Hero_67 and Hero_71 get their
        	// own variants.
        	if(mAttackType == "Long")
        	{
        		if( mHeroKey == "Hero_67")
        		{
        			tDamageObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowDragonBase",string.Empty);
        		}
        		else
        		{
					tDamageObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowDragonBase",string.Empty);
				}
				
				// Pass chance: a float roll from 0 to 100 at or below mArrowPassAdd sets mIsPass
				// on the arrow. Example: 20 succeeds for rolls up to 20.
				if(mArrowPassAdd > 0)
				{
					float t_Random = Random.Range(0.0f,100.0f);
					if(t_Random <= mArrowPassAdd)
					{
						tPass = true;
					}
				}
			}
			else if(mAttackType == "Magic")
			{
				if(mHeroKey == "Hero_71")
        		{
	        		tDamageObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WaterMagicDragonEffect",string.Empty);
        		}
        		else
        		{
					tDamageObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultMagicDragonEffect",string.Empty);
        		}
			}
			else if(mAttackType == "Bullet")
			{
				tDamageObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/BulletDragonBase",string.Empty);
				tDamageObject.GetComponent<csDragonArrowController>().mSpeed = 1.5f;
				// While mSilenceState is true, a roll may mark this bullet with mSilence. When it
				// does, the state clears and RefreshSilenceState re-arms it after
				// mSilenceRefreshTiem, so at most one such bullet fires per cooldown. With
				// mSilence 70, rolls from 0 to 70 qualify.
				if(mSilenceState == true)
				{
					// 실버 랜덤
					float t_Random = Random.Range(0.0f,100.0f);
					
					if(t_Random <= mSilence)
					{
		        		tSilence = true;
		        		mSilenceState = false;
						Invoke("RefreshSilenceState",mSilenceRefreshTiem);
					}
				}
			}
			// The projectile receives raw mAttack and mCri, not the boosted values from
			// AttackDamageSetting.
			tDamageObject.GetComponent<csDragonArrowController>().mHeroController = this;
			tDamageObject.GetComponent<csDragonArrowController>().mAttack = mAttack;
			tDamageObject.GetComponent<csDragonArrowController>().mHeroObj = this.gameObject;
			tDamageObject.GetComponent<csDragonArrowController>().mCri = mCri;
			tDamageObject.GetComponent<csDragonArrowController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();	
			tDamageObject.GetComponent<csDragonArrowController>().mType = mAttackType;
			tDamageObject.GetComponent<csDragonArrowController>().mSilence = tSilence;
        	
        	// The projectile spawns 0.15 in front of the hero at y = 0 and aims at x = ±1.6,
        	// following the facing set in HeroAttack or MoveToTartget.
        	if(mCurrentDir)
        	{
        		tDamageObject.transform.rotation = Quaternion.Euler(0.0f,0.0f,0.0f);
        		tDamageObject.transform.position = new Vector3(transform.position.x + 0.15f,0.0f,0.0f);
        		tDamageObject.GetComponent<csDragonArrowController>().mTargetPos = new Vector3(1.6f,0.0f,0.0f);
        	}
        	else
        	{
        		tDamageObject.transform.rotation = Quaternion.Euler(0.0f,180.0f,0.0f);
        		tDamageObject.transform.position = new Vector3(transform.position.x - 0.15f,0.0f,0.0f);
        		tDamageObject.GetComponent<csDragonArrowController>().mTargetPos = new Vector3(-1.6f,0.0f,0.0f);
        	}
        	tDamageObject.GetComponent<csDragonArrowController>().mIsPlay = true;
        	tDamageObject.GetComponent<csDragonArrowController>().mIsPass = tPass;
        }
	}
	
	// 공격력 계산
	int AttackDamageSetting(int _att)
	{
		// Each buff is a fraction of the base _att, rounded up with Mathf.Ceil and summed, so the
		// buffs do not compound. Skill_84 is a flat add applied first that also raises the base
		// for all later fractions. Example: 1000 + 100 = 1100, mAllAttAdd 0.1 adds 110,
		// mDragonAttAdd 0.05 adds 55, total 1265.
		int tTotalAtt = _att;

		if(mSkill84AttackUpValue > 0)
		{
			tTotalAtt = _att + mSkill84AttackUpValue;
			_att = tTotalAtt;
		}
		
		// Skill_51 applies only while mMoneyState is true. With mAngelSkillOff set,
		// mAngelSkillOffValue is added to both this factor and the mAllAttAdd factor below.
		if(mSkill_51_AtkAdd > 0 && mMoneyState == true)
		{
			float tAllValue = mSkill_51_AtkAdd;
			if(mAngelSkillOff)
			{
				tAllValue += mAngelSkillOffValue;
			}
			
			float tAddAtt = _att * tAllValue;
			tAddAtt = Mathf.Ceil(tAddAtt);
		
			tTotalAtt += (int)tAddAtt;
		}
		
		// This also runs when mAllAttAdd is 0 but mAngelSkillOffValue is positive; with
		// mAngelSkillOff false it then adds 0.
		if(mAllAttAdd > 0 || mAngelSkillOffValue > 0)
		{
			float tAllValue = mAllAttAdd;
			if(mAngelSkillOff)
			{
				tAllValue += mAngelSkillOffValue;
			}
			
			float tAddAtt = _att * tAllValue;
			tAddAtt = Mathf.Ceil(tAddAtt);
		
			tTotalAtt += (int)tAddAtt;
		}
		
		if(mFriendAttAdd > 0)
		{
			float tAddAtt = _att * mFriendAttAdd;
			tAddAtt = Mathf.Ceil(tAddAtt);
		
			tTotalAtt += (int)tAddAtt;
		}
		
		if(mDamageUpSkill > 0)
		{
			float tAddAtt = _att * mDamageUpSkill;
			tAddAtt = Mathf.Ceil(tAddAtt);
		
			tTotalAtt += (int)tAddAtt;
		}
		
		if(mMoneyState == true && mAllGoldMaxAttAdd > 0)
		{
			float tAddAtt = _att * mAllGoldMaxAttAdd;
			tAddAtt = Mathf.Ceil(tAddAtt);
		
			tTotalAtt += (int)tAddAtt;
		}

		if(mDamageUp > 0)
		{
			float tAddAtt = _att * mDamageUp;
			tAddAtt = Mathf.Ceil(tAddAtt);
		
			tTotalAtt += (int)tAddAtt;
		}
		
		// This bonus applies only when current HP equals max HP exactly.
		if(mMaxHp == mCurrHp && mHpMaxAtkAdd > 0)
		{
			float tAddAtt = _att * mHpMaxAtkAdd;
			tAddAtt = Mathf.Ceil(tAddAtt);
		
			tTotalAtt += (int)tAddAtt;
		}
		
		// The boss bonus covers both bosses and middle bosses of the selected enemy.
		if(mSelectEnemy != null)
		{
			csEnemyBase tEnemy = mSelectEnemy.GetComponent<csEnemyBase>();
			if(tEnemy.mIsBoss || tEnemy.mIsMiddleBoss)
			{
				if(mAllBossAttAdd > 0)
				{
					float tAddAtt = _att * mAllBossAttAdd;
					tAddAtt = Mathf.Ceil(tAddAtt);
		
					tTotalAtt += (int)tAddAtt;
				}
			}
		}
		
		if(mDragonAttAdd > 0)
		{
			float tAddAtt = _att * mDragonAttAdd;
			tAddAtt = Mathf.Ceil(tAddAtt);
		
			tTotalAtt += (int)tAddAtt;
		}

		// The pet bonus is the only step based on the running total: 15% of it, truncated.
		// Example: 1265 + 189 = 1454.
		string tPetEquipState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
		if(tPetEquipState == "Y")
		{
			tTotalAtt += (int)((float)tTotalAtt * 0.15);
		}

		return tTotalAtt;
	}
	
	// 공격완료 - 타이밍
	public override void AttackEnd()
	{
		// Normal case: schedule the next swing, or a retarget if the target died or is gone, after
		// mAttackSpeed. The IsInvoking guards stop repeated AttackEnd calls from stacking timers.
		if(mIsAgainAttack == false && mIsAttackState)
		{
			if(mSelectEnemy != null)
			{
				if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
				{
					if(IsInvoking("SettingAttack") == false)
	   				{
						Invoke("SettingAttack",mAttackSpeed);
					}
				}
				else
				{
					if(IsInvoking("AttackEndFindTarget") == false)
	   				{
						Invoke("AttackEndFindTarget",mAttackSpeed);
					}
				}
			}
			else
			{
				if(IsInvoking("AttackEndFindTarget") == false)
	   			{
					Invoke("AttackEndFindTarget",mAttackSpeed);
				}
			}
		}
		else
		{
			// Repeat path: only Skill_14/15 act here. While mCurrentAgainAttack is below
			// mMaxAgainAttack, another skill swing plays at once.
			if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
			{
				if(mCurrentAgainAttack < mMaxAgainAttack)
				{
					csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");	
					
					mIsSkill = true;
					mAnimation.PlayAttack();
				}
				else
				{
					mIsAgainAttack = false;
					
					// Restores the animator speed raised to 4 in HeroAttack: 2 under speed-up,
					// otherwise 1.
					if(mSpeedUpState == false)
					{
						mAnimation.mAnimator.speed = 1.0f;
					}
					else
					{
						mAnimation.mAnimator.speed = 2.0f;
					}
					
					// The counter resets so the next chain plays the start effect again.
					mCurrentAgainAttack = 0;
					
					if(mSelectEnemy != null && mIsAttackState)
					{
						if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
						{
							if(IsInvoking("SettingAttack") == false)
	   						{
								Invoke("SettingAttack",mAttackSpeed);
							}
						}
						else
						{
							if(IsInvoking("AttackEndFindTarget") == false)
	   						{
								Invoke("AttackEndFindTarget",mAttackSpeed);
							}
						}
					}
					else
					{
						// Without attack state, nothing is scheduled.
						if(mIsAttackState && IsInvoking("AttackEndFindTarget") == false)
	   					{
							Invoke("AttackEndFindTarget",mAttackSpeed);
						}
					}
				}
			}
		}
	}
	
	// 다시 타겟을 찾는다
	void AttackEndFindTarget()
	{
		// Clearing mIsAttack lets collisions and SettingAttack treat the hero as free before the
		// search.
		mIsAttack = false;	
		FindTarget();
	}
	
	// 다시 타겟을 찾는다
	public override void SettingAttack()
	{
		// Runs via Invoke after mAttackSpeed. If the hero is still attacking a live target, it
		// faces the target by comparing x and swings via HeroAttack, which re-checks range;
		// otherwise it retargets.
		if(mIsAttack)
		{
			if(mSelectEnemy != null)
			{
				if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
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
	
	// 타겟 이동
	public override void MoveToTartget()
	{
		// Whirlwind overrides walking. While walking, any pending SettingAttack is cancelled and
		// mIsAttack is cleared, so a swing never fires mid-move.
		if(mMoveState && mWhirlwindState == false)
		{
			mAnimation.PlayMove();
			
			mIsAttack = false;
			
			if(IsInvoking("SettingAttack"))
	   		{
				CancelInvoke("SettingAttack");
			}
			
			// Y값 초기화
			mMoveTargetPos.y = transform.position.y;
			
			if(mMoveTargetPos.x > transform.position.x)
			{
				mDirection = true;
				mCurrentDir = true;
				transform.rotation = Quaternion.Euler(0.0f,0.0f,0.0f);
			}
			else
			{
				mDirection = false;
				mCurrentDir = false;
				transform.rotation = Quaternion.Euler(0.0f,180.0f,0.0f);
			}
			
			// 이동하기 
			float tAllSpeed = mMoveSpeed;				
			
			// Speed-up and skill speed-up each double the speed: 1.0 becomes 4.0 with both.
			if(mSpeedUpState)
			{
				tAllSpeed *= 2.0f;
			}
			
			if(mSkillSpeedUp)
			{
				tAllSpeed *= 2.0f;
			}
			
			// 맥스 값이 일 때 이동 값 변경 
			if(mMoney >= mMaxMoney)
			{
				// With gold at max and no mGoldMaxMoveSpeed, speed is replaced by a fixed 0.3, or
				// twice that under speed-up, discarding the doubling above.
				if(mGoldMaxMoveSpeed == false)
				{
					if(mSpeedUpState)
					{
						tAllSpeed = 0.3f * 2f;
					}
					else
					{
						tAllSpeed = 0.3f;
					}
				}
			}
			
			// MoveTowards advances at most deltaTime × speed per frame and never overshoots; z is
			// forced to 0.
			Vector2 tValue = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mMoveTargetPos,Time.deltaTime * tAllSpeed);
			transform.position = new Vector3(tValue.x, tValue.y, 0.0f);

			// Side bookkeeping: x > 0.1 puts the hero in mRightCharacter and anything else in
			// mLeftCharacter. The Contains checks keep it in exactly one list, without duplicates.
			if(tValue.x > 0.1f)
			{
				if(mMainController.mDragonController.mLeftCharacter.Contains(this))
				{
					mMainController.mDragonController.mLeftCharacter.Remove(this);
				}
				
				if(mMainController.mDragonController.mRightCharacter.Contains(this) == false)
				{
					mMainController.mDragonController.mRightCharacter.Add(this);
				}
			}
			else
			{
				if(mMainController.mDragonController.mRightCharacter.Contains(this))
				{
					mMainController.mDragonController.mRightCharacter.Remove(this);
				}
				
				if(mMainController.mDragonController.mLeftCharacter.Contains(this) == false)
				{
					mMainController.mDragonController.mLeftCharacter.Add(this);
				}
			}
			
			float tDistance = Vector2.Distance(transform.position,mMoveTargetPos);
			
			// Arrival within 0.01 units: the hero attacks if it has a target, and otherwise
			// searches again.
			if(tDistance < 0.01f)
			{
				mIsSelectEnemyMove = false;
				
				mMoveState = false;
				mAnimation.PlayIdel();
				if(mIsAttackState && mSelectEnemy != null)
				{
					mIsAttack = true;
					mRandomMoveState = false;
					mMoveState = false;
					HeroAttack(mDirection);
					return;
				}
				else if(mIsAttackState && mSelectEnemy == null)
				{
					mIsSelectEnemyMove = false;
					
					mIsAttack = false;
					mMoveState = false;
					mRandomMoveState = false;
					FindTarget();
				}
			}
			
			// 도착
			if(mIsAttackState)
			{
				// Even before arriving, coming within mRange of the x = 0.6 standing point starts
				// the attack.
				if(mSelectEnemy != null)
				{
					Vector3 tTargetPos = mSelectEnemy.transform.position;
							
					tTargetPos.x = 0.6f;
					
					float tDis = Vector2.Distance(transform.position,tTargetPos);
					
					if(tDis <= mRange)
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
					// A lost target triggers a new search only if the walk was toward a selected
					// enemy; random wandering is left alone.
					if(mIsSelectEnemyMove)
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
	
	// 드래곤 타겟 찾기
	public override void FindTarget()
	{
		// Searching is skipped during whirlwind, before play starts, after death and while
		// walking.
		if(mWhirlwindState == false && mIsPlay == true && mDie == false && mMoveState == false)
		{
			if(IsInvoking("SettingAttack"))
	   		{
				CancelInvoke("SettingAttack");
			}
			
			GameObject tDragonObj = mMainController.mDragonController.mDragonObj;
			
			if(tDragonObj != null)
			{
				// The dragon's attack point keeps its y and z but fixes x at 0.6.
				Vector3 tDragonPos = new Vector3(0.6f,tDragonObj.transform.position.y,tDragonObj.transform.position.z);
				
				csEnemyBase tEnemyBase = tDragonObj.GetComponent<csEnemyBase>();
				
				// A dead dragon or an ore-type enemy is never selected.
				if(tEnemyBase.mDieState == false && tEnemyBase.mIsOre == false)
				{
					float tDis = Vector2.Distance(transform.position,tDragonPos);
					
					// Aggro radius 4: within it the dragon is selected; beyond it, random
					// wandering starts once with mMoveRandomPos zeroed.
					if(tDis <= 4.0f)
					{
						mSelectEnemy = tDragonObj;
						mMoveState = false;
						mRandomMoveState = false;
						
						if(tDis <= mRange)
						{
							if(mSelectEnemy.transform.position.x > transform.position.x)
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
							// 타겟으로 이동
							mIsSelectEnemyMove = true;
							// The chase walks toward the dragon's real position, while the
							// per-frame range check against the 0.6 point can stop it sooner.
							mMoveTargetPos = mSelectEnemy.transform.position;
							mMoveState = true;
							mIsAttack = false;
						}
					}
					else if(mRandomMoveState == false)
					{
						mMoveRandomPos = Vector3.zero;
						mRandomMoveState = true;
						mIsAttack = false;
					}
				}
			}
		}
	}
	
	//========================
	// 함수
	//========================
	
	// 빛 감소
	public void RefreshSilenceState()
	{
		// Re-arms the chance for the next bullet to carry mSilence.
		mSilenceState = true;
	}

	// 전투 시작
	public override void AttackPlay()
	{
		// Sets attack state and searches at once. If mIsPlay is not yet true, FindTarget does
		// nothing and StartUpdate performs the search later.
		mIsAttackState = true;
		FindTarget();
	}
}
