using UnityEngine;

/// <summary>The "Game" and "Infinite" scenes.</summary>
public static class GameScene
{
	public static void Build()
	{
	}

	public static void BuildInfinite()
	{
	}
}
