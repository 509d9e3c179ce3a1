// Stand-in for the web-view margins helper (WebviewMargin): the view's margins in reference
// pixels, set in the inspector, scaled to screen pixels by the canvas scale factor. Not the
// vendor's code.
using System;
using UnityEngine;

[Serializable]
public class WebviewMargin
{
	public int left;
	public int top;
	public int right;
	public int bottom;

	private float scaleFactor = 1f;

	public void SetScaleFactor(float scaleFactor)
	{
		this.scaleFactor = scaleFactor;
	}

	internal int Left
	{
		get { return Mathf.RoundToInt(left * scaleFactor); }
	}

	internal int Top
	{
		get { return Mathf.RoundToInt(top * scaleFactor); }
	}

	internal int Right
	{
		get { return Mathf.RoundToInt(right * scaleFactor); }
	}

	internal int Bottom
	{
		get { return Mathf.RoundToInt(bottom * scaleFactor); }
	}
}
