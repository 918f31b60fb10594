/*
 * Runs a 60-second survival mission. ScenarioStart switches to play, sets the timer and limits the
 * joystick to defensive skill slots. The "Step1" dialogue spawns three AI fighters with launchers
 * off, plus a plane of kind 111 held in the Continue state. The Direction coroutine shows the
 * player and that plane on camera, deals the plane damage equal to its total hp, arms every enemy
 * and only then installs Step1. Update stays idle until Step1 is installed, reports failure if the
 * player is gone, and otherwise runs Step1, which counts down and reports success at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DuelX;

public class Scenario208 : Scenario
{
	private PlayFighterManager _playFighterManager;
	private Fighter _player;
	private int _enemyNextKillCount;
	/// <summary>
	/// The kind-111 plane from Step1. Direction aims the camera at it and then damages it, and
	/// FinishArrange destroys its GameObject if the reference is still set.
	/// </summary>
	private Fighter _corvette;

	public Scenario208 ()
	{
	}

	public override void ScenarioStart ()
	{
		StateBase.SwitchState (GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		_remainTime = 60f;
		PlayGUI.playGUI.ShowTimeUI (true);
		Joystick.joystick.SetJoysticCondition (false, true, true, true);
		Joystick.joystick.OpenOnlyDefenceSkillTypeSlot ();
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
                    // Each enemy spawns at x = ±25 and y = ±Content.CenterSquare.y, picked by
                    // separate coin flips (the int overload of Random.Range(0, 2) returns 0 or 1).
                    // Its z is offset from the player by Calculator.GetPlaneGapDistance. Its
                    // launcher stays off until Direction enables it.
                    Fighter enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? 25 : -25), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-3)), true);
                    enemy.state = FighterState.Control;
                    enemy.Init(false);
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                    enemy._isPlayDataCalculator = true;

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? 25 : -25), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-4)), true);
                    enemy.state = FighterState.Control;
                    enemy.Init(false);
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                    enemy._isPlayDataCalculator = true;

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? 25 : -25), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-3)), true);
                    enemy.state = FighterState.Control;
                    enemy.Init(false);
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                    enemy._isPlayDataCalculator = true;
                                
                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(111));
                    // Placed at x = 0, y = 0, put in Continue rather than Control, and never
                    // passed to AddEnemy.
                    _corvette = planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3(0f, 0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)), true);
                    _corvette.state = FighterState.Continue;
                    _corvette.Init(false);
                    _corvette._isPlayDataCalculator = true;
                                
                    this.SetLevelOfDifficultyEnemys(_playFighterManager, true, FighterState.Control);

                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    // Step1 is not installed here. Direction installs it after its camera
                    // sequence, so the timer does not run before then.
                    StartCoroutine(Direction());
				break;
		}
	}

	public override void FinishArrange ()
	{
		PlayGUI.playGUI.ShowTimeUI (false);
		if (_corvette != null)
		{
			GameObject.Destroy(_corvette.gameObject);
		}
	}

	private IEnumerator Direction ()
	{
		CamControl cam = CamControl.camControl;
		Vector3 targetToCamDir = new Vector3(-0.1f, 0.5f, 1f);
		cam.SetFiexdCam(_player.thisTrans, targetToCamDir, 30f, Quaternion.LookRotation(-targetToCamDir));
		// The waits add up to 5.5 seconds (2 + 2.5 + 1) before launchers are armed and the camera
		// returns to the player.
		yield return new WaitForSeconds(2f);
		cam.SetStopCam(cam._thisTrans.position, _corvette.thisTrans);
		yield return new WaitForSeconds(2.5f);
		// Applies damage equal to the plane's total hp, with no attacker.
		_corvette.Damage(null, _corvette.planeInfo.totalHp);
		yield return new WaitForSeconds(1f);
		
		
		// Arms every fighter currently in the enemys list. Until this loop runs, the enemies
		// created in Step1 cannot fire.
		List<Fighter> enemys = _playFighterManager.enemys;
		for (int i = 0; i < enemys.Count; i ++)
		{
			enemys[i].EnableLauncher(true);
		}

		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		_player.EnableLauncher (true);
		// Installing the step function last starts the per-frame countdown in Update.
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
		float deltaTime = Time.deltaTime;
		_remainTime -= deltaTime;
		// The clamp matters because the success test below compares exactly with 0f. For example,
		// 0.01 s left minus a 0.016 s frame gives -0.006, which is clamped to 0 and still triggers
		// success.
		if (_remainTime < 0)
			_remainTime = 0f;
		PlayGUI.playGUI.SetTimeLabel (_remainTime);
		if (_remainTime == 0f) {
			_successResult = true;
			SetResultScenario ();
			StepFinish (1f);
		} 
	}
}
