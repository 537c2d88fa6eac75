/*
 * Runs a ranged hero's loop of picking a target, closing to range, attacking and then scheduling
 * the next step. Trigger contacts or SettingAttack select an enemy and call HeroAttack. HeroAttack
 * either stores a move target or rolls for a skill and starts the attack animation. AttackTiming
 * then deals the hit as a skill or through HeroNormalAttack, and AttackEnd uses Invoke to schedule
 * SettingAttack or AttackEndFindTarget after mAttackSpeed. Flags such as mIsAttack, mIsSkill,
 * mMoveState and mCurrentAgainAttack carry state between these steps, and each step reads what the
 * previous one left.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Takes targeting, movement and the shared stat fields from csHeroBase. Only the attack cycle is
/// overridden here; movement and FindTarget go straight to the base.
/// </summary>
public class csHeroArrowController : csHeroBase
{
	// Use this for initialization
	void Start()
	{
		// Update does nothing until mIsPlay is true, so StartUpdate is scheduled one second after
		// Start.
		Invoke("StartUpdate", 1f);
	}
	
	// Update is called once per frame
	void Update()
	{
		if(mIsPlay && !mDie)
		{	
			HeroThouch();

			// The movement and whirlwind flags are checked independently, so if several are set
			// together they all run in the same frame.
			if(mMoveState)
				MoveToTartget();

			if(mRandomMoveState)
				MoveToRandom();

			if(mWhirlwindState)
				WhirlwindMove();
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// Contacts are ignored while mIsAttack is set, so an enemy entering range cannot replace
		// the target in mid-attack.
		if(mIsPlay && !mIsAttack)
		{
			if(other.tag == "enemy")
			{				
				if(!mMoveState)
				{			
					// Idle case: an enemy is taken only when nothing is selected yet, and only the
					// first qualifying contact wins.
					if(mSelectEnemy == null)
					{	
						Vector3 pos = other.gameObject.transform.position;
						
						// Enemies outside the open x band (-1.71, 1.71) are ignored, and one at
						// exactly 1.71 is rejected too. Enemies flagged mIsOre are never picked
						// this way.
						if(pos.x > -1.71f && pos.x < 1.71f)
						{
							if(other.gameObject.GetComponent<csEnemyBase>().mIsOre == false)
							{
								mSelectEnemy = other.gameObject;

								mMoveState = false;
								mRandomMoveState = false;
								
								// The hero faces the enemy. For example, with the hero at x -0.2
								// and the enemy at x 0.5 this calls HeroAttack(true), which sets
								// rotation 0; otherwise the hero turns 180 degrees around Y.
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
				}
				else
				{
					// Chasing case: only contact with the already selected enemy can end the
					// approach early.
					if(mSelectEnemy != null)
					{
						Vector3 pos = other.gameObject.transform.position;
						
						if(pos.x > -1.71f && pos.x < 1.71f)
						{
							if(other.gameObject == mSelectEnemy)
							{
								// Distance is taken from the local position to mMoveTargetPos. The
								// attack starts only below mRange; otherwise the chase goes on.
								float between = Vector2.Distance(transform.localPosition,mMoveTargetPos);
								
								if(between < mRange)
								{
									mMoveState = false;
									mRandomMoveState = false;
									
									// mIsAttack is set before HeroAttack runs, and HeroAttack
									// clears it again if the enemy is still out of range.
									mIsAttack = true;
									
									HeroAttack(mDirection);
								}
							}
						}
					}
				}
			}
			else if(other.tag == "Wall")
			{
				if(!mIsAttack)		
				{
					// A wall contact drops both the chase and the random walk and zeroes both
					// targets before FindTarget selects again.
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
	/// Sets the facing, then either starts a move, starts an attack with an optional skill roll, or
	/// schedules a new search when the target is gone. mCurrentDir is the copy of the facing that
	/// later projectiles and skills read.
	/// </summary>
	public override void HeroAttack(bool _direction)
	{
		if(_direction)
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
		
		if(mSelectEnemy != null)
		{
			if(!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
			{
				Vector2 pos = mSelectEnemy.transform.position;
				// The target's y is flattened to the hero's y, so only the horizontal gap counts
				// against mRange. For example, a hero at (0,0) and an enemy at (0.8,0.5) are 0.8
				// apart.
				pos.y = transform.position.y;
				
				float between = Vector2.Distance(pos,transform.position);
				
				if(between > mRange)
				{
					// When out of range, the move target is stored and mIsAttack is cleared, so
					// Update drives MoveToTartget and the contact handler resumes the attack
					// later.
					mMoveTargetPos = pos;
					mMoveState = true;	
					mIsAttack = false;
				}
				else
				{
					string angelCross = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					
					// Skills are rolled only when the stored "Boss_Skill_7" value is not "Y" or
					// mAbsoluteObj exists; otherwise only the plain attack animation plays.
					if(angelCross != "Y" || mAbsoluteObj != null)
					{
						string skillAutoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
						
						// Random.Range with int bounds yields 0 to 99. The bonus rates are added
						// only when mSkillPer is non-zero, so a hero with base 0 never gets a
						// skill from them. Example: 20 + 10 + 25 gives 55, which is capped to 50,
						// so rolls 0 to 49 pass.
						float randSkill = Random.Range(0, 100);
						float skillPer = mSkillPer;
						
						if(skillPer != 0f)
						{
							if(mAllSkillPerAdd > 0f)
								skillPer += mAllSkillPerAdd;
							
							if(mSkillPerAdd > 0f)
								skillPer += mSkillPerAdd;
						}
						
						if(skillPer > 50f)
							skillPer = 50f;
						
						// mSkill82State forces the skill whatever the roll was.
						if(randSkill < skillPer || mSkill82State)
						{
							// Manual mode creates a tap button instead of setting mIsSkill. No
							// second button is made while mSkillButtonObj exists.
							if(skillAutoState != "Y")
							{
								if(mSkillButtonObj == null)
								{
									bool skillOn = false;
									
									// Gates by key: Skill_4 and Skill_57 wait until
									// mHealingFieldObj is gone, Skill_33 needs mTinaShield and
									// Skill_55 needs mAbsolute. Any other key always passes.
									if(mSkillKey == "Skill_4")
									{
										if(mHealingFieldObj == null)
										{
											skillOn = true;
										}
									}
									else if(mSkillKey == "Skill_33")
									{
										if(mTinaShield)
										{
											skillOn = true;
										}
									}
									else if(mSkillKey == "Skill_55")
									{
										if(mAbsolute)
										{
											skillOn = true;
										}
									}
									else if(mSkillKey == "Skill_57")
									{
										if(mHealingFieldObj == null)
										{
											skillOn = true;
										}
									}
									else
									{
										skillOn = true;
									}
									
									// Skill_82 chain: a gated skill that fires outside the state
									// rolls against the Skill_82 data value. Success sets
									// mSkill82State, which forces the next skill, and the next
									// skill that passes its gate clears the state, so the chain
									// adds at most one extra skill. With a value of 20, randNum 0
									// to 20 passes, which is 21 of 100 values.
									if(skillOn && mSkill82State == false && mSkill82DoubleSkill == true)
									{
										int percent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
										
										int randNum = Random.Range(0, 100);
										
										if(randNum <= percent)
										{
											mSkill82State = true;
										}
									}
									else if(skillOn && mSkill82State == true)
									{
										mSkill82State = false;
									}
									
									// This runs after the Skill_82 roll, so the state can be set
									// even when silence or mAngelSkillOff blocks the button. The
									// button sits under the center anchor at unit scale, follows
									// mDamagePosition from mMainCam into mUiCam, and reports to
									// this object.
									if(skillOn && !mAngelSkillOff && mSilenceObj == null)
									{
										GameObject skillButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton", "");
										skillButton.transform.parent = mMainController.mAnchor_Center;
										skillButton.transform.localScale = new Vector3(1f, 1f, 1f);
										
										mSkillButtonObj = skillButton;
										
										string skillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillIcon");
										
										skillButton.GetComponent<UIButton>().normalSprite = skillIcon;
										skillButton.GetComponent<csDefaultButtonListener>().mListener = this;
										skillButton.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
										skillButton.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
										skillButton.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
									}
								}
							}
							else if(!mAngelSkillOff && mSilenceObj == null)
							{
								// Auto mode uses the same gates but sets mIsSkill directly, and
								// AttackTiming consumes it on the hit.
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

								if(mIsSkill && mSkill82State == false && mSkill82DoubleSkill == true)
								{
									int percent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
									
									int randNum = Random.Range(0, 100);
									
									if(randNum <= percent)
									{
										mSkill82State = true;
									}
								}						
								else if(mIsSkill && mSkill82State == true)
								{
									mSkill82State = false;
								}
								
								if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
								{
									// Skill_14 and Skill_15 run the animator at four times speed,
									// and AttackEnd restores 1 or 2 when their repeats finish.
									mAnimation.mAnimator.speed = 4f;
								}
							}
						}
					}
					
					// The attack animation starts whenever the target is in range; mIsSkill alone
					// decides in AttackTiming whether the hit is a skill.
					mIsAttack = true;
					mAnimation.PlayAttack();
				}
			}
			else
			{
				// When the target is dead or missing, no animation plays, and AttackEndFindTarget
				// runs after mAttackSpeed.
				Invoke("AttackEndFindTarget", mAttackSpeed);
			}
		}
		else
		{
			Invoke("AttackEndFindTarget", mAttackSpeed);
		}
	}

	/// <summary>
	/// Deals the actual hit. With a target, a pending skill goes through the skill dispatch unless
	/// "Boss_Skill_7" blocks it; every other case falls back to HeroNormalAttack.
	/// </summary>
	public override void AttackTiming()
	{
		if(mSelectEnemy != null)
		{
			if(mIsSkill)
			{
				string angelCross = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				
				if(angelCross != "Y" || mAbsoluteObj != null)
				{
					// The activation sound, map trigger and start effect play only on the first
					// hit. Repeated Skill_14 and Skill_15 hits have mCurrentAgainAttack above 0
					// and skip them.
					if(mCurrentAgainAttack == 0)
					{
						csBGMManager.PlayEffect("Sound_1_01_skill_activate");
						
						mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
						
						GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", "");
						startObj.transform.position = transform.position;
					}
					
					bool cri = false;
					
					// Crit chance is mCri plus the bonuses plus the Skill_83 value, capped at 90,
					// against a float roll in [0,100). Example: 30 + 10 + 60 gives 100, which is
					// capped to 90.
					float randomCri = Random.Range(0f, 100f);
					int attack = mAttack;
					float criPer = 0.5f;
					
					float currCri = mCri;
					
					if(mAllCriAdd > 0)
						currCri += mAllCriAdd;
					
					if(mAllCriAddSkill > 0)
						currCri += mAllCriAddSkill;
					
					if(mSkill83SkillCri)
					{
						int skillCri = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
						
						currCri += skillCri;
					}
					
					if(currCri > 90f)
						currCri = 90f;
					
					int att = 0;
					
					// The crit bonus uses the raw mAttack. With mAttack 200 and criPer 0.5 + 0.3,
					// att is 160, which is then added after AttackDamageSetting, so the percentage
					// bonuses never scale the crit part.
					if(randomCri < currCri)
					{
						if(mAllCriValueAdd > 0)
						{
							criPer += mAllCriValueAdd;	
						}
			
						if(mSkill_50_CriAtkAdd > 0)
						{
							criPer += mSkill_50_CriAtkAdd;
						}

						cri = true;
						
						att = (int)(attack * criPer);
					}
					
					attack = AttackDamageSetting(mAttack);	
					
					attack += att;
					int dropPer = AddDamage();
					
					// mIsSkill is cleared before the dispatch, so the next hit is normal unless
					// something sets it again.
					mIsSkill = false;
					
					if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						List<GameObject> heroList = mMainController.mEnemyCreateController.mHeroObj;
						
						// Heal target scan: it starts at index 0 and moves only on a strictly
						// lower hp ratio, so ties keep the earlier hero. For example, ratios 0.8,
						// 0.4, 0.4 pick index 1. The list needs at least one hero because
						// heroList[0] is read.
						int num = 0;
						
						for(int i=1; i<heroList.Count; i++)
						{
							int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
							int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int preMaxHp = heroList[num].GetComponent<csHeroBase>().mMaxHp;
							int preCurrHp = heroList[num].GetComponent<csHeroBase>().mCurrHp;
							
							float per = (float)currHp / (float)maxHp;
							float prePer = (float)preCurrHp / (float)preMaxHp;
							
							if(per < prePer)
							{
								num = i;
							}
						}

						// Skill_1 to Skill_3 pass null as the last argument, while Skill_4 and
						// Skill_57 pass this hero.
						mMainController.mSkillController.ActionSkillHeal(mSkillKey, heroList[num], attack, mHealerHealAdd, null);
					}				
					else if(mSkillKey == "Skill_4")
					{
						List<GameObject> heroList = mMainController.mEnemyCreateController.mHeroObj;
						
						int num = 0;
						
						for(int i=1; i<heroList.Count; i++)
						{
							int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
							int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int preMaxHp = heroList[num].GetComponent<csHeroBase>().mMaxHp;
							int preCurrHp = heroList[num].GetComponent<csHeroBase>().mCurrHp;
							
							float per = (float)currHp / (float)maxHp;
							float prePer = (float)preCurrHp / (float)preMaxHp;
							
							if(per < prePer)
							{
								num = i;
							}
						}
						
						mMainController.mSkillController.ActionSkillHeal(mSkillKey, heroList[num], attack, mHealerHealAdd, this);
					}
					else if(mSkillKey == "Skill_37")
					{
						mMainController.mSkillController.ActionSkillHeal(mSkillKey, null, attack, mHealerHealAdd, null);
					}
					else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
					{
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, gameObject, cri, mCurrentDir, dropPer, 0f);
						
						// Each Skill_14 or Skill_15 hit is counted, and AttackEnd compares the
						// count with mMaxAgainAttack to decide whether to repeat.
						mCurrentAgainAttack++;
					}
					else if(mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
					{
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, gameObject, cri, mCurrentDir, dropPer, 0f);
					}
					else if(mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
					{
						// Skill_18 and Skill_19 always pass true for direction instead of
						// mCurrentDir, as do the magic keys 21 to 24 and 52.
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, gameObject, cri, true, dropPer, 0f);
					}
					else if(mSkillKey == "Skill_20")
					{	
						// Skill_20, 24, 32 and 33 trigger the camera shake.
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");					
						
						mMainController.mSkillController.ActionSkillMagic(mSkillKey, attack, gameObject, mSelectEnemy, cri, mCurrentDir, dropPer, 0f);
					}
					else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						// Only Skill_23 passes mDarkThunderAdd; Skill_21 and Skill_22 pass 0.
						// Likewise Skill_24 gets mMeteorAdd, and Skill_32 and Skill_66 get
						// mHellBoomAdd.
						if(mSkillKey == "Skill_23")
						{
							mMainController.mSkillController.ActionSkillMagic(mSkillKey, attack, gameObject, null, cri, true, dropPer, mDarkThunderAdd);
						}
						else
						{
							mMainController.mSkillController.ActionSkillMagic(mSkillKey, attack, gameObject, null, cri, true, dropPer, 0f);
						}
					}
					else if(mSkillKey == "Skill_24")
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						mMainController.mSkillController.ActionSkillMagic(mSkillKey, attack, gameObject, mSelectEnemy, cri, true, dropPer, mMeteorAdd);
					}
					else if(mSkillKey == "Skill_32")
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");					
						
						mMainController.mSkillController.ActionSkillHellBoom(mSkillKey, attack, cri, gameObject, dropPer, mHellBoomAdd);
					}
					else if(mSkillKey == "Skill_33")
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");					
						
						// Skill_33 receives the whole hero list and ignores attack, crit and the
						// drop value.
						mMainController.mSkillController.ActionShield(mSkillKey, mMainController.mEnemyCreateController.mHeroObj, null);
					}
					else if(mSkillKey == "Skill_52")
					{					
						mMainController.mSkillController.ActionSkillMagic(mSkillKey, attack, gameObject, mSelectEnemy, cri, true, dropPer, 0f);
					}
					else if(mSkillKey == "Skill_57")
					{
						List<GameObject> heroList = mMainController.mEnemyCreateController.mHeroObj;
						
						int num = 0;
						
						for(int i=1; i<heroList.Count; i++)
						{
							int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
							int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int preMaxHp = heroList[num].GetComponent<csHeroBase>().mMaxHp;
							int preCurrHp = heroList[num].GetComponent<csHeroBase>().mCurrHp;
							
							float per = (float)currHp / (float)maxHp;
							float prePer = (float)preCurrHp / (float)preMaxHp;
							
							if(per < prePer)
							{
								num = i;
							}
						}
						
						mMainController.mSkillController.ActionSkillHeal(mSkillKey, heroList[num], attack, mHealerHealAdd, this);					
					}
					else if(mSkillKey == "Skill_49")
					{					
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, gameObject, cri, mCurrentDir, dropPer, 0f);
					}
					else if(mSkillKey == "Skill_66")
					{					
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, gameObject, cri, mCurrentDir, dropPer, mHellBoomAdd);
					}
				}
				else
				{
					HeroNormalAttack();
				}
			}
			else
			{
				HeroNormalAttack();
			}
		}
		else
		{
			// No-target path: "Boss_Skill_7" is checked before mIsSkill, and a smaller key set is
			// handled (no 16 to 20 or 24), with no activation sound and no Skill_83 crit bonus.
			// When blocked, it falls back to a normal attack; when not blocked and no skill is
			// pending, nothing fires.
			string angelCross = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
			
			if(angelCross != "Y" || mAbsoluteObj != null)
			{
				if(mIsSkill)
				{
					if(mCurrentAgainAttack == 0)
					{
						mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
						
						GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", "");
						startObj.transform.position = transform.position;
					}
					
					bool cri = false;
					
					float randomCri = Random.Range(0f, 100f);
					int attack = mAttack;
					float criPer = 0.5f;
					
					float currCri = mCri;
					
					if(mAllCriAdd > 0)
						currCri += mAllCriAdd;
					
					if(mAllCriAddSkill > 0)
						currCri += mAllCriAddSkill;
					
					if(currCri > 90f)
						currCri = 90f;
					
					int att = 0;
					
					if(randomCri < currCri)
					{
						if(mAllCriValueAdd > 0)
						{
							criPer += mAllCriValueAdd;	
						}
						
						if(mSkill_50_CriAtkAdd > 0)
						{
							criPer += mSkill_50_CriAtkAdd;
						}

						cri = true;
						
						att = (int)(attack * criPer);
					}
					
					attack = AttackDamageSetting(mAttack);	
					
					attack += att;
					int dropPer = AddDamage();
					
					mIsSkill = false;
					
					if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
					{
						List<GameObject> heroList = mMainController.mEnemyCreateController.mHeroObj;
						
						int num = 0;
						
						for(int i=1; i<heroList.Count; i++)
						{
							int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
							int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int preMaxHp = heroList[num].GetComponent<csHeroBase>().mMaxHp;
							int preCurrHp = heroList[num].GetComponent<csHeroBase>().mCurrHp;
							
							float per = (float)currHp / (float)maxHp;
							float prePer = (float)preCurrHp / (float)preMaxHp;
							
							if(per < prePer)
							{
								num = i;
							}
						}

						mMainController.mSkillController.ActionSkillHeal(mSkillKey, heroList[num], attack, mHealerHealAdd, null);
					}
					else if(mSkillKey == "Skill_4")
					{
						List<GameObject> heroList = mMainController.mEnemyCreateController.mHeroObj;
						
						int num = 0;
						
						for(int i=1; i<heroList.Count; i++)
						{
							int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
							int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int preMaxHp = heroList[num].GetComponent<csHeroBase>().mMaxHp;
							int preCurrHp = heroList[num].GetComponent<csHeroBase>().mCurrHp;
							
							float per = (float)currHp / (float)maxHp;
							float prePer = (float)preCurrHp / (float)preMaxHp;
							
							if(per < prePer)
							{
								num = i;
							}
						}
						
						mMainController.mSkillController.ActionSkillHeal(mSkillKey, heroList[num], attack, mHealerHealAdd, this);
					}
					else if(mSkillKey == "Skill_37")
					{
						mMainController.mSkillController.ActionSkillHeal(mSkillKey, null, attack, mHealerHealAdd, null);
					}
					else if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
					{
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, gameObject, cri, mCurrentDir, dropPer, 0f);
						
						mCurrentAgainAttack++;
					}
					else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
					{
						if(mSkillKey == "Skill_23")
						{
							mMainController.mSkillController.ActionSkillMagic(mSkillKey, attack, gameObject, null, cri, true, dropPer, mDarkThunderAdd);
						}
						else
						{
							mMainController.mSkillController.ActionSkillMagic(mSkillKey, attack, gameObject, null, cri, true, dropPer, 0f);
						}
					}
					else if(mSkillKey == "Skill_32")
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");					
						
						mMainController.mSkillController.ActionSkillHellBoom(mSkillKey, attack, cri, gameObject, dropPer, mHellBoomAdd);
					}
					else if(mSkillKey == "Skill_33")
					{
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");					
						
						mMainController.mSkillController.ActionShield(mSkillKey, mMainController.mEnemyCreateController.mHeroObj, null);
					}
					else if(mSkillKey == "Skill_52")
					{					
						mMainController.mSkillController.ActionSkillMagic(mSkillKey, attack, gameObject, mSelectEnemy, cri, true, dropPer, 0f);
					}
					else if(mSkillKey == "Skill_57")
					{
						List<GameObject> heroList = mMainController.mEnemyCreateController.mHeroObj;
						
						int num = 0;
						
						for(int i=1; i<heroList.Count; i++)
						{
							int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
							int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
							
							int preMaxHp = heroList[num].GetComponent<csHeroBase>().mMaxHp;
							int preCurrHp = heroList[num].GetComponent<csHeroBase>().mCurrHp;
							
							float per = (float)currHp / (float)maxHp;
							float prePer = (float)preCurrHp / (float)preMaxHp;
							
							if(per < prePer)
							{
								num = i;
							}
						}
						
						mMainController.mSkillController.ActionSkillHeal(mSkillKey, heroList[num], attack, mHealerHealAdd, this);					
					}
					else if(mSkillKey == "Skill_49")
					{					
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, gameObject, cri, mCurrentDir, dropPer, 0f);
					}
					else if(mSkillKey == "Skill_66")
					{					
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, gameObject, cri, mCurrentDir, dropPer, mHellBoomAdd);
					}
				}
			}
			else
			{
				HeroNormalAttack();
			}
		}
	}
	
	/// <summary>
	/// Three forms of attack. Hero_69 applies damage directly with its own crit roll, and Hero_84
	/// spawns a root object carrying the computed damage. Every other hero launches a projectile
	/// with raw stats.
	/// </summary>
	void HeroNormalAttack()
	{
		if(mHeroKey == "Hero_69")
		{
			bool cri = false;
			
			float randomCri = Random.Range(0f, 100f);
			int attack = mAttack;
			float criPer = 0.5f;
			
			float currCri = mCri;
			
			if(mAllCriAdd > 0)
				currCri += mAllCriAdd;
			
			if(mAllCriAddSkill > 0)
				currCri += mAllCriAddSkill;
			
			if(currCri > 90f)
				currCri = 90f;
			
			int att = 0;
			
			if(randomCri < currCri)
			{
				if(mAllCriValueAdd > 0)
				{
					criPer += mAllCriValueAdd;	
				}
				
				if(mSkill_50_CriAtkAdd > 0)
				{
					criPer += mSkill_50_CriAtkAdd;
				}
				
				cri = true;
				
				att = (int)(attack * criPer);
			}
			
			attack = AttackDamageSetting(mAttack);	
			
			attack += att;
			
			int dropPer = AddDamage();

			csBGMManager.PlayEffect("Sound_2_03_attack_magic");
			
			csEnemyBase tempEnemyController = mSelectEnemy != null ? mSelectEnemy.GetComponent<csEnemyBase>() : null;
			
			if(cri)
			{
				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", "");
				obj.transform.position = transform.position;
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
			}
            
			if(mMagicSplashDamage)
			{
                // The loop runs over a copy, so the enemy container can change during SubHp calls
                // without affecting this iteration.
                List<GameObject> mobList = new List<GameObject>(mMainController.mEnemyCreateController.mEnemyContainer);
        
                for (int i = 0; i < mobList.Count; i++)
                {
                    if(mobList[i] != null && mSelectEnemy != null)
					{
	                    float between = Vector2.Distance(mSelectEnemy.transform.position, mobList[i].transform.position);
	
						// Splash reaches every enemy within 0.3 of the selected one, including the
						// selected enemy itself at distance 0, with the same attack, crit and drop
						// value.
						if(between <= 0.3f)
						{
		                    csEnemyBase mob = mobList[i].GetComponent<csEnemyBase>();
		                    mob.SubHp(attack, cri, gameObject, false, false, 0f, false, dropPer, mEnemyResistDown, false, false, false, false);
						}
	                }
				}
			}
			else if(tempEnemyController != null)
			{
				tempEnemyController.SubHp(attack, cri, gameObject, false, false, 0f, false, dropPer, mEnemyResistDown, false, false, false, false);
			}
			
			// The base hit effect appears at the target only if mSelectEnemy is still set after
			// damage is applied.
			if(mSelectEnemy != null)
			{
				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase", "");
				obj.transform.position = mSelectEnemy.transform.position;
			}		
		}
		else if(mHeroKey == "Hero_84")
		{
			bool cri = false;
			
			float randomCri = Random.Range(0f, 100f);
			int attack = mAttack;
			float criPer = 0.5f;
			
			float currCri = mCri;
			
			if(mAllCriAdd > 0)
				currCri += mAllCriAdd;
			
			if(mAllCriAddSkill > 0)
				currCri += mAllCriAddSkill;
			
			if(currCri > 90f)
				currCri = 90f;
			
			int att = 0;
			
			if(randomCri < currCri)
			{
				if(mAllCriValueAdd > 0)
				{
					criPer += mAllCriValueAdd;	
				}
				
				if(mSkill_50_CriAtkAdd > 0)
				{
					criPer += mSkill_50_CriAtkAdd;
				}
				
				cri = true;
				
				att = (int)(attack * criPer);
			}
			
			attack = AttackDamageSetting(mAttack);	
			
			attack += att;
			
			int dropPer = AddDamage();

			csBGMManager.PlayEffect("Sound_2_03_attack_magic");
			
			if(mSelectEnemy != null)
			{
				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Hellen_Root", "");
				obj.transform.position = mSelectEnemy.transform.position;
				// The root object gets the damage already computed, the drop value, the crit flag,
				// this hero and the target; csRootController applies the damage.
				obj.GetComponent<csRootController>().Setting(attack, dropPer, cri, this.gameObject, mSelectEnemy);
			}
		}		
		else
		{
			GameObject arrowObj = null;
			bool pass = false;
			bool silence = false;
			
			// The prefab is chosen by mAttackType; any other type leaves arrowObj null.
			if(mAttackType == "Long")
			{
				if(mHeroKey == "Hero_67")
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowBase", "");
				}
				else
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowBase", "");
				}
				
				if(mArrowPassAdd > 0)
				{
					// Pass roll: with mArrowPassAdd 30, float rolls up to and including 30 set
					// pass, which is copied into mIsPass.
					float randomPass = Random.Range(0f, 100f);
					
					if(randomPass <= mArrowPassAdd)
					{
						pass = true;
					}
				}
			}
			else if(mAttackType == "Magic")
			{
				if(mHeroKey == "Hero_71")
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WaterMagicEffect", "");
				}
				else
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultMagicEffect", "");
				}
			}
			else if(mAttackType == "Bullet")
			{
				arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/BulletBase", "");
				arrowObj.GetComponent<csArrowController>().mSpeed = 1.5f;
				
				// Silence is rolled only while mSilenceState is true, and it succeeds when the
				// roll is below mSilence. Success disarms it until RefreshSilenceState runs
				// after mSilenceRefreshTiem, so at most one silencing bullet fires per interval.
				if(mSilenceState)
				{
					float randomSilence = Random.Range(0f, 100f);
					
					if(randomSilence < mSilence)
					{
						silence = true;
						mSilenceState = false;
						
						Invoke("RefreshSilenceState", mSilenceRefreshTiem);
					}
				}
			}
			
			// Skill_79 in either skill slot sets mDamageUp on the projectile.
			if(mSkillKey_1 == "Skill_79" || mSkillKey_2 == "Skill_79")
			{
				arrowObj.GetComponent<csArrowController>().mDamageUp = true;
			}
			
			arrowObj.GetComponent<csArrowController>().mHeroController = this;
			// The projectile gets the raw mAttack and mCri; no crit roll, AttackDamageSetting or
			// AddDamage happens on this path.
			arrowObj.GetComponent<csArrowController>().mAttack = mAttack;
			arrowObj.GetComponent<csArrowController>().mHeroObj = gameObject;
			arrowObj.GetComponent<csArrowController>().mCri = mCri;
			arrowObj.GetComponent<csArrowController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
			arrowObj.GetComponent<csArrowController>().mType = mAttackType;
			arrowObj.GetComponent<csArrowController>().mSilence = silence;
			
			// The projectile spawns 0.15 ahead on the facing side at y 0 and aims at x ±1.6.
			// mIsPlay is set only after all the setup.
			if(mCurrentDir)
			{					
				arrowObj.transform.rotation = Quaternion.Euler(0, 0, 0);
				arrowObj.transform.position = new Vector3(transform.position.x+0.15f,0,0);
				arrowObj.GetComponent<csArrowController>().mTargetPos = new Vector3(1.6f, 0, 0);
			}
			else
			{
				arrowObj.transform.rotation = Quaternion.Euler(0, 180f, 0);
				arrowObj.transform.position = new Vector3(transform.position.x-0.15f,0,0);
				arrowObj.GetComponent<csArrowController>().mTargetPos = new Vector3(-1.6f, 0, 0);
			}
			
			arrowObj.GetComponent<csArrowController>().mIsPlay = true;
			arrowObj.GetComponent<csArrowController>().mIsPass = pass;
		}
	}

	/// <summary>
	/// Adds the flat Skill_84 value first, then each percentage bonus computed from that raised
	/// base and rounded up, so the percentages add rather than compound. Example: 100 + 20 = 120;
	/// mAllAttAdd 0.1 adds ceil(12) = 12 for 132; the pet step adds (int)19.8 = 19 for 151.
	/// </summary>
	int AttackDamageSetting(int _att)
	{
		int att = _att;
		
		if(mSkill84AttackUpValue > 0)
		{
			att = _att+mSkill84AttackUpValue;
			_att = att;
		}
		
		if(mSkill_51_AtkAdd > 0f)
		{
			// The Skill_51 bonus applies only with mMoneyState, and mAngelSkillOffValue raises its
			// rate when mAngelSkillOff is set.
			if(mMoneyState)
			{
				float per = mSkill_51_AtkAdd;
				
				if(mAngelSkillOff)
				{
					per += mAngelSkillOffValue;
				}
				
				float addValue = (_att * per);
				
				addValue = Mathf.Ceil(addValue);
				
				att += (int)addValue;
			}
		}
		
		// This block is entered when either value is positive, but mAngelSkillOffValue counts only
		// with mAngelSkillOff. With mAllAttAdd 0 and the flag off, it adds ceil(0) = 0.
		if(mAllAttAdd > 0f || mAngelSkillOffValue > 0f)
		{
			float per = mAllAttAdd;
			
			if(mAngelSkillOff)
			{
				per += mAngelSkillOffValue;
			}
			
			float addValue = (_att * per);
			
			addValue = Mathf.Ceil(addValue);
			
			att += (int)addValue;
		}
		
		if(mFriendAttAdd > 0f)
		{
			float addValue = (_att * mFriendAttAdd);
			
			addValue = Mathf.Ceil(addValue);
			
			att += (int)addValue;
		}
		
		if(mDamageUpSkill > 0)
		{
			float addValue = (_att * mDamageUpSkill);
			
			addValue = Mathf.Ceil(addValue);
			
			att += (int)addValue;
		}
		
		if(mMoneyState && mAllGoldMaxAttAdd > 0f)
		{
			float addValue = (_att * mAllGoldMaxAttAdd);
			
			addValue = Mathf.Ceil(addValue);
			
			att += (int)addValue;
		}
		
		if(mDamageUp > 0f)
		{
			float addValue = (_att * mDamageUp);
			
			addValue = Mathf.Ceil(addValue);
			
			att += (int)addValue;
		}
		
		// Applies only at exactly full hp.
		if(mMaxHp == mCurrHp && mHpMaxAtkAdd > 0f)
		{
			float addValue = (_att * mHpMaxAtkAdd);
			
			addValue = Mathf.Ceil(addValue);
			
			att += (int)addValue;
		}
		
		if(mSelectEnemy != null)
		{
			csEnemyBase enemy = mSelectEnemy.GetComponent<csEnemyBase>();

			// The boss bonus applies only when the current target is a boss or middle boss.
			if(enemy.mIsBoss || enemy.mIsMiddleBoss)
			{
				if(mAllBossAttAdd > 0f)
				{
					float addValue = (_att * mAllBossAttAdd);
					
					addValue = Mathf.Ceil(addValue);
					
					att += (int)addValue;
				}
			}
		}

		string petState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");

		if(petState == "Y")
		{
			// The pet adds 15% of the running total, truncated, and is the only step that
			// compounds on earlier bonuses.
			att += (int)((float)att * 0.15);
		}
		
		return att;
	}
	
	/// <summary>
	/// Each Invoke is guarded by IsInvoking, so repeated AttackEnd calls cannot queue a second
	/// callback.
	/// </summary>
	public override void AttackEnd()
	{
		if(!mIsAgainAttack)
		{
			if(mSelectEnemy != null)	
			{
				if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
				{
					if(!IsInvoking("SettingAttack"))
						Invoke("SettingAttack", mAttackSpeed);
				}
				else
				{
					if(!IsInvoking("AttackEndFindTarget"))
						Invoke("AttackEndFindTarget", mAttackSpeed);
				}
			}
			else
			{
				if(!IsInvoking("AttackEndFindTarget"))
					Invoke("AttackEndFindTarget", mAttackSpeed);
			}			
		}
		else
		{
			// Only Skill_14 and Skill_15 repeat. With mIsAgainAttack set and any other key,
			// nothing is scheduled here.
			if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
			{
				if(mCurrentAgainAttack < mMaxAgainAttack)
				{
					csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
					
					// mIsSkill is set again, so the replayed animation's AttackTiming takes the
					// skill branch.
					mIsSkill = true;	
					mAnimation.PlayAttack();
				}
				else
				{
					// When the chain ends, the animator speed set to 4 in HeroAttack is restored
					// and the counter is reset, so the next chain plays its start effects again.
					mIsAgainAttack = false;

					if(!mSpeedUpState)
					{
						mAnimation.mAnimator.speed = 1f;
					}
					else
					{
						mAnimation.mAnimator.speed = 2f;
					}
					
					mCurrentAgainAttack = 0;
					
					if(mSelectEnemy != null)
					{
						if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
						{
							if(!IsInvoking("SettingAttack"))
								Invoke("SettingAttack", mAttackSpeed);
						}
						else
						{
							if(!IsInvoking("AttackEndFindTarget"))
								Invoke("AttackEndFindTarget", mAttackSpeed);
						}
					}
					else
					{
						if(!IsInvoking("AttackEndFindTarget"))
							Invoke("AttackEndFindTarget", mAttackSpeed);
					}
				}
			}
		}
	}
	
	void AttackEndFindTarget()
	{
		// mIsAttack is cleared first because the contact handler ignores enemies while it is set.
		mIsAttack = false;
		FindTarget();
	}

	/// <summary>
	/// Builds a value, per, and a success chance, and returns per (scaled by mAttackPlusAdd) on
	/// success or 0 otherwise. The item counts must parse as integers, or int.Parse throws.
	/// </summary>
	int AddDamage()
	{
		int drop = 0;
		
		string autoState = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");
		string expState = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");
		
		// per starts at 5, and an Item_03 level L adds Value + Value_Add*(L-1). Example: Value 3,
		// Value_Add 1 and L 2 give per 9.
		int per = 5;
		
		if(expState != "0")
		{
			int level = int.Parse(expState);
			int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
			int plus = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));
			
			value += (plus*(level-1));	
			
			per += value;
		}
		
		int dropItemLevel =  int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));
		
		if(dropItemLevel > 0)
		{
			int defValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
			int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));
			
			if(dropItemLevel > 1)
			{
				defValue += ((dropItemLevel-1)*addValue);
			}
			
			float dropItemPer = ((float)defValue)*0.01f;
			
			// The rate is snapped up to a whole hundredth, then per grows by that share rounded
			// up. Example: defValue 10 gives 0.10, and ceil(0.9) = 1 raises per from 9 to 10.
			dropItemPer = Mathf.Ceil(dropItemPer/0.01f)*0.01f;
			
			float calc = (float)per;
			
			calc *= dropItemPer;
		
			per += (int)Mathf.Ceil(calc);
		}
			
		// Item_12 level L sets the threshold to Value + (L-1)*Value_Add + 5. randNum 0 to 99
		// passes when at or below it, so the default threshold of 5 passes 6 of 100 values.
		if(autoState != "0")
		{
			int level = int.Parse(autoState);
			int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
			int plus = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));
			
			value += ((level-1)*plus);
			
			int randNum = Random.Range(0, 100);
			
			value += 5;
			
			if(randNum <= value)
			{
				drop = per;
			}
		}
		else
		{
			int randNum = Random.Range(0, 100);
			
			if(randNum <= 5)
			{
				drop = per;
			}
		}
		
		if(drop > 0)
		{
			// The factor truncates: 10 * 1.5 gives 15, and a factor below 1 would shrink the
			// value.
			if(mAttackPlusAdd > 0f)
			{
				drop = (int)(drop * mAttackPlusAdd);
			}
		}
		
		return drop;
	}
	
	/// <summary>
	/// Scheduled from AttackEnd. It turns toward the target again each time because the target may
	/// have moved; if mIsAttack was cleared in the meantime, it only searches.
	/// </summary>
	public override void SettingAttack()
	{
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

	/// <summary>
	/// These three overrides pass straight to csHeroBase with no change.
	/// </summary>
	public override void MoveToTartget()
	{
		base.MoveToTartget();
	}
	
	public override void MoveToRandom()
	{
		base.MoveToRandom();
	}
	
	public override void FindTarget()
	{
		base.FindTarget();
	}

	/// <summary>
	/// Called by name from HeroNormalAttack's Invoke to re-arm the silence roll.
	/// </summary>
	public void RefreshSilenceState()
	{
		mSilenceState = true;
	}
}
