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
