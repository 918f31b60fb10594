/*
 * Runs a kill sequence in which the player downs enemies spawned one at a time, then faces a group
 * set by SetLevelOfDifficultyEnemys and released one by one. NextPlayStep handles the "Step1"
 * dialogue by giving the player control and installing Step1 as the per-frame handler, which
 * Update then calls every frame. Step1 calls CreateEnemy until _killCount runs out, then hands
 * over to Step1_1, which wins the scenario once no enemies are left. _enemyNextKillCount is shared
 * by all three methods as the live count that marks the next kill.
 */
using UnityEngine;
using DuelX;
using Language;

public class Scenario160 : Scenario
{
    private PlayFighterManager _playFighterManager = null;
    private Fighter _player = null;
    /// <summary>
    /// Live enemy count at which the next kill counts as made; it starts at 0, so Step1 spawns its
    /// first enemy while the live count is 0.
    /// </summary>
    private int _enemyNextKillCount = 0;
    /// <summary>
    /// Single spawns left; from 6, Step1 spawns six enemies (6 down to 0) before it moves to the
    /// group phase.
    /// </summary>
    private int _killCount = 6;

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
                _player.EnableLauncher(true);
                this._playStepFunction = Step1;
                break;
            default:
                break;
        }
    }
        
    void Update()
    {
        // シナリオ
        if (this._playStepFunction == null) return;
        // A missing player ends the scenario as a failure through StepFinish(2f).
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
        // Uses exact equality. Each CreateEnemy call leaves the target one below the live count,
        // so with one enemy alive the target is 0 and the next spawn comes when the count is back
        // to 0.
        if (_playFighterManager.lifeEnemyCount == _enemyNextKillCount)
        {
            if (_killCount == 0)
            {
                // With single spawns used up, the group is added. If nobody is alive afterwards,
                // the target stays equal to the live count of 0, so Step1_1 reports success on its
                // first call.
                SetLevelOfDifficultyEnemys(this._playFighterManager, false, FighterState.Control);
                if (_playFighterManager.lifeEnemyCount > 0)
                {
                    Fighter enemy = _playFighterManager.enemys[0] as Fighter;
                    enemy.SetIntervalPreservation(false, null);
                    enemy.EnableLauncher(true);
                    _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);
                }

                this._playStepFunction = Step1_1;
            }
            else
            {
                _killCount--;
                CreateEnemy();
            }
        }
    }

    //=============================================================
    //	死亡カウント
    //=============================================================
    void Step1_1()
    {
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                // Set the target one below the live count first, so the enemy activated here is
                // counted against the new value.
                _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);
                Fighter enemy = _playFighterManager.enemys[0] as Fighter;
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
                enemy._isPlayDataCalculator = true;
            }
        }
    }

    //=============================================================
    //	敵キャラ生成
    //=============================================================
    void CreateEnemy()
    {
        PlaneManager planeManager = PlaneManager.instance;

        PlaneInfo info = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
        // x is 25 or -25 and y is plus or minus Content.CenterSquare.y, each picked by
        // Random.Range(0, 2), whose integer form returns 0 or 1; z is the player's z plus
        // GetPlaneGapDistance(-1).
        Vector3 startPos = new Vector3(Random.Range(0, 2) > 0 ? 25f : -25f, Random.Range(0, 2) > 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1));
        Fighter fighter = planeManager.CreateAIPlane(info, startPos, true);
        fighter.state = FighterState.Control;
        fighter.Init(false);
        fighter.EnableLauncher(true);

        this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));

        fighter._isPlayDataCalculator = true;

        // Reset after AddEnemy so Step1 waits for this enemy to go.
        _enemyNextKillCount = (_playFighterManager.lifeEnemyCount - 1);
    }
}
