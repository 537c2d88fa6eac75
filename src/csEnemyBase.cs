/*
 * Drives one enemy on the battlefield: it wanders, picks and chases a hero, attacks, takes damage,
 * gets stunned, silenced or knocked back, dies, and as a boss fires map-specific skills. Movement
 * and fighting hand off through shared flags: MoveToRandom, TargetToMove and DistanceCheck each
 * end by setting mIsMove, mIsTargetMove or mIsAttack, or by calling FindTarget, which sets them
 * again. SubHp is the single entry for damage and leads into EnemyDie once HP reaches zero. Timed
 * steps use Unity's Invoke with method names as strings, so renaming a method silently breaks its
 * timer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Many bool fields pick the enemy kind (boss, castle, ore, gold, dragon, event bosses), and most
/// methods branch on them rather than on subclasses.
/// </summary>
public class csEnemyBase : csCharacterBase
{
	public csDragonMapController mDragonMapController;
	public Camera mUiCam;
	public Camera mMainCam;
	public SpriteRenderer mSprite;
	public bool mIsPlay;
	public csMainGameController mMainController;
	public GameObject mTargetObj;
	public GameObject mMoveTargetObj;
	public GameObject mHpBarPos;
	public GameObject mDamagePos;
	public csEnemyAnimation mAnimation;
	public Animator mCastleAnim;
	/// <summary>
	/// Holds the sprite's own material, saved in Start before any hit flash can replace it, so
	/// MaterialChange can put it back.
	/// </summary>
	Material mDefaultMaterial;
	Material mHitMaterial;
	/// <summary>
	/// True while the hit flash is showing, so further hits in that 0.1 s window don't schedule
	/// another restore.
	/// </summary>
	bool mMaterialChange;
	public csHeroProgressBarController mHpBar;
	public float mRange;
	/// <summary>
	/// Vector3.zero means "no wander destination yet"; MoveToRandom picks one when it is zero and
	/// resets it on arrival.
	/// </summary>
	protected Vector3 mMoveRandomPos = Vector3.zero;
	public bool mIsTargetMove;
	public bool mIsAttack;
	public bool mIsMove = true;
	public bool mDirection;
	public bool mCurrDir;
	public float mMoveSpeed;
	public int mAttack;
	public float mAttackSpeed = 1.0f;
	public int mMaxHp;
	public int mCurrHp;
	public int mMoney;
	public bool mDieState;
	public bool mIsBoss;
	public bool mIsMiddleBoss;
	public bool mIsNotMove;
	public bool mIsGold;
	public bool mIsCastle;
	public bool mIsChristmasTree;
	public bool mIsOre;
	public bool mIsDragon;
	public bool mIsGoldTop;
	public string mSkillKey = string.Empty;
	public GameObject mSilencePos;
	public GameObject mSilenceObj;
	public float mCri;
	public bool mIsAgainAttack;
	public int mMaxAgainAttack;
	public int mCurrentAgainAttack;
	public bool mIsKnockBack;
	/// <summary>
	/// Extra gate on knockback, checked in SubHp after the kind checks; false makes this enemy
	/// immune.
	/// </summary>
	public bool mIsKnockBackState = true;
	public bool mIsDevilStage;
	
	public int mSkillPer;
	public bool mIsSkill;
	public bool mIsCastleMode;
	public float mKnockBackValue = 0.2f;
	/// <summary>
	/// Knockback destination; zero means none is in progress, so KnockBackMove computes it once and
	/// KnockBackMoveEnd clears it.
	/// </summary>
	Vector3 mKnockBackMove = Vector3.zero;
	public bool mIsArrow;
	public bool mIsStun;
	/// <summary>
	/// Set together with a stun; while true, SubHp will not stun again. Normal enemies clear it
	/// when the stun ends, bosses only 3 s later through DealyStun.
	/// </summary>
	public bool mStunDelay;
	public string mAttackType = string.Empty;
	public string mEnemyType = string.Empty;
	public string mAttackCount = string.Empty;
	public bool mIsEntAttack;
	public GameObject mStunObj;
	public bool mIsWaveStage;
	public string mEnemyKey = string.Empty;
	/// <summary>
	/// Fractions of incoming physical (mDamageDown) or magic (mMagicDamageDown) damage that SubHp
	/// removes; zero means no reduction.
	/// </summary>
	public float mDamageDown;
	public float mMagicDamageDown;
	public bool mIsHeaven;
	public GameObject mShieldPos;
	public GameObject mShieldObj;
	/// <summary>
	/// Tells RefreshStun whether to call FindTarget; EnemyDie clears it before forcing RefreshStun
	/// so a dying enemy does not start a search.
	/// </summary>
	public bool mStunFindTarget = true;
	/// <summary>
	/// Counters for self-repeating Invoke chains: thunder strikes in SkillThunder and sound repeats
	/// in the BossSKillSound methods.
	/// </summary>
	public int mThunderCount;
	public int mSoundMaxCount;
	public int mSoundCount;
	
	/// <summary>
	/// Event-boss flags; most of them exclude a boss from RefreshHp regeneration, and some also
	/// change targeting or damage intake.
	/// </summary>
	public bool mHalloweenBoss;
	public bool mChristmasBoss;
	public bool mNewYearBoss;
	public bool mValentineBoss;
	public bool mGoblinBoss;
	public bool mQuartzBoss;
	
	/// <summary>
	/// True for a timed window started by DamageUpStateOn, during which SubHp adds a percentage
	/// bonus to every hit.
	/// </summary>
	public bool mDamageUpState;

	/// <summary>
	/// Castle, gold, ore and dragon enemies never get mIsPlay from here; all others get it 0.5 s
	/// after Start through PlayStart.
	/// </summary>
	public virtual void Start()
	{
		if(mSprite != null)
		{
			mDefaultMaterial = mSprite.material;
		}
		mHitMaterial = Resources.Load("Material/HitMaterial_Default" , typeof(Material)) as Material;
		if(!mIsCastle && !mIsGold && !mIsOre && !mIsDragon)
		{
			Invoke("PlayStart" , 0.5f);
		}
		
		// On the devil stage the enemy regenerates through DavilRefreshHp every 5 s, independent
		// of combat state.
		if(mIsDevilStage)
		{
			Invoke("DavilRefreshHp" , 5.0f);
		}
	}
	
	/// <summary>
	/// Heals 5% of max HP (2% when mIsHeaven), rounded up, then clamps to max. Example: max 1234
	/// gives ceil(61.7) = 62 per tick, or ceil(24.68) = 25 in heaven. The call at the end always
	/// reschedules, so the loop runs until the object is destroyed.
	/// </summary>
	void DavilRefreshHp()
	{
		if(mCurrHp < mMaxHp)
		{
			float per = 0.05f;
			
			if(mIsHeaven)
			{
				per = 0.02f;
			}
			
			float currhp = mMaxHp * per;
			currhp = Mathf.Ceil(currhp);
			
			mCurrHp += (int)currhp;
			
			if(mCurrHp > mMaxHp)
			{
				mCurrHp = mMaxHp;
			}
			
			// mHpBar must be assigned before this runs, or the call throws.
			mHpBar.SetHpProgressBar(mMaxHp , mCurrHp);
		}
		else
		{
			mCurrHp = mMaxHp;
		}
		
		Invoke("DavilRefreshHp" , 5.0f);
	}

	void PlayStart()
	{
		mIsPlay = true;
	}
	
	/// <summary>
	/// Removes the HP bar and any silence icon along with the enemy; an ore also clears the
	/// creator's reference and has it set up the next ore.
	/// </summary>
	public virtual void EnemyDestroy()
	{
		if(mHpBar != null)
		{
			Destroy(mHpBar.gameObject);
		}
		HeroSilenceEnd();
		if(mIsOre)
		{
			mMainController.mEnemyCreateController.mOreObj = null;
			mMainController.mEnemyCreateController.CreateOreSetting();
		}
		Destroy(gameObject);
	}
	
	/// <summary>
	/// mDieState makes every branch run at most once. Pass _controller = true when the main
	/// controller itself started the death, so it is not notified back.
	/// </summary>
	public virtual void EnemyDie(bool _controller = false)
	{
		if(!mDieState && !mIsCastle && !mIsDragon)
		{
			mDieState = true;
			
			// This six-flag test recurs throughout: only regular bosses, not the event bosses, run
			// the idle RefreshHp regeneration, so death stops it.
			if(mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss)
			{
				if(IsInvoking("RefreshHp"))
				{
					CancelInvoke("RefreshHp");
				}
			}
			// Ends a running stun at once; mStunFindTarget is cleared first so RefreshStun removes
			// the effect without searching for a target.
			if(mIsStun)
			{
				if(IsInvoking("RefreshStun"))
				{
					CancelInvoke("RefreshStun");
				}
				mStunFindTarget = false;
				RefreshStun();
			}
			mIsMove = false;
			mIsTargetMove = false;
			// With an animator the Die trigger is set; without one the object is destroyed through
			// EnemyDestroy after 0.5 s.
			if(mAnimation != null)
			{
				mAnimation.mAnimator.SetTrigger("Die");
			}
			else
			{
				Invoke("EnemyDestroy" , 0.5f);
			}
			
			if(!_controller)
			{
				mMainController.EnemyDie(gameObject);
			}
			
			// Every ordinary death resets the boss skill-7 flag and lifts its silence on heroes,
			// not only a boss death.
			csPlayerSecure.GetInstance().SetString("Boss_Skill_7" , "N");
			mMainController.mEnemyCreateController.BossSkillSilenceEnd();
		}
		else if(mIsCastle && !mDieState)
		{
			mDieState = true;
			mMainController.EnemyDie(gameObject);
		}
		else if(mIsDragon && !mDieState)
		{
			mDieState = true;
			mDragonMapController.DragonDie();
		}
	}

	/// <summary>
	/// Wanders to a random x at the current height: the range is -1.4 to 1.4, or -1.0 to 1.4 on
	/// wave stages. The speed is a fixed 0.1 units per second rather than mMoveSpeed, and a zero
	/// mMoveSpeed stops movement. At 60 fps one frame covers about 0.0017 units.
	/// </summary>
	public virtual void MoveToRandom()
	{
		if(mMoveRandomPos == Vector3.zero)
		{
			float rand = 0.0f;
			
			if(!mIsWaveStage)
			{
				rand = Random.Range(-1.4f , 1.4f);
			}
			else
			{
				rand = Random.Range(-1.0f , 1.4f);
			}
			
			mMoveRandomPos = new Vector3(rand , transform.position.y , 0.0f);
		}
		
		// Facing is stored in mDirection and mCurrDir and shown by turning 180 degrees on y for
		// left; KnockBackMove reads mCurrDir.
		if(mMoveRandomPos.x > transform.position.x)
		{
			mDirection = true;
			mCurrDir = true;
			transform.rotation = Quaternion.Euler(0.0f , 0.0f , 0.0f);
		}
		else
		{
			mDirection = false;
			mCurrDir = false;
			transform.rotation = Quaternion.Euler(0.0f , 180.0f , 0.0f);
		}
		
		if(mAnimation != null)
		{
			if(mAnimation.mState != "Move")
			{
				mAnimation.PlayMove();
			}
		}
		
		float move = 0.1f;
		
		if(mMoveSpeed == 0)
		{
			move = 0.0f;
		}
		
		Vector2 result = Vector2.MoveTowards(new Vector3(transform.localPosition.x , transform.localPosition.y) , mMoveRandomPos , Time.deltaTime * move);
		transform.localPosition = new Vector3(result.x , result.y , 0.0f);
	
		float distance = Vector2.Distance(transform.position , mMoveRandomPos);
		
		// On arrival the destination is cleared, so the next call draws a new one.
		if(distance < 0.01f)
		{
			mMoveRandomPos = Vector3.zero;
		}
		// mIsMove is cleared before FindTarget, so FindTarget sets it back to true only if no hero
		// or move target turns up and wandering should continue.
		mIsMove = false;
		FindTarget();
	}

	/// <summary>
	/// Walks toward mMoveTargetObj along x only (target y is forced to its own) at mMoveSpeed units
	/// per second. Once within mRange, and inside the x band, the move target becomes the attack
	/// target. If the object is gone, the enemy drops all targets and goes back to wandering.
	/// </summary>
	public virtual void TargetToMove()
	{
		if(mMoveTargetObj != null)
		{
			Vector3 target = mMoveTargetObj.transform.position;
			target.y = transform.position.y;
			
			if(target.x > transform.position.x)
			{
				mDirection = true;
				mCurrDir = true;
				transform.rotation = Quaternion.Euler(0.0f , 0.0f , 0.0f);
			}
			else
			{
				mDirection = false;
				mCurrDir = false;
				transform.rotation = Quaternion.Euler(0.0f , 180.0f , 0.0f);
			}

			Vector2 result = Vector2.MoveTowards(new Vector3(transform.position.x , transform.position.y) , target , Time.deltaTime * mMoveSpeed);
			transform.position = new Vector3(result.x , result.y , 0.0f);
			
			float distance = Vector2.Distance(transform.position , target);
			
			// Attacks start only while x is strictly between -1.67 and 1.67; outside that band the
			// enemy keeps walking even when in range.
			if(transform.position.x > -1.67f)
			{
				if(transform.position.x < 1.67f)
				{
					if(distance < mRange)
					{
						if(mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss)
						{
							if(IsInvoking("RefreshHp"))
							{
								CancelInvoke("RefreshHp");
							}
						}
						mTargetObj = mMoveTargetObj;
						mIsTargetMove = false;
						mIsMove = false;
						mIsAttack = true;
						if(mAnimation != null)
						{
							mAnimation.PlayAttack(mAttackCount);
						}
					}
				}
			}
		}
		else
		{
			// Losing the move target counts as going idle, so a regular boss starts regenerating 3
			// s later unless a timer is already pending.
			if(mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss)
			{
				if(!IsInvoking("RefreshHp"))
				{
					Invoke("RefreshHp" , 3.0f);
				}
			}
			mMoveTargetObj = null;
			mTargetObj = null;
			mIsTargetMove = false;
			mIsMove = true;
		}
	}

	/// <summary>
	/// Pushes the enemy away from the way it faces: facing right (mCurrDir true) at x = 0.5 with
	/// value 0.2 ends at x = 0.3. The destination is fixed on the first call only. iTween moves it
	/// at mMoveSpeed + 0.5 and calls KnockBackMoveEnd when done.
	/// </summary>
	public virtual void KnockBackMove()
	{
		if(mCurrDir)
		{
			if(mKnockBackMove == Vector3.zero)
			{
				mKnockBackMove = new Vector3(transform.position.x - mKnockBackValue , transform.position.y , transform.position.z);
				
				if(mAnimation != null)
				{
					mAnimation.PlayMove();
				}
			}
		}
		else
		{
			if(mKnockBackMove == Vector3.zero)
			{
				mKnockBackMove = new Vector3(transform.position.x + mKnockBackValue , transform.position.y , transform.position.z);
				
				if(mAnimation != null)
				{
					mAnimation.PlayMove();
				}
			}
		}
		
		iTween.MoveTo(gameObject , iTween.Hash("x" , mKnockBackMove.x , "Speed" , mMoveSpeed + 0.5f , "easetype" , iTween.EaseType.linear , "oncomplete" , "KnockBackMoveEnd" , "oncompletetarget" , gameObject));
	}
	
	/// <summary>
	/// Clears knockback and resumes: chase the target it had, or search when it had none.
	/// </summary>
	void KnockBackMoveEnd()
	{
		mIsKnockBack = false;
		mKnockBackMove = Vector3.zero;
		if(mTargetObj == null)
		{
			FindTarget();
		}
		else
		{
			mMoveTargetObj = mTargetObj;
			mIsTargetMove = true;
		}
	}

	/// <summary>
	/// Scans the creator's hero list for the nearest hero within three times mRange (range 0.5
	/// gives a 1.5 radius). Inside the x band a hero within mRange is attacked, otherwise chased.
	/// Outside the band the enemy always chases. With nothing found it wanders unless it already
	/// has a move target to walk to.
	/// </summary>
	public virtual void FindTarget()
	{
		if(!mDieState)
		{
			List<GameObject> herodata = new List<GameObject>();
			
			// herodata then refers to the creator's own list, not a copy; the empty list is only a
			// fallback.
			if(mMainController.mEnemyCreateController.mHeroObj.Count > 0)
			{
				herodata = mMainController.mEnemyCreateController.mHeroObj;
			}

			if(herodata.Count > 0)
			{
				int findnumber = 0;
				// Index 0, when in range, takes the pick unconditionally; any later hero replaces
				// it only if strictly closer than the current best, which starts at 1.0. Example:
				// heroes at 1.2 (index 0) and 0.8 (index 1) give index 1.
				float distance = 1.0f;
				
				bool find = false;
				
				for(int i = 0; i < herodata.Count; i++)
				{
					if(herodata[i] != null)
					{
						csHeroBase hero = herodata[i].GetComponent<csHeroBase>();
							
						float findHero = Vector2.Distance(transform.position , herodata[i].transform.position);
						
						if(findHero <= mRange * 3.0f)
						{
							
							if(i != 0)
							{
								if(distance > findHero)
								{
									distance = findHero;
									findnumber = i;
									
									find = true;
								}
							}
							else
							{
								distance = findHero;
								findnumber = i;
								
								find = true;
							}
						}
					}
				}
				
				// These three event bosses discard any find and move target, so they always take
				// the not-found path and keep wandering.
				if(mChristmasBoss || mNewYearBoss || mGoblinBoss)
				{
					find = false;
					mMoveTargetObj = null;
				}
				
				if(!find)
				{
					// While mIsMove is already true nothing changes, so a wandering enemy keeps
					// wandering.
					if(!mIsMove)
					{
						if(mMoveTargetObj == null)
						{
							
							if(mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss)
							{
								if(!IsInvoking("RefreshHp"))
								{
									Invoke("RefreshHp" , 3.0f);
								}
							}
							mIsAttack = false;
							mIsMove = true;
							mIsTargetMove = false;
							mTargetObj = null;
							mMoveTargetObj = null;
						}
						else
						{
							mIsTargetMove = true;
							if(mAnimation != null)
							{
								if(mAnimation.mState != "Move")
								{
									mAnimation.PlayMove();
								}
							}
						}
					}
				}
				else
				{
					if(transform.position.x > -1.67f)
					{
						if(transform.position.x < 1.67f)
						{
							float dis = Vector2.Distance(transform.position , herodata[findnumber].transform.position);
							
							if(dis <= mRange)
							{
								if(mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss)
								{
									if(IsInvoking("RefreshHp"))
									{
										CancelInvoke("RefreshHp");
									}
								}
								
								mTargetObj = herodata[findnumber];
								mIsAttack = true;
								mIsMove = false;
								mIsTargetMove = false;
								if(mAnimation != null)
								{
									mAnimation.PlayAttack(mAttackCount);
								}
							}
							else
							{
								if(mMoveTargetObj == null)
								{
									mIsAttack = false;
									mMoveTargetObj = herodata[findnumber];
								}
								
								mIsTargetMove = true;
								
								if(mAnimation != null)
								{
									if(mAnimation.mState != "Move")
									{
										mAnimation.PlayMove();
									}
								}
							}
							// Returning here skips the outside-band code below, which would
							// otherwise chase even a hero within range.
							return;
						}
					}
					
					// Outside the band a regular boss is treated as idle and its regeneration
					// timer is started.
					if(mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss)
					{
						if(!IsInvoking("RefreshHp"))
						{
							Invoke("RefreshHp" , 3.0f);
						}
					}
					
					if(mMoveTargetObj == null)
					{
						mIsAttack = false;
						mMoveTargetObj = herodata[findnumber];
					}
					
					mIsTargetMove = true;
					
					if(mAnimation != null)
					{
						if(mAnimation.mState != "Move")
						{
							mAnimation.PlayMove();
						}
					}
				}
			}
			else if(mMoveTargetObj == null)
			{
				if(mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss)
				{
					if(!IsInvoking("RefreshHp"))
					{
						Invoke("RefreshHp" , 3.0f);
					}
				}
				mIsAttack = false;
				mIsMove = true;
				mIsTargetMove = false;
				mTargetObj = null;
				mMoveTargetObj = null;
			}
			else
			{
				mIsTargetMove = true;
			
				if(mAnimation != null)
				{
					if(mAnimation.mState != "Move")
					{
						mAnimation.PlayMove();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Called while an attack target is held: faces it, then keeps attacking if within mRange
	/// inside the x band, otherwise drops to chasing. Enemies with mIsNotMove never chase; they
	/// release the target and wander with a fresh destination. With no target it searches, and a
	/// regular boss starts its regeneration timer.
	/// </summary>
	public virtual void DistanceCheck()
	{
		if(mTargetObj != null)
		{
			// Holding a target means fighting, so a regular boss's pending regeneration is
			// cancelled on every check.
			if(mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss)
			{
				if(IsInvoking("RefreshHp"))
				{
					CancelInvoke("RefreshHp");
				}
			}
			Vector2 target = mTargetObj.transform.position;
			target.y = transform.position.y;
			
			float distance = Vector2.Distance(transform.position , target);
			
			if(target.x > transform.position.x)
			{
				mDirection = true;
				mCurrDir = true;
				transform.rotation = Quaternion.Euler(0.0f , 0.0f , 0.0f);
			}
			else
			{
				mDirection = false;
				mCurrDir = false;
				transform.rotation = Quaternion.Euler(0.0f , 180.0f , 0.0f);
			}
			
			if(transform.position.x > -1.67f)
			{
				if(transform.position.x < 1.67f)
				{
					if(distance >= mRange)
					{
						if(mIsNotMove)
						{
							mIsMove = true;
							mIsAttack = false;
							mTargetObj = null;
							mMoveRandomPos = Vector3.zero;
						}
						else
						{
							mIsAttack = false;
							mIsMove = false;
							mMoveTargetObj = mTargetObj;
							mIsTargetMove = true;
							
							if(mAnimation != null)
							{
								if(mAnimation.mState != "Move")
								{
									mAnimation.PlayMove();
								}
							}
						}
					}
					else
					{
						if(mAnimation != null)
						{
							mAnimation.PlayAttack(mAttackCount);
						}
					}
					return;
				}
			}
			
			if(mIsNotMove)
			{
				mIsMove = true;
				mIsAttack = false;
				mTargetObj = null;
				mMoveRandomPos = Vector3.zero;
			}
			else
			{
				mIsAttack = false;
				mIsMove = false;
				mMoveTargetObj = mTargetObj;
				mIsTargetMove = true;

				if(mAnimation != null)
				{
					if(mAnimation.mState != "Move")
					{
						mAnimation.PlayMove();
					}
				}
			}
		}
		else
		{
			mIsAttack = false;
			FindTarget();
			
			if(mIsBoss && !mChristmasBoss && !mNewYearBoss && !mValentineBoss && !mGoblinBoss && !mQuartzBoss)
			{
				if(!IsInvoking("RefreshHp"))
				{
					Invoke("RefreshHp" , 3.0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Only scheduled by SubHp when mSprite exists, so the null check on mSprite is not repeated
	/// here.
	/// </summary>
	void MaterialChange()
	{
		mMaterialChange = false;
		mSprite.material = mDefaultMaterial;
	}
	
	/// <summary>
	/// Cancelling before invoking restarts the window, so repeated triggers extend it to _time from
	/// the latest hit instead of stacking timers.
	/// </summary>
	void DamageUpStateOn(float _time)
	{
		mDamageUpState = true;
		
		if(IsInvoking("DamageupStateOff"))
		{
			CancelInvoke("DamageupStateOff");
		}
		
		Invoke("DamageupStateOff" , _time);
	}
	
	void DamageupStateOff()
	{
		mDamageUpState = false;
	}
	
	/// <summary>
	/// Order matters: damage-up timer, hit flash, knockback, stun, silence, armour reduction,
	/// Halloween scaling, damage-up bonus, clamp at zero, label, HP change, persistence, then death
	/// rewards. The damage-up trigger at the top runs even on a dead enemy; everything else needs
	/// mDieState false.
	/// </summary>
	public override void SubHp(int _damage , bool _cri = false , GameObject _obj = null , bool _type = false , bool _knockback = false , float _knockvalue = 0.2f , bool _stun = false , int _plus = 0 , float _down = 0.0f , bool _ignore = false , bool _reflect = false , bool _silence = false , bool _damageUp = false)
	{
		if(_damageUp)
		{
			// float.Parse throws when the XML value is not a number.
			float time = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill" , "Skill_79" , "SkillTime"));
			DamageUpStateOn(time);
		}
		
		if(!mDieState)
		{
			if(!mMaterialChange && !mIsCastle)
			{
				if(mSprite != null)
				{
					mMaterialChange = true;
					mSprite.material = mHitMaterial;
					Invoke("MaterialChange" , 0.1f);
				}
			}
			
			if(_knockback)
			{
				if(!mIsBoss && !mIsMiddleBoss && !mIsGold && !mIsKnockBack && !mIsCastle && !mIsNotMove)
				{
					if(mIsKnockBackState)
					{
						mIsAttack = false;
						mIsKnockBack = true;
						mIsMove = false;
						mIsTargetMove = false;
						KnockBackMove();
					}
				}
			}
			
			// Stun applies only when not already stunned, unshielded and out of cooldown; a hit
			// without stun still calls StunSetting(false), which leaves both stun flags false.
			if(!mIsStun)
			{
				if(mShieldObj == null)
				{
					if(!mStunDelay)
					{
						StunSetting(_stun);
					}
				}
			}
			
			if(_silence)
			{
				EnemySilence();
			}
			
			// _type picks physical or magic reduction; _down lowers the fraction, floored at 0,
			// and the reduction rounds up. Example: 100 damage, mDamageDown 0.3, _down 0.1 gives
			// fraction 0.2, reduction 20, damage 80. With 7 damage and fraction 0.25, reduce
			// ceil(1.75) = 2, leaving 5. _ignore skips all of this.
			if(!_ignore)
			{
				float reduce = _damage;
				
				if(_type)
				{
					if(mDamageDown != 0.0f)
					{
						float down = mDamageDown;
						
						if(_down > 0.0f)
						{
							down -= _down;
						}
						
						if(down < 0.0f)
						{
							down = 0.0f;
						}
						reduce *= down;
						reduce = Mathf.Ceil(reduce);
					}
					else
					{
						reduce = 0.0f;
					}
				}
				else
				{
					if(mMagicDamageDown != 0.0f)
					{
						float down = mMagicDamageDown;
						
						if(_down > 0.0f)
						{
							down -= _down;
						}
						
						if(down < 0.0f)
						{
							down = 0.0f;
						}
						reduce *= down;
						reduce = Mathf.Ceil(reduce);
					}
					else
					{
						reduce = 0.0f;
					}
				}
				_damage -= (int)reduce;
			}
			
			// The Halloween boss scales damage by the attacker's class and drops the bonus: SS
			// deals 0, S 10% (25 gives 2 after truncation), A 80%, B ten times, C fifty times; any
			// other class keeps its damage.
			if(mHalloweenBoss)
			{
				_plus = 0;
				if(_obj != null)
				{
					csHeroBase hero = _obj.GetComponent<csHeroBase>();
					string heroclass = hero.mClass;
				
					if(heroclass == "SS")
					{
						_damage = 0;
					}
					else if(heroclass == "S")
					{
						_damage = (int)((float)_damage * 0.10f);
					}
					else if(heroclass == "A")
					{
						_damage = (int)((float)_damage * 0.80f);
					}
					else if(heroclass == "B")
					{
						_damage = _damage * 10;
					}
					else if(heroclass == "C")
					{
						_damage = _damage * 50;
					}
				}
			}
			
			// SkillPer is a percent, turned into a fraction and rounded up to the next tenth: 15
			// gives 0.15, which becomes 0.2, so 50 damage gets ceil(10) = 10 bonus for 60.
			if(mDamageUpState)
			{
				float time = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill" , "Skill_79" , "SkillPer"));
				time *= 0.01f;
				
				time = Mathf.Ceil(time / 0.1f) * 0.1f;
				float plus = (float)_damage * time;
				
				plus = Mathf.Ceil(plus);
				
				_damage += (int)plus;
			}
			
			// Reductions and scaling cannot push damage below zero, so a hit never reverses its HP
			// effect.
			if(_damage < 0)
			{
				_damage = 0;
			}

			// Damage labels and HP bar activation happen only while x is strictly between -1.65
			// and 1.65 and the player setting is "Y"; the HP change below applies everywhere.
			if(transform.position.x > -1.65f)
			{
				if(transform.position.x < 1.65f)
				{
					string DamageLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
		
					if(DamageLabelState == "Y")
					{
						GameObject mDamage = null;
						
						// A shielded enemy shows a heal label, matching the HP gain applied below.
						if(mShieldObj == null)
						{
							if(_cri)
							{
								mDamage = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable" , string.Empty);
							}
							else
							{
								mDamage = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel" , string.Empty);
							}
						}
						else
						{
							mDamage = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel" , string.Empty);
						}
						
						mDamage.transform.parent = mMainController.mDamagePanel;
						mDamage.transform.localScale = new Vector3(1.0f , 1.0f , 1.0f);
						mDamage.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
						
						mDamage.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
						
						if(mDamagePos != null)
						{
							mDamage.GetComponent<UIFollowTarget>().target = mDamagePos.transform;
						}
						else
						{
							mDamage.GetComponent<UIFollowTarget>().target = mHpBarPos.transform;
						}
						
						mDamage.GetComponent<UIFollowTarget>().mOnecFollow = true;
						
						// A positive bonus is shown after the damage as a colour-tagged "+bonus"
						// suffix.
						if(_plus > 0)
						{
							mDamage.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
						}
						else
						{
							mDamage.GetComponentInChildren<UILabel>().text = _damage.ToString();
						}
					}
					
					mHpBar.gameObject.SetActive(true);
				}
			}
			
			// With a shield the hit heals by damage plus bonus instead; the clamp below caps the
			// result at max HP.
			if(mShieldObj == null)
			{
				mCurrHp -= (_damage + _plus);
			}
			else
			{
				mCurrHp += (_damage + _plus);
			}
			
			if(mCurrHp > mMaxHp)
			{
				mCurrHp = mMaxHp;
			}

			mHpBar.SetHpProgressBar(mMaxHp , mCurrHp);
			
			// Castle-type HP is saved as "Hp_" plus the value under a key chosen by the tree and
			// gold-top flags; it is saved again as 0 on death.
			if(mIsCastle)
			{
				if(!mIsChristmasTree)
				{
					csPlayerSecure.GetInstance().SetString("CastleCurrentHp" , "Hp_" + mCurrHp.ToString());
				}
				else
				{
					if(mIsGoldTop)
					{
						csPlayerSecure.GetInstance().SetString("GoldTopCurrentHp" , "Hp_" + mCurrHp.ToString());
					}
					else
					{
						csPlayerSecure.GetInstance().SetString("TreeCurrentHp" , "Hp_" + mCurrHp.ToString());
					}
				}
			}
			
			if(mCurrHp <= 0)
			{
				// A dying boss ends the skill-7 silence and cancels pending skill timers so none
				// fire afterwards.
				if(mIsBoss)
				{
					csPlayerSecure.GetInstance().SetString("Boss_Skill_7" , "N");
					mMainController.mEnemyCreateController.BossSkillSilenceEnd();
					
					if(IsInvoking("BossSkil_7_End"))
					{
						CancelInvoke("BossSkil_7_End");
					}
					
					if(IsInvoking("BossSkill"))
					{
						CancelInvoke("BossSkill");
					}
				}
				mCurrHp = 0;
				
				if(mIsCastle)
				{
					if(!mIsChristmasTree)
					{
						csPlayerSecure.GetInstance().SetString("CastleCurrentHp" , "Hp_" + mCurrHp.ToString());
					}
					else
					{
						if(mIsGoldTop)
						{
							csPlayerSecure.GetInstance().SetString("GoldTopCurrentHp" , "Hp_" + mCurrHp.ToString());
						}
						else
						{
							csPlayerSecure.GetInstance().SetString("TreeCurrentHp" , "Hp_" + mCurrHp.ToString());
						}
					}
				}
				
				// Ore bonus money: base Value plus (level - 1) × Value_Add when the item level is
				// not "0". Example: Value 100, Value_Add 20, level 3 gives 140.
				if(mIsOre)
				{
					string mOreLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_04_Level");
					
					if(mOreLevel != "0")
					{
						int moneyup = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem" , "Item_04" , "Value"));
						int level = int.Parse(mOreLevel);
						int up = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem" , "Item_04" , "Value_Add"));
						moneyup += ((level-1) * up);
						mMoney += moneyup;
					}
					
					string mPetEquipState = csPlayerSecure.GetInstance().GetString("Pet_0_EquipState");
					
					// The equipped pet adds 30% of the money, truncated. Honor uses
					// Random.Range(0,11) - 7, which gives -7 to 3, so only draws 8 to 10 (3 in 11)
					// award 1 to 3 honor.
					if(mPetEquipState == "Y")
					{
						int petup = mMoney;
						petup = (int)((float)petup * 0.3f);
						
						mMoney += petup;
						
						if(_obj != null)
						{
							int plus = Random.Range(0,11);
							plus -= 7;
							
							if(plus > 0)
							{
								GameObject label = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/HonorGetLabel" , string.Empty);
								label.transform.parent = mMainController.mAnchor_Center;
								label.transform.localScale = new Vector3(1.0f , 1.0f , 1.0f);
								label.transform.position = _obj.GetComponent<csHeroBase>().mDamagePosition.transform.position;
								label.GetComponentInChildren<UILabel>().text = "+" + plus.ToString();
								csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor" , plus.ToString() , false);
								mMainController.RefreshCharge();
							}
						}
					}
				}
				
				// The killing hero is paid mMoney, including the ore bonuses above, which stay
				// added to the field.
				if(_obj != null)
				{
					_obj.GetComponent<csHeroBase>().AddMoney(mMoney);
				}
		
				EnemyDie();
			}
		}
	}
	
	/// <summary>
	/// Ends a stun: bosses get a further 3 s before they can be stunned again, other enemies can be
	/// stunned at once. The effect is removed, and FindTarget resumes behaviour unless
	/// mStunFindTarget was cleared.
	/// </summary>
	public virtual void RefreshStun()
	{
		mIsStun = false;
		if(mIsBoss)
		{
			if(!IsInvoking("DealyStun"))
			{
				Invoke("DealyStun" , 3.0f);
			}
		}
		else
		{
			mStunDelay = false;
		}
		Destroy(mStunObj);
		if(mStunFindTarget)
		{
			FindTarget();
		}
	}
	
	public virtual void DealyStun()
	{
		mStunDelay = false;
	}
	
	/// <summary>
	/// Idle regeneration for regular bosses off the devil stage: 5% of max HP, rounded up (max 500
	/// gives 25), every 3 s. It reschedules only while below max and not attacking; the movement
	/// methods restart it when the boss goes idle.
	/// </summary>
	void RefreshHp()
	{
		if(!mIsDevilStage)
		{
			if(mCurrHp < mMaxHp)
			{
				float per = 0.05f;
				float currhp = mMaxHp * per;
				currhp = Mathf.Ceil(currhp);
				mCurrHp += (int)currhp;
				
				if(mCurrHp > mMaxHp)
				{
					mCurrHp = mMaxHp;
				}
				
				mHpBar.SetHpProgressBar(mMaxHp , mCurrHp);
				if(!mIsAttack)
				{
					Invoke("RefreshHp" , 3.0f);
				}
			}
			else
			{
				mCurrHp = mMaxHp;
			}
		}
	}
	
	public virtual void AttackTiming()
	{
		
	}
	
	public virtual void AttackEnd()
	{
		
	}
	
	/// <summary>
	/// Plays the map animation, then picks the skill by map number read from "MapNumber" without
	/// its "Number_" prefix; an empty value means map "1". Maps 1 to 5 and any others besides 6, 7,
	/// 11 and 12 spawn "skill/Boss_Skill_Act" plus the number with 6 × mAttack damage (attack 40
	/// gives 240); only maps 1 to 5 add a sound. Map 6 uses thunder, map 7 picks between its skill
	/// and thunder, and maps 11 and 12 only trigger the animation.
	/// </summary>
	public virtual void BossSkill()
	{
		mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
		mIsSkill = false;
		string mapnumber = csPlayerSecure.GetInstance().GetString("MapNumber");
		mapnumber = mapnumber.Replace("Number_" , string.Empty);
		
		if(mapnumber == string.Empty)
		{
			mapnumber = "1";
		}
		
		if(mapnumber != "11" && mapnumber != "12" && mapnumber != "6" && mapnumber != "7")
		{
			if(mapnumber == "1")
			{
				mSoundMaxCount = 6;
				mSoundCount = 0;
				BossSKillSound_1();
			}
			else if(mapnumber == "2")
			{
				csBGMManager.PlayEffect("Sound_1_16_skill_boss2_bomb_explosion");
			}
			else if(mapnumber == "3")
			{
				csBGMManager.PlayEffect("Sound_1_17_skill_boss3_lightning_bolt");
			}
			else if(mapnumber == "4")
			{
				csBGMManager.PlayEffect("Sound_1_18_skill_boss4_ice_bolt");
			}
			else if(mapnumber == "5")
			{
				mSoundMaxCount = 5;
				mSoundCount = 0;
				BossSKillSound_2();
			}
			
			GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act" + mapnumber , string.Empty);
			skill.transform.position = Vector3.zero;
			skill.GetComponent<csBossSkillController>().ShowBossSkill(mAttack * 6 , mapnumber , mMainController.mEnemyCreateController.mHeroObj , null , null);
		}
		else
		{
			if(mapnumber == "6")
			{
				mThunderCount = 0;
				SkillThunder();
			}
			else if(mapnumber == "7")
			{
				// Random.Range(0,2) yields 0 or 1, an even split. The skill-7 path marks the flag,
				// silences heroes, and restarts a 5 s timer to lift the silence.
				int rand = Random.Range(0 , 2);
				if(rand == 0)
				{
					GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act7" , string.Empty);
					skill.transform.position = Vector3.zero;
					skill.GetComponent<csBossSkillController>().ShowBossSkill(mAttack * 6 , mapnumber , mMainController.mEnemyCreateController.mHeroObj , null , null);
					csPlayerSecure.GetInstance().SetString("Boss_Skill_7" , "Y");
					mMainController.mEnemyCreateController.BossSkillSilence();
					
					if(IsInvoking("BossSkil_7_End"))
					{
						CancelInvoke("BossSkil_7_End");
					}
					Invoke("BossSkil_7_End" , 5.0f);
				}
				else
				{
					mThunderCount = 0;
					SkillThunder();
				}
			}
		}
	}

	public virtual void BossSkil_7_End()
	{
		csPlayerSecure.GetInstance().SetString("Boss_Skill_7" , "N");
		mMainController.mEnemyCreateController.BossSkillSilenceEnd();
	}
	
	/// <summary>
	/// Repeats the sound mSoundMaxCount times, 0.3 s apart; BossSkill sets 6, so the last plays 1.5
	/// s after the first. The 0.2 s variant below with 5 plays ends after 0.8 s.
	/// </summary>
	public void BossSKillSound_1()
	{
		csBGMManager.PlayEffect("Sound_2_09_attack_dragon_breath");
		mSoundCount++;
		
		if(mSoundCount < mSoundMaxCount)
		{
			Invoke("BossSKillSound_1" , 0.3f);
		}
	}
	
	public void BossSKillSound_2()
	{
		csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");
		mSoundCount++;

		if(mSoundCount < mSoundMaxCount)
		{
			Invoke("BossSKillSound_2" , 0.2f);
		}
	}

	/// <summary>
	/// Strikes a random hero for mAttack damage; dead or heroless calls still count, so the chain
	/// always stops after 8 calls, 0.5 s apart. The caller must reset mThunderCount to 0 first.
	/// </summary>
	public void SkillThunder()
	{
		List<GameObject> hero = mMainController.mEnemyCreateController.mHeroObj;
		if(hero.Count > 0)
		{
			csBGMManager.PlayEffect("Sound_1_20_skill_boss6_thunder");
			int findnumber = Random.Range(0 , hero.Count);
			if(hero.Count > findnumber)
			{
				csHeroBase herobase = hero[findnumber].GetComponent<csHeroBase>();
				if(herobase != null && !herobase.mDie)
				{
					GameObject darkthunder = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_DarkThunder" , string.Empty);
					darkthunder.transform.position = new Vector3(hero[findnumber].transform.position.x , 0.0f , 0.0f);

					int damage = mAttack;
					hero[findnumber].GetComponent<csHeroBase>().SubHp(damage , false , gameObject , false , false , 0.2f , false , 0 , 0.0f , false , false , false , false);
				}
			}
		}
		mThunderCount ++;
		
		if(mThunderCount < 8)
		{
			Invoke("SkillThunder" , 0.5f);
		}
	}
	
	/// <summary>
	/// Sets stun and cooldown from _stun. For a real stun on a non-gold, non-dragon enemy it halts
	/// all actions and spawns one effect below the HP bar anchor (0.3 lower for bosses, 0.2
	/// otherwise). It then restarts the 3 s RefreshStun timer, so a new stun resets the duration.
	/// </summary>
	public virtual void StunSetting(bool _stun)
	{
		mIsStun = _stun;
		mStunDelay = mIsStun;
		
		if(mIsStun && !mIsGold & !mIsDragon)
		{
			mIsAttack = false;
			mIsMove = false;
			mIsTargetMove = false;
		
			if(mStunObj == null)
			{
				mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn" , string.Empty);
				Vector3 pos = mHpBarPos.transform.position;
				
				if(mIsBoss)
				{
					pos.y -= 0.3f;
				}
				else
				{
					pos.y -= 0.2f;
				}
				mStunObj.transform.position = pos;
			}
			mStunFindTarget = true;
			if(IsInvoking("RefreshStun"))
			{
				CancelInvoke("RefreshStun");
			}
			
			Invoke("RefreshStun" , 3.0f);
		}
	}
	
	/// <summary>
	/// Shows at most one silence icon, only on enemies with a silence anchor that are not ore, gold
	/// or castle; the icon follows the anchor through both cameras and is removed after 5 s.
	/// </summary>
	public void EnemySilence()
	{
		if(mSilenceObj==null && !mIsOre && !mIsGold && !mIsCastle && mSilencePos != null)
		{
			GameObject silence = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase" , string.Empty);
			silence.transform.parent = mMainController.mAnchor_Center;
			silence.transform.localScale = new Vector3(1.0f , 1.0f , 1.0f);
			mSilenceObj = silence;
			silence.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			silence.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			silence.GetComponent<UIFollowTarget>().target = mSilencePos.transform;

			Invoke("HeroSilenceEnd" , 5.0f);
		}
	}
	
	/// <summary>
	/// Also called from EnemyDestroy, so the icon never outlives the enemy.
	/// </summary>
	public void HeroSilenceEnd()
	{
		if(mSilenceObj != null)
		{
			Destroy(mSilenceObj);
		}
	}
}
