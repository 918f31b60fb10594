using System;
using DuelX;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps static singletons: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: NoRecordedExceptions]

/// <summary>Starts the game through the host's scene builders on a fresh data folder.</summary>
static class TestGame
{
	public static string Start()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "duelx-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		// As in a fresh process: nothing that an earlier test armed or signed in is left in the billing,
		// ad, Facebook and Play Games stand-ins, nor a handler in the game's static callback slots.
		foreach (Type type in typeof(EventFunction).Assembly.GetTypes())
			if (!type.ContainsGenericParameters && (type == typeof(EventFunction) || type == typeof(AdmobManager)
				|| type.Namespace is "Prime31" or "Facebook.Unity" or "GooglePlayGames"))
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
					if (field.IsInitOnly) (field.GetValue(null) as System.Collections.IList)?.Clear();
					else if (!field.IsLiteral) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		Scenes.Start(dataPath);
		// The same draws on every run, so fights and rewards repeat.
		UnityEngine.Random.seed = 1;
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

	/// <summary>A new player's first steps: the account view, then a guest profile.</summary>
	public static string StartAsGuest()
	{
		string dataPath = StartToAccountView();
		Send("AccountView", "GuestButton");
		EngineHost.Run(3);
		return dataPath;
	}

	/// <summary>A guest who skipped the intro movie and cleared the first tutorial (113) with the debug hook.</summary>
	public static string StartPastFirstTutorial()
	{
		string dataPath = StartAsGuest();
		Send("Clipping", "Close");
		EngineHost.Run(3);
		Send("GameManager", "MissionClear");
		EngineHost.Run(3);
		Tap();
		EngineHost.Run(6);
		Send("PlayResultView", "NextButton");
		EngineHost.Run(3);
		return dataPath;
	}

	/// <summary>A message to an active object, as an NGUI button sends it, then one frame.</summary>
	public static void Send(string objectName, string method, string arg = null)
	{
		Assert.True(Scenes.Press(objectName, method, arg), objectName + " " + method);
		EngineHost.Frame();
	}

	/// <summary>From the mission map to Main with its back button: the first press closes an open stage.</summary>
	public static void BackToMain()
	{
		for (int i = 0; i < 2 && StateBase.gameState == GameState.ScenarioMap; i++)
			Send("ScenarioMap", "BackButton");
	}
}

/// <summary>After every test: the game recorded no exception.</summary>
[AttributeUsage(AttributeTargets.Assembly)]
class NoRecordedExceptionsAttribute : Xunit.Sdk.BeforeAfterTestAttribute
{
	public override void After(MethodInfo methodUnderTest)
	{
		Assert.Empty(EngineHost.Exceptions);
	}
}
