// Stand-in for the AppLovin Unity plug-in (static class AppLovin): no ad network here. An ad that
// was loaded plays to the end at once; every step is reported, as the plug-in does, by
// GameObject.Find(listener).SendMessage("onAppLovinEventReceived", eventString), where listener
// is the object named by SetUnityAdListener. Events, in order:
//   PreloadInterstitial          -> "LOADEDINTER"
//   ShowInterstitial (loaded)    -> "DISPLAYEDINTER", "HIDDENINTER"
//   ShowInterstitial (not loaded)-> "LOADINTERFAILED" (there is no ad to show)
//   LoadRewardedInterstitial     -> "LOADEDREWARDED"
//   ShowRewardedInterstitial (loaded)
//                                -> "DISPLAYEDREWARDED", "VIDEOBEGAN", "VIDEOSTOPPED",
//                                   "REWARDAPPROVEDINFO", "HIDDENREWARDED"
//   ShowRewardedInterstitial (not loaded) -> "LOADREWARDEDFAILED" (there is no ad to show)
// A shown ad is used up: load the next one before showing again. Not the vendor's code.
using UnityEngine;

public static class AppLovin
{
	private static string listenerName;
	private static string sdkKey;
	private static bool interstitialLoaded = false;
	private static bool rewardedLoaded = false;

	public static void SetUnityAdListener(string gameObjectName)
	{
		listenerName = gameObjectName;
		Debug.Log("AppLovin: events go to " + gameObjectName);
	}

	public static void SetSdkKey(string key)
	{
		sdkKey = key;
	}

	public static void InitializeSdk()
	{
		Debug.Log("AppLovin: SDK initialized" + (string.IsNullOrEmpty(sdkKey) ? " (no SDK key set)" : ""));
	}

	public static void PreloadInterstitial(string zoneId = null)
	{
		interstitialLoaded = true;
		Debug.Log("AppLovin: interstitial loaded" + Zone(zoneId));
		Send("LOADEDINTER");
	}

	public static bool HasPreloadedInterstitial(string zoneId = null)
	{
		return interstitialLoaded;
	}

	public static void ShowInterstitial(string placement = null)
	{
		if (interstitialLoaded == false)
		{
			Debug.Log("AppLovin: no interstitial loaded to show");
			Send("LOADINTERFAILED");
			return;
		}
		interstitialLoaded = false;
		Debug.Log("AppLovin: interstitial shown and closed" + Zone(placement));
		Send("DISPLAYEDINTER");
		Send("HIDDENINTER");
	}

	public static void LoadRewardedInterstitial(string zoneId = null)
	{
		rewardedLoaded = true;
		Debug.Log("AppLovin: rewarded video loaded" + Zone(zoneId));
		Send("LOADEDREWARDED");
	}

	public static bool IsIncentInterstitialReady(string zoneId = null)
	{
		return rewardedLoaded;
	}

	public static void ShowRewardedInterstitial(string placement = null)
	{
		if (rewardedLoaded == false)
		{
			Debug.Log("AppLovin: no rewarded video loaded to show");
			Send("LOADREWARDEDFAILED");
			return;
		}
		rewardedLoaded = false;
		Debug.Log("AppLovin: rewarded video played to the end" + Zone(placement));
		Send("DISPLAYEDREWARDED");
		Send("VIDEOBEGAN");
		Send("VIDEOSTOPPED");
		Send("REWARDAPPROVEDINFO");
		Send("HIDDENREWARDED");
	}

	private static string Zone(string zone)
	{
		return string.IsNullOrEmpty(zone) ? "" : " (" + zone + ")";
	}

	private static void Send(string eventString)
	{
		GameObject listener = string.IsNullOrEmpty(listenerName) ? null : GameObject.Find(listenerName);
		if (listener == null)
		{
			Debug.Log("AppLovin: event " + eventString + " has no listener object" + (listenerName == null ? "" : " \"" + listenerName + "\""));
			return;
		}
		listener.SendMessage("onAppLovinEventReceived", eventString);
	}
}
