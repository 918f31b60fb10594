/*
 * Runs a timed survival mission with a 300-second limit against repeating three-plane waves. A
 * GArcBackground prefab is loaded at start and destroyed in FinishArrange. Step1 runs from Update
 * while it is set: it counts _remainTime down by the frame delta, shows it, and reports success
 * once it hits zero, while losing the player reports failure. Kills are detected by comparing the
 * manager's lifeEnemyCount with _enemyNextKillCount. A drop releases the first listed enemy, and a
 * wave that is wiped out is rebuilt by CreateEnemy.
 */
using UnityEngine;
using DuelX;

public class Scenario215 : Scenario
{
	private PlayFighterManager	_playFighterManager;
	private DuelX.Fighter		_player;

	private int					_enemyNextKillCount;

	/// <summary>
	/// Instance of the background prefab, kept so FinishArrange can destroy it.
	/// </summary>
	private GameObject			_garc;

	public Scenario215()
		: base()
	{
	}

	public override void ScenarioStart()
	{
		DuelX.StateBase.SwitchState(GameState.Play);

		_playFighterManager	= PlayFighterManager.instance;
		_player				= _playFighterManager.player;

		_remainTime = 300;
		DuelX.PlayGUI.playGUI.ShowTimeUI (true);

		//	ジョイスティック操作可能
		Joystick.joystick.SetJoysticCondition (true, true, true, true);

		_garc	= GameObject.Instantiate (Resources.Load<GameObject> ("Prefab/BackgroundMap/GArcBackground"));
		_garc.GetComponent<GArcBackground> ().SetBackground (BackgroundManager.instance._mapObjBlock);
		// This is a static field, so the player becomes the attack target for the GArcBackground
		// type, not only for this instance.
		GArcBackground._attackTarget = _player;
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();

		DialogueInfo info = _scenario[_scenarioIndex];
		switch (info._dialogue)
		{
		case "Step1":
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;

			CreateEnemy ();

			SetLevelOfDifficultyEnemys (_playFighterManager, false, FighterState.Control);

			// CreateEnemy already set this same value, so recomputing it here only differs if
			// SetLevelOfDifficultyEnemys changed the count.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			_player.EnableLauncher (true);
			_playStepFunction = new EventCall (Step1);
			break;
		}
	}

	private void Update()
	{
		if (_playStepFunction == null) return;

		//	プレイヤー撃墜されたらそこで終了
		if (_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
			return;
		}

		_playStepFunction();
	}

	private void Step1()
	{
		float deltaTime = Time.deltaTime;
		_remainTime -= deltaTime;
		// Clamping to exactly 0 lets the == 0f test below work. For example, 0.01 left and a 0.016
		// frame give -0.006, which is clamped to 0 and ends with success after 1 second.
		if (_remainTime < 0) _remainTime = 0;
		DuelX.PlayGUI.playGUI.SetTimeLabel (_remainTime);
		if (_remainTime == 0f)
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(1f);
			return;
		}

		//	敵のlifeEnemyCountを確認して一つ減っていたら、次の敵を生成する
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if (_playFighterManager.lifeEnemyCount == 0)
			{
				// Rebuilt waves skip SetLevelOfDifficultyEnemys, which runs only in NextPlayStep;
				// CreateEnemy also resets the threshold.
				CreateEnemy ();
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				Fighter enemy01 = _playFighterManager.enemys[0];
				// Enemies two and three spawn as NonControl, so a released enemy is also switched
				// to Control here.
				enemy01.state = FighterState.Control;
				enemy01.SetIntervalPreservation(false, null);
				enemy01.EnableLauncher(true);
				enemy01._isPlayDataCalculator = true;
			}
		}
	}

	public override void FinishArrange()
	{
		DuelX.PlayGUI.playGUI.ShowTimeUI (false);
		GameObject.Destroy(_garc);
	}

	/// <summary>
	/// Builds a three-plane wave. The first enemy spawns at gap 1 with its launcher on. The other
	/// two spawn at gap 2 as NonControl, with interval preservation against the player and
	/// launchers off. x is ±25 and y is ±CenterSquare.y, chosen by coin flips. All three get
	/// _isPlayDataCalculator, and the threshold becomes the new count minus one.
	/// </summary>
	private void CreateEnemy()
	{
		PlaneManager planeManager = PlaneManager.instance;

		PlaneInfo enemy1Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
		Fighter	enemy1 = planeManager.CreateAIPlane
		(
			enemy1Info,
			
			new Vector3
			(
				(Random.Range (0, 2) != 0 ? 25 : -25),
				(Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y),
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (1)
			)
		);
		enemy1.state = FighterState.Control;
		enemy1.Init (false);
		enemy1.EnableLauncher (true);
		_playFighterManager.AddEnemy (enemy1, new FighterPlayInfo (enemy1));
		enemy1._isPlayDataCalculator = true;

		PlaneInfo enemy2Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
		Fighter	enemy2 = planeManager.CreateAIPlane
		(
			enemy2Info,
			
			new Vector3
			(
				(Random.Range (0, 2) != 0 ? 25 : -25),
				(Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y),
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)
			)
		);
		enemy2.state = FighterState.NonControl;
		enemy2.Init (false);
		enemy2.EnableLauncher (false);
		enemy2.SetIntervalPreservation (true, _player);
		_playFighterManager.AddEnemy (enemy2, new FighterPlayInfo (enemy2));
		enemy2._isPlayDataCalculator = true;

		PlaneInfo enemy3Info = new PlaneInfo (planeManager.GetPlaneInfo (GetPlaneKind ()));
		Fighter	enemy3 = planeManager.CreateAIPlane
		(
			enemy3Info,
			
			new Vector3
			(
				(Random.Range (0, 2) != 0 ? 25 : -25),
				(Random.Range (0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y),
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance (2)
			)
		);
		enemy3.state = FighterState.NonControl;
		enemy3.Init (false);
		enemy3.EnableLauncher (false);
		enemy3.SetIntervalPreservation (true, _player);
		_playFighterManager.AddEnemy (enemy3, new FighterPlayInfo (enemy3));
		enemy3._isPlayDataCalculator = true;

		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
	}
}
