/*
 * Runs a single-phase scenario against five AI fighters escorting one special ship, with the
 * player keeping its current plane. On the "Step1" dialogue, NextPlayStep spawns the whole group
 * while the player is held in NonControl and disarmed, then starts Direction. Direction drives a
 * scripted camera sequence around the ship, boosts the ship and then the player, and gives the
 * enemies their mission-level states. It then assigns Step1, which Update calls each frame. Step1
 * arms one enemy per kill and turns play-data calculation back on for the last one left; the
 * scenario succeeds when all enemies are down and fails if the player fighter disappears.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class Scenario87 : Scenario
{
    private PlayFighterManager _playFighterManager = null;
    private Fighter _player = null;

    private int _enemyNextKillCount = 0;

    public Scenario87()
    {
    }

    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        //プレイフィイターマネージャーの取得
        _playFighterManager = PlayFighterManager.instance;
        // Unlike the scenarios that re-equip the player, this one keeps the current PlaneInfo and
        // only sets the joystick condition.
        _player = _playFighterManager.player;

        //ゲームパットの初期化
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch (_scenario[_scenarioIndex]._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.NonControl;
                    PlaneManager planeManager = PlaneManager.instance;

                    PlaneInfo enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    // The first two fighters spawn wide at x = -25 and x = +25 with a gap argument
                    // of 2. The next three use the plus-or-minus CenterSquare corners with a gap
                    // argument of 1.
                    Fighter enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(-25,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    // Move targets along x are -10, 10, -4, 0 and 4 for the five fighters in spawn
                    // order. No enemy state is set here; Direction assigns the states after the
                    // intro.
                    enemy.SetMoveTarget(Vector2.right * -10f);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(25,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    enemy.SetMoveTarget(Vector2.right * 10f);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    enemy.SetMoveTarget(Vector2.right * -4f);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    enemy.SetMoveTarget(Vector2.zero);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
                    enemy.SetMoveTarget(Vector2.right * 4f);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

                    // Runs before the ship is added, so the ship is not yet among the manager's
                    // enemies when difficulty is applied.
                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    // The ship uses plane entry 127 via CreateAISpecialShip and is registered with
                    // a display name from the TextLanguage key "NGC_AWACS" instead of an empty
                    // string.
                    enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(127));
                    enemy = planeManager.CreateAISpecialShip(enemyPlaneInfo,
                        new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                        Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                        _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
                    enemy.SetMoveTarget(Vector2.zero);
                    enemy.SetIntervalPreservation(true, _player);
                    // Play-data calculation starts off for the ship; Step1 sets
                    // _isPlayDataCalculator to true only on the enemy that is left alive last.
                    enemy._isPlayDataCalculator = false;
                    enemy.Init(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, TextLanguage.GetText("NGC_AWACS"), 0));
                    // Counted after the ship is added, so the threshold covers all six enemies;
                    // with six alive it starts at 5.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                    _player.EnableLauncher(false);
                    //ステップ終了
                    StartCoroutine(Direction());
                }
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null) { return; }
        //プレイヤーフィイターの生存確認
        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }
        //プレイステップを実行していく
        _playStepFunction();
    }

    /// <summary>
    /// ステップ１は標準移動
    /// </summary>
    private IEnumerator Direction()
    {
        Joystick.joystick.EnableJoystick(false);
        CamControl cam = CamControl.camControl;

        // The intro treats the last entry of this list as the ship and focuses the camera on it.
        System.Collections.Generic.List<Fighter> _enemys = _playFighterManager.enemys;

        // The camera is fixed 25 units from the ship along the normalized (1, 0.2, 0) direction
        // and rotated to look back along it. After 1 second it moves over 1 second to the (0, 0.5,
        // 1) direction.
        cam.SetFiexdCam(_enemys[_enemys.Count - 1].thisTrans, new Vector3(1, 0.2f, 0).normalized, 25f, Quaternion.LookRotation(-new Vector3(1, 0.2f, 0).normalized));
        yield return new WaitForSeconds(1);
        cam.SetFixedTargetMove(new Vector3(0, 0.5f, 1).normalized, 25f, 1f);
        yield return new WaitForSeconds(2);
        // Setting _boostbutton to 1 on the ship, and three seconds later on the player, scripts
        // their boosts during the cutscene.
        _enemys[_enemys.Count - 1]._boostbutton = 1;
        yield return new WaitForSeconds(1);
        // The camera stops at its current position and keeps watching the ship's transform.
        cam.SetStopCam(cam._thisTrans.position, _enemys[_enemys.Count - 1].transform);
        yield return new WaitForSeconds(2);
        _player._boostbutton = 1;
        yield return new WaitForSeconds(1);

        // Starts at 1 so index 0 is handled separately below; the loop also reaches the last
        // entry, so the ship gets a mission-level state too.
        for (int i = 1; i < _enemys.Count; i++)
        {
            _enemys[i].SetIntervalPreservation(true, _player);
            _enemys[i].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
        }

        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);

        // Index 0 is the only enemy armed and explicitly targeted at the player when control
        // returns.
        _enemys[0].state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
        _enemys[0].EnableLauncher(true);
        _enemys[0].SetTarget(_player);

        _player.state = FighterState.Control;
        _player.EnableLauncher(true);
        Joystick.joystick.EnableJoystick(true);
        // Assigned last so Step1 runs only after the player has control and its launcher back.
        _playStepFunction = Step1;

    }

    private void Step1()
    {
        // Each time the live count reaches the threshold, the threshold moves one below the new
        // count and the index 0 enemy is armed.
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
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter nextKillEnemy = _playFighterManager.enemys[0];
                nextKillEnemy.SetIntervalPreservation(false, null);
                nextKillEnemy.EnableLauncher(true);

                // A threshold of 0 means exactly one enemy is left, for example after a kill drops
                // the count from 2 to 1; that survivor gets play-data calculation enabled.
                if (_enemyNextKillCount == 0)
                {
                    nextKillEnemy._isPlayDataCalculator = true;
                }
            }
        }
    }
}
