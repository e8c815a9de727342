// Stand-in for the Soomla Profile SDK (Soomla.Profile, sign-in with social networks), written for this project:
// only the members the game calls. No social network is reachable from here: nobody is ever logged in, and
// a login ends in the login-failed event.
using System;

namespace Soomla.Profile
{
	// a social network; ToString gives its name in lower case ("twitter")
	public sealed class Provider
	{
		public static readonly Provider GOOGLE = new Provider("google");
		public static readonly Provider TWITTER = new Provider("twitter");

		readonly string m_name;

		Provider(string name)
		{
			m_name = name;
		}

		public override string ToString()
		{
			return m_name;
		}
	}

	public class UserProfile
	{
		public Provider Provider;
		public string ProfileId;
	}

	// The profile's events (static delegates, as in the SDK).
	public static class ProfileEvents
	{
		// provider, auto login, payload
		public static Action<Provider, bool, string> OnLoginCancelled = delegate { };
		// provider, message, auto login, payload
		public static Action<Provider, string, bool, string> OnLoginFailed = delegate { };
		// profile, auto login, payload
		public static Action<UserProfile, bool, string> OnLoginFinished = delegate { };
	}

	public static class SoomlaProfile
	{
		static bool s_initialized = false;

		public static void Initialize()
		{
			s_initialized = true;
		}

		public static void LogoutFromAllProviders()
		{
		}

		public static bool IsLoggedIn(Provider provider)
		{
			return false;
		}

		// the profile kept from the last login with this provider: there is none
		public static UserProfile GetStoredUserProfile(Provider provider)
		{
			return null;
		}

		public static void Login(Provider provider, string payload, object reward)
		{
			string message = s_initialized ? "no " + provider + " sign-in on this machine" : "SoomlaProfile is not initialized";
			ProfileEvents.OnLoginFailed(provider, message, false, payload);
		}
	}
}
