/*
 * Runs a two-wave fight against a special ship and enemy planes. When the dialogue entry "Step1"
 * is reached, NextPlayStep spawns a special ship and four enemy planes, then stores Step1 in
 * _playStepFunction so that Update starts calling it each frame. Step1 and Step2 compare the
 * manager's live enemy count with _enemyNextKillCount and release one held-back enemy per kill.
 * Clearing the first wave spawns a second wave of three, and clearing that reports success, while
 * losing the player reports failure. FinishArrange destroys the special ship, which is never
 * registered with the manager.
 */
using UnityEngine;
using DuelX;

public class Scenario186 : Scenario
{
	/// <summary>
	/// Cached in ScenarioStart; it supplies the live enemy count, the enemy list and the player
	/// reference that Update tests for null.
	/// </summary>
	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter _player;
	/// <summary>
	/// Target for the live enemy count: a step acts once the count is at or below this value, then
	/// resets it to one less than the new count.
	/// </summary>
	private int _enemyNextKillCount;
	/// <summary>
	/// Kept only so FinishArrange can destroy it; it never goes through AddEnemy, so it is not part
	/// of lifeEnemyCount and the wave checks never wait on it.
	/// </summary>
	private DuelX.Fighter _specialShip;

	public Scenario186()
	{
	}

	/// <summary>
	/// Must run before NextPlayStep, which reads the _player cached here to place every spawn.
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
		// Only the "Step1" entry has an action; any other dialogue key just closes the dialogue.
		switch (_scenario[_scenarioIndex]._dialogue)
		{
		case "Step1":
		{
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			// The special ship uses a fixed plane kind, while the regular enemies take theirs from
			// GetPlaneKind().
			PlaneInfo info = new PlaneInfo(instance.GetPlaneInfo(125));
			// Random.Range(0, 2) on ints returns 0 or 1, so x and y each pick the positive or
			// negative CenterSquare coordinate with even odds, giving one of four corners.
			DuelX.Fighter fighter = instance.CreateAISpecialShip(info, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
			fighter.state = FighterState.Control;
			fighter.Init(false);
			fighter.SetIntervalPreservation(true, _player);
			fighter.EnableLauncher(false);
			fighter.tag = "Enemy";
			_specialShip = fighter;
			PlaneInfo info2 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			// Only this first enemy starts with its launcher on and no interval preservation; the
			// other three are held near the player with launchers off until a step releases them
			// one at a time.
			DuelX.Fighter fighter2 = instance.CreateAIPlane(info2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
			fighter2.state = FighterState.Control;
			fighter2.Init(false);
			fighter2.EnableLauncher(true);
			_playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
			PlaneInfo info3 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter3 = instance.CreateAIPlane(info3, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			fighter3.state = FighterState.Control;
			fighter3.SetIntervalPreservation(true, _player);
			fighter3.Init(false);
			fighter3.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));
			PlaneInfo info4 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter4 = instance.CreateAIPlane(info4, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			fighter4.state = FighterState.Control;
			fighter4.SetIntervalPreservation(true, _player);
			fighter4.Init(false);
			fighter4.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty, 0));
			PlaneInfo info5 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			DuelX.Fighter fighter5 = instance.CreateAIPlane(info5, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
			fighter5.state = FighterState.Control;
			fighter5.SetIntervalPreservation(true, _player);
			fighter5.Init(false);
			fighter5.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter5, new FighterPlayInfo(fighter5, string.Empty, 0));
			// Called after all four AddEnemy calls, so whatever it reads from the manager includes
			// the whole first wave but not the special ship.
			SetLevelOfDifficultyEnemys(_playFighterManager, false);
			// If the manager holds just these four, the target is 3, and the first kill triggers
			// Step1's release branch.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher(true);
			// Assigned last; until now Update returns at once because _playStepFunction is null.
			_playStepFunction = Step1;
			break;
		}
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
			// Checked before the step delegate, so losing the player ends the run as a failure
			// even if the last enemy died in the same frame.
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
	/// Runs every frame; it acts only when the live count falls to or below the target.
	/// </summary>
	private void Step1()
	{
		// If two enemies die in the same frame, the count drops below the target and still
		// passes this test.
		if (_playFighterManager.lifeEnemyCount > _enemyNextKillCount)
		{
			return;
		}
		PlaneManager instance = PlaneManager.instance;
		// Zero means the wave is gone; any other count at or below the target means at least one
		// kill, so the next held enemy is released.
		if (_playFighterManager.lifeEnemyCount == 0)
		{
			_playStepFunction = null;
			PlaneInfo info = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			// The second wave keeps x from CenterSquare but uses a fixed y of 25 or -25.
			DuelX.Fighter fighter = instance.CreateAIPlane(info, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? 25f : (-25f), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
			fighter.state = FighterState.Control;
			fighter.Init(false);
			fighter.EnableLauncher(true);
			// The active enemy gets _isPlayDataCalculator at spawn; held enemies get it only when
			// released.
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
			// With three fresh enemies the target becomes 2.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_playStepFunction = Step2;
		}
		else
		{
			// Example: the count falls from 4 to 3, meeting target 3; the target becomes 2 and the
			// enemy at index 0 is released.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			DuelX.Fighter fighter4 = _playFighterManager.enemys[0];
			// Release mirrors the first active enemy's setup: interval preservation off, launcher
			// on, play data flag set.
			fighter4.SetIntervalPreservation(false);
			fighter4.EnableLauncher(true);
			fighter4._isPlayDataCalculator = true;
		}
	}

	private void Step2()
	{
		if (_playFighterManager.lifeEnemyCount > _enemyNextKillCount)
		{
			return;
		}
		if (_playFighterManager.lifeEnemyCount == 0)
		{
			// Success is set only here, once the second wave is empty; StepFinish gets the same 2f
			// as the failure path.
			_successResult = true;
			SetResultScenario();
			StepFinish(2f);
			return;
		}
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
		// Same release as Step1, so each second-wave kill brings in the next held enemy.
		DuelX.Fighter fighter = _playFighterManager.enemys[0];
		fighter.SetIntervalPreservation(false);
		fighter.EnableLauncher(true);
		fighter._isPlayDataCalculator = true;
	}

	public override void FinishArrange()
	{
		// The manager does not track the special ship, so this scenario removes its GameObject
		// itself.
		Object.Destroy(_specialShip.gameObject);
	}
}
