// Stand-in for the AppsFlyer SDK for Unity (install and in-app event tracking), written for this project:
// only the members the game calls. It takes the calls and sends nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}
}

// names of the event values AppsFlyer knows
public static class AFInAppEvents
{
	public const string CONTENT_ID = "af_content_id";
	public const string CONTENT_TYPE = "af_content_type";
	public const string CURRENCY = "af_currency";
	public const string REVENUE = "af_revenue";
}
