/*
 * Forwards an animation event to a csEventReceiver, sending mTag, or mFirstTag for the first
 * event, together with mInfo when that dictionary has entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csAnimationReceiver : MonoBehaviour
{
	public csEventReceiver mListener;

	public string mTag = string.Empty;

	public string mFirstTag = string.Empty;

	public Dictionary<string, string> mInfo = new Dictionary<string, string>();

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void AnimationEventType()
	{
		if (mListener != null)
		{
			if (mInfo.Count < 1)
			{
				if (mFirstTag != string.Empty)
				{
					mListener.Listener(mFirstTag, null, null);
					// Clearing makes the first tag one-shot, so later events with no info send
					// mTag.
					mFirstTag = string.Empty;
				}
				else
				{
					mListener.Listener(mTag, null, null);
				}
			}
			else
			{
				mListener.Listener(mTag, mInfo, null);
			}
		}
	}
}
