using System;
using System.IO;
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
		Engine.Reset();
	}

	/// <summary>Starts the program again on the same saved data.</summary>
	protected void Relaunch()
	{
		Engine.Reset();
	}

	/// <summary>Starts the game as the host does and waits until the title is up.</summary>
	protected static void Launch()
	{
		Boot.Start();
		Engine.Run(5f);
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
