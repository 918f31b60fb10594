/*
 * Runs an endurance mission with a count-up timer shown from ScenarioStart. The "Step1" dialogue
 * spawns three enemies, applies SetLevelOfDifficultyEnemys and starts Direction. Direction
 * installs Step2 at once, so the timer and spawning run during its camera sequence; it has every
 * enemy fire a missile event and ends with StepFinish(0f). The "Step2" dialogue starts Direction2,
 * which arms the player after three seconds. Step2 counts time and tops the enemies back up
 * whenever fewer than three are alive. The result is set only when Update finds the player gone,
 * and it is recorded as success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;
using Language;

public class Scenario164 : Scenario
{
    private PlayFighterManager _playFighterManager = null;
    private Fighter _player = null;
    private int _enemyNextKillCount = 0;
    /// <summary>
    /// Elapsed seconds shown on the timer, added up by Step2 from Time.deltaTime.
    /// </summary>
    private float _playTime = 0;

    //=============================================================
    //	Override public function 
    //=============================================================
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        Joystick.joystick.SetJoysticCondition(true, true, false, true);

        PlayGUI.playGUI.ShowTimeUI(true);
        PlayGUI.playGUI.SetTimeLabel(0f);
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
                // The player is put in Control but its launcher stays off here; only Direction2
                // enables it.
                _player._isPlayDataCalculator = false;

                CreateEnemy();
                SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);
                _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);
                // Keeps the target from going below 0 when no enemy is alive.
                if (_enemyNextKillCount < 0)
                {
                    _enemyNextKillCount = 0;
                }

                StartCoroutine(Direction());
                break;
            case "Step2":
                StartCoroutine(Direction2());
                break;
            default:
                break;
        }
    }

    IEnumerator Direction()
    {
        // Installing Step2 before the first yield means Update starts counting time and spawning
        // right away.
        this._playStepFunction = Step2;
        yield return null;
        _player._isPlayDataCalculator = false;

        List<Fighter> enemy = PlayFighterManager.instance.enemys;

        Vector3 targetToCam = new Vector3(0.5f, 1f, 1f);
        // Aims at enemy[2], so this step relies on enemys holding at least three entries by now.
        CamControl.camControl.SetFiexdCam(enemy[2].thisTrans, targetToCam, 15f, Quaternion.LookRotation(targetToCam));
        yield return new WaitForSeconds(1.0f);

        // Each listed enemy fires an AroundPointMissile event; the camera then stays fixed for 3
        // seconds before stopping at its current position.
        string missile = BulletKind.AroundPointMissile.ToString();
        for (int i = 0; i < enemy.Count; i++)
        {
            enemy[i].FireEventMissile(missile, 2, 0.5f, SkillType.Induction);
        }
        yield return new WaitForSeconds(3.0f);

        CamControl.camControl.SetStopCam(CamControl.camControl._thisTrans.position, enemy[2].thisTrans);
        yield return new WaitForSeconds(2.0f);

        CamControl.camControl.SetTarget(_player);
        CamControl.camControl.camMode = CamMode.Normal;
        yield return new WaitForSeconds(4.0f);
        // After ten seconds of camera work (1 + 3 + 2 + 4), StepFinish(0f) advances the dialogue.
        // The player's _isPlayDataCalculator is cleared again on that frame and on the next one.
        StepFinish(0f);
        _player._isPlayDataCalculator = false;
        yield return null;
        _player._isPlayDataCalculator = false; 
    }

    IEnumerator Direction2()
    {
        this._playStepFunction = Step2;
        _player._isPlayDataCalculator = false;
        yield return null;
        _player._isPlayDataCalculator = false;
        // The player stays unable to fire and keeps _isPlayDataCalculator false for three more
        // seconds, then both are switched on.
        yield return new WaitForSeconds(3.0f);
        _player.EnableLauncher(true);
        _player._isPlayDataCalculator = true;
    }

    void Update()
    {
        // シナリオ
        if (this._playStepFunction == null) return;
        if (_playFighterManager.player == null)
        {
            // Losing the player is recorded as success, finished through StepFinish(2f).
            this._successResult = true;
            this.SetResultScenario();
            this.StepFinish(2f);
            return;
        }

        this._playStepFunction();
    }

    void Step2()
    {
        _playTime += Time.deltaTime;
        PlayGUI.playGUI.SetTimeLabel(_playTime);
        // Fewer than three enemies alive triggers one spawn per frame, so the field refills by at
        // most one enemy each frame. The new enemy is armed and counted like those from
        // CreateEnemy.
        if (_playFighterManager.lifeEnemyCount < 3)
        {
            PlaneManager planeManager = PlaneManager.instance;
            PlaneInfo info = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
            Vector3 startPos = new Vector3(Random.Range(0, 2) > 0 ? 25f : -25f, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
            Fighter fighter = planeManager.CreateAIPlane(info, startPos, true);
            fighter.state = FighterState.Control;
            fighter.Init(false);
            fighter.EnableLauncher(true);

            this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

            fighter._isPlayDataCalculator = true;
        }
    }

    //=============================================================
    //	敵キャラ生成
    //=============================================================
    void CreateEnemy()
    {
        // Spawns three armed, counted enemies at random corners: the first at
        // GetPlaneGapDistance(1) from the player's z and the other two at GetPlaneGapDistance(2).
        PlaneManager planeManager = PlaneManager.instance;
        PlaneInfo info = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        Vector3 startPos = new Vector3(Random.Range(0, 2) > 0 ? 25f : -25f, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
        Fighter fighter = planeManager.CreateAIPlane(info, startPos, true);
        fighter.state = FighterState.Control;
        fighter.Init(false);
        fighter.EnableLauncher(true);

        this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

        fighter._isPlayDataCalculator = true;

        planeManager = PlaneManager.instance;
        info = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        startPos = new Vector3(Random.Range(0, 2) > 0 ? 25f : -25f, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
        fighter = planeManager.CreateAIPlane(info, startPos, true);
        fighter.state = FighterState.Control;
        fighter.Init(false);
        fighter.EnableLauncher(true);

        this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

        fighter._isPlayDataCalculator = true;

        planeManager = PlaneManager.instance;
        info = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        startPos = new Vector3(Random.Range(0, 2) > 0 ? 25f : -25f, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
        fighter = planeManager.CreateAIPlane(info, startPos, true);
        fighter.state = FighterState.Control;
        fighter.Init(false);
        fighter.EnableLauncher(true);

        this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

        fighter._isPlayDataCalculator = true;
        _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);
    }

    public override void FinishArrange()
    {
        // Hides the timer shown in ScenarioStart.
        PlayGUI.playGUI.ShowTimeUI(false);
    }
}
