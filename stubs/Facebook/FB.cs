// Stand-in for the Facebook SDK for Unity (Facebook.Unity): signs in FacebookUser.Device; Graph answers only "me?fields=" (no network).
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.StandIn;
using UnityEngine;
using UnityEngine.StandIn;

namespace Facebook.Unity
{
	public enum HttpMethod { GET }

	public interface ILoginResult { string Error { get; } }

	public interface IGraphResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; internal set; }
	}

	// Calls back on the next frame.
	public static class FB
	{
		static FB() { Engine.Resetting += () => { IsInitialized = false; AccessToken.CurrentAccessToken = null; }; }

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void Init(Action onInitComplete) => Later(() => { IsInitialized = true; onInitComplete?.Invoke(); });

		/// <summary>
		/// Only logs; the real SDK reports an app activation to Facebook.
		/// </summary>
		public static void ActivateApp() => Debug.Log("FB.ActivateApp");

		/// <summary>
		/// Only logs, with no share dialog as the real SDK opens.
		/// </summary>
		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription) => Debug.Log("FB.ShareLink " + contentURL);

		/// <summary>
		/// The permissions are ignored here, unlike in the real SDK.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) => Later(() =>
		{
			var user = FacebookUser.Device;
			if (IsInitialized && user != null)
				AccessToken.CurrentAccessToken = new AccessToken { TokenString = user.Issue() };
			callback?.Invoke(new Result { Error = !IsInitialized ? "FB.Init has not finished" : user == null ? "login cancelled" : null });
		});

		/// <summary>
		/// Answers only "me?fields=" queries from the local accounts; the real SDK sends any Graph
		/// request over the network.
		/// </summary>
		public static void API(string query, HttpMethod method, Action<IGraphResult> callback) => Later(() =>
		{
			var user = IsLoggedIn ? FacebookUser.OfToken(AccessToken.CurrentAccessToken.TokenString) : null;
			var me = user == null ? null : new Dictionary<string, object> { ["id"] = user.id, ["name"] = user.name, ["first_name"] = user.first_name };
			var fields = query.StartsWith("me?fields=") ? query.Substring(10).Split(',') : new[] { "" };
			var result = new Result();
			if (me == null || !fields.All(me.ContainsKey))
				result.Error = me == null ? "not logged in" : "no network for graph request " + query;
			else
				foreach (var field in fields.Append("id"))
					result.ResultDictionary[field] = me[field];
			callback?.Invoke(result);
		});

		static void Later(Action action) => Engine.EachFrame(() => { action(); return true; });
	}
}
