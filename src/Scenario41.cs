/*
 * Runs a four-plane fight with a battleship model held at a depth tied to the player. The "Step1"
 * entry spawns the planes, arming and targeting only the first, instantiates the BattleShip prefab
 * and installs Step1 directly. Each frame Update checks for a lost player, which is failure, and
 * then runs Step1. Step1 handles kills through the _enemyNextKillCount threshold and afterwards
 * moves the ship. FinishArrange destroys the ship if one was created.
 */
using DuelX;
using UnityEngine;

public class Scenario41 : global::Scenario
{
    /// <summary>
    /// プレイ中のファイター管理者
    /// </summary>
    private PlayFighterManager _playFighterManager;

    /// <summary>
    /// シナリオ準備
    /// </summary>
    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }
    private DuelX.Fighter _player;
    private int _enemyNextKillCount;
    /// <summary>
    /// Transform of the instantiated ship; null until the "Step1" entry runs, which is why Step1
    /// and FinishArrange check it first.
    /// </summary>
    private Transform _specialShip;
    /// <summary>
    /// Set once to the player's depth plus GetPlaneGapDistance(3) at spawn, then added to the
    /// player's current depth every frame in Step1.
    /// </summary>
    private float _shipDistance;
    /// <summary>
    /// Kept in a field so x 0 and y -35 persist; only z is rewritten each frame.
    /// </summary>
    private Vector3 _shipPosition;
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        switch (_scenario[_scenarioIndex]._dialogue) {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;

                    var planeManager = PlaneManager.instance;

                    PlaneInfo planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    // Each Random.Range(0, 2) is 0 or 1, choosing the sign of x and y
                    // independently; z uses gap arguments 1, -1, -1 and -2 across the four planes.
                    DuelX.Fighter targetEnemy1 = planeManager.CreateAIPlane(planeInfo1, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
                    targetEnemy1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy1.Init(false);
                    // Only the first plane starts armed and targeting the player; the other three
                    // keep an interval with launchers off.
                    targetEnemy1.EnableLauncher(true);
                    targetEnemy1.SetTarget(this._player);
                    this._playFighterManager.AddEnemy(targetEnemy1, new FighterPlayInfo(targetEnemy1, string.Empty, 0));

                    PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter targetEnemy2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true, null);
                    targetEnemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy2.SetIntervalPreservation(true, this._player);
                    targetEnemy2.Init(false);
                    targetEnemy2.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(targetEnemy2, new FighterPlayInfo(targetEnemy2, string.Empty, 0));

                    PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter targetEnemy3 = planeManager.CreateAIPlane(planeInfo3, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true, null);
                    targetEnemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy3.SetIntervalPreservation(true, this._player);
                    targetEnemy3.Init(false);
                    targetEnemy3.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(targetEnemy3, new FighterPlayInfo(targetEnemy3, string.Empty, 0));

                    PlaneInfo planeInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
                    DuelX.Fighter targetEnemy4 = planeManager.CreateAIPlane(planeInfo4, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)), true, null);
                    targetEnemy4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    targetEnemy4.SetIntervalPreservation(true, this._player);
                    targetEnemy4.Init(false);
                    targetEnemy4.EnableLauncher(false);
                    this._playFighterManager.AddEnemy(targetEnemy4, new FighterPlayInfo(targetEnemy4, string.Empty, 0));

                    SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                    // Loads the prefab from Resources and instantiates a new copy each time this
                    // case runs.
                    GameObject specialShip = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Plane/BattleShip"));
                    _specialShip = specialShip.transform;
                    _shipDistance = _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3);
                    _shipPosition = new Vector3(0, -35, 0);
                    _shipPosition.z = _shipDistance;
                    // Initial placement: x 0, y -35, z equal to _shipDistance.
                    _specialShip.position = _shipPosition;

                    // 4 planes gives a threshold of 3, reset one below the live count per kill; none left means success.
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                    // Armed at once, since no camera intro runs here.
                    _player.EnableLauncher(true);

                    _playStepFunction = Step1;
                    break;
                }
            default:
                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null) {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        _playStepFunction();
    }

    private void Step1()
    {
        // Reaching the threshold means at least one kill since the last check; zero live planes
        // reports success.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
            if (_playFighterManager.lifeEnemyCount == 0) {
                _successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else {
                // Any other drop arms the plane now at enemys[0] and ends its interval keeping.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                var enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
            }
        }

        // Runs after the kill check, including on the frame that reports success.
        if (_specialShip != null) {
            // Example: player at z 100 with _shipDistance 300 puts the ship at z 400; only z
            // tracks the player, while x and y stay 0 and -35.
            _shipPosition.z = _player.thisTrans.position.z + _shipDistance;
            _specialShip.position = _shipPosition;
        }
    }

    public override void FinishArrange()
    {
        // The null check covers a finish before the "Step1" entry created the ship.
        if (_specialShip != null)
            GameObject.Destroy(_specialShip.gameObject);
    }
}
