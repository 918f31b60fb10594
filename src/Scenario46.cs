/*
 * Runs a four-plane mission in which one enemy attacks from the start and three reserves wait at
 * an interval from the player with launchers off, each released by a kill. NextPlayStep, using the
 * manager and player that ScenarioStart caches, spawns the planes for the "Step1" entry, applies
 * SetLevelOfDifficultyEnemys, arms the player and installs Step1. Update then runs Step1 each
 * frame unless the player is gone, which ends the mission in failure. Success is reported once
 * Step1 sees no live enemies.
 */
using UnityEngine;

public class Scenario46 : Scenario {

	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	int _enemyNextKillCount;

	//-------------------------------
	public Scenario46(){}
	//-------------------------------
	public override void ScenarioStart(){
		
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true,true,false,true);
	}
	//-------------------------------
	public override void NextPlayStep(){
		DialogueGUI.instance.CloseDialogue();
		// Only the "Step1" entry is handled, and other keys just close the dialogue.
		switch(_scenario[_scenarioIndex]._dialogue){
			case "Step1":
			{
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				
				_player.state = FighterState.Control;
				PlaneManager planeManager = PlaneManager.instance;
				PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				// An integer Random.Range(0,2) returns 0 or 1, so x and y each land on plus or
				// minus the CenterSquare value, which gives four possible corners.
				DuelX.Fighter enemy = planeManager.CreateAIPlane(planeInfo, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.Init(false);
				enemy.EnableLauncher(true);
				enemy.SetTarget(_player);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy = planeManager.CreateAIPlane(planeInfo,new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.SetIntervalPreservation(true,_player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy = planeManager.CreateAIPlane(planeInfo,new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.SetIntervalPreservation(true,_player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				// The fourth reserve uses a gap argument of -1, unlike the positive gaps of the
				// others.
				enemy = planeManager.CreateAIPlane(planeInfo,new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.SetIntervalPreservation(true,_player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				SetLevelOfDifficultyEnemys(_playFighterManager,false,FighterState.Control);
				// Four spawns make this 3. Kills then release reserves at 3, 2 and 1 live planes,
				// and reaching 0 ends in success.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_player.EnableLauncher(true);
				
				_playStepFunction = Step1;
			}
			break;
		}
	}
	//-------------------------------
	void Update(){
		// Nothing runs until NextPlayStep has installed a step.
		if(_playStepFunction == null){
			return;
		}
		
		// Checking the player first means a frame with no player ends in failure without running
		// Step1.
		if(_playFighterManager.player == null){
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
			return;
		}
		_playStepFunction();
	}
	//-------------------------------
	void Step1(){
		// Using <= means a jump of two kills in one frame still triggers the release or the win.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount){
			if(_playFighterManager.lifeEnemyCount == 0){
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}else{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// The enemy released is whichever is first in the manager's list at that moment,
				// and its interval preservation is switched off.
				DuelX.Fighter enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false,null);
				enemy.EnableLauncher(true);
			}
		}
	}
}
