using UnityEngine;

/// <summary>The "Title" scene.</summary>
public static class TitleScene
{
	public static void Build()
	{
	}
}
