/*
 * Runs a timed survival mission. Three enemies spawn around the player, a 3-second camera shot
 * plays, and then only the first enemy gets its launcher while the player's stays off. A 60-second
 * countdown follows. When time runs out, a turret cutscene fires at the enemies, and the mission
 * succeeds if none survive. Update polls the step and fails the mission if the player is lost.
 * FinishArrange removes the cutscene object and hides the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DuelX;

public class Scenario10 : Scenario {
	PlayFighterManager _playFighterManager;
	Fighter _player;
	GameObject _directionObj;
	public override void ScenarioStart ()
	{
		_playFighterManager = PlayFighterManager.instance;
		StateBase.SwitchState(GameState.Play);
		Joystick.joystick.SetJoysticCondition(false, true, true, false);
		Joystick.joystick.OpenOnlyDefenceSkillTypeSlot();
		PlayGUI.playGUI.ShowTimeUI(true);
		_player = _playFighterManager.player;
		// Only Step1 counts this down.
		_remainTime = 60;
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo scenario = _scenario[_scenarioIndex];
		PlaneManager planeManager = PlaneManager.instance;
		switch( scenario._dialogue )
		{
		case "Step1":
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			// Each enemy targets the player with its launcher off. The gap arguments 1, 2 and -1
			// give the three enemies different Z offsets.
			Fighter enemy1 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())), 
			                                            new Vector3(UnityEngine.Random.Range(0, 2)!=0?Content.CenterSquare.x:-Content.CenterSquare.x, 
			                                                        UnityEngine.Random.Range(0, 2)!=0?Content.CenterSquare.y:-Content.CenterSquare.y, 
			                                                        _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)), true);
			enemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			enemy1.Init(false);
			enemy1.EnableLauncher(false);
			enemy1.SetTarget(_player);
			_playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, string.Empty, 0));;
			
			Fighter enemy2 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())), 
			                                            new Vector3(UnityEngine.Random.Range(0, 2)!=0?Content.CenterSquare.x:-Content.CenterSquare.x, 
			                                            			UnityEngine.Random.Range(0, 2)!=0?Content.CenterSquare.y:-Content.CenterSquare.y, 
			                                                        _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)), true);
			enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			enemy2.Init(false);
			enemy2.EnableLauncher(false);
			enemy2.SetTarget(_player);
			_playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));;

			
			Fighter enemy3 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())), 
			                                            new Vector3(UnityEngine.Random.Range(0, 2)!=0?Content.CenterSquare.x:-Content.CenterSquare.x, 
			                                            			UnityEngine.Random.Range(0, 2)!=0?Content.CenterSquare.y:-Content.CenterSquare.y, 
			                                                        _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(-1)), true);
			enemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			enemy3.Init(false);
			enemy3.EnableLauncher(false);
			enemy3.SetTarget(_player);
			_playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));;
			
			_player.EnableLauncher(false);
			
			StartCoroutine(Direction());
			break;

		default:
			break;
	}
	}
	
	void Update()
	{
		if(_playStepFunction == null) return;
		if(_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
			return;
		}
		
		_playStepFunction();
	}
	
	/// <summary>
	/// The step function is set only after the 3-second shot, so Update does nothing until then.
	/// </summary>
	IEnumerator Direction()
	{
		CamControl cam = CamControl.camControl;
		cam.SetStopCam(_player.thisTrans.position + new Vector3(5f, 5f, 40f), _player.thisTrans);
		yield return new WaitForSeconds(3f);
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		_playFighterManager.enemys[0].EnableLauncher(true);
		_playStepFunction = Step1;
	}
	
	void Step1()
	{
		_remainTime -= Time.deltaTime;
		// Clamped at 0 so the exact comparison below becomes true. The step then clears itself so
		// the cutscene starts once.
		if(_remainTime < 0) _remainTime = 0;
		
		PlayGUI.playGUI.SetTimeLabel(_remainTime);
		if(_remainTime == 0)
		{
			_playStepFunction = null;
			StartCoroutine(Direction2());
		}
	}

	public override void FinishArrange ()
	{
		GameObject.Destroy(_directionObj);
		PlayGUI.playGUI.ShowTimeUI(false);
	}

	/// <summary>
	/// Stops the player's play data, disables the joystick, hides the main camera, spawns the
	/// turret scene and leaves every enemy at 1 HP. After 4 s the main camera returns, fixed behind
	/// the player. After 7 s more, the result is set from the living enemy count.
	/// </summary>
	IEnumerator Direction2()
	{
		_player._isPlayDataCalculator = false;
		Joystick.joystick.EnableJoystick(false);

		CamControl mainCam = CamControl.camControl;
		mainCam.gameObject.SetActive(false);
		_directionObj = (GameObject)Instantiate(Resources.Load("Prefab/DirectionObject/GroundTerretDirection"));
		Transform trans = _directionObj.transform;
		Transform _directionCam = trans.FindChild("Cam/Camera");
		List<Fighter> enemys = _playFighterManager.enemys;
		for( int i=0; i<enemys.Count; i++ )
		{
			enemys[i].state = FighterState.Continue;
			enemys[i].hp = 1;
		}
		// Placed 500 units ahead of the first enemy's Z, so the enemy list must not be empty here.
		trans.position = new Vector3(0, -100f, enemys[0].thisTrans.position.z + 500f);
		Turret[] turrets = _directionObj.GetComponentsInChildren<Turret>();
		
		StartCoroutine(Calculator.ShakeChildTrans(_directionCam, 4f, 0.1f, 0.05f));
		StartCoroutine(TurretFire(turrets, enemys));
		
		yield return new WaitForSeconds(4f);
		
		_directionCam.gameObject.SetActive(false);
		
		Vector3 targetToCamDir = new Vector3(0f, 0.3f, -1f);
		
		mainCam.gameObject.SetActive(true);
		
		mainCam.SetFiexdCam(_player.thisTrans, targetToCamDir, 30f, Quaternion.LookRotation(-targetToCamDir));
		
		yield return new WaitForSeconds(4f);
		yield return new WaitForSeconds(3f);
		if(_playFighterManager.lifeEnemyCount == 0)
		{
			_successResult = true;
		}
		else
		{
			_successResult = false;
		}
		mainCam.camMode = CamMode.Normal;
		SetResultScenario();
		// On failure, the continue prompt is now pending and StepFinish does not advance. On
		// success, the appended success entries follow.
		StepFinish(0);
	}

	/// <summary>
	/// Every 2 seconds, assigns each turret to an enemy in turn and starts a burst. It works on the
	/// manager's own enemy list and removes entries that compare equal to null, as destroyed Unity
	/// objects do, and it stops when the list is empty. Example: with 3 turrets and 2 enemies,
	/// turrets 0 and 2 fire at enemy 0 and turret 1 fires at enemy 1.
	/// </summary>
	IEnumerator TurretFire(Turret[] turrets, List<Fighter> enemys)
	{
		int enemyAttackIndex = 0;

		while(enemys.Count > 0)
		{
			enemyAttackIndex = 0;

			for( int i=0; i<turrets.Length; i++ )
			{
				if(enemys[enemyAttackIndex] != null)
				{
					turrets[i].SetTarget(enemys[enemyAttackIndex]);
					StartCoroutine(turrets[i].FireEvent(BulletKind.RocketMissile, SkillType.StraightLine, 20, 0.2F));
					enemyAttackIndex += 1;
				}
				else
				{
					enemys.RemoveAt(enemyAttackIndex);
				}
				if(enemys.Count == 0) break;
				if(enemyAttackIndex >= enemys.Count) enemyAttackIndex = 0;
			}
			yield return new WaitForSeconds(2f);
		}
	}
}
