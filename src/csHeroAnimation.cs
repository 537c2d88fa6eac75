using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hero's sprite animation. The Animator plays the states ("Drop", "Idle", "Move", the attack
/// trigger mAttackType, "Die") and its events come back here: MoveAnimation/AttackAnimation step
/// the frames of the sheet images/PackingImage/mPackerString, AttackTiming, AttackEnd and
/// StartUpdate reach the hero.
/// </summary>
public class csHeroAnimation : MonoBehaviour
{
	public SpriteRenderer mSpriteRenderer;
	public Animator mAnimator;
	public csHeroBase mHeroBase;

	public string mPackerString = string.Empty;
	public string mMoveString = string.Empty;
	public string mAttackString = string.Empty;
	// Animator trigger of the attack ("Attack", "Degger", "Arrow", "Magic", "Attack_10", ...).
	public string mAttackType = "Attack";
	public int mAttackCount;
	public string mState = string.Empty;

	public List<Sprite> mMoveSprite = new List<Sprite>();
	public List<Sprite> mAttackSprite = new List<Sprite>();

	int mMoveIndex;
	int mAttackIndex;

	/// <summary>
	/// Collects the move and attack frames of the sheet by name; a sheet without frames of these
	/// names lends its own sprites to both.
	/// </summary>
	public void SpriteSetting()
	{
		mMoveSprite.Clear();
		mAttackSprite.Clear();
		Sprite[] _sprites = Resources.LoadAll<Sprite>("images/PackingImage/" + mPackerString);
		for(int i = 0; i < _sprites.Length; i++)
		{
			if(_sprites[i].name.Contains(mMoveString))
			{
				mMoveSprite.Add(_sprites[i]);
			}
			if(_sprites[i].name.Contains(mAttackString))
			{
				mAttackSprite.Add(_sprites[i]);
			}
		}
		if(mMoveSprite.Count == 0)
		{
			mMoveSprite.AddRange(_sprites);
		}
		if(mAttackSprite.Count == 0)
		{
			mAttackSprite.AddRange(_sprites);
		}
	}

	/// <summary>
	/// Stands still on the first move frame.
	/// </summary>
	public void IdleAnimation()
	{
		mState = "Idle";
		if(mSpriteRenderer != null && mMoveSprite.Count > 0)
		{
			mSpriteRenderer.sprite = mMoveSprite[0];
		}
	}

	public void PlayIdel()
	{
		mState = "Idle";
		mAnimator.SetTrigger("Idle");
	}

	/// <summary>
	/// The Move trigger is set only when not moving already, so repeated calls while walking do not
	/// restart the walk.
	/// </summary>
	public void PlayMove()
	{
		if(mState != "Move")
		{
			mState = "Move";
			mAnimator.SetTrigger("Move");
		}
	}

	public void PlayAttack()
	{
		mState = "Attack";
		mAttackIndex = 0;
		mAnimator.SetTrigger(mAttackType);
	}

	// Animation events.

	/// <summary>
	/// The end of the "Drop" animation: the hero starts to fight. The PvP fighters have no start
	/// timer of their own and wait for it; for the others it comes after their timer and does nothing.
	/// </summary>
	public void StartUpdate()
	{
		if(mHeroBase != null)
		{
			mHeroBase.StartUpdate();
		}
	}

	public void MoveAnimation()
	{
		if(mMoveSprite.Count > 0)
		{
			mMoveIndex = (mMoveIndex + 1) % mMoveSprite.Count;
			mSpriteRenderer.sprite = mMoveSprite[mMoveIndex];
		}
	}

	/// <summary>
	/// Steps through the first mAttackCount attack frames (all of them when the count is 0).
	/// </summary>
	public void AttackAnimation()
	{
		int _count = mAttackSprite.Count;
		if(mAttackCount > 0 && mAttackCount < _count)
		{
			_count = mAttackCount;
		}
		if(_count > 0)
		{
			mAttackIndex = (mAttackIndex + 1) % _count;
			mSpriteRenderer.sprite = mAttackSprite[mAttackIndex];
		}
	}

	public void AttackTiming()
	{
		if(mHeroBase != null)
		{
			mHeroBase.AttackTiming();
		}
	}

	public void AttackEnd()
	{
		mState = "AttackEnd";
		if(mHeroBase != null)
		{
			mHeroBase.AttackEnd();
		}
	}
}
