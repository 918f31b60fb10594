/*
 * Runs an untimed five-fighter mission in which enemies attack one at a time. The "Step1" dialogue
 * entry spawns the fighters with the player's launcher off and starts Direction. Direction is a
 * camera intro that arms the player and the enemy at index 0, and only then assigns Step1. Update
 * stays idle until that point and afterwards fails the mission when the player is gone. Step1
 * releases the next enemy after each kill and reports success once none are left.
 */
using UnityEngine;
using System.Collections;
using DuelX;
using P31RestKit;

public class Scenario90 : Scenario
{
	PlayFighterManager _playFighterManager;
	Fighter _player;
	
	/// <summary>
	/// Kill target: Step1 acts when the live-enemy count falls to or below it. It starts one below
	/// the spawned count.
	/// </summary>
	int _enemyNextKillCount;
	
	/// <summary>
	/// This override sets no timer UI and no _remainTime.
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
		
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		
		switch(dialogueInfo._dialogue)
		{
			case "Step1":
				CamControl.camControl.camMode = CamMode.Normal;
				// Control is set here, and Direction sets it again after the intro.
				_player.state = FighterState.Control;
			
				PlaneManager planeManager = PlaneManager.instance;
				
				PlaneInfo planeInfoTemp1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				
				// The spawn spot is a random ±CenterSquare corner. The five planes use z gaps 1,
				// 2, 2, -1 and -2, so the second and third share a depth.
				Fighter enemyFighterTemp0 = 
					planeManager.CreateAIPlane
					(
						planeInfoTemp1,
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)
						),
						true
					);
				
				enemyFighterTemp0.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
				enemyFighterTemp0.Init();
				// Only this plane gets a target and no interval preservation; its launcher is not
				// enabled here.
				enemyFighterTemp0.SetTarget(_player);
				_playFighterManager.AddEnemy(enemyFighterTemp0, new FighterPlayInfo(enemyFighterTemp0, string.Empty, 0));
				
				PlaneInfo planeInfoTemp2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				
				Fighter enemyFighterTemp1 = 
					planeManager.CreateAIPlane
					(
						planeInfoTemp2,
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)
						),
						true
					);
				
				enemyFighterTemp1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
				// This plane and the three after it keep their interval to the player until Step1
				// releases them.
				enemyFighterTemp1.SetIntervalPreservation(true, _player);
				enemyFighterTemp1.Init();
				_playFighterManager.AddEnemy(enemyFighterTemp1, new FighterPlayInfo(enemyFighterTemp1, string.Empty, 0));
				
				PlaneInfo planeInfoTemp3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				
				Fighter enemyFighterTemp2 = 
					planeManager.CreateAIPlane
					(
						planeInfoTemp3,
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)
						),
						true
					);
			
				enemyFighterTemp2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
				enemyFighterTemp2.SetIntervalPreservation(true, _player);
				enemyFighterTemp2.Init();
				_playFighterManager.AddEnemy(enemyFighterTemp2, new FighterPlayInfo(enemyFighterTemp2, string.Empty, 0));
				
				PlaneInfo planeInfoTemp4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				
				Fighter enemyFighterTemp3 = 
					planeManager.CreateAIPlane
					(
						planeInfoTemp4,
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)
						),
						true
					);
				
				enemyFighterTemp3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
				enemyFighterTemp3.SetIntervalPreservation(true, _player);
				enemyFighterTemp3.Init();
				_playFighterManager.AddEnemy(enemyFighterTemp3, new FighterPlayInfo(enemyFighterTemp3, string.Empty, 0));
				
				PlaneInfo planeInfoTemp5 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				
				Fighter enemyFighterTemp4 = 
					planeManager.CreateAIPlane
					(
						planeInfoTemp5,
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)
						),
						true
					);
			
				enemyFighterTemp4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
				enemyFighterTemp4.SetIntervalPreservation(true, _player);
				enemyFighterTemp4.Init();
				_playFighterManager.AddEnemy(enemyFighterTemp4, new FighterPlayInfo(enemyFighterTemp4, string.Empty, 0));
				
				// Applied after all five AddEnemy calls, so the manager holds the full group.
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				
				// With five live enemies this gives 4, so the first kill trips Step1.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				// The player stays unarmed during the camera intro.
				_player.EnableLauncher(false);
				
				// Step1 is not assigned here; Direction assigns it after the intro.
				StartCoroutine(Direction());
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
	
	IEnumerator Direction()
	{
		// Input is off for the whole 4 + 1 second intro.
		Joystick.joystick.EnableJoystick(false);
		
		CamControl cam = CamControl.camControl;
		
		// Parks the camera at the player's position plus (5, 5, 100), aimed at the player's
		// transform, for 4 seconds before normal follow resumes.
		cam.SetStopCam(_player.thisTrans.position + new Vector3(5.0f, 5.0f, 100.0f), _player.thisTrans);
			
		yield return new WaitForSeconds(4.0f);
		
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		
		yield return new WaitForSeconds(1.0f);
		
		// Arms the player and the enemy at index 0, then sets Step1, so the kill chain starts with
		// that enemy armed.
		_player.EnableLauncher(true);
		_player.state = FighterState.Control;
		_playFighterManager.enemys[0].EnableLauncher(true);
		_playStepFunction = Step1;
        Joystick.joystick.EnableJoystick(true);
	}
	
	void Step1()
	{
		// Each kill that reaches the target either wins, when no enemies are left, or releases the
		// next enemy at index 0 and sets the target one below the live count.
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
				// For example, after the first kill 4 remain, the target becomes 3 and enemys[0]
				// is released and armed.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter enemyFighter = _playFighterManager.enemys[0];
				enemyFighter.SetIntervalPreservation(false, null);
				enemyFighter.EnableLauncher(true);
			}
		}
	}
}
