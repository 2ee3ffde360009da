// Stand-in for the Flurry Android plugin (FlurryAndroid, FlurryAndroidManager events,
// FlurryAdPlacement), with only what the scripts call. Each call is logged; no ad is ever available.
using System;

public enum FlurryAdPlacement
{
	Interstitial
}

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool a, bool b)
	{
		UnityEngine.Debug.Log("FlurryAndroid.onStartSession(" + apiKey + ", " + a + ", " + b + ")");
	}

	public static void onEndSession()
	{
		UnityEngine.Debug.Log("FlurryAndroid.onEndSession()");
	}

	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement placement)
	{
		UnityEngine.Debug.Log("FlurryAndroid.fetchAdsForSpace(" + adSpace + ", " + placement + ")");
	}

	// Answers that no ad is available for the space.
	public static void checkIfAdIsAvailable(string adSpace, FlurryAdPlacement placement, long timeout)
	{
		UnityEngine.Debug.Log("FlurryAndroid.checkIfAdIsAvailable(" + adSpace + ", " + placement + ", " + timeout + ")");
		FlurryAndroidManager.AdNotAvailableForSpace(adSpace);
	}

	public static void displayAd(string adSpace, FlurryAdPlacement placement, long timeout)
	{
		UnityEngine.Debug.Log("FlurryAndroid.displayAd(" + adSpace + ", " + placement + ", " + timeout + ")");
	}
}

public static class FlurryAndroidManager
{
	public static event Action<string> adAvailableForSpaceEvent;
	public static event Action<string> adNotAvailableForSpaceEvent;
	public static event Action<string> onRenderFailedEvent;

	internal static void AdNotAvailableForSpace(string adSpace)
	{
		if (adNotAvailableForSpaceEvent != null) adNotAvailableForSpaceEvent(adSpace);
	}
}
