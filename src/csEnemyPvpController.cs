/*
 * Drives one opponent-side hero through its PvP fight. Update runs whichever movement states are
 * set each frame. Trigger contacts and FindTarget choose a victim from mPvpController.mHeroObj,
 * and HeroAttack either walks toward it or starts the attack animation after rolling whether this
 * swing is a skill. AttackTiming then deals a normal hit or dispatches the skill to
 * mPvpSkillController, and AttackEnd schedules the next swing or a new search through Invoke
 * timers. The flags mMoveState, mRandomMoveState, mWhirlwindState, mIsAttack and mIsSkill are
 * shared with csHeroBase and gate every step. Incoming damage goes through SubHp's reduction
 * chain, which can also stun, silence or reflect it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Opponent-side csHeroBase: it attacks heroes listed in mHeroObj and reports its own death through
/// mPvpController.EnemyDie.
/// </summary>
public class csEnemyPvpController : csHeroBase
{
	/// <summary>
	/// True while a stun from StunSetting is active. RefreshStun clears it three seconds later.
	/// </summary>
	public bool mIsStun;
	/// <summary>
	/// Set together with mIsStun and cleared by DealyStun three seconds after RefreshStun. SubHp
	/// only stuns when both flags are false, so a new stun can land about six seconds after the
	/// previous one began.
	/// </summary>
	public bool mStunDelay;
	/// <summary>
	/// When true, RefreshStun searches for a target as the stun ends. StunSetting sets it back to
	/// true on every stun.
	/// </summary>
	public bool mStunFindTarget = true;

	/// <summary>
	/// Runs only while playing and alive. The three state checks are independent, so every flag
	/// that is set gets its move call in the same frame.
	/// </summary>
	void Update()
	{
		if (mIsPlay && !mDie)
		{
			if (mMoveState) {
				MoveToTartget ();		
			}

			if (mRandomMoveState) {
				MoveToRandom ();
			}

			if (mWhirlwindState) {
				WhirlwindMove ();
			}
		}
	}

	/// <summary>
	/// Reacts only to "hero" and "Wall" contacts, and only while idle or walking, never mid-attack.
	/// A hero counts only when its x lies strictly between -1.71 and 1.71, which matches
	/// FindTarget's ±1.7 band. For example, a hero touching at x = 1.8 is ignored.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if (mIsPlay && !mIsAttack && !mDie) {
			if (other.tag == "hero") {
				// Not walking: the touching hero becomes the target only if none is held yet.
				if (!mMoveState) {
					if (mSelectEnemy == null) {
						Vector3 _target = other.gameObject.transform.position;
						if (_target.x > -1.71f && _target.x < 1.71f) {
							mSelectEnemy = other.gameObject;
							mMoveState = false;
							mRandomMoveState = false;
							// True means facing right with rotation 0; false flips the hero 180
							// degrees on Y.
							if (other.gameObject.transform.position.x > this.transform.position.x) {
								HeroAttack (true);
							} else {
								HeroAttack (false);
							}
						}
					}
				} else {
					// Already walking: only contact with the chosen target can stop the walk.
					if (mSelectEnemy != null) {
						Vector3 _target = other.gameObject.transform.position;
						if (_target.x > -1.71f && _target.x < 1.71f && other.gameObject == mSelectEnemy) {
							// Measures distance to the stored move goal, not to the hero, and
							// stops only when it is under mRange. mIsAttack is set before
							// HeroAttack so the attack cycle continues from here.
							float _range = Vector2.Distance (this.transform.localPosition, mMoveTargetPos);
							if (_range < mRange) {
								mMoveState = false;
								mRandomMoveState = false;
								mIsAttack = true;
								HeroAttack (mDirection);
							}
						}
					}
				}
			} else if (other.tag == "Wall") {
				// A wall hit drops both move goals and searches again. Clearing mMoveState first
				// matters because FindTarget does nothing while it is set.
				if (!mIsAttack) {
					mMoveState = false;
					mMoveTargetPos = Vector3.zero;
					mRandomMoveState = false;
					mMoveRandomPos = Vector3.zero;
					FindTarget ();
				}
			}
		}
	}

	/// <summary>
	/// Turns the hero, then acts on the held target. If the target is out of range, HeroAttack
	/// switches to walking toward it. If it is in range, it decides whether this swing is a skill
	/// by setting mIsSkill, which AttackTiming reads, and starts the attack animation. A dead
	/// target triggers a new search half a second later.
	/// </summary>
	public override void HeroAttack (bool _direction)
	{
		if (!mDie) {
			if(_direction)
			{
				// Both facing flags are kept equal. mCurrentDir is the value passed to directional
				// skills.
				mDirection = true;
				mCurrentDir = true;
				this.transform.rotation = Quaternion.Euler (0, 0, 0);
			}
			else
			{
				mDirection = false;
				mCurrentDir = false;
				this.transform.rotation = Quaternion.Euler (0, 180, 0);
			}

			if (mSelectEnemy != null) {
				if (!mSelectEnemy.GetComponent<csHeroBase> ().mDie) {
					Vector2 _pos = mSelectEnemy.transform.position;
					// The target's y is flattened to this hero's height, so only the horizontal
					// gap counts. For example, a target 0.5 to the right and 2 above, with mRange
					// 1, counts as in range.
					_pos.y = this.transform.position.y;
					float _range = Vector2.Distance(_pos, this.transform.position);

					if (_range > mRange) {
						mMoveTargetPos = _pos;
						mMoveState = true;
						mIsAttack = false;
					}else {
						// _per is 0 to 99, so mSkillPer 30 gives a 30% skill chance. A pending
						// Skill_82 second cast forces this branch regardless of the roll.
						int _per = UnityEngine.Random.Range (0, 100);
						float _rate = mSkillPer;
						if (_per < _rate || mSkill82State) {
							// No skill is possible while mAngelSkillOff is set or while a silence
							// marker from EnemySilence exists.
							if (!mAngelSkillOff) {
								if (mSilenceObj == null) {
									// Some keys fire only when their effect is absent: no healing
									// field for Skill_4 and Skill_57, and mAttackPlusAdd at zero
									// for Skill_42. Others need a flag to be true. Any key not
									// listed always qualifies.
									if (mSkillKey == "Skill_4") {
										if (mHealingFieldObj == null) {
											mIsSkill = true;
										}
									}else if(mSkillKey == "Skill_33") {
										if (mTinaShield) {
											mIsSkill = true;
										}
									}else if(mSkillKey == "Skill_42") {
										if (mAttackPlusAdd <= 0) {
											mIsSkill = true;
										}
									}else if(mSkillKey == "Skill_46") {
										if (mSkillSpeedUpState) {
											mIsSkill = true;
										}
									}else if(mSkillKey == "Skill_55") {
										if (mAbsolute) {
											mIsSkill = true;
										}
									}else if(mSkillKey == "Skill_57") {
										if (mHealingFieldObj == null) {
											mIsSkill = true;
										}
									}else if(mSkillKey == "Skill_62") {
										if (mImmortalityState) {
											mIsSkill = true;
										}
									}else {
										mIsSkill = true;
									}

									// After a normally chosen skill, Skill_82 rolls 0 to 99
									// against its table SkillPer, so SkillPer 20 succeeds on 21 of
									// 100 rolls. On success the next HeroAttack casts again
									// without rolling, and that forced cast clears the flag.
									if(mIsSkill && !mSkill82State && mSkill82DoubleSkill)
									{
										int _skillper = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo ("Skill", "Skill_82", "SkillPer"));
										int _rndper = UnityEngine.Random.Range(0, 100);
										if(_rndper <= _skillper)
										{
											mSkill82State = true;
										}
									}else if(mIsSkill && mSkill82State)
									{
										mIsSkill = true;
										mSkill82State = false;
									}

									// Skill_10 plays its swings at animator speed 4. AttackEnd
									// restores speed 1, or 2 under mSpeedUpState, when the chain
									// ends.
									if (mSkillKey == "Skill_10") {
										mAnimation.mAnimator.speed = 4;
									}
								}
							}
						}
						// Set whether or not a skill was chosen. SettingAttack and AttackEnd rely
						// on it to keep the cycle going.
						mIsAttack = true;
						mAnimation.PlayAttack ();
					}
				} else {
					// The target is dead, so the hero retargets after 0.5 s instead of swinging.
					this.Invoke ("FindTarget", 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Applies the swing that HeroAttack started. If the "Boss_Skill_7" player setting is "Y",
	/// skills work only while mAbsoluteObj exists; otherwise the skill is dropped and a normal hit
	/// is made instead. The skill path repeats HeroNormalAttack's crit and damage math, then
	/// dispatches to mPvpSkillController by mSkillKey. The second half runs with no held target and
	/// passes fixed flags in place of mWantedState in most calls.
	/// </summary>
	public override void AttackTiming()
	{
		if (!mDie) {
			if (mSelectEnemy != null) {

				if (!mIsSkill) {
					HeroNormalAttack ();
				} else {
					string _absolute = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					if(_absolute != "Y" || mAbsoluteObj != null)
					{
						// The start effect and sound play only on the first swing of a chain,
						// because Skill_10 counts its repeats in mCurrentAgainAttack.
						if (mCurrentAgainAttack == 0) {
							            csBGMManager.PlayEffect ("Sound_1_01_skill_activate");
							GameObject _effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("etc/Fx_SkillStart", string.Empty);
							_effect.transform.position = this.transform.position;
						}

						//크리티컬 계산 시작
						bool _cri = false;
						// The roll is a float from 0 to 100, so the 90 cap below means at most a
						// 90% crit chance.
						float _randomCri = UnityEngine.Random.Range (0f, 100f);
						int _att = mAttack;
						float _criValue = 0.5f;
						float _cirPer = mCri;
						if(mAllCriAdd > 0)
						{
							_cirPer += mAllCriAdd;
						}

						if(mAllCriAddSkill > 0)
						{
							_cirPer += (float)mAllCriAddSkill;
						}

						// The Skill_83 crit bonus is added only in this targeted skill path, not
						// in the target-free path or on normal hits.
						if(mSkill83SkillCri)
						{
							int _value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo ("Skill", "Skill_83", "SkillPer"));
							_cirPer += (float)_value;
						}

						if(_cirPer > 90)
						{
							_cirPer = 90;
						}

						// The crit bonus is taken from raw mAttack, not the boosted value. For
						// example, mAttack 200 with multiplier 0.5 + 0.2 gives 140, which is added
						// after AttackDamageSetting.
						int _criAtt = 0;
						if (_randomCri < _cirPer) {
							if(mAllCriValueAdd > 0)
							{
								_criValue += mAllCriValueAdd;
							}

							if(mSkill_50_CriAtkAdd > 0f)
							{
								_criValue += mSkill_50_CriAtkAdd;
							}

							_cri = true;
							_criAtt = (int)(_att * _criValue);
						}

						//치명타 계산 끝

						_att = AttackDamageSetting (mAttack);
						_att += _criAtt;
						int _value1 = AddDamage ();

						// Cleared before dispatch, so the next swing is normal unless HeroAttack
						// or AttackEnd sets the flag again.
						mIsSkill = false;

						// The heal goes to the entry of mEnemyObj with the lowest current/max HP
						// ratio; FindTarget searches the other list, mHeroObj. The strict
						// comparison keeps the earlier index on ties, so ratios 0.8, 0.4, 0.4 pick
						// index 1.
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{
							List<GameObject> _targets = mMainController.mPvpController.mEnemyObj;
							int _index = 0;
							for(int _count = 1; _count < _targets.Count; _count++)
							{
								int _maxHp = _targets[_count].GetComponent<csHeroBase>().mMaxHp;
								int _currHpt = _targets[_count].GetComponent<csHeroBase>().mCurrHp;

								int _maxHp2 = _targets[_index].GetComponent<csHeroBase>().mMaxHp;
								int _currHpt2 = _targets[_index].GetComponent<csHeroBase>().mCurrHp;

								float _value = (float)_currHpt / (float)_maxHp;
								float _value2 = (float)_currHpt2 / (float)_maxHp2;
								if(_value < _value2)
								{
									_index = _count;
								}
							}

							mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, _targets[_index], _att, mHealerHealAdd, null, mWantedState);
						}else if(mSkillKey == "Skill_4")
						{
							List<GameObject> _targets = mMainController.mPvpController.mEnemyObj;
							int _index = 0;
							for(int _count = 1; _count < _targets.Count; _count++)
							{
								int _maxHp = _targets[_count].GetComponent<csHeroBase>().mMaxHp;
								int _currHpt = _targets[_count].GetComponent<csHeroBase>().mCurrHp;
								
								int _maxHp2 = _targets[_index].GetComponent<csHeroBase>().mMaxHp;
								int _currHpt2 = _targets[_index].GetComponent<csHeroBase>().mCurrHp;
								
								float _value = (float)_currHpt / (float)_maxHp;
								float _value2 = (float)_currHpt2 / (float)_maxHp2;
								if(_value < _value2)
								{
									_index = _count;
								}
							}
							
							mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, _targets[_index], _att, mHealerHealAdd, this, mWantedState);
						}else if(mSkillKey == "Skill_37")
						{
							// No target is passed; the heal target is left to mPvpSkillController.
							mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, _att, mHealerHealAdd, null, mWantedState);
						}else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
						{
							// Bash skills shake the camera through the main camera Animator's
							// "shake" trigger and hit the held target in the facing direction.
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger ("shake");
							mMainController.mPvpSkillController.ActionSkillBash(mSkillKey, mCurrentDir ,mSelectEnemy, this.gameObject, _att, _cri, _value1, true);
						}else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							// Only Skill_23 adds mDarkThunderAdd; the other magic keys pass 0.
							if(mSkillKey == "Skill_23"){
								mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, _att, this.gameObject, null, _cri , true, _value1, mDarkThunderAdd, true);
							}else
							{								
								mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, _att, this.gameObject, null, _cri , true, _value1, 0f, true);
							}
						}else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
						{
							// Each aura variant passes its own bonus, and Skill_8 passes 0.
							// Skill_10 increments mCurrentAgainAttack, which AttackEnd compares
							// with mMaxAgainAttack to decide whether to swing again.
							float _add = 0.0f;
							if(mSkillKey == "Skill_9"){
								_add = mDarkSwordAuraAdd;
							}else if(mSkillKey == "Skill_10"){
								_add = mAgainSwordAuraAdd;
							}else if(mSkillKey == "Skill_11"){
								_add = mLightSwordAuraAdd;
							}
							
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger ("shake");
							mMainController.mPvpSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, _att, _cri, _value1, _add, mWantedState);

							if(mSkillKey == "Skill_10"){
								mCurrentAgainAttack++;
							}
						}else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger ("shake");
							mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, _att, this.gameObject, _cri, mSelectEnemy, 0, mWantedState);
						}else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
						{
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							// SkillPer is divided by 100 and rounded up to a whole number. So any
							// SkillPer from 1 to 100 gives a multiplier of 1, and 150 gives 2;
							// damage is then ceil(_att × multiplier).
							float _skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo ("Skill", mSkillKey, "SkillPer"));
							_skillPer *= 0.01f;
							_skillPer = Mathf.Ceil(_skillPer);

							// The whirlwind is parented to this hero and the hero sprite is
							// hidden. mWhirlwindState makes Update call WhirlwindMove, makes SubHp
							// cut incoming damage by about 70%, and blocks FindTarget. The other
							// states are cleared so no other movement competes.
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("skill/skill_Whirlwind", string.Empty);
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3 (3.8f, 3.8f, 1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							mHeroImageObj.SetActive (false);

							int _damage = (int)Mathf.Ceil (_att * _skillPer);
							mWhirldwindPos = Vector3.zero;
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(_damage, this.gameObject, _cri, _value1, true, true);
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}else if(mSkillKey == "Skill_33")
						{

							// Skill_33, Skill_55 and Skill_62 all pass a one-element list, so the
							// shield covers only this hero.
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger ("shake");
							List<GameObject> _targets = new List<GameObject>();
							_targets.Add(this.gameObject);
							mMainController.mPvpSkillController.ActionShield(mSkillKey, _targets, this.gameObject, mWantedState);
						}else if(mSkillKey == "Skill_40")
						{
							mMainController.mPvpSkillController.ActionSkillAggro(mSkillKey, this.gameObject, mWantedState);
						}else if(mSkillKey == "Skill_42")
						{
							mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, _att, this.gameObject, _cri, mSelectEnemy, _value1, mWantedState);
						}else if(mSkillKey == "Skill_46")
						{
							mMainController.mPvpSkillController.ActionSpeedUp(this);
						}
						else if(mSkillKey == "Skill_24")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger ("shake");
							// Only the targeted path handles Skill_24, aimed at the held target
							// with mMeteorAdd.
							mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, _att, this.gameObject, mSelectEnemy, _cri , true, _value1, mMeteorAdd, mWantedState);
						}else if(mSkillKey == "Skill_55")
						{
							List<GameObject> _targets = new List<GameObject>();
							_targets.Add(this.gameObject);
							mMainController.mPvpSkillController.ActionShield(mSkillKey, _targets, this.gameObject, mWantedState);
						}else if(mSkillKey == "Skill_62")
						{
							List<GameObject> _targets = new List<GameObject>();
							_targets.Add(this.gameObject);
							mMainController.mPvpSkillController.ActionShield(mSkillKey, _targets, this.gameObject, mWantedState);
						}
					}else{
						// The skill is blocked by the Boss_Skill_7 rule. Resetting the chain count
						// means a later Skill_10 starts fresh, and the swing becomes a normal hit.
						mIsSkill = false;
						mCurrentAgainAttack = 0;
						HeroNormalAttack();
					}
				}
			} else{				
				// Runs when no target is held. Only skills that don't need mSelectEnemy have an
				// effect here.
				string _absolute = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				if(_absolute != "Y" || mAbsoluteObj != null)
				{
					if (mIsSkill) {
						if (mCurrentAgainAttack == 0) {
							GameObject _effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("etc/Fx_SkillStart", string.Empty);
							_effect.transform.position = this.transform.position;
						}
						
						//크리티컬 계산 시작
						bool _cri = false;
						float _randomCri = UnityEngine.Random.Range (0f, 100f);
						int _att = mAttack;
						float _criValue = 0.5f;
						float _cirPer = mCri;
						if(mAllCriAdd > 0)
						{
							_cirPer += mAllCriAdd;
						}
						
						if(mAllCriAddSkill > 0)
						{
							_cirPer += (float)mAllCriAddSkill;
						}
						
						if(_cirPer > 90)
						{
							_cirPer = 90;
						}
						
						int _criAtt = 0;
						if (_randomCri < _cirPer) {
							if(mAllCriValueAdd > 0)
							{
								_criValue += mAllCriValueAdd;
							}
							
							if(mSkill_50_CriAtkAdd > 0f)
							{
								_criValue += mSkill_50_CriAtkAdd;
							}
							
							_cri = true;
							_criAtt = (int)(_att * _criValue);
						}
						
						//치명타 계산 끝
						
						_att = AttackDamageSetting (mAttack);
						_att += _criAtt;
						int _value1 = AddDamage ();		
						
						mIsSkill = false;
						
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{
							List<GameObject> _targets = mMainController.mPvpController.mEnemyObj;
							int _index = 0;
							for(int _count = 1; _count < _targets.Count; _count++)
							{
								int _maxHp = _targets[_count].GetComponent<csHeroBase>().mMaxHp;
								int _currHpt = _targets[_count].GetComponent<csHeroBase>().mCurrHp;
								
								int _maxHp2 = _targets[_index].GetComponent<csHeroBase>().mMaxHp;
								int _currHpt2 = _targets[_index].GetComponent<csHeroBase>().mCurrHp;
								
								float _value = (float)_currHpt / (float)_maxHp;
								float _value2 = (float)_currHpt2 / (float)_maxHp2;
								if(_value < _value2)
								{
									_index = _count;
								}
							}
							
							mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, _targets[_index], _att, mHealerHealAdd, null, false);
						}else if(mSkillKey == "Skill_4")
						{
							List<GameObject> _targets = mMainController.mPvpController.mEnemyObj;
							int _index = 0;
							for(int _count = 1; _count < _targets.Count; _count++)
							{
								int _maxHp = _targets[_count].GetComponent<csHeroBase>().mMaxHp;
								int _currHpt = _targets[_count].GetComponent<csHeroBase>().mCurrHp;
								
								int _maxHp2 = _targets[_index].GetComponent<csHeroBase>().mMaxHp;
								int _currHpt2 = _targets[_index].GetComponent<csHeroBase>().mCurrHp;
								
								float _value = (float)_currHpt / (float)_maxHp;
								float _value2 = (float)_currHpt2 / (float)_maxHp2;
								if(_value < _value2)
								{
									_index = _count;
								}
							}
							
							mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, _targets[_index], _att, mHealerHealAdd, this, false);
						}else if(mSkillKey == "Skill_37")
						{
							mMainController.mPvpSkillController.ActionSkillHeal(mSkillKey, null, _att, mHealerHealAdd, null, false);
						}else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger ("shake");
							mMainController.mPvpSkillController.ActionSkillBash(mSkillKey, mCurrentDir ,mSelectEnemy, this.gameObject, _att, _cri, _value1, true);
						}else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger ("shake");
							if(mSkillKey == "Skill_23"){
								mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, _att, this.gameObject, null, _cri , true, _value1, mDarkThunderAdd, true);
							}else
							{
								mMainController.mPvpSkillController.ActionSkillMagic(mSkillKey, _att, this.gameObject, null, _cri , true, _value1, 0f, true);
							}
						}else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
						{
							float _add = 0.0f;
							if(mSkillKey == "Skill_9"){
								_add = mDarkSwordAuraAdd;
							}else if(mSkillKey == "Skill_10"){
								_add = mAgainSwordAuraAdd;
							}else if(mSkillKey == "Skill_11"){
								_add = mLightSwordAuraAdd;
							}
							
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger ("shake");
							mMainController.mPvpSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, this.gameObject, _att, _cri, _value1, _add, true);
							
							if(mSkillKey == "Skill_10"){
								mCurrentAgainAttack++;
							}
						}else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger ("shake");
							mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, _att, this.gameObject, _cri, mSelectEnemy, 0, true);
						}else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
						{
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							float _skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo ("Skill", mSkillKey, "SkillPer"));
							_skillPer *= 0.01f;
							_skillPer = Mathf.Ceil(_skillPer);
							
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("skill/skill_Whirlwind", string.Empty);
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3 (3.8f, 3.8f, 1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							mHeroImageObj.SetActive (false);

							int _damage = (int)Mathf.Ceil (_att * _skillPer);

							// Only this branch adds mPvpSkillController.mSkillAdd, and it stores
							// the rate in mAllSkillDamageUp. For example, damage 300 with rate 0.1
							// becomes 330.
							mAllSkillDamageUp = mMainController.mPvpSkillController.mSkillAdd;
							if(mAllSkillDamageUp > 0)
							{
								float _value = (float)_damage * mAllSkillDamageUp;
								_damage += (int)Mathf.Ceil(_value);
							}

							mWhirldwindPos = Vector3.zero;
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(_damage, this.gameObject, _cri, _value1, true, true);
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}else if(mSkillKey == "Skill_33")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger ("shake");
							List<GameObject> _targets = new List<GameObject>();
							_targets.Add(this.gameObject);
							mMainController.mPvpSkillController.ActionShield(mSkillKey, _targets, this.gameObject, mWantedState);
						}else if(mSkillKey == "Skill_40")
						{
							mMainController.mPvpSkillController.ActionSkillAggro(mSkillKey, this.gameObject, false);
						}else if(mSkillKey == "Skill_42")
						{
							mMainController.mPvpSkillController.ActionSkillEtc(mSkillKey, _att, this.gameObject, _cri, mSelectEnemy, _value1, true);
						}else if(mSkillKey == "Skill_46")
						{
							mMainController.mPvpSkillController.ActionSpeedUp(this);
						}
					}
				}else{
					// HeroNormalAttack only plays a sound when no target is held; damage needs
					// mSelectEnemy.
					mIsSkill = false;
					mCurrentAgainAttack = 0;
					HeroNormalAttack();
				}
			}
		}
	}

	/// <summary>
	/// Rolls a crit, builds damage from AttackDamageSetting plus the crit bonus, and gets the
	/// separate AddDamage bonus. It then rolls a stun and plays a sound chosen by mAttackType. With
	/// mSwordSplashDamage, every hero within 0.3 units of the target is hit; otherwise only the
	/// target is.
	/// </summary>
	void HeroNormalAttack()
	{
		//크리티컬 계산 시작
		bool _cri = false;
		float _randomCri = UnityEngine.Random.Range(0f, 100f);
		int _att = mAttack;
		float _criValue = 0.5f;
		float _cirPer = mCri;
		if(mAllCriAdd > 0f)
		{
			_cirPer += mAllCriAdd;
		}

		if(mAllCriAddSkill > 0)
		{
			_cirPer += (float)mAllCriAddSkill;
		}

		if(_cirPer > 90f)
		{
			_cirPer = 90f;
		}

		int _criAtt = 0;
		if (_randomCri < _cirPer) {
			if(mAllCriValueAdd > 0)
			{
				_criValue += mAllCriValueAdd;
			}
			
			if(mSkill_50_CriAtkAdd > 0f)
			{
				_criValue += mSkill_50_CriAtkAdd;
			}
			
			_cri = true;

			_criAtt = (int)(_att * _criValue);
		}

		//치명타 계산 끝

		_att = AttackDamageSetting (mAttack);
		_att += _criAtt;
		int _value1 = AddDamage ();

		bool _stunState = false;
		// The roll is 0 to 99, compared with ≤, so mStunPerAdd 10 stuns on 11 of 100 hits. At 0
		// the roll is skipped entirely.
		if (mStunPerAdd > 0.0f) {
			int _stunValue = UnityEngine.Random.Range (0, 100);
			if (_stunValue <= mStunPerAdd) {
				_stunState = true;
			}
		}

		// Attack types other than these three play no sound.
		if (mAttackType == "Spear") {
			csBGMManager.PlayEffect ("Sound_2_06_attack_lance");
		} else if (mAttackType == "Sturn") {
			csBGMManager.PlayEffect ("Sound_2_08_attack_axe");
		} else if (mAttackType == "Short") {
			csBGMManager.PlayEffect ("Sound_2_01_attack_sword");
		}

		if (mSelectEnemy != null) {
			csHeroBase _enemyComponent = mSelectEnemy.GetComponent<csHeroBase> ();

			if (_cri) {
				GameObject _criEffect = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("etc/DefaultAttackEffectCri", string.Empty);
				_criEffect.transform.position = this.transform.position;
					    mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
			}

			// The target itself is in mHeroObj at distance 0, so under splash it is hit through
			// this loop, not separately.
			if (mSwordSplashDamage) {
				List<GameObject> _targetList = mMainController.mPvpController.mHeroObj;
				for(int _count = 0; _count < _targetList.Count; _count++){
					if(_targetList[_count] != null && mSelectEnemy != null){
						float _value = Vector2.Distance(mSelectEnemy.transform.position, _targetList[_count].transform.position);
						if(_value <= 0.3f)
						{
							csHeroBase _component = _targetList[_count].GetComponent<csHeroBase>();
							int _damageValue = _att;
							// Skill_28 in either key slot calls SkillBloodSucking with the damage
							// before it lands. Under splash this happens once per hero hit.
							if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
							{
								SkillBloodSucking(_damageValue);
							}
							_component.SubHp(_damageValue, _cri, this.gameObject, true, false, 0, _stunState, _value1, mEnemyResistDown);
						}
					}
				}
			} else {
				int _damageValue = _att;
				if(mSkillKey_1 == "Skill_28" || mSkillKey_2 == "Skill_28")
				{
					SkillBloodSucking(_damageValue);
				}
				_enemyComponent.SubHp (_damageValue, _cri, this.gameObject, true, false, 0, _stunState, _value1, mEnemyResistDown);
			}

			if (mSelectEnemy != null) {
				// The slash effect is placed on the target, while the crit effect above is placed
				// on the attacker.
				GameObject _attackEffect = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("etc/DefaultSlashEffect", string.Empty);
				_attackEffect.transform.position = mSelectEnemy.transform.position;
			}
		}
	}

	/// <summary>
	/// Starts from _att. The flat Skill_84 bonus, if present, also becomes the base for every
	/// percentage below. Each percentage adds ceil(base × rate) to a running total, so the bonuses
	/// stack additively. Finally, "Y" in mHeroEtcInfo[3] adds a truncated 15%. For example, 100 +
	/// 20 flat gives base 120; mAllAttAdd 0.1 adds 12 and mDamageUp 0.05 adds 6, for 138; the item
	/// then adds 20, for 158.
	/// </summary>
	int AttackDamageSetting(int _att)
	{
		int _damageValue = _att;

		if(mSkill84AttackUpValue > 0)
		{
			_damageValue = mSkill84AttackUpValue + _att;
			_att = _damageValue;
		}
		
		// Applies only with mMoneyState. When mAngelSkillOff is on, mAngelSkillOffValue is added
		// to this rate and also to the mAllAttAdd rate below.
		if(mSkill_51_AtkAdd > 0 && mMoneyState){
			float _value = mSkill_51_AtkAdd;
			if(mAngelSkillOff){
				_value += mAngelSkillOffValue;		
			}
			float _att1 = (_att * _value);
			_att1 = Mathf.Ceil(_att1);
			_damageValue += (int)_att1; 
		}
		
		// Entered when either value is positive, but mAngelSkillOffValue counts only when
		// mAngelSkillOff is set.
		if(mAllAttAdd > 0f || mAngelSkillOffValue > 0f){
			float _value = mAllAttAdd;
			if(mAngelSkillOff){
				_value += mAngelSkillOffValue;		
			}
			float _att1 = (_att * _value );
			_att1 = Mathf.Ceil(_att1);
			_damageValue += (int)_att1;
		}

		if (mMoneyState && mAllGoldMaxAttAdd > 0f) {
			float _att1 = (_att * mAllGoldMaxAttAdd);
			_att1 = Mathf.Ceil(_att1);
			_damageValue += (int)_att1;
		}

		if (mDamageUpSkill > 0) {
			float _att1 = (_att * mDamageUpSkill);
			_att1 = Mathf.Ceil(_att1);
			_damageValue += (int)_att1;
		}

		if (mFriendAttAdd > 0f) {
			float _att1 = (_att * mFriendAttAdd);
			_att1 = Mathf.Ceil(_att1);
			_damageValue += (int)_att1;
		}

		if (mDamageUp > 0) {
			float _att1 = (_att * mDamageUp);
			_att1 = Mathf.Ceil(_att1);
			_damageValue += (int)_att1;
		}

		// Requires exactly full HP; losing even 1 HP removes this bonus.
		if (mMaxHp == mCurrHp) {
			if(mHpMaxAtkAdd > 0f)
			{
				float _att1 = (_att * mHpMaxAtkAdd);
				_att1 = Mathf.Ceil(_att1);
				_damageValue += (int)_att1;
			}
		}

		string _applyItem = mHeroEtcInfo [3];
		if (_applyItem == "Y") {
			_damageValue += (int)(_damageValue * 0.15);
		}

		return _damageValue;
	}

	/// <summary>
	/// Schedules the next step after mAttackSpeed, halved by mSkillSpeedUp, so 1.2 s becomes 0.6 s.
	/// A living target gets SettingAttack; otherwise AttackEndFindTarget runs. The IsInvoking
	/// guards stop duplicate timers from stacking. In the repeat branch, Skill_10 swings again
	/// until mCurrentAgainAttack reaches mMaxAgainAttack, then resets the chain and searches after
	/// the unhalved mAttackSpeed.
	/// </summary>
	public override void AttackEnd()
	{
		if (!mDie) {
			if (!mIsAgainAttack) {
				float _speed = mAttackSpeed;
				if(mSkillSpeedUp){
					_speed = _speed / 2f;
				}

				if (mSelectEnemy != null) {
					if (!mSelectEnemy.GetComponent<csHeroBase> ().mDie) {
						if (!IsInvoking ("SettingAttack")) {
							Invoke ("SettingAttack", _speed);
						}
					} else {
						if (!IsInvoking ("AttackEndFindTarget")) {
							Invoke ("AttackEndFindTarget", _speed);
						}
					}
				} else {
					if (!IsInvoking ("AttackEndFindTarget")) {
						Invoke ("AttackEndFindTarget", _speed);
					}
				}
			} else {
				if (mSkillKey == "Skill_10") {
					if (mCurrentAgainAttack < mMaxAgainAttack) {
						csBGMManager.PlayEffect ("Sound_1_04_skill_sword_aura");
						mIsSkill = true;
						mAnimation.PlayAttack ();
					} else {
						mIsAgainAttack = false;
						mIsSkill = false;
						if(!mSpeedUpState){
							mAnimation.mAnimator.speed = 1;
						}else{
							mAnimation.mAnimator.speed = 2;
						}
						mCurrentAgainAttack = 0;
												if (!IsInvoking ("AttackEndFindTarget")) {
													Invoke ("AttackEndFindTarget", mAttackSpeed);
												}
					}
				}
			}
		}
	}

	/// <summary>
	/// Skipped while walking. Clearing mIsAttack first drops any queued swing state before the
	/// search.
	/// </summary>
	void AttackEndFindTarget(){
		if (!mMoveState && !mDie) {
			mIsAttack = false;
			FindTarget ();
		}
	}

	/// <summary>
	/// Runs from AttackEnd's timer. It requires mIsAttack, so a stun, walk or whirlwind that
	/// cleared the flag in the meantime cancels the swing. The hero re-faces the target each time
	/// because either side may have moved.
	/// </summary>
	public override void SettingAttack()
	{
		if (mIsAttack && !mDie) {

			if(mSelectEnemy != null){
				if (!mSelectEnemy.GetComponent<csHeroBase> ().mDie) {
					if (this.transform.position.x < mSelectEnemy.transform.position.x) {
						HeroAttack (true);
					} else {
						HeroAttack (false);
					}
				} else {
					FindTarget ();
				}
			}else{
				FindTarget();
			}
		}
	}

	public override void MoveToTartget ()
	{
		base.MoveToTartget ();
	}

	public override void MoveToRandom ()
	{
		base.MoveToRandom ();
	}

	/// <summary>
	/// Does nothing while whirlwinding, not playing, dead or walking. It cancels any queued
	/// SettingAttack, then gathers living "hero"-tagged objects within 6 units whose x lies
	/// strictly between -1.7 and 1.7. It picks one through FindEnemy over their distances. A pick
	/// within mRange by full 2D distance attacks at once; otherwise the hero walks to it, and with
	/// no candidate a random walk starts.
	/// </summary>
	public override void FindTarget ()
	{
		if (!mWhirlwindState && mIsPlay && !mDie && !mMoveState) {
			if (IsInvoking ("SettingAttack")) {
				CancelInvoke ("SettingAttack");
			}

			List<GameObject> _target = mMainController.mPvpController.mHeroObj;
			List<int> _indexValue = new List<int>();
			List<float> _searchRange = new List<float>();
			if (_target.Count > 0) {
				for(int _count = 0; _count < _target.Count; _count++)
				{
					if(_target[_count] != null)
					{
						csHeroBase _component = _target[_count].GetComponent<csHeroBase>();
						if(!_component.mDie && _component.tag == "hero")
						{
							float _range = Vector2.Distance(this.transform.position, _target[_count].transform.position);
							if(_range <= 6f)
							{
								if(_target[_count].transform.position.x > -1.7f){
									if(_target[_count].transform.position.x < 1.7f){
										_indexValue.Add(_count);
										_searchRange.Add(_range);
									}
								}
							}
						}

					}
				}
			}

			if (_indexValue.Count > 0) {
				int _index = 0;
				int _count1 = FindEnemy (_searchRange, _indexValue, 0);
				// FindEnemy returns a position in the candidate lists; _indexValue maps it back to
				// an index in mHeroObj.
				_index = _indexValue[_count1];
				mSelectEnemy = _target [_index];
				mMoveState = false;
				mRandomMoveState = false;
				float _range = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);
				if(_range <= mRange)
				{
					if (mSelectEnemy.transform.position.x > this.transform.position.x) {
						HeroAttack (true);
					} else {
						HeroAttack (false);
					}
				}else{
					mIsSelectEnemyMove = true;
					mMoveTargetPos = mSelectEnemy.transform.position;
					mMoveState = true;
					mIsAttack = false;
				}
			} else {
				// A random walk already under way is left alone, so repeated searches don't
				// restart it.
				if (!mRandomMoveState) {
					mMoveRandomPos = Vector3.zero;
					mRandomMoveState = true;
					mIsAttack = false;
				}
			}
		}
	}

	/// <summary>
	/// Processes incoming damage in a fixed order. First come the Skill_79 damage-up state, a 0.1 s
	/// hit flash, and stun and silence checks. Then several percentage cuts apply, each rounded up
	/// and flooring damage at 1. The absolute reflect, the whirlwind cut and the damage-up increase
	/// follow. For example, 100 damage with mAllHitDamageSub 0.1 and mDamageDown 0.2 becomes 90,
	/// then 72; a whirlwind then takes 51, leaving 21. Finally a shield absorbs the damage, or HP
	/// drops.
	/// </summary>
	public override void SubHp (int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
	{
		if (!mDie) {

			if (_damageUp) {
				float _skillTime = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo ("Skill", "Skill_79", "SkillTime"));
				DamageUpStateOn(_skillTime);
			}

			// The flash starts only when none is running, so rapid hits don't restack the
			// MaterialChange timer.
			if (!mMaterialChange) {
				mMaterialChange = true;
				mRenderer.material = mHitMaterial;
				Invoke ("MaterialChange", 0.1f);
			}

			// A stun is considered only when not stunned, not cooling down, and with no absolute
			// shield. A hit without a stun just calls StunSetting(false), which clears both flags.
			if (!mIsStun && mAbsoluteObj == null && !mStunDelay) {
				StunSetting (_stun );
			}
			if(_silence){
				EnemySilence();
			}
			if(mAllHitDamageSub > 0)
			{
				float _downValue = _damage * mAllHitDamageSub;
				_downValue = Mathf.Ceil(_downValue);
				_damage = _damage - (int)_downValue;
				if(_damage <= 0){
					_damage = 1;
				}
			}
			
			if(mDamageDown > 0)
			{
				float _dValue = mDamageDown;
				float _downValue = _damage * _dValue;
				_downValue = Mathf.Ceil(_downValue);
				_damage = _damage - (int)_downValue;
				if(_damage <= 0){
					_damage = 1;
				}
			}
			
			if (mAllDamageDown > 0) {
				float _dValue = mAllDamageDown;
				float _downValue = _damage * _dValue;
				_downValue = Mathf.Ceil(_downValue);
				_damage = _damage - (int)_downValue;
				if(_damage <= 0){
					_damage = 1;
				}
			}
			
			if(mAngelShieldObj != null)
			{
				float _value = mAngelValue;
				float _damageDown = _damage * _value;
				_damageDown = Mathf.Ceil (_damageDown);
				
				_damage = _damage - (int)_damageDown;
				if(_damage <= 0){
					_damage = 1;
				}
			}

			// Skill_29's percentage is turned into a fraction rounded up to the next tenth. For
			// example, SkillPer 15 gives 0.2, so 100 damage loses 20.
			if(mSkillKey_1 == "Skill_29" || mSkillKey_2 == "Skill_29")
			{
				float _skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo ("Skill", "Skill_29", "SkillPer"));
				_skillPer *= 0.01f;
				_skillPer = Mathf.Ceil(_skillPer / 0.1f) * 0.1f;				
				
				float _value = _damage * _skillPer;
				_value = Mathf.Ceil(_value);				
				
				_damage = _damage - (int)_value;	
				if(_damage <= 0){
					_damage = 1;
				}
			}
			
			// Unless this hit is itself a reflection, about 70% of the damage is sent back to the
			// attacker. The returned hit is flagged _reflect, so two absolute holders can't bounce
			// damage back and forth forever. This hero then keeps about 30%, never below 1.
			if(mAbsoluteObj != null)
			{
				if(!_reflect){
					if(_obj != null)
					{	
						int _newDamage = _damage;
						float _value = 0.3f;
						float _absoluteDamage = _newDamage * _value;
						_absoluteDamage = Mathf.Ceil(_absoluteDamage);
						
						_newDamage = _newDamage - (int)_absoluteDamage;
						if(_newDamage <= 0){
							_newDamage = 1;
						}
						
						csHeroBase _component = _obj.GetComponent<csHeroBase>();
						_component.SubHp(_newDamage, false, this.gameObject, true, false, 0, false, 0, 0, false, true);
					}
				}
				
				float _value2 = 0.7f;
				float _absoluteDamage2 = _damage * _value2;
				_absoluteDamage2 = Mathf.Ceil(_absoluteDamage2);
				
				_damage = _damage - (int)_absoluteDamage2;
				if(_damage <= 0){
					_damage = 1;
				}
			}
			
			if(mWhirlwindState)
			{
				float _value = 0.7f;
				float _whirlwindDamage = _damage * _value;
				_whirlwindDamage = Mathf.Ceil(_whirlwindDamage);
				
				_damage = _damage - (int)_whirlwindDamage;
				if(_damage <= 0){
					_damage = 1;
				}
			}

			// Damage-up raises damage instead of cutting it. Because it comes last, it scales the
			// already reduced value.
			if(mDamageUpState)
			{
				float _skillPer = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo ("Skill", "Skill_79", "SkillPer"));
				_skillPer *= 0.01f;
				_skillPer = Mathf.Ceil(_skillPer / 0.1f) * 0.1f;				
				
				float _value = _damage * _skillPer;
				_value = Mathf.Ceil(_value);				
				
				_damage = _damage + (int)_value;	
			}
			
			
			// With a shield, the label and HP loss are skipped here and the damage goes to
			// ShieldHeal. The bars are refreshed afterward.
			if (mShieldObj != null) {
				ShieldHeal (_damage);
				if (mProgressController != null) {
					mProgressController.SetHpProgressBar (mMaxHp, mCurrHp);
				}

				HpBarSetting ();
			} else {
				string _labelvalue = csPlayerSecure.GetInstance ().GetString ("DamageLabelState");
				if (_labelvalue == "Y") {
					GameObject _damageLabel = null;
					if (_cri) {
						_damageLabel = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/CriDamageLable", string.Empty);
					}else {
						_damageLabel = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/DamageLabel", string.Empty);
					}
					_damageLabel.transform.parent = mMainController.mDamagePanel;
					_damageLabel.transform.localScale = new Vector3 (1, 1, 1);
					_damageLabel.GetComponent<UIFollowTarget> ().uiCamera = mUiCam;
					_damageLabel.GetComponent<UIFollowTarget> ().gameCamera = mMainCam;
					_damageLabel.GetComponent<UIFollowTarget> ().target = mDamagePosition.transform;		
					_damageLabel.GetComponent<UIFollowTarget> ().mOnecFollow = true;

					// This text is overwritten just below. A positive _plus shows as damage
					// followed by "+plus", with NGUI colour markup on the plus part.
					_damageLabel.GetComponentInChildren<UILabel> ().text = "[FF0000FF]" + _damage.ToString ();

					if (_plus > 0) {
						_damageLabel.GetComponentInChildren<UILabel> ().text = _damage.ToString () + "[FF0000FF] +" + _plus.ToString ();
					} else {
						_damageLabel.GetComponentInChildren<UILabel> ().text = _damage.ToString ();
					}
				}
				// _plus is added only after all the cuts, so the bonus damage bypasses them. With
				// mImmortalityOn, HP stops at 1 and HeroDie is never reached.
				mCurrHp -= (_damage + _plus);
				if (mImmortalityOn && mCurrHp <= 0) {
					mCurrHp = 1;
				}

				if (mProgressController != null) {
					mProgressController.SetHpProgressBar (mMaxHp, mCurrHp);
				}
				HpBarSetting ();

				if (mCurrHp <= 0) {
					HeroDie ();
				}
			}
		}
	}

	/// <summary>
	/// Invoked three seconds after a stun. It ends the stun, starts the three-second DealyStun
	/// cooldown, removes the effect, and retargets when mStunFindTarget is set.
	/// </summary>
	public override void RefreshStun()
	{
		mIsStun = false;
		if (!IsInvoking ("DealyStun")) {
			Invoke ("DealyStun", 3f);
		}
		Destroy (mStunObj);
		if (mStunFindTarget) {
			FindTarget ();
		}
	}

	public void DealyStun()
	{
		mStunDelay = false;
	}

	/// <summary>
	/// Called on every qualifying hit with that hit's stun flag. False clears both flags. True
	/// stops attacking and all movement, spawns one stun effect, and restarts a three-second
	/// RefreshStun timer, so a repeat stun extends the duration. The effect's world y is the first
	/// move sprite's pixel height × 0.01 / 3 − 0.25; a 150-pixel sprite gives 0.25.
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
			if (mStunObj == null) {
				mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("etc/Fx_Sturn", string.Empty);

				Vector3 _effectPos = this.transform.position;
				Sprite _sprite = mAnimation.mMoveSprite [0];
				float _height = _sprite.rect.height;
				_height = _height * 0.01f / 3f;
				_height -= 0.25f;
				_effectPos.y = _height;
				mStunObj.transform.position = _effectPos;
			}
			mStunFindTarget = true;
			if(IsInvoking("RefreshStun"))
			{
				CancelInvoke("RefreshStun");
			}
			Invoke ("RefreshStun", 3f);
		}
	}

	/// <summary>
	/// Guarded by mDie so death runs once. It plays the Die trigger, destroys the hero after 0.5 s,
	/// and reports to mPvpController.
	/// </summary>
	public override void HeroDie ()
	{
		if (!mDie) {
			mDie = true;
			mAnimation.mAnimator.SetTrigger ("Die");
			Invoke ("HeroDestroy", 0.5f);
			HeroOutSetting (true);
			mMainController.mPvpController.EnemyDie (this.gameObject);
		}
	}

	/// <summary>
	/// Both bonuses are taken from the original heal and added, so 100 with mAllHealAdd 0.2 and
	/// mSkill80HealAdd 0.1 becomes 130. HP is capped at max.
	/// </summary>
	public override void SkillHeal (int _heal)
	{
		if (!mDie) {
			float _addHealValue = _heal;
			if(mAllHealAdd > 0)
			{
				float _healValue = mAllHealAdd;
				_healValue = _addHealValue * _healValue;
				_healValue = Mathf.Ceil (_healValue);
				_heal += (int)_healValue;
			}

			if(mSkill80HealAdd > 0)
			{
				float _healValue = mSkill80HealAdd;
				_healValue = _addHealValue * _healValue;
				_healValue = Mathf.Ceil (_healValue);
				_heal += (int)_healValue;
			}

			int _addValue = _heal;
			string _labelvalue = csPlayerSecure.GetInstance ().GetString ("DamageLabelState");
			if (_labelvalue == "Y") {
				GameObject _damageLabel = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/HealLabel", string.Empty);
				_damageLabel.transform.parent = mMainController.mDamagePanel;
				_damageLabel.transform.localScale = new Vector3 (1, 1, 1);
				_damageLabel.GetComponent<UIFollowTarget> ().uiCamera = mUiCam;
				_damageLabel.GetComponent<UIFollowTarget> ().gameCamera = mMainCam;
				_damageLabel.GetComponent<UIFollowTarget> ().target = mDamagePosition.transform;
				_damageLabel.GetComponent<UIFollowTarget> ().mOnecFollow = true;
				_damageLabel.GetComponentInChildren<UILabel> ().text = "+ " + _addValue.ToString ();
			}

			mCurrHp += _addValue;
			if (mCurrHp > mMaxHp) {
				mCurrHp = mMaxHp;
			}

			if (mProgressController != null) {
				mProgressController.SetHpProgressBar (mMaxHp, mCurrHp);
			}
			HpBarSetting ();
		}
	}

	public override void NaturalHeal (int _heal, bool _wanted = false, bool _enemy = false)
	{
		if (!mDie) {
			// This is the item regeneration share, truncated from the unboosted heal. For example,
			// heal 50 with mRefreshHpAdd 0.3 gives 15, which is added after the Skill_80 bonus.
			int _removeValue = _heal;
			_removeValue = (int)(_heal * mRefreshHpAdd);
			if(mSkill80HealAdd > 0)
			{
				float _healValue = mSkill80HealAdd;
				_healValue = _heal * _healValue;
				_healValue = Mathf.Ceil (_healValue);
				_heal += (int)_healValue;
			}
		
			//아이템 재생력
			_heal = _heal + _removeValue;

			string _labelvalue = csPlayerSecure.GetInstance ().GetString ("DamageLabelState");
			if (_labelvalue == "Y") {
				GameObject _damageLabel = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/HealLabel", string.Empty);
				_damageLabel.transform.parent = mMainController.mDamagePanel;
				_damageLabel.transform.localScale = new Vector3 (1, 1, 1);
				_damageLabel.GetComponent<UIFollowTarget> ().uiCamera = mUiCam;
				_damageLabel.GetComponent<UIFollowTarget> ().gameCamera = mMainCam;
				_damageLabel.GetComponent<UIFollowTarget> ().target = mDamagePosition.transform;
				_damageLabel.GetComponent<UIFollowTarget> ().mOnecFollow = true;
				_damageLabel.GetComponentInChildren<UILabel> ().text = "+ " + _heal.ToString ();
			}

			mCurrHp += _heal;
			if (mCurrHp > mMaxHp) {
				mCurrHp = mMaxHp;
			}

			if (mProgressController != null) {
				mProgressController.SetHpProgressBar (mMaxHp, mCurrHp);
			}
			HpBarSetting();
		}
	}

	/// <summary>
	/// Creates the silence marker once, following mSilencePos on screen. While it exists,
	/// HeroAttack picks no skills. HeroSilenceEnd removes it after 5 s, and silences during that
	/// window don't extend it.
	/// </summary>
	public void EnemySilence()
	{
		if (mSilenceObj == null) {
			GameObject _obj = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/SilenceEffectBase", string.Empty);
			_obj.transform.parent = mMainController.mAnchor_Center;
			_obj.transform.localScale = new Vector3 (1, 1, 1);
			mSilenceObj = _obj;

			UIFollowTarget mFollowTarget = _obj.GetComponent<UIFollowTarget>();
			mFollowTarget.gameCamera = mMainCam;
			mFollowTarget.uiCamera = mUiCam;
			mFollowTarget.target = mSilencePos.transform;

			Invoke("HeroSilenceEnd", 5f);
		}
	}

	public void HeroSilenceEnd()
	{
		if (mSilenceObj != null) {
			Destroy(this.mSilenceObj);
		}
	}

	/// <summary>
	/// Heals truncated mMaxHp × mSkill_68_Value once per second while mSkill_68_State holds,
	/// re-invoking itself each time; 2000 HP at 0.01 gives 20 per second. The IsInvoking guard
	/// stops an outside call from starting a second loop while one is queued.
	/// </summary>
	public override void RefreshHeroHpAdd()
	{
		if (!IsInvoking ("RefreshHeroHpAdd")) {
			if(mSkill_68_State){
				int _heal = (int)(mMaxHp * mSkill_68_Value);
				string _labelvalue = csPlayerSecure.GetInstance ().GetString ("DamageLabelState");
				if (_labelvalue == "Y") {
					GameObject _damageLabel = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/HealLabel", string.Empty);
					_damageLabel.transform.parent = mMainController.mDamagePanel;
					_damageLabel.transform.localScale = new Vector3 (1, 1, 1);
					_damageLabel.GetComponent<UIFollowTarget> ().uiCamera = mUiCam;
					_damageLabel.GetComponent<UIFollowTarget> ().gameCamera = mMainCam;
					_damageLabel.GetComponent<UIFollowTarget> ().target = mDamagePosition.transform;
					_damageLabel.GetComponent<UIFollowTarget> ().mOnecFollow = true;
					_damageLabel.GetComponentInChildren<UILabel> ().text = "+ " + _heal.ToString ();
				}
				
				mCurrHp += _heal;
				if (mCurrHp > mMaxHp) {
					mCurrHp = mMaxHp;
				}
				
				if (mProgressController != null) {
					mProgressController.SetHpProgressBar (mMaxHp, mCurrHp);
				}
				HpBarSetting ();
				if(mSkill_68_State){
					Invoke ("RefreshHeroHpAdd", 1f);
				}
			}
		}
	}

	/// <summary>
	/// Sets both optional bars to the current/max HP ratio, clamped to 0 once HP is gone.
	/// </summary>
	void HpBarSetting()
	{
		float _hpValue = (float)mCurrHp / (float)mMaxHp;
		if(mCurrHp <= 0)
		{
			_hpValue = 0.0f;
		}

		if (mTopHpBar != null) {
			mTopHpBar.value = _hpValue;
		}

		if (mBottomHpBar != null) {
			mBottomHpBar.value = _hpValue;
		}
	}

	/// <summary>
	/// Returns a random flat bonus. The base is 5, plus the Item_03 amount when mHeroEtcInfo[1]
	/// isn't "0", where each extra count adds Value_Add: count 2 with Value 10 and Value_Add 5
	/// gives 20. A positive count in mHeroEtcInfo[2] raises the base by the Item_2_02 percentage,
	/// rounded up.
	/// </summary>
	public override int AddDamage()
	{
		int _returnValue = 0;
		
		string _enableBonus = mHeroEtcInfo[0];
		string _bonusCount = mHeroEtcInfo[1];
		
		int _minDamage = 5;
		
		if (_bonusCount != "0") {				
			int _bonusCountValue = int.Parse (_bonusCount);
			
			int _plusDamage = int.Parse (csGameInfoController.GetInstance ().GetItemXmlInfo ("GameItem", "Item_03", "Value"));
			int _valueDamage = int.Parse (csGameInfoController.GetInstance ().GetItemXmlInfo ("GameItem", "Item_03", "Value_Add"));
			_plusDamage += _valueDamage * (_bonusCountValue - 1);
			_minDamage += _plusDamage;							
		}	
		
		int _bloodCount = int.Parse (mHeroEtcInfo[2]);
		if(_bloodCount > 0)
		{
			int _plusValue = int.Parse (csGameInfoController.GetInstance ().GetItemXmlInfo ("GameItem_2", "Item_2_02", "Value"));
			int _valuePlusValue = int.Parse (csGameInfoController.GetInstance ().GetItemXmlInfo ("GameItem_2", "Item_2_02", "Value_Add"));
			
			if(_bloodCount > 1)
			{
				_plusValue += ((_bloodCount - 1) * _valuePlusValue);
			}
			
			float _value = _plusValue * 0.01f;
			// The summed Item_2_02 value is a percentage: it becomes a fraction rounded up to
			// whole hundredths before scaling _minDamage.
			_value = Mathf.Ceil (_value / 0.01f) * 0.01f;
			
			float _value2 = (float)_minDamage;
			_value2 *= _value;
			_minDamage += (int)Mathf.Ceil (_value2);
		}			
		
		// Without the bonus item, a roll of 0 to 99 ≤ 5 succeeds 6 times in 100. With it, the
		// chance is the Item_12 value plus its per-count additions plus 5.
		if (_enableBonus != "0") {
			int _bonus = int.Parse (_enableBonus);
			int _percent = int.Parse (csGameInfoController.GetInstance ().GetItemXmlInfo ("GameItem", "Item_12", "Value"));
			int _addPercent = int.Parse (csGameInfoController.GetInstance ().GetItemXmlInfo ("GameItem", "Item_12", "Value_Add"));
			_percent += ((_bonus - 1) * _addPercent);
			int _randomValue = UnityEngine.Random.Range (0, 100);
			_percent += 5;
			if (_randomValue <= _percent) {
				_returnValue = _minDamage;
			}
		} else {
			int _randomValue = UnityEngine.Random.Range (0, 100);
			if (_randomValue <= 5) {
				_returnValue = _minDamage;
			}
		}
		
		// mAttackPlusAdd scales the bonus only when the roll succeeded.
		if (_returnValue > 0 && mAttackPlusAdd > 0) {
			_returnValue = (int)(_returnValue * mAttackPlusAdd);
		}
		
		// The final ×0.1 truncates, so 20 becomes 2 and the base 5 alone becomes 0.
		_returnValue = (int)(_returnValue * 0.1f);		

		return _returnValue;
	}
}
