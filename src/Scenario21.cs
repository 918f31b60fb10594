/*
 * Runs a 60-second survival mission against one guard plane. The "Step1" dialogue spawns it behind
 * the player, keeping an interval with its launcher off, and labels it with the localized
 * "GuardingPlane" text. While the joystick is disabled, the Direction coroutine boosts the plane
 * and moves the camera. It then arms the plane, re-enables the joystick for defensive skills only,
 * sets each fighter as the other's target and installs Step1. Step1 counts the timer down and
 * reports success at zero. Update reports failure if the player disappears.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class Scenario21 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private Fighter _player;

	public Scenario21 ()
	{
	}

	public override void ScenarioStart ()
	{
		_playFighterManager = PlayFighterManager.instance;
		StateBase.SwitchState (GameState.Play);
		_player = _playFighterManager.player;
		// The joystick stays off until the end of Direction, so the player cannot steer during the
		// camera sequence.
		Joystick.joystick.EnableJoystick (false);
		PlayGUI.playGUI.ShowTimeUI (true);
		_remainTime = 60f;
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue ();
		DialogueInfo info = _scenario [_scenarioIndex];
		switch (info._dialogue) {
		case ("Step1"):
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneManager planeManager = PlaneManager.instance;
			
			PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			Fighter enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)), true);
			enemy.state = FighterState.Control;
			enemy.SetIntervalPreservation(true, _player);
			enemy.Init(false);
			enemy.EnableLauncher(false);
			enemy.SetTarget(_player);
			_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, TextLanguage.GetText("GuardingPlane"), 0));
			
			StartCoroutine(Direction ());
			break;
		}
	}

	IEnumerator Direction ()
	{
		CamControl cam = CamControl.camControl;
		Vector3 targetToCamDir = new Vector3(0f, 0.3f, 1f).normalized;
		cam.SetFiexdCam(_player.thisTrans, targetToCamDir, 10, Quaternion.LookRotation(-targetToCamDir));
		Fighter ai = _playFighterManager.enemys[0];
		yield return new WaitForSeconds (1f);
		// The guard plane boosts from the first second of the sequence.
		ai._boostbutton = 1f;
		yield return new WaitForSeconds (3f);
		cam.SetStopCam(cam._thisTrans.position, ai. thisTrans);
		yield return new WaitForSeconds(3f);
		
		cam.SetTarget(_player);
		cam.camMode = CamMode.Normal;
		ai.EnableLauncher(true);
		ai._isPlayDataCalculator = false;
		Joystick.joystick.EnableJoystick(true);
		// Before these calls, Direction first re-enables the joystick and then restricts it to
		// defence skill slots.
		Joystick.joystick.SetJoysticCondition(false, true, true, false);
		Joystick.joystick.OpenOnlyDefenceSkillTypeSlot();
		_player.SetTarget(ai);
		_player.EnableLauncher(true);
		
		_playStepFunction = Step1;
	}
	
	void Update ()
	{
		if (_playStepFunction == null) 
			return;
		
		if (_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario ();
			StepFinish (2f);
			return;
		}
		
		_playStepFunction ();
	}
	
	private void Step1()
	{
		_remainTime -= Time.deltaTime;
		if (_remainTime < 0)
			_remainTime = 0f;
		PlayGUI.playGUI.SetTimeLabel (_remainTime);
		if (_remainTime == 0f) {
			_successResult = true;
			SetResultScenario ();
			StepFinish (2f);
		} 
		
		// The player's boost is forced to 1 every frame, even on the frame the timer reaches zero.
		_player._boostbutton = 1f;
	}
	
	public override void FinishArrange ()
	{
		PlayGUI.playGUI.ShowTimeUI (false);
	}
}
