/*
 * Runs a two-wave fight after one pass-through dialogue step. The "Step1" entry calls
 * StepFinish(0f) at once. The "Step2" entry spawns four enemy planes and arms Update by storing
 * Step1 in _playStepFunction. Each frame, Step1 compares the manager's live enemy count with
 * _enemyNextKillCount: a kill releases the next held enemy, and an empty field spawns a
 * three-plane second wave and swaps in Step2. Step2 reports success when that wave is gone, and
 * Update reports failure as soon as the player reference is null.
 */
using UnityEngine;
using DuelX;

public class Scenario187 : Scenario
{
	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter _player;
	/// <summary>
	/// Kill target: a step acts only when lifeEnemyCount is at or below it, then lowers it to one
	/// under the new count.
	/// </summary>
	private int _enemyNextKillCount;

	public Scenario187()
	{
	}

	/// <summary>
	/// Caches the manager and player that NextPlayStep and Update use, so it has to run first.
	/// </summary>
	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		PlaneManager instance = PlaneManager.instance;
		// Dispatches on the dialogue key of the current scenario entry; unmatched keys only close
		// the dialogue.
		switch (_scenario[_scenarioIndex]._dialogue)
		{
		case "Step1":
			// Spawns nothing and hands control straight back, so play begins with the "Step2"
			// entry.
			StepFinish(0f);
			break;
		case "Step2":
		{
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneInfo info = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			// The first enemy is the only one that starts fully active, with its launcher on and
			// no interval preservation.
			DuelX.Fighter fighter = instance.CreateAIPlane(info, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
			fighter.state = FighterState.Control;
			fighter.Init(false);
			fighter.EnableLauncher(true);
			_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
			PlaneInfo info2 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter2 = instance.CreateAIPlane(info2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			fighter2.state = FighterState.Control;
			// Held enemies keep their interval to the player and stay silent until Step1 or Step2
			// releases them.
			fighter2.SetIntervalPreservation(true, _player);
			fighter2.Init(false);
			fighter2.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
			PlaneInfo info3 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter3 = instance.CreateAIPlane(info3, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			fighter3.state = FighterState.Control;
			fighter3.SetIntervalPreservation(true, _player);
			fighter3.Init(false);
			fighter3.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));
			PlaneInfo info4 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			// The depth offsets for the four enemies are gap distances 1, 2, 2 and 3 from the
			// player's z.
			DuelX.Fighter fighter4 = instance.CreateAIPlane(info4, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
			fighter4.state = FighterState.Control;
			fighter4.SetIntervalPreservation(true, _player);
			fighter4.Init(false);
			fighter4.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty, 0));
			// Called once all four are registered, so whatever it reads from the manager covers
			// the full first wave.
			SetLevelOfDifficultyEnemys(_playFighterManager, false);
			// Four enemies, so the first target is 3; each kill sets it one below the live count
			// until zero starts the second wave.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher(true);
			// Arms Update, which returns early while _playStepFunction is null.
			_playStepFunction = Step1;
			break;
		}
		}
	}

	private void Update()
	{
		// Null before the "Step2" entry and briefly while the second wave spawns, so nothing is
		// checked in those frames.
		if (_playStepFunction == null)
		{
			return;
		}
		// The player check comes first, so a player loss overrides a clear in the same frame and
		// reports failure.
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

	/// <summary>
	/// First-wave handler, called each frame from Update.
	/// </summary>
	private void Step1()
	{
		// Passes once the count is at or below the target, so a double kill in one frame also
		// passes.
		if (_playFighterManager.lifeEnemyCount > _enemyNextKillCount)
		{
			return;
		}
		PlaneManager instance = PlaneManager.instance;
		// Zero means the first wave is cleared; a positive count means the next held enemy should
		// be released.
		if (_playFighterManager.lifeEnemyCount == 0)
		{
			_playStepFunction = null;
			PlaneInfo info = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			// The second wave takes x from CenterSquare but a fixed y of 25 or -25.
			DuelX.Fighter fighter = instance.CreateAIPlane(info, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? 25f : (-25f), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
			fighter.state = FighterState.Control;
			fighter.Init(false);
			fighter.EnableLauncher(true);
			fighter._isPlayDataCalculator = true;
			_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
			PlaneInfo info2 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter2 = instance.CreateAIPlane(info2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? 25f : (-25f), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			fighter2.state = FighterState.Control;
			fighter2.SetIntervalPreservation(true, _player);
			fighter2.Init(false);
			fighter2.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
			PlaneInfo info3 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter3 = instance.CreateAIPlane(info3, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? 25f : (-25f), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			fighter3.state = FighterState.Control;
			fighter3.SetIntervalPreservation(true, _player);
			fighter3.Init(false);
			fighter3.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));
			// Three new enemies make the target 2.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_playStepFunction = Step2;
		}
		else
		{
			// Example: the count drops from 3 to 2, meeting target 2; the target becomes 1 and
			// enemys[0] starts attacking.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			DuelX.Fighter fighter4 = _playFighterManager.enemys[0];
			fighter4.SetIntervalPreservation(false);
			fighter4.EnableLauncher(true);
			fighter4._isPlayDataCalculator = true;
		}
	}

	private void Step2()
	{
		// Same threshold test as Step1, applied to the second wave.
		if (_playFighterManager.lifeEnemyCount > _enemyNextKillCount)
		{
			return;
		}
		if (_playFighterManager.lifeEnemyCount == 0)
		{
			// Success is set only here; failure comes from Update's player check.
			_successResult = true;
			SetResultScenario();
			StepFinish(2f);
			return;
		}
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
		// Releases the enemy at index 0 the same way Step1 does, one per kill.
		DuelX.Fighter fighter = _playFighterManager.enemys[0];
		fighter.SetIntervalPreservation(false);
		fighter.EnableLauncher(true);
		fighter._isPlayDataCalculator = true;
	}
}
