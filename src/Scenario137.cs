/*
 * Runs a five-enemy staged fight, but clearing it plays an outro instead of ending at once. When
 * the last enemy dies, Step1 clears _playStepFunction, freezes the player and input, and shows a
 * message box whose callback starts Direction1. Direction1 asks PlaneManager for an instance of
 * the player's plane kind. NextDirection collects it in _objs and starts Direction2 on the first
 * arrival, which animates it, points a stopped camera at it and then reports success.
 * FinishArrange destroys whatever _objs holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class Scenario137 : Scenario
{
	PlayFighterManager _playFighterManager;
    Fighter _player;
	int _enemyNextKillCount;

	/// <summary>
	/// Holds the outro objects created from the player's plane kind. NextDirection fills it and
	/// FinishArrange empties it.
	/// </summary>
	List<GameObject> _objs = new List<GameObject>();
	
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
		
		var dialogueInfo = _scenario[_scenarioIndex];
		var dialogue = dialogueInfo._dialogue;
		switch(dialogue)
		{
		case "Step1":
			// Enemy와 Player의 universe에서의 위치를 맞춰줌.
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
				
			PlaneManager pm;
			pm = PlaneManager.instance;
			
			PlaneInfo pi;
			Fighter ai;
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,
				_player.thisTrans.position.z+ Calculator.GetPlaneGapDistance(1)), true, null);
			ai.state = FighterState.Control;
			ai.Init(false);
			ai.EnableLauncher(true);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,			
				_player.thisTrans.position.z+ Calculator.GetPlaneGapDistance(2)), true, null);
			ai.state = FighterState.Control;
			ai.SetIntervalPreservation(true, _player);
			ai.Init(false);
			ai.EnableLauncher(false);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,			
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
			ai.state = FighterState.Control;
			ai.SetIntervalPreservation(true, _player);
			ai.Init(false);
			ai.EnableLauncher(false);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,			
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true, null);
			ai.state = FighterState.Control;
			ai.SetIntervalPreservation(true, _player);
			ai.Init(false);
			ai.EnableLauncher(false);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			pi = new PlaneInfo(pm.GetPlaneInfo(GetPlaneKind()));
			ai = pm.CreateAIPlane(pi, new Vector3((0 != Random.Range(0,2))? Content.CenterSquare.x : -Content.CenterSquare.x ,(0 != Random.Range(0,2))? Content.CenterSquare.y : -Content.CenterSquare.y,			
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true, null);
			ai.state = FighterState.Control;
			ai.SetIntervalPreservation(true, _player);
			ai.Init(false);
			ai.EnableLauncher(false);
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai, string.Empty, 0));
			
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			// With five live enemies the release threshold is 4.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			
			_player.EnableLauncher(true);
			
			_playStepFunction = new EventCall(Step1);
			break;
		}
	}
	
	void Update()
	{
		if(_playStepFunction == null)
			return;
		
		if(_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
			return;
		}
		
		_playStepFunction();
	}
	
	void Step1()
	{
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				// Clearing the step function first stops Update from calling Step1 again or
				// running its loss check while the message box and outro play.
				_playStepFunction = null;
				Joystick.joystick.EnableJoystick(false);
				_player._isPlayDataCalculator = false;
				_player.state = FighterState.NonControl;
				// The message box text is looked up by key. The outro coroutine is started from
				// the box's callback, so the outro waits for that callback.
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro137-popup1"), 
				Color.white, 
				new EventCall( ()=>
				{
					StartCoroutine(Direction1());
				}), 0f, 40);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				var enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
			}
		}
	}
	
	IEnumerator Direction1()
	{
		yield return new WaitForSeconds(1.0f);
		
		// The prefab instance arrives through a callback rather than a return value, so the outro
		// continues in NextDirection.
		PlaneManager.instance.PlaneKindToPrefabInstance(_player.planeInfo.planeKind, new EventGameObjectResult(NextDirection));
	}
	
	void NextDirection(GameObject obj)
	{
		_objs.Add(obj);
		
		// Only the first object starts Direction2; any later arrival is just added to the list.
		if(_objs.Count == 1)
			StartCoroutine(Direction2());
	}
	
	IEnumerator Direction2()
	{
		for(int i = 0; i < _objs.Count; i++)
		{
			// Each object is placed at a random point within one unit of the origin and given a
			// GearAnimation with attacking switched off. One frame is yielded per object.
			_objs[i].transform.position = Random.insideUnitSphere;
			GearAnimation animation = _objs[i].AddComponent<GearAnimation>();
			animation._maxSpeed = 35;
			animation._minSpeed = 20;
			animation._turnSpeed = 4;
			animation._moveAreaRadius = 35;
			animation._reAttackDistance = 25;
			animation._thisTrans = _objs[i].transform;
			animation._enableAttack = false;
			animation._isAttack = false;
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		var cam = DuelX.CamControl.camControl;
		// The stopped camera is given the origin as its position and the first object's transform,
		// near where the objects were placed.
		cam.SetStopCam(Vector3.zero, _objs[0].transform);
		
		yield return new WaitForSeconds(5.0f);
		
		// Success is reported at least 5.5 seconds after the first object arrives: one frame per
		// object, then 0.5 seconds, then 5 seconds.
		_successResult = true;
		SetResultScenario();
		StepFinish(2f);
	}
	
	public override void FinishArrange()
	{
		for(int i = 0; i < _objs.Count; i++)
		{
			// Each entry is destroyed and the list is cleared afterwards, so a later call has
			// nothing left to destroy.
			Object.Destroy(_objs[i]);
		}
		
		_objs.Clear();
	}
}
