/*
 * Runs an 80-second survival scenario. After the "Step1" dialogue entry, difficulty enemies and a
 * ground attacker are created and Update starts calling _playStepFunction each frame. Both step
 * methods count the timer down and, every two seconds, start a six-shot sky-mine coroutine and
 * fire one missile. They release enemys[0] whenever a kill brings the live count down to
 * _enemyNextKillCount. Step1 places a tunnel obstacle and hands over to Step2 once 40 seconds or
 * fewer remain. Reaching zero time counts as success, and losing the player counts as failure.
 */
using UnityEngine;

public class Scenario212 : Scenario {

	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	GroundAttaker _groundEnemy;

	int _enemyNextKillCount;

	string _missilePrefabName = BulletKind.NormalMissile.ToString();
	float _missileDelay = 2;
	float _currentMissileDelay;

	/// <summary>
	/// Both timers start at 0, advance by the same dt and share a 2 s delay, so the sky mines and
	/// the missile are launched in the same frame.
	/// </summary>
	float _skyMineDelay = 2;
	float _currentSkyMineTime;

	public override void ScenarioStart() {

		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		_remainTime = 80f;
		DuelX.PlayGUI.playGUI.ShowTimeUI(true);
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
	}

	
	public override void NextPlayStep() {
		
		DialogueGUI.instance.CloseDialogue();
		switch(_scenario[_scenarioIndex]._dialogue) {
			case "Step1" :
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;
				PlaneManager planeManagerObj = PlaneManager.instance;
				
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				_groundEnemy = GroundAttaker.Create(_player, 20);
				// Taken after SetLevelOfDifficultyEnemys has added its enemies, so the first kill
				// triggers the first release.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_player.EnableLauncher(true);
				_playStepFunction = Step1;
				break;
		}
		
	}
	
	void Update() {
		if (_playStepFunction == null) {
			return;
		}
		
		if (_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario();
			StepFinish(2);
			return;
		}
		
		_playStepFunction();
	}

	void Step1() {

		float dt = Time.deltaTime;
		_remainTime -= dt;
		if (_remainTime < 0) {
			_remainTime = 0;
		}

		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);

		_currentSkyMineTime += dt;
		if (_currentSkyMineTime >= _skyMineDelay) {
			_currentSkyMineTime = 0;
			StartCoroutine(_groundEnemy.SkyMineFire(6));
		}

		_currentMissileDelay += dt;
		if (_currentMissileDelay >= _missileDelay) {
			_currentMissileDelay = 0;
			_groundEnemy.MissileFire(1, _missilePrefabName, 0);
		}

		if (_remainTime == 0) {
			_successResult = true;
			SetResultScenario();
			StepFinish(2);
		}

		// Step1 is swapped for Step2 on the first frame at or below 40 s, so SetObstacle is called
		// only once.
		if (_remainTime <= 40) {
			BackgroundManager.instance.SetObstacle(ObstacleKind.Tunnel);
			_playStepFunction = Step2;
		}
		
		// The count > 0 guard skips the release when the last enemy dies. Clearing every enemy
		// does not end this scenario; only the timer or losing the player does.
		if (_playFighterManager.lifeEnemyCount > 0 && _playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			DuelX.Fighter waitEnemy = _playFighterManager.enemys[0];
			waitEnemy.SetIntervalPreservation(false);
			waitEnemy.state = FighterState.Control;
			waitEnemy.EnableLauncher(true);
			waitEnemy._isPlayDataCalculator = true;
		}
	}

	/// <summary>
	/// Same per-frame work as Step1 but without the 40 s check, so the tunnel is not set again.
	/// </summary>
	void Step2() {
		
		float dt = Time.deltaTime;
		_remainTime -= dt;
		if (_remainTime < 0) {
			_remainTime = 0;
		}
		
		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
		
		_currentSkyMineTime += dt;
		if (_currentSkyMineTime >= _skyMineDelay) {
			_currentSkyMineTime = 0;
			StartCoroutine(_groundEnemy.SkyMineFire(6));
		}
		
		_currentMissileDelay += dt;
		if (_currentMissileDelay >= _missileDelay) {
			_currentMissileDelay = 0;
			_groundEnemy.MissileFire(1, _missilePrefabName, 0);
		}
		
		if (_remainTime == 0) {
			_successResult = true;
			SetResultScenario();
			StepFinish(2);
		}
		
		if (_playFighterManager.lifeEnemyCount > 0 && _playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			DuelX.Fighter waitEnemy = _playFighterManager.enemys[0];
			waitEnemy.SetIntervalPreservation(false);
			waitEnemy.state = FighterState.Control;
			waitEnemy.EnableLauncher(true);
			waitEnemy._isPlayDataCalculator = true;
		}
	}

	public override void FinishArrange() {
		DuelX.PlayGUI.playGUI.ShowTimeUI(false);
		// Null-checked so cleanup also works when the ground attacker was never created.
		if (_groundEnemy != null) {
			Destroy(_groundEnemy.gameObject);
		}
	}
}
