using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Brasavel;
using DuelX;
using UnityEngine;
using Xunit;

// The game keeps static singletons: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: NoRecordedExceptions]

/// <summary>Starts the game through the host's scene builders, and the steps the tests share.</summary>
static class TestGame
{
	/// <summary>Starts the game as a fresh process would, on a new data folder or on the given one.</summary>
	public static string Start(string dataPath = null)
	{
		dataPath ??= Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "duelx-test-" + Guid.NewGuid().ToString("N"))).FullName;
		// Nothing that an earlier start armed or signed in is left in the billing, ad, Facebook and Play
		// Games stand-ins, nor a handler in the game's static callback slots or a current state.
		foreach (Type type in typeof(EventFunction).Assembly.GetTypes())
			if (!type.ContainsGenericParameters && (type == typeof(EventFunction) || type == typeof(AdmobManager) || type == typeof(StateBase)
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
	public static string StartToAccountView(string dataPath = null)
	{
		dataPath = Start(dataPath);
		EngineHost.Run(5);
		Tap();
		return dataPath;
	}

	/// <summary>The app started again on the same data, past the title: a single saved profile logs in.</summary>
	public static void Restart(string dataPath)
	{
		StartToAccountView(dataPath);
		EngineHost.Run(3);
	}

	public static void Tap()
	{
		EngineHost.Tap();
		EngineHost.Frame();
	}

	/// <summary>Taps a second apart: each moves a dialogue or a lesson on by a line.</summary>
	public static void Taps(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Tap();
			EngineHost.Run(1);
		}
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
		WinWithDebugHook();
		LeaveResult();
		return dataPath;
	}

	/// <summary>A new guest past tutorial 113, back from the mission map to the lobby.</summary>
	public static string StartAtMain()
	{
		string dataPath = StartPastFirstTutorial();
		BackToMain();
		EngineHost.Run(1);
		Assert.Equal(GameState.Main, StateBase.gameState);
		return dataPath;
	}

	/// <summary>A new player past tutorial 113 who has won mission 3, back on Main, where the shops open.</summary>
	public static string StartPastMission3()
	{
		string dataPath = StartPastFirstTutorial();
		WinMission("3");
		BackToMain();
		EngineHost.Run(2);
		return dataPath;
	}

	/// <summary>Plays the mission as the ready screen's start does, wins it, leaves the result and closes the score upload's offline answer.</summary>
	public static void WinMission(string id)
	{
		ScenarioManager.instance.PlayMission(id);
		EngineHost.Run(3);
		WinWithDebugHook();
		LeaveResult();
		Tap();
	}

	/// <summary>The game's debug hook wins the mission; its closing line is tapped away and the result shows.</summary>
	public static void WinWithDebugHook()
	{
		Send("GameManager", "MissionClear");
		EngineHost.Run(3);
		Tap();
		EngineHost.Run(6);
	}

	public static void LeaveResult()
	{
		Send("PlayResultView", "NextButton");
		EngineHost.Run(3);
	}

	public static void RaiseLevelTo(int level)
	{
		while (PlayerLevelExpData.instance.level < level)
			PlayerLevelExpData.instance.AddExp(PlayerLevelExpData.instance.nextLevelNeedExp);
	}

	/// <summary>The shop of this period, saved with the given planes, as the shop system loads it.</summary>
	public static void SaveShopLineup(params int[] kinds)
	{
		var data = MsJson.Deserialize(Profile.instance.ShopData) as Dictionary<string, object>;
		((Dictionary<string, object>)data["Shop"])["ShopPlaneList"] = kinds.ToList();
		Profile.instance.ShopData = MsJson.Serialize(data);
		ShopSystem.instance.InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.ShopData) as Dictionary<string, object>);
	}

	/// <summary>A Facebook session the offline server can't confirm, opened on the stand-in.</summary>
	public static void FacebookLogin()
	{
		EventFunction.FacebookLoginSuccess = null;
		FacebookSystem.facebook.Init();
		FacebookSystem.facebook.Login();
	}

	/// <summary>A message to an active object, as an NGUI button sends it, then one frame.</summary>
	public static void Send(string objectName, string method, string arg = null)
	{
		Assert.True(Scenes.Press(objectName, method, arg), objectName + " " + method);
		EngineHost.Frame();
	}

	/// <summary>The back key, as the host's `back` line presses it.</summary>
	public static void Back()
	{
		EngineHost.Back();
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
