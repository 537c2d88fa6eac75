// Stand-in for the Google Play Games plug-in: there is no Play Games service on this machine, so
// sign-in always answers "not signed in" and the sign-in-only calls do nothing.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public readonly bool EnableSavedGames;

		PlayGamesClientConfiguration(bool enableSavedGames)
		{
			EnableSavedGames = enableSavedGames;
		}

		public class Builder
		{
			bool mEnableSavedGames;

			public Builder EnableSavedGames()
			{
				mEnableSavedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration(mEnableSavedGames);
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform sInstance;

		readonly PlayGamesClientConfiguration mConfiguration;
		readonly PlayGamesLocalUser mLocalUser = new PlayGamesLocalUser();
		readonly SignedOutSavedGameClient mSavedGame = new SignedOutSavedGameClient();

		PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			mConfiguration = configuration;
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			sInstance = new PlayGamesPlatform(configuration);
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (sInstance == null)
					sInstance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
				return sInstance;
			}
		}

		// Makes this platform the one Social talks to.
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return mLocalUser; }
		}

		public ISavedGameClient SavedGame
		{
			get { return mSavedGame; }
		}

		public string GetToken()
		{
			return mLocalUser.authenticated ? mLocalUser.id : null;
		}

		public string GetUserEmail()
		{
			return null;
		}

		public void SignOut()
		{
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("ShowAchievementsUI can only be called after authentication.");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("ShowLeaderboardUI can only be called after authentication.");
		}
	}

	// The signed-out player: every sign-in attempt fails.
	public class PlayGamesLocalUser : ILocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}

		public bool authenticated
		{
			get { return false; }
		}

		public string id
		{
			get { return string.Empty; }
		}

		public string userName
		{
			get { return string.Empty; }
		}

		public Texture2D image
		{
			get { return null; }
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

	public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }

	public enum SavedGameRequestStatus { Success, TimeoutError, InternalError, AuthenticationError, BadInputError }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		public string Description;

		public class Builder
		{
			string mDescription;

			public Builder WithUpdatedDescription(string description)
			{
				mDescription = description;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate { Description = mDescription };
			}
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	// No player is ever signed in here, so every saved-game call answers an authentication error.
	public class SignedOutSavedGameClient : ISavedGameClient
	{
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			callback(SavedGameRequestStatus.AuthenticationError, null);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			callback(SavedGameRequestStatus.AuthenticationError, metadata);
		}
	}
}
