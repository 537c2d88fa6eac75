/*
 * Marks touches on screen. On each single-finger touch start, it stores the screen position, and
 * 0.1 seconds later it spawns a TouchPanel under this object at that spot. mParentObj follows the
 * camera's position every frame.
 */
using UnityEngine;

public class csTouchPoint : MonoBehaviour {

	public GameObject mParentObj;
	public GameObject mCam;

	private Vector2 mTouchPos = Vector2.zero;

	void Update () {
		if(Input.touchCount == 1){
			if(Input.GetTouch(0).phase == TouchPhase.Began){
				mTouchPos = Input.GetTouch(0).position;

				Invoke("TouchPoint",0.1f);
			}
		}

		mParentObj.transform.position = mCam.transform.position;
	}

	void TouchPoint(){
		GameObject tempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("TouchPanel",string.Empty);
		tempObj.transform.parent = transform;
		tempObj.transform.localScale = new Vector3(1f,1f,1f);
		tempObj.transform.localPosition = mTouchPos;
	}

}
