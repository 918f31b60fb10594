/*
 * Runs a survival tutorial against a ground attacker. NextPlayStep, on the "Step1" entry, creates
 * a GroundAttaker, shows the timer and spawns four enemies, one active and three held back. It
 * then starts Step1, which Update calls every frame while the player lives. Step1 counts
 * _remainTime down from the 100 seconds set in ScenarioStart, fires sky mines from the ground
 * attacker every _skyMineDelay seconds, and releases a held-back enemy after each kill. Time
 * running out means success, losing the player means failure, and FinishArrange removes the
 * attacker and the timer UI.
 */
using UnityEngine;
using DuelX;

// 시나리오 #2-3
// 튜토리얼 (지상군의 데미지 미션)
public class Scenario203 : Scenario
{
	private PlayFighterManager _playFighterManager;
	private Fighter _player;
	/// <summary>
	/// Created in NextPlayStep and destroyed in FinishArrange. The null check there covers a finish
	/// before the "Step1" entry ran.
	/// </summary>
	private GroundAttaker _groundEnemy;
	private int _enemyNextKillCount;
	/// <summary>
	/// Seconds between sky-mine volleys.
	/// </summary>
	private float _skyMineDelay = 2f;
	/// <summary>
	/// Time accumulated since the last volley. It is reset to 0 rather than reduced by the delay,
	/// so any overshoot is dropped and volleys come at least 2 seconds apart, about every 120
	/// frames at 60 fps.
	/// </summary>
	private float _currentSkyMineTime;
	
	public override void ScenarioStart ()
	{
		StateBase.SwitchState (GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition (false, true, true, true);
		// The countdown starts at 100 seconds and is shown by the timer label in Step1.
		_remainTime = 100.0f;
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue ();
		DialogueInfo currentScenarioObject = _scenario [_scenarioIndex];
		
		switch (currentScenarioObject._dialogue)
		{
			case "Step1":
			{
				_groundEnemy = GroundAttaker.Create (_player, 20);
				PlayGUI.playGUI.ShowTimeUI (true);

				CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;

				PlaneManager planeManager = PlaneManager.instance;
				var planeInfo = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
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

				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_player.EnableLauncher (true);
				// From here on, Update calls Step1 every frame.
				_playStepFunction = Step1;
			}
				break;
		}
	}
	
	void Update ()
	{
		if (_playStepFunction == null)
			return;
		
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
		float t = Time.deltaTime;

		_remainTime -= t;
		// The clamp keeps the label from showing a negative time and makes the success branch run
		// once the timer reaches exactly 0.
		if (_remainTime < 0)
			_remainTime = 0;
		PlayGUI.playGUI.SetTimeLabel (_remainTime);
		
		// Over 100 seconds, with volleys at least 2 seconds apart, at most 50 volleys are started.
		if (_remainTime > 0)
		{
			_currentSkyMineTime += t;
			if (_currentSkyMineTime >= _skyMineDelay)
			{
				_currentSkyMineTime = 0;
				StartCoroutine (_groundEnemy.SkyMineFire (3));
			}
		}
		else
		{
			_successResult = true;
			SetResultScenario();
			// Success finishes with no delay, unlike the 2.0-second delay on failure.
			StepFinish (0.0f);
		}

		// Killing every enemy triggers nothing: with 0 alive the release is skipped, and only the
		// countdown ends the mission. Each kill releases the enemy at index 0 of enemys and lowers
		// the threshold to the alive count minus one.
		if (_playFighterManager.lifeEnemyCount > 0 &&
			_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			
			Fighter fighter;
			fighter = _playFighterManager.enemys [0];
			fighter.SetIntervalPreservation (false, null);
			fighter.EnableLauncher (true);
			fighter._isPlayDataCalculator = true;
		}
	}
	
	/// <summary>
	/// Removes the ground attacker, if one was created, and hides the timer UI.
	/// </summary>
	public override void FinishArrange ()
	{
		if (_groundEnemy != null)
			Destroy (_groundEnemy.gameObject);
		PlayGUI.playGUI.ShowTimeUI (false);
	}
}
