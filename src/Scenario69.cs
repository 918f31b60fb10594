/*
 * Runs a six-fighter wave in which one enemy attacks the player and the rest wait in reserve, with
 * one more released each time the live count falls. NextPlayStep spawns and registers the fighters
 * when the dialogue entry is "Step1", sets the kill threshold and hands per-frame control to
 * Step1. Update calls Step1 only while the player exists; otherwise it reports failure. The
 * manager and player cached in ScenarioStart are shared by all later calls.
 */
using UnityEngine;

public class Scenario69 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;

	/// <summary>
	/// Kill threshold: Step1 acts once the live enemy count is at or below this value. It starts at
	/// the live count minus one, which is 5 for six spawned fighters.
	/// </summary>
	private int _enemyNextKillCount;

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		// Enables attack, booster and break on the joystick and disables skill input for this
		// mission.
		Joystick.joystick.SetJoysticCondition(isAttack: true, isSkill: false, isBooster: true, isBreak: true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		// Only the "Step1" entry sets up play. Other entries just close the dialogue.
		switch (dialogueInfo._dialogue)
		{
		case "Step1":
		{
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneManager pMana = PlaneManager.instance;
			PlaneInfo planeInfo = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			// Spawn x and y are each chosen at random as plus or minus the CenterSquare component.
			// Three fighters use a z gap of GetPlaneGapDistance(1) from the player and three use
			// GetPlaneGapDistance(2).
			DuelX.Fighter fighter4 = pMana.CreateAIPlane(planeInfo, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
			fighter4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter4.Init(false);
			// Only this first fighter starts armed and targeting the player.
			fighter4.EnableLauncher(true);
			fighter4.SetTarget(_player);
			_playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty));
			PlaneInfo planeInfo2 = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter5 = pMana.CreateAIPlane(planeInfo2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
			fighter5.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			// The remaining five keep an interval to the player with launchers disabled until
			// Step1 frees them.
			fighter5.SetIntervalPreservation(true, _player);
			fighter5.Init(false);
			fighter5.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter5, new FighterPlayInfo(fighter5, string.Empty));
			PlaneInfo planeInfo3 = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter6 = pMana.CreateAIPlane(planeInfo3, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
			fighter6.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter6.SetIntervalPreservation(true, _player);
			fighter6.Init(false);
			fighter6.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter6, new FighterPlayInfo(fighter6, string.Empty));
			PlaneInfo planeInfo4 = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter7 = pMana.CreateAIPlane(planeInfo4, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
			fighter7.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter7.SetIntervalPreservation(true, _player);
			fighter7.Init(false);
			fighter7.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter7, new FighterPlayInfo(fighter7, string.Empty));
			PlaneInfo planeInfo5 = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter8 = pMana.CreateAIPlane(planeInfo5, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
			fighter8.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter8.SetIntervalPreservation(true, _player);
			fighter8.Init(false);
			fighter8.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter8, new FighterPlayInfo(fighter8, string.Empty));
			PlaneInfo planeInfo6 = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter9 = pMana.CreateAIPlane(planeInfo6, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
			fighter9.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter9.SetIntervalPreservation(true, _player);
			fighter9.Init(false);
			fighter9.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter9, new FighterPlayInfo(fighter9, string.Empty));
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			// The threshold is taken after SetLevelOfDifficultyEnemys, so it matches the count at
			// that moment.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher(true);
			// Setting the step function starts Update's per-frame checks.
			_playStepFunction = Step1;
			break;
		}
		}
	}

	private void Update()
	{
		if (_playStepFunction != null)
		{
			// A missing player fails the scenario before the step runs.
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
	}

	private void Step1()
	{
		// The test uses at-or-below, so a frame where several enemies die still triggers. For
		// example, count 3 against threshold 4 sets the threshold to 2 and releases just one
		// fighter.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			// Success requires every enemy to be down.
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// Releases the first fighter in the manager's list: it stops holding its interval
				// and begins firing.
				DuelX.Fighter fighter = _playFighterManager.enemys[0];
				fighter.SetIntervalPreservation(false, null);
				fighter.EnableLauncher(true);
			}
		}
	}
}
