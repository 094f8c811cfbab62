using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

	// The game's static state as a fresh start of the app has it, restored before each test.
	static readonly List<KeyValuePair<FieldInfo, object>> freshStatics = typeof(GameData).Assembly.GetTypes()
		.Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

	protected JobTest()
	{
		foreach (var field in freshStatics)
		{
			field.Key.SetValue(null, field.Value);
		}
		// The dropped GameData's finaliser closes the static connection: let it run before this test opens its own.
		GC.Collect();
		GC.WaitForPendingFinalizers();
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
