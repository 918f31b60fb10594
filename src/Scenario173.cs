/*
 * Runs a two-wave battle scenario that opens with a staged sequence. The "Step1" dialogue entry
 * spawns four unarmed enemies and a separate shielded ship (_horus), then starts the Direction
 * coroutine. Direction has the ground attacker fire at that ship while the camera watches, and
 * then finishes the step. The "Step2" entry arms the first enemy and the player and starts the
 * per-frame Step1 check. Step1 and Step2 share _enemyNextKillCount: a kill that reaches it
 * releases the next enemy, an empty first wave brings a second wave of three and hands over to
 * Step2, and an empty second wave reports success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scenario173 : Scenario {
	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter _player;
	private int _enemyNextKillCount;
	/// <summary>
	/// This bullet kind name is passed to both MissileFire calls in Direction.
	/// </summary>
	private string _missileName = BulletKind.LaserCannonBullet.ToString();
	private GroundAttaker _attackGround;
	private DuelX.Fighter _horus;

	public Scenario173()
	{}

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		
		// The ground attacker is kept for the whole scenario, and FinishArrange destroys it if it
		// exists.
		_attackGround = GroundAttaker.Create(null, 20.0f);
		Joystick.joystick.SetJoysticCondition (true, true, true, true);
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo info = _scenario[_scenarioIndex];
		switch (info._dialogue) {
		case "Step1":		// ◀━━━ のセリフ名
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			
			PlaneManager planeManager = PlaneManager.instance;
			
			// Spawn points use random signs of CenterSquare x and y. Along z they are offset from
			// the player by gap distances 1, 2, 2 and 3 for the four enemies.
			DuelX.Fighter Q = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
			                                             new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
			Q.state = FighterState.Control;
			Q.Init(false);
			// No enemy can fire yet; the first listed enemy is armed only when the "Step2" entry
			// runs after the opening.
			Q.EnableLauncher(false);
			_playFighterManager.AddEnemy(Q, new FighterPlayInfo(Q, string.Empty, 0));
			
			DuelX.Fighter Q2 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
			                                             new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
			Q2.state = FighterState.Control;
			Q2.SetIntervalPreservation( true, _player );
			Q2.Init(false);
			Q2.EnableLauncher(false);
			_playFighterManager.AddEnemy(Q2, new FighterPlayInfo(Q2, string.Empty, 0));
			
			DuelX.Fighter Q3 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
			                                              new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
			Q3.state = FighterState.Control;
			Q3.SetIntervalPreservation( true, _player );
			Q3.Init(false);
			Q3.EnableLauncher(false);
			_playFighterManager.AddEnemy(Q3, new FighterPlayInfo(Q3, string.Empty, 0));
			
			DuelX.Fighter Q4 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
			                                              new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
			Q4.state = FighterState.Control;
			Q4.SetIntervalPreservation( true, _player );
			Q4.Init(false);
			Q4.EnableLauncher(false);
			_playFighterManager.AddEnemy(Q4, new FighterPlayInfo(Q4, string.Empty, 0));
			
			// The ship's fighter component is taken from the first instance, and the second
			// instance is passed alongside it to CreateAIEmptyFighterPrefabObj.
			var specialGindo 		= Object.Instantiate(Resources.Load<GameObject>("Prefab/SpecialShip"));
			var specialGindoPrefab	= Object.Instantiate(Resources.Load<GameObject>("Prefab/Plane/BCUHorus2"));
			var skills = new List<Skill>();
			// The shield is configured before it goes into the list. Direction switches it on
			// through skills[0], so it must stay the first entry.
			var _DefenceSkill = SkillManager.instance.GetSkillInstance(SkillKind.PlasmaShield) as PlasmaShieldSkill;
			_DefenceSkill.shieldRadius = 30.0f;
			_DefenceSkill.SetSkillInfo(new SkillInfo(SkillType.Defence, 0, 20.0f, 20.0f, 0, 1));
			
			skills.Add(_DefenceSkill);
			
			_horus = PlaneManager.instance.CreateAIEmptyFighterPrefabObj(specialGindo.GetComponent<DuelX.Fighter>(),
										specialGindoPrefab,
										new Vector3(15.0f, 0.0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), skills);
			_horus.SetIntervalPreservation( true, _player );
			_horus.state = FighterState.Continue;
			
			// The ground attacker's distance is set from gap index 5 before Direction starts
			// firing.
			_attackGround.distance = Calculator.GetPlaneGapDistance(5);
			
			SetLevelOfDifficultyEnemys(_playFighterManager);
			
			// With four enemies alive the target is 3; each release sets it one below the living
			// count until the count reaches 0.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			
			// No step function is set yet, so Update does nothing during the opening, including
			// its player-null check. Direction ends the opening with StepFinish.
			StartCoroutine(Direction());
			break;
		case "Step2":
			// Only the first listed enemy is armed here. The rest wait for Step1 to release them
			// one per kill.
			PlayFighterManager.instance.enemys[0].EnableLauncher(true);
			_player.EnableLauncher(true);
			_playStepFunction = new EventCall(Step1);
			break;
		}
	}
	
	private IEnumerator Direction()  
	{
		// Both volleys are aimed at the ship, and the ship's shield is switched on right after
		// they are fired.
		_attackGround._attackTarget = _horus;
		
		_attackGround.MissileFire(15, _missileName, 0.4f);
		_attackGround.MissileFire(15, _missileName, 0.4f);
		
		_horus.skills[0].SkillOn(_horus);
		
		var cam = DuelX.CamControl.camControl;
		Vector3 camToTargetDir = new Vector3(-0.2f, 0.1f, 1.0f);
		// The camera stays fixed on the ship for 3 seconds, then stays at its current position
		// tracking the ship for 4 seconds, then returns to normal mode following the player.
		cam.SetFiexdCam(_horus.thisTrans, camToTargetDir, 60.0f, Quaternion.LookRotation(-camToTargetDir));	
		yield return new WaitForSeconds(3.0f);	
		
		cam.SetStopCam (cam._thisTrans.position, _horus.thisTrans);	
		yield return new WaitForSeconds(4.0f);
		
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		StepFinish(0.0f);		
	}

	void Update() {
		if(_playStepFunction != null) {
			if(_playFighterManager.player == null) {
				_successResult = false;
				SetResultScenario();
				StepFinish(2.0f);
				return;
			}
			_playStepFunction()	;
		}
	}
	
	private void Step1 ()
	{
		if( _playFighterManager.lifeEnemyCount <= _enemyNextKillCount ) {
			if(_playFighterManager.lifeEnemyCount == 0) {
				// The second wave places three enemies at y ±25 instead of ±CenterSquare.y, and
				// only Q2 is armed at spawn. The target is reset from the new count, so three
				// alive gives 2.
				_playStepFunction = null;
				PlaneManager planeManager = PlaneManager.instance;
				
				DuelX.Fighter Q2 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
				                                              new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0, 2) != 0) ? 25.0f : -25.0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
				Q2.state = FighterState.Control;
				Q2.Init(false);
				Q2.EnableLauncher(true);
				Q2._isPlayDataCalculator = true;
				
				_playFighterManager.AddEnemy(Q2, new FighterPlayInfo(Q2, string.Empty, 0));
				
				DuelX.Fighter Q = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
				                                             new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0, 2) != 0) ? 25.0f : -25.0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				Q.state = FighterState.Control;
				Q.SetIntervalPreservation( true, _player );
				Q.Init(false);
				Q.EnableLauncher(false);
				
				_playFighterManager.AddEnemy(Q, new FighterPlayInfo(Q, string.Empty, 0));
				
				DuelX.Fighter Q3 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
				                                              new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0, 2) != 0) ? 25.0f : -25.0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				Q3.state = FighterState.Control;
				Q3.SetIntervalPreservation( true, _player );
				Q3.Init(false);
				Q3.EnableLauncher(false);
				
				_playFighterManager.AddEnemy(Q3, new FighterPlayInfo(Q3, string.Empty, 0));
				
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_playStepFunction = new EventCall(Step2);
			}else{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				DuelX.Fighter enemy = _playFighterManager.enemys[0];
				// A release drops the enemy's interval hold, arms it and sets
				// _isPlayDataCalculator. First-wave enemies get that flag only at this point.
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
				enemy._isPlayDataCalculator = true;
			}
		}
	}
	
	/// <summary>
	/// Uses the same release rule as Step1, but here an empty second wave ends the scenario as a
	/// success after 2 seconds, and each released enemy is also put into Control state.
	/// </summary>
	private void Step2()
	{
		if( _playFighterManager.lifeEnemyCount <= _enemyNextKillCount ) {
			if(_playFighterManager.lifeEnemyCount == 0) {
				_successResult = true;
				SetResultScenario();
				StepFinish(2.0f);
			}else{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				DuelX.Fighter enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
				enemy._isPlayDataCalculator = true;
				enemy.state = FighterState.Control;
			}
		}
	}

	public override void FinishArrange ()
	{
		// _horus is destroyed with no null check, so this expects the "Step1" entry to have
		// created the ship.
		if( _attackGround != null ) Object.Destroy(_attackGround.gameObject);
		Object.Destroy(_horus.gameObject);
	}
}
