/*
 * Runs a five-enemy staged fight. On the Step1 dialogue it spawns one attacking AI fighter and
 * four held ones around the player, and Update then drives Step1 each frame. Step1 frees the enemy
 * at index 0 of the manager's enemy list whenever the live count falls to its threshold, and
 * declares a win when none remain. Losing the player ends the stage as a failure. Both outcomes go
 * through SetResultScenario and StepFinish with a 2 second argument.
 */
using UnityEngine;
using DuelX;

public class Scenario136 : Scenario
{
	PlayFighterManager _playFighterManager;
    Fighter _player;
	int _enemyNextKillCount;
	
	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);
		
		_playFighterManager = PlayFighterManager.instance; 
		_player = _playFighterManager.player;
		
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}
	
	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		
		// Only the Step1 dialogue entry does setup; other entries just close the dialogue.
		var dialogueInfo = _scenario[_scenarioIndex];
		var dialogue = dialogueInfo._dialogue;
		switch(dialogue)
		{
		case "Step1":
			// Enemy와 Player의 universe에서의 위치를 맞춰줌.
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
				
			PlaneManager pm;
			pm = PlaneManager.instance;
			
			PlaneInfo pi;
			Fighter ai;
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			// The first enemy is the only one that starts with its launcher enabled and without
			// interval preservation.
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,
				_player.thisTrans.position.z+ Calculator.GetPlaneGapDistance(1)), true, null);
			ai.state = FighterState.Control;
			ai.Init(false);
			ai.EnableLauncher(true);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			// The held enemies keep interval preservation toward the player with launchers off
			// until Step1 releases them. Their gap arguments are 2, 2, 3 and -1.
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,			
				_player.thisTrans.position.z+ Calculator.GetPlaneGapDistance(2)), true, null);
			ai.state = FighterState.Control;
			ai.SetIntervalPreservation(true, _player);
			ai.Init(false);
			ai.EnableLauncher(false);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,			
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
			ai.state = FighterState.Control;
			ai.SetIntervalPreservation(true, _player);
			ai.Init(false);
			ai.EnableLauncher(false);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,			
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true, null);
			ai.state = FighterState.Control;
			ai.SetIntervalPreservation(true, _player);
			ai.Init(false);
			ai.EnableLauncher(false);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,			
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true, null);
			ai.state = FighterState.Control;
			ai.SetIntervalPreservation(true, _player);
			ai.Init(false);
			ai.EnableLauncher(false);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			// With five live enemies the threshold is 4. After each release it becomes the new
			// live count minus one; for example, 4 live gives 3.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			
			_player.EnableLauncher(true);
			
			// Step1 only starts running in Update once this is set.
			_playStepFunction = new EventCall(Step1);
			break;
		}
	}
	
	void Update()
	{
		if(_playStepFunction == null)
			return;
			
		// A missing player is checked before Step1 runs, so if the player is lost in the same
		// frame as the last kill, the loss wins out over the clear.
		if(_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
			return;
		}
		
		_playStepFunction();
	}
	
	void Step1()
	{
		// Each check that passes resets the threshold one below the live count and releases one
		// enemy, so kills in the same frame do not stall the releases.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}
			else
			{
				// This branch runs only while at least one enemy is alive, so the threshold never
				// drops below zero.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				var enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
			}
		}
	}
}
