/*
 * Runs a 300-second survival battle beside the special ship. The "Step1" dialogue entry spawns a
 * pair of AI planes and the ship, then the Direction coroutine plays a six-second camera sequence
 * on the ship before installing Step1. Each frame Step1 counts the timer down and succeeds when it
 * reaches zero. It also frees a held-back plane after each kill and respawns a pair whenever all
 * planes are dead. Losing the player records failure, and FinishArrange hides the timer and
 * destroys the ship.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;
/// <summary>
/// BCU・ホルス⑧.
/// 
/// </summary>
public class Scenario176: Scenario{
	PlayFighterManager _playFighterManager;
	Fighter		_player;
	int			_enemyNextKillCount;
	Fighter _horus;
	
	public Scenario176(){
	}
	
	public override void ScenarioStart(){
		StateBase.SwitchState(GameState.Play);
		_playFighterManager=PlayFighterManager.instance;
		_player=_playFighterManager.player;
		
		// Timer in seconds, shown on screen but counted down only once Step1 is running.
		_remainTime=300;
		PlayGUI.playGUI.ShowTimeUI(true);
		Joystick.joystick.SetJoysticCondition(true,true,true,true);
	}
	public override void NextPlayStep(){
		DialogueGUI.instance.CloseDialogue();
		
		var data=_scenario[_scenarioIndex];
		switch(data._dialogue){
		case "Step1":
			CamControl.camControl.camMode=CamMode.Normal;
			_player.state=FighterState.Control;
			CreateEnemy();
			
			SetLevelOfDifficultyEnemys(_playFighterManager,false,FighterState.Control);
			// Recomputed after difficulty is applied, replacing the target CreateEnemy set; two
			// live planes give a target of 1.
			_enemyNextKillCount=_playFighterManager.lifeEnemyCount-1;
			
			var obj=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/SpecialShip"));
			var effect=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Plane/BCUHorus2"));
			_horus= PlaneManager.instance.CreateAIEmptyFighterPrefabObj(
				obj.GetComponent<Fighter>(),effect,
				new Vector3(15,0,_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2))
			);
			_horus.SetIntervalPreservation(true,_player);
			_horus.state=FighterState.Continue;
			StartCoroutine(Direction());
			break;
		}
		
	}
	/// <summary>
	/// The first enemy's launcher is off while the camera fixes on the ship for 2 seconds, then
	/// holds its position looking at the ship for 4 more. Afterwards the camera follows the player,
	/// both sides' launchers are enabled and Step1 is installed. The timer and Update's player-loss
	/// check therefore do not run during these 6 seconds.
	/// </summary>
	IEnumerator Direction(){
		var ai=_playFighterManager.enemys[0];
		ai.EnableLauncher(false);
		var cam=CamControl.camControl;
		var camToTargetDir=new Vector3(-0.1f,0.2f,1.0f);
		cam.SetFiexdCam(_horus.thisTrans,camToTargetDir,65f,Quaternion.LookRotation(-camToTargetDir));
		yield return new WaitForSeconds(2f);
		cam.SetStopCam(cam._thisTrans.position,_horus.thisTrans);
		yield return new WaitForSeconds(4f);
		cam.camMode=CamMode.Normal;
		cam.SetTarget(_player);
		ai.EnableLauncher(true);
		_player.EnableLauncher(true);
		_playStepFunction=Step1;
	}
	void Update(){
		if(_playStepFunction==null){
			return;
		}
		
		if(_playFighterManager.player==null){
			_successResult=false;
			SetResultScenario();
			StepFinish(2.0f);
			return;
		}
		_playStepFunction();
	}
	void Step1(){
		float deltaTime=Time.deltaTime;
		// The clamp matters because the success test is an exact comparison with zero: a frame
		// ending at -0.01 becomes 0 and passes.
		_remainTime-=deltaTime;
		if(_remainTime<0){
			_remainTime=0;
		}
		PlayGUI.playGUI.SetTimeLabel(_remainTime);
		if(_remainTime==0){
			_successResult=true;
			SetResultScenario();
			StepFinish(1.0f);
			return;	
		}
		if(_playFighterManager.lifeEnemyCount<=_enemyNextKillCount){
			if(_playFighterManager.lifeEnemyCount==0){
				// All planes dead: a fresh pair is spawned, and CreateEnemy resets the target
				// itself.
				CreateEnemy();
			}
			else{
				_enemyNextKillCount=_playFighterManager.lifeEnemyCount-1;
				// Released planes are also switched to Control, since the held plane from
				// CreateEnemy starts as NonControl.
				var e=_playFighterManager.enemys[0];
				e.state=FighterState.Control;
				e.SetIntervalPreservation(false,null);
				e.EnableLauncher(true);
				e._isPlayDataCalculator=true;
			}
		}
	}
	public override void FinishArrange(){
		PlayGUI.playGUI.ShowTimeUI(false);
		GameObject.Destroy(_horus.gameObject);
	}
	
	/// <summary>
	/// Spawns one fighting plane and one NonControl plane with its launcher off, held back against
	/// the player. Each sits at x ±25 and y ±CenterSquare.y by coin flip, at the first and second
	/// gap distance ahead of the player. The kill target is then set one below the live count.
	/// </summary>
	void CreateEnemy(){
		var planeManager=PlaneManager.instance;
		var planeInfo1=new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
		var e1=planeManager.CreateAIPlane(planeInfo1,
			new Vector3(Random.Range(0,2)==0? 25 : -25 ,
				Random.Range(0,2)==0? Content.CenterSquare.y : -Content.CenterSquare.y  ,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)),
			true);
		e1.state=FighterState.Control;
		e1.Init(false);
		e1.EnableLauncher(true);
		_playFighterManager.AddEnemy(e1,new FighterPlayInfo(e1,"",0));
		e1._isPlayDataCalculator=true;
		
		var planeInfo2=new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
		var e2=planeManager.CreateAIPlane(planeInfo2,
			new Vector3(Random.Range(0,2)==0? 25 : -25 ,
				Random.Range(0,2)==0? Content.CenterSquare.y : -Content.CenterSquare.y  ,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)),
			true);
		e2.state=FighterState.NonControl;
		e2.Init(false);
		e2.EnableLauncher(false);
		e2.SetIntervalPreservation(true,_player);
		_playFighterManager.AddEnemy(e2,new FighterPlayInfo(e2,"",0));
		e2._isPlayDataCalculator=true;
		
		_enemyNextKillCount=_playFighterManager.lifeEnemyCount-1;
	}
}
