/*
 * Runs a duel against one ace fighter that flees instead of being destroyed. NextPlayStep spawns
 * the ace from actor entry 21 and starts Direction, which installs Step1 only when it ends. Step1
 * waits for the ace's hp to drop to 5 or less, Step1_Next1 keeps it boosting for ten seconds, and
 * Step1_Next2 waits for the closing message box to close before recording a win.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class Scenario97 : Scenario
{
		PlayFighterManager _playFighterManager;
		Fighter _player;
		Fighter _enemy;

		int _enemyNextKillCount;

		/// <summary>
		/// Countdown in seconds for the escape phase; it starts at 10 and is never reset here, so
		/// the phase runs once per instance.
		/// </summary>
		float _playTime = 10.0f;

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

				switch (info._dialogue) {
				case "Step1":
						CamControl.camControl.camMode = CamMode.Normal;
						_player.state = FighterState.Control;

						PlaneManager planeManager = PlaneManager.instance;
						ActorPlayerManager actorPlayerManager = ActorPlayerManager.instance;

						ActorPlayerInfo actorPlayerInfo = new ActorPlayerInfo (actorPlayerManager.GetActorPlayerInfo(21));
						Fighter ai = planeManager.CreateAIAcePlane (actorPlayerInfo, new Vector3 (Random.Range (0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
											Random.Range (0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
                    						_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)), true, null);
						ai.state = FighterState.Control;
						ai.Init (false);
						_playFighterManager.AddEnemy (ai, actorPlayerInfo);
						_enemy = ai;
						
						// The player cannot fire until Direction turns the launcher back on.
						_player.EnableLauncher(false);
                
						StartCoroutine (Direction ());

						break;
				}
		}
    
		void Update ()
		{
				// Stays idle for the five seconds of the intro, since Direction sets the step
				// function last; the player-loss check is skipped during that time too.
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

				// The stopped camera sits at an offset of (4, 5, 100) from the player and faces
				// it.
				cam.SetStopCam (_player.thisTrans.position + new Vector3 (4, 5, 100), _player.thisTrans);
              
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
				// Escape triggers once the ace is at or below 5 HP, including a hit that takes
				// it from above 5 straight to below 5.
				if (_enemy.hp <= 5) {
						// The ace loses control and is given a booster speed of 100 with the boost
						// input held, so it flies off.
						_enemy.state = FighterState.NonControl;
						_enemy._boosterToSpeed = 100;
						_enemy._boostbutton = 1;
						_enemy._isPlayDataCalculator = false;
						_playStepFunction = new EventCall (Step1_Next1);
				}
		}

		void Step1_Next1 ()
		{
				// Counted down by frame time, so at 60 fps the ten seconds last about 600 frames.
				_playTime -= Time.deltaTime;
				if (_playTime > 0) {
						// The boost input is set again whenever the booster is off, so the ace
						// keeps boosting through the whole countdown.
						if (!_enemy.boosterOn) {
								_enemy._boostbutton = 1;
						}
				} else {
						_playStepFunction = new EventCall (Step1_Next2);
                            
						MessageBox.instance.PlayMessageBox (TextLanguage.GetText ("snro97-popup1"), Color.white, null, 0, 30);
				}
		}
    
		void Step1_Next2 ()
		{
				// Finishes only once the message box object is inactive, so the result waits for
				// the popup to close.
				if (!MessageBox.instance._messageBox.activeSelf) {
						_successResult = true;
						SetResultScenario ();
						StepFinish (2);
				}
		}
}
