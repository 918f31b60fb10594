/*
 * Runs a duel against one ace fighter built from actor entry 19, won by destroying it.
 * NextPlayStep spawns the ace and starts Direction, a five-second camera intro that turns on both
 * launchers and only then installs Step1, so Update does nothing before that. Step1 records a win
 * once the live-enemy count is zero, and Update records a loss if the player is gone first.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class Scenario98 : Scenario
{
		PlayFighterManager _playFighterManager;
		Fighter _player;

		int _enemyNextKillCount;

		public override void ScenarioStart ()
		{
				StateBase.SwitchState(GameState.Play);

				_playFighterManager = PlayFighterManager.instance;
				_player = _playFighterManager.player;

				Joystick.joystick.SetJoysticCondition(true, true, true, true);
		}

		///Start from zero
		public override void NextPlayStep ()
		{
				DialogueGUI.instance.CloseDialogue();

				DialogueInfo info = _scenario [_scenarioIndex];

				switch (info._dialogue) {
				case "Step1":
						CamControl.camControl.camMode = CamMode.Normal;
						_player.state = FighterState.Control;

						PlaneManager planeManager = PlaneManager.instance;
						ActorPlayerInfo actorPlayerInfo = new ActorPlayerInfo (ActorPlayerManager.instance.GetActorPlayerInfo(19));
						Fighter ai = planeManager.CreateAIAcePlane (actorPlayerInfo, new Vector3 (Random.Range (0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
									Random.Range (0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
                    				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)), true, null);
						ai.state = FighterState.Control;
						ai.Init (false);
						_playFighterManager.AddEnemy (ai, actorPlayerInfo);
                
						// The player cannot fire during the intro; Direction turns the launcher
						// back on.
						_player.EnableLauncher(false);
						
						StartCoroutine (Direction ());

						break;
				}
		}
    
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
    
		IEnumerator Direction ()
		{
				var cam = DuelX.CamControl.camControl;

				// The stopped camera sits at an offset of (3, 5, 100) from the player and faces
				// it.
				cam.SetStopCam (_player.thisTrans.position + new Vector3 (3, 5, 100), _player.thisTrans);
              
				yield return new WaitForSeconds (4);
				
				cam.camMode = CamMode.Normal;
				cam.SetTarget(_player);

				yield return new WaitForSeconds (1);

				_player.EnableLauncher(true);
				_player.state = FighterState.Control;

				_playFighterManager.enemys [0].EnableLauncher(true);

				_playStepFunction = new EventCall (Step1);
		}

		void Step1 ()
		{
				// Only zero is checked, since there is a single enemy; Update's player check runs
				// first each frame, so a loss in the same frame takes precedence.
				if (_playFighterManager.lifeEnemyCount == 0) {
						_successResult = true;
						SetResultScenario ();
						StepFinish (2);
				}
		}
}
