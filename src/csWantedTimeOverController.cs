/*
 * Time-over popup: OK plays a click sound, sends "TimeOver" to mListener and destroys itself,
 * while a "TimeOverEnd" message swaps the time-over view for the fail view.
 */
using UnityEngine;
using System.Collections.Generic;

public class csWantedTimeOverController : csEventReceiver
{
    public csEventReceiver mListener;
    public UILabel mGoldLabel;
    public GameObject mTimeOverObj;
    public GameObject mFailObj;

	public void ButtonActionOk() {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        mListener.Listener("TimeOver");
        Destroy(gameObject);
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        // Any other tag is ignored.
        if (_tag == "TimeOverEnd")
        {
            mTimeOverObj.SetActive(false);
            mFailObj.SetActive(true);
        }
    }
}
