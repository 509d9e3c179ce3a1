/*
 * Keeps a UI Text's color in step with an on/off state, and passes text and font through to the
 * Text when one is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ColorTintText
{
	public Text textUI;
	
	/// <summary>
	/// Writing this field directly skips the recolor; only the IsActive setter applies the matching
	/// color.
	/// </summary>
	public bool isActive = true;
	
	public Color activeTextColor = Color.white;
	public Color deactiveTextColor = Color.black;

	public virtual bool IsActive
	{
		get
		{	
			return isActive;
		}
		set
		{	
			isActive = value;
			if (textUI != null)
			{
				textUI.color = isActive ? activeTextColor : deactiveTextColor;
			}
		}
	}

	public string text
	{
		get
		{
			// Both text and font read as null and ignore writes while no Text is assigned.
			if (textUI != null)
			{
				return textUI.text;
			}

			return null;
		}
		set
		{
			if (textUI != null)
			{
				textUI.text = value;
			}
		}
	}

	public Font font
	{
		get
		{
			if (textUI != null)
			{
				return textUI.font;
			}
			
			return null;
		}
		set
		{
			if (textUI != null)
			{
				textUI.font = value;
			}
		}
	}	
}
