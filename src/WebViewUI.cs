/*
 * Opens a URL either in an embedded web view scaled to the screen or, when that is off, in the
 * system browser. InitWebView creates the view lazily and is called by Start, ShowWebView and
 * HideWebView, so the view exists before it is shown or hidden.
 */
using UnityEngine;

public class WebViewUI : MonoBehaviour
{
	public bool isIPhoneWebView = true;
	public string url;
	public Vector2 referenceResolution;
	[Range(0f, 1f)]
	public float matchWidthOrHeight;

	public WebviewMargin webViewMargin;
public bool isAndroidWebView;
	private bool isUseWebview = false;
	private WebViewObject webView;

	private void Start()
	{
		InitWebView();
    }

	private void ResultCallback(string msg)
	{
		Debug.Log(msg);
    }

	private void InitWebView()
	{
		CheckPlatform();

		if (isUseWebview && webView == null)
		{
			webView = new GameObject(string.Format("Webview_{0}", name)).AddComponent<WebViewObject>();

			webViewMargin.SetScaleFactor(GetScaleFactor());

			webView.Init(ResultCallback, false);
			webView.SetMargins(webViewMargin);
        }
    }

	private void CheckPlatform()
	{
        // isAndroidWebView alone switches the embedded view on, on every platform.
        isUseWebview = isAndroidWebView;
	}

	/// <summary>
	/// log2 of the width and height ratios to referenceResolution, blended by matchWidthOrHeight
	/// and raised back to a power of 2. A 2160-wide screen against a 1080 reference with match 0
	/// gives a ratio of 2, log 1, factor 2.
	/// </summary>
	private float GetScaleFactor()
	{
		Vector2 nativeSize = new Vector2(Screen.width, Screen.height);

		float logWidth = 0;
		float logHeight = 0;
		float logWeightedAvg = 0;

		logWidth = Mathf.Log((nativeSize.x / referenceResolution.x), 2);
		logHeight = Mathf.Log((nativeSize.y / referenceResolution.y), 2);
		logWeightedAvg = Mathf.Lerp(logWidth, logHeight, matchWidthOrHeight);
		return Mathf.Pow(2, logWeightedAvg);
	}

	public void ShowWebView()
	{
		InitWebView();

		if (isUseWebview)
		{
			// The URL loads only while the view is hidden, so a visible page is not reloaded.
			if (webView.GetVisibility() == false)
			{
				webView.LoadURL(url);
				webView.SetVisibility(true);
			}
			gameObject.SetActive(true);
		}
		else
		{
			Application.OpenURL(url);
		}
	}

	public void HideWebView()
	{
		InitWebView();

		if (isUseWebview)
		{
			if (isUseWebview && (webView.GetVisibility() == true))
			{
				webView.SetVisibility(false);
			}
			gameObject.SetActive(false);
		}
	}
}
