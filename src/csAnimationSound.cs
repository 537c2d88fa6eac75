/*
 * Plays effect sounds by key through csBGMManager: SoundPlayAnimation steps through mSoundKey once
 * until ResetIndex, while SoundPlayLoop replays the first key.
 */
using UnityEngine;
using System.Collections.Generic;

public class csAnimationSound : MonoBehaviour 
{
	public List<string> mSoundKey = new List<string>();
	int mIndex;

	public void ResetIndex()
	{
		mIndex = 0;
	}

	public void SoundPlayAnimation()
	{
		// Once the index passes the last key nothing plays; with three keys, the fourth call is
		// silent.
		if(mIndex < mSoundKey.Count)
		{
			csBGMManager.PlayEffect(mSoundKey[mIndex]);
			mIndex++;
		}
	}

	public void SoundPlayLoop()
	{
		csBGMManager.PlayEffect(mSoundKey[0]);
	}
}
