using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine with its own persistentDataPath, and drives the game
/// through the player's commands, as a user would.
/// </summary>
public abstract class JobTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly List<string> log = new List<string>();

	protected JobTest()
	{
		Directory.CreateDirectory(dataPath);
		Engine.PersistentDataPathOverride = dataPath;
		Engine.Reset();
		Engine.Log = line => log.Add(line);
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DEVICE_PERMISSIONS", null);
		Environment.SetEnvironmentVariable("GAME_DEVICE_FREE_BYTES", null);
		Directory.Delete(dataPath, true);
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Run(command);
		}
	}

	protected static string Scene
	{
		get { return Application.loadedLevelName; }
	}
}
