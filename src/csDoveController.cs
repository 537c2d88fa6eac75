/*
 * Drives a wandering dove that the player can tap. While mIsPlay is set, each Update checks the
 * first touch and then moves the dove toward a random x. A tap counts only if it begins on this
 * object's collider tagged Item, with no popup open and the drag grid hidden. On release, a White
 * dove opens the quest scroll popup and a Black one the deal popup. The shared popup flag is then
 * set, and the dove destroys itself.
 */
using UnityEngine;
using System;

public class csDoveController : MonoBehaviour {

	public csMainGameController mMainController;

	public Camera mUiCam;

	Vector3 mMoveRandomPos = Vector3.zero;

	public string mDoveState = string.Empty;

	public csDoveAnimation mAnimation;

	public bool mIsPlay;

	bool mClickMe;

	void Update()
	{
		if (mIsPlay)
		{
			DoveThouch();
			MoveToRandom();
		}
	}

	public string GetAfterTime(string _addSec)
	{
		// For example, "60" yields the local time one minute ahead, formatted as yyyyMMddHHmmss.
		return DateTime.Now.AddSeconds(double.Parse(_addSec)).ToString("yyyyMMddHHmmss");
	}

	public void DoveThouch()
	{
		if (!mMainController.mPopupState)
		{
			if (Input.touchCount > 0)
			{
				Touch mTouch = Input.touches[0];

				Vector3 pos = mTouch.position;

				if (!mClickMe)
				{
					if (mTouch.phase == TouchPhase.Began) // 처음 터치가 되었냐?
					{
						Ray ray = mUiCam.ScreenPointToRay(pos);
						RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

						if (hit.collider != null && hit.collider.tag == "Item" && hit.collider.gameObject == gameObject)
						{
							if(!mMainController.mDragGrid.gameObject.activeSelf)
								mClickMe = true;
						}
					}
				}
				else
				{
					// Once the tap has started on the dove, a release anywhere completes it.
					if (mTouch.phase == TouchPhase.Ended)
					{
						if (mClickMe)
						{
							if (mDoveState == "White")
							{
								mMainController.mPopupController.QuestScrollPopupCreate();
							}
							else if (mDoveState == "Black")
							{
								mMainController.mPopupController.DealPopupCreate();
							}

							mMainController.mPopupState = true;

							Destroy(gameObject);
						}
					}
				}
			}
		}
	}

	void MoveToRandom()
	{
		// Vector3.zero means "no target", so a new x in -1.4..1.4 is picked at the current height.
		if(mMoveRandomPos == Vector3.zero)
		{
			float xPoint = UnityEngine.Random.Range(-1.4f, 1.4f);
			mMoveRandomPos = new Vector3(xPoint, transform.position.y, 0);
		}

		if (mMoveRandomPos.x > transform.position.x)
		{
			transform.rotation = Quaternion.Euler(0, 0, 0);
		}
		else
		{
			transform.rotation = Quaternion.Euler(0, 180, 0);
		}

		Vector2 pos = Vector2.MoveTowards(
			new Vector3(transform.position.x, transform.position.y)
			, mMoveRandomPos, Time.deltaTime * 0.1f);

		transform.position = new Vector3(pos.x, pos.y, 0);

		float distance = Vector2.Distance(transform.position, mMoveRandomPos);
		// Within 0.01 units the target is cleared, so the next frame picks a fresh one.
		if(distance < 0.01f)
		{
			mMoveRandomPos = Vector3.zero;
		}
	}
}
