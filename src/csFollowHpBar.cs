/*
 * Keeps a UI element over a world-space target, shifted left by mPlusPosX, while its own local y
 * stays fixed. mObject is shown while the target is on screen and hidden otherwise.
 */
using UnityEngine;

public class csFollowHpBar : UIFollowTarget
{
	public GameObject mObject;
	public float mPlusPosX;
	
	// Ensure that we have a transform
	public override void Awake () {base.mTrans = transform; }
	
	// If the object should be visible, then we should be enabled
	public override void Update ()
	{
		if ( target != null && uiCamera != null)
		{
			Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
			// Visible means the point is in front of the camera, or the camera is orthographic,
			// and strictly inside the 0 to 1 viewport square; a target at viewport x = 1.2 counts
			// as off screen.
			int isVisible = (gameCamera.orthographic || pos.z > 0f) && (pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f) ? 1 : 0;
			bool vis = (isVisible == 1);

			if(base.mTrans==null) base.mTrans = transform;
			
			if (vis)
			{
				pos = uiCamera.ViewportToWorldPoint(pos);
				pos = base.mTrans.parent.InverseTransformPoint(pos);
				pos.z = 0f;
				// Only x follows the target; y keeps its current local value and z is flattened
				// onto the UI plane.
				pos.y = base.mTrans.localPosition.y;
				pos.x -= mPlusPosX;
				
				base.mTrans.localPosition = pos;
				
				if(mObject != null && mObject.activeSelf == false) mObject.SetActive(true);
				
				// With mOnecFollow set, the element is placed once and then stops updating.
				if(mOnecFollow)
				{
					enabled = false;
				}
			} else if(mObject !=null) mObject.SetActive(false);

			if (mIsVisible != isVisible)
			{
				mIsVisible = isVisible;

				if (disableIfInvisible)
				{
					for (int i = 0, imax = base.mTrans.childCount; i < imax; ++i)
						NGUITools.SetActive(base.mTrans.GetChild(i).gameObject, vis);
				}

				if (onChange != null) onChange(vis);
			}
		}
	}
}
