using UnityEngine;

/// <summary>
/// Banner ads laid over the game screens. ShowBanner shows one of the banners by index; the pause
/// screen gets one of its pause banners picked at random. Nothing is shown once ads are removed.
/// </summary>
public class AdsRandomBanner : MonoBehaviour
{
	public static AdsRandomBanner Instance
	{
		get { return instance; }
	}
	private static AdsRandomBanner instance = null;

	public GameObject[] banners;
	public GameObject[] pauseBanners;

	void Awake ()
	{
		instance = this;

		HideBanner ();
		HidePauseBanner ();
	}

	/// <summary>
	/// Shows banners[index] alone.
	/// </summary>
	public void ShowBanner (int index = 0)
	{
		HideBanner ();

		if (IsNoADs ()) {
			return;
		}

		if (banners != null && index >= 0 && index < banners.Length && banners [index] != null) {
			banners [index].SetActive (true);
		}
	}

	public void HideBanner ()
	{
		SetAll (banners, false);
	}

	/// <summary>
	/// Shows one pause banner chosen at random.
	/// </summary>
	public void ShowPauseBanner ()
	{
		HidePauseBanner ();

		if (IsNoADs ()) {
			return;
		}

		if (pauseBanners != null && pauseBanners.Length > 0) {
			GameObject banner = pauseBanners [Random.Range (0, pauseBanners.Length)];
			if (banner != null) {
				banner.SetActive (true);
			}
		}
	}

	public void HidePauseBanner ()
	{
		SetAll (pauseBanners, false);
	}

	bool IsNoADs ()
	{
		return GameManager.Instance != null && GameManager.Instance.IsNoADs;
	}

	void SetAll (GameObject[] objects, bool active)
	{
		if (objects == null) {
			return;
		}

		for (int i = 0; i < objects.Length; i++) {
			if (objects [i] != null) {
				objects [i].SetActive (active);
			}
		}
	}
}
