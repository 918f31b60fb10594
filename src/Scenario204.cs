/*
 * Runs a two-wave flight tutorial. NextPlayStep, on the "Step1" dialogue entry, spawns four
 * enemies, one active and three held back, and sets _playStepFunction to Step1. Update invokes the
 * current step each frame, or fails the mission once the manager no longer has a player. Each step
 * reacts when the alive count drops to _enemyNextKillCount or below by releasing the enemy at
 * index 0 of enemys. When the first wave is gone, Step1 spawns four more enemies and switches to
 * Step2, which ends the mission in success at zero alive.
 */
using UnityEngine;
using DuelX;

// 시나리오 #2-4
// 튜토리얼 (하드 비행 기본 조작)
public class Scenario204 : Scenario
{
	/// <summary>
	/// Source of the alive count and the enemy list for both steps.
	/// </summary>
	private PlayFighterManager _playFighterManager;
	/// <summary>
	/// Reference for spawn depth and the target for held-back enemies' interval preservation.
	/// </summary>
	private Fighter _player;
	/// <summary>
	/// Set to the alive count minus one after every reaction, so the next kill trips it. With 4
	/// alive it is 3.
	/// </summary>
	private int _enemyNextKillCount;
	
	/// <summary>
	/// Must precede NextPlayStep, which uses the cached player and manager.
	/// </summary>
	public override void ScenarioStart ()
	{
		StateBase.SwitchState (GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition (true, true, false, true);
	}
	
	/// <summary>
	/// Only the "Step1" entry spawns enemies. Other entries just close the dialogue.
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
				// The int overload of Random.Range yields 0 or 1, so x and y each get a random
				// sign, one of four corners of ±CenterSquare. The z is the player's z plus
				// GetPlaneGapDistance(1).
				Fighter fighter = planeManager.CreateAIPlane (planeInfo,
					new Vector3 (Random.Range (0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
				            Random.Range (0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
				            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)));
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
				// Held-back enemies stay in interval preservation toward the player with their
				// launcher off until a step releases them.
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
				
				planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				// The fourth enemy uses a gap argument of -1.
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
				
				// With only these four in the manager, the threshold is 3.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_player.EnableLauncher (true);
				// Setting the delegate is what makes Update start running steps.
				_playStepFunction = Step1;
			}
				break;
		}
	}

	void Update ()
	{
		if (_playStepFunction == null)
			return;
		
		// Player loss is checked before the step, so a destroyed player means failure with a
		// 2.0-second delay and no further wave logic that frame.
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
		// Passes right after a kill, even two in one frame. At 0 alive, the first wave is cleared.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				// Cleared while the second wave spawns, then set to Step2 at the end.
				_playStepFunction = null;
				
				PlaneManager planeManager = PlaneManager.instance;
				var planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
				// The second wave has four enemies. The first three use y of ±25 instead of
				// ±CenterSquare.y. This lead enemy is active and flagged _isPlayDataCalculator
				// from the start.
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

				// With four alive the threshold becomes 3 for Step2.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_playStepFunction = Step2;
			}
			else
			{
				// Set the threshold below the live count so each later kill releases one more.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				Fighter fighter;
				// One enemy is released per pass. If two die in the same frame, say 4 to 2, the
				// threshold drops to 1 and only the enemy at index 0 is released; the other waits
				// for the next kill.
				fighter = _playFighterManager.enemys [0];
				fighter.SetIntervalPreservation (false, null);
				fighter.EnableLauncher (true);
				fighter._isPlayDataCalculator = true;
			}
		}
	}
	
	void Step2 ()
	{
		// Step2 follows the same release rule as Step1.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			// At zero alive the mission succeeds, with a 2.0-second finish delay.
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
