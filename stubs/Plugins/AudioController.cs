// Stand-in for the audio toolkit's AudioController: there is no sound output; it keeps which audio
// IDs are playing and the volume of each category.
using System.Collections.Generic;

public static class AudioController
{
	static HashSet<string> mPlaying = new HashSet<string>();
	static Dictionary<string, float> mCategoryVolume = new Dictionary<string, float>();

	public static void Play(string audioID)
	{
		if (!string.IsNullOrEmpty(audioID))
			mPlaying.Add(audioID);
	}

	// True when the ID was playing.
	public static bool Stop(string audioID)
	{
		return audioID != null && mPlaying.Remove(audioID);
	}

	public static bool IsPlaying(string audioID)
	{
		return audioID != null && mPlaying.Contains(audioID);
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		mCategoryVolume[name] = volume;
	}
}
