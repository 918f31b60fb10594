/*
 * Runs a kill-all mission against three AI planes whose starting state depends on the mission
 * level. After setup, Direction holds the camera on the first enemy for four seconds, then arms
 * that enemy and the player and installs Step1; until then Update does nothing. Step1 releases
 * held-back planes one per kill and succeeds when none are left, and a missing player fails the
 * mission.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DuelX;

public class Scenario19 : Scenario {
	private PlayFighterManager _playFighterManager;
	private Fighter _player;
	private int _enemyNextKillCount;

	public Scenario19 () {}

	public override void ScenarioStart () {
		_playFighterManager = PlayFighterManager.instance;

		StateBase.SwitchState (GameState.Play);
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition (true, true, false, true);
	}

	public override void NextPlayStep () {
		DialogueGUI.instance.CloseDialogue ();

		switch (_scenario[_scenarioIndex]._dialogue) {
		// Only the dialogue entry named Step1 spawns enemies.
		case "Step1":
			CamControl.camControl.camMode = CamMode.Normal;

			_player.state = FighterState.Control;

			PlaneManager planeManager = PlaneManager.instance;

			PlaneInfo planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			Fighter fighter = planeManager.CreateAIPlane (planeInfo,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)),
				true, null);

			fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
			fighter.Init (false);
			// Only this plane gets the player as its target, but its launcher stays off until
			// Direction finishes.
			fighter.SetTarget (_player);
			fighter.EnableLauncher (false);
			_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty, 0));
				
			PlaneInfo planeInfo2 = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			Fighter fighter2 = planeManager.CreateAIPlane (planeInfo2,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)),
				true, null);

			fighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
			// The second and third planes hold their interval to the player until Step1 releases
			// them.
			fighter2.SetIntervalPreservation (true, _player);
			fighter2.Init (false);
			fighter2.EnableLauncher (false);
			_playFighterManager.AddEnemy (fighter2, new FighterPlayInfo (fighter2, string.Empty, 0));

			PlaneInfo planeInfo3 = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
			Fighter fighter3 = planeManager.CreateAIPlane (planeInfo3,
				new Vector3 (Random.Range (0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (3)),
				true, null);

			fighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
			fighter3.SetIntervalPreservation (true, _player);
			fighter3.Init (false);
			fighter3.EnableLauncher (false);
			_playFighterManager.AddEnemy (fighter3, new FighterPlayInfo (fighter3, string.Empty, 0));
				
			SetLevelOfDifficultyEnemys (_playFighterManager, false, FighterState.Control);

			// Threshold of 2 for three enemies. Each kill that reaches it releases the next enemy
			// and resets it one below the live count.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

			// No step delegate is installed here. Direction installs it after the camera sequence,
			// so the win and loss checks in Update begin only then.
			StartCoroutine (Direction ());
			break;
		}
	}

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

	IEnumerator Direction () {
		CamControl cam = CamControl.camControl;
		Fighter enemy = _playFighterManager.enemys[0];
		// The stop camera is placed 120 units forward of the camera's current position and follows
		// the first enemy's transform.
		cam.SetStopCam (cam._thisTrans.position + Vector3.forward * 120f, enemy.thisTrans);
		yield return new WaitForSeconds (4f);
		// After four seconds the normal camera follows the player again.
		cam.camMode = CamMode.Normal;
		cam.SetTarget (_player);
		enemy.EnableLauncher (true);
		_player.EnableLauncher (true);

		// From here on, Update runs Step1 and checks whether the player has been lost.
		_playStepFunction = new EventCall (Step1);
	}

	private void Step1 () {
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			// This tests the live count, which may fall below the threshold when several
			// enemies are destroyed in the same frame.
			if (_playFighterManager.lifeEnemyCount == 0) {
				_successResult = true;
				SetResultScenario ();
				StepFinish (2f);
			} else {
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// The enemy at index 0 stops holding its interval and gets its launcher enabled.
				Fighter enemy = _playFighterManager.enemys [0];
				enemy.SetIntervalPreservation (false, null);
				enemy.EnableLauncher (true);
			}
		}
	}
}
