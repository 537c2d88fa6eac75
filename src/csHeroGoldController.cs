/*
 * Runs a mining hero that always targets the single ore object supplied by the enemy spawner,
 * walks into range and strikes it, and wanders at random while no ore exists. The attack cycle is
 * timer-driven: HeroAttack starts the animation, the animation's AttackTiming deals damage, and
 * AttackEnd schedules SettingAttack or AttackEndFindTarget after mAttackSpeed seconds, which calls
 * back into HeroAttack or FindTarget. Every frame, HeroThouch also reads the first touch. Dragging
 * the hero above the field sets a move point or target in slow motion, and releasing it below the
 * field withdraws it and decrements the saved deployed-hero count.
 */
using UnityEngine;

public class csHeroGoldController : csHeroBase
{
	private void Start () 
	{
        // StartUpdate is invoked by name after a one-second delay of scaled time.
        Invoke("StartUpdate", 1f);
    }

    private void Update()
    {
        // Touch input and movement are processed only while playing and alive. The three movement
        // flags are checked independently, so more than one movement routine can run in the same
        // frame.
        if (mIsPlay && mDie == false)
        {
            HeroThouch();

            if(mMoveState)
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
    }

    /// <summary>
    /// Faces the requested side, then either attacks or walks toward mSelectEnemy. If mSelectEnemy
    /// is null, only the facing changes and nothing else is scheduled.
    /// </summary>
    public override void HeroAttack(bool _direction)
    {
        if (mDie == false)
        {
            if(_direction == true)
            {
                mDirection = true;
                mCurrentDir = true;
                // A Y rotation of 0 faces right (true), and 180 mirrors the hero to face left.
                transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            }

            if (mSelectEnemy != null)
            {
                if (mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
                {
                    Vector2 temp = mSelectEnemy.transform.position;
                    // The target's Y is replaced by the hero's own Y, so the range test is
                    // horizontal only. For example, with the hero at (0,2) and the enemy at (3,5),
                    // dis is 3, and with an mRange of 2 the hero walks to (3,2).
                    temp.y = transform.position.y;
                    float dis = Vector2.Distance(temp, transform.position);

                    if (dis > mRange)
                    {
                        mMoveTargetPos = temp;
                        mMoveState = true;
                        mIsAttack = false;
                    }
                    else
                    {
                        mIsAttack = true;
                        mAnimation.PlayAttack();
                    }
                }
                else
                {
                    // A dead target is not attacked; a new target search is retried after half a
                    // second.
                    Invoke("FindTarget", 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Deals the hit at the attack animation's impact point. It does nothing while mIsSkill is set,
    /// so skill use suppresses normal damage and the dig sound.
    /// </summary>
    public override void AttackTiming()
    {
        if (mDie == false)
        {
            if (mSelectEnemy != null)
            {
                if (mIsSkill == false)
                {
                    csBGMManager.PlayEffect("Sound_0_18_dig_rock");
                    csEnemyBase ce = mSelectEnemy.GetComponent<csEnemyBase>();
                    // Damage uses mAttack, with mEnemyResistDown passed through to the enemy's own
                    // HP handling.
                    ce.SubHp(mAttack, false, this.gameObject, false, false, 0f, false, 0, mEnemyResistDown, false, false, false, false);

                    if (mSelectEnemy != null)
                    {
                        GameObject slashEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect", "");
                        slashEffect.transform.position = mSelectEnemy.transform.position;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses the next step once an attack ends: if the target is alive, attack again after
    /// mAttackSpeed seconds; if it is gone or dead, search again. The IsInvoking guards stop
    /// repeated AttackEnd calls from stacking duplicate timers.
    /// </summary>
    public override void AttackEnd()
    {
        if (mDie == false)
        {
            if (mSelectEnemy == null)
            {
                if (IsInvoking("AttackEndFindTarget") == false)
                {
                    Invoke("AttackEndFindTarget", mAttackSpeed);
                }
            }
            else
            {
                if (mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
                {
                    if (IsInvoking("SettingAttack") == false)
                    {
                        Invoke("SettingAttack", mAttackSpeed);
                    }
                }
                else
                {
                    if (IsInvoking("AttackEndFindTarget") == false)
                    {
                        Invoke("AttackEndFindTarget", mAttackSpeed);
                    }
                }
            }
        }
    }

    void AttackEndFindTarget()
    {
        // If a move is in progress, nothing happens and no retry is scheduled, so the movement
        // logic is left to drive the next action.
        if(mMoveState == false)
        {
            if (mDie == false)
            {
                mIsAttack = false;
                FindTarget();
            }
        }
    }

    /// <summary>
    /// Re-checks the target before the next swing and recomputes facing from relative X. When X is
    /// equal, the hero faces left. Any failed check falls back to FindTarget.
    /// </summary>
    public override void SettingAttack()
    {
        if (mIsAttack == true)
        {
            if(mDie == false)
            {
                if(mSelectEnemy != null)
                {
                    if (mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
                    {
                        if (transform.position.x < mSelectEnemy.transform.position.x)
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

    public override void FindTarget()
    {
        if (mIsPlay == true)
        {
            if (mDie == false)
            {
                // A pending SettingAttack is cancelled so that a search does not race a second,
                // stale attack loop.
                if (IsInvoking("SettingAttack") == true)
                {
                    CancelInvoke("SettingAttack");
                }

                GameObject findEnemy = null;

                if(mMainController.mEnemyCreateController != null)
                {
                    // The only candidate is the spawner's current ore object; other enemies are
                    // never picked here.
                    findEnemy = mMainController.mEnemyCreateController.mOreObj;
                }

                if (findEnemy != null)
                {
                    mSelectEnemy = findEnemy;

                    // Unlike HeroAttack, this range test uses full 2D distance, including Y.
                    float dis = Vector2.Distance(transform.position, mSelectEnemy.transform.position);

                    if (dis <= mRange)
                    {
                        if (mSelectEnemy.transform.position.x > transform.position.x)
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
                else
                {
                    // With no ore present, the hero plays its move animation and wanders until
                    // something else sets a target.
                    mAnimation.PlayMove();
                    mRandomMoveState = true;
                    mIsAttack = false;
                }
            }
        }
    }

    public override void HeroThouch()
    {
        // Only the first touch is read, and input is ignored while a popup is open.
        if (mMainController.mPopupState == false && Input.touchCount > 0)
        {
            int fingerCount = Input.touchCount;

            Touch touch = Input.touches[0];

            Vector3 touchPos = touch.position;

            Vector2 worldPos = mUiCam.ScreenToWorldPoint(touchPos);

            if (mClickMe == false && touch.phase == TouchPhase.Began)
            {
                Ray ray = mUiCam.ScreenPointToRay(touchPos);
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
                
                if (hit.collider != null && hit.collider.tag == "hero" && hit.collider.gameObject == this.gameObject)
                {
                    if(mMainController.mDragGrid.gameObject.activeSelf == false)
                    { 
                        mMainController.mDragGrid.transform.position = transform.position;
                        mMainController.mDragGrid.gameObject.SetActive(true);
                        mMainController.mUnderBlackCover.SetActive(true);
                        mDragArrowController.mIsPlay = true;
                        mDragArrowController.mLastOpenIndex = 0;
                        mClickMe = true;
                        mArrowState = true;
                        // Time is slowed to 1% while dragging. DragTimeOut runs on scaled time, so
                        // 0.05 s here is about 5 s of real time.
                        Time.timeScale = 0.01f;
                        Invoke("DragTimeOut", 0.05f);
                    }
                }
            }
            

            if (touch.phase == TouchPhase.Ended)
            {
                if (mClickMe == true)
                {
                    mMainController.mUnderBlackCover.SetActive(false);
                    mDragArrowController.mInfoObj.SetActive(false);
                    mClickMe = false;

                    // Normal speed is restored from the saved speed-up setting: "Y" gives 2x, and
                    // anything else gives 1x.
                    string speedUpState = csPlayerSecure.GetInstance().GetString("SpeedUpState");

                    if (speedUpState == "Y")
                    {
                        Time.timeScale = 2f;
                    }
                    else
                    {
                        Time.timeScale = 1f;
                    }

                    // Y of 0 is the field boundary: releasing at or above it keeps the hero in
                    // battle, and releasing below it withdraws the hero.
                    if (worldPos.y >= 0)
                    {
                        // In move mode, the hero walks to the release point and turns toward it.
                        // Otherwise it goes straight back to searching for ore.
                        if(mDragArrowController.mMoveState == true)
                        {
                            mMoveState = true;
                            mRandomMoveState = false;

                            mMoveTargetPos = worldPos;

                            if(mMoveTargetPos.x > transform.position.x)
                            {
                                mDirection = true;
                                mCurrentDir = true;
                                transform.rotation = Quaternion.Euler(0, 0, 0);
                            }
                            else
                            {
                                mDirection = false;
                                mCurrentDir = false;
                                transform.rotation = Quaternion.Euler(0, 180, 0);
                            }
                        }
                        else
                        {
                            mMoveState = false;
                            FindTarget();
                        }
                        
                        mDragArrowController.mTargetObj.SetActive(false);
                        mMainController.mDragGrid.gameObject.SetActive(false);
                        mDragArrowController.mIsPlay = false;
                        mDragArrowController.RefreshList();

                        // This raycast runs after the move or search decision, so its result is
                        // what mSelectEnemy holds afterwards. On release, any collider tagged
                        // enemy is accepted.
                        Ray ray = mUiCam.ScreenPointToRay(touchPos);
						RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction);
						if (hit2D.collider != null)
						{
							if (hit2D.collider.gameObject.tag == "enemy")
							{
								mDragArrowController.ChangeArrow(true);
								mSelectEnemy = hit2D.collider.gameObject;
								mIsSelectEnemyMove = true;
							}
							else
							{
								mDragArrowController.ChangeArrow(false);
								mSelectEnemy = null;
								mIsSelectEnemyMove = false;
							}

						}
						else
						{
							mDragArrowController.ChangeArrow(false);
							mSelectEnemy = null;
							mIsSelectEnemyMove = false;
						}
                    }
                    else
                    {
                        string cut = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
                        // The stored value has the form "Count_N". For example, "Count_3" becomes
                        // 3 and is saved back as "Count_2". An empty remainder counts as 0, which
                        // would save "Count_-1".
                        cut = cut.Replace("Count_", string.Empty);
                        if (cut == string.Empty)
                        {
                            cut = "0";
                        }

                        int parseCut = int.Parse(cut);
                        parseCut -= 1;
                        
                        csPlayerSecure.GetInstance().SetString("BattleHeroCount","Count_"+ parseCut.ToString());
                        mDragArrowController.mInfoObj.SetActive(false);

                        mCharDragObj.SetActive(false);
                        // The hero's saved battle state is marked for refresh, and the main
                        // controller is told before the object is destroyed.
                        csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Refresh");
                        mMainController.HeroDie(this.gameObject);
                        Destroy(this.gameObject);
                    }

                    // Returning here skips the Moved handling for this frame, including after the
                    // hero is destroyed.
                    return;
                }
            }

            if (touch.phase == TouchPhase.Moved)
            {
                if (mClickMe == true)
                {
                    // Each move feeds the finger's world position to the drag arrow.
                    mDragArrowController.mDragPos = worldPos;

                    if (worldPos.y >= 0)
                    {
                        // mArrowState false means the finger has just come back from below the
                        // field, so the arrow grid is reopened and the withdraw icon is hidden.
                        if(mArrowState == false)
                        {
                            mCharDragObj.SetActive(false);
                            mArrowState = true;
                            mMainController.mDragGrid.transform.position = transform.position;
                            mMainController.mDragGrid.gameObject.SetActive(true);
                            mDragArrowController.mIsPlay = true;
                            mDragArrowController.mLastOpenIndex = 0;
                        }

                        Ray ray = mUiCam.ScreenPointToRay(touchPos);
                        RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction);
                        if (hit2D.collider != null)
                        {
                            csEnemyBase enemy = hit2D.collider.gameObject.GetComponent<csEnemyBase>();
                            // Thanks to &&, the enemy component is read only for colliders tagged
                            // enemy. While dragging, only ore counts as a target.
                            if (hit2D.collider.gameObject.tag == "enemy" && enemy.mIsOre == true)
                            {
                                mDragArrowController.ChangeArrow(true);
                                mSelectEnemy = hit2D.collider.gameObject;
                                mIsSelectEnemyMove = true;
                            }
                            else
                            {
                                mDragArrowController.ChangeArrow(false);
                                mSelectEnemy = null;
                                mIsSelectEnemyMove = false;
                            }
                        }
                        else
                        {
                            mDragArrowController.ChangeArrow(false);
                            mSelectEnemy = null;
                            mIsSelectEnemyMove = false;
                        }
                    }
                    else
                    {
                        // Below the field, the arrow grid is closed and the hero's icon follows
                        // the finger to show that releasing here will withdraw it.
                        if (mCharDragObj.activeSelf == false)
                        {
                            mCharDragObj.SetActive(true);
                            mCharDragObj.GetComponent<UISprite>().spriteName = mIconName;
                        }

                        mDragArrowController.mTargetObj.SetActive(false);
                        mMainController.mDragGrid.gameObject.SetActive(false);
                        mDragArrowController.mIsPlay = false;
                        mDragArrowController.RefreshList();
                        mArrowState = false;
        
                        mCharDragObj.transform.position = worldPos;
                    }
                }
            }
        }
    }
}
