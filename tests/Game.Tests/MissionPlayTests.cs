using System;
using Brasavel;
using DuelX;
using UnityEngine;
using Xunit;

/// <summary>
/// Missions played from their start to their end with the player's controls,
/// and the hit and damage rules the fights rest on. Mission 1 is reached from the map as a new
/// player reaches it; the others start through ScenarioManager.PlayMission, as the play-ready
/// screen's start button does.
/// </summary>
public class MissionPlayTests
{
	/// <summary>A guest past the first tutorial, with the exceptions of the screens before play cleared.</summary>
	static void StartMission(string id)
	{
		TestGame.StartPastFirstTutorial();
		// As the map's node and start button do, for a mission the new player has not unlocked.
		ScenarioManager.instance.nextMissionID = id;
		ScenarioManager.instance.PlayMission(id);
		EngineHost.Run(1);
	}

	/// <summary>
	/// Plays as a player holding the attack button: skips each dialogue, closes each message, gives
	/// up when a continue is offered, and boosts or brakes toward an enemy out of reach. Ends when
	/// the mission's result is recorded.
	/// </summary>
	static void PlayToTheEnd(float maxSeconds)
	{
		for (float t = 0; t < maxSeconds && ScenarioManager.instance.isPlay; t += 1f)
		{
			if (DialogueGUI.instance.isOpenDialogue)
				TestGame.Send("_skipButton", "OnClick");
			else if (MessageBox.instance._messageBox.activeSelf)
				TestGame.Send("MessageBox", "MessageBoxButton");
			else if (GameObject.Find("_yesNoPopup"))
				TestGame.Send("_yesNoPopup", "YesButton");
			else if (GameObject.Find("_attack"))
			{
				TestGame.Send("_attack", "OnPress", "true");
				PlayFighterManager fighters = PlayFighterManager.instance;
				if (fighters.player != null && fighters.player._attackTarget == null && fighters.enemys.Count > 0)
				{
					string button = fighters.enemys[0].thisTrans.position.z < fighters.player.thisTrans.position.z ? "_break" : "_booster";
					TestGame.Send(button, "OnPress", "true");
					TestGame.Send(button, "OnPress", "false");
				}
			}
			EngineHost.Run(1f);
		}
	}

	/// <summary>Plays as a player who neither steers nor fires: skips each dialogue and gives up when a continue is offered.</summary>
	static void FlyToTheEnd(float maxSeconds)
	{
		for (float t = 0; t < maxSeconds && ScenarioManager.instance.isPlay; t += 1f)
		{
			if (DialogueGUI.instance.isOpenDialogue)
				TestGame.Send("_skipButton", "OnClick");
			else if (GameObject.Find("_yesNoPopup"))
				TestGame.Send("_yesNoPopup", "YesButton");
			EngineHost.Run(1f);
		}
	}

	static ScenarioData Data(string id)
	{
		return ScenarioManager.instance.scenarioData[id];
	}

	[Fact]
	public void MissionOneIsWonFromTheMapAfterTheItemAndDodgeLessons()
	{
		TestGame.StartPastFirstTutorial();
		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
		TestGame.Send("1-1", "ChoiceNode");
		EngineHost.Run(1);
		TestGame.Send("ScenarioMap", "NextButton");
		EngineHost.Run(3);

		// The item lesson (114) on the ready screen: the workmanship item it points at.
		Assert.IsType<Scenario114>(ScenarioManager.instance.currentMission);
		TestGame.Tap();
		EngineHost.Run(1);
		TestGame.Send("Workmanship100", "OnClick");
		EngineHost.Run(5);
		TestGame.Send("PlayResultView", "NextButton");
		EngineHost.Run(2);

		// The dodge lesson (115): an enemy's missile closes in, then ten seconds under its volley.
		TestGame.Send("PlayReady", "GameStartButton");
		EngineHost.Run(3);
		Assert.IsType<Scenario115>(ScenarioManager.instance.currentMission);
		for (int i = 0; i < 80 && !GameObject.Find("PlayResult"); i++)
		{
			TestGame.Tap();
			EngineHost.Run(0.5f);
		}
		Assert.True(ScenarioManager.instance.CheckMissionCompleteState("115"));
		TestGame.Send("PlayResultView", "NextButton");
		EngineHost.Run(1);

		// Mission 1 follows: its line, then the stick and the attack button.
		Assert.IsType<Scenario1>(ScenarioManager.instance.currentMission);
		Assert.True(DialogueGUI.instance.isOpenDialogue);
		TestGame.Send("_skipButton", "OnClick");
		EngineHost.Run(1);
		Fighter player = PlayFighterManager.instance.player;
		Assert.Equal(FighterState.Control, player.state);
		Assert.Single(PlayFighterManager.instance.enemys);
		float x = player.thisTrans.position.x;
		TestGame.Send("Joystick", "OnPress", "true");
		TestGame.Send("Joystick", "OnDrag", "-100,0");
		EngineHost.Run(0.5f);
		Assert.True(player.thisTrans.position.x < x);
		TestGame.Send("Joystick", "OnPress", "false");

		PlayToTheEnd(120);

		Assert.False(ScenarioManager.instance.isPlay);
		Assert.True(ScenarioManager.instance.currentMission.successResult);
		Assert.Equal(2, PlayFighterManager.instance.playerPlayInfo.killCount);
		Assert.Equal(1, Data("1")._successCount);
		Assert.True(Data("1")._rewardCompletion);
		Assert.Equal(3, ScenarioManager.instance.GetStarScore("1", MissionLevel.Trainee));
		Assert.Contains("\"1\"", Profile.instance.ScenarioDatas);
	}

