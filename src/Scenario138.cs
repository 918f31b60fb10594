/*
 * Runs a timed survival stage with a 240 second countdown shown on screen. Enemies come in waves
 * of two: one attacking and one held near the player until the first kill frees it. Step1, driven
 * by Update each frame, counts down, spawns a fresh pair each time the live count reaches zero,
 * and reports success when the timer runs out. Losing the player reports failure.
 */
using UnityEngine;
using DuelX;

public class Scenario138 : Scenario
{
	PlayFighterManager _playFighterManager;
    Fighter _player;
	int _enemyNextKillCount;
	
	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);
		
		_playFighterManager = PlayFighterManager.instance; 
		_player = _playFighterManager.player;
		
		DuelX.PlayGUI.playGUI.ShowTimeUI(true);
		_remainTime = 240;
		
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
	}
	
	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		
		var dialogueInfo = _scenario[_scenarioIndex];
		var dialogue = dialogueInfo._dialogue;
		switch(dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
				
			// CreateEnemy also sets the release threshold and assigns _playStepFunction, which is
			// what starts Update calling Step1.
			CreateEnemy();
				
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			_player.EnableLauncher(true);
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
			StepFinish(2f);
			return;
		}
		
		_playStepFunction();
	}
	
	void Step1()
	{
		float dt = Time.deltaTime;
		_remainTime -= dt;
		// Clamping to zero makes the equality test below exact. With 0.01 left and a 0.016 frame,
		// the time drops to -0.006, is set to 0, and success fires that same frame.
		if(_remainTime < 0)
			_remainTime = 0;
		
		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
		
		if(_remainTime == 0)
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(1f);
			return;
		}
		
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				// CreateEnemy re-assigns the step function and restarts the wave with a threshold
				// one below the new live count, for example 1 for two live enemies.
				_playStepFunction = null;
				CreateEnemy();
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				var enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
				// A released enemy is flagged with _isPlayDataCalculator, matching the first enemy
				// of each wave.
				enemy._isPlayDataCalculator = true;
			}
		}
	}
	
	public override void FinishArrange()
	{
		DuelX.PlayGUI.playGUI.ShowTimeUI(false);
	}
	
	void CreateEnemy()
	{
		PlaneManager pm;
		pm = PlaneManager.instance;
		
		PlaneInfo pi;
		Fighter ai;
		
		pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
		ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,
                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
		ai.state = FighterState.Control;
		ai.Init(false);
		ai.EnableLauncher(true);
		ai._isPlayDataCalculator = true;
		_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
		
		pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
		ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,			
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
		ai.state = FighterState.Control;
		ai.SetIntervalPreservation(true, _player);
		ai.Init(false);
		ai.EnableLauncher(false);
		_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
		
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
		
		_playStepFunction = new EventCall(Step1);
	}
}
