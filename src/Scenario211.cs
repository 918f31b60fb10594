/*
 * Runs a timed dogfight scenario. When the "Step1" dialogue entry is reached, four AI fighters and
 * any difficulty enemies are spawned and a scripted camera intro plays. After that, a ground
 * attacker fires a missile every two seconds until sixty seconds have passed. Update calls
 * whatever _playStepFunction holds, and it stays null until the Direction coroutine finishes and
 * assigns Step1. Each time a kill brings the live enemy count down to _enemyNextKillCount,
 * enemys[0] is released. The mission is won when no enemies remain and lost when the player is
 * gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scenario211 : Scenario {

	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	GroundAttaker _groundEnemy;

	/// <summary>
	/// Starts at four, the number of planes CreateEnemy spawns, and NextPlayStep adds the count
	/// returned by SetLevelOfDifficultyEnemys.
	/// </summary>
	int _totalEnemy = 4;
	/// <summary>
	/// Live-count threshold that marks the next kill, always set to the live count minus one. With
	/// 5 alive it is 4, and the first kill triggers a release and lowers it to 3.
	/// </summary>
	int _enemyNextKillCount;

	string _missilePrefabName = BulletKind.NormalMissile.ToString();
	
	/// <summary>
	/// Seconds gathered toward the next ground missile; Step1 fires and resets it once it reaches
	/// _missileDelay (2 s).
	/// </summary>
	float _currentMissileDelay;
	float _missileDelay = 2;

	/// <summary>
	/// Sets the 60-second limit and shows the timer but leaves _playStepFunction untouched, so
	/// Update does nothing until Direction finishes.
	/// </summary>
	public override void ScenarioStart() {

		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		_remainTime = 60f;
		DuelX.PlayGUI.playGUI.ShowTimeUI(true);
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
	}

	public override void NextPlayStep() {

		DialogueGUI.instance.CloseDialogue();
		switch (_scenario[_scenarioIndex]._dialogue) {
			case "Step1" :
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;
			
				PlaneManager planeManagerObj = PlaneManager.instance;
				CreateEnemy();
				_totalEnemy += SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			
				// CreateEnemy set this before SetLevelOfDifficultyEnemys ran, so it is read again
				// from the live count after any extra enemies are added.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                StartCoroutine(Direction());
				break;
		}
	}

	/// <summary>
	/// Scripted intro of about eight seconds (1 + 3 + 2 + 2). The player loses control and
	/// play-data tracking and enemys[0] is disarmed while the camera moves from a fixed view on
	/// enemys[3] to the player. It needs at least four entries in enemys, which CreateEnemy
	/// provides.
	/// </summary>
	IEnumerator Direction() {

		List<DuelX.Fighter> enemys = _playFighterManager.enemys;
		enemys[0].EnableLauncher(false);

		_player.state = FighterState.NonControl;
		_player._isPlayDataCalculator = false;

		DuelX.CamControl camControlObj = DuelX.CamControl.camControl;

		Vector3 targetToDir = new Vector3(0, 0.5f, 1);
		camControlObj.SetFiexdCam(enemys[3].thisTrans, targetToDir, 15f, Quaternion.LookRotation(-targetToDir));
		yield return new WaitForSeconds(1f);

		camControlObj.SetStopCam(camControlObj._thisTrans.position, _player.thisTrans);
		yield return new WaitForSeconds(3f);

		targetToDir.x = -1f;
		targetToDir.y = 0.1f;
		targetToDir.z = 0;
		camControlObj.camMode = CamMode.FixedTarget;
		camControlObj.SetFixedTargetMove(targetToDir, 10, 1f);
		yield return new WaitForSeconds(2f);

		// The ground attacker is created before Step1 is assigned because Step1 fires through
		// _groundEnemy.
		_groundEnemy = GroundAttaker.Create(_player, 20);
		_groundEnemy.MissilePointFire(10, _missilePrefabName, _player, Vector3.right * 25);

		_player.state = FighterState.Control;
		yield return new WaitForSeconds(2f);

		_player._isPlayDataCalculator = true;
		enemys[0].EnableLauncher(true);
		enemys[0].state = FighterState.Control;
		camControlObj.camMode = CamMode.Normal;
		camControlObj.SetTarget(_player);

		_player.EnableLauncher(true);
		// Assigned last, so the timer and kill checks in Update begin only when the intro has
		// ended.
		_playStepFunction = Step1;
	}
	
	void Update() {
		if (_playStepFunction == null) {
			return;
		}
		
		// A missing player ends the scenario as a failure before the step method runs.
		if (_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario();
			StepFinish(2);
			return;
		}
		
		_playStepFunction();
	}
	
	void Step1() {

		// This block runs only while time remains. The clamp below sets _remainTime to exactly 0,
		// so after the limit no more missiles are fired and the destroyed ground attacker is not
		// touched again, while the kill check keeps running.
		if (_remainTime != 0) {
			float dt = Time.deltaTime;
			_remainTime -= dt;
			if (_remainTime < 0) {
				_remainTime = 0;
			}

			DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);

			_currentMissileDelay += dt;
			// The timer resets to 0 instead of subtracting the delay, so any overshoot past 2 s is
			// dropped and shots land slightly more than 2 s apart.
			if (_currentMissileDelay >= _missileDelay) {
				_currentMissileDelay = 0;
				_groundEnemy.MissileFire(1, _missilePrefabName, 0);
			}

			if (_remainTime == 0) {
				DuelX.PlayGUI.playGUI.ShowTimeUI(false);
				if (_groundEnemy != null) {
					Destroy(_groundEnemy.gameObject);
				}
			}
		}

		// At least one kill since the last check: either the mission is won or the next waiting enemy is
		// released.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			if (_playFighterManager.lifeEnemyCount == 0) {
				_successResult = true;
				SetResultScenario();
				StepFinish(0);
			} else {
				// If two enemies die in one frame, only one waiting enemy is released. For
				// example, with target 4 and count 3, one enemy is released and the target becomes
				// 2.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				DuelX.Fighter waitEnemy = _playFighterManager.enemys[0];
				waitEnemy.state = FighterState.Control;
				waitEnemy.SetIntervalPreservation(false);
				waitEnemy.EnableLauncher(true);
				waitEnemy._isPlayDataCalculator = true;
			}
		}
	}

	public override void FinishArrange() {
		// Null-checked because Step1 may already have destroyed the ground attacker when time ran
		// out.
		if (_groundEnemy != null) {
			Destroy(_groundEnemy.gameObject);
		}
		DuelX.PlayGUI.playGUI.ShowTimeUI(false);
	}

	/// <summary>
	/// Spawns four AI fighters near a random corner: Random.Range(0, 2) gives 0 or 1 and picks the
	/// sign of x and y. The first three use y of ±25 and the last uses ±CenterSquare.y. Their z is
	/// offset from the player by GetPlaneGapDistance of 1, 2, 2 and 3. Only the first is armed; the
	/// other three start with launchers off and interval preservation on until Step1 releases them.
	/// </summary>
	void CreateEnemy() {
		PlaneManager planeManagerObj = PlaneManager.instance;

		PlaneInfo planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
		Vector3 createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
			, Random.Range(0, 2) != 0 ? 25 : -25
			, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
		DuelX.Fighter Aff = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);
		
		Aff.state = FighterState.Control;
		Aff.Init(false);
		Aff.EnableLauncher(true);
		Aff._isPlayDataCalculator = true;
		_playFighterManager.AddEnemy(Aff, new FighterPlayInfo(Aff, string.Empty, 0));
		
		planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
		createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
			, Random.Range(0, 2) != 0 ? 25 : -25
			, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
		DuelX.Fighter Gdg = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);
		
		Gdg.state = FighterState.Control;
		Gdg.SetIntervalPreservation(true, _player);
		Gdg.Init(false);
		Gdg.EnableLauncher(false);
		_playFighterManager.AddEnemy(Gdg, new FighterPlayInfo(Gdg, string.Empty, 0));
		
		planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
		createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
			, Random.Range(0, 2) != 0 ? 25 : -25
			, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
		DuelX.Fighter Bef = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);
		
		Bef.state = FighterState.Control;
		Bef.SetIntervalPreservation(true, _player);
		Bef.Init(false);
		Bef.EnableLauncher(false);
		_playFighterManager.AddEnemy(Bef, new FighterPlayInfo(Bef, string.Empty, 0));
		
		planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
		createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
			, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y
			, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3));
		DuelX.Fighter Baf = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);
		
		Baf.state = FighterState.Control;
		Baf.SetIntervalPreservation(true, _player);
		Baf.Init(false);
		Baf.EnableLauncher(false);
		_playFighterManager.AddEnemy(Baf, new FighterPlayInfo(Baf, string.Empty, 0));
		
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
	}

}