	/// <summary>
	/// Mission 17: the escorts come one at a time, each released as the one before falls, then the
	/// special ship; an escort that drops behind the player stays in the fight.
	/// </summary>
	[Fact]
	public void TheSpecialShipMissionIsWonOnceItsEscortsFall()
	{
		StartMission("17");
		PlayToTheEnd(240);

		Assert.False(ScenarioManager.instance.isPlay);
		Assert.True(ScenarioManager.instance.currentMission.successResult);
		Assert.Equal(4, PlayFighterManager.instance.playerPlayInfo.killCount);
		Assert.Equal(1, Data("17")._successCount);
	}

	/// <summary>
	/// Mission 45 releases its held enemies one per kill: two shot down in one frame, each past its
	/// last HP, still release the next, and the mission is won.
	/// </summary>
	[Fact]
	public void TwoEnemiesDownInOneFrameStillLeaveTheMissionToBeWon()
	{
		StartMission("45");
		TestGame.Send("_skipButton", "OnClick");
		EngineHost.Run(6);
		PlayFighterManager fighters = PlayFighterManager.instance;
		Assert.Equal(4, fighters.lifeEnemyCount);
		Fighter first = fighters.enemys[1], second = fighters.enemys[2];
		first.Damage(fighters.player, 1000);
		second.Damage(fighters.player, 1000);
		for (int i = 0; i < 20 && ScenarioManager.instance.isPlay; i++)
		{
			EngineHost.Run(1);
			if (DialogueGUI.instance.isOpenDialogue)
				TestGame.Send("_skipButton", "OnClick");
			else if (fighters.enemys.Count > 0)
				fighters.enemys[0].Damage(fighters.player, 1000);
		}

		Assert.False(ScenarioManager.instance.isPlay);
		Assert.True(ScenarioManager.instance.currentMission.successResult);
		Assert.Equal(4, fighters.playerPlayInfo.killCount);
	}

	/// <summary>
	/// Mission 18: the last ace and the player fall in one frame. The mission is lost, and the
	/// continue offer comes before any result is recorded.
	/// </summary>
	[Fact]
	public void TheLastAceAndThePlayerDownInOneFrameLoseMission18()
	{
		StartMission("18");
		TestGame.Send("_skipButton", "OnClick");
		EngineHost.Run(6);
		PlayFighterManager fighters = PlayFighterManager.instance;
		fighters.enemys[0].Damage(fighters.player, 100000);
		EngineHost.Run(2);
		Fighter last = fighters.enemys[0];
		last.Damage(fighters.player, 100000);
		fighters.player.Damage(last, 100000);
		EngineHost.Run(5);

		Assert.True(GameObject.Find("_yesNoPopup"));
		Assert.Equal(0, Data("18")._failCount);
		FlyToTheEnd(20);
		Assert.False(ScenarioManager.instance.isPlay);
		Assert.False(ScenarioManager.instance.currentMission.successResult);
		Assert.Equal(1, Data("18")._failCount);
		Assert.Equal(0, Data("18")._successCount);
	}

