/*
 * Runs a 60-second survival mission. When the "Step1" dialogue entry comes up, three fighters
 * spawn around the player and Update then runs Step1 every frame. Step1 counts the timer down and
 * declares success when it reaches zero, while Update declares failure as soon as the player is
 * gone. Enemy kills play no part in the outcome, and only the defence skill slot is opened on the
 * joystick.
 */
using UnityEngine;
using DuelX;

public class Scenario9 : Scenario {
	
	PlayFighterManager _playFighterManager;
	Fighter _player;
	/// <summary>
	/// Caches the manager and player for NextPlayStep and Update, sets the time budget and shows
	/// the timer.
	/// </summary>
	public override void ScenarioStart()
	{
		_playFighterManager = PlayFighterManager.instance;
		StateBase.SwitchState(GameState.Play);
		
		Joystick.joystick.SetJoysticCondition(false, true, true, false);
		PlayGUI.playGUI.ShowTimeUI(true);
		
		_player = _playFighterManager.player;
		
		// Limits the player's usable skill slots to the defence type.
		Joystick.joystick.OpenOnlyDefenceSkillTypeSlot();
		
		_remainTime = 60.0f;
	}	
	
	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		
		// This local is used for the camera, spawn positions and player launcher, while SetTarget
		// below uses _player cached in ScenarioStart.
		Fighter player = PlayFighterManager.instance.player;
		
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		
		switch(dialogueInfo._dialogue)
		{
			case "Step1":
				CamControl.camControl.camMode = CamMode.Normal;
				player.state = FighterState.Control;
			
				PlaneManager planeManager = PlaneManager.instance;
				
				// Each of the three planes lands on a random ±CenterSquare corner, at z gaps 1, 2
				// and -1 from the player.
				Fighter enemyFighterTemp1 = 
					planeManager.CreateAIPlane
					(
						new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)
						),
						true
					);
				
				// NoControlAttack is passed twice, so two of the three mission-level choices give
				// the same state.
				enemyFighterTemp1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				enemyFighterTemp1.Init();
				enemyFighterTemp1.SetTarget(_player);
				// Only this first plane is armed; the other two call EnableLauncher(false) after
				// their Init.
				enemyFighterTemp1.EnableLauncher(true);
				_playFighterManager.AddEnemy(enemyFighterTemp1, new FighterPlayInfo(enemyFighterTemp1, string.Empty, 0));
				
				Fighter enemyFighterTemp2 = 
					planeManager.CreateAIPlane
					(
						new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)
						),
						true
					);
					
				enemyFighterTemp2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				enemyFighterTemp2.Init();
				enemyFighterTemp2.EnableLauncher(false);
				enemyFighterTemp2.SetTarget(_player);
				_playFighterManager.AddEnemy(enemyFighterTemp2, new FighterPlayInfo(enemyFighterTemp2, string.Empty, 0));
				
				Fighter enemyFighterTemp3 = 
					planeManager.CreateAIPlane
					(
						new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
						new Vector3
						(
							Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							player.thisTrans.position.z + Calculator.GetPlaneGapDistance(- 1)
						),
						true
					);
				
				enemyFighterTemp3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				enemyFighterTemp3.Init();
				enemyFighterTemp3.EnableLauncher(false);
				enemyFighterTemp3.SetTarget(_player);
				_playFighterManager.AddEnemy(enemyFighterTemp3, new FighterPlayInfo(enemyFighterTemp3, string.Empty, 0));
				
				player.EnableLauncher(true);
				
				// Update starts calling Step1 on the next frame.
				_playStepFunction = Step1;
				break;
		}
	}
	
	void Update()
	{
		if(_playStepFunction == null)
			return;
		
		// A lost player ends the mission as a failure, even while the timer is still running.
		if(_playFighterManager.player == null){
			_successResult = false;
            SetResultScenario();
			StepFinish(0.0f);
		}else{
			_playStepFunction();
		}
	}
	
	void Step1()
	{
		// Clamping keeps the equality test below reachable. For example, 0.5 left and a 0.6 frame
		// gives -0.1, which is clamped to 0 and counts as a success.
		_remainTime -= Time.deltaTime;
		if(_remainTime < 0.0f)
			_remainTime = 0.0f;
		PlayGUI.playGUI.SetTimeLabel(_remainTime);
		
		if (_remainTime == 0.0f) {	
			_successResult = true;
            SetResultScenario();
			StepFinish(0.0f);
		}
	}
	
	public override void FinishArrange()
	{
		// Hides the timer shown in ScenarioStart.
		PlayGUI.playGUI.ShowTimeUI(false);
	}
}
