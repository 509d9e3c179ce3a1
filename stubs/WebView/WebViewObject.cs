// Stand-in for the unity-webview plug-in's WebViewObject: an embedded browser view over the
// game. No browser here: the page loaded, the margins and the visibility are kept and logged.
// Not the vendor's code.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private bool visibility = false;
	private string url;

	/// <summary>
	/// callback would receive messages sent from the page's script; no page runs here.
	/// </summary>
	public void Init(Action<string> callback, bool transparent)
	{
		Debug.Log("WebView " + name + ": ready" + (transparent ? " (transparent)" : ""));
	}

	public void SetMargins(WebviewMargin margin)
	{
		Debug.Log(string.Format("WebView {0}: margins left {1}, top {2}, right {3}, bottom {4}",
			name, margin.Left, margin.Top, margin.Right, margin.Bottom));
	}

	public void LoadURL(string url)
	{
		this.url = url;
		Debug.Log("WebView " + name + ": load " + url);
	}

	public bool GetVisibility()
	{
		return visibility;
	}

	public void SetVisibility(bool visibility)
	{
		this.visibility = visibility;
		Debug.Log("WebView " + name + ": " + (visibility ? "shown" : "hidden") + (url == null ? "" : " (" + url + ")"));
	}
}
