/*
 * Scrolls three background pieces like a conveyor. Each frame, the pieces at the three index slots
 * move toward m1stPos, m2ndPos and m3rdPos. When the leading piece arrives, it snaps to mChangePos
 * and the slots rotate. A controller with a non-empty mBgControllerList also passes each speed
 * change on down that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBackGroundScrolling : MonoBehaviour 
{
	public List<csBackGroundScrolling> mBgControllerList = new List<csBackGroundScrolling>();
	public List<GameObject> m1stBg = new List<GameObject>();
	public Vector3 m1stPos = new Vector3();
	public Vector3 m2ndPos = new Vector3();
	public Vector3 m3rdPos = new Vector3();
	public Vector3 mChangePos = new Vector3();
	public float mSpeed = 2.0f;
	int m1stIndex = 0;
	int m2ndIndex = 1;
	int m3rdIndex = 2;
	float mDefaultSpeed = 3.0f;
	public bool mIsPlay = true;

	// Use this for initialization
	void Start () 
	{
		Scrolling();
	}

	public void SetSpeed(float _float)
	{
		mSpeed = _float;
	}

	public float GetSpeed()
	{
		return mSpeed;
	}

	public void DefaultSpeed()
	{
		mSpeed = 1.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(mIsPlay)
			Scrolling();

		if(mBgControllerList.Count != 0)
		{
			// mDefaultSpeed starts at 3 while mSpeed defaults to 2, so the first frame already
			// propagates speeds.
			if(mDefaultSpeed != mSpeed)
			{
				mDefaultSpeed = mSpeed;
				// Starts at 1, so the first entry is never set here. Each entry reads the value
				// just written to the one before it, so speeds halve down the chain; if the first
				// entry runs at 2, the next ones get 1 and 0.5.
				for(int i = 1; i < mBgControllerList.Count; i++)
				{
					mBgControllerList[i].SetSpeed(mBgControllerList[i-1].mSpeed * 0.5f);
				}
			}
		}
	}
	
	void Scrolling()
	{
		// Move to
		m1stBg[m1stIndex].transform.position = Vector2.MoveTowards(m1stBg[m1stIndex].transform.position, m1stPos, Time.deltaTime * mSpeed);
		m1stBg[m2ndIndex].transform.position = Vector2.MoveTowards(m1stBg[m2ndIndex].transform.position, m2ndPos, Time.deltaTime * mSpeed);
		m1stBg[m3rdIndex].transform.position = Vector2.MoveTowards(m1stBg[m3rdIndex].transform.position, m3rdPos, Time.deltaTime * mSpeed);
		
		
		// check distancee
		float dis = Vector2.Distance(m1stBg[m1stIndex].transform.position, m1stPos);
		if(dis < 0.1f)
		{
			mIsPlay = false;
			ChangeIndex();
		}
	}
	
	void ChangeIndex()
	{
		m1stBg[m1stIndex].transform.position = mChangePos;
		// The old leader becomes the third slot, so the leading role cycles 0, 1, 2, 0.
		if(m1stIndex == 0){
			m1stIndex = 1; m2ndIndex = 2; m3rdIndex = 0;
		}else if(m1stIndex == 1){
			m1stIndex = 2; m2ndIndex = 0; m3rdIndex = 1;
		}else if(m1stIndex == 2){
			m1stIndex = 0; m2ndIndex = 1; m3rdIndex = 2;
		}
		mIsPlay = true;
	}
}