	/// <summary>Mission 109 flies over the G-Arc: a player who neither steers nor fires does not last.</summary>
	[Fact]
	public void TheGArcMissionIsLostByAPlayerWhoNeitherSteersNorFires()
	{
		StartMission("109");
		FlyToTheEnd(10);
		Assert.Equal(ObstacleKind.GArc, BackgroundManager.instance._obstacleManager._obstacleKind);

		FlyToTheEnd(240);

		Assert.False(ScenarioManager.instance.isPlay);
		Assert.False(ScenarioManager.instance.currentMission.successResult);
		Assert.True(PlayFighterManager.instance.player == null);
		Assert.Equal(1, Data("109")._failCount);
	}

	[Fact]
	public void TheRaceMissionIsLostByAPlayerWhoNeverBoosts()
	{
		// Mission 3: ahead of the enemy when the minute is up, or lost.
		StartMission("3");
		PlayToTheEnd(10);
		FlyToTheEnd(120);

		Assert.False(ScenarioManager.instance.isPlay);
		Assert.False(ScenarioManager.instance.currentMission.successResult);
		Assert.Equal(0f, ScenarioManager.instance.currentMission.remainTime);
		Assert.Equal(1, Data("3")._failCount);
		Assert.Equal(0, Data("3")._successCount);
		Assert.Equal(0, ScenarioManager.instance.GetStarScore("3", MissionLevel.Trainee));
	}

	/// <summary>The pause menu the back key opens: Continue starts the race's clock again, Exit leaves for the map with nothing won.</summary>
	[Fact]
	public void ThePauseMenuResumesTheMissionOrLeavesItForTheMap()
	{
		StartMission("3");
		TestGame.Send("_skipButton", "OnClick");
		EngineHost.Run(2);
		UILabel time = GameObject.Find("_time").GetComponent<UILabel>();
		TestGame.Back();
		string paused = time.text;
		EngineHost.Run(3);
		Assert.Equal(paused, time.text);
		TestGame.Send("ContinueButton", "OnClick");
		EngineHost.Run(3);
		Assert.NotEqual(paused, time.text);

		TestGame.Back();
		TestGame.Send("ExitButton", "OnClick");
		EngineHost.Run(1);
		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(ScenarioManager.instance.isPlay);
		Assert.Equal(0, Data("3")._successCount);
	}

	/// <summary>On a replay of a three-star level the auto button flies and fires with no input; a second press hands control back.</summary>
	[Fact]
	public void TheAutoButtonFliesAndFiresOnAReplayAfterThreeStars()
	{
		TestGame.StartPastFirstTutorial();
		TestGame.WinMission("1");
		Assert.Equal(3, ScenarioManager.instance.GetStarScore("1", MissionLevel.Trainee));
		ScenarioManager.instance.PlayMission("1");
		EngineHost.Run(3);
		TestGame.Send("_skipButton", "OnClick");
		EngineHost.Run(1);
		PlayerFighter player = (PlayerFighter)PlayFighterManager.instance.player;
		Fighter enemy = PlayFighterManager.instance.enemys[0];
		int hp = enemy.hp;

		TestGame.Send("AutoButton", "OnClick");
		EngineHost.Run(10);
		Assert.True(player.isAuto);
		Assert.True(enemy.hp < hp);
		TestGame.Send("AutoButton", "OnClick");
		Assert.False(player.isAuto);
	}

	/// <summary>Mission 7's race holds the player on boost itself, so its booster button is off; the wing missions (68-70) give it.</summary>
	[Fact]
	public void Mission7sRaceHoldsTheBoostItselfAndTheWingMissionsGiveTheBooster()
	{
		StartMission("7");
		TestGame.Send("_skipButton", "OnClick");
		TestGame.Send("_booster", "OnPress", "true");
		Assert.False(Joystick.joystick.btn[0]);
		Assert.True(Joystick.joystick.enableAttackBtn);

		ScenarioManager.instance.PlayMission("68");
		EngineHost.Run(1);
		TestGame.Send("_skipButton", "OnClick");
		TestGame.Send("_booster", "OnPress", "true");
		Assert.True(Joystick.joystick.btn[0]);
	}

