/*
 * Waits 0.3 seconds, then moves the coin toward a fixed point at 10 units per second and destroys
 * it once within 0.05 units.
 */
using UnityEngine;

public class csCoinMove : MonoBehaviour 
{
	Vector3 mGoalPos = new Vector3(-2.89f, 1.73f, 0.0f);
	bool mIsPlay;

	void Start()
	{
		Invoke ("Move", 0.3f);
	}
	void Update()
	{
		if(mIsPlay)
		{
			Vector2 temPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), 
			                                     mGoalPos, 
			                                     Time.deltaTime * 10);
			// z is set to y, so depth follows height.
			transform.position = new Vector3(temPos.x, temPos.y, temPos.y);
			
			float distance = Vector2.Distance(transform.position, mGoalPos);
			if(distance < 0.05f)
			{
				Destroy(gameObject);
			}
		}
	}

	void Move()
	{
		mIsPlay = true;
	}
}
