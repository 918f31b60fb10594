/*
 * Runs a timed survival scenario. After the "Step1" entry, enemies arrive in pairs and a new pair
 * spawns whenever the current one is cleared; the scenario succeeds when the 240 s countdown
 * reaches zero and fails if the player is lost. A special ship is created outside the enemy list
 * and framed by the Direction camera sequence, which installs Step1 at its end. Step1 runs each
 * frame from Update: it first ticks the timer, then compares kills with _enemyNextKillCount.
 * FinishArrange hides the timer and destroys the special ship.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scenario132 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    private int _enemyNextKillCount;
    
    /// <summary>
    /// Created in NextPlayStep and destroyed in FinishArrange. It is never passed to AddEnemy.
    /// </summary>
    private DuelX.Fighter _specialShip;
    
    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        
        DuelX.PlayGUI.playGUI.ShowTimeUI(true);
        // Countdown in seconds; Step1 subtracts Time.deltaTime from it each frame.
        _remainTime = 240f;
        
        // Unlike the other kill scenarios, all four joystick flags are true here.
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }
    
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        
        DialogueInfo dialogueInfo = this._scenario[this._scenarioIndex];
        string dialogue = dialogueInfo._dialogue;
        if (dialogue != null)
        {
            if (dialogue == "Step1")
            {
                DuelX.CamControl.camControl.camMode = CamMode.Normal;
                
                _player.state = FighterState.Control;
                EnemyCreate();
                
                // Difficulty is applied only to this first pair. Pairs respawned by Step1 through
                // EnemyCreate do not pass through it.
                this.SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
                
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(125));
                Vector3 position = new Vector3(15, 0, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
                _specialShip = planeManager.CreateAISpecialShip(planeInfo, position, true, null);
                // The special ship does not fire and keeps its distance from the player.
                _specialShip.state = FighterState.Continue;
                _specialShip.EnableLauncher(false);
                _specialShip.SetIntervalPreservation(true, _player);
                StartCoroutine(Direction());
            }
        }
    }
    
    private IEnumerator Direction()
    {
        DuelX.CamControl cam = DuelX.CamControl.camControl;
        // This vector is not normalized (length 1.5). The camera frames the ship from above, to
        // the left and toward +z, with a distance argument of 30.
        Vector3 targetToCamDir = (new Vector3(-0.5f, 0.5f, 1f));
        
        cam.SetFiexdCam(_specialShip.thisTrans, targetToCamDir, 30, Quaternion.LookRotation(-(targetToCamDir)));
        
        yield return new WaitForSeconds(2f);
        
        // After 2 s, the camera stops at its current position, keeps facing the ship, and holds
        // for 3 s.
        cam.SetStopCam(cam._thisTrans.position, _specialShip.thisTrans);
        yield return new WaitForSeconds(3);
        
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        
        _player.EnableLauncher(true);
        
        // The timer and kill checks start only after the camera sequence ends.
        _playStepFunction = new EventCall(Step1);
    }
    
    /// <summary>
    /// Adds a pair of enemies. The first fights at once and is flagged with _isPlayDataCalculator;
    /// the second is NonControl, unarmed and keeps its distance. It then resets the threshold, so 2
    /// alive gives 1.
    /// </summary>
    private void EnemyCreate()
    {
        PlaneManager planeManager = PlaneManager.instance;
        PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
        Vector3 pos = new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
        DuelX.Fighter fighter = planeManager.CreateAIPlane(planeInfo, pos, true, null);
        fighter.state = FighterState.Control;
        fighter.Init(false);
        fighter.EnableLauncher(true);
        fighter._isPlayDataCalculator = true;
        this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
        
        PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
        Vector3 position = new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
        DuelX.Fighter fighter2 = planeManager.CreateAIPlane(planeInfo2, position, true, null);
        fighter2.state = FighterState.NonControl;
        fighter2.Init(false);
        fighter2.EnableLauncher(false);
        fighter2.SetIntervalPreservation(true, this._player);
        this._playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
        
        this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
    }
    
    /// <summary>
    /// Uses _specialShip, which is assigned only when NextPlayStep handles "Step1".
    /// </summary>
    public override void FinishArrange()
    {
        DuelX.PlayGUI.playGUI.ShowTimeUI(false);
        MonoBehaviour.Destroy(this._specialShip.gameObject);
    }
    
    private void Update()
    {
        if (_playStepFunction != null)
        {
            if (_playFighterManager.player == null)
            {
                _successResult = false;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                _playStepFunction();
            }
        }
    }
    
    private void Step1()
    {
        
        #region 残り時間の設定
        
        float dt = Time.deltaTime;
        
        // The clamp keeps the value at exactly 0 once time runs out, which is what makes the
        // equality check below reliable.
        _remainTime -= dt;
        if (_remainTime < 0)
        {
            _remainTime = 0;
        }
        
        DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
        
        // Reaching zero counts as success, and the function returns before any kill handling on
        // that frame.
        if(_remainTime == 0)
        {
            this._successResult = true;
            this.SetResultScenario();
            this.StepFinish(1f);
            return;
        }
        #endregion //残り時間の設定
        
        
        if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount)
        {
            if (this._playFighterManager.lifeEnemyCount == 0)
            {
                // When a pair is cleared, a new one is spawned and EnemyCreate resets the
                // threshold.
                EnemyCreate();
            }
            else
            {
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                DuelX.Fighter fighter = this._playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
                fighter._isPlayDataCalculator = true;
                
                // The state is set to Control because the second enemy of each pair was created as
                // NonControl.
                fighter.state = FighterState.Control;
            }
        }
    }
}
