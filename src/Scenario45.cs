/*
 * Runs a four-plane mission in which one enemy attacks from the start while three wait, holding an
 * interval from the player with launchers off, until kills release them one at a time.
 * ScenarioStart must run first to cache the fighter manager and player that NextPlayStep uses when
 * the current entry is "Step1". That case spawns the planes, applies SetLevelOfDifficultyEnemys,
 * arms the player and installs Step1, which Update then calls each frame. The mission fails if the
 * player is gone and succeeds once Step1 sees no live enemies.
 */
using UnityEngine;

public class Scenario45 : Scenario {

	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	int _enemyNextKillCount;

	//-------------------------------
	public Scenario45(){}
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
				// Here x and y each take the positive or negative CenterSquare value from
				// Random.Range(0,2), which returns 0 or 1, so each spawn lands on one of four
				// corners.
				DuelX.Fighter enemy = planeManager.CreateAIPlane(planeInfo, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.Init(false);
				enemy.SetTarget(_player);
				enemy.EnableLauncher(true);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy = planeManager.CreateAIPlane(planeInfo,new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.SetIntervalPreservation(true,_player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy = planeManager.CreateAIPlane(planeInfo,new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.SetIntervalPreservation(true,_player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				// This last reserve uses gap 3, where the two before it use 2.
				enemy = planeManager.CreateAIPlane(planeInfo,new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.SetIntervalPreservation(true,_player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				SetLevelOfDifficultyEnemys(_playFighterManager,false,FighterState.Control);
				// With four planes this starts at 3. The first kill releases a reserve, and the
				// win comes at 0 after three releases.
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
		
		// Player loss is checked before the step, so it takes priority over a kill that empties
		// the field in the same frame.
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
		// The threshold is reset to one below the live count after each release, so each kill
		// releases the next waiting plane until none are left.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount){
			if(_playFighterManager.lifeEnemyCount == 0){
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}else{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// Whichever enemy is first in the manager's list at this moment is the one
				// released.
				DuelX.Fighter enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false,null);
				enemy.EnableLauncher(true);
			}
		}
	}
}
