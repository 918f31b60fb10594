using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static singletons: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host's scene builders on a fresh data folder.</summary>
static class TestGame
{
	public static string Start()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "duelx-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Scenes.Start(dataPath);
		return dataPath;
	}

	/// <summary>Starts the game and waits at the title until the tap shows the account view.</summary>
	public static string StartToAccountView()
	{
		string dataPath = Start();
		EngineHost.Run(5);
		Tap();
		return dataPath;
	}

	public static void Tap()
	{
		EngineHost.Tap();
		EngineHost.Frame();
	}
}
