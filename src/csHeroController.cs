/*
 * Runs one hero's combat loop each frame. Update drives whichever movement mode is active.
 * FindTarget picks a live enemy inside the arena band and either attacks it or sets it as a walk
 * target, and with none it falls back to wandering. HeroAttack faces the target, checks horizontal
 * range, decides whether the special skill fires or a skill button appears, and starts the attack
 * animation. AttackTiming then applies the hit, either as a normal attack or as a skill chosen by
 * mSkillKey; both share the critical roll and the AttackDamageSetting bonuses. AttackEnd schedules
 * SettingAttack or a new search after the attack delay, and the shared flags mMoveState,
 * mRandomMoveState, mWhirlwindState, mIsAttack and mIsSkill pass control from one method to the
 * next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extends csHeroBase, whose stats, bonus values, state flags and FindEnemy are used throughout;
/// Unity callbacks and Invoke calls by method name drive everything below.
/// </summary>
public class csHeroController : csHeroBase
{
	private void Start()
	{
		// StartUpdate is called by name one second after Start.
		base.Invoke("StartUpdate", 1f);
	}

	private void Update()
	{
		// Nothing moves or searches until mIsPlay is set, or after death. The three movement modes
		// are not exclusive here, so each method re-checks its own flags and only the intended one
		// acts.
		if (this.mIsPlay && !this.mDie)
		{
			this.HeroThouch();
			if (this.mMoveState)
			{
				this.MoveToTartget();
			}
			if (this.mRandomMoveState)
			{
				this.MoveToRandom();
			}
			if (this.mWhirlwindState)
			{
				this.WhirlwindMove();
			}
		}
	}

	/// <summary>
	/// Touching an enemy starts an attack when no walk is in progress and no target is held, or
	/// ends a walk once the walked-to target is reached. Touching a wall drops all movement and
	/// searches again.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (this.mIsPlay && !this.mIsAttack && !this.mDie)
		{
			if (other.tag == "enemy")
			{
				if (!this.mMoveState)
				{
					if (this.mSelectEnemy == null)
					{
						Vector3 pos = other.gameObject.transform.position;
						// Only enemies with x strictly between -1.71 and 1.71 that are not mIsOre
						// get picked up by contact; enemies outside that band are ignored even
						// when touched.
						if (pos.x > -1.71f && pos.x < 1.71f && !other.gameObject.GetComponent<csEnemyBase>().mIsOre)
						{
							this.mSelectEnemy = other.gameObject;
							this.mMoveState = false;
							this.mRandomMoveState = false;
							if (other.gameObject.transform.position.x > base.transform.position.x)
							{
								this.HeroAttack(true);
							}
							else
							{
								this.HeroAttack(false);
							}
						}
					}
				}
				else if (this.mSelectEnemy != null)
				{
					Vector3 pos = other.gameObject.transform.position;
					if (pos.x > -1.71f && pos.x < 1.71f && other.gameObject == this.mSelectEnemy)
					{
						// Distance is measured from the hero's local position to the stored walk
						// target, not to the enemy itself, and the attack starts only when it is
						// below mRange.
						float between = Vector2.Distance(base.transform.localPosition, this.mMoveTargetPos);
						if (between < this.mRange)
						{
							this.mMoveState = false;
							this.mRandomMoveState = false;
							this.mIsAttack = true;
							this.HeroAttack(this.mDirection);
						}
					}
				}
			}
			else if (other.tag == "Wall" && !this.mIsAttack)
			{
				// Both walk targets are reset to Vector3.zero before FindTarget chooses again;
				// MoveToRandom treats that value as "no point picked yet".
				this.mMoveState = false;
				this.mMoveTargetPos = Vector3.zero;
				this.mRandomMoveState = false;
				this.mMoveRandomPos = Vector3.zero;
				this.FindTarget();
			}
		}
	}

	/// <summary>
	/// Faces the hero toward _direction, then chooses between walking and attacking. A live target
	/// farther than mRange horizontally becomes the walk target for MoveToTartget, while one in
	/// range gets the skill decision and the attack animation. The damage comes later from
	/// AttackTiming, which reads the mIsSkill set here. A dead target triggers FindTarget after 0.5
	/// seconds, and a null target only changes facing.
	/// </summary>
	public override void HeroAttack(bool _direction)
	{
		if (!this.mDie)
		{
			if (_direction)
			{
				this.mDirection = true;
				this.mCurrentDir = true;
				// A 0 degree y rotation faces right and 180 mirrors the sprite to face left;
				// mDirection and mCurrentDir are always set to the same value.
				base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				this.mDirection = false;
				this.mCurrentDir = false;
				base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			if (this.mSelectEnemy != null)
			{
				if (!this.mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{
					Vector2 pos = this.mSelectEnemy.transform.position;
					// The target's y is replaced with the hero's, so only horizontal distance
					// counts against mRange. For example, a target at (1.0, 0.5) and a hero at
					// (0.4, 0.2) are 0.6 apart.
					pos.y = base.transform.position.y;
					float between = Vector2.Distance(pos, base.transform.position);
					if (between > this.mRange)
					{
						this.mMoveTargetPos = pos;
						this.mMoveState = true;
						this.mIsAttack = false;
					}
					else
					{
						string angelCross = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
						// The whole skill decision is skipped while the stored "Boss_Skill_7"
						// value is "Y" and mAbsoluteObj is null, so the hero uses only normal
						// attacks.
						if (angelCross != "Y" || this.mAbsoluteObj != null)
						{
							string skillAutoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
							// Random.Range with ints returns 0 to 99, so a chance of 30 fires the
							// skill on 30 of the 100 possible values.
							float randSkill = (float)UnityEngine.Random.Range(0, 100);
							float skillPer = this.mSkillPer;
							// Bonus chances apply only when the hero has a nonzero mSkillPer; with
							// mSkillPer 0 the chance stays 0 and only mSkill82State can fire the
							// skill. For example, 20 + 5 + 10 gives 35, while a total of 55 would
							// be capped to 50.
							if (skillPer != 0f)
							{
								if (this.mAllSkillPerAdd > 0f)
								{
									skillPer += this.mAllSkillPerAdd;
								}
								if (this.mSkillPerAdd > 0f)
								{
									skillPer += this.mSkillPerAdd;
								}
							}
							if (skillPer > 50f)
							{
								skillPer = 50f;
							}
							// mSkill82State forces the skill whatever the roll. The Skill_82 roll
							// below sets it, and it is cleared the next time the skill passes its
							// precondition.
							if (randSkill < skillPer || this.mSkill82State)
							{
								// Any "SkillAutoState" value other than "Y" means manual mode,
								// where a button is spawned for the player to press; "Y" sets
								// mIsSkill directly instead.
								if (skillAutoState != "Y")
								{
									// At most one button exists at a time, tracked in
									// mSkillButtonObj, and none is offered while a whirlwind runs.
									if (!this.mWhirlwindState && this.mSkillButtonObj == null)
									{
										// Preconditions per skill: Skill_4 and Skill_57 need no
										// active healing field, and Skill_42 needs mAttackPlusAdd
										// at or below 0. Skill_33, Skill_46, Skill_55 and Skill_62
										// each need their own flag set. Every other key always
										// qualifies.
										bool skillOn = false;
										if (this.mSkillKey == "Skill_4")
										{
											if (this.mHealingFieldObj == null)
											{
												skillOn = true;
											}
										}
										else if (this.mSkillKey == "Skill_33")
										{
											if (this.mTinaShield)
											{
												skillOn = true;
											}
										}
										else if (this.mSkillKey == "Skill_42")
										{
											if (this.mAttackPlusAdd <= 0f)
											{
												skillOn = true;
											}
										}
										else if (this.mSkillKey == "Skill_46")
										{
											if (this.mSkillSpeedUpState)
											{
												skillOn = true;
											}
										}
										else if (this.mSkillKey == "Skill_55")
										{
											if (this.mAbsolute)
											{
												skillOn = true;
											}
										}
										else if (this.mSkillKey == "Skill_57")
										{
											if (this.mHealingFieldObj == null)
											{
												skillOn = true;
											}
										}
										else if (this.mSkillKey == "Skill_62")
										{
											if (this.mImmortalityState)
											{
												skillOn = true;
											}
										}
										else
										{
											skillOn = true;
										}
										// When the skill qualifies and no double is pending,
										// Skill_82's "SkillPer" from item data is rolled. A roll
										// of 0 to 99 succeeds at or below that value, so 10
										// succeeds on 11 values. Success sets mSkill82State, which
										// forces the skill on the next attack too, and the else
										// branch consumes it there. int.Parse throws if that entry
										// is not an integer.
										if (skillOn && !this.mSkill82State && this.mSkill82DoubleSkill)
										{
											int percent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
											int randNum = UnityEngine.Random.Range(0, 100);
											if (randNum <= percent)
											{
												this.mSkill82State = true;
											}
										}
										else if (skillOn && this.mSkill82State)
										{
											skillOn = true;
											this.mSkill82State = false;
										}
										// No button appears while mAngelSkillOff is set or a
										// silence object exists. The button's listener is this
										// hero, and NGUI's UIFollowTarget keeps it over
										// mDamagePosition by mapping from the game camera to the
										// UI camera.
										if (skillOn && !this.mAngelSkillOff && this.mSilenceObj == null)
										{
											GameObject skillButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton", string.Empty);
											skillButton.transform.parent = this.mMainController.mAnchor_Center;
											skillButton.transform.localScale = new Vector3(1f, 1f, 1f);
											this.mSkillButtonObj = skillButton;
											string skillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", this.mSkillKey, "SkillIcon");
											skillButton.GetComponent<UIButton>().normalSprite = skillIcon;
											skillButton.GetComponent<csDefaultButtonListener>().mListener = this;
											skillButton.GetComponent<UIFollowTarget>().gameCamera = this.mMainCam;
											skillButton.GetComponent<UIFollowTarget>().uiCamera = this.mUiCam;
											skillButton.GetComponent<UIFollowTarget>().target = this.mDamagePosition.transform;
										}
									}
								}
								else if (!this.mAngelSkillOff && this.mSilenceObj == null)
								{
									// Auto mode applies the same preconditions and the same
									// Skill_82 double roll as the button path, but sets mIsSkill
									// so the next AttackTiming fires the skill without input.
									if (this.mSkillKey == "Skill_4")
									{
										if (this.mHealingFieldObj == null)
										{
											this.mIsSkill = true;
										}
									}
									else if (this.mSkillKey == "Skill_33")
									{
										if (this.mTinaShield)
										{
											this.mIsSkill = true;
										}
									}
									else if (this.mSkillKey == "Skill_42")
									{
										if (this.mAttackPlusAdd <= 0f)
										{
											this.mIsSkill = true;
										}
									}
									else if (this.mSkillKey == "Skill_46")
									{
										if (this.mSkillSpeedUpState)
										{
											this.mIsSkill = true;
										}
									}
									else if (this.mSkillKey == "Skill_55")
									{
										if (this.mAbsolute)
										{
											this.mIsSkill = true;
										}
									}
									else if (this.mSkillKey == "Skill_57")
									{
										if (this.mHealingFieldObj == null)
										{
											this.mIsSkill = true;
										}
									}
									else if (this.mSkillKey == "Skill_62")
									{
										if (this.mImmortalityState)
										{
											this.mIsSkill = true;
										}
									}
									else
									{
										this.mIsSkill = true;
									}
									if (this.mIsSkill && !this.mSkill82State && this.mSkill82DoubleSkill)
									{
										int percent = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
										int randNum = UnityEngine.Random.Range(0, 100);
										if (randNum <= percent)
										{
											this.mSkill82State = true;
											Debug.Log("Skill82 Ture");
										}
									}
									else if (this.mIsSkill && this.mSkill82State)
									{
										this.mIsSkill = true;
										this.mSkill82State = false;
										Debug.Log("Skill82 False");
									}
									if (this.mSkillKey == "Skill_10")
									{
										// Skill_10 sets the animator speed to 4 for its repeated
										// swings; AttackEnd restores 1, or 2 under mSpeedUpState,
										// once the repeats end.
										this.mAnimation.mAnimator.speed = 4f;
									}
								}
							}
						}
						// The attack animation starts whether or not a skill was chosen;
						// AttackTiming reads mIsSkill later to decide what the hit does.
						this.mIsAttack = true;
						this.mAnimation.PlayAttack();
					}
				}
				else
				{
					// A dead target is dropped by searching again after half a second rather than
					// at once.
					base.Invoke("FindTarget", 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Applies the hit of the current attack. With no skill pending it does a normal attack. With
	/// one pending it rolls a critical, computes damage, clears mIsSkill and sends the skill to the
	/// skill controller by mSkillKey. With no selected target only skills can fire, and that branch
	/// adds no Skill_83 critical bonus and has no case for Skill_62 or Skill_65. While the
	/// "Boss_Skill_7" gate is closed, a pending skill becomes a normal attack and the repeat
	/// counter resets.
	/// </summary>
	public override void AttackTiming()
	{
		if (!this.mDie)
		{
			if (this.mSelectEnemy != null)
			{
				if (!this.mIsSkill)
				{
					this.HeroNormalAttack();
				}
				else
				{
					string angelCross = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					if (angelCross != "Y" || this.mAbsoluteObj != null)
					{
						// The start sound, the map "Skill" trigger and the start effect play only
						// on the first swing, not on the Skill_10 repeats counted by
						// mCurrentAgainAttack.
						if (this.mCurrentAgainAttack == 0)
						{
							csBGMManager.PlayEffect("Sound_1_01_skill_activate");
							this.mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
							GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
							startObj.transform.position = base.transform.position;
						}
						bool cri = false;
						// A float roll from 0 to 100 that lands below the chance, capped at 90, is
						// a critical. A critical adds mAttack times 0.5 plus any critical-value
						// bonuses. For example, mAttack 200 with mAllCriValueAdd 0.3 adds
						// (int)(200 × 0.8) = 160.
						float randomCri = UnityEngine.Random.Range(0f, 100f);
						int attack = this.mAttack;
						float criPer = 0.5f;
						float currCri = this.mCri;
						if (this.mAllCriAdd > 0f)
						{
							currCri += this.mAllCriAdd;
						}
						if (this.mAllCriAddSkill > 0.0)
						{
							currCri += (float)this.mAllCriAddSkill;
						}
						if (this.mSkill83SkillCri)
						{
							// Skill_83's "SkillPer" from item data is added to the critical chance
							// as whole percentage points.
							int skillCri = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
							currCri += (float)skillCri;
						}
						if (currCri > 90f)
						{
							currCri = 90f;
						}
						int att = 0;
						if (randomCri < currCri)
						{
							if (this.mAllCriValueAdd > 0f)
							{
								criPer += this.mAllCriValueAdd;
							}
							if (this.mSkill_50_CriAtkAdd > 0f)
							{
								criPer += this.mSkill_50_CriAtkAdd;
							}
							cri = true;
							att = (int)((float)attack * criPer);
						}
						// The critical bonus comes from the raw mAttack, while the base damage
						// gets every AttackDamageSetting bonus, and the two are summed.
						attack = this.AttackDamageSetting(this.mAttack);
						attack += att;
						// The AddDamage result is passed separately to most skill calls and is not
						// part of attack.
						int dropPer = this.AddDamage();
						// Cleared before dispatch, so the next AttackTiming is a normal attack
						// unless HeroAttack or AttackEnd sets it again.
						this.mIsSkill = false;
						if (this.mSkillKey == "Skill_1" || this.mSkillKey == "Skill_2" || this.mSkillKey == "Skill_3")
						{
							// Picks the hero with the lowest current-to-max HP ratio. It starts at
							// index 0 and switches only on a strictly lower ratio, so ties keep
							// the earlier hero: 50/100 at index 0 and 30/60 at index 1 stay at 0.
							// heroList[0] is always read, so the list must not be empty.
							List<GameObject> heroList = this.mMainController.mEnemyCreateController.mHeroObj;
							int index = 0;
							for (int i = 1; i < heroList.Count; i++)
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								int preMaxHp = heroList[index].GetComponent<csHeroBase>().mMaxHp;
								int preCurrHp = heroList[index].GetComponent<csHeroBase>().mCurrHp;
								float per = (float)currHp / (float)maxHp;
								float prePer = (float)preCurrHp / (float)preMaxHp;
								if (per < prePer)
								{
									index = i;
								}
							}
							// Skill_1 to Skill_3 pass null as the last argument, while Skill_4
							// below passes this hero.
							this.mMainController.mSkillController.ActionSkillHeal(this.mSkillKey, heroList[index], attack, this.mHealerHealAdd, null);
						}
						else if (this.mSkillKey == "Skill_4")
						{
							List<GameObject> heroList = this.mMainController.mEnemyCreateController.mHeroObj;
							int index = 0;
							for (int i = 1; i < heroList.Count; i++)
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								int preMaxHp = heroList[index].GetComponent<csHeroBase>().mMaxHp;
								int preCurrHp = heroList[index].GetComponent<csHeroBase>().mCurrHp;
								float per = (float)currHp / (float)maxHp;
								float prePer = (float)preCurrHp / (float)preMaxHp;
								if (per < prePer)
								{
									index = i;
								}
							}
							this.mMainController.mSkillController.ActionSkillHeal(this.mSkillKey, heroList[index], attack, this.mHealerHealAdd, this);
						}
						else if (this.mSkillKey == "Skill_37")
						{
							// Skill_37 is sent with no chosen hero.
							this.mMainController.mSkillController.ActionSkillHeal(this.mSkillKey, null, attack, this.mHealerHealAdd, null);
						}
						else if (this.mSkillKey == "Skill_5" || this.mSkillKey == "Skill_6" || this.mSkillKey == "Skill_7")
						{
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							this.mMainController.mSkillController.ActionSkillBash(this.mSkillKey, this.mCurrentDir, this.mSelectEnemy, base.gameObject, attack, cri, dropPer);
						}
						else if (this.mSkillKey == "Skill_21" || this.mSkillKey == "Skill_22" || this.mSkillKey == "Skill_23")
						{
							if (this.mSkillKey == "Skill_23")
							{
								this.mMainController.mSkillController.ActionSkillMagic(this.mSkillKey, attack, base.gameObject, null, cri, true, dropPer, this.mDarkThunderAdd);
							}
							else
							{
								this.mMainController.mSkillController.ActionSkillMagic(this.mSkillKey, attack, base.gameObject, null, cri, true, dropPer, 0f);
							}
						}
						else if (this.mSkillKey == "Skill_8" || this.mSkillKey == "Skill_9" || this.mSkillKey == "Skill_10" || this.mSkillKey == "Skill_11")
						{
							float swordAuraAdd = 0f;
							if (this.mSkillKey == "Skill_9")
							{
								swordAuraAdd = this.mDarkSwordAuraAdd;
							}
							else if (this.mSkillKey == "Skill_10")
							{
								swordAuraAdd = this.mAgainSwordAuraAdd;
							}
							else if (this.mSkillKey == "Skill_11")
							{
								swordAuraAdd = this.mLightSwordAuraAdd;
							}
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							this.mMainController.mSkillController.ActionSkillSwordAura(this.mSkillKey, this.mCurrentDir, base.gameObject, attack, cri, dropPer, swordAuraAdd);
							if (this.mSkillKey == "Skill_10")
							{
								// Counts Skill_10 swings; AttackEnd repeats the attack until this
								// count reaches mMaxAgainAttack.
								this.mCurrentAgainAttack++;
							}
						}
						else if (this.mSkillKey == "Skill_27" || this.mSkillKey == "Skill_28")
						{
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							this.mMainController.mSkillController.ActionSkillEtc(this.mSkillKey, attack, base.gameObject, cri, this.mSelectEnemy, 0);
						}
						else if (this.mSkillKey == "Skill_12" || this.mSkillKey == "Skill_13")
						{
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							// "SkillPer" is divided by 100 and rounded up to a whole multiplier,
							// so 150 gives 2 and 80 gives 1. Damage is ceil(attack × multiplier),
							// and mSkillAdd then adds its fraction rounded up. For example, attack
							// 200 with SkillPer 150 and mSkillAdd 0.1 gives 400 + 40 = 440.
							float dmgPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", this.mSkillKey, "SkillPer"));
							dmgPer *= 0.01f;
							dmgPer = Mathf.Ceil(dmgPer);
							this.mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
							this.mWhirlwindObj.transform.parent = base.transform;
							this.mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
							this.mWhirlwindObj.transform.localPosition = Vector3.zero;
							// The hero sprite stays hidden while the whirlwind object, parented to
							// the hero, stands in for it.
							this.mHeroImageObj.SetActive(false);
							int dmg = (int)Mathf.Ceil((float)attack * dmgPer);
							this.mAllSkillDamageUp = this.mHeroButton.mMainController.mSkillController.mSkillAdd;
							if (this.mAllSkillDamageUp > 0f)
							{
								float dmgUp = (float)dmg * this.mAllSkillDamageUp;
								dmg += (int)Mathf.Ceil(dmgUp);
							}
							this.mWhirldwindPos = Vector3.zero;
							this.mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(dmg, base.gameObject, cri, dropPer, false, false);
							// mWhirlwindState blocks FindTarget, MoveToTartget, MoveToRandom and
							// the skill button, and makes Update run WhirlwindMove. Clearing the
							// walk and attack flags keeps the hero from acting outside the
							// whirlwind.
							this.mWhirlwindState = true;
							this.mIsAttack = false;
							this.mRandomMoveState = false;
							this.mMoveState = false;
						}
						else if (this.mSkillKey == "Skill_33")
						{
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							// Skill_33 shields the hero list with null as the last argument, while
							// Skill_55 and Skill_62 pass this hero's object.
							this.mMainController.mSkillController.ActionShield(this.mSkillKey, this.mMainController.mEnemyCreateController.mHeroObj, null);
						}
						else if (this.mSkillKey == "Skill_40")
						{
							this.mMainController.mSkillController.ActionSkillAggro(this.mSkillKey, base.gameObject);
						}
						else if (this.mSkillKey == "Skill_42")
						{
							this.mMainController.mSkillController.ActionSkillEtc(this.mSkillKey, attack, base.gameObject, cri, this.mSelectEnemy, dropPer);
						}
						else if (this.mSkillKey == "Skill_46")
						{
							this.mMainController.mSkillController.ActionSpeedUp(this);
						}
						else if (this.mSkillKey == "Skill_24")
						{
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							this.mMainController.mSkillController.ActionSkillMagic(this.mSkillKey, attack, base.gameObject, this.mSelectEnemy, cri, true, dropPer, this.mMeteorAdd);
						}
						else if (this.mSkillKey == "Skill_55")
						{
							this.mMainController.mSkillController.ActionShield(this.mSkillKey, this.mMainController.mEnemyCreateController.mHeroObj, base.gameObject);
						}
						else if (this.mSkillKey == "Skill_62")
						{
							this.mMainController.mSkillController.ActionShield(this.mSkillKey, this.mMainController.mEnemyCreateController.mHeroObj, base.gameObject);
						}
						else if (this.mSkillKey == "Skill_65")
						{
							this.mMainController.mSkillController.ActionSkillMagic(this.mSkillKey, attack, base.gameObject, this.mSelectEnemy, cri, this.mCurrentDir, dropPer, 0f);
						}
					}
					else
					{
						this.mIsSkill = false;
						this.mCurrentAgainAttack = 0;
						this.HeroNormalAttack();
					}
				}
			}
			else
			{
				// No target is selected, but heals, shields and buffs can still fire. With the
				// gate open and no skill pending nothing happens. With the gate closed
				// HeroNormalAttack runs, and it damages nothing without a target.
				string angelCross = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				if (angelCross != "Y" || this.mAbsoluteObj != null)
				{
					if (this.mIsSkill)
					{
						if (this.mCurrentAgainAttack == 0)
						{
							this.mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
							GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
							startObj.transform.position = base.transform.position;
						}
						bool cri = false;
						float randomCri = UnityEngine.Random.Range(0f, 100f);
						int attack = this.mAttack;
						float criPer = 0.5f;
						float currCri = this.mCri;
						if (this.mAllCriAdd > 0f)
						{
							currCri += this.mAllCriAdd;
						}
						if (this.mAllCriAddSkill > 0.0)
						{
							currCri += (float)this.mAllCriAddSkill;
						}
						if (currCri > 90f)
						{
							currCri = 90f;
						}
						int att = 0;
						if (randomCri < currCri)
						{
							if (this.mAllCriValueAdd > 0f)
							{
								criPer += this.mAllCriValueAdd;
							}
							if (this.mSkill_50_CriAtkAdd > 0f)
							{
								criPer += this.mSkill_50_CriAtkAdd;
							}
							cri = true;
							att = (int)((float)attack * criPer);
						}
						attack = this.AttackDamageSetting(this.mAttack);
						attack += att;
						int dropPer = this.AddDamage();
						this.mIsSkill = false;
						if (this.mSkillKey == "Skill_1" || this.mSkillKey == "Skill_2" || this.mSkillKey == "Skill_3")
						{
							List<GameObject> heroList = this.mMainController.mEnemyCreateController.mHeroObj;
							int index = 0;
							for (int i = 1; i < heroList.Count; i++)
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								int preMaxHp = heroList[index].GetComponent<csHeroBase>().mMaxHp;
								int preCurrHp = heroList[index].GetComponent<csHeroBase>().mCurrHp;
								float per = (float)currHp / (float)maxHp;
								float prePer = (float)preCurrHp / (float)preMaxHp;
								if (per < prePer)
								{
									index = i;
								}
							}
							this.mMainController.mSkillController.ActionSkillHeal(this.mSkillKey, heroList[index], attack, this.mHealerHealAdd, null);
						}
						else if (this.mSkillKey == "Skill_4")
						{
							List<GameObject> heroList = this.mMainController.mEnemyCreateController.mHeroObj;
							int index = 0;
							for (int i = 1; i < heroList.Count; i++)
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								int preMaxHp = heroList[index].GetComponent<csHeroBase>().mMaxHp;
								int preCurrHp = heroList[index].GetComponent<csHeroBase>().mCurrHp;
								float per = (float)currHp / (float)maxHp;
								float prePer = (float)preCurrHp / (float)preMaxHp;
								if (per < prePer)
								{
									index = i;
								}
							}
							this.mMainController.mSkillController.ActionSkillHeal(this.mSkillKey, heroList[index], attack, this.mHealerHealAdd, this);
						}
						else if (this.mSkillKey == "Skill_37")
						{
							this.mMainController.mSkillController.ActionSkillHeal(this.mSkillKey, null, attack, this.mHealerHealAdd, null);
						}
						else if (this.mSkillKey == "Skill_5" || this.mSkillKey == "Skill_6" || this.mSkillKey == "Skill_7")
						{
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							this.mMainController.mSkillController.ActionSkillBash(this.mSkillKey, this.mCurrentDir, this.mSelectEnemy, base.gameObject, attack, cri, dropPer);
						}
						else if (this.mSkillKey == "Skill_21" || this.mSkillKey == "Skill_22" || this.mSkillKey == "Skill_23")
						{
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							if (this.mSkillKey == "Skill_23")
							{
								this.mMainController.mSkillController.ActionSkillMagic(this.mSkillKey, attack, base.gameObject, null, cri, true, dropPer, this.mDarkThunderAdd);
							}
							else
							{
								this.mMainController.mSkillController.ActionSkillMagic(this.mSkillKey, attack, base.gameObject, null, cri, true, dropPer, 0f);
							}
						}
						else if (this.mSkillKey == "Skill_8" || this.mSkillKey == "Skill_9" || this.mSkillKey == "Skill_10" || this.mSkillKey == "Skill_11")
						{
							float swordAuraAdd = 0f;
							if (this.mSkillKey == "Skill_9")
							{
								swordAuraAdd = this.mDarkSwordAuraAdd;
							}
							else if (this.mSkillKey == "Skill_10")
							{
								swordAuraAdd = this.mAgainSwordAuraAdd;
							}
							else if (this.mSkillKey == "Skill_11")
							{
								swordAuraAdd = this.mLightSwordAuraAdd;
							}
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							this.mMainController.mSkillController.ActionSkillSwordAura(this.mSkillKey, this.mCurrentDir, base.gameObject, attack, cri, dropPer, swordAuraAdd);
							if (this.mSkillKey == "Skill_10")
							{
								this.mCurrentAgainAttack++;
							}
						}
						else if (this.mSkillKey == "Skill_27" || this.mSkillKey == "Skill_28")
						{
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							this.mMainController.mSkillController.ActionSkillEtc(this.mSkillKey, attack, base.gameObject, cri, this.mSelectEnemy, 0);
						}
						else if (this.mSkillKey == "Skill_12" || this.mSkillKey == "Skill_13")
						{
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							float dmgPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", this.mSkillKey, "SkillPer"));
							dmgPer *= 0.01f;
							dmgPer = Mathf.Ceil(dmgPer);
							this.mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
							this.mWhirlwindObj.transform.parent = base.transform;
							this.mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
							this.mWhirlwindObj.transform.localPosition = Vector3.zero;
							this.mHeroImageObj.SetActive(false);
							int dmg = (int)Mathf.Ceil((float)attack * dmgPer);
							this.mAllSkillDamageUp = this.mHeroButton.mMainController.mSkillController.mSkillAdd;
							if (this.mAllSkillDamageUp > 0f)
							{
								float dmgUp = (float)dmg * this.mAllSkillDamageUp;
								dmg += (int)Mathf.Ceil(dmgUp);
							}
							this.mWhirldwindPos = Vector3.zero;
							this.mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(dmg, base.gameObject, cri, dropPer, false, false);
							this.mWhirlwindState = true;
							this.mIsAttack = false;
							this.mRandomMoveState = false;
							this.mMoveState = false;
						}
						else if (this.mSkillKey == "Skill_33")
						{
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							this.mMainController.mSkillController.ActionShield(this.mSkillKey, this.mMainController.mEnemyCreateController.mHeroObj, null);
						}
						else if (this.mSkillKey == "Skill_40")
						{
							this.mMainController.mSkillController.ActionSkillAggro(this.mSkillKey, base.gameObject);
						}
						else if (this.mSkillKey == "Skill_42")
						{
							this.mMainController.mSkillController.ActionSkillEtc(this.mSkillKey, attack, base.gameObject, cri, this.mSelectEnemy, dropPer);
						}
						else if (this.mSkillKey == "Skill_46")
						{
							this.mMainController.mSkillController.ActionSpeedUp(this);
						}
						else if (this.mSkillKey == "Skill_24")
						{
							this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							this.mMainController.mSkillController.ActionSkillMagic(this.mSkillKey, attack, base.gameObject, this.mSelectEnemy, cri, true, dropPer, this.mMeteorAdd);
						}
						else if (this.mSkillKey == "Skill_55")
						{
							this.mMainController.mSkillController.ActionShield(this.mSkillKey, this.mMainController.mEnemyCreateController.mHeroObj, base.gameObject);
						}
					}
				}
				else
				{
					this.mIsSkill = false;
					this.mCurrentAgainAttack = 0;
					this.HeroNormalAttack();
				}
			}
		}
	}

	/// <summary>
	/// Normal attack on mSelectEnemy, using the same critical roll as skills plus a stun roll and
	/// the AttackDamageSetting bonuses. The sound is chosen by mAttackType, and with a null target
	/// only the sound plays.
	/// </summary>
	private void HeroNormalAttack()
	{
		bool cri = false;
		float randomCri = UnityEngine.Random.Range(0f, 100f);
		int attack = this.mAttack;
		float criPer = 0.5f;
		float currCri = this.mCri;
		if (this.mAllCriAdd > 0f)
		{
			currCri += this.mAllCriAdd;
		}
		if (this.mAllCriAddSkill > 0.0)
		{
			currCri += (float)this.mAllCriAddSkill;
		}
		if (currCri > 90f)
		{
			currCri = 90f;
		}
		int att = 0;
		if (randomCri < currCri)
		{
			if (this.mAllCriValueAdd > 0f)
			{
				criPer += this.mAllCriValueAdd;
			}
			if (this.mSkill_50_CriAtkAdd > 0f)
			{
				criPer += this.mSkill_50_CriAtkAdd;
			}
			cri = true;
			att = (int)((float)attack * criPer);
		}
		attack = this.AttackDamageSetting(this.mAttack);
		attack += att;
		int dropPer = this.AddDamage();
		bool stun = false;
		if (this.mStunPerAdd > 0f)
		{
			// The stun roll is an integer from 0 to 99 and stuns at or below mStunPerAdd, so a
			// value of 10 stuns on 11 values.
			float randomStun = (float)UnityEngine.Random.Range(0, 100);
			if (randomStun <= this.mStunPerAdd)
			{
				stun = true;
			}
		}
		if (this.mAttackType == "Spear")
		{
			csBGMManager.PlayEffect("Sound_2_06_attack_lance");
		}
		else if (this.mAttackType == "Sturn")
		{
			csBGMManager.PlayEffect("Sound_2_08_attack_axe");
		}
		else if (this.mAttackType == "Short")
		{
			csBGMManager.PlayEffect("Sound_2_01_attack_sword");
		}
		if (this.mSelectEnemy != null)
		{
			csEnemyBase tempEnemyController = this.mSelectEnemy.GetComponent<csEnemyBase>();
			if (cri)
			{
				GameObject criEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty);
				criEffect.transform.position = base.transform.position;
				this.mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
			}
			// Splash hits every container enemy within 0.3 units of the target, each with the same
			// damage and critical flag. The target itself is included when it is in
			// mEnemyContainer, since its distance is 0.
			if (this.mSwordSplashDamage)
			{
				List<GameObject> mobList = this.mMainController.mEnemyCreateController.mEnemyContainer;
				for (int i = 0; i < mobList.Count; i++)
				{
					if (mobList[i] != null && this.mSelectEnemy != null)
					{
						float between = Vector2.Distance(this.mSelectEnemy.transform.position, mobList[i].transform.position);
						if (between <= 0.3f)
						{
							csEnemyBase mob = mobList[i].GetComponent<csEnemyBase>();
							int damage = attack;
							// Against a boss, mBossDamageAdd multiplies the damage instead of
							// adding to it: 300 becomes 450 at 1.5 but 150 at 0.5.
							if (mob.mIsBoss && this.mBossDamageAdd > 0f)
							{
								damage = (int)((float)attack * this.mBossDamageAdd);
							}
							if (this.mSkillKey_1 == "Skill_28" || this.mSkillKey_2 == "Skill_28")
							{
								// Blood sucking runs once per enemy hit, with that hit's damage,
								// when either skill slot holds Skill_28.
								this.SkillBloodSucking(damage);
							}
							mob.SubHp(damage, cri, base.gameObject, true, false, 0f, stun, dropPer, this.mEnemyResistDown, false, false, false, false);
						}
					}
				}
			}
			else
			{
				int damage = attack;
				if (tempEnemyController.mIsBoss && this.mBossDamageAdd > 0f)
				{
					damage = (int)((float)attack * this.mBossDamageAdd);
				}
				if (this.mSkillKey_1 == "Skill_28" || this.mSkillKey_2 == "Skill_28")
				{
					this.SkillBloodSucking(damage);
				}
				tempEnemyController.SubHp(damage, cri, base.gameObject, true, false, 0f, stun, dropPer, this.mEnemyResistDown, false, false, false, false);
			}
			if (this.mSelectEnemy != null)
			{
				GameObject slashEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect", string.Empty);
				slashEffect.transform.position = this.mSelectEnemy.transform.position;
			}
		}
	}

	/// <summary>
	/// Adds every active attack bonus to _att and returns the total. Skill_84's flat value is added
	/// first and becomes the base for the rest. Each percentage bonus is taken from that base,
	/// rounded up and added, so the bonuses stack additively; only the Pet_2 bonus uses the running
	/// total. For example, _att 100, Skill_84 20, mAllAttAdd 0.1 and the pet equipped, with the
	/// rest zero: base 120, plus 12 is 132, plus (int)(132 × 0.15) = 19 gives 151.
	/// </summary>
	private int AttackDamageSetting(int _att)
	{
		int att = _att;
		if (this.mSkill84AttackUpValue > 0)
		{
			att = _att + this.mSkill84AttackUpValue;
			_att = att;
		}
		if (this.mSkill_51_AtkAdd > 0f && this.mMoneyState)
		{
			float per = this.mSkill_51_AtkAdd;
			// While mAngelSkillOff is set, mAngelSkillOffValue is added both to the Skill_51
			// fraction here and to the mAllAttAdd fraction below.
			if (this.mAngelSkillOff)
			{
				per += this.mAngelSkillOffValue;
			}
			float addValue = (float)_att * per;
			addValue = Mathf.Ceil(addValue);
			att += (int)addValue;
		}
		// This block is entered on mAngelSkillOffValue alone, but that value is added only while
		// mAngelSkillOff is set.
		if (this.mAllAttAdd > 0f || this.mAngelSkillOffValue > 0f)
		{
			float per = this.mAllAttAdd;
			if (this.mAngelSkillOff)
			{
				per += this.mAngelSkillOffValue;
			}
			float addValue = (float)_att * per;
			addValue = Mathf.Ceil(addValue);
			att += (int)addValue;
		}
		if (this.mMoneyState && this.mAllGoldMaxAttAdd > 0f)
		{
			float addValue = (float)_att * this.mAllGoldMaxAttAdd;
			addValue = Mathf.Ceil(addValue);
			att += (int)addValue;
		}
		if (this.mDamageUpSkill > 0f)
		{
			float addValue = (float)_att * this.mDamageUpSkill;
			addValue = Mathf.Ceil(addValue);
			att += (int)addValue;
		}
		if (this.mFriendAttAdd > 0f)
		{
			float addValue = (float)_att * this.mFriendAttAdd;
			addValue = Mathf.Ceil(addValue);
			att += (int)addValue;
		}
		if (this.mDamageUp > 0f)
		{
			float addValue = (float)_att * this.mDamageUp;
			addValue = Mathf.Ceil(addValue);
			att += (int)addValue;
		}
		// Applies only while the hero is at exactly full HP.
		if (this.mMaxHp == this.mCurrHp && this.mHpMaxAtkAdd > 0f)
		{
			float addValue = (float)_att * this.mHpMaxAtkAdd;
			addValue = Mathf.Ceil(addValue);
			att += (int)addValue;
		}
		if (this.mSelectEnemy != null)
		{
			csEnemyBase enemy = this.mSelectEnemy.GetComponent<csEnemyBase>();
			// Bosses and middle bosses both get mAllBossAttAdd; with no target selected this bonus
			// is skipped.
			if (enemy.mIsBoss || enemy.mIsMiddleBoss)
			{
				if (this.mAllBossAttAdd > 0f)
				{
					float addValue = (float)_att * this.mAllBossAttAdd;
					addValue = Mathf.Ceil(addValue);
					att += (int)addValue;
				}
			}
		}
		string petState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
		if (petState == "Y")
		{
			// Takes 15% of the running result, so it also scales every bonus above, and truncates
			// the fraction.
			att += (int)((float)att * 0.15);
		}
		return att;
	}

	/// <summary>
	/// Runs after an attack finishes. Normally it waits mAttackSpeed seconds, halved under
	/// mSkillSpeedUp, then either attacks the same live target through SettingAttack or searches
	/// through AttackEndFindTarget. The IsInvoking guards keep at most one of each pending. During
	/// a Skill_10 repeat it replays the attack with mIsSkill set until mCurrentAgainAttack reaches
	/// mMaxAgainAttack, then restores the animator speed and searches.
	/// </summary>
	public override void AttackEnd()
	{
		if (!this.mDie)
		{
			if (!this.mIsAgainAttack)
			{
				float attackSpeed = this.mAttackSpeed;
				if (this.mSkillSpeedUp)
				{
					attackSpeed /= 2f;
				}
				if (this.mSelectEnemy != null)
				{
					if (!this.mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
					{
						if (!base.IsInvoking("SettingAttack"))
						{
							base.Invoke("SettingAttack", attackSpeed);
						}
					}
					else if (!base.IsInvoking("AttackEndFindTarget"))
					{
						base.Invoke("AttackEndFindTarget", attackSpeed);
					}
				}
				else if (!base.IsInvoking("AttackEndFindTarget"))
				{
					base.Invoke("AttackEndFindTarget", attackSpeed);
				}
			}
			else if (this.mSkillKey == "Skill_10")
			{
				if (this.mCurrentAgainAttack < this.mMaxAgainAttack)
				{
					csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
					this.mIsSkill = true;
					this.mAnimation.PlayAttack();
				}
				else
				{
					this.mIsAgainAttack = false;
					this.mIsSkill = false;
					if (!this.mSpeedUpState)
					{
						this.mAnimation.mAnimator.speed = 1f;
					}
					else
					{
						this.mAnimation.mAnimator.speed = 2f;
					}
					this.mCurrentAgainAttack = 0;
					if (!base.IsInvoking("AttackEndFindTarget"))
					{
						// After the last Skill_10 swing the wait uses mAttackSpeed without the
						// mSkillSpeedUp halving.
						base.Invoke("AttackEndFindTarget", this.mAttackSpeed);
					}
				}
			}
		}
	}

	private void AttackEndFindTarget()
	{
		// Skipped while walking, so this delayed search cannot override a walk already under way.
		if (!this.mMoveState && !this.mDie)
		{
			this.mIsAttack = false;
			this.FindTarget();
		}
	}

	/// <summary>
	/// Calls HeroAttack again facing the live target, which rechecks range and may start a walk
	/// instead. It does nothing unless mIsAttack is still set; walking, wandering and FindTarget's
	/// walk branch all clear it.
	/// </summary>
	public override void SettingAttack()
	{
		if (this.mIsAttack && !this.mDie)
		{
			if (this.mSelectEnemy != null)
			{
				if (!this.mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{
					if (base.transform.position.x < this.mSelectEnemy.transform.position.x)
					{
						this.HeroAttack(true);
					}
					else
					{
						this.HeroAttack(false);
					}
				}
				else
				{
					this.FindTarget();
				}
			}
			else
			{
				this.FindTarget();
			}
		}
	}

	/// <summary>
	/// Each frame it steps toward mMoveTargetPos at the current speed. It stops on arrival or when
	/// the target comes within mRange, then hands off to HeroAttack or FindTarget. Walking cancels
	/// any pending SettingAttack, so no old attack fires mid-walk.
	/// </summary>
	public override void MoveToTartget()
	{
		if (this.mMoveState && !this.mWhirlwindState)
		{
			this.mAnimation.PlayMove();
			this.mIsAttack = false;
			if (base.IsInvoking("SettingAttack"))
			{
				base.CancelInvoke("SettingAttack");
			}
			// Walking keeps the hero's own y, so only x changes.
			this.mMoveTargetPos.y = base.transform.position.y;
			if (this.mMoveTargetPos.x > base.transform.position.x)
			{
				this.mDirection = true;
				this.mCurrentDir = true;
				base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				this.mDirection = false;
				this.mCurrentDir = false;
				base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			// mSpeedUpState and mSkillSpeedUp each double mMoveSpeed, so both together give four
			// times the speed. Once mMoney has reached mMaxMoney without mGoldMaxMoveSpeed, the
			// speed is replaced outright by 0.3, or twice that under mSpeedUpState.
			float speed = this.mMoveSpeed;
			if (this.mSpeedUpState)
			{
				speed *= 2f;
			}
			if (this.mSkillSpeedUp)
			{
				speed *= 2f;
			}
			if (this.mMoney >= this.mMaxMoney && !this.mGoldMaxMoveSpeed)
			{
				if (this.mSpeedUpState)
				{
					speed = 0.3f * 2f;
				}
				else
				{
					speed = 0.3f;
				}
			}
			// MoveTowards moves at most Time.deltaTime × speed per frame, so speed is in world
			// units per second and the step never overshoots.
			Vector2 nextPos = Vector2.MoveTowards(new Vector3(base.transform.position.x, base.transform.position.y), this.mMoveTargetPos, Time.deltaTime * speed);
			base.transform.position = new Vector3(nextPos.x, nextPos.y, 0f);
			float dis = Vector2.Distance(base.transform.position, this.mMoveTargetPos);
			// Arrival counts within 0.01 units. With no target it searches again, otherwise it
			// attacks in the current facing direction.
			if (dis < 0.01f)
			{
				this.mIsSelectEnemyMove = false;
				this.mMoveState = false;
				if (this.mSelectEnemy == null)
				{
					this.FindTarget();
				}
				else
				{
					this.mIsAttack = true;
					this.mRandomMoveState = false;
					this.mMoveState = false;
					this.HeroAttack(this.mDirection);
					return;
				}
			}
			// This check uses full 2D distance to the enemy, while HeroAttack measures horizontal
			// distance only.
			if (this.mSelectEnemy != null)
			{
				float enemyDis = Vector2.Distance(base.transform.position, this.mSelectEnemy.transform.position);
				if (enemyDis <= this.mRange)
				{
					this.mIsSelectEnemyMove = false;
					this.mIsAttack = true;
					this.mMoveState = false;
					this.mRandomMoveState = false;
					this.HeroAttack(this.mCurrentDir);
				}
			}
			else if (this.mIsSelectEnemyMove)
			{
				// The enemy that FindTarget chose to walk to is gone (mSelectEnemy is now null),
				// so movement stops and a new search starts.
				this.mIsSelectEnemyMove = false;
				this.mIsAttack = false;
				this.mMoveState = false;
				this.mRandomMoveState = false;
				this.FindTarget();
			}
		}
	}

	/// <summary>
	/// Wanders toward a random x while no target is held. It calls FindTarget every frame, so an
	/// enemy coming into reach ends the wander at once.
	/// </summary>
	public override void MoveToRandom()
	{
		if (this.mRandomMoveState && !this.mWhirlwindState && this.mSelectEnemy == null)
		{
			this.mIsAttack = false;
			this.mMoveState = false;
			// Vector3.zero marks that no wander point is chosen yet. A new x between -1.4 and 1.4
			// is then picked at the hero's current y, and the move animation starts only at that
			// moment.
			if (this.mMoveRandomPos == Vector3.zero)
			{
				this.mAnimation.PlayMove();
				float randomValue = (float)UnityEngine.Random.Range(-1.4f, 1.4f);
				this.mMoveRandomPos = new Vector3(randomValue, base.transform.position.y, 0f);
			}
			if (this.mMoveRandomPos.x > base.transform.position.x)
			{
				this.mDirection = true;
				this.mCurrentDir = true;
				base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				this.mDirection = false;
				this.mCurrentDir = false;
				base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			// Wandering moves at a fixed 0.1 units per second, ignoring mMoveSpeed and speed
			// buffs.
			Vector2 nextPos = Vector2.MoveTowards(new Vector3(base.transform.position.x, base.transform.position.y), this.mMoveRandomPos, Time.deltaTime * 0.1f);
			base.transform.position = new Vector3(nextPos.x, nextPos.y, 0f);
			float dis = Vector2.Distance(base.transform.position, this.mMoveRandomPos);
			// On arrival the wander ends and the point resets to zero; FindTarget then starts a
			// new wander if it still finds nothing.
			if (dis < 0.01f)
			{
				this.mRandomMoveState = false;
				this.mMoveRandomPos = Vector3.zero;
			}
			this.FindTarget();
		}
	}

	/// <summary>
	/// Collects candidate enemies, then attacks the chosen one, walks to it, or starts wandering.
	/// It does nothing during a whirlwind or a walk, before play starts or after death, and it
	/// first cancels any pending SettingAttack.
	/// </summary>
	public override void FindTarget()
	{
		if (!this.mWhirlwindState && this.mIsPlay && !this.mDie && !this.mMoveState)
		{
			if (base.IsInvoking("SettingAttack"))
			{
				base.CancelInvoke("SettingAttack");
			}
			List<GameObject> mobList = this.mMainController.mEnemyCreateController.mEnemyContainer;
			List<int> indexList = new List<int>();
			List<float> disList = new List<float>();
			if (mobList.Count > 0)
			{
				for (int i = 0; i < mobList.Count; i++)
				{
					if (mobList[i] != null)
					{
						csEnemyBase enemy = mobList[i].GetComponent<csEnemyBase>();
						if (!enemy.mDieState)
						{
							if (!enemy.mIsOre)
							{
								float dis = Vector2.Distance(base.transform.position, mobList[i].transform.position);
								// A candidate must be non-null, alive, not mIsOre, within 2 units
								// of the hero and with x strictly between -1.7 and 1.7. indexList and
								// disList stay index-aligned, holding the container index and the
								// distance.
								if (dis <= 2f)
								{
									if (mobList[i].transform.position.x > -1.7f)
									{
										if (mobList[i].transform.position.x < 1.7f)
										{
											indexList.Add(i);
											disList.Add(dis);
										}
									}
								}
							}
						}
					}
				}
			}
			if (indexList.Count > 0)
			{
				int enemyIndex = 0;
				// base.FindEnemy returns a position in the candidate lists, and indexList maps that
				// position back to an index in mEnemyContainer.
				int index = base.FindEnemy(disList, indexList, 0);
				enemyIndex = indexList[index];
				this.mSelectEnemy = mobList[enemyIndex];
				this.mMoveState = false;
				this.mRandomMoveState = false;
				float enemyDis = Vector2.Distance(base.transform.position, this.mSelectEnemy.transform.position);
				// This range check uses full 2D distance. When the enemy is out of range its
				// position becomes the walk target, and mIsSelectEnemyMove lets MoveToTartget
				// notice if the enemy disappears.
				if (enemyDis <= this.mRange)
				{
					if (this.mSelectEnemy.transform.position.x > base.transform.position.x)
					{
						this.HeroAttack(true);
					}
					else
					{
						this.HeroAttack(false);
					}
				}
				else
				{
					this.mIsSelectEnemyMove = true;
					this.mMoveTargetPos = this.mSelectEnemy.transform.position;
					this.mMoveState = true;
					this.mIsAttack = false;
				}
			}
			else if (!this.mRandomMoveState)
			{
				// With no candidates, wandering starts only if it is not already running, so the
				// per-frame search never resets an existing wander point.
				this.mMoveRandomPos = Vector3.zero;
				this.mRandomMoveState = true;
				this.mIsAttack = false;
			}
		}
	}
}
