/*
 * Drives one opposing-side hero through a find, chase and attack loop, and takes in the damage and
 * healing aimed at it. Update moves the hero while a move flag is set. FindTarget or a trigger
 * contact picks a living "hero" object inside the arena band, and HeroAttack either starts a chase
 * or rolls for a skill and plays the attack animation. AttackTiming resolves the hit: it rolls a
 * critical, builds damage through AttackDamageSetting and AddDamage, and fires a projectile or
 * sends the skill to the PvP skill controller. AttackEnd then schedules the next SettingAttack or
 * a retarget through delayed Invoke calls. SubHp applies the incoming reductions in a fixed order,
 * may stun or silence the hero, and either feeds a shield or lowers HP, refreshing both HP bars.
 */
using System.Collections.Generic;
using UnityEngine;

public class csEnemyPvpArrowController : csHeroBase
{
	/// <summary>
	/// Set by StunSetting from the incoming stun flag and cleared by RefreshStun 3 seconds later.
	/// While it is true, SubHp skips StunSetting, so further hits neither re-stun the hero nor
	/// extend the stun.
	/// </summary>
	public bool mIsStun;

	/// <summary>
	/// Raised together with mIsStun and cleared by DealyStun 3 seconds after the stun ends. The
	/// hero therefore stays immune to new stuns for about 3 seconds after each stun.
	/// </summary>
	public bool mStunDelay;

	/// <summary>
	/// When true, RefreshStun calls FindTarget as the hero recovers. StunSetting sets it back to
	/// true on every new stun.
	/// </summary>
	public bool mStunFindTarget = true;

	/// <summary>
	/// Acts only while playing and alive. The three movement flags are checked independently, so
	/// every routine whose flag is set runs in the same frame.
	/// </summary>
	private void Update()
	{
		if (!mIsPlay || mDie)
		{
			return;
		}
		if (mMoveState)
		{
			MoveToTartget();
		}
		if (mRandomMoveState)
		{
			MoveToRandom();
		}
		if (mWhirlwindState)
		{
			WhirlwindMove();
		}
	}

