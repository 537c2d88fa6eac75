// Stand-in for the Google Play Games plug-in: there is no Play Games service on this machine. Sign-in signs in
// a local player whose id is the environment variable GAME_PLAYER (default "local-player"; "none" keeps the
// player signed out) and whose name is GAME_PLAYER_NAME (default: the id). A signed-in player's saved games are
// files under <persistentDataPath>/savedgames/<id>/; the leaderboard and achievement screens show nothing.
using System;
using System.IO;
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
		readonly LocalSavedGameClient mSavedGame;

		PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			mConfiguration = configuration;
			mSavedGame = new LocalSavedGameClient(mLocalUser);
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
			// The plug-in hands back an OAuth token here; this stub hands back the player id
			// instead, or null when signed out.
			return mLocalUser.authenticated ? mLocalUser.id : null;
		}

		public string GetUserEmail()
		{
			return null;
		}

		public void SignOut()
		{
			mLocalUser.SignOut();
		}

		/// <summary>
		/// The plug-in opens its own achievements screen; this stub only writes a log line, as
		/// ShowLeaderboardUI does.
		/// </summary>
		public void ShowAchievementsUI()
		{
			Debug.Log(mLocalUser.authenticated ? "ShowAchievementsUI: no Play Games screen on this machine, nothing shown." : "ShowAchievementsUI can only be called after authentication.");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log(mLocalUser.authenticated ? "ShowLeaderboardUI: no Play Games screen on this machine, nothing shown." : "ShowLeaderboardUI can only be called after authentication.");
		}
	}

	// The local player of this machine: signed in by Authenticate unless GAME_PLAYER is "none".
	public class PlayGamesLocalUser : ILocalUser
	{
		public const string SignedOutValue = "none";

		bool mAuthenticated;

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		static string PlayerId { get { return Setting("GAME_PLAYER", "local-player"); } }

		public void Authenticate(Action<bool> callback)
		{
			// No sign-in screen and no network: the outcome rests on GAME_PLAYER alone, and the
			// callback runs before Authenticate returns, unlike the plug-in, which calls back
			// later.
			mAuthenticated = PlayerId != SignedOutValue;
			if (callback != null)
				callback(mAuthenticated);
		}

		internal void SignOut()
		{
			mAuthenticated = false;
		}

		public bool authenticated
		{
			get { return mAuthenticated; }
		}

		public string id
		{
			get { return mAuthenticated ? PlayerId : string.Empty; }
		}

		public string userName
		{
			get { return mAuthenticated ? Setting("GAME_PLAYER_NAME", PlayerId) : string.Empty; }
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

	// A saved game is a file named after it in the signed-in player's folder; signed out, every call answers an
	// authentication error.
	public class LocalSavedGameClient : ISavedGameClient
	{
		class Metadata : ISavedGameMetadata
		{
			public string Filename { get; set; }
		}

		readonly PlayGamesLocalUser mUser;

		public LocalSavedGameClient(PlayGamesLocalUser user)
		{
			mUser = user;
		}

		string PathOf(string filename)
		{
			return Path.Combine(Application.persistentDataPath, "savedgames", mUser.id, filename);
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!mUser.authenticated)
				callback(SavedGameRequestStatus.AuthenticationError, null);
			else if (string.IsNullOrEmpty(filename) || filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				callback(SavedGameRequestStatus.BadInputError, null);
			else
				callback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Metadata game = metadata as Metadata;
			if (!mUser.authenticated)
			{
				callback(SavedGameRequestStatus.AuthenticationError, metadata);
				return;
			}
			if (game == null || updatedBinaryData == null)
			{
				callback(SavedGameRequestStatus.BadInputError, metadata);
				return;
			}
			string path = PathOf(game.Filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// The plug-in uploads the data to the player's cloud save and applies
			// updateForMetadata; this stub writes only the bytes to a local file and ignores the
			// description.
			File.WriteAllBytes(path, updatedBinaryData);
			callback(SavedGameRequestStatus.Success, game);
		}
	}
}
