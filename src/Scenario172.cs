/*
 * Runs a timed survival scenario in which enemies come in pairs and the player wins by staying
 * alive until a 300-second countdown reaches zero. NextPlayStep handles the "Step1" dialogue entry
 * and sets Step1 as the step function that Update calls each frame. Update fails the scenario
 * whenever the manager's player is null. Step1 counts down and compares the living enemy count
 * with _enemyNextKillCount. A kill that reaches that count arms the first remaining enemy, and
 * when no enemies remain CreateEnemy spawns a new pair and resets the count.
 */
using UnityEngine;

public class Scenario172 : Scenario {
	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter _player;
	private int _enemyNextKillCount;

	public Scenario172()
	{}

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		
		_remainTime = 300.0f;
		DuelX.PlayGUI.playGUI.ShowTimeUI(true);
		Joystick.joystick.SetJoysticCondition (true, true, true, true);
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo info = _scenario[_scenarioIndex];
		switch (info._dialogue) {
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			
			CreateEnemy();
			
			SetLevelOfDifficultyEnemys(_playFighterManager);
			
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			
			_player.EnableLauncher(true);
			_playStepFunction = new EventCall(Step1);
			break;
		}
	}

	void Update() {
		if(_playStepFunction != null) {
			if(_playFighterManager.player == null) {
				_successResult = false;
				SetResultScenario();
				StepFinish(2.0f);
				return;
			}
			_playStepFunction()	;
		}
	}
	
	private void Step1 ()
	{
		_remainTime -= Time.deltaTime;
		if( _remainTime < 0.0f ) _remainTime = 0.0f;
		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
		
		// The exact comparison works because the clamp above sets any overshoot to 0.0f, and
		// success is reported before the kill check for this frame.
		if( _remainTime == 0.0f ) {
			_successResult = true;
			SetResultScenario();
			StepFinish(1.0f);
			return;
		}
		
		// With a pair alive the target is 1. The first kill drops the count to 1 and releases the
		// remaining enemy with a new target of 0, and the second kill drops the count to 0 and
		// respawns a pair.
		if( _playFighterManager.lifeEnemyCount <= _enemyNextKillCount ) {
			if(_playFighterManager.lifeEnemyCount == 0) {
				CreateEnemy();
			}else{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				DuelX.Fighter enemy = _playFighterManager.enemys[0];
				enemy.state = FighterState.Control;
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
				enemy._isPlayDataCalculator = true;
			}
		}
	}
	
	public override void FinishArrange ()
	{
		DuelX.PlayGUI.playGUI.ShowTimeUI(false);
	}
	
	
	
	//----- utility -----//
	void CreateEnemy()
	{
		PlaneManager planeManager = PlaneManager.instance;
		
		// Each spawn picks x of ±25 and y of ±CenterSquare.y by coin flip, and its z is the
		// player's z plus gap distance 1 for this enemy and 2 for the next.
		DuelX.Fighter Q = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
		                                             new Vector3((Random.Range(0, 2) != 0) ? 25.0f : -25.0f, (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
		
		// The first enemy is armed and under control at once, while the second stays NonControl
		// and unarmed, holding its interval to the player until Step1 releases it.
		Q.state = FighterState.Control;
		Q.Init(false);
		Q.EnableLauncher(true);
		_playFighterManager.AddEnemy(Q, new FighterPlayInfo(Q, string.Empty, 0));
		Q._isPlayDataCalculator = true;
		
		
		DuelX.Fighter Q2 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
		                                              new Vector3((Random.Range(0, 2) != 0) ? 25.0f : -25.0f, (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
		Q2.state = FighterState.NonControl;
		Q2.Init(false);
		Q2.EnableLauncher(false);
		Q2.SetIntervalPreservation( true, _player );
		_playFighterManager.AddEnemy(Q2, new FighterPlayInfo(Q2, string.Empty, 0));
		Q2._isPlayDataCalculator = true;
		
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
	}
}
