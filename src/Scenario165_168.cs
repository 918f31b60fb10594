/*
 * Runs four scripted combat stages, each a Scenario subclass with the same flow: ScenarioStart
 * switches to play and caches the fighter manager and player, NextPlayStep places enemies when the
 * "Step1" dialogue entry comes up and installs Step1 as _playStepFunction, and Update calls that
 * function each frame after checking for a lost player. Each stage stores _enemyNextKillCount as
 * the living-enemy count minus one, so a drop to it marks a kill and the enemy at index 0 is
 * switched to full combat. Scenario165 is a timed survival with delayed respawns, Scenario166
 * chains seven single spawns before a final wave, Scenario167 ends on the timer or a full clear,
 * and Scenario168 ends its timer with a scripted destruction sequence.
 */
using System.Collections;
using DuelX;
using UnityEngine;

/// <summary>
/// Survival stage: the player must last 150 seconds while enemies are activated one by one and a
/// replacement appears 90 seconds after the field is emptied.
/// </summary>
public class Scenario165 : Scenario {

    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    /// <summary>
    /// Kill threshold, set to lifeEnemyCount minus one. Example: three living enemies give 2, and
    /// once one is shot down the count of 2 meets it and triggers the next activation.
    /// </summary>
    private int _enemyNextKillCount;
    /// <summary>
    /// Set while CreateEnemy is waiting or spawning, so calls made during the 90-second wait add no
    /// second enemy.
    /// </summary>
    private bool _isCreateEnemyState;

    public override void ScenarioStart() {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        _remainTime = 150.0f; // up 60f
        PlayGUI.playGUI.ShowTimeUI(true);
        BackgroundManager.instance.SetObstacle(ObstacleKind.GArc); //23.3.3

        GArcBackground._attackTarget = _player; //23.3.17
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    /// <summary>
    /// Only the "Step1" entry does anything beyond closing the dialogue; until it runs,
    /// _playStepFunction is null and Update does nothing.
    /// </summary>
    public override void NextPlayStep() {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo info = _scenario[_scenarioIndex];
        switch (info._dialogue) {
            case "Step1":
            CamControl.camControl.camMode = CamMode.Normal;
            _player.state = FighterState.Control;
            // The coroutine runs synchronously up to its wait, so _isCreateEnemyState is already
            // set here and the first extra enemy comes 90 seconds later.
            StartCoroutine(CreateEnemy());
            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control); //23.3.3
            // If SetLevelOfDifficultyEnemys leaves no enemies the threshold is -1, which the regen
            // check cannot meet until CreateEnemy resets it.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            _player.EnableLauncher(true); //25.10.3
            _playStepFunction = Step1;
            break;
        }
    }

    void Update() {
        if (_playStepFunction == null) return;

        // The defeat check comes before the step function, so losing the player ends the stage
        // with result code 2 even on a frame where the timer would also run out.
        if (_player == null) { //패배!
            //결과 계산.
            _successResult = false;
            SetResultScenario();
            //시나리오 종료.
            StepFinish(2);
            return;
        }
        //공통 작업
        _playStepFunction();
    }

