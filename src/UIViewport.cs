/*
 * Keeps this camera's viewport on the screen rectangle spanned by two marker transforms, as seen
 * through a source camera. Start caches this camera and falls back to the main camera. Each
 * LateUpdate projects both markers, normalizes them to viewport fractions, scales the orthographic
 * size by the rectangle's height, and disables the camera while the top-left marker is inactive.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 myTopLeft = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 myBottomRight = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Screen y grows upward, so the bottom-right marker gives the rect's bottom edge:
				// markers at (100,500) and (300,200) on a 1000x1000 screen give (0.1, 0.2, 0.2,
				// 0.3).
				Rect rect = new Rect(myTopLeft.x / Screen.width,
					myBottomRight.y / Screen.height,
					(myBottomRight.x - myTopLeft.x) / Screen.width,
					(myTopLeft.y - myBottomRight.y) / Screen.height);

				float size = fullSize * rect.height;
				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;
				mCam.enabled = true;
			}
			else mCam.enabled = false;
		}
	}
}
