using UnityEngine;

/// <summary>
/// The option panel (ui/OptionPanel): the sound switch, and the language list under it.
/// </summary>
public class csOptionPopupController : csPopupBase
{
	// Sound on ("Y") or off ("N") for music and effects, as the scenes read it at their start.
	public void ButtonActionSound()
	{
		string _bgm = csPlayerSecure.GetInstance().GetString("BGM_AudioOption") == "N" ? "Y" : "N";
		float _volume = _bgm == "Y" ? 1.0f : 0.0f;
		AudioController.SetCategoryVolume("BGM", _volume);
		AudioController.SetCategoryVolume("Sound", _volume);
		csPlayerSecure.GetInstance().SetString("BGM_AudioOption", _bgm);
	}
}
