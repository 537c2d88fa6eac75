/*
 * Drives an enemy's fight against heroes. Update moves it while it is in play and not a castle,
 * gold, stunned or special boss unit. The 2D trigger picks a hero target, and a timed loop of
 * SettingAttack, DistanceCheck and the AttackTiming and AttackEnd overrides repeats attacks while
 * that target stays in range. A random skill roll on each in-range swing flags the next hit to
 * show a boss icon banner and, 3 s later, to call BossSkill, which picks the skill from the stored
 * map number. The flags and fields shared by these steps come from csEnemyBase.
 */
using UnityEngine;

public class csEnemyController : csEnemyBase {
    
    public void CastleBoomEnd()
    {
        mDieState = false;
        // Clears the dying state and asks the enemy create controller to restart the heroes.
        mMainController.mEnemyCreateController.HeroRePlay();
    }

	void Update ()
	{
		// Stunned enemies and the listed special units neither wander nor chase, even while
		// mIsMove or mIsTargetMove is set.
		if(mIsPlay == true && mIsCastle == false && mIsGold == false && mValentineBoss == false && mQuartzBoss == false && mIsStun == false)
		{
			// 목적지 이동 처리부
			if(mIsMove == true)
			{
				MoveToRandom();
			}

			if(mIsTargetMove == true)
			{
				TargetToMove();
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// A target is taken only while none is held, so a hero entering later never replaces the
		// current one. Ore units are excluded here, although Update does not check mIsOre.
		if( mIsCastle == false && mIsGold == false && mIsOre == false && other.tag == "hero" && mTargetObj == null)
		{
			csHeroBase _hBase		= other.gameObject.GetComponent <csHeroBase>();

			// Only an enemy whose x lies between -1.67 and 1.67 takes a target from this trigger.
			if (transform.position.x > -1.67f)
			{
				if (transform.position.x < 1.67f)
				{
					Vector2 _heroPos    = other.gameObject.transform.position;
					// Flattening y makes the distance horizontal only. Example: a hero at (2,5)
					// and an enemy at (0,1) are 2 apart.
					_heroPos.y          = transform.position.y;

					float _distance     = Vector2.Distance(transform.position, _heroPos);
					if (_distance <= mRange)
					{
						mTargetObj                  = other.gameObject;

						mIsAttack                   = true;
						mIsMove                     = false;

						// The first range check runs mAttackSpeed seconds after the target is
						// taken.
						SettingAttack();
					}
					else
					{
						// When the hero is out of range, Update chases it through TargetToMove
						// instead of wandering.
						mMoveTargetObj      = other.gameObject;
						mIsMove             = false;
						if (mAnimation != null && mAnimation.mState != "Move")
						{
							mAnimation.PlayMove();
						}
						mIsTargetMove       = true;
					}
				}
			}
		}
	}

	private void SettingAttack()
	{
		// If the enemy is stunned or no longer attacking, no DistanceCheck is scheduled.
		if(mIsAttack == true && mIsStun == false)
		{
			Invoke("DistanceCheck", mAttackSpeed);
		}
	}
	
	private void DistanceCheck()
	{
		if(mTargetObj != null)
		{
			Vector2 _heroPos                	= mTargetObj.transform.position;
			_heroPos.y                          = transform.position.y;
			
			float _distance						= 0f;
			_distance							= Vector2.Distance(transform.position, _heroPos);

	        // The enemy faces the target: yaw 0 when the hero is to the right, and 180 when the
	        // hero is to the left or at the same x.
	        if (_heroPos.x > transform.position.x)
	        {
	            mDirection						= true;
				mCurrDir						= true;

				transform.rotation				= Quaternion.Euler(0f, 0f, 0f);
	        }
	        else
	        {
	            mDirection						= false;
				mCurrDir						= false;

				transform.rotation				= Quaternion.Euler(0f, 180f, 0f);
	        }

			// Here a distance exactly equal to mRange counts as out of range, while the trigger
			// accepts it as in range.
			if(_distance >= mRange)
			{
				// 타룃 공격으로부터 이탈하였으므로 타겟 해제처리
				if(mIsNotMove == true)
				{
					mIsMove						= true;

					mIsAttack					= false;
					mTargetObj					= null;

					mMoveRandomPos				= Vector3.zero;
				}
				else
				{
					mMoveTargetObj				= mTargetObj;
					if(mAnimation != null && mAnimation.mState != "Move")
					{
						mAnimation.PlayMove();
					}					
					mIsTargetMove				= true;
				}
			}
			else
			{
				// Random.Range(0, 100) returns 0 to 99, so an mSkillPer of 30 gives a 30 % chance
				// per swing. While mSilenceObj exists, the skill is never flagged.
				int		_rndVal					= Random.Range(0, 100);
				if(mSkillPer > _rndVal && mSilenceObj == null)
				{
					mIsSkill							= true;
				}

				if(mAnimation != null)
				{
					mAnimation.PlayAttack(mAttackCount);
				}

			}
		}
		else
		{
			mIsAttack					= false;
			// Once the target is gone, the attack loop stops and a new search begins.
			FindTarget();
		}
	}

    // 실제 공격력을 타격하는 타이밍
    public override void AttackTiming()
    {
        if (mTargetObj != null && mTargetObj.GetComponent <csHeroBase>().mDie == false)
        {
            if(mEnemyType != "Arrow" && mEnemyType != "Long" && mEnemyType != "Ent")
            {
                // 효과음을 출력시키자..
                csBGMManager.PlayEffect(mAttackType);
            }

            csHeroBase _hBase           = mTargetObj.GetComponent<csHeroBase>();
            // The Halloween boss scales damage by hero class. SS takes 0, S takes 10x, A takes 5x,
            // and B and C take 1x. Any other class is not hit at all. Example: mAttack 40 on an S
            // hero deals 400.
            if (mHalloweenBoss == true)
            {
                string _mClass = _hBase.mClass;
                if (_mClass == "SS")
                {
                    _hBase.SubHp(0, false, gameObject);
                }
                else if (_mClass == "S")
                {
                    int _mAtt = mAttack * 10;
                    _hBase.SubHp(_mAtt, false, gameObject);
                }
                else if (_mClass == "A")
                {
                    int _mAtt = mAttack * 5;
                    _hBase.SubHp(_mAtt, false, gameObject);
                }
                else if (_mClass == "B" || _mClass == "C")
                {
                    _hBase.SubHp(mAttack, false, gameObject);
                }
            }
            else
            {
                _hBase.SubHp(mAttack, false, gameObject);
            }

			if(mIsSkill == true)
			{
				// 타격이 이루어졌으니...
				// 스킬에  대한 처리를 진행하도록 한다..
				GameObject	_clone			= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/BossSkillEffect", string.Empty);
				
				_clone.transform.parent		= mMainController.mAnchor_Center; 
				_clone.transform.localScale = new Vector3(1f, 1f, 1f);
				_clone.transform.position	= Vector3.zero;
                // The map number is stored as "Number_N". An empty value shows boss icon 1, and
                // map 11 reuses icon 6.
                string _mStageNum = csPlayerSecure.GetInstance().GetString("MapNumber");
                _mStageNum = _mStageNum.Replace("Number_", string.Empty);

                // 발렌타인 보스일 경우
                if (_mStageNum == string.Empty)
                    _mStageNum = "1";
                else if (_mStageNum == "11")        // 할로윈 보스일 경우
                    _mStageNum = "6";

                _clone.GetComponent<csBossSkillEffect>().mBossSprite.spriteName = "Icon_Boss("+_mStageNum+")";
                _clone.GetComponent<csBossSkillEffect>().mBossSprite_1.spriteName = "Icon_Boss(" + _mStageNum + ")";
                Invoke("BossSkill", 3f);
			}
		}
	}

    // 보스가 공격시에 스킬을 사용하도록 구현. 보스 별로 스킬을 구분해서 구현하면 추후 관리에 있어서
    // 문제가 있어서 하나의 함수로 사용.
    public override void BossSkill()
    {
        mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
        // Clearing the flag means each later skill needs a fresh roll in DistanceCheck.
        mIsSkill = false;
        string _mStageNum = csPlayerSecure.GetInstance().GetString("MapNumber");
        _mStageNum = _mStageNum.Replace("Number_", string.Empty);

        if (_mStageNum == string.Empty)
            _mStageNum = "1";

        // Maps 11 and 12 match none of the branches below, so only the map animation trigger fires
        // for them. Any value outside 6, 7, 8, 11 and 12 loads a Boss_Skill_Act prefab.
        if (_mStageNum != "11" && _mStageNum != "12" && _mStageNum != "6" && _mStageNum != "7" && _mStageNum != "8")
        {
            if (_mStageNum == "1")
            {
                mSoundMaxCount = 6;
                mSoundCount = 0;
                BossSKillSound_1();
            }
            else if (_mStageNum == "2")
            {
                csBGMManager.PlayEffect("Sound_1_16_skill_boss2_bomb_explosion");
            }
            else if (_mStageNum == "3")
            {
                csBGMManager.PlayEffect("Sound_1_17_skill_boss3_lightning_bolt");
            }
            else if (_mStageNum == "4")
            {
                csBGMManager.PlayEffect("Sound_1_18_skill_boss4_ice_bolt");
            }
            else if (_mStageNum == "5")
            {
                mSoundMaxCount = 5;
                mSoundCount = 0;
                BossSKillSound_2();
            }
            GameObject _clone = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act" + _mStageNum, string.Empty);
            _clone.transform.position = Vector3.zero;
            // The prefab must carry csBossSkillController. Example: mAttack 20 gives 120 per hit,
            // so act 1 with its six hits deals 720 to each hero that stays alive.
            _clone.GetComponent<csBossSkillController>().ShowBossSkill(mAttack * 6, _mStageNum, mMainController.mEnemyCreateController.mHeroObj, gameObject, null);
        }
        else if (_mStageNum == "6")
        {
            mThunderCount = 0;
            SkillThunder();
        }
        else if (_mStageNum == "7")
        {
            int _rndVal = Random.Range(0, 2);
            if (_rndVal == 0)
            {
                GameObject _clone = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act7", string.Empty);
                _clone.transform.position = Vector3.zero;
                csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "Y");
                mMainController.mEnemyCreateController.BossSkillSilence();
                // Cancelling a pending end means a repeated silence restarts the full 5 s window.
                if (IsInvoking("BossSkil_7_End"))
                {
                    CancelInvoke("BossSkil_7_End");
                }
                Invoke("BossSkil_7_End", 5f);
            }
            else
            {
                mThunderCount = 0;
                SkillThunder();
            }

        }
        else if (_mStageNum == "8")
        {
            int _rndVal = Random.Range(0, 2);
            // While a shield exists, the damage branch is always chosen, so only one shield is up
            // at a time.
            if (mShieldObj != null)
            {
                _rndVal = 1;
            }

            if (_rndVal == 0)
            {
                GameObject _clone = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act8_01", string.Empty);
                _clone.transform.parent = mShieldPos.transform;
                _clone.transform.localPosition = Vector3.zero;
                mShieldObj = _clone;
                // After Destroy, mShieldObj compares equal to null under Unity's object equality,
                // so the damage-only rule above is lifted.
                Invoke("ShieldOff", 6f);
            }
            else
            {
                GameObject _clone = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act8", string.Empty);
                _clone.transform.position = Vector3.zero;
                // Passing the clone as _obj makes act 8 destroy it after its fifth hit. Damage
                // here is mAttack unscaled.
                _clone.GetComponent<csBossSkillController>().ShowBossSkill(mAttack, _mStageNum, mMainController.mEnemyCreateController.mHeroObj, _clone, gameObject);
            }
        }
    }

    private void ShieldOff()
    {
        if (mShieldObj != null)
        {
            Destroy(mShieldObj);
        }
    }
	public override void AttackEnd()
	{
		// With a target, the attack loop continues. Without one, a new search starts after the
		// same delay.
		if(mTargetObj != null)
		{
			Invoke("SettingAttack", mAttackSpeed);
		}
		else
        {
			mIsAttack 		  		= false;
			Invoke("FindTarget", mAttackSpeed);
		}
	}
}
