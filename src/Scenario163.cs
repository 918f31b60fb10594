/*
 * Runs a timed survival mission: the player must last until a 240-second countdown reaches zero
 * while enemies arrive in waves of three. ScenarioStart sets and shows the timer. The "Step1"
 * dialogue spawns the first wave, places a special ship that is never passed to AddEnemy, applies
 * SetLevelOfDifficultyEnemys and starts the Direction camera cutscene, which installs Step1. Step1
 * ticks the timer, wins at zero, releases held enemies one by one and calls CreateEnemy again when
 * the live count reaches zero. FinishArrange hides the timer and destroys the ship.
 */
using UnityEngine;
using System.Collections;
using DuelX;
using Language;

public class Scenario163 : Scenario
{
    private PlayFighterManager _playFighterManager = null;
    private Fighter _player = null;
    private int _enemyNextKillCount = 0;
    private Fighter _specialShip;

    //=============================================================
    //	Override public function 
    //=============================================================
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        // Counted in seconds, since Step1 subtracts Time.deltaTime each frame; the timer only runs
        // once Direction installs Step1.
        _remainTime = 240f;
        PlayGUI.playGUI.ShowTimeUI(true);

        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        DialogueInfo info = this._scenario[this._scenarioIndex];
        switch (info._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;
                CreateEnemy();

                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo info2 = new PlaneInfo(planeManager.GetPlaneInfo(125));
                Vector3 startPos = new Vector3(15f, 0, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                Fighter fighter = planeManager.CreateAISpecialShip(info2, startPos, true);
                // Unlike the wave enemies, the ship is not passed to AddEnemy; FinishArrange
                // destroys it through _specialShip.
                fighter.state = FighterState.Continue;
                fighter.EnableLauncher(false);
                fighter.SetIntervalPreservation(true, _player);
          
                SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);
                _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);

                _specialShip = fighter;

                StartCoroutine(Direction());

                break;
            default:
                break;
        }
    }

    IEnumerator Direction()
    {
        CamControl cam = CamControl.camControl;
        Vector3 targetToCamDir = new Vector3(-0.5f, 0.5f, 1f);

        // The camera holds on the ship for 2 seconds, stops in place for 3 more, then returns to
        // the player.
        cam.SetFiexdCam(_specialShip.thisTrans, targetToCamDir, 30f, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(2.0f);

        cam.SetStopCam(cam._thisTrans.position, _specialShip.thisTrans);
        yield return new WaitForSeconds(3.0f);

        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        _player.EnableLauncher(true);
        // Update is idle while _playStepFunction is null, so the countdown and kill checks start
        // only after the 5-second cutscene.
        this._playStepFunction = Step1;
    }

    void Update()
    {
        // シナリオ
        if (this._playStepFunction == null) return;
        if (_playFighterManager.player == null)
        {
            this._successResult = false;
            this.SetResultScenario();
            this.StepFinish(2f);
            return;
        }

        this._playStepFunction();
    }

    //=============================================================
    //	死亡カウント
    //=============================================================
    void Step1()
    {
        float delta = Time.deltaTime;
        _remainTime -= delta;
        if (_remainTime < 0)
        {
            // Clamping to exactly 0f lets the equality test below detect the end. For example,
            // 0.01 left minus a 0.016 frame gives -0.006, which is clamped to 0.
            _remainTime = 0f;
        }
        PlayGUI.playGUI.SetTimeLabel(_remainTime);

        if (_remainTime == 0)
        {
            // Reaching zero counts as success, and the kill checks are skipped on that frame.
            _successResult = true;
            SetResultScenario();
            this.StepFinish(1f);
        }
        else if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            // With every enemy down, a new wave of three is spawned and CreateEnemy resets the
            // target. Otherwise the first enemy in the list is switched to Control, armed and
            // counted through _isPlayDataCalculator.
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                CreateEnemy();
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0] as Fighter;
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy.state = FighterState.Control;
                enemy._isPlayDataCalculator = true;
            }
        }
    }

    public override void FinishArrange()
    {
        // Hides the timer shown in ScenarioStart and destroys the special ship's whole GameObject.
        PlayGUI.playGUI.ShowTimeUI(false);
        GameObject.Destroy(_specialShip.gameObject);
    }

    //=============================================================
    //	敵キャラ生成
    //=============================================================
    void CreateEnemy()
    {
        PlaneManager planeManager = PlaneManager.instance;
        PlaneInfo info = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        // Each wave's first enemy starts armed and counted. The other two start as NonControl with
        // launchers off, interval preservation on and _isPlayDataCalculator false until Step1
        // releases them.
        Vector3 startPos = new Vector3(Random.Range(0, 2) > 0 ? 25f : -25f, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
        Fighter fighter = planeManager.CreateAIPlane(info, startPos, true);
        fighter.state = FighterState.Control;
        fighter.Init(false);
        fighter.EnableLauncher(true);

        this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

        fighter._isPlayDataCalculator = true;

        PlaneInfo info2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        Vector3 startPos2 = new Vector3(Random.Range(0, 2) > 0 ? 25f : -25f, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
        Fighter fighter2 = planeManager.CreateAIPlane(info2, startPos2, true);
        fighter2.state = FighterState.NonControl;
        fighter2.Init(false);
        fighter2.EnableLauncher(false);
        fighter2.SetIntervalPreservation(true, _player);
        this._playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));

        fighter2._isPlayDataCalculator = false;

        PlaneInfo info3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        Vector3 startPos3 = new Vector3(Random.Range(0, 2) > 0 ? 25f : -25f, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1));
        Fighter fighter3 = planeManager.CreateAIPlane(info3, startPos3, true);
        fighter3.state = FighterState.NonControl;
        fighter3.Init(false);
        fighter3.EnableLauncher(false);
        fighter3.SetIntervalPreservation(true, _player);
        this._playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));

        fighter3._isPlayDataCalculator = false;
        // After the three spawns the target is the live count minus one; for example, 3 alive
        // gives 2, so the first kill triggers a release.
        _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);
    }
}