    void Step1() {
        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;
        // Clamping to zero lets the exact equality test below fire. Example: 0.01 s left and a
        // 0.016 s frame give -0.006, clamped to 0, so victory happens that frame.
        if (_remainTime < 0f) _remainTime = 0f;
        PlayGUI.playGUI.SetTimeLabel(_remainTime);
        if (_remainTime == 0f) { //승리!
            _successResult = true;
            //결과 계산.
            SetResultScenario();
            //시나리오 종료.
            StepFinish(1);
            return;
        }

        //적기 리젠 체크
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
            if (_playFighterManager.lifeEnemyCount == 0) {
                // This runs on every frame while the field is empty; the _isCreateEnemyState flag
                // keeps it to one pending spawn, and the spawn itself resets the threshold.
                StartCoroutine(CreateEnemy());
            } else {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                //마지막 1기 남았을 때. 즉시 조종가능하게 바꿔주는 작업
                Fighter fighter = _playFighterManager.enemys[0];
                fighter.state = FighterState.Control;
                fighter.SetIntervalPreservation(false);
                fighter.EnableLauncher(true); //25.10.3
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    public override void FinishArrange() {
        //시나리오 종류 설정
        PlayGUI.playGUI.ShowTimeUI(false);
    }

    /// <summary>
    /// Waits 90 seconds, spawns one enemy in full combat state, registers it with the manager and
    /// resets the threshold to include it; the flag is cleared only after all of that.
    /// </summary>
    IEnumerator CreateEnemy() { //23.2.26 호출하는 부분이 있어서 체크해주도록 변경
        if (_isCreateEnemyState == false) {
            _isCreateEnemyState = true;
            yield return new WaitForSeconds(90.0f); //23.2.25 RT 3에서 시작하는 적기는 90초 뒤에 등장하도록 설정
            PlaneManager plnMgr = PlaneManager.instance;
            PlaneInfo info = new PlaneInfo(plnMgr.GetPlaneInfo(GetPlaneKind()));            
            // Random.Range with integer bounds returns 0 or 1, so x is +25 or -25 and y is plus or
            // minus CenterSquare.y with even odds; z is the player's z plus
            // GetPlaneGapDistance(1).
            Fighter fighter = plnMgr.CreateAIPlane(info, new Vector3(Random.Range(0, 2) != 0 ? 25.0f : -25.0f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true); //23.1.31 위치 조정 + 23.2.7 적기 종류 결정
            fighter.state = FighterState.Control; //시나리오라서 즉시 조종가능하게 한다.
            // The state is set before Init(false) is called.
            fighter.Init(false);
            fighter.EnableLauncher(true); //25.10.3

            //플레이어 관리군에 등록
            _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0)); //이 경우에는 None
            fighter._isPlayDataCalculator = true; //계산 포함 24.2.28
            
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            _isCreateEnemyState = false;
        }
    }
}

/// <summary>
/// Kill stage: seven enemies arrive one at a time, each after the previous one dies, then a
/// difficulty wave is placed and must be wiped out.
/// </summary>
public class Scenario166 : Scenario {
    /// <summary>
    /// Remaining single spawns; it is decremented before each CreateEnemy call.
    /// </summary>
    private int _killCount = 7;
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    /// <summary>
    /// Starts at 0 and is not set in NextPlayStep, so the first Step1 frame with no living enemies
    /// spawns the first single enemy.
    /// </summary>
    private int _enemyNextKillCount;

    public override void ScenarioStart() {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep() {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo info = _scenario[_scenarioIndex];
        switch (info._dialogue) {
            case "Step1":
            CamControl.camControl.camMode = CamMode.Normal;
            _player.state = FighterState.Control;
            _player.EnableLauncher(true);
            
            _playStepFunction = Step1;
            break;
        }
    }

    void Update() {
        if (_playStepFunction == null) return;
        
        if (_playFighterManager.player == null) { //패배!
            //결과 계산.
            _successResult = false;
            SetResultScenario();
            //시나리오 종료.
            StepFinish(2);
            return;
        }

        //공통 작업
        _playStepFunction();
    }

    void Step1() {
         //적기 리젠 체크
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
            // Reached when the seventh single enemy has gone. Example: with one enemy alive the
            // threshold is 0, and its death leaves 0 ≤ 0 with _killCount already 0.
            if (_killCount == 0) {
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control); //23.4.8

                //마지막 1기 남았을 때. 즉시 조종가능하게 바꿔주는 작업
                if (_playFighterManager.lifeEnemyCount > 0) {
                    Fighter fighter = _playFighterManager.enemys[0];
                    fighter.SetIntervalPreservation(false);
                    fighter.EnableLauncher(true); //25.10.3
                    _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                }
                _playStepFunction = Step1_1;
            } else {
                _killCount--;
                // CreateEnemy is synchronous and unguarded; the condition above is true only once
                // per kill, because the spawn raises the threshold again.
                CreateEnemy();
            }
        }
    }

