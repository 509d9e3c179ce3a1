/*
 * Pairs a Graphic with its own ColorBlock, starting from Unity's default colors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CustomGraphicInfo 
{
	public Graphic targetGraphic;
	public ColorBlock colorBlock;

	public CustomGraphicInfo()
	{
		targetGraphic = null;
		colorBlock = ColorBlock.defaultColorBlock;
	}
}
