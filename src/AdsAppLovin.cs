using UnityEngine;

/// <summary>
/// AppLovin as an ad provider: a rewarded video when isRewarded is set, else an interstitial.
/// AppLovin reports through AdsManager.onAppLovinEventReceived, which forwards to
/// AdsManager.appLovinListener; Show points the listener here until the ad's result is known.
/// An interstitial succeeds once hidden; a rewarded video succeeds when hidden after its reward
/// was approved, fails when the reward was rejected, and is cancelled otherwise. A failed load
/// fails the show at once.
/// </summary>
public class AdsAppLovin : AdsInfo
{
	private System.Action<ResultCode> resultCallback = null;
	private bool isRewardApproved = false;
	private bool isRewardRejected = false;

	public override void Init (bool isTest)
	{
		AppLovin.SetSdkKey (androidKey);
		AppLovin.InitializeSdk ();
		Load ();
	}

	public override bool IsAvailable ()
	{
		bool isReady = isRewarded ? AppLovin.IsIncentInterstitialReady () : AppLovin.HasPreloadedInterstitial ();

		// Not ready yet: ask again so a later show can have one.
		if (!isReady) {
			Load ();
		}
		return isReady;
	}

	public override void Show (System.Action<ResultCode> callback)
	{
		resultCallback = callback;
		isRewardApproved = false;
		isRewardRejected = false;
		AdsManager.appLovinListener = OnAppLovinEvent;

		if (isRewarded) {
			AppLovin.ShowRewardedInterstitial ();
		} else {
			AppLovin.ShowInterstitial ();
		}
	}

	void Load ()
	{
		if (isRewarded) {
			AppLovin.LoadRewardedInterstitial ();
		} else {
			AppLovin.PreloadInterstitial ();
		}
	}

	void OnAppLovinEvent (string value)
	{
		Debug.Log ("AppLovin : " + value);

		if (isRewarded) {
			if (value.StartsWith ("REWARDAPPROVED")) {
				isRewardApproved = true;
			} else if (value.Equals ("REWARDREJECTED")) {
				isRewardRejected = true;
			} else if (value.Equals ("HIDDENREWARDED")) {
				// Closed before the reward was approved counts as cancelled.
				if (isRewardApproved) {
					Finish (ResultCode.Success);
				} else if (isRewardRejected) {
					Finish (ResultCode.Failed);
				} else {
					Finish (ResultCode.Cancel);
				}
			} else if (value.Equals ("LOADREWARDEDFAILED")) {
				Finish (ResultCode.Failed);
			}
		} else {
			if (value.Equals ("HIDDENINTER")) {
				Finish (ResultCode.Success);
			} else if (value.Equals ("LOADINTERFAILED")) {
				Finish (ResultCode.Failed);
			}
		}
	}

	/// <summary>
	/// Reports the result once, lets go of the listener and loads the next ad.
	/// </summary>
	void Finish (ResultCode result)
	{
		AdsManager.appLovinListener = null;

		System.Action<ResultCode> callback = resultCallback;
		resultCallback = null;

		Load ();

		if (callback != null) {
			callback (result);
		}
	}
}
