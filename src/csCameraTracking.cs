/*
 * Moves this object after mTargetObject and animates the camera's orthographic size, notifying a
 * listener when a requested move or zoom finishes. ChangeTarget starts a fixed-speed move that
 * ends within 0.1 units. Otherwise the object eases toward the target every frame.
 * ChangeCameraSize starts a zoom that eases toward mMoveToSize. Both requests share one mListener
 * and mTag, so a later request replaces the earlier one's callback.
 */
using UnityEngine;

public class csCameraTracking : MonoBehaviour 
{
	public GameObject mTargetObject;
	public float mSpeed = 1.0f;
	public GameObject mCamera;
	public bool mIsChanging = false;
	public Camera				mTargetCamera;
	public Animator mAnimator;
	public bool mIsSizeChanging = false;
	public float mSizeSpeed = 1.0f;
	public string mTag = string.Empty;
	public csEventReceiver mListener;
	public float mTimeSizeOffset = 1.0f;
	public float mCurrentCameraSize = 2.0f;
	public float	mMoveToSize = 2.0f;
	public GameObject mMaskBaseObject;

	// Use this for initialization
	void Start () 
	{
		// Needs mAnimator and mCamera assigned; the size is cached here and afterwards tracked in
		// mCurrentCameraSize rather than read back from the camera.
		mAnimator.SetTrigger ("default");
		mTargetCamera = mCamera.GetComponent<Camera>();
		mCurrentCameraSize = mTargetCamera.orthographicSize;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(mTargetObject != null)
		{
			// Position Change Check
			if(mIsChanging) 
			{
				// Only x and y are moved; z is forced to -10 below.
				Vector2 temPos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), 
				                                     new Vector3(mTargetObject.transform.position.x, mTargetObject.transform.position.y), 
				                                     Time.deltaTime * mSpeed);
				transform.position = new Vector3(temPos.x, temPos.y, -10.0f);
				
				// The Vector2 conversion drops z, so the fixed -10 depth doesn't affect the
				// arrival check.
				float distance = Vector2.Distance(transform.position, mTargetObject.transform.position);
				if(distance < 0.1f)
				{
					mIsChanging = false;
					if(mListener != null)
					{
						// Listener and tag are cleared before the call, so a callback that starts
						// a new move or zoom keeps its own listener.
						csEventReceiver temListener = mListener;
						string temTag = mTag;
						mListener = null;
						mTag = string.Empty;
						temListener.Listener(temTag, null, null);
					}
				}
			}
			else
			{
				// Without a pending move, the object closes 10% of the remaining gap each frame
				// regardless of frame time; a 1-unit gap becomes 0.9, then 0.81.
				Vector2 temPos = Vector2.Lerp(transform.position, mTargetObject.transform.position, 0.1f);
				transform.position = new Vector3(temPos.x, temPos.y, -10.0f);
			}

			// Sits inside the target check, so a zoom only advances while mTargetObject is set.
			if(mIsSizeChanging)
			{
				// Compares magnitudes only, so the sign of either size is ignored.
				float distance = Mathf.Abs(Mathf.Abs(mCurrentCameraSize) - Mathf.Abs(mMoveToSize));
				// The zoom stops once it is within 0.01 of the target size.
				if(distance < 0.01f)
				{
					csEventReceiver temListener = mListener;
					string temTag = mTag;
					mListener = null;
					mTag = string.Empty;
					if(temListener != null)
						temListener.Listener(temTag, null, null);
					mIsSizeChanging = false;
					return;
				}
				
				// Lerp moves a fraction of the remaining gap, so the zoom slows as it nears the
				// target. From 2 toward 4 at speed 1 with a 0.02 s frame, the size becomes 2.04.
				float moveTowards = Mathf.Lerp(mCurrentCameraSize, mMoveToSize, Time.deltaTime * mSizeSpeed);
				mCurrentCameraSize = moveTowards;
				mTargetCamera.orthographicSize = mCurrentCameraSize;
			}
		}
	}

	void LateUpdate()
	{
		// mMaskBaseObject must be assigned; it is kept over this object at z -30 after all Updates
		// have moved it.
		if(mMaskBaseObject.activeSelf)
		{
			mMaskBaseObject.transform.position = new Vector3(transform.position.x, transform.position.y, -30.0f);
		}
	}

	public void CameraPositionToTarget()
	{
		if(mTargetObject != null)
		{
			transform.position = new Vector3(mTargetObject.transform.position.x, mTargetObject.transform.position.y, -10.0f);
		}
	}
	
	public void ShakeAnimation()
	{
		mAnimator.SetTrigger ("shake");
	}

	public void ShakeAnimationWeak()
	{
		mAnimator.SetTrigger ("shake_weak");
	}
	
	/// <summary>
	/// Replaces any pending listener and tag, including one set by ChangeCameraSize.
	/// </summary>
	public void ChangeTarget(GameObject _target, float _speed = 20.0f,  csEventReceiver _listener = null, string _tag = null, int _size = 2)
	{
		mSpeed = _speed;
		mTargetObject = _target;
		mIsChanging = true;
		mListener = _listener;
		mTag = _tag;
	}

	/// <summary>
	/// Does not set a target; the zoom only runs while mTargetObject is non-null.
	/// </summary>
	public void ChangeCameraSize(float _size, float _speed, csEventReceiver _listener = null, string _tag = "")
	{
		mIsSizeChanging = true;
		mMoveToSize = _size;
		mSizeSpeed = _speed;
		mListener = _listener;
		mTag = _tag;
	}

	public void SetOldMode(bool _enable)
	{
	}
}
