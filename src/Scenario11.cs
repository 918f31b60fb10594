/*
 * Runs a short scripted fight against three AI fighters spawned at one gap distance ahead of the
 * player. ScenarioStart switches to play state and stores the player. On the "Step1" dialogue
 * entry, NextPlayStep spawns the enemies, arming only the first, and installs Step1. Update calls
 * Step1 each frame after checking whether the player has died, and Step1 arms the fighter at
 * enemys[0] after each kill and reports success at zero.
 */
using UnityEngine;
using DuelX;

public class Scenario11 : Scenario {
	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter	_player;
	private int				_enemyNextKillCount;

	public Scenario11() {
	}
	
	public override void ScenarioStart() {
		_playFighterManager = PlayFighterManager.instance;
		StateBase.SwitchState(GameState.Play);
		Joystick.joystick.SetJoysticCondition(true, true, false, true);

		_player = _playFighterManager.player;
	}

	public override void NextPlayStep() {
		DialogueGUI.instance.CloseDialogue();

		DialogueInfo tmpDialogue = _scenario[_scenarioIndex];
		switch(tmpDialogue._dialogue) {
			case "Step1":
				// Reads the player from the manager again. This local drives the state change and
				// the spawn z offsets, while SetIntervalPreservation uses the _player field stored
				// in ScenarioStart.
				DuelX.Fighter player = PlayFighterManager.instance.player;
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				player.state = FighterState.Control;
				
				PlaneManager		tmpPlaneManager;
				DuelX.Fighter	aFighter;
				
				tmpPlaneManager = PlaneManager.instance;
				// x and y are each randomly the negative or positive CenterSquare component, so
				// the fighter starts at one of four corners. All three fighters use
				// GetPlaneGapDistance(1) and the candidate states HitToMove, NoControlAttack and
				// Control.
				aFighter = tmpPlaneManager.CreateAIPlane(new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind())), new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
				aFighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
				aFighter.Init(false);
				// Only this fighter starts armed, although it also gets interval preservation. The
				// other two are disarmed after Init and wait for Step1.
				aFighter.EnableLauncher(true);
				aFighter.SetIntervalPreservation(true, _player);
				_playFighterManager.AddEnemy(aFighter, new FighterPlayInfo(aFighter));

				DuelX.Fighter aFighter2;
				aFighter2 = tmpPlaneManager.CreateAIPlane(new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind())), new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
				aFighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
				aFighter2.SetIntervalPreservation(true, _player);
				aFighter2.Init(false);
				aFighter2.EnableLauncher(false);
				_playFighterManager.AddEnemy(aFighter2, new FighterPlayInfo(aFighter2));
				
				DuelX.Fighter aFighter3;
				aFighter3 = tmpPlaneManager.CreateAIPlane(new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind())), new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
				aFighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
				aFighter3.SetIntervalPreservation(true, _player);
				aFighter3.Init(false);
				aFighter3.EnableLauncher(false);
				_playFighterManager.AddEnemy(aFighter3, new FighterPlayInfo(aFighter3));
				
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				// With three alive, the threshold starts at 2.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				
				player.EnableLauncher(true);
				_playStepFunction = new EventCall(Step1);

				break;
		}
	}
	
	/// <summary>
	/// The failure path passes 0f to StepFinish, while Step1's success path passes 1f.
	/// </summary>
	private void Update() {
		if (_playStepFunction == null) {
            return;
        }
		// プレイヤーが死亡した場合
		if (_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario();
			StepFinish(0f);
			return;
		}
		_playStepFunction();
	}

	/// <summary>
	/// Example: the count falls from 3 to 2, so the threshold becomes 1 and enemys[0] is armed; at
	/// 1 the threshold becomes 0, and at 0 the mission succeeds.
	/// </summary>
	private void Step1() {
		// 敵機が倒されたら行う。
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			// 敵機を全部倒したら。
			if (_playFighterManager.lifeEnemyCount == 0) {
				_successResult = true;
				SetResultScenario();
				StepFinish(1f);
			// 敵機を倒したが、また敵を倒さなくてはならない。
			} else {
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				// 出現させる。
				DuelX.Fighter tmpFighter = _playFighterManager.enemys[0];
				tmpFighter.SetIntervalPreservation(false, null);
				tmpFighter.EnableLauncher(true);
			}
		}
	}
}
