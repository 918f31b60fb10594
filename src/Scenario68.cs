/*
 * Runs a mission in which eight AI fighters are spawned around the player, only one of them
 * attacks at first, and each kill releases one more attacker until none are left. NextPlayStep
 * builds the wave when the current dialogue entry is "Step1", then installs Step1 as the per-frame
 * step. Update runs that step and turns a missing player into a failed result. ScenarioStart must
 * run before NextPlayStep, because the spawn code reads the manager and player that it caches.
 */
using UnityEngine;

public class Scenario68 : Scenario
{
	/// <summary>
	/// Cached singleton manager. Update and Step1 read its player, enemy list and live enemy count
	/// every frame.
	/// </summary>
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;

	/// <summary>
	/// Live enemy count at or below which Step1 reacts. It starts at the spawn count minus one and
	/// is lowered after each reaction, so with eight live enemies it starts at 7.
	/// </summary>
	private int _enemyNextKillCount;

	/// <summary>
	/// Caches the manager and player for later steps. The joystick gets attack, booster and break
	/// input, but not skill input.
	/// </summary>
	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(isAttack: true, isSkill: false, isBooster: true, isBreak: true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		// Branches on the dialogue text of the current entry. Any entry other than "Step1" only
		// closes the dialogue.
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		switch (dialogueInfo._dialogue)
		{
		case "Step1":
		{
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			// Each spawn picks x and y separately as plus or minus the CenterSquare components,
			// which lands it on one of four corners. Its z is the player's current z plus
			// GetPlaneGapDistance: 1 for the first three fighters, 2 for the next three and 3 for
			// the last two.
			PlaneManager pMana = PlaneManager.instance;
			PlaneInfo planeInfo = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			// The first fighter is the only one spawned live. Its launcher is on, it targets the
			// player, and it does not hold its interval to the player.
			DuelX.Fighter fighter4 = pMana.CreateAIPlane(planeInfo, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
			fighter4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter4.Init(false);
			fighter4.EnableLauncher(true);
			fighter4.SetTarget(_player);
			_playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty));
			PlaneInfo planeInfo2 = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			// The other seven hold their interval to the player with launchers off. They stay in
			// reserve until Step1 releases them one by one.
			DuelX.Fighter fighter5 = pMana.CreateAIPlane(planeInfo2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
			fighter5.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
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
			PlaneInfo planeInfo7 = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter10 = pMana.CreateAIPlane(planeInfo7, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true, null);
			fighter10.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter10.SetIntervalPreservation(true, _player);
			fighter10.Init(false);
			fighter10.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter10, new FighterPlayInfo(fighter10, string.Empty));
			PlaneInfo planeInfo8 = new PlaneInfo(pMana.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter11 = pMana.CreateAIPlane(planeInfo8, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true, null);
			fighter11.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter11.SetIntervalPreservation(true, _player);
			fighter11.Init(false);
			fighter11.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter11, new FighterPlayInfo(fighter11, string.Empty));
			// The threshold is read after the difficulty pass, so it comes from whatever live
			// count the manager reports at that point.
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher(true);
			// Assigning the step is what makes Update start its per-frame checks. Until then
			// Update does nothing.
			_playStepFunction = Step1;
			break;
		}
		}
	}

	private void Update()
	{
		if (_playStepFunction != null)
		{
			// If the player is gone, the scenario ends as a failure no matter how many enemies are
			// down, and Step1 is not run that frame.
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
		// The test fires once per threshold, because the threshold is then set one below the live
		// count.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			// Reaching zero live enemies is the only success path. Any other count that meets the
			// threshold releases another reserve fighter.
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			}
			else
			{
				// With eight spawned the threshold is 7, and the first kill drops the count to 7,
				// so the threshold becomes 6 and one reserve is released. If two enemies die in
				// the same frame, the count is 6, which is still at or below 7, so the threshold
				// becomes 5 but only one fighter is released.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// The released fighter is whichever one is first in the manager's enemy list. It
				// stops holding its interval and its launcher is turned on.
				DuelX.Fighter fighter = _playFighterManager.enemys[0];
				fighter.SetIntervalPreservation(false, null);
				fighter.EnableLauncher(true);
			}
		}
	}
}
