/*
 * Runs a three-on-one fight in which one enemy attacks at once while the other two hold their
 * distance from the player with launchers off, and each kill releases one more. ScenarioStart
 * caches the fighter manager and the player, and it must run before NextPlayStep, which uses both
 * to spawn the wave when the current scenario entry is "Step1" and then points _playStepFunction
 * at Step1. Update drives that step each frame. It ends in failure if the player is gone and in
 * success once Step1 sees no live enemies.
 */
using UnityEngine;

public class Scenario42 : Scenario {

	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	/// <summary>
	/// The live enemy count at which the next waiting enemy is released; one below the count at
	/// spawn, reset one below the live count each release.
	/// </summary>
	int _enemyNextKillCount;

	//-------------------------------
	public Scenario42(){}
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
		// Only the "Step1" entry does anything here, and any other dialogue key leaves
		// _playStepFunction as it was.
		switch(_scenario[_scenarioIndex]._dialogue){
			case "Step1":
			{
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				
				_player.state = FighterState.Control;
				PlaneManager planeManager = PlaneManager.instance;
				PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				// Each spawn picks one of four corners, because x and y each take the plus or
				// minus CenterSquare value from an integer Random.Range(0,2), which yields 0 or 1.
				// The z position is offset from the player's z by GetPlaneGapDistance(1).
				DuelX.Fighter enemy = planeManager.CreateAIPlane(planeInfo, new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				enemy.Init(false);
				enemy.EnableLauncher(true);
				enemy.SetTarget(_player);
				_playFighterManager.AddEnemy(enemy,new FighterPlayInfo(enemy));
				
				planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy = planeManager.CreateAIPlane(planeInfo,new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)),true,null);
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,FighterState.NoControlAttack, FighterState.Control);
				// The two reserve planes keep an interval from the player with launchers off and
				// no target set until Step1 releases them.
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
				
				SetLevelOfDifficultyEnemys(_playFighterManager,false,FighterState.Control);
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_player.EnableLauncher(true);
				
				_playStepFunction = Step1;
			}
			break;
		}
	}
	//-------------------------------
	void Update(){
		if(_playStepFunction == null){
			return;
		}
		
		// The player check comes before the step, so a frame in which the player is gone ends in
		// failure even if the last enemy fell in that same frame.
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
		// Fires once per kill because the threshold is reset below the live count right after a release; with 3
		// enemies it releases at 2 and 1 and finishes at 0.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount){
			if(_playFighterManager.lifeEnemyCount == 0){
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}else{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// The plane released is whichever one sits at index 0 of the manager's enemy list
				// at that moment.
				DuelX.Fighter enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false,null);
				enemy.EnableLauncher(true);
			}
		}
	}
}
