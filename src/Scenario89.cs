/*
 * Runs a two-stage timed mission driven by NextPlayStep, which reacts to the current dialogue
 * entry. The first stage spawns four fighters and the second spawns two special ships after a
 * camera intro. Update runs whichever method _playStepFunction holds, but only once one is set,
 * and fails the mission as soon as the manager has no player. Both stages count down the same
 * _remainTime, which starts at 150 and fails the mission on reaching zero. In the first stage one
 * enemy attacks at a time, each kill frees the next, and clearing all of them ends the step
 * without a result; clearing both ships in the second stage is the win.
 */
using UnityEngine;
using System.Collections;
using DuelX;
using P31RestKit;

public class Scenario89 : Scenario
{
	/// <summary>
	/// Cached once in ScenarioStart and shared by NextPlayStep, Update, Direction and the step
	/// methods.
	/// </summary>
	PlayFighterManager _playFighterManager;
	Fighter _player;
	
	/// <summary>
	/// Kill target: the live-enemy count at or below which Step1 acts. It is set to one below the
	/// live count after spawning and again after each kill.
	/// </summary>
	int _enemyNextKillCount;
	
	/// <summary>
	/// Must run before NextPlayStep, because the steps and the coroutine use the cached manager and
	/// player without null checks.
	/// </summary>
	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);
		
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
		PlayGUI.playGUI.ShowTimeUI(true);
		
		// Step1 and then Step2 count this down with Time.deltaTime; nothing in this class refills
		// it for the second stage.
		_remainTime = 150.0f;
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		
		// The _dialogue text of the current entry picks the stage; entries with any other text
		// only close the dialogue.
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		
		switch(dialogueInfo._dialogue)
		{
			case "Step1":
				CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;
			
				PlaneManager planeManager = PlaneManager.instance;
				
				PlaneInfo planeInfoTemp1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				
				// Each spawn picks one of the four corners (±CenterSquare.x, ±CenterSquare.y) with
				// two independent coin flips. Depth comes from GetPlaneGapDistance, called with 1,
				// 2, -1 and -2 for the four planes.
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
				
				// The mission level chooses one of three fighter states for each enemy.
				enemyFighterTemp0.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
				enemyFighterTemp0.Init();
				// Only this first enemy is aimed at the player and armed at once. The other three
				// are held with SetIntervalPreservation until Step1 releases them one by one.
				enemyFighterTemp0.SetTarget(_player);
				enemyFighterTemp0.EnableLauncher(true);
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
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(- 1)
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
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(- 2)
						),
						true
					);
				
				enemyFighterTemp3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
				enemyFighterTemp3.SetIntervalPreservation(true, _player);
				enemyFighterTemp3.Init();
				_playFighterManager.AddEnemy(enemyFighterTemp3, new FighterPlayInfo(enemyFighterTemp3, string.Empty, 0));
				
				// Called after all four AddEnemy calls, so the manager already holds the whole
				// group when the difficulty settings are applied.
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				
				// With four live enemies this gives 3, so the first kill trips the check in Step1.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				_player.EnableLauncher(true);
				
				// From the next frame on, Update calls Step1.
				_playStepFunction = Step1;
				break;
				
			case "Step2":
				CamControl.camControl.camMode = CamMode.Normal;
				// The player is held out of control until Direction finishes its intro and sets
				// Control again.
				_player.state = FighterState.NonControl;
				
				PlaneManager planeManager2 = PlaneManager.instance;

				int playerLevelOfDifficulty = _playFighterManager.playerPlayInfo._playerLevel;
				
				// Both ships use plane info 124 and sit at x = -10 and x = 10 with the same z gap;
				// only their y corner is random.
				PlaneInfo planeInfoTemp5 = new PlaneInfo(planeManager2.GetPlaneInfo(124));
				
				Fighter enemyFighterTemp5 = 
					planeManager2.CreateAISpecialShip
					(
						planeInfoTemp5,
						new Vector3
						(
							-10.0f, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)
						),
						true
					);
				
				enemyFighterTemp5.state = FighterState.MoveTargetFinish;
				enemyFighterTemp5.SetTarget(_player);
				enemyFighterTemp5.Init();
				// Unlike the fighters, these entries carry a localized name from TextLanguage.
				_playFighterManager.AddEnemy(enemyFighterTemp5, new FighterPlayInfo(enemyFighterTemp5, TextLanguage.GetText("WaterTankPlane"), 0));
				
				PlaneInfo planeInfoTemp6 = new PlaneInfo(planeManager2.GetPlaneInfo(124));
				
				Fighter enemyFighterTemp6 = 
					planeManager2.CreateAISpecialShip
					(
						planeInfoTemp6,
						new Vector3
						(
							10.0f, 
							Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)
						),
						true
					);
				
				enemyFighterTemp6.state = FighterState.MoveTargetFinish;
				enemyFighterTemp6.SetTarget(_player);
				enemyFighterTemp6.Init();
				_playFighterManager.AddEnemy(enemyFighterTemp6, new FighterPlayInfo(enemyFighterTemp6, TextLanguage.GetText("WaterTankPlane"), 0));
				
				// Step2 is assigned only at the end of Direction, after the camera intro.
				StartCoroutine(Direction());
				break;
		}
	}	
	
	void Update()
	{
		// Nothing runs before a stage has set _playStepFunction.
		if(_playStepFunction == null)
			return;
		
		// Losing the player fails the mission in any stage, and the timer and kill checks are
		// skipped that frame.
		if(_playFighterManager.player == null){
			_successResult = false;
            SetResultScenario();
			StepFinish(2.0f);
		}else{
			_playStepFunction();
		}
	}
	
	void Step1()
	{
		// Clamping to zero keeps the exact equality test below reachable. For example, 0.01 left
		// minus a 0.02 frame gives -0.01, which is clamped to 0 and fails the mission.
		_remainTime -= Time.deltaTime;
		if(_remainTime < 0.0f)
			_remainTime = 0.0f;
		PlayGUI.playGUI.SetTimeLabel(_remainTime);
		
		if (_remainTime == 0.0f) {	
			_successResult = false;
            SetResultScenario();
			StepFinish(2.0f);
			return;
		}
		
		// Each kill lowers the live count to or below the stored target. For example, four enemies
		// give targets 3, 2, 1 and 0.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			// All enemies are cleared. The step ends without setting _successResult, unlike the
			// time-out branch.
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				StepFinish(2.0f);
			}
				else
			{
				// For example, when 3 of 4 remain the target becomes 2, and the enemy at index 0
				// of the manager's list is released from interval preservation and armed.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter enemyFighter = _playFighterManager.enemys[0];
				enemyFighter.SetIntervalPreservation(false, null);
				enemyFighter.EnableLauncher(true);
			}
		}
	}
	
	IEnumerator Direction()
	{
		// Polls once a second and starts the intro only when the player's breakOn flag is clear.
		while(_player.breakOn)
		{
			yield return new WaitForSeconds(1.0f);
		}
		
		Joystick.joystick.EnableJoystick(false);
		
		CamControl cam = CamControl.camControl;
		
		// Parks the camera at the player's position plus (5, 5, 100), aimed at the player's
		// transform. The joystick is off so input cannot steer during the shot.
		cam.SetStopCam(_player.thisTrans.position + new Vector3(5.0f, 5.0f, 100.0f), _player.thisTrans);
			
		yield return new WaitForSeconds(4.0f);
		
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		
		yield return new WaitForSeconds(1.0f);
		
		// The launcher, Control state and Step2 are switched on together only after the 4 + 1
		// second intro; the joystick is re-enabled last.
		_player.EnableLauncher(true);
		_player.state = FighterState.Control;
		_playStepFunction = Step2;
        Joystick.joystick.EnableJoystick(true);
	}
	
	void Step2()
	{
		_remainTime -= Time.deltaTime;
		if(_remainTime < 0.0f)
			_remainTime = 0.0f;
		PlayGUI.playGUI.SetTimeLabel(_remainTime);
		
		// Same clamped countdown as Step1, continuing from whatever time Step1 left.
		if (_remainTime == 0.0f) {	
			_successResult = false;
            SetResultScenario();
			StepFinish(2.0f);
			return;
		}
		
		// Clearing both ships before time runs out is the only path in this class that sets
		// success.
		if(_playFighterManager.lifeEnemyCount == 0)
		{
			_successResult = true;
            SetResultScenario();
			StepFinish(2.0f);
			return;
		}
	}
	
	public override void FinishArrange()
	{
		// Hides the timer that ScenarioStart showed.
		PlayGUI.playGUI.ShowTimeUI(false);
	}
}
