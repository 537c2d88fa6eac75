// Stand-in for the Facebook SDK (Facebook.Unity): there is no Facebook on this machine. Init
// completes, nobody is ever logged in, login and share come back cancelled, Graph API calls come
// back with an error, and there is no access token.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IAccessTokenRefreshResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	class Result : ILoginResult, IAccessTokenRefreshResult, IShareResult, IGraphResult
	{
		public string Error { get; private set; }
		public bool Cancelled { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }

		public static Result MakeCancelled()
		{
			Result _result = new Result();
			_result.Cancelled = true;
			_result.RawResult = "{\"cancelled\":true}";
			_result.ResultDictionary = new Dictionary<string, object> { { "cancelled", true } };
			return _result;
		}

		public static Result MakeError(string error)
		{
			Result _result = new Result();
			_result.Error = error;
			_result.RawResult = string.Empty;
			_result.ResultDictionary = new Dictionary<string, object> { { "error", error } };
			return _result;
		}
	}

	public class AccessToken
	{
		// Null: nobody has logged in.
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		public string UserId { get; private set; }
		public DateTime? LastRefresh { get; private set; }
	}

	public static class FB
	{
		/// <summary>
		/// Unlike the Facebook SDK, which initializes in the background and calls onInitComplete
		/// later, this stub calls it at once, before Init returns, and ignores onHideUnity and
		/// authResponse.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(Result.MakeCancelled());
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null)
				callback(Result.MakeCancelled());
		}

		/// <summary>
		/// No request goes out: every Graph call gets an error result, where the SDK would query
		/// the Graph API.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			if (callback != null)
				callback(Result.MakeError("Not logged in"));
		}

		// Purchase analytics: nothing is sent anywhere.
		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
		}

		public static class Mobile
		{
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
			{
				if (callback != null)
					callback(Result.MakeError("No access token to refresh"));
			}
		}
	}
}
