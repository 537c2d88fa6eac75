/*
 * Ranged enemy that wanders, chases or shoots at heroes, using shared flags (mIsMove,
 * mIsTargetMove, mIsAttack, mTargetObj) to pick its current behaviour. Update only handles
 * movement, while attacking runs on Invoke timers. A hero entering the trigger either becomes the
 * attack target or the chase target. The attack cycle is SettingAttack, then DistanceCheck, then
 * the attack animation, with AttackTiming spawning an arrow or Ent effect and AttackEnd scheduling
 * the next SettingAttack.
 */
using UnityEngine;

public class csEnemyArrowController : csEnemyBase
{
    void Update()
    {
        // Stun pauses movement and chasing, but timers that are already scheduled still fire.
        if (mIsPlay == true && mIsStun == false)
        {            
            if (mIsMove == true)
                MoveToRandom();
            if (mIsTargetMove == true)
                TargetToMove();
        }
    }


    void OnTriggerEnter2D(Collider2D other)
    {
        // A hero is taken only when no target is held, so a second hero entering does not replace
        // the first.
        if (other.tag == "hero" && mTargetObj == null) //타겟은 이벤트로 체크
        {
            csHeroBase heroBase = other.gameObject.GetComponent<csHeroBase>();
            Vector2 otherPos = other.gameObject.transform.position;
            // The hero's y is set to this enemy's y so the distance is horizontal only: enemy at
            // (0,0) and hero at (1,2) give 1, not about 2.24.
            otherPos.y = transform.position.y;
            float DistanceX = Vector2.Distance(transform.position, otherPos);
            {
                if (DistanceX <= mRange)
                {
                    // In range, the hero becomes the attack target and wandering stops before the
                    // attack loop starts.
                    mTargetObj = other.gameObject;
                    mIsAttack = true;
                    mIsMove = false;
                    SettingAttack();
                }
                else
                {
                    // Out of range, the hero becomes the chase target, which Update then follows
                    // through TargetToMove.
                    mMoveTargetObj = other.gameObject;
                    mIsMove = false;
                    mAnimation.PlayMove();
                    mIsTargetMove = true;
                }
            }
        }
    }

    void SettingAttack()
    {        
        // When not attacking or when stunned, nothing is scheduled, so the attack loop stops here.
        if (mIsAttack == true && mIsStun == false)
        {
            if (mTargetObj != null)
            {
                Invoke("DistanceCheck", mAttackSpeed);
            }
            else
            {
                mIsAttack = false;
                Invoke("FindTarget", mAttackSpeed);
            }
        }      
    }

    void DistanceCheck()
    {
        if (mTargetObj != null)
        {
            Vector2 targetPos = mTargetObj.transform.position;
            targetPos.y = transform.position.y;
            float distance = Vector2.Distance(transform.position, targetPos);
            // Faces the target: a rotation of 0 faces right and 180 on Y faces left. mDirection
            // also picks the spawn side in AttackTiming.
            if (targetPos.x > transform.position.x)
            {
                mDirection = true;
                mCurrDir = true;
                transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
            else
            {
                mDirection = false;
                mCurrDir = false;
                transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            }
            // A distance exactly equal to mRange counts as out of range here, although the trigger
            // check treats it as in range.
            if (distance >= mRange)
            {
                // With mIsNotMove set, the enemy drops the target and goes back to random movement
                // from a cleared position.
                if (mIsNotMove == true)
                {
                    mIsMove = true;
                    mIsAttack = false;
                    mTargetObj = null;
                    mMoveRandomPos = Vector3.zero;
                }
                else
                {
                    mMoveTargetObj = mTargetObj;
                    mAnimation.PlayMove();
                    mIsTargetMove = true;
                }
            }
            else
            {
                mAnimation.PlayAttack(mAttackCount);
            }
        }
        else
        {
            // With the target gone, FindTarget runs at once, without the mAttackSpeed delay.
            mIsAttack = false;
            FindTarget();
        }
    }
    
    public override void AttackTiming()
    {
        if (mTargetObj != null)
        {
            // Nothing is spawned for a dead hero.
            if (mTargetObj.GetComponent<csHeroBase>().mDie == false)
            {
                if (mIsEntAttack)
                {
                    GameObject EntObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Ent", "");
                    Vector3 toPos = mTargetObj.transform.position;
                    if (mDirection)
                    {
                        // The effect's x is pulled 0.3 back toward this enemy's side of the
                        // target.
                        toPos.x -= 0.3f;
                        EntObj.transform.position = new Vector3(transform.position.x + 0.1f, 0.05f, 0);
                        EntObj.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                    }
                    else
                    {
                        toPos.x += 0.3f;
                        EntObj.transform.position = new Vector3(transform.position.x - 0.1f, 0.05f, 0);
                        EntObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);

                    }
                    EntObj.transform.position = toPos;
                    // The effect gets this enemy, the hero and the attack value.
                    EntObj.GetComponent<csEntController>().mObj = gameObject;
                    EntObj.GetComponent<csEntController>().mHeroBase = mTargetObj.GetComponent<csHeroBase>();
                    EntObj.GetComponent<csEntController>().mAtt = mAttack;
                }
                else
                {
                    string mPath = string.Empty;
                    // mIsArrow picks which arrow prefab is spawned.
                    if (mIsArrow == false) mPath = "char/EnemyArrowBase";
                    else mPath = "char/EnemyArrow_1_Base";
                    GameObject arrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mPath, "");
                    arrow.transform.localScale = new Vector3(1f, 1f, 1f);
                    arrow.GetComponent<csArrowControllerEnemy>().mEnemyController = this;
                    arrow.GetComponent<csArrowControllerEnemy>().mAttack = mAttack;
                    arrow.GetComponent<csArrowControllerEnemy>().mAttackType = mEnemyType;
                    if (mDirection)
                    {
                        // The arrow starts 0.1 in front of the enemy at y 0, and its mTargetPos is
                        // +1.6 or -1.6 to match the facing.
                        arrow.transform.position = new Vector3(transform.position.x + 0.1f, 0f, 0);
                        arrow.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                        arrow.GetComponent<csArrowControllerEnemy>().mTargetPos = new Vector3(1.6f, 0f, 0);
                    }
                    else
                    {
                        arrow.transform.position = new Vector3(transform.position.x - 0.1f, 0f, 0);
                        arrow.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                        arrow.GetComponent<csArrowControllerEnemy>().mTargetPos = new Vector3(-1.6f, 0f, 0);
                    }
                    // mIsPlay is set last, after every field of the arrow has been filled in.
                    arrow.GetComponent<csArrowControllerEnemy>().mIsPlay = true;
                }
            }
        }
    }

    

    public override void AttackEnd()
    {
        // Shots are two mAttackSpeed waits apart, one here and one in SettingAttack before
        // DistanceCheck; for example, 1 second gives about 2 seconds after the animation ends.
        if (mTargetObj != null)
            Invoke("SettingAttack", mAttackSpeed);
        else
        {
            mIsAttack = false;
            Invoke("FindTarget", mAttackSpeed);
        }
        
    }
    
}