	/// <summary>
	/// There are two cases. When idle, the first hero to enter the trigger becomes the target if
	/// none is held. While chasing, only contact with the current target counts, and the attack
	/// starts only once the chase point is within range.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!mIsPlay || mIsAttack || mDie)
		{
			return;
		}
		if (other.tag == "hero")
		{
			if (!mMoveState)
			{
				if (!(mSelectEnemy == null))
				{
					return;
				}
				Vector3 position = other.gameObject.transform.position;
				// The open band -1.71 to 1.71 keeps out heroes at or beyond the arena edges. For
				// example, a hero at x = 1.8 is ignored. FindTarget uses a slightly narrower 1.7
				// band.
				if (!(position.x <= -1.71f) && !(position.x >= 1.71f))
				{
					mSelectEnemy = other.gameObject;
					mMoveState = false;
					mRandomMoveState = false;
					// Passing true means the target lies to the right, which makes HeroAttack face
					// the hero at 0 degrees instead of 180.
					if (other.gameObject.transform.position.x > base.transform.position.x)
					{
						HeroAttack(true);
					}
					else
					{
						HeroAttack(false);
					}
				}
			}
			else
			{
				if (!(mSelectEnemy != null))
				{
					return;
				}
				Vector3 position2 = other.gameObject.transform.position;
				if (!(position2.x <= -1.71f) && !(position2.x >= 1.71f) && !(other.gameObject != mSelectEnemy))
				{
					// Distance is measured from this hero's local position to the stored chase
					// point, not to the collider. A touch therefore starts an attack only once the
					// chase point itself is under mRange.
					float num = Vector2.Distance(base.transform.localPosition, mMoveTargetPos);
					if (!(num >= mRange))
					{
						mMoveState = false;
						mRandomMoveState = false;
						mIsAttack = true;
						// Reuses the facing left by the previous HeroAttack instead of recomputing
						// which side the target is on.
						HeroAttack(mDirection);
					}
				}
			}
		}
		else if (other.tag == "Wall" && !mIsAttack)
		{
			// A wall contact outside an attack drops both the chase goal and the wander goal, then
			// retargets from scratch.
			mMoveState = false;
			mMoveTargetPos = Vector3.zero;
			mRandomMoveState = false;
			mMoveRandomPos = Vector3.zero;
			FindTarget();
		}
	}

	/// <summary>
	/// Faces the hero by turning it 0 or 180 degrees around y. With a living target it compares
	/// horizontal distance to mRange: out of range starts a chase, in range rolls for a skill and
	/// plays the attack. A missing or dead target instead schedules a retarget after mAttackSpeed
	/// seconds.
	/// </summary>
	public override void HeroAttack(bool _direction)
	{
		if (_direction)
		{
			mDirection = true;
			mCurrentDir = true;
			base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		}
		else
		{
			mDirection = false;
			mCurrentDir = false;
			base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		}
		if (mSelectEnemy != null)
		{
			if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
			{
				Vector2 vector = mSelectEnemy.transform.position;
				// Copying this hero's y into the target point makes the distance purely
				// horizontal. For example, a target at (1.0, 0.8) and a hero at (0.2, 0.1) give
				// (1.0, 0.1) against (0.2, 0.1), a distance of 0.8.
				vector.y = base.transform.position.y;
				float num = Vector2.Distance(vector, base.transform.position);
				if (num > mRange)
				{
					mMoveTargetPos = vector;
					mMoveState = true;
					mIsAttack = false;
				}
				else
				{
					// The integer Range gives 0 to 99, so with mSkillPer at 30 the values 0 to 29
					// pass, about 30 percent. A pending Skill_82 state skips this roll.
					float num2 = Random.Range(0, 100);
					float num3 = mSkillPer;
					if (num2 < num3 || mSkill82State)
					{
						// No skill fires while mAngelSkillOff is set or a silence effect exists.
						// Skill_4 and Skill_57 also need no healing field present, Skill_33 needs
						// mTinaShield, and Skill_55 needs mAbsolute. Every other key fires
						// unconditionally.
						if (!mAngelSkillOff && !(mSilenceObj != null))
						{
							if (mSkillKey == "Skill_4")
							{
								if (mHealingFieldObj == null)
								{
									mIsSkill = true;
								}
							}
							else if (mSkillKey == "Skill_33")
							{
								if (mTinaShield)
								{
									mIsSkill = true;
								}
							}
							else if (mSkillKey == "Skill_55")
							{
								if (mAbsolute)
								{
									mIsSkill = true;
								}
							}
							else if (mSkillKey == "Skill_57")
							{
								if (mHealingFieldObj == null)
								{
									mIsSkill = true;
								}
							}
							else
							{
								mIsSkill = true;
							}
							// When a fresh skill fires and the double-skill option is on, a second
							// roll can set mSkill82State, which forces the next HeroAttack into
							// the skill path. When a forced skill fires, the state is cleared so
							// it does not chain. If the skill is blocked, the state stays set
							// until one fires.
							if (mIsSkill && !mSkill82State && mSkill82DoubleSkill)
							{
								// The roll gives 0 to 99 and passes on less than or equal, so a
								// SkillPer of 20 passes 21 values out of 100.
								int num4 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
								int num5 = Random.Range(0, 100);
								if (num5 <= num4)
								{
									mSkill82State = true;
								}
							}
							else if (mIsSkill && mSkill82State)
							{
								mIsSkill = true;
								mSkill82State = false;
							}
							// Speeds up the animator for this multi-hit skill. AttackEnd restores
							// the speed to 1, or to 2 under mSpeedUpState, once the chain
							// finishes.
							if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
							{
								mAnimation.mAnimator.speed = 4f;
							}
						}
					}
					// Set whether or not a skill fired, so the attack animation plays in both
					// cases.
					mIsAttack = true;
					mAnimation.PlayAttack();
				}
			}
			else
			{
				// After mAttackSpeed seconds, AttackEndFindTarget clears mIsAttack and searches
				// again.
				Invoke("AttackEndFindTarget", mAttackSpeed);
			}
		}
		else
		{
			Invoke("AttackEndFindTarget", mAttackSpeed);
		}
	}

	/// <summary>
	/// Resolves one hit. With a target it does a normal attack unless a skill is pending, then
	/// rolls a critical and dispatches by mSkillKey. With no target but a pending skill, a similar
	/// branch fires the skill with self or no target. Otherwise it makes a plain normal attack.
	/// </summary>
	public override void AttackTiming()
	{
		if (mSelectEnemy != null)
		{
			if (!mIsSkill)
			{
				HeroNormalAttack();
				return;
			}
			// When the stored "Boss_Skill_7" string is "Y" and no mAbsoluteObj exists, the pending
			// skill is replaced by a normal attack and the method returns before mIsSkill is
			// cleared.
			string @string = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
			if (@string == "Y" && !(mAbsoluteObj != null))
			{
				HeroNormalAttack();
				return;
			}
			// The skill sound and start effect appear only on the first hit of a chain. Skill_14
			// and Skill_15 raise mCurrentAgainAttack on each hit.
			if (mCurrentAgainAttack == 0)
			{
				csBGMManager.PlayEffect("Sound_1_01_skill_activate");
				GameObject gameObjectFromPrefabString = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart");
				gameObjectFromPrefabString.transform.position = base.transform.position;
			}
			bool flag = false;
			// The critical chance adds mCri, both all-crit bonuses and Skill_83's SkillPer, capped
			// at 90 against a 0 to 100 roll. For example, 40 + 30 + 30 = 100 is capped to 90, so
			// one roll in ten still misses.
			float num = Random.Range(0f, 100f);
			int num2 = mAttack;
			// The critical multiplier starts at 0.5 plus bonuses, and the extra is taken from raw
			// mAttack, not the boosted value. For example, mAttack 200 with no bonuses adds 100.
			float num3 = 0.5f;
			float num4 = mCri;
			if (mAllCriAdd > 0f)
			{
				num4 += mAllCriAdd;
			}
			if (mAllCriAddSkill > 0.0)
			{
				num4 += (float)mAllCriAddSkill;
			}
			if (mSkill83SkillCri)
			{
				int num5 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
				num4 += (float)num5;
			}
			if (num4 > 90f)
			{
				num4 = 90f;
			}
			int num6 = 0;
			if (num < num4)
			{
				if (mAllCriValueAdd > 0f)
				{
					num3 += mAllCriValueAdd;
				}
				if (mSkill_50_CriAtkAdd > 0f)
				{
					num3 += mSkill_50_CriAtkAdd;
				}
				flag = true;
				num6 = (int)((float)num2 * num3);
			}
			// The final damage is the boosted attack plus the critical extra. AddDamage's value
			// travels separately as num7 so the receivers can add it on top.
			num2 = AttackDamageSetting(mAttack);
			num2 += num6;
			int num7 = AddDamage();
			// Cleared before dispatch so the next HeroAttack rolls afresh.
			mIsSkill = false;
			if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
			{
				// Heals go to the entry in mEnemyObj with the lowest current-to-max HP ratio,
				// starting from index 0. The strict less-than keeps the earliest entry on ties;
				// for example, ratios 0.8, 0.4 and 0.4 pick index 1.
				List<GameObject> enemyList = mMainController.mPvpController.mEnemyObj;
				int index = 0;
				for (int i = 1; i < enemyList.Count; i++)
				{
					float num8 = (float)enemyList[i].GetComponent<csHeroBase>().mCurrHp / (float)enemyList[i].GetComponent<csHeroBase>().mMaxHp;
					float num9 = (float)enemyList[index].GetComponent<csHeroBase>().mCurrHp / (float)enemyList[index].GetComponent<csHeroBase>().mMaxHp;
					if (num8 < num9)
					{
						index = i;
					}
				}
				// With an empty list, index stays 0 and this check fails, so no heal is cast.
				if (enemyList.Count > index)
				{
					mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, enemyList[index], num2, mHealerHealAdd, null, mWantedState);
				}
			}
			else if (mSkillKey == "Skill_4")
			{
				List<GameObject> enemyList2 = mMainController.mPvpController.mEnemyObj;
				int index2 = 0;
				for (int j = 1; j < enemyList2.Count; j++)
				{
					float num10 = (float)enemyList2[j].GetComponent<csHeroBase>().mCurrHp / (float)enemyList2[j].GetComponent<csHeroBase>().mMaxHp;
					float num11 = (float)enemyList2[index2].GetComponent<csHeroBase>().mCurrHp / (float)enemyList2[index2].GetComponent<csHeroBase>().mMaxHp;
					if (num10 < num11)
					{
						index2 = j;
					}
				}
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, enemyList2[index2], num2, mHealerHealAdd, this, mWantedState);
			}
			else if (mSkillKey == "Skill_37")
			{
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, num2, mHealerHealAdd, null, mWantedState);
			}
			else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
			{
				// Passes the current facing. The hit count feeds AttackEnd's comparison with
				// mMaxAgainAttack.
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, num2, base.gameObject, flag, mCurrentDir, num7, 0f, mWantedState);
				mCurrentAgainAttack++;
			}
			else if (mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, num2, base.gameObject, flag, mCurrentDir, num7, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
			{
				// Skill_18 and Skill_19 always pass true for direction, whatever the hero's
				// facing.
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, num2, base.gameObject, flag, true, num7, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_20")
			{
				// Triggers the main camera's "shake" animation, as Skill_24, Skill_32 and Skill_33
				// also do.
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, num2, base.gameObject, mSelectEnemy, flag, mCurrentDir, num7, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
			{
				// Only Skill_23 carries the mDarkThunderAdd bonus; Skill_21 and Skill_22 pass 0.
				if (mSkillKey == "Skill_23")
				{
					mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, num2, base.gameObject, null, flag, true, num7, mDarkThunderAdd, mWantedState);
				}
				else
				{
					mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, num2, base.gameObject, null, flag, true, num7, 0f, mWantedState);
				}
			}
			else if (mSkillKey == "Skill_24")
			{
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, num2, base.gameObject, mSelectEnemy, flag, true, num7, mMeteorAdd, mWantedState);
			}
			else if (mSkillKey == "Skill_32")
			{
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				// Passes mHellBoomAdd as the bonus here; the no-target branch passes 0 for the
				// same skill.
				mMainController.mPvpSkillController.ActionSkillHellBoom(mSkillKey, num2, flag, base.gameObject, num7, mHellBoomAdd, mWantedState);
			}
			else if (mSkillKey == "Skill_33")
			{
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				csPvPController csPvpHeroController3 = mMainController.mPvpController;
				// The shield is applied across the whole mEnemyObj list and carries no damage
				// value.
				mMainController.mPvpSkillController.ActionShield(mSkillKey, csPvpHeroController3.mEnemyObj, base.gameObject, mWantedState);
			}
			else if (mSkillKey == "Skill_52")
			{
				mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, num2, base.gameObject, mSelectEnemy, flag, true, num7, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_57")
			{
				List<GameObject> enemyList4 = mMainController.mPvpController.mEnemyObj;
				int index3 = 0;
				for (int k = 1; k < enemyList4.Count; k++)
				{
					float num12 = (float)enemyList4[k].GetComponent<csHeroBase>().mCurrHp / (float)enemyList4[k].GetComponent<csHeroBase>().mMaxHp;
					float num13 = (float)enemyList4[index3].GetComponent<csHeroBase>().mCurrHp / (float)enemyList4[index3].GetComponent<csHeroBase>().mMaxHp;
					if (num12 < num13)
					{
						index3 = k;
					}
				}
				// Also skips an entry that has been destroyed before healing it.
				if (enemyList4.Count > index3 && enemyList4[index3] != null)
				{
					mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, enemyList4[index3], num2, mHealerHealAdd, this, mWantedState);
				}
			}
			else if (mSkillKey == "Skill_49")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, num2, base.gameObject, flag, mCurrentDir, num7, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_66")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, num2, base.gameObject, flag, mCurrentDir, num7, mHellBoomAdd, mWantedState);
			}
		}
		else if (mIsSkill)
		{
			if (mCurrentAgainAttack == 0)
			{
				GameObject gameObjectFromPrefabString2 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart");
				gameObjectFromPrefabString2.transform.position = base.transform.position;
			}
			bool flag2 = false;
			float num14 = Random.Range(0f, 100f);
			int num15 = mAttack;
			float num16 = 0.5f;
			float num17 = mCri;
			if (mAllCriAdd > 0f)
			{
				num17 += mAllCriAdd;
			}
			if (mAllCriAddSkill > 0.0)
			{
				num17 += (float)mAllCriAddSkill;
			}
			if (num17 > 90f)
			{
				num17 = 90f;
			}
			int num18 = 0;
			if (num14 < num17)
			{
				if (mAllCriValueAdd > 0f)
				{
					num16 += mAllCriValueAdd;
				}
				if (mSkill_50_CriAtkAdd > 0f)
				{
					num16 += mSkill_50_CriAtkAdd;
				}
				flag2 = true;
				num18 = (int)((float)num15 * num16);
			}
			num15 = AttackDamageSetting(mAttack);
			num15 += num18;
			int num19 = AddDamage();
			mIsSkill = false;
			if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
			{
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, base.gameObject, num15, mHealerHealAdd, this, mWantedState);
			}
			else if (mSkillKey == "Skill_4")
			{
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, base.gameObject, num15, mHealerHealAdd, this, mWantedState);
			}
			else if (mSkillKey == "Skill_37")
			{
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, num15, mHealerHealAdd, this, mWantedState);
			}
			else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, num15, base.gameObject, flag2, mCurrentDir, num19, 0f, mWantedState);
				mCurrentAgainAttack++;
			}
			else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
			{
				if (mSkillKey == "Skill_23")
				{
					mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, num15, base.gameObject, null, flag2, true, num19, mDarkThunderAdd, mWantedState);
				}
				else
				{
					mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, num15, base.gameObject, null, flag2, true, num19, 0f, mWantedState);
				}
			}
			else if (mSkillKey == "Skill_32")
			{
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				mMainController.mPvpSkillController.ActionSkillHellBoom(mSkillKey, num15, flag2, base.gameObject, num19, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_33")
			{
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				csPvPController csPvpHeroController5 = mMainController.mPvpController;
				mMainController.mPvpSkillController.ActionShield(mSkillKey, csPvpHeroController5.mEnemyObj, base.gameObject, mWantedState);
			}
			else if (mSkillKey == "Skill_52")
			{
				mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, num15, base.gameObject, mSelectEnemy, flag2, true, num19, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_57")
			{
				List<GameObject> list = new List<GameObject>();
				list = mMainController.mPvpController.mEnemyObj;
				// Takes the first entry of mEnemyObj instead of searching for the lowest HP ratio.
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, list[0], num15, mHealerHealAdd, this, mWantedState);
			}
			else if (mSkillKey == "Skill_49")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, num15, base.gameObject, flag2, mCurrentDir, num19, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_66")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, num15, base.gameObject, flag2, mCurrentDir, num19, mHellBoomAdd, mWantedState);
			}
		}
		else
		{
			HeroNormalAttack();
		}
	}

	/// <summary>
	/// Every hero except Hero_69 spawns a projectile carrying its stats, which handles the hit
	/// itself. Hero_69 instead rolls its own critical and applies damage directly to the target,
	/// optionally splashing nearby heroes.
	/// </summary>
	private void HeroNormalAttack()
	{
		if (mHeroKey != "Hero_69")
		{
			GameObject gameObject = null;
			bool flag = false;
			bool silence = false;
			if (mAttackType == "Long")
			{
				if (mHeroKey == "Hero_67")
				{
					gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowWantedBase");
				}
				else
				{
					gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowWantedBase");
				}
				// Piercing chance: a 0 to 100 roll at or below mArrowPassAdd sets mIsPass on the
				// projectile.
				if (mArrowPassAdd > 0f)
				{
					float num = Random.Range(0f, 100f);
					if (num <= mArrowPassAdd)
					{
						flag = true;
					}
				}
			}
			else if (mAttackType == "Magic")
			{
				if (mHeroKey == "Hero_71")
				{
					gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedWaterMagicEffect");
				}
				else
				{
					gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/WantedDefaultMagicEffect");
				}
			}
			else if (mAttackType == "Bullet")
			{
				gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedBulletBase");
				gameObject.GetComponent<csArrowWantedController>().mSpeed = 1.5f;
				// While silence is ready, a roll at or below mSilence marks the bullet to silence
				// its target. It then disables further silence until RefreshSilenceState runs
				// after mSilenceRefreshTiem seconds.
				if (mSilenceState)
				{
					float num2 = Random.Range(0f, 100f);
					if (mSilence >= num2)
					{
						silence = true;
						mSilenceState = false;
						Invoke("RefreshSilenceState", mSilenceRefreshTiem);
					}
				}
			}
			// Skill_79 in either skill slot marks the projectile with mDamageUp.
			if (mSkillKey_1 == "Skill_79" || mSkillKey_2 == "Skill_79")
			{
				gameObject.GetComponent<csArrowWantedController>().mDamageUp = true;
			}
			gameObject.GetComponent<csArrowWantedController>().mHeroController = this;
			// The projectile gets raw mAttack and mCri, not the value boosted by
			// AttackDamageSetting.
			gameObject.GetComponent<csArrowWantedController>().mAttack = mAttack;
			gameObject.GetComponent<csArrowWantedController>().mHeroObj = base.gameObject;
			gameObject.GetComponent<csArrowWantedController>().mCri = mCri;
			gameObject.GetComponent<csArrowWantedController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
			gameObject.GetComponent<csArrowWantedController>().mType = mAttackType;
			gameObject.GetComponent<csArrowWantedController>().mSilence = silence;
			// Spawns the projectile 0.15 ahead of the hero on its facing side at y = 0, aimed at a
			// fixed point at x = ±1.6.
			if (mCurrentDir)
			{
				gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				gameObject.transform.position = new Vector3(base.transform.position.x + 0.15f, 0f, 0f);
				gameObject.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(1.6f, 0f, 0f);
			}
			else
			{
				gameObject.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				gameObject.transform.position = new Vector3(base.transform.position.x - 0.15f, 0f, 0f);
				gameObject.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(-1.6f, 0f, 0f);
			}
			// Switched on last, after every field above has been filled in.
			gameObject.GetComponent<csArrowWantedController>().mIsPlay = true;
			gameObject.GetComponent<csArrowWantedController>().mIsPass = flag;
			return;
		}
		// Uses the same critical rules as AttackTiming except for the Skill_83 bonus.
		bool flag2 = false;
		float num3 = Random.Range(0f, 100f);
		int num4 = mAttack;
		float num5 = 0.5f;
		float num6 = mCri;
		if (mAllCriAdd > 0f)
		{
			num6 += mAllCriAdd;
		}
		if (mAllCriAddSkill > 0.0)
		{
			num6 += (float)mAllCriAddSkill;
		}
		if (num6 > 90f)
		{
			num6 = 90f;
		}
		int num7 = 0;
		if (num3 < num6)
		{
			if (mAllCriValueAdd > 0f)
			{
				num5 += mAllCriValueAdd;
			}
			if (mSkill_50_CriAtkAdd > 0f)
			{
				num5 += mSkill_50_CriAtkAdd;
			}
			flag2 = true;
			num7 = (int)((float)num4 * num5);
		}
		num4 = AttackDamageSetting(mAttack);
		num4 += num7;
		int num8 = AddDamage();
		csBGMManager.PlayEffect("Sound_2_03_attack_magic");
		csHeroBase component = (mSelectEnemy != null) ? mSelectEnemy.GetComponent<csHeroBase>() : null;
		if (flag2)
		{
			GameObject gameObjectFromPrefabString = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri");
			gameObjectFromPrefabString.transform.position = base.transform.position;
			mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
		}
		// Iterates over a copy of mHeroObj, so changes to that list during the SubHp calls do not
		// disturb the loop. Every hero within 0.3 of the target takes the full damage, including
		// the target itself at distance 0.
		if (mMagicSplashDamage)
		{
			List<GameObject> list = new List<GameObject>(mMainController.mPvpController.mHeroObj);
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] == null || mSelectEnemy == null)
				{
					continue;
				}
				float num9 = Vector2.Distance(mSelectEnemy.transform.position, list[i].transform.position);
				if (!(num9 > 0.3f))
				{
					csHeroBase component2 = list[i].GetComponent<csHeroBase>();
					// AddDamage's value goes in as the plus argument, which SubHp adds after its
					// reductions.
					component2.SubHp(num4, flag2, base.gameObject, true, false, 0f, false, num8, 0f, false, false);
				}
			}
		}
		else if (component != null)
		{
			component.SubHp(num4, flag2, base.gameObject, true, false, 0f, false, num8, 0f, false, false);
		}
		if (mSelectEnemy != null)
		{
			GameObject gameObjectFromPrefabString2 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
			gameObjectFromPrefabString2.transform.position = mSelectEnemy.transform.position;
		}
	}

	/// <summary>
	/// Adds each percentage bonus to the running total separately, each rounded up from _att. A
	/// positive Skill_84 value first raises _att itself, so later percentages use the raised base.
	/// For example, 100 with Skill_84 at 20 becomes 120; mAllAttAdd 0.1 adds 12 (132) and
	/// mFriendAttAdd 0.05 adds 6 (138). A "Y" flag then adds 15 percent of 138, truncated to 20,
	/// giving 158.
	/// </summary>
	private int AttackDamageSetting(int _att)
	{
		int num = _att;
		if (mSkill84AttackUpValue > 0)
		{
			num = (_att += mSkill84AttackUpValue);
		}
		if (mSkill_51_AtkAdd > 0f && mMoneyState)
		{
			float num2 = mSkill_51_AtkAdd;
			// When mAngelSkillOff is set, the same mAngelSkillOffValue is added to this multiplier
			// and again to the all-attack multiplier below.
			if (mAngelSkillOff)
			{
				num2 += mAngelSkillOffValue;
			}
			float num3 = (float)_att * num2;
			num3 = Mathf.Ceil(num3);
			num += (int)num3;
		}
		// Entered when only the angel value is positive, but with the flag off it adds ceil(0),
		// nothing.
		if (mAllAttAdd > 0f || mAngelSkillOffValue > 0f)
		{
			float num4 = mAllAttAdd;
			if (mAngelSkillOff)
			{
				num4 += mAngelSkillOffValue;
			}
			float num5 = (float)_att * num4;
			num5 = Mathf.Ceil(num5);
			num += (int)num5;
		}
		if (mFriendAttAdd > 0f)
		{
			float num6 = (float)_att * mFriendAttAdd;
			num6 = Mathf.Ceil(num6);
			num += (int)num6;
		}
		if (mDamageUpSkill > 0f)
		{
			float num7 = (float)_att * mDamageUpSkill;
			num7 = Mathf.Ceil(num7);
			num += (int)num7;
		}
		if (mMoneyState && mAllGoldMaxAttAdd > 0f)
		{
			float num8 = (float)_att * mAllGoldMaxAttAdd;
			num8 = Mathf.Ceil(num8);
			num += (int)num8;
		}
		if (mDamageUp > 0f)
		{
			float num9 = (float)_att * mDamageUp;
			num9 = Mathf.Ceil(num9);
			num += (int)num9;
		}
		// Applies only at exactly full HP; one point of damage removes this bonus.
		if (mMaxHp == mCurrHp && mHpMaxAtkAdd > 0f)
		{
			float num10 = (float)_att * mHpMaxAtkAdd;
			num10 = Mathf.Ceil(num10);
			num += (int)num10;
		}
		// Unlike the other bonuses, this one adds 15 percent of the running total rather than of
		// _att, truncated toward zero.
		string text = mHeroEtcInfo[3];
		if (text == "Y")
		{
			num += (int)((float)num * 0.15);
		}
		return num;
	}

	/// <summary>
	/// In the normal case it schedules SettingAttack for a living target, or a retarget otherwise,
	/// after mAttackSpeed. The IsInvoking checks keep a second timer from being queued. For a
	/// Skill_14 or Skill_15 chain it replays the attack until the hit count reaches the maximum,
	/// then restores speed and resumes normal scheduling.
	/// </summary>
	public override void AttackEnd()
	{
		if (!mIsAgainAttack)
		{
			if (mSelectEnemy != null)
			{
				if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
				{
					if (!IsInvoking("SettingAttack"))
					{
						Invoke("SettingAttack", mAttackSpeed);
					}
				}
				else if (!IsInvoking("AttackEndFindTarget"))
				{
					Invoke("AttackEndFindTarget", mAttackSpeed);
				}
			}
			else if (!IsInvoking("AttackEndFindTarget"))
			{
				Invoke("AttackEndFindTarget", mAttackSpeed);
			}
		}
		else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
		{
			// For example, with mMaxAgainAttack 3, AttackTiming counts 1, 2 and 3 across three
			// swings, and the third AttackEnd ends the chain.
			if (mCurrentAgainAttack < mMaxAgainAttack)
			{
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				mIsSkill = true;
				mAnimation.PlayAttack();
				return;
			}
			mIsAgainAttack = false;
			if (!mSpeedUpState)
			{
				mAnimation.mAnimator.speed = 1f;
			}
			else
			{
				mAnimation.mAnimator.speed = 2f;
			}
			mCurrentAgainAttack = 0;
			if (mSelectEnemy != null)
			{
				if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
				{
					if (!IsInvoking("SettingAttack"))
					{
						Invoke("SettingAttack", mAttackSpeed);
					}
				}
				else if (!IsInvoking("AttackEndFindTarget"))
				{
					Invoke("AttackEndFindTarget", mAttackSpeed);
				}
			}
			else if (!IsInvoking("AttackEndFindTarget"))
			{
				Invoke("AttackEndFindTarget", mAttackSpeed);
			}
		}
	}

	/// <summary>
	/// Clearing mIsAttack first lets trigger contacts and wall hits act again once a new target is
	/// sought.
	/// </summary>
	private void AttackEndFindTarget()
	{
		mIsAttack = false;
		FindTarget();
	}

	/// <summary>
	/// Recomputes the target's side each cycle, since the target may have moved past this hero. A
	/// dead or missing target resets the attack and searches again.
	/// </summary>
	public override void SettingAttack()
	{
		if (mIsAttack)
		{
			if (mSelectEnemy != null)
			{
				if (!mSelectEnemy.GetComponent<csHeroBase>().mDie)
				{
					if (base.transform.position.x < mSelectEnemy.transform.position.x)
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

	public override void MoveToTartget()
	{
		base.MoveToTartget();
	}

	public override void MoveToRandom()
	{
		base.MoveToRandom();
	}

	/// <summary>
	/// Does nothing during whirlwind, while chasing, when dead or when not playing. It cancels a
	/// pending SettingAttack so a stale cycle cannot fire. Candidates are living objects tagged
	/// "hero" within 5 units and strictly inside ±1.7 on x. FindEnemy returns an index into the
	/// candidate lists, which is mapped back to mHeroObj.
	/// </summary>
	public override void FindTarget()
	{
		if (mWhirlwindState || !mIsPlay || mDie || mMoveState)
		{
			return;
		}
		if (IsInvoking("SettingAttack"))
		{
			CancelInvoke("SettingAttack");
		}
		List<GameObject> mHeroObj = mMainController.mPvpController.mHeroObj;
		List<int> list = new List<int>();
		List<float> list2 = new List<float>();
		if (mHeroObj.Count > 0)
		{
			for (int i = 0; i < mHeroObj.Count; i++)
			{
				if (!(mHeroObj[i] != null))
				{
					continue;
				}
				csHeroBase component = mHeroObj[i].GetComponent<csHeroBase>();
				if (!component.mDie && component.tag == "hero")
				{
					float num = Vector2.Distance(base.transform.position, mHeroObj[i].transform.position);
					if (num <= 5f && !(mHeroObj[i].transform.position.x <= -1.7f) && !(mHeroObj[i].transform.position.x >= 1.7f))
					{
						list.Add(i);
						list2.Add(num);
					}
				}
			}
		}
		if (list.Count > 0)
		{
			int num2 = 0;
			int num3 = FindEnemy(list2, list, 0);
			num2 = list[num3];
			mSelectEnemy = mHeroObj[num2];
			mMoveState = false;
			mRandomMoveState = false;
			// Uses full 2D distance here, unlike HeroAttack's horizontal distance, so a target
			// accepted here is also in range there.
			float num4 = Vector2.Distance(base.transform.position, mSelectEnemy.transform.position);
			if (num4 <= mRange)
			{
				if (mSelectEnemy.transform.position.x > base.transform.position.x)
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
		else if (!mRandomMoveState)
		{
			// With no candidate, wandering starts from a zeroed goal, unless the hero is already
			// wandering.
			mMoveRandomPos = Vector3.zero;
			mRandomMoveState = true;
			mIsAttack = false;
		}
	}

	/// <summary>
	/// Reductions run in order, each subtracting a rounded-up fraction and flooring the result at
	/// 1. They are mAllHitDamageSub, mDamageDown, mAllDamageDown, angel shield, whirlwind at 70
	/// percent, Skill_29, then absolute at 70 percent. The Skill_79 increase comes after them. For
	/// example, 100 damage with mDamageDown 0.25 loses 25, then whirlwind removes ceil(52.5) = 53,
	/// leaving 22.
	/// </summary>
	public override void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0f, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
	{
		if (mDie)
		{
			return;
		}
		if (_damageUp)
		{
			float num = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));
			DamageUpStateOn(num);
		}
		// MaterialChange is invoked 0.1 seconds later. The flag stops repeated hits within that
		// window from swapping the material again.
		if (!mMaterialChange)
		{
			mMaterialChange = true;
			mRenderer.material = mHitMaterial;
			Invoke("MaterialChange", 0.1f);
		}
		// A stun applies only when none is active, no absolute object exists and the post-stun
		// delay has ended.
		if (!mIsStun && mAbsoluteObj == null && !mStunDelay)
		{
			StunSetting(_stun);
		}
		if (_silence)
		{
			EnemySilence();
		}
		if (mAllHitDamageSub > 0f)
		{
			float num2 = (float)_damage * mAllHitDamageSub;
			num2 = Mathf.Ceil(num2);
			_damage -= (int)num2;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mDamageDown > 0f)
		{
			float num3 = mDamageDown;
			float num4 = (float)_damage * num3;
			num4 = Mathf.Ceil(num4);
			_damage -= (int)num4;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mAllDamageDown > 0f)
		{
			float num5 = mAllDamageDown;
			float num6 = (float)_damage * num5;
			num6 = Mathf.Ceil(num6);
			_damage -= (int)num6;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mAngelShieldObj != null)
		{
			float num7 = mAngelValue;
			float num8 = (float)_damage * num7;
			num8 = Mathf.Ceil(num8);
			_damage -= (int)num8;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mWhirlwindState)
		{
			float num9 = 0.7f;
			float num10 = (float)_damage * num9;
			num10 = Mathf.Ceil(num10);
			_damage -= (int)num10;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
		{
			// SkillPer becomes a fraction rounded up to the next tenth. For example, 25 gives
			// 0.25, then 2.5 rounds up to 3, so 0.3; 100 damage then loses 30.
			float num11 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_29", "SkillPer"));
			num11 *= 0.01f;
			num11 = Mathf.Ceil(num11 / 0.1f) * 0.1f;
			float num12 = (float)_damage * num11;
			num12 = Mathf.Ceil(num12);
			_damage -= (int)num12;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mAbsoluteObj != null)
		{
			// Unless the hit is itself a reflection, the known attacker takes this damage minus
			// ceil of 30 percent, minimum 1, marked as reflected so it cannot bounce back. For
			// example, 50 incoming reflects 35, and this hero then keeps 50 - 35 = 15.
			if (!_reflect && _obj != null)
			{
				int num13 = _damage;
				float num14 = 0.3f;
				float num15 = (float)num13 * num14;
				num15 = Mathf.Ceil(num15);
				num13 -= (int)num15;
				if (num13 <= 0)
				{
					num13 = 1;
				}
				csHeroBase component = _obj.GetComponent<csHeroBase>();
				component.SubHp(num13, false, base.gameObject, true, false, 0f, false, 0, 0f, false, true);
			}
			float num16 = 0.7f;
			float num17 = (float)_damage * num16;
			num17 = Mathf.Ceil(num17);
			_damage -= (int)num17;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		// The Skill_79 percentage is rounded up to a tenth like Skill_29, but it is added after
		// every reduction, so it needs no floor.
		if (mDamageUpState)
		{
			float num18 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));
			num18 *= 0.01f;
			num18 = Mathf.Ceil(num18 / 0.1f) * 0.1f;
			float num19 = (float)_damage * num18;
			num19 = Mathf.Ceil(num19);
			_damage += (int)num19;
		}
		// While a shield exists, all the damage goes to ShieldHeal. HP is not lowered here, no
		// label shows, the plus amount is ignored and no death is checked.
		if (mShieldObj != null)
		{
			ShieldHeal(_damage);
			if (mProgressController != null)
			{
				mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
			}
			HpBarSetting();
		}
		else
		{
			// Labels appear only when the stored "DamageLabelState" is "Y". The final text is
			// either the plain damage or the damage followed by a red "+plus" suffix.
			string @string = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			if (@string == "Y")
			{
				GameObject gameObject;
				if (_cri)
				{
					gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable");
				}
				else
				{
					gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel");
				}
				gameObject.transform.parent = mMainController.mDamagePanel;
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObject.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				gameObject.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				gameObject.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				gameObject.GetComponent<UIFollowTarget>().mOnecFollow = true;
				gameObject.GetComponentInChildren<UILabel>().text = "[FF0000FF]" + _damage.ToString();
				if (_plus > 0)
				{
					gameObject.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
				}
				else
				{
					gameObject.GetComponentInChildren<UILabel>().text = _damage.ToString();
				}
			}
			// The AddDamage extra is added after all reductions, so no reduction shrinks it.
			// Immortality holds HP at 1 instead of letting it reach zero.
			mCurrHp -= _damage + _plus;
			if (mImmortalityOn && mCurrHp <= 0)
			{
				mCurrHp = 1;
			}
			if (mProgressController != null)
			{
				mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
			}
			HpBarSetting();
			if (mCurrHp <= 0)
			{
				HeroDie();
			}
		}
	}

	/// <summary>
	/// Ends a stun. It queues DealyStun 3 seconds later to close the immunity window, removes the
	/// effect, and retargets when allowed.
	/// </summary>
	public override void RefreshStun()
	{
		mIsStun = false;
		if (!IsInvoking("DealyStun"))
		{
			Invoke("DealyStun", 3f);
		}
		Object.Destroy(mStunObj);
		if (mStunFindTarget)
		{
			FindTarget();
		}
	}

	public void DealyStun()
	{
		mStunDelay = false;
	}

	/// <summary>
	/// Called with false, it only clears both flags. Called with true, it halts attacking and
	/// moving, spawns one stun effect, and restarts the 3 second timer by cancelling any pending
	/// RefreshStun.
	/// </summary>
	public virtual void StunSetting(bool _stun)
	{
		mIsStun = _stun;
		mStunDelay = mIsStun;
		if (mIsStun)
		{
			mIsAttack = false;
			mMoveState = false;
			mRandomMoveState = false;
			if (mStunObj == null)
			{
				mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn");
				Vector3 position = base.transform.position;
				Sprite sprite = mAnimation.mMoveSprite[0];
				float num = (float)sprite.rect.height;
				// The effect height comes from the first move sprite's pixel height. For example,
				// 150 pixels give 1.5 / 3 = 0.5, minus 0.25, so y = 0.25.
				num = num * 0.01f / 3f;
				num -= 0.25f;
				position.y = num;
				mStunObj.transform.position = position;
			}
			mStunFindTarget = true;
			if (IsInvoking("RefreshStun"))
			{
				CancelInvoke("RefreshStun");
			}
			Invoke("RefreshStun", 3f);
		}
	}

	/// <summary>
	/// The mDie guard makes death run once. It plays the animation, queues HeroDestroy after 0.5
	/// seconds and reports the loss to the PvP controller.
	/// </summary>
	public override void HeroDie()
	{
		if (!mDie)
		{
			mDie = true;
			mAnimation.mAnimator.SetTrigger("Die");
			Invoke("HeroDestroy", 0.5f);
			HeroOutSetting(true);
			mMainController.mPvpController.EnemyDie(base.gameObject);
		}
	}

	/// <summary>
	/// Each bonus is taken from the original heal and rounded up, then HP is capped at max. For
	/// example, 100 with mAllHealAdd 0.2 and mSkill80HealAdd 0.1 heals 130.
	/// </summary>
	public override void SkillHeal(int _heal)
	{
		if (!mDie)
		{
			float num = _heal;
			if (mAllHealAdd > 0f)
			{
				float num2 = mAllHealAdd;
				num2 = num * num2;
				num2 = Mathf.Ceil(num2);
				_heal += (int)num2;
			}
			if (mSkill80HealAdd > 0f)
			{
				float num3 = mSkill80HealAdd;
				num3 = num * num3;
				num3 = Mathf.Ceil(num3);
				_heal += (int)num3;
			}
			int num4 = _heal;
			string @string = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			if (@string == "Y")
			{
				GameObject gameObjectFromPrefabString = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel");
				gameObjectFromPrefabString.transform.parent = mMainController.mDamagePanel;
				gameObjectFromPrefabString.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObjectFromPrefabString.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				gameObjectFromPrefabString.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				gameObjectFromPrefabString.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				gameObjectFromPrefabString.GetComponent<UIFollowTarget>().mOnecFollow = true;
				gameObjectFromPrefabString.GetComponentInChildren<UILabel>().text = "+ " + num4;
			}
			mCurrHp += num4;
			if (mCurrHp > mMaxHp)
			{
				mCurrHp = mMaxHp;
			}
			if (mProgressController != null)
			{
				mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
			}
			HpBarSetting();
		}
	}

	/// <summary>
	/// The mRefreshHpAdd part is truncated and the Skill_80 part rounded up, both from the original
	/// amount, and both are added to it. For example, 10 with 0.5 and 0.1 heals 10 + 1 + 5 = 16.
	/// </summary>
	public override void NaturalHeal(int _heal, bool _wanted = false, bool _enemy = false)
	{
		if (!mDie)
		{
			int num = _heal;
			num = (int)((float)_heal * mRefreshHpAdd);
			if (mSkill80HealAdd > 0f)
			{
				float num2 = mSkill80HealAdd;
				num2 = (float)_heal * num2;
				num2 = Mathf.Ceil(num2);
				_heal += (int)num2;
			}
			_heal += num;
			string @string = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			if (@string == "Y")
			{
				GameObject gameObjectFromPrefabString = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel");
				gameObjectFromPrefabString.transform.parent = mMainController.mDamagePanel;
				gameObjectFromPrefabString.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObjectFromPrefabString.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				gameObjectFromPrefabString.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				gameObjectFromPrefabString.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				gameObjectFromPrefabString.GetComponent<UIFollowTarget>().mOnecFollow = true;
				gameObjectFromPrefabString.GetComponentInChildren<UILabel>().text = "+ " + _heal.ToString();
			}
			mCurrHp += _heal;
			if (mCurrHp > mMaxHp)
			{
				mCurrHp = mMaxHp;
			}
			if (mProgressController != null)
			{
				mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
			}
			HpBarSetting();
		}
	}

	/// <summary>
	/// Creates the silence effect only once and removes it after 5 seconds through HeroSilenceEnd.
	/// While it exists, HeroAttack lets no skill fire.
	/// </summary>
	public void EnemySilence()
	{
		if (mSilenceObj == null)
		{
			GameObject gameObjectFromPrefabString = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase");
			gameObjectFromPrefabString.transform.parent = mMainController.mAnchor_Center;
			gameObjectFromPrefabString.transform.localScale = new Vector3(1f, 1f, 1f);
			mSilenceObj = gameObjectFromPrefabString;
			gameObjectFromPrefabString.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			gameObjectFromPrefabString.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			gameObjectFromPrefabString.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
			Invoke("HeroSilenceEnd", 5f);
		}
	}

	public void HeroSilenceEnd()
	{
		if (mSilenceObj != null)
		{
			Object.Destroy(mSilenceObj);
		}
	}

	/// <summary>
	/// While mSkill_68_State holds, it heals a truncated mMaxHp times mSkill_68_Value every second;
	/// for example, 1000 times 0.02 heals 20. The IsInvoking guard stops a second loop from
	/// starting while a tick is pending.
	/// </summary>
	public override void RefreshHeroHpAdd()
	{
		if (IsInvoking("RefreshHeroHpAdd") || !mSkill_68_State)
		{
			return;
		}
		int num = (int)((float)mMaxHp * mSkill_68_Value);
		string @string = csPlayerSecure.GetInstance().GetString("DamageLabelState");
		if (@string == "Y")
		{
			GameObject gameObjectFromPrefabString = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel");
			gameObjectFromPrefabString.transform.parent = mMainController.mDamagePanel;
			gameObjectFromPrefabString.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObjectFromPrefabString.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			gameObjectFromPrefabString.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			gameObjectFromPrefabString.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
			gameObjectFromPrefabString.GetComponent<UIFollowTarget>().mOnecFollow = true;
			gameObjectFromPrefabString.GetComponentInChildren<UILabel>().text = "+ " + num.ToString();
		}
		mCurrHp += num;
		if (mCurrHp > mMaxHp)
		{
			mCurrHp = mMaxHp;
		}
		if (mProgressController != null)
		{
			mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
		}
		HpBarSetting();
		if (mSkill_68_State)
		{
			Invoke("RefreshHeroHpAdd", 1f);
		}
	}

	/// <summary>
	/// The ratio is forced to 0 at or below zero HP. Both bars are optional and are skipped when
	/// not assigned.
	/// </summary>
	private void HpBarSetting()
	{
		float num = (float)mCurrHp / (float)mMaxHp;
		if (mCurrHp <= 0)
		{
			num = 0f;
		}
		if (mTopHpBar != null)
		{
			mTopHpBar.value = num;
		}
		if (mBottomHpBar != null)
		{
			mBottomHpBar.value = num;
		}
	}

	/// <summary>
	/// The amount starts at 5 and grows with the item levels stored in mHeroEtcInfo. It is then
	/// granted on a 0 to 99 roll at or below a chance that is 5 plus an item bonus, or 5 with no
	/// item, which gives 6 in 100. Last, it is multiplied by mAttackPlusAdd when positive and
	/// scaled by 0.1, truncated.
	/// </summary>
	public override int AddDamage()
	{
		int result = 0;
		string item = mHeroEtcInfo[0];
		string item2 = mHeroEtcInfo[1];
		int num = 5;
		if (item2 != "0")
		{
			int num2 = int.Parse(item2);
			int num3 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
			int num4 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));
			// Level 1 adds just Value, and each further level adds Value_Add. For example, level 2
			// with Value 10 and Value_Add 5 adds 15, making 20.
			num3 += num4 * (num2 - 1);
			num += num3;
		}
		int num5 = int.Parse(mHeroEtcInfo[2]);
		if (num5 > 0)
		{
			int num6 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
			int num7 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));
			if (num5 > 1)
			{
				num6 += (num5 - 1) * num7;
			}
			float num8 = (float)num6 * 0.01f;
			// The percentage is rounded up to a hundredth and applied to the running amount, and
			// the product is rounded up again.
			num8 = Mathf.Ceil(num8 / 0.01f) * 0.01f;
			float num9 = num;
			num9 *= num8;
			num += (int)Mathf.Ceil(num9);
		}
		if (item != "0")
		{
			int num10 = int.Parse(item);
			int num11 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
			int num12 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));
			num11 += (num10 - 1) * num12;
			int num13 = Random.Range(0, 100);
			num11 += 5;
			if (num13 <= num11)
			{
				result = num;
			}
		}
		else
		{
			int num14 = Random.Range(0, 100);
			if (num14 <= 5)
			{
				result = num;
			}
		}
		if (result > 0 && mAttackPlusAdd > 0f)
		{
			result = (int)((float)result * mAttackPlusAdd);
		}
		// Truncation makes small amounts vanish. With no items the granted 5 becomes 0.5 and then
		// 0, while 20 becomes 2, or 3 after a 1.5 mAttackPlusAdd.
		result = (int)((float)result * 0.1f);
		return result;
	}
}
