/*
 * Starts an analytics session with the configured key when the object starts and ends it on Save.
 * On request, it fetches an interstitial ad and shows it once one is reported available.
 */
using UnityEngine;

public class Flurry : MonoBehaviour {
    public string ApplicationKey = string.Empty;

	void Start () {
        Console.Log("Flurry - start session");
        FlurryAndroid.onStartSession(ApplicationKey, true, false);
	}

    public static void Save() {
        Console.Log("Flurry - end session");
        FlurryAndroid.onEndSession();
    }

    public static void DisplayAd() {
        Console.Log("Flurry - fetch ad");

        // events
        FlurryAndroidManager.adAvailableForSpaceEvent += adAvailableForSpaceEvent;
        // The handlers are static methods, so they work without an instance.
        FlurryAndroidManager.adNotAvailableForSpaceEvent += adNotAvailableForSpaceEvent;
        FlurryAndroidManager.onRenderFailedEvent += onRenderFailedEvent;

        // fetch ad
        FlurryAndroid.fetchAdsForSpace("default", FlurryAdPlacement.Interstitial);
        // The check raises one of the events handled below, and only the available case shows the
        // ad.
        FlurryAndroid.checkIfAdIsAvailable("default", FlurryAdPlacement.Interstitial, 1000L);
    }

    static void adAvailableForSpaceEvent(string adSpace) {
        Console.Log("Flurry - display ad: " + adSpace);
        FlurryAndroid.displayAd(adSpace, FlurryAdPlacement.Interstitial, 1000L);
    }

    static void adNotAvailableForSpaceEvent(string adSpace) {
        Console.Log("Flurry - ad not available: " + adSpace);
    }

    static void onRenderFailedEvent(string adSpace) {
        Console.Log("Flurry - ad render failed: " + adSpace);
    }
}
