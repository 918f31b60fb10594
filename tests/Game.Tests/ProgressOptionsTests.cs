using System;
using System.IO;
using System.Linq;
using Brasavel;
using DuelX;
using UnityEngine;
using Xunit;

/// <summary>Player level, tutorials, options, cloud save, fuel, debug hooks and the back key.</summary>
public class ProgressOptionsTests
{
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
		TestGame.WinWithDebugHook();

		Assert.Equal(2, PlayerLevelExpData.instance.level);
		Assert.Equal(110, Profile.instance.experience);
		Assert.Equal(10, PlayerLevelExpData.instance.currentLevelExp);
		Assert.Equal("2", PlayResultView.Instance._levelExp._levelLabel.text);
		Assert.Equal("120", PlayResultView.Instance._levelExp._maxExpLabel.text);
	}

	[Fact]
	public void LevelTableAndItsGates()
	{
		TestGame.StartPastFirstTutorial();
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
		TestGame.Back();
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
		TestGame.StartPastFirstTutorial();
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
		Sortie();
		Assert.IsType<Scenario115>(scenarios.currentMission);
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		Assert.True(scenarios.CheckMissionCompleteState("115"));
		Assert.Equal("1", scenarios.currentMissionID);
		Assert.IsType<Scenario1>(scenarios.currentMission);
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();

		// Mission 3's sortie first teaches the booster and the brake (116).
		ChooseMission("1-2");
		Sortie();
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		ChooseMission("1-3");
		Sortie();
		Assert.IsType<Scenario116>(scenarios.currentMission);
		TestGame.Taps(2);
		TestGame.Send("_booster", "OnPress", "true");
		EngineHost.Run(4);
		TestGame.Taps(2);
		TestGame.Send("_break", "OnPress", "true");
		EngineHost.Run(4);
		TestGame.Taps(2);
		EngineHost.Run(2);
		Assert.True(scenarios.CheckMissionCompleteState("116"));
		Assert.True(PlayResultView.Instance._view.activeSelf);
	}

	[Fact]
	public void SkillLessonsPlayBeforeTheirMissionsAndGoOnToThem()
	{
		TestGame.StartPastFirstTutorial();
		ScenarioManager scenarios = ScenarioManager.instance;
		// Roll, rocket, time zone and turn-around, each before the mission that first needs it (the
		// win of mission 34 goes straight on to 35, so it comes last).
		foreach (string[] pair in new[] { new[] { "14", "118" }, new[] { "22", "119" }, new[] { "83", "121" }, new[] { "34", "120" } })
		{
			ScenarioManager.instance.PlayMission(pair[0]);
			EngineHost.Run(3);
			Assert.Equal("Scenario" + pair[1], scenarios.currentMission.GetType().Name);
			TestGame.Taps(2);
			string skill = LitSkillButton();
			TestGame.Send(skill, "OnPress", "true");
			TestGame.Send(skill, "OnPress", "false");
			// The time zone lesson then asks the player to hold out for 11 seconds under a volley
			// whose flight the game seeds from the clock: the debug hook ends it won.
			if (pair[1] == "121")
				TestGame.Send("GameManager", "MissionClear");
			EngineHost.Run(13);
			TestGame.Taps(2);
			EngineHost.Run(6);
			Assert.True(scenarios.CheckMissionCompleteState(pair[1]), pair[1]);
			Assert.True(PlayResultView.Instance._view.activeSelf);
			TestGame.Send("PlayResultView", "NextButton");
			EngineHost.Run(3);
			Assert.Equal(pair[0], scenarios.currentMissionID);
			TestGame.WinWithDebugHook();
			TestGame.LeaveResult();
			TestGame.Tap();
		}
	}

	[Fact]
	public void GearLevelLessonsPlayOnTheReadyScreenAndAtTheSortie()
	{
		StartPastMissionOne();
		ScenarioManager scenarios = ScenarioManager.instance;

		// A level 10 gear on the ready screen first learns to mix in the hangar (117).
		TestGame.Send("GameManager", "SetGearEXPMax");
		ChooseMission("1-1");
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.IsType<Scenario117>(scenarios.currentMission);
		TestGame.Taps(4);
		TestGame.Send("Main", "InfoButton");
		EngineHost.Run(3);
		TestGame.Taps(3);
		TestGame.Send("Info", "MixButton");
		EngineHost.Run(2);
		TestGame.Taps(3);
		MixMainGearView view = ((Info)StateBase.currentState)._mixGUI._mainGearView;
		TestGame.Send("SubGearCell0", "OnClick");
		TapUnchosenGear();
		TestGame.Send("SubGearCell1", "OnClick");
		TapUnchosenGear();
		TestGame.Taps(3);
		TestGame.Send("_mainGearView", "AssembleButton");
		TestGame.Send("_mainGearView", "AssembleGoldButton");
		EngineHost.Run(5);
		TestGame.Taps(3);
		TestGame.Send("_mixGUI", "CloseMixResult");
		EngineHost.Run(3);
		Assert.True(scenarios.CheckMissionCompleteState("117"));
		Assert.Equal(1, PlaneInventory.instance.currentPlaneInfo.assembleCount);
		// The lesson's two practice gears are gone again.
		Assert.Single(PlaneInventory.instance.planes);

		// From level 5 a sortie first teaches the skill in the first slot (124).
		TestGame.Taps(3);
		TestGame.Send("PlayResultView", "NextButton");
		EngineHost.Run(3);
		Assert.Equal(GameState.PlayReady, StateBase.gameState);
		Sortie();
		Assert.IsType<Scenario124>(scenarios.currentMission);
		TestGame.Taps(2);
		TestGame.Send("Skill1", "OnPress", "true");
		TestGame.Send("Skill1", "OnPress", "false");
		EngineHost.Run(7);
		TestGame.Taps(2);
		EngineHost.Run(2);
		Assert.True(scenarios.CheckMissionCompleteState("124"));
	}

	[Fact]
	public void TheGambleLessonPlaysWhenMission16FirstNeedsIt()
	{
		StartPastMissionOne();
		ScenarioManager scenarios = ScenarioManager.instance;

		// Mission 16's ready screen first teaches the gamble (123), open once mission 3 is won.
		TestGame.WinMission("3");
		TestGame.WinMission("15");
		TestGame.Send("1-16", "ChoiceNode");
		EngineHost.Run(1);
		TestGame.Send("ScenarioMap", "NextButton");
		EngineHost.Run(3);
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.IsType<Scenario123>(scenarios.currentMission);
		// The day's first visit to Main brings its bonus first.
		TestGame.Send("_yesNoPopup", "IdentifyButton");
		TestGame.Taps(3);
		TestGame.Send("Main", "GambleButton");
		EngineHost.Run(3);
		Assert.Equal(GameState.Gamble, StateBase.gameState);
		TestGame.Taps(3);
		TestGame.Send("GearBuy0", "OnClick");
		TestGame.Send("_yesNoPopup", "NoButton");
		TestGame.Send("_yesNoPopup", "YesButton");
		EngineHost.Run(4);
		TestGame.Taps(3);
		Assert.True(scenarios.CheckMissionCompleteState("123"));
	}

	/// <summary>A new player past tutorial 113, the lessons before mission 1 (114, 115) and mission 1.</summary>
	static void StartPastMissionOne()
	{
		TestGame.StartPastFirstTutorial();
		ChooseMission("1-1");
		TestGame.Tap();
		EngineHost.Run(1);
		TestGame.Send("Workmanship100", "OnClick");
		EngineHost.Run(5);
		TestGame.Send("PlayResultView", "NextButton");
		Sortie();
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
	}

	static void Sortie()
	{
		TestGame.Send("PlayReady", "GameStartButton");
		EngineHost.Run(3);
	}

	/// <summary>The skill button a lesson lights up: raised with its sprites above the lesson's overlay.</summary>
	static string LitSkillButton()
	{
		foreach (SkillButton skill in Joystick.joystick._skills)
			foreach (UISprite sprite in skill.GetComponentsInChildren<UISprite>())
				if (sprite.depth >= 200)
					return skill.name;
		return null;
	}

	/// <summary>A tap on the gear list's cell not yet chosen (the cells share a name, so the host can't tell them apart).</summary>
	static void TapUnchosenGear()
	{
		Transform grid = GearListView.instance._uiGrid.transform;
		for (int i = 0; i < grid.childCount; i++)
		{
			PlaneCell cell = grid.GetChild(i).GetComponent<PlaneCell>();
			if (cell && !cell._choiceGUI.activeSelf)
			{
				foreach (EventDelegate onClick in cell.GetComponent<UIButton>().onClick.ToArray())
					onClick.Execute();
				EngineHost.Frame();
				return;
			}
		}
	}

	[Fact]
	public void OptionsAreKeptAndReadBack()
	{
		string dataPath = TestGame.StartPastFirstTutorial();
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

		// A new start reads the saved settings back.
		TestGame.Start(dataPath);
		EngineHost.Run(5);
		Assert.False(Option.enableMusic);
		Assert.False(Option.enableSound);
		Assert.False(Option.enableVibration);
		Assert.False(Option.isTouchControl);
		Assert.True(Option.isTouchLeft);
		Assert.True(SoundManager.instance._guiAudioSource.mute);
	}

	[Fact]
	public void FacebookButtonLogsOutASignedInPlayer()
	{
		// The offline link is AccountTests': here the player is signed in to Facebook.
		TestGame.StartPastFirstTutorial();
		TestGame.Send("StateMainGUI", "OptionButton");
		TestGame.FacebookLogin();
		EngineHost.Run(1);
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
		TestGame.Send("Option", "FacebookButton");
		Assert.False(Facebook.Unity.FB.IsLoggedIn);
		Assert.Equal(GameState.Account, StateBase.gameState);
	}

	[Fact]
	public void CloudSaveAndLoadReplaceTheLocalData()
	{
		string dataPath = TestGame.StartPastFirstTutorial();
		PlaneInventory planes = PlaneInventory.instance;
		PlaneInfo current = planes.currentPlaneInfo;
		planes.AddPlane(new PlaneInfo(PlaneManager.instance.GetPlaneInfo(5)));
		TestGame.Send("StateMainGUI", "CloudButton");
		const string cloud = "PlatformCloudGUI(Clone)";
		TestGame.Send(cloud, "SaveButton");
		Assert.True(File.Exists(Path.Combine(dataPath, "SavedGames", "GameSaveFile")));
		int gold = MoneySystem.instance.GetMoney(MoneyKind.Gold);

		MoneySystem.instance.AddMoney(MoneyKind.Gold, 500);
		FuelSystem.instance.ConsumePlayCount(3);
		planes.currentPlaneInfo = planes.planes.Values.Single(plane => plane != current);
		TestGame.Send(cloud, "LoadButton");
		EngineHost.Run(2);
		Assert.Equal(current.planeKind, planes.currentPlaneInfo.planeKind);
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
	}

	[Fact]
	public void FuelRefillsOverTimeUpToTheCap()
	{
		TestGame.StartPastFirstTutorial();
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

		// A Hero mission's 3 from a full tank starts the countdown, which the pause menu's stopped
		// time holds.
		Assert.True(fuel.ConsumePlayCount(5));
		Assert.True(fuel.ConsumePlayCount(3));
		Time.timeScale = 0f;
		EngineHost.Run(10);
		Time.timeScale = 1f;
		Assert.InRange(fuel.addFuelNextTime, 589, 591);
	}

	[Fact]
	public void FuelCatchesUpOnWholePeriodsAtLogin()
	{
		TestGame.StartPastFirstTutorial();
		Profile.instance.FuelCount = 5;
		// 25 minutes ago: two periods of 10 minutes pass, 5 minutes are left to the next.
		Profile.instance.lastGetPlayCountTime = DateTime.UtcNow.AddSeconds(-1500).ToString("yyyy-MM-dd HH:mm:ss");
		FuelSystem.instance.InitLocalAndCloudData();

		Assert.Equal(7, FuelSystem.instance.fuelCount);
		Assert.InRange(FuelSystem.instance.addFuelNextTime, 299, 301);
		DateTime saved = Convert.ToDateTime(Profile.instance.lastGetPlayCountTime);
		Assert.InRange((DateTime.UtcNow - saved).TotalSeconds, 299, 302);

		// A second load (a cloud load) ends the running countdown: one fuel in those 300 s, the next 600 s on.
		FuelSystem.instance.InitLocalAndCloudData();
		EngineHost.Run(301);
		Assert.Equal(8, FuelSystem.instance.fuelCount);
		Assert.InRange(FuelSystem.instance.addFuelNextTime, 598, 600);

		// Play counts never refill past 10.
		Profile.instance.lastGetPlayCountTime = DateTime.UtcNow.AddHours(-5).ToString("yyyy-MM-dd HH:mm:ss");
		FuelSystem.instance.InitLocalAndCloudData();
		Assert.Equal(10, FuelSystem.instance.fuelCount);
	}

	[Fact]
	public void DebugHooksDoWhatTheySay()
	{
		TestGame.StartPastFirstTutorial();
		TestGame.Send("GameManager", "FuelAdd");
		Assert.Equal(20, Profile.instance.FuelCount);
		PlaneInfo plane = PlaneInventory.instance.currentPlaneInfo;
		int level = plane.level;
		TestGame.Send("GameManager", "SetGearEXPMax");
		Assert.True(plane.level > level);

		TestGame.Send("GameManager", "Reset");
		Assert.Equal(GameState.Account, StateBase.gameState);
		Assert.Equal(0, Profile.GetProfileCount());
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
		TestGame.Back();
		Assert.Equal(1f, Time.timeScale);
		// The lesson's first step holds the dialogue open, hidden: the key closes it, then pauses
		// play and then goes on.
		Assert.False(DialogueGUI.instance._dialogueBox.gameObject.activeSelf);
		TestGame.Back();
		Assert.Equal(1f, Time.timeScale);
		Assert.IsNotType<DialogueGUI>(PopupManager.getInstance.GetTop());
		TestGame.Back();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(PlayGUI.playGUI._stopOptionView.activeSelf);
		TestGame.Back();
		Assert.False(PlayGUI.playGUI._stopOptionView.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		TestGame.WinWithDebugHook();
		Assert.True(PlayResultView.Instance._view.activeSelf);
		TestGame.Back();
		EngineHost.Run(1);
		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
		Assert.False(PlayResultView.Instance._view.activeSelf);

		TestGame.Send("StateMainGUI", "CloudButton");
		Assert.True(GameObject.Find("PlatformCloudGUI(Clone)"));
		TestGame.Back();
		Assert.False(GameObject.Find("PlatformCloudGUI(Clone)"));
		Assert.True(GameObject.Find("StateMainGUI").GetComponent<StateMainGUI>()._buttons.activeSelf);
	}
}
