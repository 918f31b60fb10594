/*
 * Runs a two-wave scripted battle. When the dialogue reaches its "Step1" entry, NextPlayStep
 * spawns four AI planes and a special ship with an effect attached, then installs Step1 as the
 * step that Update calls each frame. Only the first plane starts with its launcher on; the others
 * are held with SetIntervalPreservation until kills free them one at a time. Emptying the first
 * wave spawns three more planes and switches to Step2, and emptying that wave records success.
 * Losing the player at any point records failure, and FinishArrange destroys the ship.
 */
using UnityEngine;
using DuelX;
/// <summary>
/// BCU・ホルス⑦.
/// 
/// </summary>
public class Scenario175: Scenario{
	PlayFighterManager _playFighterManager;
	Fighter		_player;
	/// <summary>
	/// Live-enemy count at which the next kill reaction fires. It is always set to the live count
	/// minus one right after a spawn or a reaction, so a single kill triggers it.
	/// </summary>
	int			_enemyNextKillCount;
	/// <summary>
	/// Special ship built in the Step1 case of NextPlayStep; FinishArrange destroys it, so it
	/// relies on that case having run.
	/// </summary>
	Fighter _horus;
	
	public Scenario175(){
	}
	
	public override void ScenarioStart(){
		StateBase.SwitchState(GameState.Play);
		_playFighterManager=PlayFighterManager.instance;
		_player=_playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true,true,false,true);

	}
	/// <summary>
	/// Called as the scenario advances; after the dialogue box closes, only the entry named "Step1"
	/// does anything.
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
			// Each spawn picks one of four corners by two coin flips, where integer
			// Random.Range(0,2) returns 0 or 1, so x is ±CenterSquare.x and y is ±CenterSquare.y.
			// z is the player's z plus a gap that grows with the index passed: 1 for this plane, 2
			// for the next two and 3 for the last.
			var e1=planeManager.CreateAIPlane(planeInfo1,
				new Vector3(Random.Range(0,2)==0? Content.CenterSquare.x : -Content.CenterSquare.x ,
					Random.Range(0,2)==0? Content.CenterSquare.y : -Content.CenterSquare.y ,
					_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)),
				true);
			// The lead plane fights at once, with its launcher on and no interval preservation.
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
			// Held back against the player with its launcher off until Step1 releases it.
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
			
			var obj=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/SpecialShip"));
			var effect=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Plane/BCUHorus2"));
			// The ship is built from the SpecialShip prefab with the BCUHorus2 effect instance, at
			// x 15, y 0 and the second gap distance ahead of the player, and is held in the
			// Continue state.
			_horus= planeManager.CreateAIEmptyFighterPrefabObj(
				obj.GetComponent<Fighter>(),effect,
				new Vector3(15,0,_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2))
			);
			_horus.SetIntervalPreservation(true,_player);
			_horus.state=FighterState.Continue;
			
			// Difficulty is applied before the kill target is read, so the target reflects the
			// live count after SetLevelOfDifficultyEnemys; for example, four live enemies give a
			// target of 3.
			SetLevelOfDifficultyEnemys(_playFighterManager,false,FighterState.Control);
			_enemyNextKillCount=_playFighterManager.lifeEnemyCount-1;
		
			_player.EnableLauncher(true);
			
			// Assigning the step last starts Update's per-frame checks only once the wave and ship
			// exist.
			_playStepFunction=Step1;
			break;
		}
		
	}
	
	/// <summary>
	/// Does nothing until a step is installed. The player check comes first, so a lost player ends
	/// the scenario as a failure after 2 seconds instead of running the step.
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
		// "Less than or equal", so a frame with two kills still fires; each firing sets the target
		// one below the live count.
		if(_playFighterManager.lifeEnemyCount<=_enemyNextKillCount){
			// Whole first wave gone: the step is cleared while the second wave is built. Three
			// planes spawn at y ±25 with x still ±CenterSquare.x, one fighting and two held back.
			// Step2 is then installed with a fresh target; three live planes give a target of 2.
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
	/// Repeats Step1's per-kill release for the second wave, except that emptying it records
	/// success and finishes after 2 seconds.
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
	/// Removes the special ship when the scenario finishes; enemy planes are not touched here.
	/// </summary>
	public override void FinishArrange(){
		GameObject.Destroy(_horus.gameObject);

	}
}
