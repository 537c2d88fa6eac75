/*
 * Each frame, sets this object's x to the target's x and leaves y and z unchanged; following
 * starts on the first frame mTargetObj is assigned.
 */
using UnityEngine;

public class csTargetFollow : MonoBehaviour
{
    //킨파이어용
    public Transform mTargetObj;

    /// <summary>
    /// Once true, this flag never resets.
    /// </summary>
    private bool mIsPlay = false;

    void Update()
    {
        if (mIsPlay == false)
        {
            if (mTargetObj != null)
            {
                mIsPlay = true;
            }
        }
        if(mIsPlay == true)
        {
            TargetFollow();
        }
    }

    void TargetFollow()
    {
        float x = mTargetObj.transform.position.x;

        Vector3 current_pos = transform.position;

        current_pos.x = x;

        transform.position = current_pos;
    }

   
}
