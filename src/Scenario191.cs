/*
 * Runs a two-wave dogfight in which four AI fighters spawn at random corners of the centre square
 * ahead of the player. Only one of them fires while the others hold their interval, and each kill
 * frees the enemy at the head of the list to attack. NextPlayStep sets up the first wave and
 * installs Step1 as the per-frame step. Update calls whichever step is installed and fails the
 * scenario once the manager has no player. Step1 spawns a second wave when the first is cleared
 * and hands over to Step2, which reports success when that wave is cleared too.
 */
using UnityEngine;
using DuelX;

public class Scenario191 : Scenario {
	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	/// <summary>
	/// Live-enemy count that triggers the next hand-over; after every trigger it is reset to one
	/// below the current live count, so each kill is acted on once.
	/// </summary>
	int _enemyNextKillCount;
	
	public override void ScenarioStart() {
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}
	
	public override void NextPlayStep() {
		DialogueGUI.instance.CloseDialogue();
		// Only the dialogue entry named "Step1" starts play; any other entry just closes the open
		// dialogue and leaves the step function unchanged.
		DialogueInfo d = _scenario[_scenarioIndex];
		switch (d._dialogue) {
		case "Step1":
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneManager planeManager = PlaneManager.instance;
			PlaneInfo enemyInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			// Each sign comes from Random.Range(0,2), whose integer upper bound is exclusive, so x
			// and y are each plus or minus CenterSquare with even odds, giving one of four
			// corners; z is the player's depth plus the gap for slot 1.
			Fighter enemy = planeManager.CreateAIPlane(enemyInfo, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)));
			enemy.state = FighterState.Control;
			enemy.Init(false);
			enemy.EnableLauncher(true);
			_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy));
			
			PlaneInfo enemyInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			// The other three fighters keep their spacing to the player with launchers off, so at
			// first only the slot-1 enemy shoots; enemy2 and enemy3 share gap slot 2.
			Fighter enemy2 = planeManager.CreateAIPlane(enemyInfo2, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)));
			enemy2.state = FighterState.Control;
			enemy2.SetIntervalPreservation(true, _player);
			enemy2.Init(false);
			enemy2.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2));
			
			PlaneInfo enemyInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			Fighter enemy3 = planeManager.CreateAIPlane(enemyInfo3, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)));
			enemy3.state = FighterState.Control;
			enemy3.SetIntervalPreservation(true, _player);
			enemy3.Init(false);
			enemy3.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3));
			
			PlaneInfo enemyInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			Fighter enemy4 = planeManager.CreateAIPlane(enemyInfo4, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(3)));
			enemy4.state = FighterState.Control;
			enemy4.SetIntervalPreservation(true, _player);
			enemy4.Init(false);
			enemy4.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4));
			
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			// With four live enemies the target becomes 3, so Step1 reacts to the first kill.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher(true);
			
			_playStepFunction = Step1;
			break;
		}
	}
	
	void Update() {
		// Nothing runs, not even the loss check, until NextPlayStep installs Step1.
		if(_playStepFunction == null) return;
		
		// The loss test comes before the step, so the step does not run on a frame where the
		// manager has no player.
		if(_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
		} else {
			_playStepFunction();
		}
	}
	
	void Step1() {
		// The count is compared against the target, so kills in the same frame are handled once
		// before the target is set below the live count again.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			// Zero live enemies means the first wave is gone: the second wave is spawned and
			// control moves to Step2.
			if(_playFighterManager.lifeEnemyCount == 0) {
				_playStepFunction = null;
				PlaneManager planeManager = PlaneManager.instance;
				PlaneInfo enemyInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				// In this wave the first three fighters use a fixed y of plus or minus 25 instead
				// of CenterSquare.y, while the fourth still uses CenterSquare.y; the firing
				// fighter is also flagged _isPlayDataCalculator.
				Fighter enemy = planeManager.CreateAIPlane(enemyInfo, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? 25f : -25f, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)));
				enemy.state = FighterState.Control;
				enemy.Init(false);
				enemy.EnableLauncher(true);
				enemy._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy));
				
				PlaneInfo enemyInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				Fighter enemy2 = planeManager.CreateAIPlane(enemyInfo2, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? 25f : -25f, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)));
				enemy2.state = FighterState.Control;
				enemy2.SetIntervalPreservation(true, _player);
				enemy2.Init(false);
				enemy2.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2));
				
				PlaneInfo enemyInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				Fighter enemy3 = planeManager.CreateAIPlane(enemyInfo3, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? 25f : -25f, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)));
				enemy3.state = FighterState.Control;
				enemy3.SetIntervalPreservation(true, _player);
				enemy3.Init(false);
				enemy3.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3));
				
				PlaneInfo enemyInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				Fighter enemy4 = planeManager.CreateAIPlane(enemyInfo4, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(3)));
				enemy4.state = FighterState.Control;
				enemy4.SetIntervalPreservation(true, _player);
				enemy4.Init(false);
				enemy4.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4));
				
				// Reset for the fresh wave: four live enemies give a target of 3.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_playStepFunction = Step2;
			} else {
				// Example: 4 live, target 3; one kill leaves 3, so the target drops to 2 and the
				// fighter at enemys[0] stops keeping its interval, starts firing and is flagged
				// for play data.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter attackEnemy = _playFighterManager.enemys[0];
				attackEnemy.SetIntervalPreservation(false, null);
				attackEnemy.EnableLauncher(true);
				attackEnemy._isPlayDataCalculator = true;
			}
		}
	}
	
	void Step2() {
		// Same countdown as Step1, but clearing this wave is the only success path, finished with
		// a 2-second delay.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			if(_playFighterManager.lifeEnemyCount == 0) {
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			} else {
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter attackEnemy = _playFighterManager.enemys[0];
				attackEnemy.SetIntervalPreservation(false, null);
				attackEnemy.EnableLauncher(true);
				attackEnemy._isPlayDataCalculator = true;
			}
		}
	}
}
