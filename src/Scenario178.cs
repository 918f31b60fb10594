/*
 * Runs a two-wave scripted battle next to a smoking special ship. The "Step1" dialogue entry
 * spawns four AI planes, only the first with its launcher on, then the ship with two smoke
 * objects, and installs Step1. Each kill lowers the kill target and releases the first plane in
 * the enemy list. Clearing the first wave spawns a second wave of three and switches to Step2, and
 * clearing that wave records success. Update ends the scenario as a failure if the player is lost,
 * and FinishArrange destroys the ship.
 */
using UnityEngine;
using DuelX;
/// <summary>
/// BCU・ホルス⑩.
/// 
/// </summary>
public class Scenario178: Scenario{
	PlayFighterManager _playFighterManager;
	Fighter		_player;
	/// <summary>
	/// Live-enemy count that triggers the next reaction, reset to the live count minus one after
	/// every spawn and reaction; four live planes give a target of 3.
	/// </summary>
	int			_enemyNextKillCount;
	/// <summary>
	/// Created only in the Step1 case; FinishArrange destroys it and so relies on that case having
	/// run.
	/// </summary>
	Fighter _horus;
	
	public Scenario178(){
	}
	
	public override void ScenarioStart(){
		StateBase.SwitchState(GameState.Play);
		_playFighterManager=PlayFighterManager.instance;
		_player=_playFighterManager.player;

		Joystick.joystick.SetJoysticCondition(true,true,false,true);
	}
	/// <summary>
	/// Closes the dialogue box, then acts only for the entry named "Step1".
	/// </summary>
	public override void NextPlayStep(){
		DialogueGUI.instance.CloseDialogue();
		
		var data=_scenario[_scenarioIndex];
		switch(data._dialogue){
		case "Step1":
			CamControl.camControl.camMode=CamMode.Normal;
			_player.state=FighterState.Control;
			
			var planeManager=PlaneManager.instance;
			var planeInfo1=new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			// Spawn corners come from two coin flips, where integer Random.Range(0,2) gives 0 or
			// 1: x is ±CenterSquare.x and y is ±CenterSquare.y. z is the player's z plus
			// GetPlaneGapDistance of 1 for this plane, 2 for the next two and 3 for the last.
			var e1=planeManager.CreateAIPlane(planeInfo1,
				new Vector3(Random.Range(0,2)==0? Content.CenterSquare.x : -Content.CenterSquare.x ,
					Random.Range(0,2)==0? Content.CenterSquare.y : -Content.CenterSquare.y ,
					_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)),
				true);
			e1.state=FighterState.Control;
			e1.Init(false);
			e1.EnableLauncher(true);
			_playFighterManager.AddEnemy(e1,new FighterPlayInfo(e1,"",0));
			
			var planeInfo2=new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			var e2=planeManager.CreateAIPlane(planeInfo2,
				new Vector3(Random.Range(0,2)==0? Content.CenterSquare.x : -Content.CenterSquare.x ,
					Random.Range(0,2)==0? Content.CenterSquare.y : -Content.CenterSquare.y ,
					_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)),
				true);
			e2.state=FighterState.Control;
			// Held back against the player with its launcher off; Step1 frees the held planes one
			// per kill.
			e2.SetIntervalPreservation(true,_player);
			e2.Init(false);
			e2.EnableLauncher(false);
			_playFighterManager.AddEnemy(e2,new FighterPlayInfo(e2,"",0));
			
