/*
 * Runs a three-phase mission against a 300-second clock. Step1 fights a wave of five AI planes
 * next to a half-scale special ship that is not passed to AddEnemy. Clearing that wave spawns a
 * second wave of five and moves to Step2. Clearing the second wave spawns an armed special ship,
 * resets the clock to 60 seconds and moves to Step3, which succeeds once those 60 seconds pass.
 * Running out of time in Step1 or Step2 fails, and so does losing the player in any step. In each
 * wave only one plane fires at first, and the rest are released one per kill.
 */
using UnityEngine;
using DuelX;

public class Scenario190 : Scenario {
	private PlayFighterManager _playFighterManager;
	private Fighter _player;
	private int _enemyNextKillCount;
	/// <summary>
	/// Holds the first special ship so that FinishArrange can destroy it; the ship spawned in Step2
	/// is not stored here.
	/// </summary>
	private Fighter _specialShip;

	public Scenario190 () {}

	public override void ScenarioStart () {
		StateBase.SwitchState (GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;

		// Step1 and Step2 share this clock; Step2 resets it to 60 when it hands over to Step3.
		_remainTime = 300f;
		PlayGUI.playGUI.ShowTimeUI (true);

		Joystick.joystick.SetJoysticCondition (true, true, true, true);
	}

	public override void NextPlayStep () {
		DialogueGUI.instance.CloseDialogue ();

		switch (_scenario[_scenarioIndex]._dialogue) {
		case "Step1":
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;

			PlaneManager pm = PlaneManager.instance;
			// Spawn x and y come from a random corner of Content.CenterSquare, and the gap index
			// (1, 1, 2, -1, -1 for this wave) sets the z offset from the player.
			PlaneInfo _pi = new PlaneInfo (pm.GetPlaneInfo (GetPlaneKind ()));
			Fighter f = pm.CreateAIPlane (_pi,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)),
				true, 
				null);

			f.state = FighterState.Control;
			f.Init (false);
			// Only this first plane fires from the start; the other four hold their interval until
			// they are released.
			f.EnableLauncher (true);
			_playFighterManager.AddEnemy (f, new FighterPlayInfo (f, string.Empty, 0));

			PlaneInfo pi1 = new PlaneInfo (pm.GetPlaneInfo (GetPlaneKind ()));
			Fighter f1 = pm.CreateAIPlane (pi1,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)),
				true, 
				null);

			f1.state = FighterState.Control;
			f1.SetIntervalPreservation (true, _player);
			f1.Init (false);
			f1.EnableLauncher (false);
			_playFighterManager.AddEnemy (f1, new FighterPlayInfo (f1, string.Empty, 0));

			PlaneInfo pi2 = new PlaneInfo (pm.GetPlaneInfo (GetPlaneKind ()));
			Fighter f2 = pm.CreateAIPlane (pi2,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)),
				true, 
				null);

			f2.state = FighterState.Control;
			f2.SetIntervalPreservation (true, _player);
			f2.Init (false);
			f2.EnableLauncher (false);
			_playFighterManager.AddEnemy (f2, new FighterPlayInfo (f2, string.Empty, 0));

			PlaneInfo pi3 = new PlaneInfo (pm.GetPlaneInfo (GetPlaneKind ()));
			Fighter f3 = pm.CreateAIPlane (pi3,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-1)),
				true, 
				null);

			f3.state = FighterState.Control;
			f3.SetIntervalPreservation (true, _player);
			f3.Init (false);
			f3.EnableLauncher (false);
			_playFighterManager.AddEnemy (f3, new FighterPlayInfo (f3, string.Empty, 0));

			PlaneInfo pi4 = new PlaneInfo (pm.GetPlaneInfo (GetPlaneKind ()));
			Fighter f4 = pm.CreateAIPlane (pi4,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-1)),
				true, 
				null);

			f4.state = FighterState.Control;
			f4.SetIntervalPreservation (true, _player);
			f4.Init (false);
			f4.EnableLauncher (false);
			_playFighterManager.AddEnemy (f4, new FighterPlayInfo (f4, string.Empty, 0));

			// The special ship's plane info is loaded by a fixed index, not through GetPlaneKind.
			PlaneInfo _pi7 = new PlaneInfo (pm.GetPlaneInfo (125));
			// This ship is not passed to AddEnemy, unlike the planes; it is kept in _specialShip
			// and destroyed in FinishArrange.
			Fighter _f7 = pm.CreateAISpecialShip(_pi7,
				new Vector3 (-25f,
					0f,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)),
				true, 
				null);

			_f7.state = FighterState.Continue;
			_f7.Init (false);
			// The ship is shown at half scale and keeps its interval to the player in the Continue
			// state.
			_f7.thisTrans.localScale = Vector3.one * 0.5f;
			_f7.SetIntervalPreservation (true, _player);
			_specialShip = _f7;
			_specialShip._isPlayDataCalculator = true;

			SetLevelOfDifficultyEnemys (_playFighterManager, false, FighterState.Control);

			// If the live count is five, the first kill drops it to four and releases the next
			// plane.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

			_player.EnableLauncher (true);
			_playStepFunction = new EventCall (Step1);
			break;
		}
	}

	void Update () {
		if (_playStepFunction == null) {
			return;
		}

		// A missing player fails the mission in every phase, including Step3.
		if (_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario ();
			StepFinish (2f);
			return;
		}

		_playStepFunction ();
	}

	private void Step1 () {
		float deltaTime = Time.deltaTime;
		_remainTime -= deltaTime;
		if (_remainTime < 0f) {
			_remainTime = 0f;
		}
		PlayGUI.playGUI.SetTimeLabel(_remainTime);

		// Clamping makes this equality reliable; reaching zero in this phase is a failure.
		if (_remainTime == 0f) {
			_successResult = false;
			SetResultScenario ();
			StepFinish (1f);
			return;
		}

		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			if (_playFighterManager.lifeEnemyCount == 0) {
				_playStepFunction = null;

				// 敵を作る
				PlaneManager pm = PlaneManager.instance;
				PlaneInfo _pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
				Fighter f = pm.CreateAIPlane(_pi,
					new Vector3 (Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,  _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)),
					true,	null);

				f.state = FighterState.Control;
				f.Init(false);
				f.EnableLauncher (true);
				// Every second-wave plane has _isPlayDataCalculator set; in the first wave only
				// the special ship had it.
				f._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy(f, new FighterPlayInfo(f, string.Empty, 0));

				PlaneInfo pi1 = new PlaneInfo (pm.GetPlaneInfo (GetPlaneKind ()));
				Fighter f1 = pm.CreateAIPlane (pi1,
					new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
						Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)),
					true, 
					null);

				f1.state = FighterState.Control;
				f1.SetIntervalPreservation (true, _player);
				f1.Init (false);
				f1.EnableLauncher (false);
				f1._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy (f1, new FighterPlayInfo (f1, string.Empty, 0));

				PlaneInfo pi2 = new PlaneInfo (pm.GetPlaneInfo (GetPlaneKind ()));
				Fighter f2 = pm.CreateAIPlane (pi2,
					new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
						Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)),
					true, 
					null);

				f2.state = FighterState.Control;
				f2.SetIntervalPreservation (true, _player);
				f2.Init (false);
				f2.EnableLauncher (false);
				f2._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy (f2, new FighterPlayInfo (f2, string.Empty, 0));

				PlaneInfo pi3 = new PlaneInfo (pm.GetPlaneInfo (GetPlaneKind ()));
				Fighter f3 = pm.CreateAIPlane (pi3,
					new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
						Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-1)),
					true, 
					null);

				f3.state = FighterState.Control;
				f3.SetIntervalPreservation (true, _player);
				f3.Init (false);
				f3.EnableLauncher (false);
				f3._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy (f3, new FighterPlayInfo (f3, string.Empty, 0));

				PlaneInfo pi4 = new PlaneInfo (pm.GetPlaneInfo (GetPlaneKind ()));
				Fighter f4 = pm.CreateAIPlane (pi4,
					new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
						Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-1)),
					true, 
					null);

				f4.state = FighterState.Control;
				f4.SetIntervalPreservation (true, _player);
				f4.Init (false);
				f4.EnableLauncher (false);
				f4._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy (f4, new FighterPlayInfo (f4, string.Empty, 0));

				// The threshold is recomputed from the new wave, so five live planes give 4.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				_playStepFunction = new EventCall (Step2);
			} else {
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// The first listed enemy stops holding its interval and starts firing.
				Fighter enemy = _playFighterManager.enemys [0];
				enemy.SetIntervalPreservation (false, null);
				enemy.EnableLauncher (true);
			}
		}
	}

	/// <summary>
	/// Kills are handled before the timeout test. If the wave is cleared on the frame the clock
	/// hits zero, the clock is reset to 60 and the mission moves on instead of failing.
	/// </summary>
	private void Step2 () {
		float deltaTime = Time.deltaTime;
		_remainTime -= deltaTime;
		if (_remainTime < 0f) {
			_remainTime = 0f;
		}
		PlayGUI.playGUI.SetTimeLabel(_remainTime);

		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			if (_playFighterManager.lifeEnemyCount == 0) {
				Joystick.joystick.SetJoysticCondition (false, true, true, true);
				PlaneManager pm = PlaneManager.instance;
				// The final ship also uses a fixed plane-info index and is given two bullet kinds,
				// passed by enum name.
				PlaneInfo _pi4 = new PlaneInfo (pm.GetPlaneInfo (127));
				Fighter _f4 = pm.CreateAISpecialShip(_pi4,
					new Vector3 (-25f,
						Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)),
					true, 
					new string[] { ((System.Enum)BulletKind.RocketMissile).ToString (), ((System.Enum)BulletKind.LaserCannonBullet).ToString () });

				_f4.state = FighterState.Control;
				_f4.Init (false);
				_f4.SetIntervalPreservation (true, _player);
				// Unlike the first ship, this one is added as an enemy, aimed at the player and
				// armed.
				_f4.SetTarget (_player);
				_f4.EnableLauncher (true);
				_playFighterManager.AddEnemy (_f4, new FighterPlayInfo (_f4, string.Empty, 0));
				// _enemyNextKillCount is left unchanged because Step3 never reads it.
				_remainTime = 60f;
				_playStepFunction = new EventCall (Step3);
			} else {
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter enemy = _playFighterManager.enemys [0];
				enemy.SetIntervalPreservation (false, null);
				enemy.EnableLauncher (true);
				enemy._isPlayDataCalculator = true;
			}
		}

		if (_remainTime == 0f) {
			_successResult = false;
			SetResultScenario ();
			StepFinish (1f);
			return;
		}
	}

	/// <summary>
	/// Step3 checks only the clock, so destroying the final ship does not end the mission early.
	/// Surviving the 60 seconds succeeds, and Update still fails the mission if the player is lost.
	/// </summary>
	private void Step3 () {
		float deltaTime = Time.deltaTime;
		_remainTime -= deltaTime;
		if (_remainTime < 0f) {
			_remainTime = 0f;
		}
		PlayGUI.playGUI.SetTimeLabel(_remainTime);

		if (_remainTime == 0f) {
			_player._isPlayDataCalculator = false;
			_successResult = true;
			SetResultScenario ();
			StepFinish (3f);
			return;
		}
	}

	public override void FinishArrange () {
		PlayGUI.playGUI.ShowTimeUI (false);
		// Only the first special ship is destroyed here; the one from Step2 went through AddEnemy
		// and is not touched.
		Object.Destroy (_specialShip.gameObject);
	}
}
