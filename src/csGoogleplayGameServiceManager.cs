/*
 * Reports achievement progress and writes the game's save payload to a Play Games saved game, only
 * while a player is signed in. SaveToCloud opens the saved game named SAVE_NAME, keeping the copy
 * with the longest playtime on conflict. The open callback encodes the payload and commits it, and
 * the write callback logs the result; failures are logged and dropped.
 */
using UnityEngine;
using System;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Google Play Games services for the game: achievements and the cloud save (a saved game
/// holding csDataSaveLoadController's payload). Both need a signed-in player (GPGSMng).
/// </summary>
public static class csGoogleplayGameServiceManager
{
	private const string SAVE_NAME = "SaveData";

	public static void GoogleAchievement(float _progress, string _id)
	{
		if (!Social.localUser.authenticated)
		{
			return;
		}
		// _progress goes unchanged to Social.ReportProgress, which reads it on a 0 to 100 scale.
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
		PlayGamesPlatform _platform = (PlayGamesPlatform)Social.Active;
		_platform.SavedGame.OpenWithAutomaticConflictResolution(SAVE_NAME, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
	}

	private static void OnSavedGameOpened(SavedGameRequestStatus _status, ISavedGameMetadata _game)
	{
		if (_status != SavedGameRequestStatus.Success)
		{
			Debug.Log("SaveToCloud : open " + _status);
			return;
		}
		// The payload is read when the open completes, so changes made after SaveToCloud but
		// before the open completes are included.
		byte[] _data = Encoding.UTF8.GetBytes(csDataSaveLoadController.GetInstance().GetSaveData());
		SavedGameMetadataUpdate _update = new SavedGameMetadataUpdate.Builder().WithUpdatedDescription("Saved at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Build();
		((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(_game, _update, _data, OnSavedGameWritten);
	}

	private static void OnSavedGameWritten(SavedGameRequestStatus _status, ISavedGameMetadata _game)
	{
		Debug.Log("SaveToCloud : " + _status);
	}
}
