/*
 * Drives one hero against the single dragon target. A delayed start turns on the per-frame loop,
 * which walks the hero toward a stored point; arriving, coming into range or touching the selected
 * enemy starts an attack. HeroAttack turns the hero to face the enemy and checks the range. It
 * rolls whether the coming swing is a skill, then either sets mIsSkill at once or spawns a skill
 * button, depending on the stored auto flag. AttackTiming resolves the hit as a normal strike or
 * dispatches the skill to the dragon skill controller. AttackEnd then schedules the next
 * SettingAttack or a new FindTarget after the attack-speed delay. The flags inherited from
 * csHeroBase (mIsPlay, mIsAttack, mMoveState, mWhirlwindState, mSelectEnemy) are shared by every
 * method and decide which branch each call takes.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroDragonController : csHeroBase
{
	/// <summary>
	/// Nothing runs until mIsPlay is true, and that only happens in StartUpdate, which is scheduled
	/// one second after the component starts.
	/// </summary>
	private void Start()
	{
		Invoke ("StartUpdate", 1f);
	}

	/// <summary>
	/// Turns on the per-frame loop. It searches for a target only if attack mode is already on;
	/// otherwise AttackPlay sets mIsAttackState later and does the first search itself.
	/// </summary>
	public override void StartUpdate()
	{
		mIsPlay = true;

		if(mIsAttackState)	FindTarget();
	}

	/// <summary>
	/// Each frame while playing and alive, it runs the touch handling, one movement step toward
	/// mMoveTargetPos and, during a whirlwind, the whirlwind movement. MoveToTartget checks
	/// mMoveState again itself.
	/// </summary>
	private void Update()
	{
		if (mIsPlay)
		{
			if(!mDie)
			{
				HeroThouch();
			if (mMoveState) MoveToTartget();

			if (mWhirlwindState)	WhirlwindMove();
			}
		}
	}

	/// <summary>
	/// Contacts are ignored while not playing, while an attack is already in progress, or while
	/// dead, so one swing cannot be started twice by overlapping triggers.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if(mIsPlay)
		{
			if(!mIsAttack)
			{
				if(!mDie)
				{
					if (other.tag.Equals("enemy"))
					{
						if(mSelectEnemy != null)
						{
							if(mIsAttackState)
							{
								Vector3 targetPosition = other.gameObject.transform.position;
								// Only enemies inside the horizontal band -1.71 < x < 1.71 can
								// start an attack here; an enemy at x = 1.8 is ignored even if it
								// is the selected one.
								if (targetPosition.x > -1.71f && targetPosition.x < 1.71f)
								{
									if (other.gameObject == mSelectEnemy)
									{
										// The range test compares the hero's local position with
										// the stored move target, not with the enemy's own
										// position, and stops the walk before attacking.
										float distance = Vector2.Distance(this.transform.localPosition, mMoveTargetPos);
										
										if (distance < mRange)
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
					else if (other.tag.Equals("Wall"))
					{
						// Clearing mMoveState before calling FindTarget is required, because
						// FindTarget returns immediately while mMoveState is true and the hero
						// would keep walking toward the same point.
						if (!mIsAttack)
						{
							mMoveState = false;
							mMoveTargetPos = Vector3.zero;
							mRandomMoveState = false;
							mMoveRandomPos = Vector3.zero;
							
							FindTarget();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Faces the hero, then measures only the horizontal gap to the selected living enemy. If the
	/// gap is larger than mRange, it switches to walking. Otherwise it may arm a skill and then
	/// always plays the attack animation. If mSelectEnemy is null, only the facing changes.
	/// </summary>
	public override void HeroAttack(bool _direction)
	{
		if(!mDie)
		{
			if(_direction)
			{
				mDirection = true;
				mCurrentDir = true;
				// A Y rotation of 0 faces right and 180 mirrors the hero to face left; mDirection
				// and mCurrentDir record the same choice for later calls.
				this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				mDirection = false;
				mCurrentDir = false;
				this.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			
			if(mSelectEnemy != null)
			{
				if (!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{
					Vector2 enemyPos = mSelectEnemy.transform.position;
					// The enemy's y is replaced with the hero's y, so only the x gap counts: a
					// hero at (0, 1) and an enemy at (0.5, -2) are 0.5 apart.
					enemyPos.y = this.transform.position.y;
					
					float distance = Vector2.Distance(enemyPos, this.transform.position);
					if (distance > mRange)
					{
						// The flattened enemy point becomes the walk goal; MoveToTartget calls
						// HeroAttack again on arrival or once in range, which repeats this check.
						mMoveTargetPos = enemyPos;
						mMoveState = true;
						mIsAttack = false;
					}
					else
					{
						// A skill can be armed only when the stored "Boss_Skill_7" value is not
						// "Y" or mAbsoluteObj exists; otherwise the swing below is always a plain
						// attack.
						string boss71 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
						if(boss71 != "Y" || mAbsoluteObj != null)
						{
							string skillAutoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
							
							// Random.Range with ints returns 0 to 99, so the roll is a whole
							// number stored as a float.
							float per = (float)Random.Range(0, 100);
							
							// The bonuses are added only when the base chance is nonzero, so a
							// hero whose mSkillPer is zero stays at zero whatever its bonuses are.
							float skillPer = mSkillPer;
							if(skillPer != 0f)
							{
								if(mAllSkillPerAdd > 0f)
								{
									skillPer += mAllSkillPerAdd;
								}

								if(mSkillPerAdd > 0f)
								{
									skillPer += mSkillPerAdd;
								}
							}
							
							// Caps the skill chance: mSkillPer 30 plus 15 plus 10 gives 55, which
							// is cut to 50, so rolls 0 to 49 succeed, a 50% chance.
							if(skillPer > 50f)
							{
								skillPer = 50f;
							}
							
							// A pending mSkill82State forces the skill path whatever the roll was.
							if (per < skillPer || mSkill82State)
							{
								// Unless the stored auto flag is "Y", the skill is offered as a
								// button instead of being armed; no new button is made during a
								// whirlwind or while an earlier button still exists.
								if (skillAutoState != "Y")
								{
									if(!mWhirlwindState && mSkillButtonObj == null)
									{
										// Some keys are allowed only under a condition: Skill_4
										// and Skill_57 need no mHealingFieldObj, Skill_42 needs
										// mAttackPlusAdd at or below zero, and Skill_33, Skill_46,
										// Skill_55 and Skill_62 need their matching flag to be
										// true. Every other key always qualifies.
										bool onJ = false;

										if(mSkillKey == "Skill_4")
										{
											if(mHealingFieldObj == null)
											{
												onJ = true;
											}
										}
										else if(mSkillKey == "Skill_33")
										{
											if(mTinaShield)
											{
												onJ = true;
											}
										}
										else if(mSkillKey == "Skill_42")
										{
											if(mAttackPlusAdd <= 0f)
											{
												onJ = true;
											}
										}
										else if(mSkillKey == "Skill_46")
										{
											if(mSkillSpeedUpState)
											{
												onJ = true;
											}
										}
										else if(mSkillKey == "Skill_55")
										{
											if(mAbsolute)
											{
												onJ = true;
											}
										}
										else if(mSkillKey == "Skill_57")
										{
											if(mHealingFieldObj == null)
											{
												onJ = true;
											}
										}
										else if(mSkillKey == "Skill_62")
										{
											if(mImmortalityState)
											{
												onJ = true;
											}
										}
										else
										{
											onJ = true;
										}

										// When the skill qualifies and no extra skill is pending,
										// it rolls 0 to 99 against the integer SkillPer of
										// Skill_82 from the item data. Because the test is <=, a
										// SkillPer of 20 succeeds on 21 of the 100 values.
										// int.Parse throws if that data is not an integer.
										if(onJ && !mSkill82State)
										{
											if(mSkill82DoubleSkill)
											{
												int reward = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
												int per11 = Random.Range(0, 100);
												if(per11 <= reward)
												{
													mSkill82State = true;
												}
											}
										}
										else if(onJ && mSkill82State)
										{
											onJ = true;
											// A pending extra skill is used up here, so
											// mSkill82State forces exactly one following skill and
											// is then cleared.
											mSkill82State = false;
										}

										if(onJ)
										{
											// No button appears while mAngelSkillOff is set or a
											// silence object exists, even though the roll
											// succeeded.
											if(!mAngelSkillOff)
											{
												if(mSilenceObj == null)
												{
													// The button is parented under the center UI anchor
													// and its scale is set to one after reparenting.
													GameObject reward = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton", string.Empty);
													reward.transform.parent = mMainController.mAnchor_Center;
													reward.transform.localScale = new Vector3(1f, 1f, 1f);
													
													// Keeping the reference blocks any further buttons
													// through the null check above for as long as
													// mSkillButtonObj stays assigned.
													mSkillButtonObj = reward;
													
													string icon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillIcon");
													reward.GetComponent<UIButton>().normalSprite = icon;
													
													// The button reports back to this hero as its
													// listener, and its icon comes from the SkillIcon
													// entry for mSkillKey.
													reward.GetComponent<csDefaultButtonListener>().mListener = this;
													// UIFollowTarget maps mDamagePosition from the game
													// camera into the UI camera, so the button stays
													// over the hero while it moves.
													reward.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
													reward.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
													reward.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
												}
											}
										}
									}
								}
								else
								{
									// In auto mode the same key conditions set mIsSkill directly,
									// so AttackTiming turns the coming swing into the skill
									// without any player input.
									if(!mAngelSkillOff)
									{
										if(mSilenceObj == null)
										{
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
												if(mAttackPlusAdd <= 0f)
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

											// This is the same Skill_82 roll and consumption as in
											// the button path, applied to mIsSkill.
											if(mIsSkill && !mSkill82State)
											{
												if(mSkill82DoubleSkill)
												{
													int reward = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
													int per11 = Random.Range(0, 100);
													if(per11 <= reward)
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
											
											// Skill_10 runs the animator at four times speed for
											// its repeated swings; AttackEnd sets it back to 1 or
											// 2 once the repeats are done.
											if(mSkillKey == "Skill_10")
											{
												mAnimation.mAnimator.speed = 4f;
											}
										}
									}
								}
							}
						}

						// The attack animation plays whether or not a skill was armed; mIsSkill
						// alone decides what AttackTiming does with the swing.
						mIsAttack = true;
						mAnimation.PlayAttack();
					}
					
					
				}
				else
				{
					// If the selected enemy is dead, the search is retried half a second later
					// instead of attacking a corpse.
					Invoke ("FindTarget", 0.5f);
				}
			}
		}
	}

	// 공격 타이밍
	public override void AttackTiming()
	{
		// Resolves one swing. With a target, it does a normal strike unless mIsSkill is set;
		// otherwise it rolls a crit, computes damage and dispatches by mSkillKey. Without a
		// target, a skill is still cast, but with no start sound and without the Skill_83 crit
		// bonus; a plain strike happens only in the Boss_Skill_7 case.
		if(!mDie)
		{
			if(mSelectEnemy != null)	// 공격 타겟 존재 하는 경우
			{
				if(!mIsSkill)
				{
					// 일반 공격
					HeroNormalAttack();
				}
				else
				{
					string boss71 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					if(boss71 != "Y" || mAbsoluteObj != null)
					{
						// The start sound and effect play only on the first swing
						// (mCurrentAgainAttack is 0), so repeated Skill_10 swings do not replay
						// them.
						if(mCurrentAgainAttack == 0)
						{
							
							csBGMManager.PlayEffect("Sound_1_01_skill_activate");
							
							GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
							skill.transform.position = this.transform.position;
						}

						// The crit roll is a float from 0 to 100 checked against mCri plus its
						// bonuses, capped at 90. A crit adds the raw mAttack times rewardPer,
						// which starts at 0.5 and grows by the crit-value bonuses.
						bool cri = false;
						float criPer = Random.Range(0f, 100f);
						int reward = mAttack;
						float rewardPer = 0.5f;
						float per1 = mCri;
						
						if(mAllCriAdd > 0f)
						{
							per1 += mAllCriAdd;
						}

						if(mAllCriAddSkill > 0f)
						{
							per1 += mAllCriAddSkill;
						}

						// The Skill_83 crit bonus is read from the item data as an integer and
						// applies only to skills cast with a target.
						if(mSkill83SkillCri)
						{
							int item983 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
							per1 += item983;
						}

						if(per1 > 90f)
						{
							per1 = 90f;
						}
						
						int addDamage = 0;
						if(criPer < per1)
						{
							if (mAllCriValueAdd > 0f)
							{
								rewardPer += mAllCriValueAdd;
							}

							if(mSkill_50_CriAtkAdd > 0f)
							{
								rewardPer += mSkill_50_CriAtkAdd;
							}
							
							cri = true;
							addDamage = (int)(reward * rewardPer);
						}
						// Base damage comes from the boosted attack, while the crit bonus uses the
						// unboosted mAttack. With mAttack 100, rewardPer 0.7 and a boosted value
						// of 130, the result is 130 + 70 = 200.
						reward = AttackDamageSetting(mAttack);
						reward += addDamage;
						
						
						int allSkillValue = AddDamage();
						
						// mIsSkill is cleared before dispatching, so the next swing is plain
						// unless AttackEnd arms another Skill_10 repeat.
						mIsSkill = false;
						
						if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3") // 회복
						{
							// Picks the hero with the lowest current-to-max HP ratio, starting at
							// index 0 and keeping the earlier hero on ties. For 80/100, 30/100 and
							// 50/200 the ratios are 0.8, 0.3 and 0.25, so index 2 is healed.
							List<GameObject> heroList = mMainController.mDragonController.mHeroList;
							int healerIndex = 0;
							for (int i = 1; i < heroList.Count; i++)
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								
								int maxHpIndex = heroList[healerIndex].GetComponent<csHeroBase>().mMaxHp;
								int currHpIndex = heroList[healerIndex].GetComponent<csHeroBase>().mCurrHp;
								
								float currPer = (float)currHp / (float)maxHp;
								float currPerIndex = (float)currHpIndex / (float)maxHpIndex;
								
								if (currPer < currPerIndex)
								{
									healerIndex = i;
								}
							}
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[healerIndex], reward, mHealerHealAdd, null);
						}
						else if (mSkillKey == "Skill_4")
						{
							List<GameObject> heroList = mMainController.mDragonController.mHeroList;
							int healerIndex = 0;
							for (int i = 1; i < heroList.Count; i++)
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								
								int maxHpIndex = heroList[healerIndex].GetComponent<csHeroBase>().mMaxHp;
								int currHpIndex = heroList[healerIndex].GetComponent<csHeroBase>().mCurrHp;
								
								float currPer = (float)currHp / (float)maxHp;
								float currPerIndex = (float)currHpIndex / (float)maxHpIndex;
								
								if (currPer < currPerIndex)
								{
									healerIndex = i;
								}
							}
							// Skill_4 passes this hero as the last argument, whereas the other
							// heal keys pass null.
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[healerIndex], reward, mHealerHealAdd, this);
						}
						else if(mSkillKey == "Skill_37")
						{
							// Skill_37 names no single target hero.
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, null, reward, mHealerHealAdd, null);
						}
						else if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7") // 베기
						{
							mMainController.mDragonSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, reward, cri, allSkillValue);
						}
						else if (mSkillKey == "Skill_21" ||  mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							if(mSkillKey == "Skill_23")
							{
								// Only Skill_23 passes the extra mDarkThunderAdd value; Skill_21
								// and Skill_22 pass zero.
								mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, reward, this.gameObject, null, cri, true, allSkillValue, mDarkThunderAdd);
							}
							else
							{
								mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, reward, this.gameObject, null, cri, true, allSkillValue, 0f);
							}
						}
						else if (mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
						{
							// Each sword-aura key brings its own bonus field; Skill_8 uses none.
							float addValue = 0f;
							if(mSkillKey == "Skill_9")
							{
								addValue = mDarkSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_10")
							{
								addValue = mAgainSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_11")
							{
								addValue = mLightSwordAuraAdd;
							}
							
							mMainController.mDragonSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, reward, cri, allSkillValue, addValue);
							
							if(mSkillKey == "Skill_10")
							{
								// Counts Skill_10 swings; AttackEnd compares this count with
								// mMaxAgainAttack to decide whether to swing again.
								mCurrentAgainAttack += 1;
							}
							
						}
						else if (mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
						{
							mMainController.mDragonSkillController.ActionSkillEtc(mSkillKey, reward, this.gameObject, cri, mSelectEnemy, 0);
						}
						else if (mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
						{
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							
							// SkillPer is turned into a whole-number multiplier: 150 becomes 1.5
							// and then 2, while 80 becomes 0.8 and then 1.
							float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
							per *= 0.01f;
							
							per = Mathf.Ceil(per);
							
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							// The hero image is hidden while the whirlwind child object is shown
							// in its place.
							mHeroImageObj.SetActive(false);
							// The damage is rounded up, then raised by the controller's skill
							// bonus: 200 with an mSkillAdd of 0.1 adds ceil(20), giving 220.
							int res = (int)Mathf.Ceil(reward * per);
							
							mAllSkillDamageUp = mHeroButton.mMainController.mDragonSkillController.mSkillAdd;
							if(mAllSkillDamageUp > 0f)
							{
								float allSkillValue2 = res * mAllSkillDamageUp;
								res += (int)Mathf.Ceil(allSkillValue2);
							}
							
							mWhirldwindPos = Vector3.zero;
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(res, this.gameObject, cri, allSkillValue, false, false);
							
							
							// With mWhirlwindState set, Update runs WhirlwindMove, while
							// FindTarget and MoveToTartget do nothing until the flag is cleared.
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}
						else if (mSkillKey == "Skill_33")
						{
							// Skill_33 passes null as the last argument to ActionShield, while
							// Skill_55 and Skill_62 pass this hero's object.
							mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, null);
						}
						else if (mSkillKey == "Skill_40")
						{
							mMainController.mDragonSkillController.ActionSkillAggro(mSkillKey, this.gameObject);
						}
						else if (mSkillKey == "Skill_42")
						{
							mMainController.mDragonSkillController.ActionSkillEtc(mSkillKey, reward, this.gameObject, cri, mSelectEnemy, allSkillValue);
						}
						else if (mSkillKey == "Skill_46")
						{
							mMainController.mDragonSkillController.ActionSpeedUp(this);
						}
						else if (mSkillKey == "Skill_24")
						{
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, reward, this.gameObject, mSelectEnemy, cri, true, allSkillValue, mMeteorAdd);
						}
						else if (mSkillKey == "Skill_55")
						{
							mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, this.gameObject);
						}
						else if (mSkillKey == "Skill_62")
						{
							mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, this.gameObject);					
						}
						else if (mSkillKey == "Skill_65")
						{
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, reward, this.gameObject, mSelectEnemy, cri, true, allSkillValue, 0f);
						}
						
						
					}
					else
					{
						// When the Boss_Skill_7 condition blocks the skill, the armed skill and
						// its repeat count are dropped and a plain strike is made instead.
						mIsSkill = false;
						mCurrentAgainAttack = 0;
						
						HeroNormalAttack();
					}
				}
			}
			else	// 공격 타겟이 없는 경우
			{
				// The no-target branch uses the same Boss_Skill_7 condition, but makes a plain
				// strike only when that condition blocks the skill.
				string boss71 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				if(boss71 != "Y" || mAbsoluteObj != null)
				{
					if(mIsSkill)
					{
						// Only the visual start effect plays here, without the sound.
						if(mCurrentAgainAttack == 0)
						{
							GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
							skill.transform.position = this.transform.position;
						}

						bool cri = false;
						float criPer = Random.Range(0f, 100f);
						int reward = mAttack;
						float rewardPer = 0.5f;
						// The Skill_83 crit bonus is not added in this branch.
						float per1 = mCri;

						if(mAllCriAdd > 0f)
						{
							per1 += mAllCriAdd;
						}

						if(mAllCriAddSkill > 0f)
						{
							per1 += mAllCriAddSkill;
						}

						if(per1 > 90f)
						{
							per1 = 90f;
						}

						int addDamage = 0;
						if(criPer < per1)
						{
							if (mAllCriValueAdd > 0f)
							{
								rewardPer += mAllCriValueAdd;
							}

							if(mSkill_50_CriAtkAdd > 0f)
							{
								rewardPer += mSkill_50_CriAtkAdd;
							}

							cri = true;
							addDamage = (int)(reward * rewardPer);
						}
						reward = AttackDamageSetting(mAttack);
						reward += addDamage;
						
						
						int allSkillValue = AddDamage();
						
						mIsSkill = false;
						
						// mSelectEnemy is null in this branch, so every skill call that takes it
						// receives null.
						if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3") // 회복
						{
							List<GameObject> heroList = mMainController.mDragonController.mHeroList;
							int healerIndex = 0;
							for (int i = 1; i < heroList.Count; i++)
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								
								int maxHpIndex = heroList[healerIndex].GetComponent<csHeroBase>().mMaxHp;
								int currHpIndex = heroList[healerIndex].GetComponent<csHeroBase>().mCurrHp;
								
								float currPer = (float)currHp / (float)maxHp;
								float currPerIndex = (float)currHpIndex / (float)maxHpIndex;
								
								if (currPer < currPerIndex)
								{
									healerIndex = i;
								}
							}
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[healerIndex], reward, mHealerHealAdd, null);
						}
						else if (mSkillKey == "Skill_4")
						{
							List<GameObject> heroList = mMainController.mDragonController.mHeroList;
							int healerIndex = 0;
							for (int i = 1; i < heroList.Count; i++)
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								
								int maxHpIndex = heroList[healerIndex].GetComponent<csHeroBase>().mMaxHp;
								int currHpIndex = heroList[healerIndex].GetComponent<csHeroBase>().mCurrHp;
								
								float currPer = (float)currHp / (float)maxHp;
								float currPerIndex = (float)currHpIndex / (float)maxHpIndex;
								
								if (currPer < currPerIndex)
								{
									healerIndex = i;
								}
							}
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, heroList[healerIndex], reward, mHealerHealAdd, this);
						}
						else if(mSkillKey == "Skill_37")
						{
							mMainController.mDragonSkillController.ActionSkillHeal(mSkillKey, null, reward, mHealerHealAdd, null);
						}
						else if (mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7") // 베기
						{
							mMainController.mDragonSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, reward, cri, allSkillValue);
						}
						else if (mSkillKey == "Skill_21" ||  mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							if(mSkillKey == "Skill_23")
							{
								mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, reward, this.gameObject, null, cri, true, allSkillValue, mDarkThunderAdd);
							}
							else
							{
								mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, reward, this.gameObject, null, cri, true, allSkillValue, 0f);
							}
						}
						else if (mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
						{
							float addValue = 0f;
							if(mSkillKey == "Skill_9")
							{
								addValue = mDarkSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_10")
							{
								addValue = mAgainSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_11")
							{
								addValue = mLightSwordAuraAdd;
							}
							
							mMainController.mDragonSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, reward, cri, allSkillValue, addValue);
							
							if(mSkillKey == "Skill_10")
							{
								mCurrentAgainAttack += 1;
							}
							
						}
						else if (mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
						{
							mMainController.mDragonSkillController.ActionSkillEtc(mSkillKey, reward, this.gameObject, cri, mSelectEnemy, 0);
						}
						else if (mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
						{
							// The whirlwind damage and state are set exactly as in the targeted
							// branch.
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							
							float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
							per *= 0.01f;
							per = Mathf.Ceil(per);
							
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							mHeroImageObj.SetActive(false);
							int res = (int)Mathf.Ceil(reward * per);
							
							mAllSkillDamageUp = mHeroButton.mMainController.mDragonSkillController.mSkillAdd;
							if(mAllSkillDamageUp > 0f)
							{
								float allSkillValue2 = res * mAllSkillDamageUp;
								res += (int)Mathf.Ceil(allSkillValue2);
							}
							
							mWhirldwindPos = Vector3.zero;
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(res, this.gameObject, cri, allSkillValue, false, false);
							
							
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}
						else if (mSkillKey == "Skill_33")
						{
							mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, null);
						}
						else if (mSkillKey == "Skill_40")
						{
							mMainController.mDragonSkillController.ActionSkillAggro(mSkillKey, this.gameObject);
						}
						else if (mSkillKey == "Skill_42")
						{
							mMainController.mDragonSkillController.ActionSkillEtc(mSkillKey, reward, this.gameObject, cri, mSelectEnemy, allSkillValue);
						}
						else if (mSkillKey == "Skill_46")
						{
							mMainController.mDragonSkillController.ActionSpeedUp(this);
						}
						else if (mSkillKey == "Skill_24")
						{
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, reward, this.gameObject, mSelectEnemy, cri, true, allSkillValue, mMeteorAdd);
						}
						else if (mSkillKey == "Skill_55")
						{
							mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, this.gameObject);
						}
						else if (mSkillKey == "Skill_62")
						{
							mMainController.mDragonSkillController.ActionShield(mSkillKey, mMainController.mDragonController.mHeroList, this.gameObject);					
						}
						else if (mSkillKey == "Skill_65")
						{
							mMainController.mDragonSkillController.ActionSkillMagic(mSkillKey, reward, this.gameObject, mSelectEnemy, cri, true, allSkillValue, 0f);
						}

					}
				}
				else
				{
					// Clears the armed skill and repeat count before the plain strike.
					mIsSkill = false;
					mCurrentAgainAttack = 0;

					HeroNormalAttack();
				}
			}
		}
	}

	/// <summary>
	/// Rolls a crit, builds the damage through AttackDamageSetting, plays the weapon sound and
	/// applies the hit to the selected enemy, or in splash mode to the dragon when it stands close
	/// to the selected enemy.
	/// </summary>
	void HeroNormalAttack()
	{
		bool cri = false;
		float criPer = Random.Range(0f, 100f);
		int res = mAttack;
		float per = 0.5f;
		// The crit rule is the same as for skills: mCri plus bonuses, capped at 90, with a crit
		// adding the raw mAttack times 0.5 plus the crit-value bonuses.
		float per111 = mCri;

		if(mAllCriAdd > 0f)
		{
			per111 += mAllCriAdd;
		}
		
		if(mAllCriAddSkill > 0f)
		{
			per111 += mAllCriAddSkill;
		}
		
		if(per111 > 90f)
		{
			per111 = 90f;
		}

		int addDamage = 0;
		if(criPer < per111)
		{
			if (mAllCriValueAdd > 0f)
			{
				per += mAllCriValueAdd;
			}

			if(mSkill_50_CriAtkAdd > 0f)
			{
				per += mSkill_50_CriAtkAdd;
			}

			cri = true;
			addDamage = (int)(res * per);
		}
		res = AttackDamageSetting(mAttack);
		res += addDamage;


		int allSkillValue = AddDamage();

		bool stun = false;
		
		if(mStunPerAdd > 0f)
		{
			float rand = Random.Range(0, 100);
			if(rand <= mStunPerAdd)
			{
				stun = true;
			}
		}

		// Any mAttackType other than these three values plays no sound.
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
			csEnemyBase enemyBase = mSelectEnemy.GetComponent<csEnemyBase>();
			// The crit effect appears at the hero's position, not at the enemy's.
			if(cri)
			{
				GameObject fx = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty);
				fx.transform.position = this.transform.position;
			}

			// In splash mode the candidate list holds only the dragon, and it is hit only if it
			// lies within 0.3 units of the selected enemy.
			if(mSwordSplashDamage)
			{
				List<GameObject> target = new List<GameObject>();

				target.Add(mMainController.mDragonController.mDragonObj);

				for(int i = 0; i < target.Count; i++)
				{
					if (target[i] != null)
					{
						if (mSelectEnemy != null)
						{
							float distance3 = Vector2.Distance(mSelectEnemy.transform.position, target[i].transform.position);
							if (distance3 <= 0.3f)
							{
								csEnemyBase item = target[i].GetComponent<csEnemyBase>();

								int damage = res;
								
								// For bosses, mBossDamageAdd multiplies the damage instead of
								// adding to it: 200 times 1.5 gives 300.
								if (item.mIsBoss)
								{
									if(mBossDamageAdd > 0f)
									{
										damage = (int)(res * mBossDamageAdd);
									}
								}

								// Skill_28 in either skill slot runs SkillBloodSucking with the
								// final damage before the hit is applied.
								if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
								{
									SkillBloodSucking(damage);
								}
						
								item.SubHp(damage, cri, base.gameObject, true, false, 0f, false, allSkillValue, mEnemyResistDown, false, false, false, false);
							}
						}
					}
				}

			}
			else
			{
				int damage = res;

				if (enemyBase.mIsBoss)
				{
					if(mBossDamageAdd > 0f)
					{
						damage = (int)(res * mBossDamageAdd);
					}
				}

				if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
				{
					SkillBloodSucking(damage);
				}

				enemyBase.SubHp(damage, cri, base.gameObject, true, false, 0f, false, allSkillValue, mEnemyResistDown, false, false, false, false);
			}

			// The slash effect is placed at the enemy's position after the damage has been dealt.
			if(mSelectEnemy != null)
			{
				GameObject fx1 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect", string.Empty);
				fx1.transform.position = mSelectEnemy.transform.position;
			}
		}
	}

	/// <summary>
	/// Adds percentage bonuses that are each computed from _att, rounded up and summed. A final pet
	/// bonus of 15% of the total is then added and truncated. For example, 100 plus a flat bonus of
	/// 20 makes _att 120; an mAllAttAdd of 0.1 adds 12 and an mDamageUp of 0.05 adds 6, giving 138;
	/// the pet adds 20 (from 20.7), giving 158.
	/// </summary>
	private int AttackDamageSetting(int _att)
	{
		int value = _att;

		if(mSkill84AttackUpValue > 0)
		{
			value = _att + mSkill84AttackUpValue;
			
			// Reassigning _att makes every later percentage apply to the flat-boosted attack.
			_att = value;
		}

		// When mAngelSkillOff is set, mAngelSkillOffValue is added to both this Skill_51 bonus and
		// the general attack bonus below.
		if(mSkill_51_AtkAdd > 0f &&  mMoneyState)
		{
			float addValue = mSkill_51_AtkAdd;
			if(mAngelSkillOff)
			{
				addValue += mAngelSkillOffValue;
			}

			float add = _att * addValue;
			add = Mathf.Ceil(add);

			value += (int)add;
		}

		// This block also runs when only mAngelSkillOffValue is positive, but that value is
		// included only while mAngelSkillOff is set.
		if(mAllAttAdd > 0f || mAngelSkillOffValue > 0f)
		{
			float addValue = mAllAttAdd;
			if(mAngelSkillOff)
			{
				addValue += mAngelSkillOffValue;
			}

			float add = _att * addValue;
			add = Mathf.Ceil(add);

			value += (int)add;
		}

		if(mMoneyState && mAllGoldMaxAttAdd > 0f)
		{
			float add = _att * mAllGoldMaxAttAdd;
			add = Mathf.Ceil(add);
			
			value += (int)add;
		}
		
		if(mDamageUpSkill > 0f)
		{
			float add = _att * mDamageUpSkill;
			add = Mathf.Ceil(add);
			
			value += (int)add;
		}
		
		if(mFriendAttAdd > 0f)
		{
			float add = _att * mFriendAttAdd;
			add = Mathf.Ceil(add);
			
			value += (int)add;
		}
		
		if(mDamageUp > 0f)
		{
			float add = _att * mDamageUp;
			add = Mathf.Ceil(add);
			
			value += (int)add;
		}
		
		// The full-HP bonus needs mCurrHp to equal mMaxHp exactly; losing one point turns it off.
		if(mMaxHp == mCurrHp && mHpMaxAtkAdd > 0f)
		{
			float add = _att * mHpMaxAtkAdd;
			add = Mathf.Ceil(add);
			
			value += (int)add;
		}
		
		// Boss and middle-boss bonuses depend on the currently selected enemy; with no selection
		// they are skipped.
		if(mSelectEnemy != null)
		{
			csEnemyBase enemy = mSelectEnemy.GetComponent<csEnemyBase>();
			if(enemy.mIsBoss || enemy.mIsMiddleBoss)
			{
				if(mAllBossAttAdd > 0f)
				{
					float add = _att * mAllBossAttAdd;
					add = Mathf.Ceil(add);
					
					value += (int)add;
				}
			}
		}
		
		if(mDragonAttAdd > 0f)
		{
			float add = _att * mDragonAttAdd;
			add = Mathf.Ceil(add);
			
			value += (int)add;
		}
		
		string petVelt = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
		if(petVelt == "Y")
		{
			// The pet bonus is cut down to a whole number, unlike the other bonuses, which are
			// rounded up.
			double petVeltAdd = (float)value * 0.15;
			value += (int)petVeltAdd;
		}

		return value;
	}

	/// <summary>
	/// Schedules what follows a swing. A normal swing waits mAttackSpeed, halved under
	/// mSkillSpeedUp (1.2 becomes 0.6), then attacks a living target again or searches for a new
	/// one. The IsInvoking checks keep two identical calls from being queued at once.
	/// </summary>
	public override void AttackEnd()
	{
		if(!mDie)
		{
			if (!mIsAgainAttack)
			{
				float attackSpeed = mAttackSpeed;
				if (mSkillSpeedUp)
				{
					attackSpeed /= 2f;
				}
				
				if (mSelectEnemy != null)
				{
					if (!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
					{
						if (!base.IsInvoking("SettingAttack"))
						{
							Invoke("SettingAttack", attackSpeed);
						}
					}
					else
					{
						if (!base.IsInvoking("AttackEndFindTarget"))
						{
							Invoke("AttackEndFindTarget", attackSpeed);
						}
					}
				}
				else
				{
					if (!base.IsInvoking("AttackEndFindTarget"))
					{
						Invoke("AttackEndFindTarget", attackSpeed);
					}
				}
			}
			else
			{
				// Repeating swings are handled only for Skill_10: it swings again while the count
				// is below mMaxAgainAttack, then resets the animator speed and searches after the
				// full, unhalved mAttackSpeed.
				if(mSkillKey == "Skill_10")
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
						mIsSkill = false;
						
						if(!mSpeedUpState)
						{
							// Speed 1 is the normal animator rate and 2 is used while
							// mSpeedUpState is set.
							mAnimation.mAnimator.speed = 1f;
						}
						else
						{
							mAnimation.mAnimator.speed = 2f;
						}
						
						mCurrentAgainAttack = 0;
						
						if (!base.IsInvoking("AttackEndFindTarget"))
						{
							Invoke("AttackEndFindTarget", mAttackSpeed);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing if the hero has started walking or died in the meantime. It clears mIsAttack so
	/// trigger contacts count again, then searches.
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
	/// Runs only if mIsAttack is still set; MoveToTartget clears that flag and cancels this call,
	/// so a swing that was queued before the hero started walking never fires. It faces the enemy
	/// by comparing x positions.
	/// </summary>
	public override void SettingAttack()
	{
		if(mIsAttack)
		{
			if(!mDie)
			{
				if(mSelectEnemy != null)
				{
					if (!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
					{
						if(this.transform.position.x < mSelectEnemy.transform.position.x)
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
	/// Each frame while walking and not spinning, it plays the move animation, cancels any queued
	/// swing and steps toward mMoveTargetPos. It then sorts the hero into the left or right list
	/// and starts an attack on arrival or once the enemy is within range.
	/// </summary>
	public override void MoveToTartget()
	{
		if (mMoveState)
		{
			if(!mWhirlwindState)
			{
				mAnimation.PlayMove();
				
				mIsAttack = false;
				if (base.IsInvoking("SettingAttack")) 
				{
					base.CancelInvoke("SettingAttack");
				}
				
				// The goal's y is set to the hero's y, so the walk is purely horizontal.
				mMoveTargetPos.y = this.transform.position.y;
				
				if(mMoveTargetPos.x > this.transform.position.x)
				{
					mDirection = true;
					mCurrentDir = true;
					this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				}
				else
				{
					mDirection = false;
					mCurrentDir = false;
					this.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				
				// Each speed flag doubles the speed, so both together give four times the base
				// (1.0 becomes 4.0). When mMoney is at least mMaxMoney and mGoldMaxMoveSpeed is
				// off, the speed is replaced by a fixed 0.3, or twice that under mSpeedUpState.
				float value = mMoveSpeed;
				if(mSpeedUpState)
				{
					value *= 2f;
				}

				if(mSkillSpeedUp)
				{
					value *= 2f;
				}
				
				if(mMoney >= mMaxMoney && !mGoldMaxMoveSpeed)
				{
					if(mSpeedUpState)
					{
						value = 0.3f * 2f;
					}
					else
					{
						value = 0.3f;
					}
				}

				// MoveTowards never overshoots: at 0.3 units per second and 60 frames per second,
				// each step covers 0.005 units.
				Vector2 value3 = Vector2.MoveTowards(new Vector3(this.transform.position.x, this.transform.position.y), mMoveTargetPos, Time.deltaTime * value);
				this.transform.position = new Vector3(value3.x, value3.y, 0f);
				
				// After every step the hero is in exactly one list: the right list when x > 0.1,
				// otherwise the left list.
				if(value3.x > 0.1f)
				{
					if(mMainController.mDragonController.mLeftCharacter.Contains(this))
					{
						mMainController.mDragonController.mLeftCharacter.Remove(this);
					}
					
					if(!mMainController.mDragonController.mRightCharacter.Contains(this))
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
					
					if(!mMainController.mDragonController.mLeftCharacter.Contains(this))
					{
						mMainController.mDragonController.mLeftCharacter.Add(this);
					}
				}
				
				float distance = Vector2.Distance(this.transform.position, mMoveTargetPos);
				
				// Arrival means being closer than 0.01 units; with a selected enemy, HeroAttack
				// checks the range again and may restart the walk.
				if (distance < 0.01f)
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
				
				// While walking, the real distance to the enemy (y included) is checked against
				// mRange every frame, so an attack can start before the goal is reached.
				if(mIsAttackState)
				{
					if(mSelectEnemy != null)
					{
						float distance2 = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);
						if(distance2 <= mRange)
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
						// mIsSelectEnemyMove is set only when FindTarget starts a chase, so losing
						// the target resets the hero only during such a chase.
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
	}
	
	
	/// <summary>
	/// The only candidate is the dragon object. It does nothing during a whirlwind, while not
	/// playing, while dead or while walking. The dragon is selected only if it is alive, not an
	/// ore, within 4 units and inside -1.7 &lt; x &lt; 1.7. A dragon farther than 4 units starts a
	/// random move; one inside 4 units but outside the band leaves everything unchanged.
	/// </summary>
	public override void FindTarget()
	{
		if (!mWhirlwindState)
		{
			if (mIsPlay && !mDie)
			{
				if (!mMoveState)
				{
					// Cancels any queued swing, so a search never overlaps a pending
					// SettingAttack.
					if (base.IsInvoking("SettingAttack"))
					{
						base.CancelInvoke("SettingAttack");
					}
					
					GameObject targetObj = mMainController.mDragonController.mDragonObj;
					
					if (targetObj != null)
					{
						csEnemyBase enemyBase = targetObj.GetComponent<csEnemyBase>();
						if (!enemyBase.mDieState)
						{
							if (!enemyBase.mIsOre)
							{
								float distance = Vector2.Distance(this.transform.position, targetObj.transform.position);
								if (distance <= 4f)
								{
									if (targetObj.transform.position.x > -1.7f)
									{
										if (targetObj.transform.position.x < 1.7f)
										{
											mSelectEnemy = targetObj;
											mMoveState = false;
											mRandomMoveState = false;
											
											if (distance <= mRange)
											{
												
												// In range, the hero attacks at once, facing the
												// dragon according to which side of it the hero
												// stands on.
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
												mIsSelectEnemyMove = true;
												// The chase goal keeps the dragon's own y;
												// MoveToTartget flattens it each frame.
												mMoveTargetPos = mSelectEnemy.transform.position;
												mMoveState = true;
												mIsAttack = false;
											}
										}
									}
								}
								else
								{
									if (!mRandomMoveState)
									{
										// The random move starts from a zero position and is
										// started only once, because mRandomMoveState stays set
										// until a move or attack clears it.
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
		}
	}



	/// <summary>
	/// Turns on attack mode and searches at once; StartUpdate searches only if this has been called
	/// before it.
	/// </summary>
	public override void AttackPlay()
	{
		mIsAttackState = true;
		
		FindTarget();
	}
}
