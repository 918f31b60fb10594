/*
 * Runs a two-wave battle scenario in which enemies are released one at a time. The "Step1"
 * dialogue entry spawns four enemies with only the first one armed. It also adds a separate ship
 * (_horus) that keeps its interval to the player, arms the player and hands Update the per-frame
 * Step1 check. Step1 and Step2 share _enemyNextKillCount: a kill that reaches it arms the next
 * listed enemy, an empty first wave brings a second wave of three and switches to Step2, and an
 * empty second wave reports success.
 */
using UnityEngine;

public class Scenario174 : Scenario {
	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter _player;
	private int _enemyNextKillCount;
	private DuelX.Fighter _horus;

	public Scenario174()
	{}

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition (true, true, false, true);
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
			
			// Spawn points use random signs of CenterSquare x and y, with z offset from the player
			// by gap distances 1, 2, 2 and 3. Q starts armed, and the other three stay unarmed and
			// keep their interval to the player.
			DuelX.Fighter Q = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind())),
			                                             new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
			Q.state = FighterState.Control;
			Q.Init(false);
			Q.EnableLauncher(true);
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
			
			// The ship's fighter component is taken from the first instance and the second
			// instance is passed with it. Unlike the shielded variant, no skill list is given
			// here.
			var specialGindo 		= Object.Instantiate(Resources.Load<GameObject>("Prefab/SpecialShip"));
			var specialGindoPrefab	= Object.Instantiate(Resources.Load<GameObject>("Prefab/Plane/BCUHorus2"));
			
			_horus = PlaneManager.instance.CreateAIEmptyFighterPrefabObj(specialGindo.GetComponent<DuelX.Fighter>(),
										specialGindoPrefab,
										new Vector3(15.0f, 0.0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			_horus.SetIntervalPreservation( true, _player );
			// This ship is never passed to AddEnemy in this class, and FinishArrange destroys it.
			_horus.state = FighterState.Continue;
			
			SetLevelOfDifficultyEnemys(_playFighterManager);
			
			// Four enemies alive gives a target of 3; each kill that reaches it arms the next
			// enemy and sets it one below the living count.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			
			
			// Arming the player and setting the step function together start the fight at once,
			// with no separate opening step.
			_player.EnableLauncher(true);
			_playStepFunction = new EventCall(Step1);
			break;
		}
	}
	
	/// <summary>
	/// The player-null check runs before the step function, so losing the player fails the scenario
	/// even on a frame where the last kill would have brought success.
	/// </summary>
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
		// A kill that leaves enemies alive arms enemys[0] and drops its interval hold. When no
		// enemies are left, the second wave is spawned instead.
		if( _playFighterManager.lifeEnemyCount <= _enemyNextKillCount ) {
			if(_playFighterManager.lifeEnemyCount == 0) {
				// The step function is cleared while the second wave is built, and it is set to
				// Step2 only after the new target is in place.
				_playStepFunction = null;
				PlaneManager planeManager = PlaneManager.instance;
				
				// The second wave places three enemies at x ±CenterSquare.x and y ±25. Only Q2 is
				// armed and flagged with _isPlayDataCalculator at spawn, and three alive gives a
				// new target of 2.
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
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
				enemy._isPlayDataCalculator = true;
			}
		}
	}
	
	/// <summary>
	/// Uses the same release rule as Step1, but the released enemy keeps the state it had at spawn,
	/// and an empty second wave reports success after 2 seconds.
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
			}
		}
	}

	public override void FinishArrange ()
	{
		// The ship is destroyed with no null check, so this expects the "Step1" entry to have
		// created it.
		Object.Destroy(_horus.gameObject);
	}
}
