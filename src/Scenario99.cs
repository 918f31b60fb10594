/*
 * Runs a mission scenario in which the player fights five AI planes that are released one at a
 * time. When the "Step1" dialogue comes up, the five enemies are spawned at random corners of the
 * centre square and at different z gaps from the player. A camera intro coroutine then runs. When
 * it ends, it sets _playStepFunction so that Update starts polling Step1 every frame. Each time an
 * enemy dies, Step1 frees and arms the first enemy in the list. The run ends in success when none
 * remain, and in failure as soon as the player is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class Scenario99 : Scenario
{
	PlayFighterManager _playFighterManager;
	Fighter _player;

	int _enemyNextKillCount;
	
	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);
		
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;

		// The third joystick flag is off here, while the PVP scenario turns all four on.
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();

		DialogueInfo dlgInfo = _scenario[_scenarioIndex];
		
		switch(dlgInfo._dialogue)
		{
			case "Step1":
			{
				CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;

				PlaneManager managerP = PlaneManager.instance;

				PlaneInfo pInfo = new PlaneInfo(managerP.GetPlaneInfo(GetPlaneKind()));
				// Random.Range(0, 2) gives 0 or 1 for each axis, so each enemy lands at one of the
				// four corners of Content.CenterSquare.
				Fighter fighter = managerP.CreateAIPlane(pInfo, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
				                                                            Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				                                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
				// The mission level chooses the enemy's state from the three options given.
				fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				fighter.Init(false);
				fighter.EnableLauncher(false);
				// Only this first enemy is given the player as a target and has its launcher
				// turned off. The other four are held by interval preservation with the player.
				fighter.SetTarget(_player);
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter));
				
				pInfo = new PlaneInfo(managerP.GetPlaneInfo(GetPlaneKind()));
				fighter = managerP.CreateAIPlane(pInfo, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
				                                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				                                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
				fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				fighter.SetIntervalPreservation(true, _player);
				fighter.Init(false);
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter));
				
				pInfo = new PlaneInfo(managerP.GetPlaneInfo(GetPlaneKind()));
				fighter = managerP.CreateAIPlane(pInfo, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
				                                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				                                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
				fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				fighter.SetIntervalPreservation(true, _player);
				fighter.Init(false);
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter));
				
				pInfo = new PlaneInfo(managerP.GetPlaneInfo(GetPlaneKind()));
				fighter = managerP.CreateAIPlane(pInfo, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
				                                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				                                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
				fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				fighter.SetIntervalPreservation(true, _player);
				fighter.Init(false);
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter));
				
				pInfo = new PlaneInfo(managerP.GetPlaneInfo(GetPlaneKind()));
				fighter = managerP.CreateAIPlane(pInfo, new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
				                                                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				                                                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
				fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				fighter.SetIntervalPreservation(true, _player);
				fighter.Init(false);
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter));
				
				// Difficulty settings are applied to all enemies only after all five have been
				// added.
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

				// The threshold is one below the current living count. With five enemies it is 4,
				// so Step1 reacts to the first kill.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				// The player's launcher stays off during the camera intro and is turned back on in
				// Direction.
				_player.EnableLauncher(false);
				
				StartCoroutine(Direction());
			}
			break;
		}
	}

	void Update()
	{
		// _playStepFunction stays null until Direction finishes, so neither defeat nor progress is
		// checked during the intro.
		if(_playStepFunction == null)
			return;

		// The defeat check runs before the step, so a lost player ends the run without Step1
		// running in that frame.
		if(_playFighterManager.player == null) // 패배
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2);
			
			return;
		}

		_playStepFunction();
	}

	IEnumerator Direction()
	{
		CamControl cam = CamControl.camControl;
		// The camera holds at an offset of (4, 5, 100) from the player for 4 seconds. It then
		// switches back to following the player, and control returns 1 second later.
		cam.SetStopCam(_player.thisTrans.position + new Vector3(4, 5, 100), _player.thisTrans);
		
		yield return new WaitForSeconds(4.0f);
		
		cam.camMode = CamMode.Normal;
		
		cam.SetTarget(_player);
		
		yield return new WaitForSeconds(1.0f);

		_player.EnableLauncher(true);
		_player.state = FighterState.Control;
		// This arms whichever fighter is first in the enemy list when the intro ends.
		_playFighterManager.enemys[0].EnableLauncher(true);

		_playStepFunction = Step1;
	}
	
	void Step1()
	{
		// Fires when the living count reaches or passes the target, so kills in the same frame
		// still release the next enemy.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			// Zero living enemies means every enemy has been destroyed, so the scenario finishes
			// as a success.
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish(2);
			}
			else
			{
				// The threshold moves down with each release. For example, with 3 alive the next
				// release happens at 2.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				Fighter enemy = _playFighterManager.enemys[0];
				// The first listed enemy is released from interval preservation and armed, so it
				// now joins the attack.
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
			}
		}
	}
}
