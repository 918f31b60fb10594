/*
 * Runs a mission with a 30-second timer and repeating enemy waves. CreateEnemy adds five planes,
 * only the first armed, and resets the kill target. After a camera sequence, Direction creates a
 * GroundAttaker, fires ten missiles at the player and installs Step1. Each frame Step1 counts down
 * and fires four missiles every two seconds until the timer reaches zero, then destroys the
 * attacker. It releases one held enemy per kill. When a wave is wiped out, it reports success if
 * the kill threshold and the timer are both met, and otherwise spawns another wave.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DuelX;

public class Scenario210 : Scenario
{
	private PlayFighterManager _playFighterManager;
	/// <summary>
	/// This is the kill threshold for success. NextPlayStep raises it by the value that
	/// SetLevelOfDifficultyEnemys returns; for example, a return of 2 makes it 14.
	/// </summary>
	private int _totalEnemy = 12;
	private Fighter _player;
	private GroundAttaker _groundEnemy;
	private string _missilePrefabName = BulletKind.NormalMissile.ToString ();
	private float _missileDelay = 2f;
	/// <summary>
	/// Adds up frame time and resets to 0 at two seconds. Any overshoot is dropped, so volleys come
	/// at least two seconds apart.
	/// </summary>
	private float _currentMissileDelay;
	private int _enemyNextKillCount;

	public Scenario210 ()
	{
	}
	
	public override void ScenarioStart ()
	{
		StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		_remainTime = 30f;
		PlayGUI.playGUI.ShowTimeUI(true);
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue ();
		DialogueInfo info = _scenario [_scenarioIndex];
		switch (info._dialogue) {
		case ("Step1"):
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneManager planeManager = PlaneManager.instance;
			
			CreateEnemy ();
			_totalEnemy += this.SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			
			// Recomputed after the difficulty call, because CreateEnemy set it before that call
			// ran.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			StartCoroutine(Direction ());
			break;
		}
	}
	
	private IEnumerator Direction ()
	{
		List<Fighter> enemys = _playFighterManager.enemys;
		// Index 3 is used as the camera anchor below. CreateEnemy has just added five fighters
		// through AddEnemy.
		enemys[0].EnableLauncher(false);
		_player.state = FighterState.NonControl;
		_player._isPlayDataCalculator = false;
		CamControl cam = CamControl.camControl;
		Vector3 targetToDir = new Vector3(0f, 0.5f, 1f);
		cam.SetFiexdCam(enemys[3].thisTrans, targetToDir, 15f, Quaternion.LookRotation(-targetToDir));
		yield return new WaitForSeconds(1f);
		
		cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);
		yield return new WaitForSeconds(3f);

		targetToDir.x = -1f;
		targetToDir.y = 0.1f;
		targetToDir.z = 0;
		cam.camMode = CamMode.FixedTarget;
		cam.SetFixedTargetMove(targetToDir, 10f, 1f);
		yield return new WaitForSeconds(2f);
		
		// The ground attacker exists only after this line. Step1 fires through it, and Step1 is
		// installed at the end of this coroutine.
		_groundEnemy = GroundAttaker.Create (_player, 20f);
		_groundEnemy.MissilePointFire (10, _missilePrefabName, _player, Vector3.right * 25f);
		_player.state = FighterState.Control;
		yield return new WaitForSeconds (2f);
		_player._isPlayDataCalculator = true;
		enemys[0].EnableLauncher(true);
		enemys[0].state = FighterState.Control;
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		_player.EnableLauncher (true);
		_playStepFunction = Step1;
	}

	void Update ()
	{
		if (_playStepFunction == null) 
			return;
		
		if (_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario ();
			StepFinish (2f);
			return;
		}
		
		_playStepFunction ();
	}
	
	private void Step1()
	{
		// Once the timer reaches 0 this block is skipped. Missiles therefore stop, and the
		// destroyed ground attacker is no longer used.
		if (_remainTime != 0) {
			float delta = Time.deltaTime;
			_remainTime -= delta;
			if (_remainTime < 0)
				_remainTime = 0f;
			PlayGUI.playGUI.SetTimeLabel (_remainTime);
			_currentMissileDelay += delta;
			if (_currentMissileDelay >= _missileDelay) {
				_currentMissileDelay = 0f;
				_groundEnemy.MissileFire (4, _missilePrefabName, 0f);
			}
			if (_remainTime == 0) {
				PlayGUI.playGUI.ShowTimeUI (false);
				if (_groundEnemy != null)
					GameObject.Destroy (_groundEnemy.gameObject);
			}
		}
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) 
		{
			if (_playFighterManager.lifeEnemyCount == 0){
				// Both conditions are required. For example, with a threshold of 12, clearing a
				// third wave gives 15 kills, but a new wave still spawns if time remains. Once the
				// timer is 0, the next cleared wave ends the mission.
				if(_player._fighterPlayInfo.killCount >= _totalEnemy  && _remainTime == 0){
					_successResult = true;
					SetResultScenario();
					StepFinish(2f);
				}else{
					// CreateEnemy resets _enemyNextKillCount from the new live count, so the next
					// frame does not match again immediately.
					CreateEnemy();
				}
			}else{
				// Releases the fighter at index 0 of enemys: sets it to Control, ends interval
				// preservation and arms it.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter enemy = _playFighterManager.enemys[0];
				enemy.state = FighterState.Control;
				enemy.SetIntervalPreservation(false);
				enemy.EnableLauncher(true);
				enemy._isPlayDataCalculator = true;
			}
		}
	}

	public override void FinishArrange ()
	{
		// Cleans up the ground attacker if the mission ends before the timer removes it.
		if (_groundEnemy != null)
			GameObject.Destroy (_groundEnemy.gameObject);
		PlayGUI.playGUI.ShowTimeUI (false);
	}

	private void CreateEnemy()
	{
		PlaneManager planeManager = PlaneManager.instance;

		PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
		// The first plane of each wave is armed at once and spawns at y = ±25. The held planes
		// that follow keep an interval from the player until a kill releases them.
		Fighter enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? 25 : -25), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
		enemy.state = FighterState.Control;
		enemy.Init(false);
		enemy.EnableLauncher(true);
		enemy._isPlayDataCalculator = true;
		_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
		
		enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
		enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? 25 : -25), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
		enemy.state = FighterState.Control;
		enemy.SetIntervalPreservation(true, _player);
		enemy.Init(false);
		enemy.EnableLauncher(false);
		_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
		
		enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
		enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ?  25 : -25), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
		enemy.state = FighterState.Control;
		enemy.SetIntervalPreservation(true, _player);
		enemy.Init(false);
		enemy.EnableLauncher(false);
		_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
		
		enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
		enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
		enemy.state = FighterState.Control;
		enemy.SetIntervalPreservation(true, _player);
		enemy.Init(false);
		enemy.EnableLauncher(false);
		_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
	}
}
