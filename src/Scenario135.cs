/*
 * Plays a short camera intro on the player's fighter, then runs a four-enemy staged fight: one
 * attacking enemy plus three held ones that Step1 frees one per kill. NextPlayStep only starts the
 * Direction coroutine on the Step1 dialogue. That coroutine spawns the enemies and assigns
 * _playStepFunction at its very end, so Update's loss check and Step1's win check stay idle for
 * the whole intro. Every enemy here is flagged with _isPlayDataCalculator.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class Scenario135 : Scenario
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
		
		var dialogueInfo = _scenario[_scenarioIndex];
		var dialogue = dialogueInfo._dialogue;
		switch(dialogue)
		{
		case "Step1":
			StartCoroutine(Direction());
			break;
		}
	}
	
	IEnumerator Direction()
	{
		// Input is cut for the intro and only re-enabled as the last step of this coroutine.
		Joystick.joystick.EnableJoystick(false);
		
		var cam = CamControl.camControl;
		var targetToCamDir = new Vector3(0.1f, 0.1f, 1f).normalized;
		// The camera is fixed on the player from the normalized direction (0.1, 0.1, 1), passing
		// 15, with a rotation that looks back along the opposite direction.
		cam.SetFiexdCam(_player.thisTrans, targetToCamDir, 15, Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(1.0f);
		// After one second the player's boost input is set to 1. One second later the camera is
		// stopped at its current position while still given the player's transform.
		_player._boostbutton = 1f;
		yield return new WaitForSeconds(1.0f);
		cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);
		yield return new WaitForSeconds(2.0f);
		
		// After the 2 second hold, the camera goes back to following the player in normal mode and
		// the player regains control.
		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;
		_player.state = FighterState.Control;
				
		// Enemy와 Player의 universe에서의 위치를 맞춰줌.
		PlaneManager pm = PlaneManager.instance;

		PlaneInfo pi;
		Fighter ai;

		pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
		// Spawn gaps are 1, 2, 2 and 3 here. x and y each flip sign at random between plus and
		// minus CenterSquare.
		ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0, 2)) ? Content.CenterSquare.x : -Content.CenterSquare.x, (0 != Random.Range(0, 2)) ? Content.CenterSquare.y : -Content.CenterSquare.y,
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
		ai.state = FighterState.Control;
		ai.Init(false);
		ai.EnableLauncher(true);
		ai._isPlayDataCalculator = true;
		_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));

		pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
		ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0, 2)) ? Content.CenterSquare.x : -Content.CenterSquare.x, (0 != Random.Range(0, 2)) ? Content.CenterSquare.y : -Content.CenterSquare.y,			
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
		ai.state = FighterState.Control;
		ai.SetIntervalPreservation(true, _player);
		ai.Init(false);
		ai.EnableLauncher(false);
		ai._isPlayDataCalculator = true;
		_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));

		pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
		ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0, 2)) ? Content.CenterSquare.x : -Content.CenterSquare.x, (0 != Random.Range(0, 2)) ? Content.CenterSquare.y : -Content.CenterSquare.y,			
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
		ai.state = FighterState.Control;
		ai.SetIntervalPreservation(true, _player);
		ai.Init(false);
		ai.EnableLauncher(false);
		ai._isPlayDataCalculator = true;
		_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));

		pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
		ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0, 2)) ? Content.CenterSquare.x : -Content.CenterSquare.x, (0 != Random.Range(0, 2)) ? Content.CenterSquare.y : -Content.CenterSquare.y,			
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true, null);
		ai.state = FighterState.Control;
		ai.SetIntervalPreservation(true, _player);
		ai.Init(false);
		ai.EnableLauncher(false);
		ai._isPlayDataCalculator = true;
		_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));

		SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
		// With four live enemies this threshold is 3, so Step1 releases a held enemy on the first
		// kill.
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

		_player.EnableLauncher(true);

		_playStepFunction = new EventCall(Step1);
		
		Joystick.joystick.EnableJoystick(true);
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
		// One enemy is released per check that passes, and the threshold is reset one below the
		// live count; zero live enemies is the win.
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