    /// <summary>
    /// Final phase: each kill activates the next enemy, and an empty field ends the stage as a
    /// success with code 2.
    /// </summary>
    void Step1_1() {
        //적기 리젠 체크
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
            if (_playFighterManager.lifeEnemyCount == 0) {
                //결과 계산.
                _successResult = true;
                SetResultScenario();
                //시나리오 종료.
                StepFinish(2);
            } else {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                //마지막 1기 남았을 때. 즉시 조종가능하게 바꿔주는 작업
                Fighter fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false);
                fighter.EnableLauncher(true); //25.10.3
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    /// <summary>
    /// Spawns one enemy ahead of the player in full combat state, registers it with the manager and
    /// moves the threshold to one below the new living count.
    /// </summary>
    void CreateEnemy() {
        PlaneManager plnMgr = PlaneManager.instance;
        PlaneInfo info = new PlaneInfo(plnMgr.GetPlaneInfo(GetPlaneKind())); //구적기
        Fighter fighter = plnMgr.CreateAIPlane(info, new Vector3(Random.Range(0, 2) != 0 ? 25.0f : -25.0f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true); //23.1.31 위치 조정 + 23.2.7 적기 종류 결정
        fighter.state = FighterState.Control; //시나리오라서 즉시 조종가능하게 한다.
        fighter.Init(false);
        fighter.EnableLauncher(true); //25.10.3

        //플레이어 관리군에 등록
        _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0)); //이 경우에는 None
        fighter._isPlayDataCalculator = true; //계산 포함 24.2.28

        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}

/// <summary>
/// Stage won by lasting 180 seconds or by destroying every enemy; four enemies start on the field,
/// one fighting and three held back.
/// </summary>
public class Scenario167 : Scenario {
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    private int _enemyNextKillCount;
    public override void ScenarioStart() {
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        _remainTime = 180.0f; //up 60f
        PlayGUI.playGUI.ShowTimeUI(true);
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep() {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo info = _scenario[_scenarioIndex];
        switch (info._dialogue) {
            case "Step1":
            CamControl.camControl.camMode = CamMode.Normal;
            _player.state = FighterState.Control;
            //arrangement
            PlaneManager plnMgr = PlaneManager.instance;
            PlaneInfo planeInfo = new PlaneInfo(plnMgr.GetPlaneInfo(GetPlaneKind()));
            Fighter fighter = plnMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) != 0 ? 25.0f : -25.0f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true); //23.1.31 위치 조정 + 23.2.7 적기 종류 결정
            fighter.state = FighterState.Control; //시나리오라서 즉시 조종가능하게 한다.
            fighter.Init(false);
            fighter.EnableLauncher(true); //25.10.3

            //플레이어 관리군에 등록
            _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0)); //이 경우에는 None
            fighter._isPlayDataCalculator = true; //계산 포함 24.2.28

