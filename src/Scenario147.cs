/*
 * Runs a 300-second survival stage. Each time the roster empties, a pair of fighters is spawned. A
 * kind-129 special ship holds its interval to the player and is shown in a camera sequence before
 * play starts. Update runs Step1, which ticks the countdown and succeeds at zero. Step1 fails only
 * through player loss. It also releases held fighters or spawns a new pair as enemies die.
 * FinishArrange removes the special ship.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class Scenario147 : Scenario
{
    private PlayFighterManager _playFighterManager;            // プレイアクタマネージャ

    private Fighter _player;

    private int _enemyNextKillCount;

    private Fighter _specialShip;

    public Scenario147()
    {
    }

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        PlayGUI.playGUI.ShowTimeUI(true);
        // Shared with Step1. Direction does not consume it.
        _remainTime = 300.0f;

        Joystick.joystick.SetJoysticCondition(true, true, true, true);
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

                // Spawns the first pair before difficulty is applied, so the difficulty covers
                // them.
                CreateEnemy();

                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                PlaneManager planeManager = PlaneManager.instance;
                // The special ship is created outside AddEnemy at x 15, y 0, two gaps ahead. It is
                // put in Continue with its launcher off and its interval held to the player.
                _specialShip = planeManager.CreateAISpecialShip(new PlaneInfo(planeManager.GetPlaneInfo(129)), new Vector3(15.0f, 0.0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
                _specialShip.state = FighterState.Continue;
                _specialShip.EnableLauncher(false);
                _specialShip.SetIntervalPreservation(true, _player);

                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                // Clamps the target at 0 so that an empty roster still meets the check.
                if (_enemyNextKillCount < 0)
                {
                    _enemyNextKillCount = 0;
                }

                _player.EnableLauncher(true);
                StartCoroutine(Direction());
                break;
        }
    }

    private IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        // Direction vector passed as written; the camera looks back along its negation.
        Vector3 targetToCamDir = new Vector3(-0.5f, 0.5f, 1.0f);
        cam.SetFiexdCam(_specialShip.thisTrans, targetToCamDir, 30.0f, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(2.0f);

        // Five seconds in all: two fixed on the special ship, then three with the camera stopped
        // and looking at it. After that play resumes and Step1 is installed.
        cam.SetStopCam(cam._thisTrans.position, _specialShip.thisTrans);
        yield return new WaitForSeconds(3.0f);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        _player.EnableLauncher(true);
        _playStepFunction = Step1;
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
        float dt = Time.deltaTime;
        _remainTime -= dt;
        if (_remainTime < 0.0f)
        {
            _remainTime = 0.0f;
        }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);
        // Surviving to zero is success; enemies left alive do not matter.
        if (_remainTime == 0.0f)
        {
            //成功
            _successResult = true;
            SetResultScenario();
            StepFinish(1.0f);
            return;
        }

        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                // An empty roster spawns a new pair. CreateEnemy also resets the target.
                CreateEnemy();
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // The held follower at the front of the list is released to attack and put into
                // Control.
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
                enemy.state = FighterState.Control;
            }
        }
    }

    public override void FinishArrange()
    {
        PlayGUI.playGUI.ShowTimeUI(false);
        // The special ship is destroyed here because it is separate from the spawned fighters.
        Destroy(_specialShip.gameObject);
    }

    private void CreateEnemy()
    {
        PlaneManager planeManager = PlaneManager.instance;

        //プレイヤー以下ティア１が一体で極近接
        PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        // The first fighter of each pair is armed, one gap ahead at a random CenterSquare corner.
        Vector3 pos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
        Fighter enemy = planeManager.CreateAIPlane(planeInfo, pos, true, null);
        enemy.state = FighterState.Control;
        enemy.Init(false);
        enemy.EnableLauncher(true);
        enemy._isPlayDataCalculator = true;
        _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

        planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        pos = new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                   Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                   _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
        // The second fighter sits two gaps ahead, holding its interval to the player with its
        // launcher off, until Step1 releases it.
        enemy = planeManager.CreateAIPlane(planeInfo, pos, true, null);
        enemy.state = FighterState.Control;
        enemy.SetIntervalPreservation(true, _player);
        enemy.Init(false);
        enemy.EnableLauncher(false);
        _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

        // With two alive the target becomes 1, so the first loss releases the held fighter.
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
