/*
 * Extends the tinted text with an Image, so one IsActive write recolors the text and recolors the
 * image, possibly swapping its sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ColorTintTextWithImage : ColorTintText
{
	public Image imageUI;
	public Sprite activeSprite;
	public Sprite deactiveSprite;
	public Color activeColor = Color.white;
	public Color deactiveColor = Color.gray;

	public override bool IsActive
	{
		get
		{	
			return isActive;
		}
		// The base setter is not called, so the text coloring is repeated here before the image is
		// handled.
		set
		{
			isActive = value;
			isActive = value;
			if (textUI != null)
			{
				textUI.color = isActive ? activeTextColor : deactiveTextColor;
			}
			if (imageUI != null)
			{
				// The sprite is replaced only when both sprites are assigned; the image color is
				// always updated when an Image exists.
				if (activeSprite != null && deactiveSprite != null)
				{
					imageUI.sprite = isActive ? activeSprite : deactiveSprite;
				}
				imageUI.color = isActive ? activeColor : deactiveColor;
			}
		}
	}

	/// <summary>
	/// Returns null and ignores writes while no Image is assigned.
	/// </summary>
	public Sprite sprite
	{
		get
		{
			if (imageUI != null)
			{
				return imageUI.sprite;
			}

			return null;
		}
		set
		{
			if (imageUI != null)
			{
				imageUI.sprite = value;
			}
		}
	}
}
