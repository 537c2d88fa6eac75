/*
 * Collects dove frames from a packed sprite sheet and cycles them on a renderer. DoveImageSetting
 * must run first to fill the frame list; MoveAnimation then steps through it.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDoveAnimation : MonoBehaviour {

	public SpriteRenderer mSpriteRenderer;

	int mMoveIndex;

	public string mMoveString = string.Empty;

	List<Sprite> mDoveSprite = new List<Sprite>();

	public void DoveImageSetting()
	{
		Sprite[] mObjee = Resources.LoadAll<Sprite>("images/PackingImage/MonsterSprite_02");

		for (int i = 0; i < mObjee.Length; ++i)
		{
			// A substring match, so every sprite whose name contains mMoveString is kept, in load
			// order.
			if (mObjee[i].name.Contains(mMoveString))
			{
				mDoveSprite.Add(mObjee[i]);
			}
		}

		mSpriteRenderer.sprite = mDoveSprite[0];
	}

	// 애니메이션 처리
	public void MoveAnimation()
	{
		mMoveIndex++;

		// Wraps after index 4, so successive calls show frames 1, 2, 3, 4, 0 and repeat.
		if (mMoveIndex == 5)
		{
			mMoveIndex = 0;
		}

		Sprite sp = mDoveSprite[mMoveIndex];
		mSpriteRenderer.sprite = sp;
	}
}
