/*
 * Runs an untimed fight against three ace planes built from actor player entries. The "Step1"
 * dialogue entry only parks the camera on the player, disarms them, sets the boost value and calls
 * StepFinish. The "Step2" entry spawns the aces and assigns Step2, which Update then runs each
 * frame. Only the first ace is armed at first, and each kill frees the next one at index 0.
 * Clearing all three is a success, while losing the player is a failure.
 */
using UnityEngine;
using DuelX;
using P31RestKit;

public class Scenario91 : Scenario
{
	PlayFighterManager _playFighterManager;
	Fighter _player;
	
	/// <summary>
	/// Kill target for Step2: one below the live count, lowered again after each kill.
	/// </summary>
	int _enemyNextKillCount;
	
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
		
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		
		switch(dialogueInfo._dialogue)
		{
			case "Step1":
				// Camera Focus on the Player
				CamControl.camControl.SetStopCam(_player.thisTrans.position + new Vector3(5.0f, 0.0f, 20.0f), _player.thisTrans);
				
				// The player is disarmed for the intro and re-armed at the end of the Step2 setup.
				_player.EnableLauncher(false);
				_player._boostbutton = 1.0f;
				
				// No step method is assigned here; this class sets one only in the Step2 entry.
				StepFinish(2.0f);
				break;
				
			case "Step2":
				CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;
				
				PlaneManager planeManager2 = PlaneManager.instance;
				
				// Aces take their data from ActorPlayerManager entries 16, 17 and 18, and each
				// passes that same info to AddEnemy instead of a FighterPlayInfo.
				ActorPlayerInfo actorPlayerInfoTemp0 = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(16));
				
				// All three use z gap 1 with independent random ±CenterSquare corners, so two aces
				// can share a spot.
				Fighter enemyFighterTemp0 = 
					planeManager2.CreateAIAcePlane
					(
						actorPlayerInfoTemp0,
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)
						),
						true
					);
				
				// Aces are set to Control directly rather than through the mission level.
				enemyFighterTemp0.state = FighterState.Control;
				enemyFighterTemp0.Init();
				enemyFighterTemp0.EnableLauncher(true);
				_playFighterManager.AddEnemy(enemyFighterTemp0, actorPlayerInfoTemp0);
				
				ActorPlayerInfo actorPlayerInfoTemp1 = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(17));
				
				Fighter enemyFighterTemp1 = 
					planeManager2.CreateAIAcePlane
					(
						actorPlayerInfoTemp1,
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)
						),
						true
					);
				
				enemyFighterTemp1.state = FighterState.Control;
				enemyFighterTemp1.Init();
				// The second and third aces keep their interval to the player and stay unarmed
				// until Step2 releases them.
				enemyFighterTemp1.SetIntervalPreservation(true, _player);
				enemyFighterTemp1.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemyFighterTemp1, actorPlayerInfoTemp1);
				
				ActorPlayerInfo actorPlayerInfoTemp2 = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(18));
				
				Fighter enemyFighterTemp2 = 
					planeManager2.CreateAIAcePlane
					(
						actorPlayerInfoTemp2,
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)
						),
						true
					);
			
				enemyFighterTemp2.state = FighterState.Control;
				enemyFighterTemp2.SetIntervalPreservation(true, _player);
				enemyFighterTemp2.Init();
				enemyFighterTemp2.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemyFighterTemp2, actorPlayerInfoTemp2);
				
				// Three live aces give a target of 2, so the first kill trips Step2.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				_player.EnableLauncher(true);
				
				_playStepFunction = Step2;
				break;
		}
	}	
	
	void Update()
	{
		if(_playStepFunction == null)
			return;
		
		if(_playFighterManager.player == null){
			_successResult = false;
            SetResultScenario();
			StepFinish(2.0f);
		}else{
			_playStepFunction();
		}
	}
	
	void Step2()
	{
		// For example, 2 of 3 aces left meets the target of 2: the target drops to 1 and enemys[0]
		// is released. At 0 left the mission succeeds.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
            	SetResultScenario();
				StepFinish(2.0f);
			}
				else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter enemyFighter = _playFighterManager.enemys[0];
				enemyFighter.SetIntervalPreservation(false, null);
				enemyFighter.EnableLauncher(true);
			}
		}
	}
}
