/*
 * Keeps a single persistent ad manager that initialises its video and interstitial slots at Start
 * and plays ads on request. ShowVideo and ShowInterstitial start the ShowADsAsync coroutine. It
 * picks a first slot and tries slots in turn, stopping at the first Success. It then calls back
 * with the outcome, hides GameManager's progress overlay and clears the showing flag that
 * IsShowADs reads. Videos rotate round-robin; interstitials are drawn by remote percentage weights
 * when a checker is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public RemoteAdPercentageChecker percentageChecker;
	
	public List<AdsInfo>				Videos;
	public List<AdsInfo>				Interstitials;

	public bool							isTest		    	= false;

	public static System.Action<string> appLovinListener		= null;

	private static AdsManager instance				= null;

	public static AdsManager Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// The first instance becomes the singleton and survives scene loads. Any later copy destroys
	/// its own object and returns before DontDestroyOnLoad.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		Init();
	}

	private void Init()
	{
		if (Videos != null)
		{
			foreach (AdsInfo info in Videos)
			{
				info.Init(isTest);
			}
		}

		if (Interstitials != null)
		{
			foreach (AdsInfo info in Interstitials)
			{
				info.Init(isTest);
			}
		}

		// Registers this object's name with the ad SDK so its events reach
		// onAppLovinEventReceived.
		AppLovin.SetUnityAdListener(gameObject.name);
	}

	private int videoIndex = -1;

	public void ShowVideo(System.Action<bool> callback)
	{
		if (Videos != null)
		{
			StartCoroutine(ShowADsAsync(0, callback));
		}
		else
		{
			if (callback != null)
			{
				callback(false);
			}
		}
	}

	private int interstitialIndex = -1;

	public void ShowInterstitial(System.Action<bool> callback)
	{
		// When GameManager reports IsNoADs, no interstitial is tried and the callback gets false.
		if (GameManager.Instance.IsNoADs)
		{
			if (callback != null)
			{
				callback(false);
			}
		}
		else if (Interstitials != null)
		{
			StartCoroutine(ShowADsAsync(1, callback));
		}
		else
		{
			if (callback != null)
			{
				callback(false);
			}
		}
	}

	bool isInitTextAD = false;

	public void ShowTextAD()
	{
		string mediaKey = string.Empty;
		string adKey = string.Empty;

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			mediaKey = "IMOBILE_MEDIA_ID_IOS";
			adKey = "IMOBILE_SPOT_ID_IOS";
		}
		else
		{
			mediaKey = "IMOBILE_MEDIA_ID_ANDROID";
			adKey = "IMOBILE_SPOT_ID_ANDROID";
		}

		// The full-screen text ad is registered once per manager; start and show run on every
		// call.
		if (!isInitTextAD)
		{
			IMobileSdkAdsUnityPlugin.registerFullScreen("IMOBILE_PUBLISHER_ID", mediaKey, adKey);
			isInitTextAD = true;
        }
		IMobileSdkAdsUnityPlugin.start(adKey);

		IMobileSdkAdsUnityPlugin.show(adKey);
    }

	private bool isShowVideo = false;
	private bool isShowInterstitial = false;

	public bool IsShowADs()
	{
		return (isShowInterstitial || isShowVideo);
	}

	/// <summary>
	/// adsType 0 selects videos and 1 interstitials. Any other value leaves startIdx at -1, so
	/// nothing is shown and the callback gets false.
	/// </summary>
	IEnumerator ShowADsAsync(int adsType, System.Action<bool> callback)
	{
		bool isSuccess = false;
		List<AdsInfo> adsList = null;

		int startIdx = -1;

		if (adsType == 0)
		{
			adsList = Videos;
			// Round-robin from videoIndex, which starts at -1. With 3 videos and videoIndex 2,
			// startIdx is (2+1)%3 = 0.
			startIdx = (videoIndex + 1) % Videos.Count;
			videoIndex = startIdx;
			isShowVideo = true;
		}
		else if (adsType == 1)
		{
			adsList = Interstitials;
			if (percentageChecker != null)
			{
				List<float> probalbility = new List<float>();
				for(int i=0,_s=percentageChecker.adList.Count; i<_s; i++){
					probalbility.Add((float)percentageChecker.adList[i].Percentage);
				}
				// A weighted random pick. A result of -1 skips the loop below, so the callback
				// gets false.
				startIdx = RandomIndexWithProbability(probalbility);
			}
			else
			{
				startIdx = (interstitialIndex + 1) % Interstitials.Count;
			}
			interstitialIndex = startIdx;
			isShowInterstitial = true;
		}

		if (GameManager.Instance != null)
		{
			GameManager.Instance.ShowProgress (0f, null);
		}
		if (startIdx >= 0)
		{
			if (adsList.Count > 0)
			{
				// Visits each slot once, wrapping around. With 4 slots and startIdx 2 it tries 2,
				// 3, 0, 1, skipping null or unavailable slots.
				for (int i = startIdx; i < adsList.Count + startIdx; ++i)
				{
					isSuccess = false;
					
					if (adsList[i%adsList.Count] == null || !adsList[i%adsList.Count].IsAvailable())
					{
						continue;
					}
					
					bool isResult = false;

					adsList[i%adsList.Count].Show((AdsInfo.ResultCode result) =>
					{
						isSuccess = (result == AdsInfo.ResultCode.Success);
						isResult = true;
					});

					while (!isResult)
					{
						yield return null;
					}

					if (isSuccess)
					{
						break;
					}
				}
			}
		}

		if (callback != null)
		{
			callback(isSuccess);
		}

		if (GameManager.Instance != null)
		{
			GameManager.Instance.HideProgress();
		}

		if (adsType == 0)
		{
			isShowVideo = false;
		}
		else if (adsType == 1)
		{
			isShowInterstitial = false;
		}

	}

	/// <summary>
	/// Returns index i with chance p[i]/total. With weights 20, 30, 50 the total is 100, and r = 45
	/// passes 20 but falls under 50, giving 1. If all weights are zero, r is 0 and no running sum
	/// exceeds it, so -1 is returned.
	/// </summary>
	int RandomIndexWithProbability(List<float> p)
	{
		float total = 0;

		for (int i = 0; i < p.Count; i++)
		{
            total += p[i];
		}

		float r = Random.Range(0, total);

		float temp = 0;

		for (int i = 0; i < p.Count; i++)
		{
			temp += p[i];
			if (r < temp)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Passes SDK events to appLovinListener when one is set, otherwise logs them.
	/// </summary>
	void onAppLovinEventReceived(string value)
	{
		if (appLovinListener != null)
		{
			appLovinListener(value);
		}
		else
		{
			Debug.Log(value);
		}
	}
}
