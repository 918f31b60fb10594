using System.Collections.Generic;
using DuelX;
using UnityEngine;
using Xunit;

/// <summary>
/// The mission map, difficulty, the ready screen, the result and the continue offer. Missions are won with the game's debug hook (GameManager.MissionClear).
/// </summary>
public class MissionScreenTests
{
	[Fact]
	public void MapOpensAStepAndShowsTheChosenMissionsInfo()
	{
		TestGame.StartPastFirstTutorial();
		TestGame.Send("ScenarioMap", "BackButton");
		EngineHost.Run(1);
		ScenarioStageGUI stage = ((ScenarioMap)StateBase.currentState)._chapter1;
		Assert.False(stage._scenarioStages.activeSelf);
		Assert.False(stage._scenarioSteps.cells[0]._off.activeSelf);
		Assert.True(stage._scenarioSteps.cells[1]._off.activeSelf);

		TestGame.Send("ScenarioStep2", "OnClick");
		Assert.False(stage._scenarioStages.activeSelf);
		TestGame.Send("ScenarioStep1", "OnClick");
		EngineHost.Run(1);
		Assert.True(stage._scenarioStages.activeSelf);
		Assert.Equal("First Sortie", stage._stageStepTitleLabel.text);

		TestGame.Send("1-2", "ChoiceNode");
		EngineHost.Run(1);
		Assert.NotEqual("2", ScenarioManager.instance.currentMissionID);
		TestGame.Send("1-1", "ChoiceNode");
		EngineHost.Run(1);
		ScenarioInfoGUI info = stage._scenarioInfoGUI;
		Assert.True(info.gameObject.activeSelf);
		Assert.Equal("1", ScenarioManager.instance.currentMissionID);
		Assert.Equal("Operation Crimson Eagle", info._scenarioTitle.text);
		Assert.Equal("Shoot down the enemy gears.", info._successCondition.text);
		Assert.Equal("money", info._rewardSlots[0].spriteName);
		Assert.Equal("100", info._rewardCountLabels[0].text);
		Assert.Equal("x1", info._fuelCountLabel.text);

		TestGame.Send("ScenarioMap", "NextButton");
		Assert.Equal(GameState.PlayReady, StateBase.gameState);
		Assert.Equal("1-1", ((PlayReady)StateBase.currentState)._scenarioLevel.text);
	}

	[Fact]
	public void DifficultySetsTheFuelTheEnemiesAndWhereTheStarsGo()
	{
		PlayToMissionOne();
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		// A won mission's repeat pays more on Hero, and its info follows the level.
		ScenarioInfoGUI info = ((ScenarioMap)StateBase.currentState)._chapter1._scenarioInfoGUI;
		TestGame.Send("1-1", "ChoiceNode");
		EngineHost.Run(1);
		Assert.Equal("100", info._rewardCountLabels[0].text);
		TestGame.Send("LevelOfDifficultySelectView(Clone)", "HeroButton");
		Assert.Equal("200", info._rewardCountLabels[0].text);
		TestGame.Send("1-2", "ChoiceNode");
		EngineHost.Run(1);

		TestGame.Send("LevelOfDifficultySelectView(Clone)", "HeroButton");
		Assert.Equal(MissionLevel.Hero, MissionLevelSystem.instance.currentMissionLevel);
		Assert.Equal("x3", info._fuelCountLabel.text);
		Ready();
		Launch();
		Assert.Equal("2", ScenarioManager.instance.currentMissionID);
		// Mission 2 starts with one enemy; Hero adds two, each with two more HP than its gear.
		PlayFighterManager fighters = PlayFighterManager.instance;
		Assert.Equal(3, fighters.lifeEnemyCount);
		Fighter added = fighters.enemys[2];
		Assert.Equal(PlaneManager.instance.GetPlaneInfo(added.planeInfo.planeKind).hp + 2, added.planeInfo.hp);

		TestGame.WinWithDebugHook();
		Assert.Equal(3, ScenarioManager.instance.GetStarScore("2", MissionLevel.Hero));
		Assert.Equal(0, ScenarioManager.instance.GetStarScore("2", MissionLevel.Trainee));
	}

