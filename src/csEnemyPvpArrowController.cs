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
				Vector3 enemyPos = other.gameObject.transform.position;
				// The open band -1.71 to 1.71 keeps out heroes at or beyond the arena edges. For
				// example, a hero at x = 1.8 is ignored. FindTarget uses a slightly narrower 1.7
				// band.
				if (!(enemyPos.x <= -1.71f) && !(enemyPos.x >= 1.71f))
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
				Vector3 enemyPos = other.gameObject.transform.position;
				if (!(enemyPos.x <= -1.71f) && !(enemyPos.x >= 1.71f) && !(other.gameObject != mSelectEnemy))
				{
					// Distance is measured from this hero's local position to the stored chase
					// point, not to the collider. A touch therefore starts an attack only once the
					// chase point itself is under mRange.
					float dis = Vector2.Distance(base.transform.localPosition, mMoveTargetPos);
					if (!(dis >= mRange))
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
				Vector2 enemyPos = mSelectEnemy.transform.position;
				// Copying this hero's y into the target point makes the distance purely
				// horizontal. For example, a target at (1.0, 0.8) and a hero at (0.2, 0.1) give
				// (1.0, 0.1) against (0.2, 0.1), a distance of 0.8.
				enemyPos.y = base.transform.position.y;
				float dis = Vector2.Distance(enemyPos, base.transform.position);
				if (dis > mRange)
				{
					mMoveTargetPos = enemyPos;
					mMoveState = true;
					mIsAttack = false;
				}
				else
				{
					// The integer Range gives 0 to 99, so with mSkillPer at 30 the values 0 to 29
					// pass, about 30 percent. A pending Skill_82 state skips this roll.
					float randomPer = Random.Range(0, 100);
					float skillPer = mSkillPer;
					if (randomPer < skillPer || mSkill82State)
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
								int skill82Per = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_82", "SkillPer"));
								int skill82RandomPer = Random.Range(0, 100);
								if (skill82RandomPer <= skill82Per)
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
			string skill7State = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
			if (skill7State == "Y" && !(mAbsoluteObj != null))
			{
				HeroNormalAttack();
				return;
			}
			// The skill sound and start effect appear only on the first hit of a chain. Skill_14
			// and Skill_15 raise mCurrentAgainAttack on each hit.
			if (mCurrentAgainAttack == 0)
			{
				csBGMManager.PlayEffect("Sound_1_01_skill_activate");
				GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart");
				startObj.transform.position = base.transform.position;
			}
			bool cri = false;
			// The critical chance adds mCri, both all-crit bonuses and Skill_83's SkillPer, capped
			// at 90 against a 0 to 100 roll. For example, 40 + 30 + 30 = 100 is capped to 90, so
			// one roll in ten still misses.
			float randomCri = Random.Range(0f, 100f);
			int attack = mAttack;
			// The critical multiplier starts at 0.5 plus bonuses, and the extra is taken from raw
			// mAttack, not the boosted value. For example, mAttack 200 with no bonuses adds 100.
			float criPer = 0.5f;
			float currCri = mCri;
			if (mAllCriAdd > 0f)
			{
				currCri += mAllCriAdd;
			}
			if (mAllCriAddSkill > 0.0)
			{
				currCri += (float)mAllCriAddSkill;
			}
			if (mSkill83SkillCri)
			{
				int skillCri = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_83", "SkillPer"));
				currCri += (float)skillCri;
			}
			if (currCri > 90f)
			{
				currCri = 90f;
			}
			int criDamage = 0;
			if (randomCri < currCri)
			{
				if (mAllCriValueAdd > 0f)
				{
					criPer += mAllCriValueAdd;
				}
				if (mSkill_50_CriAtkAdd > 0f)
				{
					criPer += mSkill_50_CriAtkAdd;
				}
				cri = true;
				criDamage = (int)((float)attack * criPer);
			}
			// The final damage is the boosted attack plus the critical extra. AddDamage's value
			// travels separately as dropPer so the receivers can add it on top.
			attack = AttackDamageSetting(mAttack);
			attack += criDamage;
			int dropPer = AddDamage();
			// Cleared before dispatch so the next HeroAttack rolls afresh.
			mIsSkill = false;
			if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
			{
				// Heals go to the entry in mEnemyObj with the lowest current-to-max HP ratio,
				// starting from index 0. The strict less-than keeps the earliest entry on ties;
				// for example, ratios 0.8, 0.4 and 0.4 pick index 1.
				List<GameObject> enemyList = mMainController.mPvpController.mEnemyObj;
				int lowTargetIndex = 0;
				for (int i = 1; i < enemyList.Count; i++)
				{
					float per = (float)enemyList[i].GetComponent<csHeroBase>().mCurrHp / (float)enemyList[i].GetComponent<csHeroBase>().mMaxHp;
					float prePer = (float)enemyList[lowTargetIndex].GetComponent<csHeroBase>().mCurrHp / (float)enemyList[lowTargetIndex].GetComponent<csHeroBase>().mMaxHp;
					if (per < prePer)
					{
						lowTargetIndex = i;
					}
				}
				// With an empty list, lowTargetIndex stays 0 and this check fails, so no heal is cast.
				if (enemyList.Count > lowTargetIndex)
				{
					mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, enemyList[lowTargetIndex], attack, mHealerHealAdd, null, mWantedState);
				}
			}
			else if (mSkillKey == "Skill_4")
			{
				List<GameObject> enemyList = mMainController.mPvpController.mEnemyObj;
				int lowTargetIndex = 0;
				for (int j = 1; j < enemyList.Count; j++)
				{
					float per = (float)enemyList[j].GetComponent<csHeroBase>().mCurrHp / (float)enemyList[j].GetComponent<csHeroBase>().mMaxHp;
					float prePer = (float)enemyList[lowTargetIndex].GetComponent<csHeroBase>().mCurrHp / (float)enemyList[lowTargetIndex].GetComponent<csHeroBase>().mMaxHp;
					if (per < prePer)
					{
						lowTargetIndex = j;
					}
				}
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, enemyList[lowTargetIndex], attack, mHealerHealAdd, this, mWantedState);
			}
			else if (mSkillKey == "Skill_37")
			{
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, attack, mHealerHealAdd, null, mWantedState);
			}
			else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
			{
				// Passes the current facing. The hit count feeds AttackEnd's comparison with
				// mMaxAgainAttack.
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, base.gameObject, cri, mCurrentDir, dropPer, 0f, mWantedState);
				mCurrentAgainAttack++;
			}
			else if (mSkillKey == "Skill_16" || mSkillKey == "Skill_17")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, base.gameObject, cri, mCurrentDir, dropPer, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_18" || mSkillKey == "Skill_19")
			{
				// Skill_18 and Skill_19 always pass true for direction, whatever the hero's
				// facing.
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, base.gameObject, cri, true, dropPer, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_20")
			{
				// Triggers the main camera's "shake" animation, as Skill_24, Skill_32 and Skill_33
				// also do.
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, base.gameObject, mSelectEnemy, cri, mCurrentDir, dropPer, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
			{
				// Only Skill_23 carries the mDarkThunderAdd bonus; Skill_21 and Skill_22 pass 0.
				if (mSkillKey == "Skill_23")
				{
					mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, base.gameObject, null, cri, true, dropPer, mDarkThunderAdd, mWantedState);
				}
				else
				{
					mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, base.gameObject, null, cri, true, dropPer, 0f, mWantedState);
				}
			}
			else if (mSkillKey == "Skill_24")
			{
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, base.gameObject, mSelectEnemy, cri, true, dropPer, mMeteorAdd, mWantedState);
			}
			else if (mSkillKey == "Skill_32")
			{
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				// Passes mHellBoomAdd as the bonus here; the no-target branch passes 0 for the
				// same skill.
				mMainController.mPvpSkillController.ActionSkillHellBoom(mSkillKey, attack, cri, base.gameObject, dropPer, mHellBoomAdd, mWantedState);
			}
			else if (mSkillKey == "Skill_33")
			{
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				csPvPController pvpController = mMainController.mPvpController;
				// The shield is applied across the whole mEnemyObj list and carries no damage
				// value.
				mMainController.mPvpSkillController.ActionShield(mSkillKey, pvpController.mEnemyObj, base.gameObject, mWantedState);
			}
			else if (mSkillKey == "Skill_52")
			{
				mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, base.gameObject, mSelectEnemy, cri, true, dropPer, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_57")
			{
				List<GameObject> enemyList = mMainController.mPvpController.mEnemyObj;
				int lowTargetIndex = 0;
				for (int k = 1; k < enemyList.Count; k++)
				{
					float per = (float)enemyList[k].GetComponent<csHeroBase>().mCurrHp / (float)enemyList[k].GetComponent<csHeroBase>().mMaxHp;
					float prePer = (float)enemyList[lowTargetIndex].GetComponent<csHeroBase>().mCurrHp / (float)enemyList[lowTargetIndex].GetComponent<csHeroBase>().mMaxHp;
					if (per < prePer)
					{
						lowTargetIndex = k;
					}
				}
				// Also skips an entry that has been destroyed before healing it.
				if (enemyList.Count > lowTargetIndex && enemyList[lowTargetIndex] != null)
				{
					mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, enemyList[lowTargetIndex], attack, mHealerHealAdd, this, mWantedState);
				}
			}
			else if (mSkillKey == "Skill_49")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, base.gameObject, cri, mCurrentDir, dropPer, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_66")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, base.gameObject, cri, mCurrentDir, dropPer, mHellBoomAdd, mWantedState);
			}
		}
		else if (mIsSkill)
		{
			if (mCurrentAgainAttack == 0)
			{
				GameObject startObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart");
				startObj.transform.position = base.transform.position;
			}
			bool cri = false;
			float randomCri = Random.Range(0f, 100f);
			int attack = mAttack;
			float criPer = 0.5f;
			float currCri = mCri;
			if (mAllCriAdd > 0f)
			{
				currCri += mAllCriAdd;
			}
			if (mAllCriAddSkill > 0.0)
			{
				currCri += (float)mAllCriAddSkill;
			}
			if (currCri > 90f)
			{
				currCri = 90f;
			}
			int criDamage = 0;
			if (randomCri < currCri)
			{
				if (mAllCriValueAdd > 0f)
				{
					criPer += mAllCriValueAdd;
				}
				if (mSkill_50_CriAtkAdd > 0f)
				{
					criPer += mSkill_50_CriAtkAdd;
				}
				cri = true;
				criDamage = (int)((float)attack * criPer);
			}
			attack = AttackDamageSetting(mAttack);
			attack += criDamage;
			int dropPer = AddDamage();
			mIsSkill = false;
			if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
			{
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, base.gameObject, attack, mHealerHealAdd, this, mWantedState);
			}
			else if (mSkillKey == "Skill_4")
			{
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, base.gameObject, attack, mHealerHealAdd, this, mWantedState);
			}
			else if (mSkillKey == "Skill_37")
			{
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, attack, mHealerHealAdd, this, mWantedState);
			}
			else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, base.gameObject, cri, mCurrentDir, dropPer, 0f, mWantedState);
				mCurrentAgainAttack++;
			}
			else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
			{
				if (mSkillKey == "Skill_23")
				{
					mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, base.gameObject, null, cri, true, dropPer, mDarkThunderAdd, mWantedState);
				}
				else
				{
					mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, base.gameObject, null, cri, true, dropPer, 0f, mWantedState);
				}
			}
			else if (mSkillKey == "Skill_32")
			{
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				mMainController.mPvpSkillController.ActionSkillHellBoom(mSkillKey, attack, cri, base.gameObject, dropPer, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_33")
			{
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
				csPvPController pvpController = mMainController.mPvpController;
				mMainController.mPvpSkillController.ActionShield(mSkillKey, pvpController.mEnemyObj, base.gameObject, mWantedState);
			}
			else if (mSkillKey == "Skill_52")
			{
				mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, attack, base.gameObject, mSelectEnemy, cri, true, dropPer, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_57")
			{
				List<GameObject> enemyList = new List<GameObject>();
				enemyList = mMainController.mPvpController.mEnemyObj;
				// Takes the first entry of mEnemyObj instead of searching for the lowest HP ratio.
				mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, enemyList[0], attack, mHealerHealAdd, this, mWantedState);
			}
			else if (mSkillKey == "Skill_49")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, base.gameObject, cri, mCurrentDir, dropPer, 0f, mWantedState);
			}
			else if (mSkillKey == "Skill_66")
			{
				mMainController.mPvpSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, attack, base.gameObject, cri, mCurrentDir, dropPer, mHellBoomAdd, mWantedState);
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
			GameObject arrowObj = null;
			bool pass = false;
			bool silence = false;
			if (mAttackType == "Long")
			{
				if (mHeroKey == "Hero_67")
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Saint_ArrowWantedBase");
				}
				else
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/ArrowWantedBase");
				}
				// Piercing chance: a 0 to 100 roll at or below mArrowPassAdd sets mIsPass on the
				// projectile.
				if (mArrowPassAdd > 0f)
				{
					float randomPass = Random.Range(0f, 100f);
					if (randomPass <= mArrowPassAdd)
					{
						pass = true;
					}
				}
			}
			else if (mAttackType == "Magic")
			{
				if (mHeroKey == "Hero_71")
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedWaterMagicEffect");
				}
				else
				{
					arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/WantedDefaultMagicEffect");
				}
			}
			else if (mAttackType == "Bullet")
			{
				arrowObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedBulletBase");
				arrowObj.GetComponent<csArrowWantedController>().mSpeed = 1.5f;
				// While silence is ready, a roll at or below mSilence marks the bullet to silence
				// its target. It then disables further silence until RefreshSilenceState runs
				// after mSilenceRefreshTiem seconds.
				if (mSilenceState)
				{
					float randomSilence = Random.Range(0f, 100f);
					if (mSilence >= randomSilence)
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
				arrowObj.GetComponent<csArrowWantedController>().mDamageUp = true;
			}
			arrowObj.GetComponent<csArrowWantedController>().mHeroController = this;
			// The projectile gets raw mAttack and mCri, not the value boosted by
			// AttackDamageSetting.
			arrowObj.GetComponent<csArrowWantedController>().mAttack = mAttack;
			arrowObj.GetComponent<csArrowWantedController>().mHeroObj = base.gameObject;
			arrowObj.GetComponent<csArrowWantedController>().mCri = mCri;
			arrowObj.GetComponent<csArrowWantedController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
			arrowObj.GetComponent<csArrowWantedController>().mType = mAttackType;
			arrowObj.GetComponent<csArrowWantedController>().mSilence = silence;
			// Spawns the projectile 0.15 ahead of the hero on its facing side at y = 0, aimed at a
			// fixed point at x = ±1.6.
			if (mCurrentDir)
			{
				arrowObj.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				arrowObj.transform.position = new Vector3(base.transform.position.x + 0.15f, 0f, 0f);
				arrowObj.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(1.6f, 0f, 0f);
			}
			else
			{
				arrowObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				arrowObj.transform.position = new Vector3(base.transform.position.x - 0.15f, 0f, 0f);
				arrowObj.GetComponent<csArrowWantedController>().mTargetPos = new Vector3(-1.6f, 0f, 0f);
			}
			// Switched on last, after every field above has been filled in.
			arrowObj.GetComponent<csArrowWantedController>().mIsPlay = true;
			arrowObj.GetComponent<csArrowWantedController>().mIsPass = pass;
			return;
		}
		// Uses the same critical rules as AttackTiming except for the Skill_83 bonus.
		bool cri = false;
		float randomCri = Random.Range(0f, 100f);
		int attack = mAttack;
		float criPer = 0.5f;
		float currCri = mCri;
		if (mAllCriAdd > 0f)
		{
			currCri += mAllCriAdd;
		}
		if (mAllCriAddSkill > 0.0)
		{
			currCri += (float)mAllCriAddSkill;
		}
		if (currCri > 90f)
		{
			currCri = 90f;
		}
		int criDamage = 0;
		if (randomCri < currCri)
		{
			if (mAllCriValueAdd > 0f)
			{
				criPer += mAllCriValueAdd;
			}
			if (mSkill_50_CriAtkAdd > 0f)
			{
				criPer += mSkill_50_CriAtkAdd;
			}
			cri = true;
			criDamage = (int)((float)attack * criPer);
		}
		attack = AttackDamageSetting(mAttack);
		attack += criDamage;
		int dropPer = AddDamage();
		csBGMManager.PlayEffect("Sound_2_03_attack_magic");
		csHeroBase enemyObj = (mSelectEnemy != null) ? mSelectEnemy.GetComponent<csHeroBase>() : null;
		if (cri)
		{
			GameObject criEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri");
			criEffectObj.transform.position = base.transform.position;
			mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
		}
		// Iterates over a copy of mHeroObj, so changes to that list during the SubHp calls do not
		// disturb the loop. Every hero within 0.3 of the target takes the full damage, including
		// the target itself at distance 0.
		if (mMagicSplashDamage)
		{
			List<GameObject> objList = new List<GameObject>(mMainController.mPvpController.mHeroObj);
			for (int i = 0; i < objList.Count; i++)
			{
				if (objList[i] == null || mSelectEnemy == null)
				{
					continue;
				}
				float dis = Vector2.Distance(mSelectEnemy.transform.position, objList[i].transform.position);
				if (!(dis > 0.3f))
				{
					csHeroBase heroCompo = objList[i].GetComponent<csHeroBase>();
					// AddDamage's value goes in as the plus argument, which SubHp adds after its
					// reductions.
					heroCompo.SubHp(attack, cri, base.gameObject, true, false, 0f, false, dropPer, 0f, false, false);
				}
			}
		}
		else if (enemyObj != null)
		{
			enemyObj.SubHp(attack, cri, base.gameObject, true, false, 0f, false, dropPer, 0f, false, false);
		}
		if (mSelectEnemy != null)
		{
			GameObject hitEffectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
			hitEffectObj.transform.position = mSelectEnemy.transform.position;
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
		int finalDamage = _att;
		if (mSkill84AttackUpValue > 0)
		{
			finalDamage = (_att += mSkill84AttackUpValue);
		}
		if (mSkill_51_AtkAdd > 0f && mMoneyState)
		{
			float per = mSkill_51_AtkAdd;
			// When mAngelSkillOff is set, the same mAngelSkillOffValue is added to this multiplier
			// and again to the all-attack multiplier below.
			if (mAngelSkillOff)
			{
				per += mAngelSkillOffValue;
			}
			float addValue = (float)_att * per;
			addValue = Mathf.Ceil(addValue);
			finalDamage += (int)addValue;
		}
		// Entered when only the angel value is positive, but with the flag off it adds ceil(0),
		// nothing.
		if (mAllAttAdd > 0f || mAngelSkillOffValue > 0f)
		{
			float per = mAllAttAdd;
			if (mAngelSkillOff)
			{
				per += mAngelSkillOffValue;
			}
			float addValue = (float)_att * per;
			addValue = Mathf.Ceil(addValue);
			finalDamage += (int)addValue;
		}
		if (mFriendAttAdd > 0f)
		{
			float addValue = (float)_att * mFriendAttAdd;
			addValue = Mathf.Ceil(addValue);
			finalDamage += (int)addValue;
		}
		if (mDamageUpSkill > 0f)
		{
			float addValue = (float)_att * mDamageUpSkill;
			addValue = Mathf.Ceil(addValue);
			finalDamage += (int)addValue;
		}
		if (mMoneyState && mAllGoldMaxAttAdd > 0f)
		{
			float addValue = (float)_att * mAllGoldMaxAttAdd;
			addValue = Mathf.Ceil(addValue);
			finalDamage += (int)addValue;
		}
		if (mDamageUp > 0f)
		{
			float addValue = (float)_att * mDamageUp;
			addValue = Mathf.Ceil(addValue);
			finalDamage += (int)addValue;
		}
		// Applies only at exactly full HP; one point of damage removes this bonus.
		if (mMaxHp == mCurrHp && mHpMaxAtkAdd > 0f)
		{
			float addValue = (float)_att * mHpMaxAtkAdd;
			addValue = Mathf.Ceil(addValue);
			finalDamage += (int)addValue;
		}
		// Unlike the other bonuses, this one adds 15 percent of the running total rather than of
		// _att, truncated toward zero.
		string petState = mHeroEtcInfo[3];
		if (petState == "Y")
		{
			finalDamage += (int)((float)finalDamage * 0.15);
		}
		return finalDamage;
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
		List<GameObject> objList = mMainController.mPvpController.mHeroObj;
		List<int> objIndexList = new List<int>();
		List<float> objDistanceList = new List<float>();
		if (objList.Count > 0)
		{
			for (int i = 0; i < objList.Count; i++)
			{
				if (!(objList[i] != null))
				{
					continue;
				}
				csHeroBase heroCompo = objList[i].GetComponent<csHeroBase>();
				if (!heroCompo.mDie && heroCompo.tag == "hero")
				{
					float dis = Vector2.Distance(base.transform.position, objList[i].transform.position);
					if (dis <= 5f && !(objList[i].transform.position.x <= -1.7f) && !(objList[i].transform.position.x >= 1.7f))
					{
						objIndexList.Add(i);
						objDistanceList.Add(dis);
					}
				}
			}
		}
		if (objIndexList.Count > 0)
		{
			int currTargetIndex = 0;
			int selectIndex = FindEnemy(objDistanceList, objIndexList, 0);
			currTargetIndex = objIndexList[selectIndex];
			mSelectEnemy = objList[currTargetIndex];
			mMoveState = false;
			mRandomMoveState = false;
			// Uses full 2D distance here, unlike HeroAttack's horizontal distance, so a target
			// accepted here is also in range there.
			float dis = Vector2.Distance(base.transform.position, mSelectEnemy.transform.position);
			if (dis <= mRange)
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
			float damageUpTime = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillTime"));
			DamageUpStateOn(damageUpTime);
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
			float damageDown = (float)_damage * mAllHitDamageSub;
			damageDown = Mathf.Ceil(damageDown);
			_damage -= (int)damageDown;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mDamageDown > 0f)
		{
			float downRate = mDamageDown;
			float damageDown = (float)_damage * downRate;
			damageDown = Mathf.Ceil(damageDown);
			_damage -= (int)damageDown;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mAllDamageDown > 0f)
		{
			float downRate = mAllDamageDown;
			float damageDown = (float)_damage * downRate;
			damageDown = Mathf.Ceil(damageDown);
			_damage -= (int)damageDown;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mAngelShieldObj != null)
		{
			float downRate = mAngelValue;
			float damageDown = (float)_damage * downRate;
			damageDown = Mathf.Ceil(damageDown);
			_damage -= (int)damageDown;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mWhirlwindState)
		{
			float downRate = 0.7f;
			float damageDown = (float)_damage * downRate;
			damageDown = Mathf.Ceil(damageDown);
			_damage -= (int)damageDown;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		if (mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
		{
			// SkillPer becomes a fraction rounded up to the next tenth. For example, 25 gives
			// 0.25, then 2.5 rounds up to 3, so 0.3; 100 damage then loses 30.
			float downRate = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_29", "SkillPer"));
			downRate *= 0.01f;
			downRate = Mathf.Ceil(downRate / 0.1f) * 0.1f;
			float damageDown = (float)_damage * downRate;
			damageDown = Mathf.Ceil(damageDown);
			_damage -= (int)damageDown;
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
				int reflectValue = _damage;
				float reflectRate = 0.3f;
				float reflectDamage = (float)reflectValue * reflectRate;
				reflectDamage = Mathf.Ceil(reflectDamage);
				reflectValue -= (int)reflectDamage;
				if (reflectValue <= 0)
				{
					reflectValue = 1;
				}
				csHeroBase heroObj = _obj.GetComponent<csHeroBase>();
				heroObj.SubHp(reflectValue, false, base.gameObject, true, false, 0f, false, 0, 0f, false, true);
			}
			float downRate = 0.7f;
			float damageDown = (float)_damage * downRate;
			damageDown = Mathf.Ceil(damageDown);
			_damage -= (int)damageDown;
			if (_damage <= 0)
			{
				_damage = 1;
			}
		}
		// The Skill_79 percentage is rounded up to a tenth like Skill_29, but it is added after
		// every reduction, so it needs no floor.
		if (mDamageUpState)
		{
			float upRate = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_79", "SkillPer"));
			upRate *= 0.01f;
			upRate = Mathf.Ceil(upRate / 0.1f) * 0.1f;
			float damageUp = (float)_damage * upRate;
			damageUp = Mathf.Ceil(damageUp);
			_damage += (int)damageUp;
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
			string labelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			if (labelState == "Y")
			{
				GameObject labelObj;
				if (_cri)
				{
					labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable");
				}
				else
				{
					labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel");
				}
				labelObj.transform.parent = mMainController.mDamagePanel;
				labelObj.transform.localScale = new Vector3(1f, 1f, 1f);
				labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
				labelObj.GetComponentInChildren<UILabel>().text = "[FF0000FF]" + _damage.ToString();
				if (_plus > 0)
				{
					labelObj.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
				}
				else
				{
					labelObj.GetComponentInChildren<UILabel>().text = _damage.ToString();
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
				float spriteHeight = (float)sprite.rect.height;
				// The effect height comes from the first move sprite's pixel height. For example,
				// 150 pixels give 1.5 / 3 = 0.5, minus 0.25, so y = 0.25.
				spriteHeight = spriteHeight * 0.01f / 3f;
				spriteHeight -= 0.25f;
				position.y = spriteHeight;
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
			float healValue = _heal;
			if (mAllHealAdd > 0f)
			{
				float heal = mAllHealAdd;
				heal = healValue * heal;
				heal = Mathf.Ceil(heal);
				_heal += (int)heal;
			}
			if (mSkill80HealAdd > 0f)
			{
				float healAdd = mSkill80HealAdd;
				healAdd = healValue * healAdd;
				healAdd = Mathf.Ceil(healAdd);
				_heal += (int)healAdd;
			}
			int plus = _heal;
			string labelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			if (labelState == "Y")
			{
				GameObject labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel");
				labelObj.transform.parent = mMainController.mDamagePanel;
				labelObj.transform.localScale = new Vector3(1f, 1f, 1f);
				labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
				labelObj.GetComponentInChildren<UILabel>().text = "+ " + plus;
			}
			mCurrHp += plus;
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
			int refreshHeal = _heal;
			refreshHeal = (int)((float)_heal * mRefreshHpAdd);
			if (mSkill80HealAdd > 0f)
			{
				float healAdd = mSkill80HealAdd;
				healAdd = (float)_heal * healAdd;
				healAdd = Mathf.Ceil(healAdd);
				_heal += (int)healAdd;
			}
			_heal += refreshHeal;
			string labelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
			if (labelState == "Y")
			{
				GameObject labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel");
				labelObj.transform.parent = mMainController.mDamagePanel;
				labelObj.transform.localScale = new Vector3(1f, 1f, 1f);
				labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
				labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
				labelObj.GetComponentInChildren<UILabel>().text = "+ " + _heal.ToString();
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
			GameObject silenceObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase");
			silenceObj.transform.parent = mMainController.mAnchor_Center;
			silenceObj.transform.localScale = new Vector3(1f, 1f, 1f);
			mSilenceObj = silenceObj;
			silenceObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			silenceObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			silenceObj.GetComponent<UIFollowTarget>().target = mSilencePos.transform;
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
		int heal = (int)((float)mMaxHp * mSkill_68_Value);
		string labelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
		if (labelState == "Y")
		{
			GameObject labelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel");
			labelObj.transform.parent = mMainController.mDamagePanel;
			labelObj.transform.localScale = new Vector3(1f, 1f, 1f);
			labelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			labelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			labelObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
			labelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
			labelObj.GetComponentInChildren<UILabel>().text = "+ " + heal.ToString();
		}
		mCurrHp += heal;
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
		float currHpPer = (float)mCurrHp / (float)mMaxHp;
		if (mCurrHp <= 0)
		{
			currHpPer = 0f;
		}
		if (mTopHpBar != null)
		{
			mTopHpBar.value = currHpPer;
		}
		if (mBottomHpBar != null)
		{
			mBottomHpBar.value = currHpPer;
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
		int drop = 0;
		string autoState = mHeroEtcInfo[0];
		string expState = mHeroEtcInfo[1];
		int per = 5;
		if (expState != "0")
		{
			int level = int.Parse(expState);
			int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
			int plus = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));
			// Level 1 adds just Value, and each further level adds Value_Add. For example, level 2
			// with Value 10 and Value_Add 5 adds 15, making 20.
			value += plus * (level - 1);
			per += value;
		}
		int dropItemLevel = int.Parse(mHeroEtcInfo[2]);
		if (dropItemLevel > 0)
		{
			int defValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
			int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));
			if (dropItemLevel > 1)
			{
				defValue += (dropItemLevel - 1) * addValue;
			}
			float dropItemPer = (float)defValue * 0.01f;
			// The percentage is rounded up to a hundredth and applied to the running amount, and
			// the product is rounded up again.
			dropItemPer = Mathf.Ceil(dropItemPer / 0.01f) * 0.01f;
			float calc = per;
			calc *= dropItemPer;
			per += (int)Mathf.Ceil(calc);
		}
		if (autoState != "0")
		{
			int level = int.Parse(autoState);
			int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
			int plus = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));
			value += (level - 1) * plus;
			int randNum = Random.Range(0, 100);
			value += 5;
			if (randNum <= value)
			{
				drop = per;
			}
		}
		else
		{
			int randNum = Random.Range(0, 100);
			if (randNum <= 5)
			{
				drop = per;
			}
		}
		if (drop > 0 && mAttackPlusAdd > 0f)
		{
			drop = (int)((float)drop * mAttackPlusAdd);
		}
		// Truncation makes small amounts vanish. With no items the granted 5 becomes 0.5 and then
		// 0, while 20 becomes 2, or 3 after a 1.5 mAttackPlusAdd.
		drop = (int)((float)drop * 0.1f);
		return drop;
	}
}
