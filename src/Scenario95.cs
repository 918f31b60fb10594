/*
 * Runs a staged dogfight in three dialogue-driven waves. Each NextPlayStep call spawns AI fighters
 * through PlaneManager, registers them with PlayFighterManager and installs a step function that
 * Update calls every frame. In each wave one enemy is given the player as target, while the others
 * hold interval preservation on the player and are released one by one as the live-enemy count
 * falls below _enemyNextKillCount. The second and third waves open with the Direction camera
 * sequence. Only the last wave's step function records a win, and losing the player during any
 * step records a failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class Scenario95 : Scenario
{
		/// <summary>
		/// Both this field and _player are filled in ScenarioStart, which must have run before
		/// NextPlayStep or Update dereference them.
		/// </summary>
		PlayFighterManager _playFighterManager;
		Fighter _player;
		/// <summary>
		/// Live-enemy count that means one more enemy has gone down; the step functions compare
		/// against it every frame and set it one below the live count after each kill.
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
		
				// The dialogue entry at the current index picks the wave; text matching no case
				// only closes the dialogue and leaves the previous step function installed.
				DialogueInfo info = _scenario [_scenarioIndex];
		
				switch (info._dialogue) {
				case "Step1":
						CamControl.camControl.camMode = CamMode.Normal;
						_player.state = FighterState.Control;

						PlaneManager planeManager = PlaneManager.instance;
						PlaneInfo enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
						// x and y are each plus or minus the CenterSquare component, picked by the
						// integer Random.Range(0, 2), which returns 0 or 1, so one of four
						// corners; z is the player's z plus GetPlaneGapDistance(n), with n of 1
						// here and 2 for the two followers.
						Fighter ai = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                    Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
						ai.state = MissionLevelSystem.instance.GetMissionLevelFighterState (FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
						ai.Init (false);
						// This enemy alone gets its launcher on and the player as target, so it
						// can attack from the start of the wave.
						ai.EnableLauncher(true);
						ai.SetTarget (_player);
						_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
                
						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
						Fighter ai2 = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                    Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
						ai2.state = MissionLevelSystem.instance.GetMissionLevelFighterState (FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
						// Held on the player with its launcher off until a kill makes Step1
						// release the enemy at index 0.
						ai2.SetIntervalPreservation (true, _player);
						ai2.Init (false);
						ai2.EnableLauncher(false);
						_playFighterManager.AddEnemy(ai2, new FighterPlayInfo(ai2, string.Empty, 0));
                
						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
						Fighter ai3 = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                    Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
						ai3.state = MissionLevelSystem.instance.GetMissionLevelFighterState (FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
						ai3.SetIntervalPreservation (true, _player);
						ai3.Init (false);
						ai3.EnableLauncher(false);
						_playFighterManager.AddEnemy(ai3, new FighterPlayInfo(ai3, string.Empty, 0));
                
						// Read after all three AddEnemy calls; if the manager then counts three
						// live enemies, the target is 2 and the first kill trips Step1.
						_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
						_player.EnableLauncher(true);
                
						_playStepFunction = new EventCall(Step1);
						break;
				case "Step2":
						CamControl.camControl.camMode = CamMode.Normal;
						// The player and the first enemy start in NonControl; Direction hands
						// control back to the player and to enemys[0] after its six seconds of
						// camera work.
						_player.state = FighterState.NonControl;

						planeManager = PlaneManager.instance;
						int selectLevel = _playFighterManager.playerPlayInfo._playerLevel;
						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
						// This wave spawns at gap distances of -2, -2 and -3, the opposite sign
						// from the first wave's.
						ai = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range (0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                    Random.Range (0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-2)), true, null);
						ai.state = FighterState.NonControl;
						ai.Init (false);
						ai.SetTarget (_player);
						_playFighterManager.AddEnemy (ai, new FighterPlayInfo (ai, string.Empty, 0));
                
						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
						ai2 = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range (0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                    Random.Range (0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-2)), true, null);
						ai2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);                    
						ai2.SetIntervalPreservation (true, _player);
						ai2.Init (false);
						_playFighterManager.AddEnemy (ai2, new FighterPlayInfo (ai2, string.Empty, 0));
                
						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
						ai3 = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range (0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                    Random.Range (0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-3)), true, null);
						ai3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
						ai3.SetIntervalPreservation (true, _player);
						ai3.Init (false);
						_playFighterManager.AddEnemy (ai3, new FighterPlayInfo (ai3, string.Empty, 0));
                
						_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
						// This wave reuses Step1, so clearing it calls StepFinish(2) without
						// setting a result. The function is installed before Direction starts, so
						// kills during the intro are already counted.
						_playStepFunction = new EventCall (Step1);
						this.StartCoroutine (Direction ());
						break;
				case "Step3":
						CamControl.camControl.camMode = CamMode.Normal;
						_player.state = FighterState.NonControl;
						planeManager = PlaneManager.instance;
						selectLevel = _playFighterManager.playerPlayInfo._playerLevel;
						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
						ai = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range (0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                    Random.Range (0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-2)), true, null);
						ai.state = FighterState.NonControl;
						ai.Init (false);
						ai.SetTarget (_player);
						_playFighterManager.AddEnemy (ai, new FighterPlayInfo (ai, string.Empty, 0));

						enemyInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
						ai2 = planeManager.CreateAIPlane (enemyInfo, new Vector3 (Random.Range (0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
                    Random.Range (0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance (-2)), true, null);
						ai2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
						ai2.SetIntervalPreservation (true, _player);
						ai2.Init (false);
						_playFighterManager.AddEnemy (ai2, new FighterPlayInfo (ai2, string.Empty, 0));

						SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                
						_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

						// Only this last wave uses Step2, which records a win once no enemy is
						// left alive.
						_playStepFunction = new EventCall (Step2);
						StartCoroutine (Direction());
						break;
				}
		}
        
		/// <summary>
		/// Does nothing until a step installs a function. The player check runs before the step
		/// function, so losing the player in the frame of the final kill counts as a failure, not a
		/// win.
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
		/// Fires once the count reaches or passes the target, and the target is then set one below
		/// the live count, so several kills in one frame release one enemy.
		/// </summary>
		void Step1 ()
		{
				if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
						// A cleared wave calls StepFinish(2) without touching _successResult,
						// unlike Step2.
						if (_playFighterManager.lifeEnemyCount == 0) {
								StepFinish (2);                
						} else {
								// With three enemies, the first kill gives 2 ≤ 2, sets the target
								// to 1 and releases enemys[0]; the second gives 1 ≤ 1 and sets the
								// target to 0; the third gives 0 and ends the wave.
								_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
								// The released fighter is whichever one the manager's list holds
								// at index 0.
								Fighter enemyFighter = _playFighterManager.enemys [0];
                
								enemyFighter.SetIntervalPreservation (false, null);
								enemyFighter.EnableLauncher (true);
						}
				}
		}

		/// <summary>
		/// Camera intro for the second and third waves, running alongside the step function that is
		/// already installed: about four seconds on a fixed camera, two on a stopped one, then
		/// control returns.
		/// </summary>
		IEnumerator Direction ()
		{
				var cam = DuelX.CamControl.camControl;
				var enemys = _playFighterManager.enemys;
				// Unit vector up and forward from the player, passed with a distance of 10 and a
				// rotation facing along its reverse, back toward the player.
				var targetToCamDir = new Vector3(0f,.4f,1f).normalized;
				cam.SetFiexdCam(_player.transform,targetToCamDir,10f,Quaternion.LookRotation(-targetToCamDir));
				for(int i = 0;i<enemys.Count;i++){
					// Every enemy in the list gets its boost input set for the intro.
					enemys[i]._boostbutton = 1f;
				}
				yield return new WaitForSeconds(4f);
        
				// Freezes the camera at its current position, still facing the player's transform.
				cam.SetStopCam(cam._thisTrans.position,_player.thisTrans);
				yield return new WaitForSeconds(2f);

				cam.camMode = CamMode.Normal;
				cam.SetTarget(_player);
				_player.EnableLauncher(true);
				_player.state = FighterState.Control;
				// Only enemys[0] is switched to attack here; the others stay held until a kill
				// releases them.
				enemys[0].EnableLauncher(true);
				enemys[0].state = MissionLevelSystem.instance.GetMissionLevelFighterState (FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
		}
    
		/// <summary>
		/// Same release rule as Step1, except that an empty wave sets _successResult to true and
		/// records it before StepFinish(2).
		/// </summary>
		void Step2 ()
		{
				if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
						if (_playFighterManager.lifeEnemyCount == 0) {
								_successResult = true;
								SetResultScenario ();
								StepFinish (2);                
						} else {
								_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                
								Fighter enemyFighter = _playFighterManager.enemys [0];
                
								enemyFighter.SetIntervalPreservation (false, null);
								enemyFighter.EnableLauncher (true);
						}
				}
		}
}
