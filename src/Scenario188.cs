/*
 * Runs a two-wave fight that starts on the dialogue entry "Step1". NextPlayStep spawns four enemy
 * planes, one active and three held near the player, then arms the per-frame Update with Step1.
 * Step1 releases a held enemy each time the live count reaches _enemyNextKillCount. When the count
 * hits zero, it spawns a three-plane second wave and switches to Step2, which reports success once
 * that wave is gone. A null player reference in Update reports failure.
 */
using UnityEngine;
using DuelX;

public class Scenario188 : Scenario
{
	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter _player;
	/// <summary>
	/// Threshold for the manager's live enemy count; reaching it means a kill happened, and it is
	/// then reset to one below the new count.
	/// </summary>
	private int _enemyNextKillCount;

	public Scenario188()
	{
	}

	/// <summary>
	/// Caches the manager and player; NextPlayStep relies on _player for every spawn position.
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
		// Any dialogue key other than "Step1" just closes the dialogue and spawns nothing.
		if (_scenario[_scenarioIndex]._dialogue != "Step1")
		{
			return;
		}
		CamControl.camControl.camMode = CamMode.Normal;
		_player.state = FighterState.Control;
		PlaneInfo info = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
		// Random.Range(0, 2) yields 0 or 1, so x and y each take the positive or negative
		// CenterSquare coordinate with even odds.
		DuelX.Fighter fighter = instance.CreateAIPlane(info, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
		fighter.state = FighterState.Control;
		fighter.Init(false);
		// Only this enemy starts with its launcher on; the other three keep interval preservation
		// and launchers off until released.
		fighter.EnableLauncher(true);
		_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
		PlaneInfo info2 = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
		DuelX.Fighter fighter2 = instance.CreateAIPlane(info2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
		fighter2.state = FighterState.Control;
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
		DuelX.Fighter fighter4 = instance.CreateAIPlane(info4, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
		fighter4.state = FighterState.Control;
		fighter4.SetIntervalPreservation(true, _player);
		fighter4.Init(false);
		fighter4.EnableLauncher(false);
		_playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty, 0));
		// Runs after all four AddEnemy calls, so the first wave is complete in the manager when it
		// is called.
		SetLevelOfDifficultyEnemys(_playFighterManager, false);
		// With exactly these four enemies the target is 3.
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
		_player.EnableLauncher(true);
		// Set last so Update, which skips while the delegate is null, starts stepping only after
		// the wave exists.
		_playStepFunction = Step1;
	}

	private void Update()
	{
		if (_playStepFunction == null)
		{
			return;
		}
		// Player loss is checked before the step runs, so it takes priority over a wave clear in
		// the same frame.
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
		// The count only has to reach the target; two kills in one frame overshoot it and still
		// pass.
		if (_playFighterManager.lifeEnemyCount > _enemyNextKillCount)
		{
			return;
		}
		PlaneManager instance = PlaneManager.instance;
		// Zero starts the second wave; any other count at or below the target releases the next
		// held enemy.
		if (_playFighterManager.lifeEnemyCount == 0)
		{
			_playStepFunction = null;
			PlaneInfo info = new PlaneInfo(instance.GetPlaneInfo(GetPlaneKind()));
			// The second wave uses a fixed y of 25 or -25 in place of CenterSquare.y.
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
			// The three new enemies give a target of 2.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_playStepFunction = Step2;
		}
		else
		{
			// Example: four enemies and target 3; one dies, the count is 3, the target becomes 2
			// and enemys[0] is released.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			DuelX.Fighter fighter4 = _playFighterManager.enemys[0];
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
			// Success is recorded only when the second wave is empty.
			_successResult = true;
			SetResultScenario();
			StepFinish(2f);
			return;
		}
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
		// Each second-wave kill releases the enemy at index 0 in the same way as Step1.
		DuelX.Fighter fighter = _playFighterManager.enemys[0];
		fighter.SetIntervalPreservation(false);
		fighter.EnableLauncher(true);
		fighter._isPlayDataCalculator = true;
	}
}
