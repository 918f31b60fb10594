/*
 * Runs a scripted combat stage. On the dialogue step named Step1 it spawns four AI fighters around
 * the player, and from then on Update checks the live enemy count each frame. Only the first enemy
 * starts with its launcher on. The other three are held with interval preservation toward the
 * player and launchers off, and Step1 frees one of them whenever the count drops. The stage ends
 * as a loss when the manager no longer has a player, and as a win from Step1 once no enemies
 * remain; both outcomes go through SetResultScenario and then StepFinish.
 */
using UnityEngine;
using DuelX;

public class Scenario134 : Scenario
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
		
		// _scenarioIndex selects the current entry. Only the dialogue value Step1 triggers setup;
		// any other value just closes the dialogue.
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
			// Each spawn's x and y are picked independently as plus or minus CenterSquare, giving
			// one of four corners. Its z is offset from the player by GetPlaneGapDistance; the gap
			// argument is 1 here.
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,
				_player.thisTrans.position.z+ Calculator.GetPlaneGapDistance(1)), true, null);
			ai.state = FighterState.Control;
			ai.Init(false);
			ai.EnableLauncher(true);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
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
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true, null);
			ai.state = FighterState.Control;
			ai.SetIntervalPreservation(true, _player);
			ai.Init(false);
			ai.EnableLauncher(false);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			// The release threshold sits one below the live count. For example, with four live
			// enemies it is 3, so the first kill triggers a release in Step1.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			
			_player.EnableLauncher(true);
			
			// Update only starts checking once the step function is assigned; before this it
			// returns at once.
			_playStepFunction = new EventCall(Step1);
			break;
		}
	}
	
	void Update()
	{
		if(_playStepFunction == null)
			return;
			
		if(_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2.0f);
			return;
		}
		
		_playStepFunction();
	}
	
	void Step1()
	{
		// Resetting the threshold to one below the live count releases one enemy each time the
		// count drops; reaching zero live enemies is the win.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish(2.0f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				var enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
			}
		}
	}
}
