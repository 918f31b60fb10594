/*
 * Runs a kill sequence beside a special ship that is added to the enemy list and stays there. The
 * "Step1" dialogue spawns the ship and starts the Direction cutscene, which frames the ship with
 * the camera and only then gives the player control and installs Step1. Step1 spawns seven enemies
 * one at a time while at most the ship is alive, then adds a group from
 * SetLevelOfDifficultyEnemys. Step1_2 releases that group one enemy at a time and, once only the
 * ship may remain, starts LastDirection to record success. Update drives whichever step is
 * installed and fails the scenario if the player is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;
using Language;

public class Scenario161 : Scenario
{
    private PlayFighterManager _playFighterManager = null;
    private Fighter _player = null;
    /// <summary>
    /// Single spawns left; from 7, Step1 makes seven spawns before the group phase, and it then
    /// reuses the field for the value SetLevelOfDifficultyEnemys returns.
    /// </summary>
    private int _killCount = 7;
    private int _enemyNextKillCount = 0;
    /// <summary>
    /// Kept so the cutscene can aim the camera at the ship after it has been registered as an
    /// enemy.
    /// </summary>
    private Fighter _specialShip = null;

    //=============================================================
    //	Override public function 
    //=============================================================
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

        DialogueInfo info = this._scenario[this._scenarioIndex];
        switch (info._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;

                PlaneManager planeManager = PlaneManager.instance;
                // x and y are each plus or minus the matching Content.CenterSquare component,
                // picked by Random.Range(0, 2); z is the player's z plus GetPlaneGapDistance(2).
                Vector3 startPos = new Vector3(Random.Range(0, 2) > 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                PlaneInfo info2 = new PlaneInfo(planeManager.GetPlaneInfo(125));
                Fighter fighter = planeManager.CreateAISpecialShip(info2, startPos, true);
                // The ship starts as NonControl with its launcher off. Because it goes through
                // AddEnemy, Step1 and Step1_2 treat a live count of 1 as no ordinary enemy left.
                fighter.state = FighterState.NonControl;
                fighter.Init(false);
                fighter.SetIntervalPreservation(true, _player);
                fighter.SetTarget(_player);
                fighter.EnableLauncher(false);
                this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

                _specialShip = fighter;
  
                _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);

                StartCoroutine(Direction());
             
                break;
            default:
                break;
        }
    }

    IEnumerator Direction()
    {
        // Input stays off and the player's move target is centred for the whole cutscene. The
        // waits add up to five seconds (1 + 1 + 2 + 1) before control returns.
        Joystick.joystick.EnableJoystick(false);

        CamControl cam = CamControl.camControl;
        Vector3 targetToCamDir = new Vector3(0f, 0.5f, 1f).normalized;
        _player.SetMoveTarget(Vector2.zero);

        cam.SetFiexdCam(_specialShip.thisTrans, targetToCamDir, 40f, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(1.0f);

        cam.SetFixedTargetMove(new Vector3(0.5f, 0.3f, -1f).normalized, 35f, 0.8f);
        yield return new WaitForSeconds(1.0f);

        cam.SetStopCam(cam._thisTrans.position, _specialShip.transform);
        yield return new WaitForSeconds(2.0f);

        cam.SetTarget(_player);
        cam.camMode = CamMode.Normal;

        yield return new WaitForSeconds(1.0f);

        _player.EnableLauncher(true);
        _player.state = FighterState.Control;
        // Update does nothing while _playStepFunction is null, so the kill sequence starts only
        // here, after the camera is back on the player.
        this._playStepFunction = Step1;

        Joystick.joystick.EnableJoystick(true);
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
        // Compares with 1 rather than with the target: a live count of 1 means only the ship
        // remains, so the next spawn comes once the last ordinary enemy is gone.
        if (_playFighterManager.lifeEnemyCount <= 1)
        {
            if (_killCount == 0)
            {
                this._playStepFunction = null;
                // The returned value replaces the spawn counter. When it is positive, the last
                // entry in enemys is switched to Control, has interval preservation turned off and
                // gets its launcher enabled.
                this._killCount = SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);
                if (_killCount > 0)
                {
                    List<Fighter> enemys = _playFighterManager.enemys;
                    Fighter fighter = enemys[enemys.Count - 1];
                    fighter.state = FighterState.Control;
                    fighter.SetIntervalPreservation(false, null);
                    fighter.EnableLauncher(true);
                    fighter._isPlayDataCalculator = true;
                }

                _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);
                // Step1_2 starts with the target one below the live count; for example, the ship
                // plus three group enemies gives 4 and a target of 3.
                this._playStepFunction = Step1_2;

            }
            else
            {                
                _killCount--;
                CreateEnemy();
            }
        }
    }

    void Step1_2()
    {
        // The mission ends once at most the special ship is left alive.
        if (_playFighterManager.lifeEnemyCount <= 1)
        {
            // Clearing the handler before starting LastDirection keeps Update from calling Step1_2
            // again and starting a second coroutine.
            this._playStepFunction = null;
            StartCoroutine(LastDirection());
        }
        else if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);

            List<Fighter> enemys = _playFighterManager.enemys;
            int count = enemys.Count;
            // The count > 1 check leaves a lone remaining entry untouched.
            if (count > 1)
            {
                Fighter fighter = enemys[count - 1];
                fighter.state = FighterState.Control;
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    IEnumerator LastDirection()
    {
        // Input is switched off and the player's _isPlayDataCalculator is cleared one frame before
        // success is recorded with StepFinish(5f).
        Joystick.joystick.EnableJoystick(false);
     
        _player._isPlayDataCalculator = false;
        yield return null;

        _successResult = true;
        SetResultScenario();
        StepFinish(5f);
    }

    //=============================================================
    //	敵キャラ生成
    //=============================================================
    void CreateEnemy()
    {
        PlaneManager planeManager = PlaneManager.instance;
        PlaneInfo info = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        // Same random placement as the ship's, but x is fixed at 25 or -25 and z uses
        // GetPlaneGapDistance(1).
        Vector3 startPos = new Vector3(Random.Range(0, 2) > 0 ? 25f : -25f, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
        Fighter fighter = planeManager.CreateAIPlane(info, startPos, true);
        fighter.state = FighterState.Control;
        fighter.Init(false);
        fighter.EnableLauncher(true);

        this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
        
        fighter._isPlayDataCalculator = true;
        _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);
    }
}
