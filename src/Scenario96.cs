/*
 * Runs a single wave against five AI fighters. NextPlayStep spawns them, applies the difficulty
 * setting and installs Step1, which Update calls every frame. One enemy starts with its launcher
 * on and the player as target. The other four hold interval preservation on the player with
 * launchers off, and Step1 releases them one at a time as the live-enemy count falls. Clearing the
 * wave records a win; losing the player first records a failure.
 */
using UnityEngine;
using DuelX;

public class Scenario96 : Scenario
{
		/// <summary>
		/// Both this field and _player are filled in ScenarioStart, which must run before
		/// NextPlayStep dereferences them.
		/// </summary>
		PlayFighterManager _playFighterManager;
		Fighter _player;
		/// <summary>
		/// Live-enemy count at which the next release happens; it is kept one below the current
		/// live count.
		/// </summary>
		int _enemyNextKillCount;
	
		public override void ScenarioStart ()
		{
				StateBase.SwitchState(GameState.Play);

				_playFighterManager = PlayFighterManager.instance;
				_player = _playFighterManager.player;

				Joystick.joystick.SetJoysticCondition(true, true, false, true);
		}

		///Start from zero
		public override void NextPlayStep ()
		{
				DialogueGUI.instance.CloseDialogue();

				DialogueInfo info = _scenario [_scenarioIndex];

				// Only a dialogue entry reading Step1 does anything beyond closing the dialogue.
				switch (info._dialogue) {
				case "Step1":
						CamControl.camControl.camMode = CamMode.Normal;
						_player.state = FighterState.Control;

						PlaneManager planeManager = PlaneManager.instance;

						PlaneInfo enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
						// x and y are each plus or minus the CenterSquare component, picked by the
						// integer Random.Range(0, 2), which returns 0 or 1; z is the player's z
						// plus GetPlaneGapDistance(n), with n of 1, 1, 2, 2 and -1 across the five
						// enemies.
						Fighter ai = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
											Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
											_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
						// Every enemy here has its state chosen by MissionLevelSystem from
						// HitToMove, NoControlAttack and Control.
						ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState (FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
						ai.Init (false);
						ai.EnableLauncher(true);
						ai.SetTarget(_player);
						_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
                
						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind()));
						Fighter ai2 = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
											Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
						ai2.state = MissionLevelSystem.instance.GetMissionLevelFighterState (FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
						// The followers stay held on the player with launchers off until Step1
						// frees them.
						ai2.SetIntervalPreservation(true, _player);
						ai2.Init (false);
						ai2.EnableLauncher(false);
						_playFighterManager.AddEnemy(ai2, new FighterPlayInfo(ai2, string.Empty, 0));
                
						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind()));
						Fighter ai3 = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range (0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
											Random.Range (0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
						ai3.state = MissionLevelSystem.instance.GetMissionLevelFighterState (FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
						ai3.SetIntervalPreservation (true, _player);
						ai3.Init (false);
						ai3.EnableLauncher(false);
						_playFighterManager.AddEnemy(ai3, new FighterPlayInfo(ai3, string.Empty, 0));
                
						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind()));
						Fighter ai4 = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
											Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
						ai4.state = MissionLevelSystem.instance.GetMissionLevelFighterState (FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
						ai4.SetIntervalPreservation (true, _player);
						ai4.Init (false);
						ai4.EnableLauncher(false);
						_playFighterManager.AddEnemy(ai4, new FighterPlayInfo(ai4, string.Empty, 0));
                
						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind()));
						Fighter ai5 = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
											Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true, null);
						ai5.state = MissionLevelSystem.instance.GetMissionLevelFighterState (FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
						ai5.SetIntervalPreservation (true, _player);
						ai5.Init (false);
						ai5.EnableLauncher(false);
						_playFighterManager.AddEnemy(ai5, new FighterPlayInfo(ai5, string.Empty, 0));

						// Called after all five spawns and before the kill target is read.
						SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
						
						// With five live enemies the target is 4. Kills bring the count to 4, 3,
						// 2, 1 and 0, releasing enemys[0] at each of the first four and winning at
						// zero.
						_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
						_player.EnableLauncher(true);
                
						_playStepFunction = new EventCall(Step1);
						break;
				}
		}
    
		/// <summary>
		/// The player check runs before the step function, so losing the player in the frame of the
		/// final kill ends with a failure, not a win.
		/// </summary>
		void Update ()
		{
				if (_playStepFunction == null) {
						return;
				}
        
				if (_playFighterManager.player == null) {
						_successResult = false;
						SetResultScenario ();
						StepFinish (2);
						return;
				}
        
				_playStepFunction ();
		}
    
		/// <summary>
		/// Fires once the count reaches or passes the target, so several deaths in one frame still
		/// lead to a release or the win.
		/// </summary>
		void Step1 ()
		{
				if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
						if (_playFighterManager.lifeEnemyCount == 0) {
								_successResult = true;
								SetResultScenario ();
								StepFinish (2);                
						} else {
								// The target is reset from the live count rather than decremented,
								// so two kills in one frame lower it by two.
								_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
								// The released fighter is whichever one sits at index 0 of the
								// manager's list.
								Fighter enemyFighter = _playFighterManager.enemys [0];
                
								enemyFighter.SetIntervalPreservation (false, null);
								enemyFighter.EnableLauncher (true);
						}
				}
		}
    
}
