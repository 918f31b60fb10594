/*
 * Runs a two-wave elimination scenario with no time limit. The "Step1" dialogue entry spawns four
 * AI fighters plus any difficulty enemies, and Update then calls _playStepFunction each frame. Of
 * the planes spawned here, only the first in each wave is armed; the rest start with launchers off
 * and interval preservation on. Each time a kill brings the live count down to
 * _enemyNextKillCount, enemys[0] is released. Clearing wave one makes Step1 spawn a five-plane
 * second wave and hand over to Step2, which reports success once that wave is cleared too. Losing
 * the player ends the scenario as a failure at any point.
 */
using UnityEngine;

public class Scenario213 : Scenario {

	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;

	/// <summary>
	/// Live-count threshold for the next release, always the live count minus one when set. With 6
	/// alive it is 5, and the first kill releases enemys[0] and lowers it to 4.
	/// </summary>
	int _enemyNextKillCount;

	/// <summary>
	/// No time limit is set or shown here; only the joystick conditions are configured, with the
	/// third flag off.
	/// </summary>
	public override void ScenarioStart() {
		
		DuelX.StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

	public override void NextPlayStep() {
		
		DialogueGUI.instance.CloseDialogue();
		
		switch (_scenario[_scenarioIndex]._dialogue) {
			case "Step1" :
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;

				PlaneManager planeManagerObj = PlaneManager.instance;
		
				// Each spawn picks the signs of x and y with Random.Range(0, 2), which returns 0
				// or 1, so every plane appears at one of CenterSquare's four corners. Its z is
				// offset from the player by GetPlaneGapDistance of 1, 2, 2 and -1 in turn.
				PlaneInfo planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
				Vector3 createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
					, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y
					, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
				DuelX.Fighter Aff = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);
		
				// Only this first plane is armed at once; the next three wait with launchers off
				// until released.
				Aff.state = FighterState.Control;
				Aff.Init(false);
				Aff.EnableLauncher(true);
				_playFighterManager.AddEnemy(Aff, new FighterPlayInfo(Aff, string.Empty, 0));
		
				planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
				createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
					, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y
					, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
				DuelX.Fighter Gdg = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);
		
				Gdg.state = FighterState.Control;
				Gdg.SetIntervalPreservation(true, _player);
				Gdg.Init(false);
				Gdg.EnableLauncher(false);
				_playFighterManager.AddEnemy(Gdg, new FighterPlayInfo(Gdg, string.Empty, 0));
		
				planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
				createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
					, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y
					, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
				DuelX.Fighter Bef = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);
		
				Bef.state = FighterState.Control;
				Bef.SetIntervalPreservation(true, _player);
				Bef.Init(false);
				Bef.EnableLauncher(false);
				_playFighterManager.AddEnemy(Bef, new FighterPlayInfo(Bef, string.Empty, 0));
		
				planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
				createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
					, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y
					, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1));
				DuelX.Fighter Baf = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);
		
				Baf.state = FighterState.Control;
				Baf.SetIntervalPreservation(true, _player);
				Baf.Init(false);
				Baf.EnableLauncher(false);
				_playFighterManager.AddEnemy(Baf, new FighterPlayInfo(Baf, string.Empty, 0));
		
				// Difficulty enemies are added after the four fixed planes, and the threshold
				// below is taken afterwards so it counts them too.
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
		
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_player.EnableLauncher(true);
				// Assigning Step1 last means the per-frame checks start only after every enemy is
				// registered.
				_playStepFunction = Step1;
				break;
		}
		
	}
	
	void Update() {
		if (_playStepFunction == null) {
			return;
		}
		
		if (_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario();
			StepFinish(2);
			return;
		}
		
		_playStepFunction();
	}
	
	/// <summary>
	/// Handles wave one. It releases one waiting enemy per detected kill. When the live count
	/// reaches 0, it builds wave two in the same frame and switches to Step2.
	/// </summary>
	void Step1() {
		
		// Each release sets the target below the live count. Reaching 0 means wave one is over.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			if (_playFighterManager.lifeEnemyCount == 0) {
				_playStepFunction = null;
				PlaneManager planeManagerObj = PlaneManager.instance;

				PlaneInfo planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
				// Wave two adds a fifth plane: the first three use y of ±25 instead of
				// ±CenterSquare.y, and the z gaps run 1, 2, 2, -1, 3.
				Vector3 createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
					, Random.Range(0, 2) != 0 ? 25 : -25
					, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
				DuelX.Fighter Aff = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);

				Aff.state = FighterState.Control;
				Aff.Init(false);
				Aff.EnableLauncher(true);
				// Unlike the armed plane of wave one, this one also turns on _isPlayDataCalculator
				// at spawn.
				Aff._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy(Aff, new FighterPlayInfo(Aff, string.Empty, 0));

				planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
				createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
					, Random.Range(0, 2) != 0 ? 25 : -25
					, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
				DuelX.Fighter Gdg = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);

				Gdg.state = FighterState.Control;
				Gdg.SetIntervalPreservation(true, _player);
				Gdg.Init(false);
				Gdg.EnableLauncher(false);
				_playFighterManager.AddEnemy(Gdg, new FighterPlayInfo(Gdg, string.Empty, 0));

				planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
				createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
					, Random.Range(0, 2) != 0 ? 25 : -25
					, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
				DuelX.Fighter Bef = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);

				Bef.state = FighterState.Control;
				Bef.SetIntervalPreservation(true, _player);
				Bef.Init(false);
				Bef.EnableLauncher(false);
				_playFighterManager.AddEnemy(Bef, new FighterPlayInfo(Bef, string.Empty, 0));

				planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
				createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
					, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y
					, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1));
				DuelX.Fighter Baf = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);

				Baf.state = FighterState.Control;
				Baf.SetIntervalPreservation(true, _player);
				Baf.Init(false);
				Baf.EnableLauncher(false);
				_playFighterManager.AddEnemy(Baf, new FighterPlayInfo(Baf, string.Empty, 0));

				planeInfoObj = new PlaneInfo(planeManagerObj.GetPlaneInfo(GetPlaneKind()));
				createPos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x
					, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y
					, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3));
				DuelX.Fighter HussyObj = planeManagerObj.CreateAIPlane(planeInfoObj, createPos);

				HussyObj.state = FighterState.Control;
				HussyObj.SetIntervalPreservation(true, _player);
				HussyObj.Init(false);
				HussyObj.EnableLauncher(false);
				_playFighterManager.AddEnemy(HussyObj, new FighterPlayInfo(HussyObj, string.Empty, 0));

				// With five alive this sets the threshold to 4, so the first kill in wave two
				// releases enemys[0].
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_playStepFunction = Step2;
			} else {
				// This branch does not set state, since waiting planes got Control at spawn. It
				// only drops interval preservation, arms the launcher and turns on play-data
				// tracking.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				DuelX.Fighter waitEnemy = _playFighterManager.enemys[0];
				waitEnemy.SetIntervalPreservation(false);
				waitEnemy.EnableLauncher(true);
				waitEnemy._isPlayDataCalculator = true;
			}
		}
	}

	/// <summary>
	/// Handles wave two with the same release rule. No further wave follows, so the count reaching
	/// 0 ends the scenario as a success.
	/// </summary>
	void Step2() {
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			if (_playFighterManager.lifeEnemyCount == 0) {
				_successResult = true;
				SetResultScenario();
				StepFinish(2);
			} else {
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				DuelX.Fighter waitEnemy = _playFighterManager.enemys[0];
				waitEnemy.SetIntervalPreservation(false);
				waitEnemy.EnableLauncher(true);
				waitEnemy._isPlayDataCalculator = true;
			}
		}
	}
}
