/*
 * Runs a chapter with four AI enemies that are each registered under a numbered display name. It
 * succeeds when none are left alive and fails when the player is gone. ScenarioStart enters play
 * and caches the manager and player; NextPlayStep spawns the enemies on the "Step1" entry and
 * installs Step1; Update runs it each frame. One enemy attacks at once, and the others are
 * released one per handled kill.
 */
using UnityEngine;

using DuelX;

public class Scenario63 : Scenario
{
  private PlayFighterManager _playFighterManager;
  /// <summary>
  /// Cached in ScenarioStart; NextPlayStep uses it for spawn depth, target and interval
  /// preservation.
  /// </summary>
  private Fighter _player;

  /// <summary>
  /// Starts at 4 - 1 = 3 and is moved to one below the living count whenever Step1 reacts.
  /// </summary>
  private int _enemyNextKillCount;

  //----------------------------------------------------------------
  // 章の開始処理を記述
  public override void ScenarioStart()
  {
    StateBase.SwitchState(GameState.Play);

    _playFighterManager = PlayFighterManager.instance;
    _player = _playFighterManager.player;

    Joystick.joystick.SetJoysticCondition(true, true, false, true);
  }

  //------------------------------------------------------------
  // 次のプレイ時の判定の段階に移行する処理を記述
  public override void NextPlayStep()
  {
    DialogueGUI.instance.CloseDialogue();

    //--- 準備---------------------------
    DialogueInfo info = _scenario[_scenarioIndex];

    switch (info._dialogue)
    {
    case "Step1":
      CamControl.camControl.camMode = CamMode.Normal;
      _player.state = FighterState.Control;
      //--------- 敵1---------
      PlaneManager planeManager = PlaneManager.instance;

      // GetPlaneKind is called per enemy, so each enemy can be a different kind.
      var enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      // Each integer Random.Range(0, 2) yields 0 or 1, choosing the sign of the CenterSquare x and
      // y separately.
      var enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
      enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
      FighterState.NoControlAttack, FighterState.Control);
      enemy.Init(false);
      enemy.EnableLauncher(true);
      enemy.SetTarget(_player);
      // The display name is "BCU ", then the localized "Reconnaissance" text, then the digit 1.
      // The other enemies end in 2, 3 and 4.
      _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Format("BCU {0}1",
      TextLanguage.GetText("Reconnaissance")), 0));
      //--------- 敵2---------
      var enemyPlaneInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      var enemy2 = planeManager.CreateAIPlane(enemyPlaneInfo2,
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
      enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
      FighterState.NoControlAttack, FighterState.Control);
      // Held back against the player with its launcher off until Step1 releases it.
      enemy2.SetIntervalPreservation(true, _player);
      enemy2.Init(false);
      enemy2.EnableLauncher(false);
      _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Format("BCU {0}2",
      TextLanguage.GetText("Reconnaissance")), 0));

      var enemyPlaneInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      var enemy3 = planeManager.CreateAIPlane(enemyPlaneInfo3,
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
      enemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
      FighterState.NoControlAttack, FighterState.Control);
      enemy3.SetIntervalPreservation(true, _player);
      enemy3.Init(false);
      enemy3.EnableLauncher(false);
      _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Format("BCU {0}3",
      TextLanguage.GetText("Reconnaissance")), 0));

      var enemyPlaneInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      // This enemy uses gap -1; the others use 1, 2 and 2.
      var enemy4 = planeManager.CreateAIPlane(enemyPlaneInfo4,
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
      enemy4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
      FighterState.NoControlAttack, FighterState.Control);
      enemy4.SetIntervalPreservation(true, _player);
      enemy4.Init(false);
      enemy4.EnableLauncher(false);
      _playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4, string.Format("BCU {0}4",
      TextLanguage.GetText("Reconnaissance")), 0));

      // Called after all four AddEnemy calls, so every enemy is in the manager passed in.
      SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
      _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

      _player.EnableLauncher(true);
      _playStepFunction = Step1;
      break;
    }
  }

  void Update()
  {
    if (_playStepFunction == null) return;

    // A missing player ends the chapter as a failure before the step can run.
    if (_playFighterManager.player == null)
    {
      _successResult = false;
      SetResultScenario();

      StepFinish(2f);
      return;
    }

    _playStepFunction();
  }

  //--- ステップ1----------
  void Step1()
  {
    // Acts once per drop: after each reaction the threshold sits one below the living count again.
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
        // Releases the first listed enemy. Two kills in one frame still release only one enemy.
        Fighter enemy = _playFighterManager.enemys[0];

        enemy.SetIntervalPreservation(false, null);
        enemy.EnableLauncher(true);
      }
    }
  }
}
