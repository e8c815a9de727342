/*
 * Sends a rich event to the AppsFlyer SDK, named after the track type. For af_purchase, info needs
 * at least four strings: content ID, content type, currency and revenue; with fewer, indexing
 * throws.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyerTool
{	
	public enum AFTrackType
	{
		af_purchase = 0,
	}

	public static void Track(AFTrackType type, params string[] info)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>();

		switch(type)
		{
			case AFTrackType.af_purchase:
			attributes.Add(AFInAppEvents.CONTENT_ID, info[0]);
			attributes.Add(AFInAppEvents.CONTENT_TYPE, info[1]);
			attributes.Add(AFInAppEvents.CURRENCY, info[2]);
			attributes.Add(AFInAppEvents.REVENUE, info[3]);
			break;
		}
		
		AppsFlyer.trackRichEvent(type.ToString(), attributes);
	}
}
