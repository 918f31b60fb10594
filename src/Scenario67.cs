/*
 * Runs a timed survival scenario with one AI fighter, a bombing effect that follows the player,
 * and a 180-second countdown. ScenarioStart switches to play, creates the effect and shows the
 * timer. On the "Step1" entry, NextPlayStep spawns the enemy, held by interval preservation with
 * its launcher on, and installs Step1. Update fails the scenario if the manager has no player;
 * otherwise it moves the effect and runs Step1, which counts down and succeeds when time runs out.
 * FinishArrange hides the timer and destroys the effect.
 */
using UnityEngine;

public class Scenario67 : Scenario
{
    private PlayFighterManager _playFighterManager;

    private DuelX.Fighter _player = null;      // 自機
    /// <summary>
    /// The single enemy is kept here so that Step1 can change its interval preservation when time
    /// runs out.
    /// </summary>
    private DuelX.Fighter _enemy = null;
    // 爆撃
    private Transform _explosionEffect;

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;

        // 爆撃
        GameObject explosionEffectObject = Instantiate(Resources.Load<GameObject>("Prefab/Particle/WarEffectDirection"));
        _explosionEffect = explosionEffectObject.transform;
        Joystick.joystick.SetJoysticCondition(true, true, true, true);


        DuelX.PlayGUI.playGUI.ShowTimeUI(true);
        // _remainTime is counted down in seconds by Step1.
        _remainTime = 180f;
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue(); // 会話ウィンドウを閉じる
        DialogueInfo diInfo = _scenario[_scenarioIndex];
        switch (diInfo._dialogue)
        {
        case "Step1":
            {
                DuelX.CamControl.camControl.camMode = CamMode.Normal;

                // プレイヤーを制御
                _player.state = FighterState.Control;
                PlaneManager planeManager = PlaneManager.instance;
                PlaneInfo pInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                Vector3 pos1 = new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : -Content.CenterSquare.x,
                                            (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : -Content.CenterSquare.y,
                                            _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1));
                DuelX.Fighter enemy1 = planeManager.CreateAIPlane(pInfo1, pos1);
                // NoControlAttack is passed as both the first and the second candidate state.
                enemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                enemy1.SetIntervalPreservation(true, _player);
                enemy1.Init();
                enemy1.EnableLauncher(true);
                // The display name comes from TextLanguage for the given key; the other scenarios
                // pass an empty string.
                _playFighterManager.AddEnemy(enemy1, new FighterPlayInfo(enemy1, TextLanguage.GetText("BCUGear"), 0));



                _enemy = enemy1;
                _player.EnableLauncher(true);

                _playStepFunction = new EventCall(Step1);
            }
            break;
        }
    }
    void Update()
    {
        if (_playStepFunction == null) return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish();
            return;
        }
        else if (_explosionEffect != null && _player != null)
        {
            // The effect sits at height 50 here, lower than the 70 used in Scenario65 and
            // Scenario66.
            _explosionEffect.position = new Vector3(_player.thisTrans.position.x, 50, _player.thisTrans.position.z + 60);
        }
        _playStepFunction();
    }

    // 目的
    private void Step1()
    {
        // Subtracting Time.deltaTime ties the countdown to real seconds at any frame rate; at 60
        // frames per second, it takes about 10800 frames.
        _remainTime -= Time.deltaTime;
        if (_remainTime <= 0)
        {
            if (_enemy != null)
            {
                // Passes true when _player still tests as present, together with a null target.
                _enemy.SetIntervalPreservation(_player ? true : false, null);
            }
            // Clamping to zero keeps the label below from showing a negative time on the final
            // frame.
            _remainTime = 0.0f;
            _successResult = true;
            SetResultScenario();
            StepFinish();
        }

        //タイマー設定
        DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);

    }

    /// <summary>
    /// Hides the timer shown in ScenarioStart, then destroys the effect instance created there.
    /// </summary>
    public override void FinishArrange()
    {
        // シナリオ終了時の後片付け
        DuelX.PlayGUI.playGUI.ShowTimeUI(false);

        Destroy(_explosionEffect.gameObject);
    }
}