	[Fact]
	public void ReadyScreenTakesTheChosenItemAndStartsTheMission()
	{
		PlayToMissionOne();
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		Ready();
		Assert.Equal(GameState.PlayReady, StateBase.gameState);
		ItemManager.instance.AddItemCount(NewItemKind.Exp50, 1);

		TestGame.Send("Exp50", "OnClick");
		Assert.Equal(new[] { NewItemKind.Exp50 }, ItemManager.instance.selectItems);
		TestGame.Send("PlayReady", "GameStartButton");
		EngineHost.Run(3);

		Assert.Equal(GameState.Play, StateBase.gameState);
		Assert.Equal("2", ScenarioManager.instance.currentMissionID);
		Assert.True(PlayFighterManager.instance.playerPlayInfo.enableItem(NewItemKind.Exp50));
		Assert.Equal(0, ItemManager.instance.GetItemCount(NewItemKind.Exp50));
	}

	[Fact]
	public void WonMissionPaysItsRewardsKeepsItsProgressAndOpensTheNext()
	{
		string dataPath = PlayToMissionOne();
		int gold = MoneySystem.instance.GetMoney(MoneyKind.Gold);
		double exp = PlayerLevelExpData.instance.totalExp;
		float workmanship = PlaneInventory.instance.currentPlaneInfo.totalWorkmanship;
		// Tutorial 113 and lessons 114 and 115 paid their 10 each: the item kept for mission 1 added nothing.
		Assert.Equal(30, workmanship);

		TestGame.WinWithDebugHook();

		PlayResultView result = PlayResultView.Instance;
		Assert.True(result._view.activeSelf);
		Assert.Equal("Mission Complete", result._title.text);
		Assert.All(result._starScore.star, star => Assert.True(star.activeSelf));
		Assert.Equal("150", result._score.text);
		Assert.Equal("100", result._rewardCountLabels[0].text);
		Assert.Equal(gold + 100, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		// The lessons on the way spent no fuel; the won mission spends its one.
		Assert.Equal(9, FuelSystem.instance.fuelCount);
		Assert.Equal(exp + 40, PlayerLevelExpData.instance.totalExp);
		// The workmanship item chosen in the item lesson doubles the 20 of the table, and is used up.
		Assert.Equal(workmanship + 40, PlaneInventory.instance.currentPlaneInfo.totalWorkmanship);
		Assert.Equal(0, ItemManager.instance.GetItemCount(NewItemKind.Workmanship100));
		// Each ad button pays its reward once more, only for a watched video.
		TestGame.Send("PlayResultView", "ShowAdsExpMultiply");
		EngineHost.Run(3);
		Assert.Equal(exp + 40, PlayerLevelExpData.instance.totalExp);
		AdmobManager.SetNextVideoWatched();
		TestGame.Send("PlayResultView", "ShowAdsWorkmanshopMultiply");
		EngineHost.Run(3);
		Assert.Equal(workmanship + 60, PlaneInventory.instance.currentPlaneInfo.totalWorkmanship);

		TestGame.LeaveResult();
		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
		Assert.Equal("2", ScenarioManager.instance.nextMissionID);
		Assert.Equal("Operation Iron Storm", ((ScenarioMap)StateBase.currentState)._chapter1._scenarioInfoGUI._scenarioTitle.text);

		// The progress outlives the session.
		TestGame.Restart(dataPath);
		Assert.True(ScenarioManager.instance.CheckMissionCompleteState("1"));
		Assert.Equal(3, ScenarioManager.instance.GetStarScore("1", MissionLevel.Trainee));
		Assert.True(ScenarioManager.instance.CheckScenarioOpenState("2"));
	}

	[Fact]
	public void LostMissionContinuesAfterAWatchedAdAndEndsFailedWhenTheOfferIsDeclined()
	{
		PlayToMissionOne();
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		Ready();
		Launch();
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		// Mission 3, a boost race, comes after its lesson (116); left alone the rival wins it.
		Ready();
		Launch();
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		Assert.Equal("3", ScenarioManager.instance.currentMissionID);
		TestGame.Taps(4);
		EngineHost.Run(70);
		YesNoPopup offer = MessageBox.instance._yesNoPopup;
		Assert.True(offer.gameObject.activeSelf);
		Assert.Equal("Watch a video to continue the mission?", offer._message.text);

		// A video not watched brings the offer back; a watched one gives the race another minute.
		TestGame.Send("_yesNoPopup", "NoButton");
		EngineHost.Run(1);
		Assert.True(offer.gameObject.activeSelf);
		AdmobManager.SetNextVideoWatched();
		TestGame.Send("_yesNoPopup", "NoButton");
		EngineHost.Run(1);
		Assert.False(offer.gameObject.activeSelf);
		Assert.True(ScenarioManager.instance.isPlay);
		Assert.InRange(ScenarioManager.instance.currentMission.remainTime, 59f, 60f);
		EngineHost.Run(70);
		Assert.True(offer.gameObject.activeSelf);

		TestGame.Send("_yesNoPopup", "YesButton");
		EngineHost.Run(1);
		TestGame.Tap();
		EngineHost.Run(6);
		PlayResultView result = PlayResultView.Instance;
		Assert.Equal("Mission Failed", result._title.text);
		ScenarioData data = ScenarioManager.instance.scenarioData["3"];
		Assert.False(data._rewardCompletion);
		Assert.Equal(1, data._failCount);
		TestGame.LeaveResult();
		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
	}

	[Fact]
	public void StarsFollowTheDamageTakenTheScoreFollowsTheStarsAndTheBestIsKept()
	{
		PlayToMissionOne();
		// Mission 1 gives 3 stars for at most 1 damage, 2 for 3, 1 for 5.
		PlayFighterManager.instance.player.Damage(null, 2);
		TestGame.WinWithDebugHook();
		Assert.Equal("100", PlayResultView.Instance._score.text);
		Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(PlayResultView.Instance._starScore.star, star => star.activeSelf));
		Assert.Equal(2, ScenarioManager.instance.GetStarScore("1", MissionLevel.Trainee));
		TestGame.LeaveResult();

		ReplayMissionOne();
		TestGame.WinWithDebugHook();
		Assert.Equal(3, ScenarioManager.instance.GetStarScore("1", MissionLevel.Trainee));
		TestGame.LeaveResult();

		ReplayMissionOne();
		PlayFighterManager.instance.player.Damage(null, 4);
		TestGame.WinWithDebugHook();
		Assert.Equal("50", PlayResultView.Instance._score.text);
		Assert.Equal(3, ScenarioManager.instance.GetStarScore("1", MissionLevel.Trainee));
		Assert.Equal(150, ScenarioManager.instance.scenarioData["1"]._score);
	}

