// Stand-in for the Facebook SDK for Unity (Facebook.Unity: sign-in and Graph API). Nobody is ever
// logged in: Init succeeds, a login answers as cancelled and a Graph API call answers with an
// error, each through its callback on a later frame. Stand-in, not the vendor's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		/// <summary>Null: no login ever succeeds here.</summary>
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		/// <summary>Null: nobody is logged in.</summary>
		public static AccessToken CurrentAccessToken { get; private set; }

		public string TokenString { get; private set; }
	}

	public interface IGraphResult : IResult
	{
	}

	internal sealed class FacebookResult : ILoginResult, IGraphResult
	{
		private readonly Dictionary<string, object> m_resultDictionary = new Dictionary<string, object>();

		public FacebookResult(string error, bool cancelled)
		{
			Error = error;
			Cancelled = cancelled;
		}

		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get { return m_resultDictionary; } }
		public string RawResult { get { return string.Empty; } }
		public bool Cancelled { get; private set; }
		public AccessToken AccessToken { get { return null; } }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		/// <summary>No Facebook session exists on this machine.</summary>
		public static bool IsLoggedIn
		{
			get { return false; }
		}

		public static void Init(InitDelegate onInitComplete = null)
		{
			EngineHost.FinishLater(null, () =>
			{
				IsInitialized = true;
				if (onInitComplete != null)
				{
					onInitComplete();
				}
			});
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			EngineHost.FinishLater(null, () =>
			{
				if (callback != null)
				{
					callback(new FacebookResult(null, true));
				}
			});
		}

		public static void LogOut()
		{
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			EngineHost.FinishLater(null, () =>
			{
				if (callback != null)
				{
					callback(new FacebookResult("Not logged in to Facebook", false));
				}
			});
		}
	}
}
