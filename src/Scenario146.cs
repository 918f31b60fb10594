/*
 * Runs waves of single fighters without a timer. When the alive count equals _enemyNextKillCount,
 * Step1 spawns the next fighter while _killCount lasts. After that it switches to Step1_1, which
 * releases the remaining fighters in turn and succeeds once none are alive.
 */
using UnityEngine;
using DuelX;

public class Scenario146 : Scenario
{
    private PlayFighterManager _playFighterManager;            // プレイアクタマネージャ

    private Fighter _player;

    /// <summary>
    /// Six spawns: each decrements before CreateEnemy, running from 6 down to 0.
    /// </summary>
    private int _killCount = 6;

    /// <summary>
    /// Starts at 0, so the first match happens when no enemy is alive.
    /// </summary>
    private int _enemyNextKillCount;

    public Scenario146()
    {
    }

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo info = _scenario[_scenarioIndex];

        switch (info._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                _player.EnableLauncher(true);
                _playStepFunction = Step1;
                break;
        }
    }

    private void Update()
    {
        if (_playStepFunction == null)
        {
            return;
        }

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2.0f);
            return;
        }

        _playStepFunction();
    }

    private void Step1()
    {
        // Exact equality. Example: after a spawn, 1 alive gives a target of 0; when that fighter
        // dies the count is 0, which matches, and the next one spawns.
        if (_playFighterManager.lifeEnemyCount == _enemyNextKillCount)
        {
            if (_killCount == 0)
            {
                // With the spawns used up, difficulty is applied. If any enemy is alive, enemys[0]
                // is released and the target reset. Otherwise the target is left where it matched.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                if (_playFighterManager.lifeEnemyCount > 0)
                {
                    Fighter enemy = _playFighterManager.enemys[0];
                    enemy.SetIntervalPreservation(false, null);
                    enemy.EnableLauncher(true);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                }
                _playStepFunction = Step1_1;
            }
            else
            {
                _killCount--;
                CreateEnemy();
            }
        }
    }

    private void Step1_1()
    {
        // Acts when the alive count falls to or below the target: zero succeeds, otherwise the
        // next first-listed fighter is released.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2.0f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
        }
    }

    private void CreateEnemy()
    {
        PlaneManager planeManager = PlaneManager.instance;

        //プレイヤー以下ティア１が一体で極近接
        PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        // X is ±25 by coin flip, y is a random sign of CenterSquare.y, and z is one gap ahead of
        // the player.
        Vector3 pos = new Vector3(Random.Range(0, 2) != 0 ? 25 : -25,
                                   Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                   _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
        Fighter enemy = planeManager.CreateAIPlane(planeInfo, pos, true, null);
        enemy.state = FighterState.Control;
        enemy.Init(false);
        enemy.EnableLauncher(true);
        _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
        enemy._isPlayDataCalculator = true;
        // Keeps the kill target one below the new alive count, so this fighter's loss triggers
        // Step1 again.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