            //두 번째 적기
            planeInfo = new PlaneInfo(plnMgr.GetPlaneInfo(GetPlaneKind())); //구적기
            Fighter fighter2 = plnMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) != 0 ? 25.0f : -25.0f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true); //23.1.31 위치 조정 + 23.2.7 적기 종류 결정
            // Held enemies have no control or launcher, keep interval preservation against the
            // player and are left out of play data until the regen check activates them.
            fighter2.state = FighterState.NonControl; //시나리오라서 즉시 조종 X
            fighter2.Init(false);
            fighter2.EnableLauncher(false);
            fighter2.SetIntervalPreservation(true, _player);

            //플레이어 관리군에 등록
            _playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0)); //이 경우에는 None
            fighter2._isPlayDataCalculator = false;

            //세 번째 적기
            planeInfo = new PlaneInfo(plnMgr.GetPlaneInfo(GetPlaneKind())); //구적기
            Fighter fighter3 = plnMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) != 0 ? 25.0f : -25.0f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true); //23.1.31 위치 조정 + 23.2.7 적기 종류 결정
            fighter3.state = FighterState.NonControl; //시나리오라서 즉시 조종 X
            fighter3.Init(false);
            fighter3.EnableLauncher(false);
            fighter3.SetIntervalPreservation(true, _player);

            //플레이어 관리군에 등록
            _playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0)); //이 경우에는 None
            fighter3._isPlayDataCalculator = false;

            //네 번째 적기
            planeInfo = new PlaneInfo(plnMgr.GetPlaneInfo(GetPlaneKind())); //구적기
            // GetPlaneGapDistance gets a negative argument here, unlike the other three spawns.
            Fighter fighter4 = plnMgr.CreateAIPlane(planeInfo, new Vector3(Random.Range(0, 2) != 0 ? 25.0f : -25.0f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true); //23.1.31 위치 조정 + 23.2.7 적기 종류 결정
            fighter4.state = FighterState.NonControl; //시나리오라서 즉시 조종 X
            fighter4.Init(false);
            fighter4.EnableLauncher(false);
            fighter4.SetIntervalPreservation(true, _player);

            //플레이어 관리군에 등록
            _playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty, 0)); //이 경우에는 None
            fighter4._isPlayDataCalculator = false;
            
            //마른 수건 쥐어짜기
            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
            // Taken after SetLevelOfDifficultyEnemys, so any enemies it adds count toward the
            // threshold.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
            _player.EnableLauncher(true); //25.10.3
            _playStepFunction = Step1;
            break;
        }
    }

    void Update() {
        if (_playStepFunction == null) return;
        if (_playFighterManager.player == null) { //패배!
            //결과 계산.
            _successResult = false;
            SetResultScenario();
            //시나리오 종료.
            StepFinish(2);
            return;
        }

        //공통 작업
        _playStepFunction();
    }

    /// <summary>
    /// Two victory paths both finish with code 1: the timer reaching zero or the living count
    /// reaching zero.
    /// </summary>
    void Step1() {
        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;
        if (_remainTime < 0f) _remainTime = 0f;
        PlayGUI.playGUI.SetTimeLabel(_remainTime);
        if (_remainTime == 0f) { //승리!
            _successResult = true;
            //결과 계산.
            SetResultScenario();
            //시나리오 종료.
            StepFinish(1);                 
            return;
        }

        //적기 리젠 체크
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
            //마지막 적기 처리까지 끝나서 진짜 다 사냥한 경우
            if (_playFighterManager.lifeEnemyCount == 0) {
                _successResult = true;
                SetResultScenario();
                StepFinish(1);
            } else {
                //마지막 1기 남았을 때. 즉시 조종가능하게 바꿔주는 작업
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // Activation undoes what held enemies had turned off: interval preservation off,
                // launcher on, control state and play-data counting.
                Fighter fighter = _playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false);
                fighter.EnableLauncher(true); //25.10.3
                fighter.state = FighterState.Control;
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    public override void FinishArrange() {
        PlayGUI.playGUI.ShowTimeUI(false);
    }
}

/// <summary>
/// Timed stage with a special ship: a 5-second camera intro, 180 seconds of fighting against
/// respawning enemy pairs, then a cutscene that destroys a map building before success.
/// </summary>
public class Scenario168 : Scenario {
    private PlayFighterManager _playFighterManager;
    private Fighter _player;
    private int _enemyNextKillCount;

    private Fighter _specialShip;
    /// <summary>
    /// Offset from the first bottom background block where the closing explosions are centred.
    /// </summary>
    private Vector3 _targetPos;
    /// <summary>
    /// Accumulates frame time so TargetEffect spawns one pooled explosion every 0.2 seconds.
    /// </summary>
    private float _currentDelay;

    public override void ScenarioStart() {
        StateBase.SwitchState(GameState.Play);

        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        _remainTime = 180.0f; //up 60f
        PlayGUI.playGUI.ShowTimeUI(true);
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
    }

