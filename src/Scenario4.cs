/*
 * Sets up a fight against two ace planes that the player wins by destroying both. The "Step1"
 * entry fetches the player, spawns both aces at random corners with launchers off and interval
 * keeping on, records a kill threshold and starts Direction. After a three-second stopped camera,
 * Direction arms the player and enemys[0] and installs Step1, which Update runs each frame unless
 * the player fighter is gone, which is failure. Each kill gives enemys[0] a fresh mission-level
 * state and arms it; zero live enemies is success.
 */
using System.Collections.Generic;
using DuelX;
using UnityEngine;

public class Scenario4 : global::Scenario
{
	/// <summary>
	/// プレイ中のファイター管理者
	/// </summary>
	private PlayFighterManager _playFighterManager;

	/// <summary>
	/// シナリオ準備
	/// </summary>
	public override void ScenarioStart()
	{
		_playFighterManager = PlayFighterManager.instance;
		StateBase.SwitchState(GameState.Play);
        Joystick.joystick.SetJoysticCondition(true, false, true, true);
	}

	/// <summary>
	/// 次のプレイステップに移行
	/// </summary>
	public override void NextPlayStep()
	{
        DialogueGUI.instance.CloseDialogue();
		switch (_scenario[ _scenarioIndex ]._dialogue)
		{
			case "Step1":
			{
                // The player is set here rather than in ScenarioStart, so Direction and Step1
                // depend on this case having run first.
                _player = PlayFighterManager.instance.player;
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

				var planeManager = PlaneManager.instance;
				// Actor entry 1 for the first ace; the second ace uses entry 2.
				var enemyInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(1));

				var enemy = planeManager.CreateAIAcePlane(enemyInfo,
                    new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
				// MissionLevelSystem picks one of three candidate states; Step1 repeats this same
				// call for enemys[0] after each kill.
				enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
				enemy.Init(false);
				enemy.EnableLauncher(false);
                enemy.SetIntervalPreservation(true, _player);
				// Registered with its ActorPlayerInfo rather than a FighterPlayInfo.
				_playFighterManager.AddEnemy(enemy, enemyInfo);

                var targetInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(2));

                var targetEnemy = planeManager.CreateAIAcePlane(targetInfo,
                    new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
                targetEnemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                targetEnemy.Init(false);
                targetEnemy.EnableLauncher(false);
                targetEnemy.SetIntervalPreservation(true, _player);
                // Only the second ace gets the player as a target at spawn; Direction sets the
                // target on enemys[0] later.
                targetEnemy.SetTarget(_player);
                _playFighterManager.AddEnemy(targetEnemy, targetInfo);

                // Two aces alive gives a threshold of 1. The first kill (count 1) trips Step1 and
                // lowers it to 0; the second kill leaves 0 live and succeeds.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                _player.EnableLauncher(false);

                StartCoroutine(Direction());
				break;
			}
			default:
				break;
		}
	}

    void Update ()
    {
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();

            StepFinish(2);
            return;
        }

        _playStepFunction();
    }

    private System.Collections.IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        // Stops the camera at the player's position offset by (5, 5, 40) for three seconds, then
        // switches to normal mode following the player.
        cam.SetStopCam(_player.thisTrans.position + new Vector3(5, 5, 40), _player.thisTrans);
        yield return new WaitForSeconds(3);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        
        var enemy = _playFighterManager.enemys[0];
        enemy.EnableLauncher(true);
        enemy.SetTarget(_player);
        _player.EnableLauncher(true);

        _playStepFunction = Step1;
    }

    private DuelX.Fighter _player;
    private int _enemyNextKillCount;
	private void Step1 ()
    {
        // Fires when the live count falls to or below the threshold, so two kills in one frame go
        // straight to the zero-enemy success branch.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
            if (_playFighterManager.lifeEnemyCount == 0) {
                _successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                var enemy = _playFighterManager.enemys[0];
                enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
            }
        }
    }
}