	[Fact]
	public void ScoreAddsFiftyAStarAndTheKindsOwnPart()
	{
		TestGame.StartPastFirstTutorial();
		FighterPlayInfo play = PlayFighterManager.instance.playerPlayInfo;
		Assert.Equal(100, Calculator.ScoreResult(play, ScoreType.Normal, 30f, 2));
		// Time kinds add 50 a whole second left.
		Assert.Equal(600 + 150, Calculator.ScoreResult(play, ScoreType.TimeMinus, 12.9f, 3));
		Assert.Equal(play.fighter.hp * 100 + 50, Calculator.ScoreResult(play, ScoreType.TimePlus, 0f, 1));
	}

	[Fact]
	public void RepeatRewardsGrowWithTheLevelAndFirstClearsPayTheTable()
	{
		TestGame.StartPastFirstTutorial();
		ScenarioReward rewards = ScenarioReward.instance;
		MissionLevelSystem levels = MissionLevelSystem.instance;

		// 113 was cleared: a repeat pays gold and exp with the level's bonus.
		levels.currentMissionLevel = MissionLevel.Trainee;
		Assert.Equal("50", rewards.GetScenarioReward("113")["Gold"]);
		Assert.Equal("20", rewards.GetScenarioReward("113")["Exp"]);
		levels.currentMissionLevel = MissionLevel.Ace;
		Assert.Equal("100", rewards.GetScenarioReward("113")["Gold"]);
		Assert.Equal("30", rewards.GetScenarioReward("113")["Exp"]);
		levels.currentMissionLevel = MissionLevel.Hero;
		Assert.Equal("150", rewards.GetScenarioReward("113")["Gold"]);
		Assert.Equal("40", rewards.GetScenarioReward("113")["Exp"]);

		// A first clear pays the table as it is, item included.
		Dictionary<string, object> first = rewards.GetScenarioReward("3");
		Assert.Equal("100", first["Gold"]);
		Assert.Equal("40", first["Exp"]);
		Assert.Equal("1", first["WorkmanshipItem"]);
		Assert.False(first.ContainsKey("Jewel"));
		levels.currentMissionLevel = MissionLevel.Trainee;
	}

