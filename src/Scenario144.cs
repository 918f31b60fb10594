/*
 * Runs a timed stage: a kind-126 fighter is spawned near the player, shown in a scripted camera
 * shot, and the player then fights waves of fighters that CreateEnemy adds. NextPlayStep reacts to
 * the current dialogue entry. Each tick, Update runs whichever step method is held in
 * _playStepFunction. Step1 and Step2 spawn fighters while _killCount lasts, then hand over to
 * Step2_1. Step2_1 releases the remaining fighters one at a time until all are gone or the clock
 * runs out. All step methods share the countdown, _killCount and the kill target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class Scenario144 : Scenario
{
    private PlayFighterManager _playFighterManager;            // プレイアクタマネージャ

    private Fighter _player;

    /// <summary>
    /// Spawns left for Step1 and Step2. Each spawn decrements it first, so the starting 5 gives
    /// five CreateEnemy calls before the switch to Step2_1.
    /// </summary>
    private int _killCount = 5;

    /// <summary>
    /// Alive-enemy count at which the next fighter is released. It is reset to one below the
    /// current alive count whenever the roster changes; for example, 3 alive gives 2, so the next
    /// loss triggers it.
    /// </summary>
    private int _enemyNextKillCount;

    /// <summary>
    /// The kind-126 fighter from Step1, kept so that Step2 can arm it and move the play-data flag
    /// away from it.
    /// </summary>
    private Fighter _specialShip;

    public Scenario144()
    {
    }

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        PlayGUI.playGUI.ShowTimeUI(true);
        // Shared countdown. Direction does not consume it, so Step1 starts from the full 180.
        _remainTime = 180.0f;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        // The dialogue text of the current entry picks the stage to start; any other text does
        // nothing here.
        DialogueInfo info = _scenario[_scenarioIndex];

        switch (info._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(126));
                // Picks one of the four corners of CenterSquare by two coin flips and places the
                // ship two gap distances ahead of the player along z.
                Vector3 pos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                Fighter enemy = planeManager.CreateAIPlane(planeInfo, pos, true, null);
                // NonControl with its launcher off and interval preservation on the player, so it
                // shadows the player without firing until Step2 arms it.
                enemy.state = FighterState.NonControl;
                enemy.Init(false);
                enemy.SetIntervalPreservation(true, _player);
                enemy.SetTarget(_player);
                enemy.EnableLauncher(false);
                _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                _specialShip = enemy;

                // The target counts this ship, so one loss from the current roster triggers it.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Step1 is installed only at the end of Direction, so Update stays idle during the
                // camera sequence.
                StartCoroutine(Direction());
                break;

            case "Step2":
                _specialShip.EnableLauncher(true);
                _specialShip._isPlayDataCalculator = false;
                _player._isPlayDataCalculator = true;
                _playStepFunction = Step2;
                break;
        }
    }

    /// <summary>
    /// Five seconds of scripted camera with the joystick off. The camera fixes on enemys[0], moves,
    /// stops while looking at it, then returns to the player. Only after that does the method arm
    /// the player, give control and install Step1.
    /// </summary>
    private IEnumerator Direction()
    {
        Joystick.joystick.EnableJoystick(false);
        CamControl cam = CamControl.camControl;
        Vector3 targetToCamDir = new Vector3(0.0f, 0.5f, 1.0f).normalized;
        Fighter specialShip = _playFighterManager.enemys[0];
        _player.SetMoveTarget(Vector2.zero);
        cam.SetFiexdCam(specialShip.thisTrans, targetToCamDir, 40.0f, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(1.0f);
        cam.SetFixedTargetMove(new Vector3(0.5f, 0.3f, -1.0f).normalized, 35.0f, 0.8f);
        yield return new WaitForSeconds(1.0f);
        cam.SetStopCam(cam._thisTrans.position, specialShip.transform);
        yield return new WaitForSeconds(2.0f);
        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;
        yield return new WaitForSeconds(1.0f);

        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        _playStepFunction = Step1;
        Joystick.joystick.EnableJoystick(true);
    }

    private void Update()
    {
        // Nothing runs until a step method is installed.
        if (_playStepFunction == null)
        {
            return;
        }

        // Losing the player fails whichever step is active, checked before the step runs.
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
        float dt = Time.deltaTime;
        _remainTime -= dt;
        if (_remainTime < 0.0f)
        {
            _remainTime = 0.0f;
        }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        // Once five seconds of Step1 have passed (180 down to 175), the player's flag is cleared
        // and StepFinish(0.0f) is called. This repeats on every tick for as long as Step1 stays
        // installed.
        if (_remainTime <= 175.0f && _player != null)
        {
            _player._isPlayDataCalculator = false;
            StepFinish(0.0f);
        }

        // While at most one enemy remains, either spawn another fighter or, once the count is
        // spent, switch to the finish phase.
        if (_playFighterManager.lifeEnemyCount <= 1)
        {
            if (_killCount == 0)
            {
                // With the spawns used up, difficulty is applied, the last registered enemy is
                // released to attack and counts for play data, and Step2_1 takes over.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                if (_playFighterManager.lifeEnemyCount > 0)
                {
                    List<Fighter> enemys = _playFighterManager.enemys;
                    Fighter enemy = enemys[enemys.Count - 1];
                    enemy.SetIntervalPreservation(false, null);
                    enemy.EnableLauncher(true);
                    enemy._isPlayDataCalculator = true;
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                }
                _playStepFunction = Step2_1;
            }
            else
            {
                _killCount--;
                CreateEnemy();
            }
        }
    }

    /// <summary>
    /// The same spawn-then-switch logic as Step1, but running against the clock: reaching zero is a
    /// failure. It also puts the released enemy into Control.
    /// </summary>
    private void Step2()
    {
        float dt = Time.deltaTime;
        _remainTime -= dt;
        if (_remainTime < 0.0f)
        {
            _remainTime = 0.0f;
        }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);
        if (_remainTime == 0.0f)
        {
            //失敗
            _successResult = false;
            SetResultScenario();
            StepFinish(1.0f);
            return;
        }

        if (_playFighterManager.lifeEnemyCount <= 1)
        {
            if (_killCount == 0)
            {
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                if (_playFighterManager.lifeEnemyCount > 0)
                {
                    List<Fighter> enemys = _playFighterManager.enemys;
                    Fighter enemy = enemys[enemys.Count - 1];
                    enemy.state = FighterState.Control;
                    enemy.SetIntervalPreservation(false, null);
                    enemy.EnableLauncher(true);
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                }
                _playStepFunction = Step2_1;
            }
            else
            {
                _killCount--;
                CreateEnemy();
            }
        }
    }

    /// <summary>
    /// Final phase. A time-out succeeds only if no enemy is alive; otherwise each loss releases the
    /// next fighter.
    /// </summary>
    private void Step2_1()
    {
        float dt = Time.deltaTime;
        _remainTime -= dt;
        if (_remainTime < 0.0f)
        {
            _remainTime = 0.0f;
        }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        //時間切れなら失敗
        if (_remainTime == 0.0f)
        {
            if (_playFighterManager.lifeEnemyCount > 0)
            {
                _successResult = false;
            }
            else
            {
                _successResult = true;
            }
            SetResultScenario();
            StepFinish(1.0f);
            return;
        }
        //次のキル数チェック
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // Example: 3 alive and a target of 2. One dies, so 2 ≤ 2, the target drops to 1 and
            // the last registered enemy is released. Success is recorded only when the count
            // reaches 0.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2.0f);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                List<Fighter> enemys = _playFighterManager.enemys;
                Fighter enemy = enemys[enemys.Count - 1];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy.state = FighterState.Control;
                enemy._isPlayDataCalculator = true;
            }
        }
    }

    public override void FinishArrange()
    {
        // Hides the countdown shown in ScenarioStart.
        PlayGUI.playGUI.ShowTimeUI(false);
    }

    /// <summary>
    /// Spawns one attacking fighter of the GetPlaneKind type at x ±25 and y ±CenterSquare.y, one
    /// gap ahead of the player. It then resets the kill target to one below the new alive count.
    /// </summary>
    private void CreateEnemy()
    {
        PlaneManager planeManager = PlaneManager.instance;
        PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        Vector3 pos = new Vector3(Random.Range(0, 2) != 0 ? 25f : -25f,
                                   Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                   _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
        Fighter enemy = planeManager.CreateAIPlane(planeInfo, pos, true, null);
        enemy.state = FighterState.Control;
        enemy.Init(false);
        enemy.EnableLauncher(true);
        _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
        enemy._isPlayDataCalculator = true;
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
