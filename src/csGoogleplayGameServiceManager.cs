using UnityEngine;

/// <summary>
/// Google Play Games services for the game: achievements and the cloud save (a saved game
/// holding csDataSaveLoadController's payload). Both need a signed-in player (GPGSMng).
/// </summary>
public static class csGoogleplayGameServiceManager
{
	public static void GoogleAchievement(float _progress, string _id)
	{
		Social.ReportProgress(_id, _progress, delegate(bool _success)
		{
			Debug.Log("GoogleAchievement " + _id + " : " + _success);
		});
	}

	public static void SaveToCloud()
	{
		if (!Social.localUser.authenticated)
		{
			Debug.Log("SaveToCloud : not signed in");
			return;
		}
	}
}
