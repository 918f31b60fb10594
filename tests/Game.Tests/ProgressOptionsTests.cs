using System;
using System.IO;
using Brasavel;
using DuelX;
using UnityEngine;
using Xunit;

/// <summary>Jobs 39-45: player level, tutorials, options, cloud save, fuel, debug hooks and the back key.</summary>
public class ProgressOptionsTests
{
	/// <summary>
	/// A guest past tutorial 113, on the scenario map. What the map's own set-up throws is left to the
	/// map's tests, so these see only their own path's exceptions.
	/// </summary>
	static string StartOnTheMap()
	{
		string dataPath = TestGame.StartPastFirstTutorial();
		EngineHost.Exceptions.Clear();
		return dataPath;
	}

	/// <summary>Clears the tutorial mission being played and closes its result.</summary>
	static void ClearMission()
	{
		TestGame.Send("GameManager", "MissionClear");
		EngineHost.Run(3);
		TestGame.Tap();
		EngineHost.Run(6);
		TestGame.Send("PlayResultView", "NextButton");
		EngineHost.Run(3);
	}

	/// <summary>Chooses a mission's node on the scenario map (named step-number), then goes to its ready screen.</summary>
	static void ChooseMission(string node)
	{
		TestGame.Send(node, "ChoiceNode");
		EngineHost.Run(1);
		TestGame.Send("ScenarioMap", "NextButton");
		EngineHost.Run(3);
	}

