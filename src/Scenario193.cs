/*
 * Runs a 120-second survival inside a tunnel obstacle, with a ground attacker created for the
 * player starting a sky-mine volley every three seconds. Four AI fighters attack one at a time.
 * Reaching zero on the timer is the only success, and Update fails the scenario if the player is
 * gone first. Killing enemies just passes the attack role to the next fighter in the list, and
 * clearing them all does not end the scenario. FinishArrange hides the timer and destroys the
 * ground attacker.
 */
using UnityEngine;
using DuelX;

public class Scenario193 : Scenario {
	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	int _enemyNextKillCount;
	GroundAttaker _groundAttacker;
	/// <summary>
	/// Seconds since the last sky-mine volley, reset to 0 each time one starts.
	/// </summary>
	float _currentSkyMineTime;
	
	public override void ScenarioStart() {
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		
		BackgroundManager.instance.SetObstacle(ObstacleKind.Tunnel);
		_remainTime = 120f;
		PlayGUI.playGUI.ShowTimeUI(true);
		
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
		_groundAttacker = GroundAttaker.Create(_player, 20f);
	}
	
	public override void NextPlayStep() {
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo d = _scenario[_scenarioIndex];
		switch (d._dialogue) {
		case "Step1":
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneManager planeManager = PlaneManager.instance;
			PlaneInfo enemyInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			// Wave layout: one firing fighter at gap slot 1, then three keeping their interval
			// with launchers off at slots 2, 2 and 3.
			Fighter enemy = planeManager.CreateAIPlane(enemyInfo, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)));
			enemy.state = FighterState.Control;
			enemy.Init(false);
			enemy.EnableLauncher(true);
			_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy));
			
			PlaneInfo enemyInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			Fighter enemy2 = planeManager.CreateAIPlane(enemyInfo2, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)));
			enemy2.state = FighterState.Control;
			enemy2.SetIntervalPreservation(true, _player);
			enemy2.Init(false);
			enemy2.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2));
			
			PlaneInfo enemyInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			Fighter enemy3 = planeManager.CreateAIPlane(enemyInfo3, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)));
			enemy3.state = FighterState.Control;
			enemy3.SetIntervalPreservation(true, _player);
			enemy3.Init(false);
			enemy3.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3));
			
			PlaneInfo enemyInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			Fighter enemy4 = planeManager.CreateAIPlane(enemyInfo4, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(3)));
			enemy4.state = FighterState.Control;
			enemy4.SetIntervalPreservation(true, _player);
			enemy4.Init(false);
			enemy4.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4));
			
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			// Four live enemies give a target of 3 for the first hand-over in Step1.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher(true);
			
			_playStepFunction = Step1;
			break;
		}
	}
	
	void Update() {
		if(_playStepFunction == null) return;
		
		if(_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
		} else {
			_playStepFunction();
		}
	}
	
	void Step1() {
		float deltaTime = Time.deltaTime;
		_remainTime -= deltaTime;
		if(_remainTime < 0) _remainTime = 0;
		PlayGUI.playGUI.SetTimeLabel(_remainTime);
		// Survival success; the return skips the mine and enemy checks on this final frame.
		if(_remainTime == 0) {
			_successResult = true;
			SetResultScenario();
			StepFinish(1f);
			return;
		}
		
		_currentSkyMineTime += deltaTime;
		// Resetting to 0 rather than subtracting 3 drops any overshoot, so volleys start at least
		// 3 seconds apart and no more than 40 fit in the 120 seconds.
		if(_currentSkyMineTime >= 3f) {
			_currentSkyMineTime = 0f;
			StartCoroutine(_groundAttacker.SkyMineFire(3));
		}
		
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			// At zero live enemies the target is left as it is and no new wave comes; the timer
			// alone ends the step.
			if(_playFighterManager.lifeEnemyCount != 0) {
				// Example: 4 live, target 3; after one kill the target drops to 2 and the fighter
				// at enemys[0] stops keeping its interval and opens fire.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter attackEnemy = _playFighterManager.enemys[0];
				attackEnemy.SetIntervalPreservation(false, null);
				attackEnemy.EnableLauncher(true);
			}
		}
	}
	
	public override void FinishArrange() {
		PlayGUI.playGUI.ShowTimeUI(false);
		
		// The null check covers a finish before ScenarioStart has created the attacker.
		if(_groundAttacker != null)
			Destroy(_groundAttacker.gameObject);
	}
}
