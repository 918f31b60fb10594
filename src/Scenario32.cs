/*
 * Runs a three-stage dogfight mission driven by dialogue tags. Each tag read in NextPlayStep
 * spawns enemies and installs a per-frame step delegate, which Update calls until the stage ends.
 * The first two stages spawn a pair of planes. One attacks at once, and the other holds its
 * distance until a kill drops the living-enemy count to a stored threshold. The third stage spawns
 * a single ace and plays a camera cutscene in a coroutine before the win check takes over. Losing
 * the player at any point ends the scenario as a failure.
 */
using System.Collections;
using UnityEngine;

public class Scenario32 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;

	/// <summary>
	/// Living-enemy count at or below which the next held fighter is released. Every assignment
	/// sets it to one less than the current living count.
	/// </summary>
	private int _nextAiKillCount;

	public Scenario32()
	{
	}

	public override void ScenarioStart()
	{
		// NextPlayStep and Update read the manager and player cached here, so this has to run
		// before any stage starts.
		_playFighterManager = PlayFighterManager.instance;
		DuelX.StateBase.SwitchState(GameState.Play);
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		// The dialogue entry at the current index selects the stage. Any tag other than the three
		// below only closes the dialogue.
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		string dialogue = dialogueInfo._dialogue;
		if (dialogue != null)
		{
			switch (dialogue)
			{
			case "Step1":
			{
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;
				PlaneManager planeManager = PlaneManager.instance;
				PlaneInfo info = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				// Random.Range(0, 2) on ints returns 0 or 1, so x and y are each picked
				// independently as plus or minus CenterSquare, for example (-x, +y), one of four
				// corners. z is the player's depth plus the gap for slot 1.
				DuelX.Fighter fighter = planeManager.CreateAIPlane(info, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
				fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
				fighter.Init();
				fighter.EnableLauncher(true);
				fighter.SetTarget(_player);
				_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Format("{0}1", TextLanguage.GetText("RivalPlane")), 0));
				PlaneInfo info2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				DuelX.Fighter fighter2 = planeManager.CreateAIPlane(info2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				fighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
				// This second plane keeps its interval to the player with its launcher off until
				// Step1 releases it.
				fighter2.SetIntervalPreservation(true, _player);
				fighter2.Init();
				fighter2.EnableLauncher(false);
				_playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Format("{0}2", TextLanguage.GetText("RivalPlane")), 0));
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				// With two living enemies this gives 1, so Step1 reacts to the first kill.
				_nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
				_player.EnableLauncher(true);
				_playStepFunction = Step1;
				break;
			}
			case "Step2":
			{
				PlaneManager planeManager2 = PlaneManager.instance;
				PlaneInfo info3 = new PlaneInfo(planeManager2.GetPlaneInfo(GetPlaneKind()));
				DuelX.Fighter fighter3 = planeManager2.CreateAIPlane(info3, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
				fighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
				fighter3.Init();
				fighter3.EnableLauncher(true);
				fighter3.SetTarget(_player);
				_playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Format("{0}1", TextLanguage.GetText("GuardingPlane")), 0));
				PlaneInfo info4 = new PlaneInfo(planeManager2.GetPlaneInfo(GetPlaneKind()));
				DuelX.Fighter fighter4 = planeManager2.CreateAIPlane(info4, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
				fighter4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
				fighter4.SetIntervalPreservation(true, _player);
				fighter4.Init();
				fighter4.EnableLauncher(false);
				_playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Format("{0}2", TextLanguage.GetText("GuardingPlane")), 0));
				// The guarding pair uses gap slots 1 and -1 and reuses Step1 for its kill
				// handling.
				_nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
				_playStepFunction = Step1;
				break;
			}
			case "Step3":
			{
				PlaneManager planeManager3 = PlaneManager.instance;
				ActorPlayerInfo info5 = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(9));
				DuelX.Fighter fighter5 = planeManager3.CreateAIAcePlane(info5, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
				fighter5.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				fighter5.Init();
				fighter5.SetTarget(_player);
				fighter5.EnableLauncher(false);
				// The ace is registered with its actor info instead of a new FighterPlayInfo.
				_playFighterManager.AddEnemy(fighter5, info5);
				_nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
				// No step function is installed here; Direction installs Step2 after the cutscene.
				StartCoroutine(Direction());
				break;
			}
			}
		}
	}

	/// <summary>
	/// Nothing happens until a stage installs a step function. After that, a missing player is
	/// checked before the step runs and ends the scenario as failed.
	/// </summary>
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
			StepFinish(2f);
		}
		else
		{
			_playStepFunction();
		}
	}

	private void Step1()
	{
		// Step1 acts once the count is at or below the threshold, so two kills in one frame still
		// release the next waiting fighter.
		if (_playFighterManager.lifeEnemyCount <= _nextAiKillCount)
		{
			// With no enemies left the stage is finished through StepFinish instead of releasing
			// another fighter.
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				StepFinish(1f);
				return;
			}
			// Example: two alive gives threshold 1. After the first kill the count is 1, the
			// threshold becomes 0, and enemys[0] stops holding its interval and opens fire.
			_nextAiKillCount = _playFighterManager.lifeEnemyCount - 1;
			DuelX.Fighter fighter = _playFighterManager.enemys[0];
			fighter.SetIntervalPreservation(false);
			fighter.EnableLauncher(true);
		}
	}

	private IEnumerator Direction()
	{
		Joystick.joystick.EnableJoystick(false);
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		DuelX.Fighter ai = _playFighterManager.enemys[0];
		// The camera sits 10 units from the ace along (0, 0.3, 1), which is raised and on the +z
		// side, and is rotated to look back at the ace.
		Vector3 targetToCamDir = new Vector3(0f, 0.3f, 1f).normalized;
		cam.SetFiexdCam(ai.thisTrans, targetToCamDir, 10f, Quaternion.LookRotation(-targetToCamDir));
		// Boost is applied while the joystick stays disabled for the six-second intro.
		ai._boostbutton = 1f;
		yield return new WaitForSeconds(3f);
		// The camera freezes at its current position but keeps tracking the ace as it flies past.
		cam.SetStopCam(cam._thisTrans.position, ai.thisTrans);
		yield return new WaitForSeconds(3f);
		ai.EnableLauncher(true);
		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;
		_player.EnableLauncher(true);
		// Step2 is installed only after both waits, so the win check cannot pass during the
		// cutscene.
		_playStepFunction = Step2;
		Joystick.joystick.EnableJoystick(true);
	}

	private void Step2()
	{
		// This compares against the threshold set when the ace spawned. With only the ace alive
		// that threshold is 0, so destroying the ace wins.
		if (_playFighterManager.lifeEnemyCount == _nextAiKillCount)
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(2f);
		}
	}
}