    public override void NextPlayStep() {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo info = _scenario[_scenarioIndex];
        switch (info._dialogue) {
            case "Step1":
            CamControl.camControl.camMode = CamMode.Normal;
            _player.state = FighterState.Control;
            CreateEnemy();

            PlaneManager plnMgr = PlaneManager.instance;
            
            // The plane info id is passed directly rather than through GetPlaneKind; the ship sits
            // at x 15, level with the centre, at a gap distance of 2.
            _specialShip = plnMgr.CreateAISpecialShip(new PlaneInfo(plnMgr.GetPlaneInfo(127)), new Vector3(15.0f, 0f, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
            _specialShip.state = FighterState.Continue;
            _specialShip.EnableLauncher(false);
            _specialShip.SetIntervalPreservation(true, _player);
            
            //마른 수건 쥐어짜기
            SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

            // Step1 is installed only when Direction finishes, so the timer and the defeat check
            // in Update stay idle during the intro.
            StartCoroutine(Direction());
            break;
        }
    }

    /// <summary>
    /// Holds a fixed camera on the special ship for 2 seconds and a stopped camera facing it for 3,
    /// then returns to the normal player camera and starts Step1 with the player's launcher on.
    /// </summary>
    IEnumerator Direction() {
        CamControl cam = CamControl.camControl;
        Vector3 targetToCamDir = new Vector3(-0.5f, 0.5f, 1.0f);
        cam.SetFiexdCam(_specialShip.thisTrans, targetToCamDir, 30f, Quaternion.LookRotation(-targetToCamDir));
        yield return new WaitForSeconds(2.0f);
        cam.SetStopCam(cam._thisTrans.position, _specialShip.thisTrans);
        yield return new WaitForSeconds(3.0f);
        cam.camMode = CamMode.Normal;
        cam.SetTarget(_player);
        _player.EnableLauncher(true); //25.10.3
        _playStepFunction = Step1;        
    }

    void Update() {
        if (_playStepFunction == null) return;
        
        if (_playFighterManager.player == null) { //패배!
            //결과 계산.
            _successResult = false;
            SetResultScenario();
            //시나리오 종료.
            StepFinish(2);
            return;
        }

        //공통 작업
        _playStepFunction();
    }

    void Step1() {
        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;
        if (_remainTime < 0f) _remainTime = 0f;
        PlayGUI.playGUI.SetTimeLabel(_remainTime);
        // Clearing _playStepFunction makes Update return early from now on, so neither the regen
        // check nor the defeat check runs during the closing cutscene.
        if (_remainTime == 0f) {            
            StartCoroutine(LastDirection());
            _playStepFunction = null;
            return;
        }

        //적기 리젠 체크
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
            if (_playFighterManager.lifeEnemyCount == 0) {
                // An empty field brings a fresh pair from CreateEnemy, which also resets the
                // threshold.
                CreateEnemy();
            } else {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                //마지막 1기 남았을 때. 즉시 조종가능하게 바꿔주는 작업
                Fighter fighter = _playFighterManager.enemys[0];
                fighter.state = FighterState.Control;
                fighter.SetIntervalPreservation(false);
                fighter.EnableLauncher(true); //25.10.3
                fighter._isPlayDataCalculator = true;
            }
        }
    }

    public override void FinishArrange() {
        PlayGUI.playGUI.ShowTimeUI(false);
        // The special ship is destroyed when the stage is arranged for finishing.
        Destroy(_specialShip.gameObject);
    }

    /// <summary>
    /// Closing cutscene: it stops the player's play-data counting, music and scrolling, loads the
    /// Map3 bundle, parks the camera on the map, sinks a building under explosions for 3 seconds,
    /// then restores the player camera and reports success 8 seconds later.
    /// </summary>
    IEnumerator LastDirection() {
        _player._isPlayDataCalculator = false;
        SoundManager.instance.StopBackgroundMusic();
        BackgroundManager.instance.StopBackgroundMove();

        // The yield waits for the bundle check; the background switches to Map3 with no obstacle
        // and fog goes off only when the callback gets true, otherwise the current map stays.
        yield return StartCoroutine(LoadBundle.Instance.LoadAssetBundleMapInitCheck((bool result) => {
            if (result) {
                BackgroundManager.instance.Reset(false, BackgroundKind.Map3, ObstacleKind.Null);
                RenderSettings.fog = false;
            }
        }, BackgroundKind.Map3));

        SoundManager.instance.PlayOneShotBGM(SoundManager.instance._epicDirection);

        CamControl.camControl.SetStopCam(CamControl.camControl._thisTrans.position, null);
        // With the camera parented to the first bottom background block, the localPosition below
        // is measured from that block.
        CamControl.camControl._thisTrans.parent = BackgroundManager.instance._mapObjBlock.bottomBackground[0].transform;
        CamControl.camControl._thisTrans.localPosition = new Vector3(2873.586f, -828.5034f, 1182.625f);

        CamControl.camControl._thisTrans.rotation = Quaternion.LookRotation(new Vector3(-1, -1, -1.5f));
        yield return new WaitForSeconds(1.0f);

        //x=2762.4f, y=-936.2f, z=994.2f
        _targetPos = new Vector3(2762.4f, -936.2f, 994.2f);
        // The child is looked up by its path under the first bottom background block.
        Transform building = BackgroundManager.instance._mapObjBlock.bottomBackground[0].FindChild("Map3/Map3_Ground_Building").transform;
        StartCoroutine(BuildingAnimation(building, 3f));

        // Both effects run 3 seconds, alongside this coroutine's own 3-second wait.
        StartCoroutine(TargetExplosionEffect(3f));
        yield return new WaitForSeconds(3.0f);
        _player.Init(true);

        _specialShip.thisTrans.position = new Vector3(20f, 0f, _player.thisTrans.position.z + 45f);
        // The map block is reset before the camera is unparented and handed back to the player.
        BackgroundManager.instance._mapObjBlock.Reset();
        CamControl.camControl._thisTrans.parent = null;
        if (_player != null) {
            CamControl.camControl.SetTarget(_player);
            CamControl.camControl.camMode = CamMode.Normal;
        }

        yield return new WaitForSeconds(8f);
        
        _successResult = true;
        SetResultScenario();
        StepFinish(0);

        // Fog is turned back on after StepFinish whether or not the load callback turned it off.
        RenderSettings.fog = true;
    }

    /// <summary>
    /// Moves the building down at 10 units per second in world space; over 3 seconds that is about
    /// 30 units. Time is subtracted before each move, so the last frame may overshoot slightly.
    /// </summary>
    IEnumerator BuildingAnimation(Transform building, float time) {
        while (time > 0f) {
            time -= Time.deltaTime;
            building.position += Vector3.down * Time.deltaTime * 10f;
            yield return null;
        }
    }

    /// <summary>
    /// Places one large explosion prefab at the target, destroyed after 5 seconds, then ticks
    /// TargetEffect at the end of every frame until the time runs out.
    /// </summary>
    IEnumerator TargetExplosionEffect(float time) {
        GameObject obj = Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Large_Explosive_Wave"));
        obj.transform.position = BackgroundManager.instance._mapObjBlock.bottomBackground[0].transform.position + _targetPos;
        Object.Destroy(obj, 5f);
        while (time > 0) {
            yield return new WaitForEndOfFrame();
            time -= Time.deltaTime;
            TargetEffect(Time.deltaTime);
        }
    }

    /// <summary>
    /// Example: at 60 frames per second each tick adds about 0.0167, so a pooled explosion appears
    /// roughly every 12 frames, within 100 units of the target, about 15 over the 3 seconds.
    /// </summary>
    void TargetEffect(float deltaTime) {
        _currentDelay += deltaTime;
        if (_currentDelay >= 0.2f) {
            _currentDelay = 0f;
            PoolingSystem.Instance.InstantiateAPS("SpecialShipExplosion", BackgroundManager.instance._mapObjBlock.bottomBackground[0].transform.position + _targetPos + Random.insideUnitSphere * 100f, Quaternion.identity);
        }
    }

    /// <summary>
    /// Spawns a pair: one enemy in full combat at gap distance 1 and one held at gap distance 2
    /// with no control or launcher. Both count toward play data, and the threshold is reset to
    /// cover both.
    /// </summary>
    void CreateEnemy() {
        PlaneManager plnMgr = PlaneManager.instance;
        PlaneInfo info = new PlaneInfo(plnMgr.GetPlaneInfo(GetPlaneKind())); //구적기
        Fighter fighter = plnMgr.CreateAIPlane(info, new Vector3(Random.Range(0, 2) != 0 ? 25.0f : -25.0f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true); //23.1.31 위치 조정 + 23.2.7 적기 종류 결정
        fighter.state = FighterState.Control; //시나리오라서 즉시 조종가능하게 한다.
        fighter.Init(false);
        fighter.EnableLauncher(true); //25.10.3

        //플레이어 관리군에 등록
        _playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0)); //이 경우에는 None
        fighter._isPlayDataCalculator = true; //계산 포함 24.2.28
        
        info = new PlaneInfo(plnMgr.GetPlaneInfo(GetPlaneKind())); //구적기
        Fighter fighter2 = plnMgr.CreateAIPlane(info, new Vector3(Random.Range(0, 2) != 0 ? 25.0f : -25.0f, Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true); //23.1.31 위치 조정 + 23.2.7 적기 종류 결정
        fighter2.state = FighterState.NonControl; //시나리오라서 즉시 조종 X
        fighter2.Init(false);
        fighter2.EnableLauncher(false);
        fighter2.SetIntervalPreservation(true, _player);

        //플레이어 관리군에 등록
        _playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0)); //이 경우에는 None
        fighter2._isPlayDataCalculator = true;
        
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
    }
}
