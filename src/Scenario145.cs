/*
 * Spawns five fighters at once around the player and wins when all are destroyed. NextPlayStep
 * builds the roster on the "Step1" entry: one fighter is armed, and four hold their interval to
 * the player with launchers off. Update runs Step1 each tick and fails on player loss. Step1
 * compares the alive count with _enemyNextKillCount and releases one held fighter per loss until
 * none remain.
 */
using UnityEngine;
using DuelX;

public class Scenario145 : Scenario
{
    private PlayFighterManager _playFighterManager;            // プレイアクタマネージャ

    private Fighter _player;

    /// <summary>
    /// One below the alive count after each roster change; Step1 acts when the count falls to or
    /// below it.
    /// </summary>
    private int _enemyNextKillCount;

    public Scenario145()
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
                // The player gets control here; its launcher is only enabled after every fighter
                // has been spawned.
                _player.state = FighterState.Control;
                PlaneManager planeManager = PlaneManager.instance;

                //プレイヤー以下ティア１が一体で極近接
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Vector3 pos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                           Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
                // This first fighter is the only one spawned armed and without interval
                // preservation, so it attacks at once.
                Fighter enemy = planeManager.CreateAIPlane(planeInfo, pos, true, null);
                enemy.state = FighterState.Control;
                enemy.Init(false);
                enemy.EnableLauncher(true);
                _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                //タゲ追尾後方ティア１を３体
                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // The three followers sit two, two and three gap distances ahead. Each keeps its
                // interval to the player with its launcher off until Step1 releases it.
                pos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                           Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                enemy = planeManager.CreateAIPlane(planeInfo, pos, true, null);
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(true, _player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                pos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                           Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                enemy = planeManager.CreateAIPlane(planeInfo, pos, true, null);
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(true, _player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                pos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                           Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3));
                enemy = planeManager.CreateAIPlane(planeInfo, pos, true, null);
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(true, _player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                //ほぼ等距離後方ティア１を１体
                planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                // The fifth fighter uses a gap distance of -1 and is held the same way as the
                // other three.
                pos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                           Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                           _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1));
                enemy = planeManager.CreateAIPlane(planeInfo, pos, true, null);
                enemy.state = FighterState.Control;
                enemy.SetIntervalPreservation(true, _player);
                enemy.Init(false);
                enemy.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                // Difficulty is applied after all five are registered. The target is then alive
                // minus one, four if all five are alive, so the first loss triggers a release.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                _player.EnableLauncher(true);
                // Installing Step1 lets Update start checking the roster on the next tick.
                _playStepFunction = Step1;
                break;
        }
    }

    private void Update()
    {
        // Idle until NextPlayStep installs Step1.
        if (_playStepFunction == null)
        {
            return;
        }

        // A lost player ends the stage as a failure before Step1 is checked.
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
        // When the alive count falls to or below the target, either finish on zero or wake the next
        // holder and set the target one below the alive count.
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
                // Example: 5 alive and a target of 4. One dies, so 4 ≤ 4, the target becomes 3 and
                // enemys[0] is released. The fighter released is always the first entry in the
                // manager's list.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
            }
        }
    }
}
