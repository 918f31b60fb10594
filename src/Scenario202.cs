/*
 * Runs a tutorial mission as two enemy waves. NextPlayStep, on the "Step1" dialogue entry, spawns
 * the first wave and points _playStepFunction at Step1. Update then calls whichever step delegate
 * is set each frame, and fails the mission if the player is gone. Step1 and Step2 compare the
 * alive-enemy count with _enemyNextKillCount and release one held-back enemy per kill. Clearing
 * the first wave spawns a second wave and hands over to Step2, and clearing that wave ends the
 * mission in success.
 */
using UnityEngine;
using DuelX;

// 시나리오 #2-2
// 튜토리얼 (기본조작 미션)
public class Scenario202 : Scenario
{
	/// <summary>
	/// Cached in ScenarioStart. Every step reads the alive count and the enemy list from it.
	/// </summary>
	private PlayFighterManager _playFighterManager;
	/// <summary>
	/// Cached player fighter. It gives the spawn depth and is the target passed to
	/// SetIntervalPreservation. Update checks the manager's player for null, not this field.
	/// </summary>
	private Fighter _player;
	/// <summary>
	/// Alive-count threshold: a step reacts once lifeEnemyCount falls to or below it. After each
	/// reaction it is reset to the alive count minus one, so with 4 alive it becomes 3.
	/// </summary>
	private int _enemyNextKillCount;
	
	/// <summary>
	/// Must run before NextPlayStep, because the spawn code there reads _player and
	/// _playFighterManager.
	/// </summary>
	public override void ScenarioStart ()
	{
		StateBase.SwitchState (GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition (true, true, false, true);
	}
	
	/// <summary>
	/// Only a "Step1" entry has a case. Any other dialogue entry just closes the dialogue.
	/// </summary>
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue ();
		DialogueInfo currentScenarioObject = _scenario [_scenarioIndex];
		
		switch (currentScenarioObject._dialogue)
		{
			case "Step1":
			{
				CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;
				
				PlaneManager planeManager = PlaneManager.instance;
				var planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				// Random.Range with int arguments returns 0 or 1, so x and y each get a random
				// sign and the enemy lands at one of the four corners of ±CenterSquare. Its z is
				// the player's z plus GetPlaneGapDistance(1).
				Fighter fighter = planeManager.CreateAIPlane (planeInfo,
					new Vector3 (Random.Range (0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
				            Random.Range (0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)));
				// The first enemy is active at once: its launcher is on and it gets no interval
				// preservation.
				fighter.state = FighterState.Control;
				fighter.Init (false);
				fighter.EnableLauncher (true);
				_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty));

				planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				fighter = planeManager.CreateAIPlane (planeInfo,
					new Vector3 (Random.Range (0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
				            Random.Range (0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)));
				fighter.state = FighterState.Control;
				// This enemy is held back, with interval preservation toward the player and its
				// launcher off, until Step1 releases it.
				fighter.SetIntervalPreservation (true, _player);
				fighter.Init (false);
				fighter.EnableLauncher (false);
				_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty));

				planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				fighter = planeManager.CreateAIPlane (planeInfo,
					new Vector3 (Random.Range (0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
				            Random.Range (0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)));
				fighter.state = FighterState.Control;
				fighter.SetIntervalPreservation (true, _player);
				fighter.Init (false);
				fighter.EnableLauncher (false);
				_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty));

