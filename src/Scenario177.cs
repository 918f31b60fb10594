/*
 * Runs a 300-second survival battle beside a smoking special ship. The "Step1" dialogue entry
 * spawns a pair of AI planes and the ship with two smoke particle objects attached, enables the
 * player's launcher and installs Step1 at once. Each frame Step1 counts the timer down and
 * succeeds at zero, frees a held-back plane after each kill and respawns a pair when none remain.
 * Update ends the scenario in failure if the player is lost, and FinishArrange destroys the ship
 * and hides the timer.
 */
using UnityEngine;
using DuelX;
/// <summary>
/// BCU・ホルス⑨.
/// 
/// </summary>
public class Scenario177: Scenario{
	PlayFighterManager _playFighterManager;
	Fighter		_player;
	int			_enemyNextKillCount;
	Fighter _horus;
	
	public Scenario177(){
	}
	
	public override void ScenarioStart(){
		StateBase.SwitchState(GameState.Play);
		_playFighterManager=PlayFighterManager.instance;
		_player=_playFighterManager.player;

		// Survival time in seconds; Step1 lowers it by each frame's delta time.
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
			// Read after SetLevelOfDifficultyEnemys, so it replaces the value CreateEnemy set; two
			// live planes give a target of 1.
			_enemyNextKillCount=_playFighterManager.lifeEnemyCount-1;
			
			var obj=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/SpecialShip"));
			var effect=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Plane/BCUHorus2"));
			_horus= PlaneManager.instance.CreateAIEmptyFighterPrefabObj(
				obj.GetComponent<Fighter>(),effect,
				new Vector3(15,-15,_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2))
			);
			_horus.SetIntervalPreservation(true,_player);
			_horus.state=FighterState.Continue;
			
			// Both smoke objects are parented to the ship, one at -5 on its local x and one at its
			// origin, so they follow it and are destroyed with it in FinishArrange.
			var damage=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
			var damageTrans=damage.transform;
			damageTrans.parent=_horus.thisTrans;
			damageTrans.localPosition=Vector3.right*(-5);
			var damage2=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
			var damage2Trans=damage2.transform;
			damage2Trans.parent=_horus.thisTrans;
			damage2Trans.localPosition=Vector3.zero;
			
			_player.EnableLauncher(true);
			_playStepFunction=Step1;
			break;
		}
		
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
		_remainTime-=deltaTime;
		if(_remainTime<0){
			_remainTime=0;
		}
		PlayGUI.playGUI.SetTimeLabel(_remainTime);
		// Exact zero is reachable only because of the clamp above, which sets any overshoot to 0
		// first.
		if(_remainTime==0){
			_successResult=true;
			SetResultScenario();
			StepFinish(1.0f);
			return;	
		}
		if(_playFighterManager.lifeEnemyCount<=_enemyNextKillCount){
			if(_playFighterManager.lifeEnemyCount==0){
				// CreateEnemy also recomputes the target, so the next kill in the new pair
				// triggers a reaction again.
				CreateEnemy();
			}
			else{
				_enemyNextKillCount=_playFighterManager.lifeEnemyCount-1;
				var e=_playFighterManager.enemys[0];
				// The held-back plane was spawned NonControl, so it is switched to Control when
				// released.
				e.state=FighterState.Control;
				e.SetIntervalPreservation(false,null);
				e.EnableLauncher(true);
				e._isPlayDataCalculator=true;
			}
		}
	}
	public override void FinishArrange(){
		GameObject.Destroy(_horus.gameObject);
		PlayGUI.playGUI.ShowTimeUI(false);
	}
	
	/// <summary>
	/// Spawns a pair. The lead plane fights at the first gap distance, and the second is NonControl
	/// with its launcher off and interval preservation against the player, at the second gap
	/// distance. x is ±25 and y is ±CenterSquare.y by coin flip.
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
