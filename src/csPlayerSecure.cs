/*
 * Wraps string storage behind a lazily created shared instance whose constructor fills
 * csEncryptedPlayerPrefs.keys, then hands each get and set to csDataReadWriteManager.
 */
using UnityEngine;
public class csPlayerSecure
{
    public csPlayerSecure()
    {
        // Each construction overwrites this static array, so it is set before the first call
        // through GetInstance.
        csEncryptedPlayerPrefs.keys = new string[]{
            "KEY_PLACEHOLDER_1",
            "KEY_PLACEHOLDER_2",
            "KEY_PLACEHOLDER_3",
            "KEY_PLACEHOLDER_4",
            "KEY_PLACEHOLDER_5"};
    }


    private static csPlayerSecure _instance = null;
    public static csPlayerSecure GetInstance()
    {
        // Created on the first call; every later call returns that same object.
        if (_instance == null)
        {
			_instance = new csPlayerSecure();
        }

        return _instance;
    }
	public void SetString(string _key, string _value)
    {
		csDataReadWriteManager.GetInstance ().SetStringData (_key, _value);
    }




	public string GetString(string _key)
	{
		return csDataReadWriteManager.GetInstance ().GetStringData (_key);
	}
}
