using UnityEngine;
using System.IO;

/// <summary>
/// The game's wrapper of its Android plug-in: root check and handing an address to another app.
/// </summary>
public class csAndroidPlugInManager
{
	private static csAndroidPlugInManager _instance = null;

	// Where a rooted Android system keeps its su binary or superuser app.
	private static readonly string[] ROOT_FILES = { "/system/bin/su", "/system/xbin/su", "/sbin/su", "/system/sd/xbin/su", "/system/bin/failsafe/su", "/data/local/xbin/su", "/data/local/bin/su", "/system/app/Superuser.apk" };

	public static csAndroidPlugInManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csAndroidPlugInManager();
		}
		return _instance;
	}

	/// <summary>
	/// True when the device has an su binary or a superuser app.
	/// </summary>
	public bool IsRootingPhone()
	{
		for (int i = 0; i < ROOT_FILES.Length; i++)
		{
			if (File.Exists(ROOT_FILES[i]))
			{
				Debug.Log("IsRootingPhone : " + ROOT_FILES[i]);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Opens the address in another app. Visiting the channel earns its one-time reward: "Y" is paid
	/// (and marked "YY") by csMainGameController.Start at the next scene.
	/// </summary>
	public void MoveOtherProcess(string _url)
	{
		if (csPlayerSecure.GetInstance().GetString("KakaoButtonAction") != "YY")
		{
			csPlayerSecure.GetInstance().SetString("KakaoButtonAction", "Y");
		}
		Application.OpenURL(_url);
	}
}
