/*
 * Keeps one static background-music key and an enable flag, so background tracks are swapped one
 * at a time through AudioController, while effect sounds are passed straight through. PlayBGM
 * records the key even while disabled, which lets ResumePlay start it later. CompusionStopBGM
 * clears the key, so a later resume plays nothing.
 */
using UnityEngine;

public class csBGMManager {

	/// <summary>
	/// Key of the last track requested through PlayBGM; empty means no track is set.
	/// </summary>
	private	static string mCurrentPlaySound		= string.Empty;
	private	static bool mEnable					= true;

	// 배경음 재생에 대한 총괄적인 제어
	public static void PlayBGM(string _itemKey = "")
	{
		// 현재 재생되는 것과 동일한 곡으로의 변경 시도인 경우 무시
		if(mCurrentPlaySound == _itemKey && AudioController.IsPlaying (mCurrentPlaySound) == true)
		{
			return;
		}
		
		if(AudioController.IsPlaying (mCurrentPlaySound) == true)
		{
            AudioController.Stop (mCurrentPlaySound);
        }
		
		// The key is stored before the enable check, so a request made while disabled is
		// remembered and started by ResumePlay.
		mCurrentPlaySound					= _itemKey;
		
		if(mEnable == false)
			return;
		
		AudioController.Play (mCurrentPlaySound);
    }

    // BGM의 재생을 중지
    public static void PauseTimer(float _time = 0f)
    {
        // Once mEnable is cleared, later PlayBGM calls only record their key until ResumePlay sets
        // it again.
        mEnable = false;

        // 일시정지가 아니라 완전히 정지시킴.
        AudioController.Stop(mCurrentPlaySound);
    }

    public static void ResumePlay()
    {
        mEnable = true;

        if (mCurrentPlaySound != string.Empty)
            AudioController.Play(mCurrentPlaySound);
    }

    public static void CompusionStopBGM()
    {
        if (AudioController.IsPlaying(mCurrentPlaySound) == true)
        {
            AudioController.Stop(mCurrentPlaySound);
        }

        mCurrentPlaySound = string.Empty;
    }
    public static void PlayEffect(string _itemKey)
    {
        AudioController.Play(_itemKey);
    }

    public static void StopEffect(string _itemkey)
    {
        AudioController.Stop(_itemkey);
    }

    public static string GetCurrentBgmKey()
    {
        return mCurrentPlaySound;
    }
} 	