			var planeInfo3=new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			var e3=planeManager.CreateAIPlane(planeInfo3,
				new Vector3(Random.Range(0,2)==0? Content.CenterSquare.x : -Content.CenterSquare.x ,
					Random.Range(0,2)==0? Content.CenterSquare.y : -Content.CenterSquare.y ,
					_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)),
				true);
			e3.state=FighterState.Control;
			e3.SetIntervalPreservation(true,_player);
			e3.Init(false);
			e3.EnableLauncher(false);
			_playFighterManager.AddEnemy(e3,new FighterPlayInfo(e3,"",0));
			
			var planeInfo4=new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			var e4=planeManager.CreateAIPlane(planeInfo4,
				new Vector3(Random.Range(0,2)==0? Content.CenterSquare.x : -Content.CenterSquare.x ,
					Random.Range(0,2)==0? Content.CenterSquare.y : -Content.CenterSquare.y ,
					_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(3)),
				true);
			e4.state=FighterState.Control;
			e4.SetIntervalPreservation(true,_player);
			e4.Init(false);
			e4.EnableLauncher(false);
			_playFighterManager.AddEnemy(e4,new FighterPlayInfo(e4,"",0));
			
			// Difficulty is applied to the four planes before the ship exists and before the kill
			// target is read.
			SetLevelOfDifficultyEnemys(_playFighterManager,false,FighterState.Control);
			
			var obj=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/SpecialShip"));
			var effect=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Plane/BCUHorus2"));
			// The ship sits at x 15, y -15 and the second gap distance ahead of the player, held
			// against the player in the Continue state.
			_horus= PlaneManager.instance.CreateAIEmptyFighterPrefabObj(
				obj.GetComponent<Fighter>(),effect,
				new Vector3(15,-15,_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2))
			);
			_horus.SetIntervalPreservation(true,_player);
			_horus.state=FighterState.Continue;
			
			// The smoke objects become children of the ship, at -5 on its local x and at its
			// origin, so they move with it and are removed when it is destroyed.
			var damage=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
			var damageTrans=damage.transform;
			damageTrans.parent=_horus.thisTrans;
			damageTrans.localPosition=Vector3.right*(-5);
			var damage2=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
			var damage2Trans=damage2.transform;
			damage2Trans.parent=_horus.thisTrans;
			damage2Trans.localPosition=Vector3.zero;
			
			// Read after the difficulty step, so the target reflects the final live count.
			_enemyNextKillCount=_playFighterManager.lifeEnemyCount-1;
		
			_player.EnableLauncher(true);
			
			// Installed last so Update's checks start only after the wave and ship are in place.
			_playStepFunction=Step1;
			break;
		}
		
	}
	
	/// <summary>
	/// Skips frames until a step is installed. A lost player takes priority over the step and gives
	/// a failure result, finished after 2 seconds.
	/// </summary>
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
		// Kill reactions fire once the count reaches or drops below the expected value, one freed enemy per reaction.
		if(_playFighterManager.lifeEnemyCount<=_enemyNextKillCount){
			// First wave cleared: the step is nulled while three planes spawn at y ±25, the first
			// fighting with _isPlayDataCalculator set and the other two held back. The target is
			// then reset and Step2 installed; three live planes give a target of 2.
			if(_playFighterManager.lifeEnemyCount==0){
				_playStepFunction=null;
				var planeManager=PlaneManager.instance;
				var planeInfo1=new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				var e1=planeManager.CreateAIPlane(planeInfo1,
					new Vector3(Random.Range(0,2)==0? Content.CenterSquare.x : -Content.CenterSquare.x ,
						Random.Range(0,2)==0? 25 : -25 ,
						_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)),
					true);
				e1.state=FighterState.Control;
				e1.Init(false);
				e1.EnableLauncher(true);
				e1._isPlayDataCalculator=true;
				_playFighterManager.AddEnemy(e1,new FighterPlayInfo(e1,"",0));
				
				var planeInfo2=new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				var e2=planeManager.CreateAIPlane(planeInfo2,
					new Vector3(Random.Range(0,2)==0? Content.CenterSquare.x : -Content.CenterSquare.x ,
						Random.Range(0,2)==0? 25 : -25 ,
						_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)),
					true);
				e2.state=FighterState.Control;
				e2.SetIntervalPreservation(true,_player);
				e2.Init(false);
				e2.EnableLauncher(false);
				_playFighterManager.AddEnemy(e2,new FighterPlayInfo(e2,"",0));
				
				var planeInfo3=new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				var e3=planeManager.CreateAIPlane(planeInfo3,
					new Vector3(Random.Range(0,2)==0? Content.CenterSquare.x : -Content.CenterSquare.x ,
						Random.Range(0,2)==0? 25 : -25 ,
						_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)),
					true);
				e3.state=FighterState.Control;
				e3.SetIntervalPreservation(true,_player);
				e3.Init(false);
				e3.EnableLauncher(false);
				_playFighterManager.AddEnemy(e3,new FighterPlayInfo(e3,"",0));

				_enemyNextKillCount=_playFighterManager.lifeEnemyCount-1;
				_playStepFunction=Step2;
			}
			else{
				_enemyNextKillCount=_playFighterManager.lifeEnemyCount-1;
				var e=_playFighterManager.enemys[0];
				e.SetIntervalPreservation(false,null);
				e.EnableLauncher(true);
				e._isPlayDataCalculator=true;
			}
		}
	}
	/// <summary>
	/// Repeats Step1's per-kill release for the second wave; once that wave is empty, the run
	/// counts as a success and finishes after 2 seconds.
	/// </summary>
	void Step2(){
		if(_playFighterManager.lifeEnemyCount<=_enemyNextKillCount){
			if(_playFighterManager.lifeEnemyCount==0){
				_successResult=true;
				SetResultScenario();
				StepFinish(2.0f);
			}
			else{
				_enemyNextKillCount=_playFighterManager.lifeEnemyCount-1;
				var e=_playFighterManager.enemys[0];
				e.SetIntervalPreservation(false,null);
				e.EnableLauncher(true);
				e._isPlayDataCalculator=true;
			}
		}
	}
	/// <summary>
	/// Destroys the ship and, with it, its smoke children.
	/// </summary>
	public override void FinishArrange(){
		GameObject.Destroy(_horus.gameObject);

	}
}
