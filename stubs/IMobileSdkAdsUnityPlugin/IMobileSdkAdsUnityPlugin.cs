// Stand-in for the i-mobile ads plug-in (IMobileSdkAdsUnityPlugin): full-screen text ad spots are
// registered, started (loaded) and shown; with no ad network here each step is logged and a shown
// ad closes at once. Not the vendor's code.
using System.Collections.Generic;
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin
{
	private static readonly HashSet<string> registeredSpots = new HashSet<string>();
	private static readonly HashSet<string> startedSpots = new HashSet<string>();

	public static void registerFullScreen(string publisherId, string mediaId, string spotId)
	{
		registeredSpots.Add(spotId);
		Debug.Log("i-mobile: full-screen spot " + spotId + " registered (publisher " + publisherId + ", media " + mediaId + ")");
	}

	public static void start(string spotId)
	{
		if (registeredSpots.Contains(spotId) == false)
		{
			Debug.Log("i-mobile: spot " + spotId + " is not registered, not started");
			return;
		}
		startedSpots.Add(spotId);
		Debug.Log("i-mobile: spot " + spotId + " started");
	}

	public static void show(string spotId)
	{
		if (startedSpots.Contains(spotId) == false)
		{
			Debug.Log("i-mobile: spot " + spotId + " is not started, nothing shown");
			return;
		}
		Debug.Log("i-mobile: ad of spot " + spotId + " shown and closed");
	}
}
