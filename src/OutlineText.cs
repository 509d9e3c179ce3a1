/*
 * Adds an Outline to the tinted text so IsActive switches both the text color and the outline
 * color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class OutlineText : ColorTintText
{
	public Outline outline;

	public Color activeOutlineColor = Color.black;
	public Color deactiveOutlineColor = Color.white;
	
	public override bool IsActive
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

			// By default the outline is black when active and white when inactive, the reverse of
			// the text defaults.
			if (outline != null)
			{
				outline.effectColor = isActive ? activeOutlineColor : deactiveOutlineColor;
			}
		}
	}
}
