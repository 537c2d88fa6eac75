using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The arrow drawn while a hero on the field is dragged: a row of pieces from the drag grid (placed
/// on the hero) toward the finger at mDragPos. On an enemy it becomes a target arrow (mTargetObj at
/// the finger, mInfoObj shown); elsewhere it is a move arrow, and mMoveState tells the hero to walk
/// there when released.
/// </summary>
public class csDragArrowController : MonoBehaviour
{
	public List<GameObject> mArrowList = new List<GameObject>();
	public GameObject mTargetObj;
	public GameObject mInfoObj;
	public Vector2 mDragPos = Vector2.zero;
	public bool mIsPlay;
	public bool mMoveState = true;
	public int mLastOpenIndex;
	// Distance between two arrow pieces.
	public float mSpace = 0.1f;

	void Update()
	{
		if(mIsPlay)
		{
			ShowArrow();
		}
	}

	/// <summary>
	/// Opens as many pieces as fit between the grid and the finger, placed along that line.
	/// </summary>
	void ShowArrow()
	{
		Vector2 _start = transform.position;
		float _distance = Vector2.Distance(_start, mDragPos);
		int _count = (int)(_distance / mSpace);
		if(_count > mArrowList.Count)
		{
			_count = mArrowList.Count;
		}
		for(int i = 0; i < mArrowList.Count; i++)
		{
			if(i < _count)
			{
				mArrowList[i].SetActive(true);
				mArrowList[i].transform.position = Vector2.Lerp(_start, mDragPos, (float)(i + 1) / (_count + 1));
			}
			else if(i < mLastOpenIndex)
			{
				mArrowList[i].SetActive(false);
			}
		}
		mLastOpenIndex = _count;
		if(!mMoveState)
		{
			mTargetObj.transform.position = mDragPos;
		}
	}

	public void ChangeArrow(bool _onTarget)
	{
		mMoveState = !_onTarget;
		mTargetObj.SetActive(_onTarget);
		mInfoObj.SetActive(_onTarget);
		if(_onTarget)
		{
			mTargetObj.transform.position = mDragPos;
		}
	}

	/// <summary>
	/// Hides every piece; the next drag starts a move arrow again.
	/// </summary>
	public void RefreshList()
	{
		for(int i = 0; i < mArrowList.Count; i++)
		{
			mArrowList[i].SetActive(false);
		}
		mLastOpenIndex = 0;
		mMoveState = true;
	}
}
