/*
 * Drives an enemy's look in two layers: the Play methods fire Animator triggers, while the frame
 * methods swap sprites directly from two lists filled by SpriteSetting. SpriteSetting must run
 * before any frame method, because each one indexes its list and an empty list throws. mState
 * records the last requested state as "Idle", "Move" or "Attack". The attack and death callbacks
 * hand control back to the enemy controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class csEnemyAnimation : MonoBehaviour {

    public SpriteRenderer mSpriteRenderer;
    public Animator mAnimator;
    public csEnemyBase mEnemyController;

    public string mPackerString = string.Empty;
    public string mMoveString = string.Empty;
    public string mAttackString = string.Empty;
    /// <summary>
    /// Frame counters. The Start methods reset them to 0, and each step method increments before
    /// indexing, so the first step after a start shows element 1.
    /// </summary>
    private int mMoveIndex = 1;
    private int mAttackIndex = 1;
    public float mMoveSpeed = 1f;
    public float mAttackSpeed = 1f;

    public List<Sprite> mAttackSprite = new List<Sprite>();
    public List<Sprite> mMoveSprite = new List<Sprite>();
    public string mState = string.Empty;

    public void AnimationSpeed(float _speed)
    {
        mAnimator.speed = _speed;
    }

    public void SpriteSetting()
    {
        // Loads every sprite in the folder named by mPackerString. A sprite whose name contains
        // both substrings lands in both lists, and the lists are never cleared, so calling this
        // again appends duplicates.
        Sprite[] sprites = Resources.LoadAll<Sprite>("images/PackingImage/" + mPackerString);
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name.Contains(mMoveString))
            {
                mMoveSprite.Add(sprites[i]);
            }
            if (sprites[i].name.Contains(mAttackString))
            {
                mAttackSprite.Add(sprites[i]);
            }
        }
    }

    public void IdleAnimation()
    {
        // When the controller marks the enemy as ore, neither the state nor the sprite changes.
        if (mEnemyController.mIsOre == false)
        {
            mState = "Idle";
            if (mMoveSprite == null)
            {
                SpriteSetting();
            }
            mSpriteRenderer.sprite = mMoveSprite[0];
        }
    }

    public void MoveAnimation()
    {
        mState = "Move";
        mMoveIndex++;
        if(mMoveSprite == null)
        {
            SpriteSetting();
        }
        mSpriteRenderer.sprite = mMoveSprite[mMoveIndex];
    }

    public void MoveAnimationStart()
    {
        mState = "Move";
        mMoveIndex = 0;
        if (mMoveSprite == null)
        {
            SpriteSetting();
        }
        mSpriteRenderer.sprite = mMoveSprite[mMoveIndex];
    }

    public void AttackAnimationStart()
    {
        mState = "Attack";
        mAttackIndex = 0;
        if (mAttackSprite == null)
        {
            SpriteSetting();
        }
        mSpriteRenderer.sprite = mAttackSprite[mAttackIndex];
    }

    public void AttackAnimation()
    {
        mState = "Attack";
        mAttackIndex++;
        if (mAttackSprite == null)
        {
            SpriteSetting();
        }
        mSpriteRenderer.sprite = mAttackSprite[mAttackIndex];
    }

    public void AttackTiming()
    {
        mState = "Attack";
        mEnemyController.AttackTiming();
    }

    public void AttackAnimationEnd()
    {
        mState = "Attack";
        // Puts back the first move frame before telling the controller the attack is over.
        mSpriteRenderer.sprite = mMoveSprite[0];
        mEnemyController.AttackEnd();
    }

    public void PlayMove()
    {
        // Fires only when layer 0 is not already in Enemy_Move, so repeated calls while moving do
        // not queue another Move trigger.
        if(mAnimator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.Enemy_Move"))
        {
            if (mEnemyController.mDieState == false)
            {
                mState = "Move";
                mAnimator.SetTrigger("Move");
            }
        }
    }

    /// <summary>
    /// "7" fires the plain "Attack" trigger, while "6", "14" and "21" fire the matching suffixed
    /// triggers. Any other value sets mState but fires nothing, and nothing happens at all once the
    /// enemy is dead.
    /// </summary>
    public void PlayAttack(string _count)
    {
        if (mEnemyController.mDieState == false)
        {
            mState = "Attack";
            if (_count == "7")
            {
                mAnimator.SetTrigger("Attack");
            }
            else if (_count == "6")
            {
                mAnimator.SetTrigger("Attack_6");

            }
            else if (_count == "14")
            {
                mAnimator.SetTrigger("Attack_14");

            }
            else if (_count == "21")
            {
                mAnimator.SetTrigger("Attack_21");

            }
        }
    }

    /// <summary>
    /// Does the same as PlayAttack("6") but leaves mState unchanged.
    /// </summary>
    public void PlayAttack6()
    {
        if (mEnemyController.mDieState == false)
        {
            mAnimator.SetTrigger("Attack_6");
        }
    }

    public void PlayAttack14()
    {
        if (mEnemyController.mDieState == false)
        {
            mAnimator.SetTrigger("Attack_14");
        }
    }

    public void PlayAttack21()
    {
        if (mEnemyController.mDieState == false)
        {
            mAnimator.SetTrigger("Attack_21");
        }
    }

    /// <summary>
    /// Leaves the destruction of the enemy to the controller.
    /// </summary>
    public void DieEnd()
    {
        mEnemyController.EnemyDestroy();
    }
}