	[Fact]
	public void MissionsOpenByLevelAndClearedParentsAndStepsByTheWholeStepBefore()
	{
		TestGame.StartPastFirstTutorial();
		ScenarioManager scenarios = ScenarioManager.instance;
		Assert.True(scenarios.CheckScenarioOpenState("1"));
		Assert.False(scenarios.CheckScenarioOpenState("2"));

		// Mission 17 needs 16 cleared and level 2.
		foreach (string id in scenarios.GetCurrentStepScenarioIDList(ScenarioStep.ScenarioStep1))
			scenarios.scenarioData[id]._rewardCompletion = true;
		Assert.True(scenarios.CheckScenarioOpenState("2"));
		Assert.False(scenarios.CheckScenarioOpenState("17"));
		PlayerLevelExpData.instance.AddExp(100);
		Assert.True(scenarios.CheckScenarioOpenState("17"));
		Assert.False(scenarios.CheckScenarioOpenState("18"));

		// With all of step 1 cleared, step 2's cell opens, and step 3's stays shut.
		TestGame.Send("ScenarioMap", "BackButton");
		ScenarioStepListGUI steps = ((ScenarioMap)StateBase.currentState)._chapter1._scenarioSteps;
		Assert.False(steps.cells[1]._off.activeSelf);
		Assert.True(steps.cells[2]._off.activeSelf);
	}

	[Fact]
	public void WithoutEnoughFuelTheMissionIsRefused()
	{
		PlayToMissionOne();
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		Ready();
		FuelSystem.instance.ConsumePlayCount(FuelSystem.instance.fuelCount);

		// The first time, the fuel lesson (122) plays instead, keeping the mission for later.
		TestGame.Send("PlayReady", "GameStartButton");
		EngineHost.Run(2);
		Assert.Equal(GameState.PlayReady, StateBase.gameState);
		Assert.IsType<Scenario122>(ScenarioManager.instance.currentMission);
		Assert.Equal("2", ScenarioManager.instance.nextMissionID);
		// Its first line leads to the refusal message, which offers fuel.
		TestGame.Tap();
		EngineHost.Run(1);
		Assert.True(MessageBox.instance._yesNoPopup.gameObject.activeSelf);
		Assert.Equal("Not enough fuel.", MessageBox.instance._yesNoPopup._message.text);
		Assert.Equal("Add Fuel", MessageBox.instance._yesNoPopup._noButto.text);
		// No line of the player's starts the mission past the check.
		Assert.False(Scenes.Press("ScenarioManager", "PlayMission", "2"));

		// The offer opens the fuel exchange; with no jewels the purchase is refused, and the lesson ends.
		TestGame.Send("_yesNoPopup", "NoButton");
		EngineHost.Run(2);
		TestGame.Taps(3);
		Assert.True(StateMainGUI.instance._shopExchange.gameObject.activeSelf);
		TestGame.Send("_exchangeGUI", "Buy", "4");
		TestGame.Send("_yesNoPopup", "NoButton");
		Assert.Equal(TextLanguage.GetText("JewelErrorMessage"), MessageBox.instance._yesNoPopup._message.text);
		TestGame.Send("_yesNoPopup", "YesButton");
		EngineHost.Run(2);
		Assert.True(ScenarioManager.instance.CheckMissionCompleteState("122"));
	}

	/// <summary>
	/// A new player's way into mission 1: the item lesson (114) on the ready screen, the dodge
	/// lesson (115) on start, which goes on to mission 1; its opening line is tapped away.
	/// </summary>
	static string PlayToMissionOne()
	{
		string dataPath = TestGame.StartPastFirstTutorial();
		TestGame.Send("1-1", "ChoiceNode");
		EngineHost.Run(1);
		Ready();
		TestGame.Tap();
		EngineHost.Run(1);
		TestGame.Send("Workmanship100", "OnClick");
		EngineHost.Run(5);
		TestGame.LeaveResult();
		Launch();
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		TestGame.Tap();
		EngineHost.Run(2);
		Assert.Equal("1", ScenarioManager.instance.currentMissionID);
		return dataPath;
	}

	static void ReplayMissionOne()
	{
		TestGame.Send("1-1", "ChoiceNode");
		EngineHost.Run(1);
		Ready();
		Launch();
	}

	static void Ready()
	{
		TestGame.Send("ScenarioMap", "NextButton");
		EngineHost.Run(3);
	}

	/// <summary>Starts the mission from the ready screen and taps past its opening line.</summary>
	static void Launch()
	{
		TestGame.Send("PlayReady", "GameStartButton");
		EngineHost.Run(3);
		TestGame.Tap();
		EngineHost.Run(2);
	}
}