	[Fact]
	public void MissionExpRaisesThePlayerLevel()
	{
		TestGame.StartAsGuest();
		TestGame.Send("Clipping", "Close");
		EngineHost.Run(3);
		// 90 of the 100 that level 1 spans; tutorial 113 gives 20.
		PlayerLevelExpData.instance.AddExp(90);
		TestGame.Send("GameManager", "MissionClear");
		EngineHost.Run(3);
		TestGame.Tap();
		EngineHost.Run(6);

		Assert.Equal(2, PlayerLevelExpData.instance.level);
		Assert.Equal(110, Profile.instance.experience);
		Assert.Equal(10, PlayerLevelExpData.instance.currentLevelExp);
		Assert.Equal("2", PlayResultView.Instance._levelExp._levelLabel.text);
		Assert.Equal("120", PlayResultView.Instance._levelExp._maxExpLabel.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LevelTableAndItsGates()
	{
		StartOnTheMap();
		// Level n ends at the D_Exp TotalExp of row n.
		Assert.Equal(1, LevelExpData.GetCurrentLevel(99));
		Assert.Equal(2, LevelExpData.GetCurrentLevel(100));
		Assert.Equal(9, LevelExpData.GetCurrentLevel(1619));
		Assert.Equal(10, LevelExpData.GetCurrentLevel(1620));
		Assert.Equal(60, LevelExpData.GetCurrentLevel(LevelExpData.GetMaxTotalExp()));
		Assert.Equal(10, LevelExpData.GetCurrentLevelExp(2, 110));

		while (StateBase.gameState == GameState.ScenarioMap)
			TestGame.Send("ScenarioMap", "BackButton");
		EngineHost.Run(1);
		Assert.Equal(GameState.Main, StateBase.gameState);
		TestGame.Send("Main", "PVPButton");
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.IsType<YesNoPopup>(PopupManager.getInstance.GetTop());

		PlayerLevelExpData.instance.AddExp(1620 - Profile.instance.experience);
		Assert.Equal(10, PlayerLevelExpData.instance.level);
		// The back key closes the notice; at level 10 PVP opens.
		Back();
		TestGame.Send("Main", "PVPButton");
		EngineHost.Run(1);
		Assert.Equal(GameState.PVP, StateBase.gameState);

		// Past the top the total stops at the last level's start and more is ignored.
		PlayerLevelExpData.instance.AddExp(1e6);
		PlayerLevelExpData.instance.AddExp(100);
		Assert.Equal(LevelExpData.GetMaxLevel(), PlayerLevelExpData.instance.level);
		Assert.Equal(LevelExpData.GetMaxTotalExp(), Profile.instance.experience);
	}

	[Fact]
	public void TutorialsStartWhereTheCodeStartsThemAndAreMarkedComplete()
	{
		StartOnTheMap();
		ScenarioManager scenarios = ScenarioManager.instance;
		Assert.True(scenarios.CheckMissionCompleteState("113"));

		// Mission 1's ready screen first teaches the workmanship item (114).
		ChooseMission("1-1");
		Assert.Equal(GameState.PlayReady, StateBase.gameState);
		Assert.IsType<Scenario114>(scenarios.currentMission);
		TestGame.Tap();
		EngineHost.Run(1);
		TestGame.Send("Workmanship100", "OnClick");
		EngineHost.Run(5);
		Assert.True(scenarios.CheckMissionCompleteState("114"));
		TestGame.Send("PlayResultView", "NextButton");

		// Its sortie first teaches dodging (115), then goes on to mission 1.
		TestGame.Send("PlayReady", "GameStartButton");
		EngineHost.Run(3);
		Assert.IsType<Scenario115>(scenarios.currentMission);
		ClearMission();
		Assert.True(scenarios.CheckMissionCompleteState("115"));
		Assert.Equal("1", scenarios.currentMissionID);
		Assert.IsType<Scenario1>(scenarios.currentMission);

		// Mission 14 is preceded by the roll lesson (118).
		scenarios.PlayMission("14");
		EngineHost.Run(3);
		Assert.IsType<Scenario118>(scenarios.currentMission);
		ClearMission();
		Assert.True(scenarios.CheckMissionCompleteState("118"));
		Assert.Equal("14", scenarios.currentMissionID);
	}

	[Fact]
	public void OptionsAreKeptAndReadBack()
	{
		string dataPath = StartOnTheMap();
		TestGame.Send("StateMainGUI", "OptionButton");
		Assert.Equal(GameState.Option, StateBase.gameState);
		TestGame.Send("Option", "MusicButton");
		TestGame.Send("Option", "SoundButton");
		TestGame.Send("Option", "VibrationButton");
		TestGame.Send("Option", "ControlTypeChange");
		TestGame.Send("Option", "SetTouchLeft", "true");
		TestGame.Send("Option", "CopyClipboardUID");
		Assert.Equal("Sound Effects: Off", GameObject.Find("_effectSoundLabel").GetComponent<UILabel>().text);
		Assert.True(SoundManager.instance._guiAudioSource.mute);
		TestGame.Send("Option", "MainButton");
		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
		Assert.Empty(EngineHost.Exceptions);

		// A new start reads the saved settings back.
		Scenes.Start(dataPath);
		EngineHost.Run(5);
		Assert.False(Option.enableMusic);
		Assert.False(Option.enableSound);
		Assert.False(Option.enableVibration);
		Assert.False(Option.isTouchControl);
		Assert.True(Option.isTouchLeft);
		Assert.True(SoundManager.instance._guiAudioSource.mute);
	}

	[Fact]
	public void FacebookButtonLinksOfflineOrLogsOut()
	{
		StartOnTheMap();
		TestGame.Send("StateMainGUI", "OptionButton");
		TestGame.Send("Option", "FacebookButton");
		EngineHost.Run(2);
		// No server: the link fails with the network message and the screen comes back.
		Assert.Equal(GameState.Option, StateBase.gameState);
		Assert.Equal(TextLanguage.GetText("MsgNetworkError"), GameObject.Find("_messageLabel").GetComponent<UILabel>().text);
		Assert.True(GameObject.Find("Option").GetComponent<Option>()._optionGUIObj.activeSelf);

		// Signed in to Facebook outside the link flow.
		EventFunction.FacebookLoginSuccess = null;
		FacebookSystem.facebook.Login();
		EngineHost.Run(1);
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
		TestGame.Send("Option", "FacebookButton");
		Assert.False(Facebook.Unity.FB.IsLoggedIn);
		Assert.Equal(GameState.Account, StateBase.gameState);
	}

	[Fact]
	public void CloudSaveAndLoadReplaceTheLocalData()
	{
		string dataPath = StartOnTheMap();
		TestGame.Send("StateMainGUI", "CloudButton");
		const string cloud = "PlatformCloudGUI(Clone)";
		if (!Social.Active.localUser.authenticated)
			TestGame.Send(cloud, "LogInOutButton");
		TestGame.Send(cloud, "SaveButton");
		Assert.True(File.Exists(Path.Combine(dataPath, "SavedGames", "GameSaveFile")));
		int gold = MoneySystem.instance.GetMoney(MoneyKind.Gold);

		MoneySystem.instance.AddMoney(MoneyKind.Gold, 500);
		FuelSystem.instance.ConsumePlayCount(3);
		TestGame.Send(cloud, "LoadButton");
		EngineHost.Run(2);
		Assert.Equal(gold, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		Assert.Equal(10, FuelSystem.instance.fuelCount);
		Assert.Equal(20, PlayerLevelExpData.instance.totalExp);
		Assert.True(ScenarioManager.instance.CheckMissionCompleteState("113"));

		// Signed out, loading does nothing; achievements and the leaderboard sign in first.
		TestGame.Send(cloud, "LogInOutButton");
		Assert.False(Social.Active.localUser.authenticated);
		MoneySystem.instance.AddMoney(MoneyKind.Gold, 500);
		TestGame.Send(cloud, "LoadButton");
		Assert.Equal(gold + 500, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		TestGame.Send(cloud, "AchiveButton");
		Assert.True(Social.Active.localUser.authenticated);
		TestGame.Send(cloud, "ShowLeaderboard");
		TestGame.Send(cloud, "Close");
		Assert.False(GameObject.Find(cloud));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FuelRefillsOverTimeUpToTheCap()
	{
		StartOnTheMap();
		FuelSystem fuel = FuelSystem.instance;
		Assert.True(fuel.ConsumePlayCount(1));
		Assert.Equal(9, Profile.instance.FuelCount);
		EngineHost.Run(300);
		Assert.Equal(9, fuel.fuelCount);
		Assert.InRange(fuel.addFuelNextTime, 299, 301);
		EngineHost.Run(301);
		Assert.Equal(10, fuel.fuelCount);
		Assert.Equal(0, fuel.addFuelNextTime);
		Assert.Equal("10/10", GameObject.Find("_fuelLabel").GetComponent<UILabel>().text);

		// All or nothing, and rewards pass the cap.
		Assert.False(fuel.ConsumePlayCount(11));
		fuel.AddPlayCount(5);
		Assert.Equal(15, Profile.instance.FuelCount);
	}

	[Fact]
	public void FuelCatchesUpOnWholePeriodsAtLogin()
	{
		StartOnTheMap();
		Profile.instance.FuelCount = 5;
		// 25 minutes ago: two periods of 10 minutes pass, 5 minutes are left to the next.
		Profile.instance.lastGetPlayCountTime = DateTime.UtcNow.AddSeconds(-1500).ToString("yyyy-MM-dd HH:mm:ss");
		FuelSystem.instance.InitLocalAndCloudData();

		Assert.Equal(7, FuelSystem.instance.fuelCount);
		Assert.InRange(FuelSystem.instance.addFuelNextTime, 299, 301);
		DateTime saved = Convert.ToDateTime(Profile.instance.lastGetPlayCountTime);
		Assert.InRange((DateTime.UtcNow - saved).TotalSeconds, 299, 302);

		// Play counts never refill past 10.
		Profile.instance.lastGetPlayCountTime = DateTime.UtcNow.AddHours(-5).ToString("yyyy-MM-dd HH:mm:ss");
		FuelSystem.instance.InitLocalAndCloudData();
		Assert.Equal(10, FuelSystem.instance.fuelCount);
	}

	[Fact]
	public void DebugHooksDoWhatTheySay()
	{
		StartOnTheMap();
		TestGame.Send("GameManager", "FuelAdd");
		Assert.Equal(20, Profile.instance.FuelCount);
		PlaneInfo plane = PlaneInventory.instance.currentPlaneInfo;
		int level = plane.level;
		TestGame.Send("GameManager", "SetGearEXPMax");
		Assert.True(plane.level > level);

		TestGame.Send("GameManager", "Reset");
		Assert.Equal(GameState.Account, StateBase.gameState);
		Assert.Equal(0, Profile.GetProfileCount());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BackKeyClosesPopupsPausesPlayAndLeavesTheResult()
	{
		TestGame.StartAsGuest();
		TestGame.Send("Clipping", "Close");
		EngineHost.Run(3);
		Assert.Equal(GameState.Play, StateBase.gameState);
		// With the dialogue on top the key answers it (113 shows its line again) instead of pausing.
		Assert.IsType<DialogueGUI>(PopupManager.getInstance.GetTop());
		Back();
		Assert.Equal(1f, Time.timeScale);
		// The lesson's first step holds the dialogue open, hidden: the key closes it, then pauses
		// play and then goes on.
		Assert.False(DialogueGUI.instance._dialogueBox.gameObject.activeSelf);
		Back();
		Assert.Equal(1f, Time.timeScale);
		Assert.IsNotType<DialogueGUI>(PopupManager.getInstance.GetTop());
		Back();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(PlayGUI.playGUI._stopOptionView.activeSelf);
		Back();
		Assert.False(PlayGUI.playGUI._stopOptionView.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		TestGame.Send("GameManager", "MissionClear");
		EngineHost.Run(3);
		TestGame.Tap();
		EngineHost.Run(6);
		Assert.True(PlayResultView.Instance._view.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
		Back();
		EngineHost.Run(1);
		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
		Assert.False(PlayResultView.Instance._view.activeSelf);
		// What the map's own set-up throws is left to the map's tests.
		EngineHost.Exceptions.Clear();

		TestGame.Send("StateMainGUI", "CloudButton");
		Assert.True(GameObject.Find("PlatformCloudGUI(Clone)"));
		Back();
		Assert.False(GameObject.Find("PlatformCloudGUI(Clone)"));
		Assert.True(GameObject.Find("StateMainGUI").GetComponent<StateMainGUI>()._buttons.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	static void Back()
	{
		EngineHost.Back();
		EngineHost.Frame();
	}
}
