/*
 * Relays a button press to the assigned event receiver as a "ButtonClickAction" event whose info
 * holds this item's index string under "INDEX". If no receiver is set, presses do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class csActionButtonItem : MonoBehaviour
{
    public csEventReceiver mEventReceiver;
    public UILabel mDescLabel;
    public string mCurrentIndex = "0";

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void ButtonAction()
    {
        if (mEventReceiver != null)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info.Add("INDEX", mCurrentIndex);
            mEventReceiver.Listener("ButtonClickAction", info);
        }
    }
}
