using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a reset engine with its own empty PERSISTENT_DATA_PATH.</summary>
public abstract class Fresh
{
	protected readonly string SaveFolder;

	protected Fresh()
	{
		SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
		Relaunch();
	}

	static List<KeyValuePair<FieldInfo, object>> startStatics;

	/// <summary>Starts the program again on the same saved data, as a new process would: no objects, and the static fields of the game and the stand-ins as they were at start.</summary>
	protected static void Relaunch()
	{
		if (startStatics == null)
		{
			startStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Assembly assembly in new[] { typeof(GameManager).Assembly, typeof(Engine).Assembly })
			{
				foreach (Type type in assembly.GetTypes())
				{
					if (type.ContainsGenericParameters)
					{
						continue;
					}
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!field.IsInitOnly && !field.IsLiteral)
						{
							startStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
						}
					}
				}
			}
		}
		Engine.Reset();
		foreach (KeyValuePair<FieldInfo, object> start in startStatics)
		{
			start.Key.SetValue(null, start.Value);
		}
	}

	/// <summary>Starts the game as the host does and waits until the title is up.</summary>
	protected static void Launch()
	{
		Boot.Start();
		Engine.Run(5f);
	}

	/// <summary>Saves a returning player (tutorial seen, no first-launch cloud restore) with the given keys, as an earlier run would have left them.</summary>
	protected static void Seed(params (string key, object value)[] keys)
	{
		PlayerPrefs.SetString("IsTutorial", "TRUE");
		PlayerPrefs.SetInt("RestoreStage", 1);
		foreach ((string key, object value) in keys)
		{
			if (value is int number)
			{
				PlayerPrefs.SetInt(key, number);
			}
			else
			{
				PlayerPrefs.SetString(key, (string)value);
			}
		}
		PlayerPrefs.Save();
	}

	protected static void LaunchWith(params (string key, object value)[] keys)
	{
		Seed(keys);
		Launch();
	}

	/// <summary>What the game prints while the action runs.</summary>
	protected static string Logged(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	protected static string Logged(params string[] commands)
	{
		return Logged(() => Do(commands));
	}

	/// <summary>Runs host commands, one a line.</summary>
	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Commands.Do(command);
		}
	}

	/// <summary>The text of the active Text named so, or null.</summary>
	protected static string Shown(string name)
	{
		string line = Commands.Show().Find(l => l.StartsWith(name + ": "));
		return line == null ? null : line.Substring(name.Length + 2);
	}

	/// <summary>A GameManager alone, with the given stages and no characters.</summary>
	protected static GameManager NewGameManager(params StageData[] stages)
	{
		GameObject go = new GameObject("GameManager");
		go.SetActive(false);
		GameManager manager = go.AddComponent<GameManager>();
		manager.stageData = new System.Collections.Generic.List<StageData>(stages);
		manager.animalData = new System.Collections.Generic.List<AnimalData>();
		manager.goldData = new System.Collections.Generic.List<BuyGoldData>();
		go.SetActive(true);
		return manager;
	}
}