				// The last enemy uses a gap argument of -1 instead of 1 or 2.
				planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				fighter = planeManager.CreateAIPlane (planeInfo,
					new Vector3 (Random.Range (0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
				            Random.Range (0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-1)));
				fighter.state = FighterState.Control;
				fighter.SetIntervalPreservation (true, _player);
				fighter.Init (false);
				fighter.EnableLauncher (false);
				_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty));
				
				SetLevelOfDifficultyEnemys (_playFighterManager, false, FighterState.Control);
								
				// If the manager holds only these four enemies, lifeEnemyCount is 4 and the
				// threshold is 3, so the first kill trips Step1.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_player.EnableLauncher (true);
				// Update does nothing until this assignment makes a step delegate non-null.
				_playStepFunction = Step1;
			}
				break;
		}
	}

	void Update ()
	{
		// Before the "Step1" dialogue, and once a step clears the delegate, no per-frame work
		// runs.
		if (_playStepFunction == null)
			return;
		
		// Player loss is checked before the step runs, so a frame without a player reports failure
		// after a 2.0-second finish delay instead of advancing the wave.
		if (_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish (2.0f);
		}
		else
		{
			_playStepFunction ();
		}
	}
	
	void Step1 ()
	{
		// Reaching or passing the threshold also catches several kills in one frame. After the final
		// kill the alive count is 0, which ends the wave.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				// The delegate is cleared here and set to Step2 only after the second wave is
				// spawned.
				_playStepFunction = null;
				
				PlaneManager planeManager = PlaneManager.instance;
				var planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				// The second wave has five enemies. The first three pick y as ±25 instead of
				// ±CenterSquare.y. This first enemy is active and has _isPlayDataCalculator set as
				// soon as it spawns.
				Fighter fighter = planeManager.CreateAIPlane (planeInfo,
					new Vector3 (Random.Range (0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
					             Random.Range (0, 2) == 0 ? 25.0f : -25.0f, 
					             _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)));
				fighter.state = FighterState.Control;
				fighter.Init (false);
				fighter.EnableLauncher (true);
				fighter._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty));
				
				planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				fighter = planeManager.CreateAIPlane (planeInfo,
					new Vector3 (Random.Range (0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
				            Random.Range (0, 2) == 0 ? 25.0f : -25.0f, 
				            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)));
				fighter.state = FighterState.Control;
				fighter.SetIntervalPreservation (true, _player);
				fighter.Init (false);
				fighter.EnableLauncher (false);
				_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty));
				
				planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				fighter = planeManager.CreateAIPlane (planeInfo,
					new Vector3 (Random.Range (0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
				            Random.Range (0, 2) == 0 ? 25.0f : -25.0f, 
				            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)));
				fighter.state = FighterState.Control;
				fighter.SetIntervalPreservation (true, _player);
				fighter.Init (false);
				fighter.EnableLauncher (false);
				_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty));
				
				planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				fighter = planeManager.CreateAIPlane (planeInfo,
					new Vector3 (Random.Range (0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
				            Random.Range (0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-1)));
				fighter.state = FighterState.Control;
				fighter.SetIntervalPreservation (true, _player);
				fighter.Init (false);
				fighter.EnableLauncher (false);
				_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty));

				planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				fighter = planeManager.CreateAIPlane (planeInfo,
					new Vector3 (Random.Range (0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
				            Random.Range (0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-1)));
				fighter.state = FighterState.Control;
				fighter.SetIntervalPreservation (true, _player);
				fighter.Init (false);
				fighter.EnableLauncher (false);
				_playFighterManager.AddEnemy (fighter, new FighterPlayInfo (fighter, string.Empty));

				// With five alive, the threshold becomes 4, so Step2 reacts to the first kill.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_playStepFunction = Step2;
			}
			else
			{
				// Reset the threshold one below the alive count, so the next kill releases the next waiting enemy.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				Fighter fighter;
				// The released enemy is whatever sits at index 0 of enemys. Only one enemy is
				// released per pass. If 4 alive drop to 2 in one frame, the threshold becomes 1
				// and one enemy is released; the other waits for the next kill.
				fighter = _playFighterManager.enemys [0];
				// To release an enemy, interval preservation is turned off with a null target, its
				// launcher is enabled and it is flagged _isPlayDataCalculator.
				fighter.SetIntervalPreservation (false, null);
				fighter.EnableLauncher (true);
				fighter._isPlayDataCalculator = true;
			}
		}
	}
	
	void Step2 ()
	{
		// Step2 uses the same release rule as Step1.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			// With no enemies left, the mission ends in success after a 2.0-second finish delay.
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish (2.0f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				Fighter fighter;
				fighter = _playFighterManager.enemys [0];
				fighter.SetIntervalPreservation (false, null);
				fighter.EnableLauncher (true);
				fighter._isPlayDataCalculator = true;
			}
		}
	}
}
