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
}
