// Stand-in for the Facebook SDK for Unity (Facebook.Unity), written for this project: only the members the game
// calls. Facebook is not reachable from here: the SDK initialises, nobody is ever logged in, and a login returns
// a cancelled result with no access token.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public class AccessToken
	{
		// the token of the logged-in user: null, nobody is logged in
		public static AccessToken CurrentAccessToken
		{
			get { return null; }
		}

		public string UserId { get; private set; }
	}

	class LoginResult : ILoginResult
	{
		public string Error { get { return null; } }
		public string RawResult { get { return "{\"cancelled\":true}"; } }
		public bool Cancelled { get { return true; } }
	}

	public static class FB
	{
		static bool s_initialized = false;

		public static bool IsInitialized
		{
			get { return s_initialized; }
		}

		public static bool IsLoggedIn
		{
			get { return false; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			s_initialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		// the login dialog can't be shown here: the login is cancelled
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(new LoginResult());
		}
	}
}
