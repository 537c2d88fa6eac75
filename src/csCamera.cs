/*
 * Sizes the orthographic camera to the screen's aspect ratio and runs the boss-entrance sequence.
 * BossAppeared fires the "Boss" animator trigger, stores the map number and starts a stepwise
 * zoom-in. After a pause, or once the boss panel reports "BossAppearedEnd", a zoom-out restores
 * the size computed from the screen. Each zoom step reschedules itself with Invoke.
 * BossAppearedAnimEnd reads the stored map number, so BossAppeared must come first.
 */
using System.Collections.Generic;
using UnityEngine;

public class csCamera : csEventReceiver
{
    public Transform mAnchor_Center;

    public Animator mAnimator;
    public Camera mCam;

    public GameObject BossAppearedObj;

    public int mMapNumber = 1;

    /// <summary>
    /// Reapplies the computed size every time the object is enabled, which also undoes any leftover
    /// zoom.
    /// </summary>
    void OnEnable() {
        float currentCameraSize = GetCurrentCameraSize ();
        mCam.orthographicSize = currentCameraSize;
    }

    public void ShakeAnimation() 
    {
        mAnimator.SetTrigger("shake");
    }

    public void ShakeAnimationWeak() 
    {
        mAnimator.SetTrigger("shake_weak");
    }

    //=========================================================
    public void BossAppeared(int _mapNumber)
    {
        // Starting from 3.16 (1080x1920), the zoom-in takes about 256 steps of 0.01 each, with at
        // least 0.01 s between steps.
        mAnimator.SetTrigger("Boss");

        mMapNumber = _mapNumber;
        CameraZoomIn();
    }

    private void CameraZoomIn()
    {
        float tempSize = mCam.orthographicSize;
        tempSize -= 0.01f;
        mCam.orthographicSize = tempSize;

        if (tempSize > 0.6f)
        {
            Invoke("CameraZoomIn", 0.01f);
        }
        else
        {
            // Once the size reaches 0.6 or less, the zoom-out starts 0.5 s later, unless
            // BossAppearedEnd starts it sooner.
            Invoke("CameraZoomOut", 0.5f);
        }
    }

    public void BossAppearedEnd()
    {
        mAnimator.SetTrigger("BossEnd");
        CameraZoomOut();
    }

    private void CameraZoomOut()
    {
        // Cancels any pending scheduled zoom-out, so calling this from BossAppearedEnd and from
        // the timer leaves a single chain running.
        if (IsInvoking("CameraZoomOut"))
        {
            CancelInvoke("CameraZoomOut");
        }

        float OrgSize = GetCurrentCameraSize();

        float tempSize = mCam.orthographicSize;
        tempSize += 0.03f;
        mCam.orthographicSize = tempSize;

        // Going from 0.6 to 3.16 in steps of 0.03 takes about 86 steps. The last step can
        // overshoot, so the size is snapped to the exact value.
        if (tempSize < OrgSize)
        {
            Invoke("CameraZoomOut", 0.01f);
        }
        else
        {
            mCam.orthographicSize = OrgSize;
        }
    }

    public void BossAppearedAnimEnd()
    {
        BossAppearedObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossAppearedPanel", string.Empty);
        BossAppearedObj.transform.parent = mAnchor_Center;
        BossAppearedObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        BossAppearedObj.transform.position = Vector3.zero;

        BossAppearedObj.GetComponent<csBossAppearedController>().mAnimationReceiver.mListener = this;

        // The sprite name follows the stored map, e.g. map 3 selects "Ui_Boss3".
        BossAppearedObj.GetComponent<csBossAppearedController>().mBossSprite.spriteName = "Ui_Boss" + mMapNumber.ToString();
    }

    public void CameraZoomOutEnd()
    {
        float currentCameraSize = GetCurrentCameraSize();
        mCam.orthographicSize = currentCameraSize;
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "BossAppearedEnd")
        {
            // Destroys the panel created in BossAppearedAnimEnd before zooming back out.
            Destroy(BossAppearedObj);

            BossAppearedEnd();
        }
    }

    private float GetCurrentCameraSize()
    {
        int height = Screen.height;
        int width = Screen.width;

        // Keeps the view 2 x 1280 / 720, about 3.56 units, wide on any screen, so the field fills
        // the width; for example, 1080x1920 gives about 3.16 and 1080x2160 about 3.56.
        return (float)(1280 * height) / (float)(720 * width);
    }
}
