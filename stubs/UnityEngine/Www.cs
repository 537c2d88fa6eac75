// Stands in for the Unity engine: WWW and WWWForm. The request is made at once with HttpClient (GET, or a form POST);
// env GAME_SERVER (default http://127.0.0.1:8888) replaces scheme, host and port of every URL. text is "" on failure.
// Dispose has nothing to free, as the response is read whole in the constructor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			text = "";
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
				if (form != null) request.Content = new FormUrlEncodedContent(form.mFields);
				using (HttpResponseMessage response = sClient.Send(request))
				{
					string body;
					using (StreamReader reader = new StreamReader(response.Content.ReadAsStream())) body = reader.ReadToEnd();
					if (response.IsSuccessStatusCode) text = body;
					else error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:8888";
			Uri target = new Uri(url);
			return new Uri(server).GetLeftPart(UriPartial.Authority) + target.PathAndQuery;
		}

		public void Dispose() { }

		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}
}
