/*
 * Runs a two-phase escort mission. The first step spawns four escorts and a special ship near the
 * player, plays a camera intro, then frees the escorts one at a time as the player kills them. The
 * second step shows the last remaining fighter and waits for it to die. NextPlayStep builds each
 * phase from the current dialogue key. A coroutine then hands control to a per-frame step method
 * through _playStepFunction, and Update calls that method until the player is lost or the step
 * finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Scenario28 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;

	/// <summary>
	/// Live-enemy count at or below which Step1 releases the next escort. It is lowered by one on
	/// each release, so one escort is freed per kill.
	/// </summary>
	private int _nextAiKillCount;

	public Scenario28()
		: base()
	{
	}

	public override void ScenarioStart()
	{
		_playFighterManager = PlayFighterManager.instance;
		DuelX.StateBase.SwitchState(GameState.Play);
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		PlaneManager planeManager;
		PlaneInfo planeInfo;
		DuelX.Fighter fighter;
		PlaneInfo planeInfo2;
		DuelX.Fighter fighter2;
		PlaneInfo planeInfo3;
		DuelX.Fighter fighter3;
		PlaneInfo planeInfo4;
		DuelX.Fighter fighter4;
		PlaneInfo planeInfo5;
		DuelX.Fighter fighter5;
		// The dialogue key of the current scenario entry picks which phase to build; any other key
		// only closes the dialogue.
		switch (_scenario[_scenarioIndex]._dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.NonControl;
			planeManager = PlaneManager.instance;
			planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			// Each spawn picks x as plus or minus CenterSquare.x and y as plus or minus
			// CenterSquare.y independently, because the int Random.Range(0, 2) returns 0 or 1.
			// That puts each plane on one of four corners, with z offset from the player by
			// GetPlaneGapDistance (gap 1 here; escorts three and four use -1, the ship uses 2).
			fighter = planeManager.CreateAIPlane(planeInfo, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
			// Only the first escort is given the player as its target. The other three keep their
			// interval to the player until Step1 frees them.
			fighter.SetMoveTarget(Vector2.right * 4f);
			fighter.Init(false);
			// Every escort starts with its launcher off. Direction arms enemys[0], and Step1 arms
			// the rest one at a time.
			fighter.EnableLauncher(false);
			fighter.SetTarget(_player);
			_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, TextLanguage.GetText("GuardingPlane") + "1", 0));
			planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			fighter2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
			fighter2.SetMoveTarget(Vector2.right * -4f);
			fighter2.SetIntervalPreservation(true, _player);
			fighter2.Init(false);
			fighter2.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, TextLanguage.GetText("GuardingPlane") + "2", 0));
			planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			fighter3 = planeManager.CreateAIPlane(planeInfo3, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
			fighter3.SetMoveTarget(Vector2.right * 4f);
			fighter3.SetIntervalPreservation(true, _player);
			fighter3.Init(false);
			fighter3.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, TextLanguage.GetText("GuardingPlane") + "3", 0));
			planeInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			fighter4 = planeManager.CreateAIPlane(planeInfo4, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
			fighter4.SetMoveTarget(Vector2.right * -4f);
			fighter4.SetIntervalPreservation(true, _player);
			fighter4.Init(false);
			fighter4.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, TextLanguage.GetText("GuardingPlane") + "4", 0));
			// This runs after the four escorts are added and before the special ship is created.
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			planeInfo5 = new PlaneInfo(planeManager.GetPlaneInfo(125));
			fighter5 = planeManager.CreateAISpecialShip(planeInfo5, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			// The special ship gets explicit distance limits and stays NonControl with its
			// launcher off; no code here re-arms it.
			fighter5.verticalMaxDistance = 70f;
			fighter5.horizontalMaxDistance = 100f;
			fighter5.state = FighterState.NonControl;
			fighter5.SetIntervalPreservation(true, _player);
			fighter5.Init(false);
			fighter5.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter5, new FighterPlayInfo(fighter5, TextLanguage.GetText("ResourcesCarryPlane"), 0));
			// This starts equal to the live count, so the first Step1 tick already passes the
			// check and lowers it.
			_nextAiKillCount = _playFighterManager.lifeEnemyCount;
			// _playStepFunction stays unset until Direction finishes, so during the intro Update
			// does nothing, including its lost-player check.
			StartCoroutine(Direction());
			break;
		case "Step2":
			// The player's launcher stays off until Direction2 finishes its camera pass.
			_player.EnableLauncher(false);
			StartCoroutine(Direction2());
			break;
		}
	}

	private void Update()
	{
		if (_playStepFunction == null)
		{
			return;
		}
		if (_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			// StepFinish clears _playStepFunction (keeping it for a continue), so this runs once.
			StepFinish(2f);
		}
		else
		{
			_playStepFunction();
		}
	}

	private IEnumerator Direction()
	{
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		Vector3 targetToCamDir = new Vector3(0f, 0.3f, 1f).normalized;
		// Holds the camera 20 units from the player along (0, 0.3, 1) normalized, looking back
		// along the negated direction, for three seconds. SetStopCam then freezes it at its
		// current position, aimed at the player.
		cam.SetFiexdCam(_player.thisTrans, targetToCamDir, 20f, Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(3f);
		DuelX.Fighter ai = _playFighterManager.enemys[0];
		cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);
		yield return new WaitForSeconds(3f);
		// After the intro, enemys[0] is armed, given a state that MissionLevelSystem picks from
		// the three options, and freed from interval keeping.
		ai.EnableLauncher(true);
		ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
		ai.SetIntervalPreservation(false, null);
		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;
		_player.EnableLauncher(true);
		// The step method is set before the player gets control back; NextPlayStep had made the
		// player NonControl.
		_playStepFunction = Step1;
		_player.state = FighterState.Control;
	}

	private void Step1()
	{
		if (_playFighterManager.lifeEnemyCount > _nextAiKillCount)
		{
			return;
		}
		// One fighter left ends the phase. For example, with five live the first tick sets the
		// target to 4, and the first three kills lower it to 1, each freeing enemys[0]; the fourth
		// kill leaves one fighter and finishes.
		if (_playFighterManager.lifeEnemyCount <= 1)
		{
			StepFinish(2f);
			return;
		}
		// Sets the target one below the live count before releasing the next escort, so this
		// branch runs again only after the next kill.
		_nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
		DuelX.Fighter fighter = _playFighterManager.enemys[0];
		fighter.SetIntervalPreservation(false, null);
		fighter.EnableLauncher(true);
		fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
	}

	private IEnumerator Direction2()
	{
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		DuelX.Fighter ai = _playFighterManager.enemys[0];
		// Frees and re-states enemys[0] before the camera pass, so it is already moving while
		// shown: 25 units out along (0, 0.5, 1) for three seconds, then a stopped camera for two.
		ai.SetIntervalPreservation(false, null);
		ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
		Vector3 targetToCamDir = new Vector3(0f, 0.5f, 1f).normalized;
		cam.SetFiexdCam(ai.thisTrans, targetToCamDir, 25f, Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(3f);
		cam.SetStopCam(cam._thisTrans.position, ai.thisTrans);
		yield return new WaitForSeconds(2f);
		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;
		_player.EnableLauncher(true);
		// Step2 only starts polling after the five-second pass.
		_playStepFunction = Step2;
	}

	private void Step2()
	{
		if (_playFighterManager.lifeEnemyCount == 0)
		{
			// The step function is cleared before reporting success, so the success path runs
			// once.
			_playStepFunction = null;
			_successResult = true;
			SetResultScenario();
			StepFinish(2f);
		}
	}
}
