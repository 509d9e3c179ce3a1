using System;
using UnityEngine;

/// <summary>The prefabs that Resources.Load asks for, and the pets and their previews.</summary>
public static class Prefabs
{
	public static UnityEngine.Object Load(string path, Type type)
	{
		return null;
	}

	public static GameObject Pet(int index)
	{
		return Engine.Prefab("CUTE_dog_" + (index + 1).ToString("00"));
	}

	public static GameObject Preview(int index)
	{
		return Engine.Prefab("Preview_dog_" + (index + 1).ToString("00"));
	}
}
