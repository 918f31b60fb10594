/*
 * No timer is used: progress depends only on PlayFighterManager.lifeEnemyCount. ScenarioStart
 * switches to play and sets the joystick. The "Step1" dialogue spawns the first wave of four and
 * installs Step1, which Update runs every frame while the player exists. When the first wave is
 * cleared, Step1 spawns a second wave of five and hands over to Step2. Step2 reports success when
 * that wave reaches zero. If the player becomes null at any point, Update reports failure instead.
 */
using UnityEngine;
using DuelX;

/// <summary>
/// Kill mission in two waves, where enemies are released one at a time: each time a kill drops
/// lifeEnemyCount to or below _enemyNextKillCount, the target is reset one below the live count and the next enemy is let
/// loose.
/// </summary>
public class Scenario209 : Scenario
{
	private PlayFighterManager _playFighterManager;
	private Fighter _player;
	/// <summary>
	/// The live-enemy count that the next kill must reach. It is always set to lifeEnemyCount - 1
	/// right after spawning or releasing. For example, with four spawned it is 3; the first kill
	/// drops the count to 3, which matches, and the target becomes 2.
	/// </summary>
	private int _enemyNextKillCount;

	public Scenario209 ()
	{
	}
	
	public override void ScenarioStart ()
	{
		StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition (true, true, false, true);
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue ();
		DialogueInfo info = _scenario [_scenarioIndex];
		switch (info._dialogue) {
		case ("Step1"):
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneManager planeManager = PlaneManager.instance;
			PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			// This is the only first-wave enemy armed at the start. It spawns one gap ahead of the
			// player at a random corner of Content.CenterSquare and does not keep an interval.
			Fighter enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
			enemy.state = FighterState.Control;
			enemy.Init(false);
			enemy.EnableLauncher(true);
			_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

			enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
			enemy.state = FighterState.Control;
			// The held enemies keep an interval from the player with their launchers off until
			// Step1 or Step2 releases them.
			enemy.SetIntervalPreservation(true, _player);
			enemy.Init(false);
			enemy.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

			enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
			enemy.state = FighterState.Control;
			enemy.SetIntervalPreservation(true, _player);
			enemy.Init(false);
			enemy.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

			enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			// A negative gap index places this enemy behind the player on z.
			enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
			enemy.state = FighterState.Control;
			enemy.SetIntervalPreservation(true, _player);
			enemy.Init(false);
			enemy.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

			this.SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			// With the four enemies above, the target becomes 3.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher(true);
			_playStepFunction = Step1;
			break;
		}
	}

	void Update ()
	{
		if (_playStepFunction == null) 
			return;
		
		// Losing the player ends the mission as a failure after a 2-second delay.
		if (_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario ();
			StepFinish (2f);
			return;
		}
		
		_playStepFunction ();
	}
	
	private void Step1()
	{
		// The check runs every frame, and it matches once per kill, because the target is
		// reset one below the live count right away; several kills in one frame match together.
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) 
		{
			// Zero live enemies means the first wave is cleared. The second wave has five planes:
			// the first is armed, the first three spawn at y = ±25 instead of the CenterSquare
			// height, and the last two spawn two and three gaps out. The target is reset from the
			// new live count, so Step2 takes over without an immediate match.
			if (_playFighterManager.lifeEnemyCount == 0) {
				_playStepFunction = null;
				PlaneManager planeManager = PlaneManager.instance;
				PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				Fighter enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? 25 : -25), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
				enemy.state = FighterState.Control;
				enemy.Init(false);
				enemy.EnableLauncher(true);
				enemy._isPlayDataCalculator = true;
				_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
				
				enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? 25 : -25), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				enemy.state = FighterState.Control;
				enemy.SetIntervalPreservation(true, _player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
				
				enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? 25 : -25), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
				enemy.state = FighterState.Control;
				enemy.SetIntervalPreservation(true, _player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
				
				enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
				enemy.state = FighterState.Control;
				enemy.SetIntervalPreservation(true, _player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
				
				enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
				enemy= planeManager.CreateAIPlane(enemyPlaneInfo, new Vector3((Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x), (Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
				enemy.state = FighterState.Control;
				enemy.SetIntervalPreservation(true, _player);
				enemy.Init(false);
				enemy.EnableLauncher(false);
				_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				_playStepFunction = Step2;
			}else{
				// Not the last kill: the next target is reset first, so later frames wait for
				// another kill.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// Releases whichever fighter is at index 0 of enemys. It turns off interval
				// preservation, arms the launcher and sets _isPlayDataCalculator.
				Fighter enemy = _playFighterManager.enemys[0];

				enemy.SetIntervalPreservation(false);
				enemy.EnableLauncher(true);
				enemy._isPlayDataCalculator = true;
			}
		}
	}

	private void Step2()
	{
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) 
		{
			// The second wave is cleared, so the mission ends as a success after 2 seconds.
			if (_playFighterManager.lifeEnemyCount == 0) {
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
				return;
			}else{
				// Same release as in Step1: a new target one below the live count, then the
				// fighter at index 0 is armed and freed.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false);
				enemy.EnableLauncher(true);
				enemy._isPlayDataCalculator = true;
			}
		}
	}
}