	[Fact]
	public void TheTunnelMissionIsWonBySurvivingItsTime()
	{
		StartMission("84");
		PlayToTheEnd(30);
		Assert.Equal(ObstacleKind.Tunnel, BackgroundManager.instance._obstacleManager._obstacleKind);
		Assert.True(ScenarioManager.instance.isPlay);

		PlayToTheEnd(200);

		Assert.False(ScenarioManager.instance.isPlay);
		Assert.True(ScenarioManager.instance.currentMission.successResult);
		Assert.Equal(0f, ScenarioManager.instance.currentMission.remainTime);
		Assert.Equal(1, Data("84")._successCount);
	}

	/// <summary>The tunnel mission is left from the pause menu during its opening line, before its darkness is made.</summary>
	[Fact]
	public void TheTunnelMissionIsLeftFromThePauseMenuDuringItsOpeningLine()
	{
		StartMission("84");
		TestGame.Back();
		TestGame.Send("ExitButton", "OnClick");
		EngineHost.Run(1);
		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
	}

	[Fact]
	public void TheSkillButtonFiresTheLessonsRocketsForItsSp()
	{
		// Mission 22 first plays its rocket lesson, 119, which opens the rocket's slot.
		StartMission("22");
		Assert.Equal("119", ScenarioManager.instance.currentMissionID);
		for (int i = 0; i < 20 && DialogueGUI.instance.isOpenDialogue; i++)
		{
			TestGame.Tap();
			EngineHost.Run(0.5f);
		}
		Fighter player = PlayFighterManager.instance.player;
		Assert.Equal(SkillKind.Rocket, player.planeInfo.skillKinds[0]);
		int sp = player.sp;

		TestGame.Send("Skill1", "OnPress", "true");
		TestGame.Send("Skill1", "OnPress", "false");
		EngineHost.Run(1);

		Assert.True(player.sp < sp);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<RocketMissile>());
		EngineHost.Run(10);
		Assert.True(ScenarioManager.instance.CheckMissionCompleteState("119"));
	}

	/// <summary>Event 79 follows a mission played to its end; event 67 fires the ion cannon.</summary>
	[Theory]
	[InlineData("79")]
	[InlineData("67")]
	public void TheEventAfterAWonMissionPlaysAndReturnsToTheMap(string id)
	{
		StartMission(id);
		TestGame.Send("_skipButton", "OnClick");
		EngineHost.Run(3);
		TestGame.WinWithDebugHook();
		Assert.True(ScenarioManager.instance.currentMission.successResult);

		// The result's next button goes back through Play.ScenarioMapButton.
		TestGame.Send("PlayResultView", "NextButton");
		Assert.Equal("EventScenario" + id, ScenarioManager.instance.currentMission.GetType().Name);
		for (int i = 0; i < 60 && StateBase.gameState != GameState.ScenarioMap; i++)
		{
			TestGame.Tap();
			EngineHost.Run(1);
		}

		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
		Assert.Equal(1, Data(id)._successCount);
	}

	/// <summary>
	/// The event after mission 54 goes on with the mission's dark gear and smoking ship, so it follows
	/// a mission whose fight has begun (won here with the game's debug hook), and ends on the map.
	/// </summary>
	[Fact]
	public void TheEventAfterMission54ChasesTheShipAndReturnsToTheMap()
	{
		StartMission("54");
		TestGame.Send("_skipButton", "OnClick");
		EngineHost.Run(15);
		Assert.Equal(2, PlayFighterManager.instance.enemys.Count);
		TestGame.Send("GameManager", "MissionClear");
		for (int i = 0; i < 20 && !GameObject.Find("PlayResult"); i++)
		{
			TestGame.Tap();
			EngineHost.Run(1);
		}

		TestGame.Send("PlayResultView", "NextButton");
		Assert.IsType<EventScenario54>(ScenarioManager.instance.currentMission);
		for (int i = 0; i < 90 && StateBase.gameState != GameState.ScenarioMap; i++)
		{
			TestGame.Tap();
			EngineHost.Run(1);
		}

		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
		Assert.Equal(1, Data("54")._successCount);

		// Lost, the mission is followed by the map, not its event.
		ScenarioManager.instance.PlayMission("54");
		EngineHost.Run(1);
		TestGame.Send("_skipButton", "OnClick");
		EngineHost.Run(15);
		Fighter player = PlayFighterManager.instance.player;
		player.Damage(null, player.hp);
		FlyToTheEnd(30);
		Assert.Equal(1, Data("54")._failCount);
		TestGame.Send("PlayResultView", "NextButton");
		Assert.IsType<Scenario54>(ScenarioManager.instance.currentMission);
		Assert.Equal(GameState.ScenarioMap, StateBase.gameState);
	}

	/// <summary>The first enemy of mission 1, in play, with the player.</summary>
	static Fighter FirstEnemy()
	{
		StartMission("1");
		TestGame.Send("_skipButton", "OnClick");
		EngineHost.Run(0.5f);
		return PlayFighterManager.instance.enemys[0];
	}

	[Fact]
	public void AnAttackPressFiresAfterTheMissionReadiesThePlane()
	{
		// Held through the opening line; the first play step readies the plane and its launchers.
		StartMission("1");
		TestGame.Send("_attack", "OnPress", "true");
		TestGame.Send("_skipButton", "OnClick");
		EngineHost.Run(0.5f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<NormalMissile>());

		TestGame.Send("_attack", "OnPress", "true");
		EngineHost.Run(0.5f);

		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<NormalMissile>());
	}

	[Fact]
	public void AMissileHitsWithinHalfAUnitAndTheFifthHitKills()
	{
		Fighter enemy = FirstEnemy();
		Fighter player = PlayFighterManager.instance.player;
		Bullet missile = PoolingSystem.Instance.InstantiateAPS("NormalMissile").GetComponent<Bullet>();
		missile.Init(player.thisTrans.position, player, enemy, SkillType.Induction);

		Assert.False(missile.HitCheck(0.6f));
		Assert.Equal(5, enemy.hp);
		Assert.True(missile.HitCheck(0.5f));
		Assert.Equal(MissileState.Explosion, missile.state);
		Assert.Equal(4, enemy.hp);
		Assert.Equal(1, PlayFighterManager.instance.playerPlayInfo.hitCount);

		for (int i = 0; i < 4; i++)
			enemy.Damage(player);
		EngineHost.Frame();

		Assert.Equal(1, PlayFighterManager.instance.playerPlayInfo.killCount);
		Assert.Empty(PlayFighterManager.instance.enemys);
		Assert.True(enemy == null);
		// A dead plane takes no more damage.
		Assert.Equal(0, PlayFighterManager.instance.lifeEnemyCount);
	}

	[Fact]
	public void DamageCountsOnlyWhilePlayIsBeingScored()
	{
		Fighter enemy = FirstEnemy();
		enemy._isPlayDataCalculator = false;
		enemy.Damage(PlayFighterManager.instance.player);
		Assert.Equal(5, enemy.hp);

		enemy._isPlayDataCalculator = true;
		enemy.Damage(null, 2);
		Assert.Equal(3, enemy.hp);
		Assert.Equal(0, PlayFighterManager.instance.playerPlayInfo.hitCount);
	}

	[Fact]
	public void MachineGunRoundsHitTheOtherSideOnly()
	{
		Fighter enemy = FirstEnemy();
		Fighter player = PlayFighterManager.instance.player;
		MachinGunBullet round = (MachinGunBullet)PoolingSystem.Instance.InstantiateAPS("MachineGunBullet").GetComponent<Bullet>();
		EngineHost.Frame();
		// A round gains 2 units a frame on a plane: fired 2 units behind it, it meets it in the next.
		Vector3 behind = enemy.thisTrans.position + Vector3.back * 2f;
		round.Init(behind, enemy, player, SkillType.Induction);
		EngineHost.Frame();
		Assert.Equal(5, enemy.hp);
		Assert.True(round.gameObject.activeSelf);

		round.Init(enemy.thisTrans.position + Vector3.back * 2f, player, enemy, SkillType.Induction);
		EngineHost.Frame();
		Assert.Equal(4, enemy.hp);
	}

	[Fact]
	public void AMissileAtThePlayerCanOnlyBeDodgedWithTheStick()
	{
		Fighter enemy = FirstEnemy();
		Fighter player = PlayFighterManager.instance.player;
		Assert.True(Mathf.Abs(player.currentHorizontal) < 0.1f && Mathf.Abs(player.currentVertical) < 0.1f);

		// Whatever the dodge roll of the mission (40% here), a plane flying straight is hit.
		for (int i = 1; i <= 3; i++)
		{
			Bullet missile = PoolingSystem.Instance.InstantiateAPS("NormalMissile").GetComponent<Bullet>();
			missile.Init(enemy.thisTrans.position, enemy, player, SkillType.Induction);
			Assert.True(missile.HitCheck(0.1f, true));
			Assert.Equal(5 - i, player.hp);
		}
	}
}
