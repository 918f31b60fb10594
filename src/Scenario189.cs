/*
 * Runs a timed mission in which a ground attacker fires sky mines every two seconds while four AI
 * planes fight the player, with only one plane armed at first. Update calls whichever step
 * delegate is installed. Step1 runs until 30 of the 60 seconds remain, then clears the delegate
 * while ChangeBackground loads Map6 and installs Step2. Destroying every enemy wins in either
 * step, Step2 also wins when the clock reaches zero, and losing the player fails the mission at
 * any point.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DuelX;

public class Scenario189 : Scenario {
	private PlayFighterManager _playFighterManager;
	private Fighter _player;
	/// <summary>
	/// Live enemy count at which the next held-back plane is released; it is always reset to one
	/// below the current live count.
	/// </summary>
	private int _enemyNextKillCount;
	private GroundAttaker _groundEnemy;
	/// <summary>
	/// Seconds since the last sky mine volley; Step1 and Step2 share it, so the cadence carries
	/// across the background change.
	/// </summary>
	private float _currentSkyMineTime;
	private float _skyMineDelay = 2f;

	public Scenario189 () {}

	/// <summary>
	/// Starts the 60-second clock that both steps use: Step1 hands over at 30 seconds, which leaves
	/// 30 for Step2.
	/// </summary>
	public override void ScenarioStart () {
		StateBase.SwitchState (GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;

		_remainTime = 60f;
		PlayGUI.playGUI.ShowTimeUI (true);

		Joystick.joystick.SetJoysticCondition (false, true, true, true);
	}

	public override void NextPlayStep () {
		DialogueGUI.instance.CloseDialogue ();

		// Only the dialogue entry named Step1 triggers setup; any other entry just closes the
		// dialogue.
		switch (_scenario[_scenarioIndex]._dialogue) {
		case "Step1":
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;

			// 近くに地上基地を作る
			_groundEnemy = GroundAttaker.Create (_player, 20f);

			// 4機出す
			PlaneManager planeManager = PlaneManager.instance;

			// Each plane spawns at a random corner of Content.CenterSquare, with the x and y signs
			// picked independently, and at a z offset from the player set by the gap index (1, 2,
			// 2 and 3 for these four).
			PlaneInfo planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			Fighter fighter = planeManager.CreateAIPlane (planeInfo,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)),
				true, null);

			// This first plane is the only one armed from the start.
			fighter.state = FighterState.Control;
			fighter.Init (false);
			fighter.EnableLauncher (true);
			_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty, 0));

			PlaneInfo planeInfo2 = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			Fighter fighter2 = planeManager.CreateAIPlane (planeInfo2,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)),
				true, null);

			fighter2.state = FighterState.Control;
			// The other three hold their interval to the player with launchers off until Step1
			// releases them one per kill.
			fighter2.SetIntervalPreservation (true, _player);
			fighter2.Init (false);
			fighter2.EnableLauncher (false);
			_playFighterManager.AddEnemy (fighter2, new FighterPlayInfo (fighter2, string.Empty, 0));

			PlaneInfo planeInfo3 = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			Fighter fighter3 = planeManager.CreateAIPlane (planeInfo3,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)),
				true, null);

			fighter3.state = FighterState.Control;
			fighter3.SetIntervalPreservation (true, _player);
			fighter3.Init (false);
			fighter3.EnableLauncher (false);
			_playFighterManager.AddEnemy (fighter3, new FighterPlayInfo (fighter3, string.Empty, 0));

			PlaneInfo planeInfo4 = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			Fighter fighter4 = planeManager.CreateAIPlane (planeInfo4,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (3)),
				true, null);

			fighter4.state = FighterState.Control;
			fighter4.SetIntervalPreservation (true, _player);
			fighter4.Init (false);
			fighter4.EnableLauncher (false);
			_playFighterManager.AddEnemy (fighter4, new FighterPlayInfo (fighter4, string.Empty, 0));

			SetLevelOfDifficultyEnemys (_playFighterManager, false, FighterState.Control);

			// If the live count is four, this gives 3, so the first kill releases the next plane.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

			_player.EnableLauncher (true);
			// Update runs nothing until a delegate is installed, so the mission timer starts here.
			_playStepFunction = new EventCall (Step1);
			break;
		}
	}

	/// <summary>
	/// A null delegate idles during setup and during the background load; a missing player ends the
	/// mission as a failure before any step runs.
	/// </summary>
	void Update () {
		if (_playStepFunction == null) {
			return;
		}

		if (_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario ();
			StepFinish (2f);
			return;
		}

		_playStepFunction ();
	}

	/// <summary>
	/// The background is reset to Map6 with tunnel obstacles only when the callback reports
	/// success, but Step2 is installed either way, so the mission continues on the old background
	/// if the check fails.
	/// </summary>
	IEnumerator ChangeBackground () {
		yield return StartCoroutine (LoadBundle.Instance.LoadAssetBundleMapInitCheck (
			delegate(bool result) {
				if (result) {
					BackgroundManager.instance.Reset (false, BackgroundKind.Map6, ObstacleKind.Tunnel);
				}
			}, new BackgroundKind[] { BackgroundKind.Map6 }));

		// Restores the player flag that Step1 cleared before starting the load.
		_player._isPlayDataCalculator = true;

		_playStepFunction = new EventCall (Step2);
	}

	private void Step1 () {
		float deltaTime = Time.deltaTime;
		_remainTime -= deltaTime;
		if (_remainTime < 0f) {
			_remainTime = 0f;
		}
		PlayGUI.playGUI.SetTimeLabel(_remainTime);

		// Clearing the delegate keeps Update from re-entering Step1 and starting the coroutine
		// again while the load is in progress.
		if (_remainTime <= 30f) {
			_playStepFunction = null;
			_player._isPlayDataCalculator = false;
			StartCoroutine (ChangeBackground ());
			return;
		}

		_currentSkyMineTime += deltaTime;
		// Resetting to zero drops the overshoot: with 0.3-second frames a volley fires at 2.1
		// seconds and counting restarts from 0, so volleys come slightly more than 2 seconds
		// apart.
		if (_currentSkyMineTime >= _skyMineDelay) {
			_currentSkyMineTime = 0f;
			StartCoroutine (_groundEnemy.SkyMineFire (6));
		}

		// Matches once the count reaches or passes the threshold, so two kills landing in the same
		// frame still release the next enemy.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			if (_playFighterManager.lifeEnemyCount == 0) {
				_successResult = true;
				SetResultScenario ();
				StepFinish (2f);
			} else {
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// The first listed enemy stops holding its interval to the player and starts
				// firing.
				Fighter enemy = _playFighterManager.enemys [0];
				enemy.SetIntervalPreservation (false, null);
				enemy.EnableLauncher (true);
			}
		}
	}

	/// <summary>
	/// Works like Step1 but has no handover. Because _remainTime is clamped at zero, the exact
	/// equality test is reliable, and reaching zero counts as success.
	/// </summary>
	private void Step2 () {
		float deltaTime = Time.deltaTime;
		_remainTime -= deltaTime;
		if (_remainTime < 0f) {
			_remainTime = 0f;
		}
		PlayGUI.playGUI.SetTimeLabel(_remainTime);

		if (_remainTime == 0f) {
			_successResult = true;
			SetResultScenario ();
			StepFinish (1f);
			return;
		}

		_currentSkyMineTime += deltaTime;
		if (_currentSkyMineTime >= _skyMineDelay) {
			_currentSkyMineTime = 0f;
			StartCoroutine (_groundEnemy.SkyMineFire (6));
		}

		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			if (_playFighterManager.lifeEnemyCount == 0) {
				_successResult = true;
				SetResultScenario ();
				StepFinish (2f);
			} else {
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter enemy = _playFighterManager.enemys [0];
				enemy.SetIntervalPreservation (false, null);
				enemy.EnableLauncher (true);
			}
		}
	}

	public override void FinishArrange () {
		PlayGUI.playGUI.ShowTimeUI (false);

		// _groundEnemy stays null if the Step1 dialogue never ran.
		if (_groundEnemy != null) {
			UnityEngine.Object.Destroy (_groundEnemy.gameObject);
		}
	}
}
