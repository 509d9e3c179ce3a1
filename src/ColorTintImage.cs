/*
 * Keeps a UI Image in step with an on/off state: setting IsActive stores the flag and, when an
 * Image is assigned, recolors it and may swap its sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ColorTintImage
{
	public Image imageUI;
	public Sprite activeSprite;
	public Sprite deactiveSprite;
	
	public bool isActive = true;
	
	public Color activeColor = Color.white;
	public Color deactiveColor = Color.gray;
	
	public virtual bool IsActive
	{
		get
		{	
			return isActive;
		}
		set
		{	
			isActive = value;
			if (imageUI != null)
			{
				// The sprite is swapped only when both sprites are set, so with just one assigned
				// the current sprite stays; the color changes either way.
				if (activeSprite != null && deactiveSprite != null)
				{
					imageUI.sprite = isActive ? activeSprite : deactiveSprite;
				}
				imageUI.color = isActive ? activeColor : deactiveColor;
			}
		}
	}
	
	public Sprite sprite
	{
		get
		{
			// Without an Image, the getter returns null and the setter does nothing.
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
