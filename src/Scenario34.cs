/*
 * Runs an escort mission with a 210-second limit. Three AI planes and a smoking special ship are
 * spawned, and the player must destroy all three planes before time runs out. An intro camera
 * coroutine plays first and then installs Step1. Step1 counts down, releases held planes one kill
 * at a time, and starts an ending. Clearing the planes plays DirectionSuccess; running out of time
 * plays DirectionFail, in which a remaining plane fires on the ship. Update fails the scenario
 * immediately if the player or ship reference is null.
 */
using System.Collections;
using UnityEngine;

public class Scenario34 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;

	/// <summary>
	/// The escort target is not passed to AddEnemy, so the kill counting below does not include it.
	/// FinishArrange destroys it if it still exists.
	/// </summary>
	private DuelX.Fighter _specialShip;

	private int _enemyNextKillCount;

	public Scenario34()
	{
	}

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		DuelX.PlayGUI.playGUI.ShowTimeUI(true);
		_remainTime = 210f;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		string dialogue = dialogueInfo._dialogue;
		if (dialogue != null)
		{
			switch (dialogue)
			{
			case "Step1":
			{
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				// The player stays uncontrollable through the intro; Direction switches it to
				// Control.
				_player.state = FighterState.NonControl;
				PlaneManager planeManager = PlaneManager.instance;
				PlaneInfo info = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				// All three planes spawn at gap slot 2 on random plus-or-minus CenterSquare
				// corners and start out holding their interval with launchers off. Direction later
				// releases the first one.
				DuelX.Fighter fighter = planeManager.CreateAIPlane(info, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
				fighter.SetIntervalPreservation(true, _player);
				fighter.Init();
				fighter.SetTarget(_player);
				fighter.EnableLauncher(false);
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
				PlaneInfo info2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				DuelX.Fighter fighter2 = planeManager.CreateAIPlane(info2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				fighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
				fighter2.SetIntervalPreservation(true, _player);
				fighter2.Init();
				fighter2.EnableLauncher(false);
				_playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
				PlaneInfo info3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				DuelX.Fighter fighter3 = planeManager.CreateAIPlane(info3, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				fighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
				fighter3.SetIntervalPreservation(true, _player);
				fighter3.Init();
				fighter3.EnableLauncher(false);
				_playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				PlaneInfo info4 = new PlaneInfo(planeManager.GetPlaneInfo(126));
				// The ship sits on the centre line, at x = y = 0, at gap slot 3.
				DuelX.Fighter fighter4 = planeManager.CreateAISpecialShip(info4, new Vector3(0f, 0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
				fighter4.state = FighterState.Continue;
				fighter4.SetIntervalPreservation(true, _player);
				fighter4.Init();
				fighter4.EnableLauncher(false);
				_specialShip = fighter4;
				// The smoke is parented to the ship at a local offset, so it follows the ship and
				// goes when the ship's GameObject is destroyed.
				GameObject smoke = Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
				Transform smokeTrans = smoke.transform;
				smokeTrans.parent = fighter4.thisTrans;
				smokeTrans.localPosition = new Vector3(0.8f, 0f, -3f);
				// With the three planes in the list this gives threshold 2.
				_enemyNextKillCount = _playFighterManager.enemys.Count - 1;
				StartCoroutine(Direction());
				break;
			}
			}
		}
	}

	private void Update()
	{
		if (_playStepFunction == null)
		{
			return;
		}
		// A null ship also counts as failure. Once an ending coroutine clears _playStepFunction,
		// the early return above skips these checks, so the ending plays out uninterrupted.
		if (_playFighterManager.player == null || _specialShip == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
		}
		else
		{
			_playStepFunction();
		}
	}

	private IEnumerator Direction()
	{
		Joystick.joystick.EnableJoystick(false);
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		// The camera starts 10 units out along (-1, 0.3, 0), on the ship's -x side and slightly
		// raised, and looks back at the ship.
		Vector3 targetToCamDir = new Vector3(-1f, 0.3f, 0f).normalized;
		cam.SetFiexdCam(_specialShip.thisTrans, targetToCamDir, 10f, Quaternion.LookRotation(-targetToCamDir));
		cam.SetFixedTargetMove(new Vector3(0f, 0.3f, 1f).normalized, 10f, 1f);
		yield return new WaitForSeconds(5f);
		cam.SetStopCam(cam._thisTrans.position, _specialShip.thisTrans);
		yield return new WaitForSeconds(3f);
		// After the 8-second intro only the first plane is released; the other two stay held until
		// Step1 counts kills.
		DuelX.Fighter ai = _playFighterManager.enemys[0];
		ai.EnableLauncher(true);
		ai.SetIntervalPreservation(false);
		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;
		// Control, the launcher and Step1 are all enabled together here, so the countdown starts
		// only after the intro.
		_player.state = FighterState.Control;
		_player.EnableLauncher(true);
		_playStepFunction = Step1;
		Joystick.joystick.EnableJoystick(true);
	}

	private void Step1()
	{
		_remainTime -= Time.deltaTime;
		// On timeout the label update is skipped and DirectionFail starts. Because the coroutine
		// clears _playStepFunction before its first yield, Step1 is not called again.
		if (_remainTime <= 0f)
		{
			_remainTime = 0f;
			StartCoroutine(DirectionFail());
			return;
		}
		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
		// Example: threshold 2. The first kill leaves 2 alive, the threshold becomes 1 and
		// enemys[0] is released. When 0 remain, DirectionSuccess starts.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				StartCoroutine(DirectionSuccess());
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				DuelX.Fighter fighter = _playFighterManager.enemys[0];
				fighter.SetIntervalPreservation(false);
				fighter.EnableLauncher(true);
			}
		}
	}

	public override void FinishArrange()
	{
		if (_specialShip != null)
		{
			// The ship's whole GameObject is destroyed, including the smoke parented to it.
			Object.Destroy(_specialShip.gameObject);
		}
		DuelX.PlayGUI.playGUI.ShowTimeUI(false);
	}

	private IEnumerator DirectionSuccess()
	{
		// This is cleared first, so Update skips both Step1 and its failure checks for the rest of
		// the ending.
		_playStepFunction = null;
		Joystick.joystick.EnableJoystick(false);
		_specialShip.SetIntervalPreservation(false);
		_player.state = FighterState.NonControl;
		_player.EnableLauncher(false);
		_player._boostbutton = 1f;
		yield return new WaitForSeconds(4f);
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		// The fixed camera reuses its current offset and distance from the player, so the switch
		// to it happens without a jump.
		Vector3 dir = cam._thisTrans.position - _player.thisTrans.position;
		Vector3 targetToCamDir = dir.normalized;
		cam.SetFiexdCam(_player.thisTrans, targetToCamDir, dir.magnitude, Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(1f);
		cam.SetFixedTargetMove(new Vector3(0f, 0.15f, 1f).normalized, 30f, 1f);
		_player._boostbutton = 1f;
		// The player is flown toward the world origin, and the loop polls every half second until
		// the fighter reports MoveTargetFinish.
		_player.SetMoveTarget(Vector3.zero);
		while (_player.state != FighterState.MoveTargetFinish)
		{
			yield return new WaitForSeconds(0.5f);
		}
		yield return new WaitForSeconds(3f);
		_successResult = true;
		SetResultScenario();
		StepFinish(2f);
	}

	private IEnumerator DirectionFail()
	{
		_playStepFunction = null;
		Joystick.joystick.EnableJoystick(false);
		_specialShip.SetIntervalPreservation(false);
		_player.state = FighterState.NonControl;
		_player.EnableLauncher(false);
		// Picks the enemy at index lifeEnemyCount - 1, for example enemys[1] when two remain, and
		// turns it onto the ship.
		DuelX.Fighter ai = _playFighterManager.enemys[_playFighterManager.lifeEnemyCount - 1];
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		cam.SetTarget(ai);
		ai.EnableLauncher(true);
		ai.SetTarget(_specialShip);
		// The missile kind is passed by its enum name and fired in a straight line at the newly
		// set target.
		ai.FireEventMissile(BulletKind.RocketMissile.ToString(), 20, 0.5f, SkillType.StraightLine);
		yield return new WaitForSeconds(3f);
		cam.camMode = CamMode.FixedTarget;
		Vector3 targetToCamDir = new Vector3(-0.6f, 0.9f, 1f).normalized;
		cam.SetFixedTargetMove(targetToCamDir, 35f, 1f);
		yield return new WaitForSeconds(2f);
		targetToCamDir = new Vector3(0f, 0.5f, 1f).normalized;
		cam.SetFiexdCam(_specialShip.thisTrans, targetToCamDir, 20f, Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(1f);
		// The flag is set on the ship 6 seconds into the sequence, after the camera has framed it.
		_specialShip._isPlayDataCalculator = true;
		yield return new WaitForSeconds(4f);
		// Failure is reported only after the full 10 seconds of waits.
		_successResult = false;
		SetResultScenario();
		StepFinish(2f);
	}
}
