/*
 * Runs a 60-second survival mission. The player fights waves of three AI planes, and reaching zero
 * on the timer counts as success, while losing the player counts as failure. NextPlayStep spawns
 * the first wave, and CreateEnemy installs Step1, which Update calls every frame. Step1 counts the
 * timer down, releases held fighters one kill at a time, and spawns a fresh wave whenever one is
 * wiped out. FinishArrange hides the timer shown at start.
 */
using UnityEngine;

public class Scenario33 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _player;

	private int _enemyNextKillCount;

	public Scenario33()
	{
	}

	public override void ScenarioStart()
	{
		_playFighterManager = PlayFighterManager.instance;
		DuelX.StateBase.SwitchState(GameState.Play);
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
		DuelX.PlayGUI.playGUI.ShowTimeUI(true);
		_remainTime = 60f;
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
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;
				CreateEnemy();
				_player.EnableLauncher(true);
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
		// The timer is clamped at zero so the label never shows a negative time and the exact ==
		// 0f test below can fire.
		_remainTime -= Time.deltaTime;
		if (_remainTime < 0f)
		{
			_remainTime = 0f;
		}
		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
		// The timer is tested before kills, so once time is up no further wave is spawned.
		if (_remainTime == 0f)
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(2f);
		}
		else if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				// A cleared wave is replaced at once. CreateEnemy resets the threshold, so nothing
				// carries over from the old wave.
				CreateEnemy();
				return;
			}
			// Example: a wave of three gives threshold 2. The first kill leaves 2 alive, the
			// threshold drops to 1, and enemys[0] is released to attack.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			DuelX.Fighter fighter = _playFighterManager.enemys[0];
			fighter.SetIntervalPreservation(false);
			fighter.EnableLauncher(true);
		}
	}

	public override void FinishArrange()
	{
		DuelX.PlayGUI.playGUI.ShowTimeUI(false);
	}

	/// <summary>
	/// Spawns three planes at random plus-or-minus CenterSquare corners at gap slots 1, 2 and -1.
	/// Only the first attacks at once; the other two hold their interval with launchers off.
	/// Because it also resets the threshold and installs Step1, the same method serves both the
	/// opening wave and every refill.
	/// </summary>
	private void CreateEnemy()
	{
		PlaneManager planeManager = PlaneManager.instance;
		PlaneInfo info = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
		DuelX.Fighter fighter = planeManager.CreateAIPlane(info, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
		fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
		fighter.Init();
		fighter.EnableLauncher(true);
		fighter.SetTarget(_player);
		// Each fighter in the wave sets _isPlayDataCalculator before it is added to the manager.
		fighter._isPlayDataCalculator = true;
		_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
		PlaneInfo info2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
		DuelX.Fighter fighter2 = planeManager.CreateAIPlane(info2, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
		fighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
		fighter2.SetIntervalPreservation(true, _player);
		fighter2.Init();
		fighter2.EnableLauncher(false);
		fighter2._isPlayDataCalculator = true;
		_playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
		PlaneInfo info3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
		DuelX.Fighter fighter3 = planeManager.CreateAIPlane(info3, new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (-Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (-Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
		fighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
		fighter3.SetIntervalPreservation(true, _player);
		fighter3.Init();
		fighter3.EnableLauncher(false);
		fighter3._isPlayDataCalculator = true;
		_playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
		_playStepFunction = Step1;
	}
}
