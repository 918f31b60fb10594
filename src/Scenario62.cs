/*
 * Runs a chapter with five AI enemies, one attacking from the start and four held back against the
 * player. ScenarioStart enters play and caches the manager and player; NextPlayStep spawns the
 * enemies on the "Step1" entry and installs Step1; Update runs that step each frame. Each handled
 * kill releases the first listed enemy. Zero survivors is success, and losing the player is
 * failure.
 */
using UnityEngine;

using DuelX;

public class Scenario62 : Scenario
{
  private PlayFighterManager _playFighterManager;
  private Fighter _player;

  /// <summary>
  /// Starts at 5 - 1 = 4 and is reset to one below the living count after each handled kill.
  /// </summary>
  private int _enemyNextKillCount;
  //----------------------------------------------------------------
  // 章の開始処理を記述
  public override void ScenarioStart()
  {
    StateBase.SwitchState(GameState.Play);

    _playFighterManager = PlayFighterManager.instance;
    // NextPlayStep reads this cached player for every spawn position, so ScenarioStart must run
    // first.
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

    // Only the "Step1" entry spawns anything; other entries just close the dialogue.
    switch (info._dialogue)
    {
    case "Step1":
      CamControl.camControl.camMode = CamMode.Normal;
      _player.state = FighterState.Control;
      //--------- 敵1---------
      PlaneManager planeManager = PlaneManager.instance;

      // GetPlaneKind is called once per enemy, so the kinds can differ between enemies.
      var enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      // Random.Range(0, 2) gives 0 or 1 per axis, so the spawn is one of the four signed
      // CenterSquare corners at the player's depth plus the gap.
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
      // Only the first enemy is given a target and a live launcher.
      enemy.SetTarget(_player);
      _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
      //--------- 敵2---------
      var enemyPlaneInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      var enemy2 = planeManager.CreateAIPlane(enemyPlaneInfo2,
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
      enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
      FighterState.NoControlAttack, FighterState.Control);
      // Held back with interval preservation against the player and no launcher until Step1
      // releases it.
      enemy2.SetIntervalPreservation(true, _player);
      enemy2.Init(false);
      enemy2.EnableLauncher(false);
      _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));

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
      _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));

      var enemyPlaneInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      var enemy4 = planeManager.CreateAIPlane(enemyPlaneInfo4,
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
      enemy4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
      FighterState.NoControlAttack, FighterState.Control);
      enemy4.SetIntervalPreservation(true, _player);
      enemy4.Init(false);
      enemy4.EnableLauncher(false);
      _playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4, string.Empty, 0));
      //--------- 敵5---------
      var enemyPlaneInfo5 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      // The fifth enemy uses gap 3; the others use 1, 1, 2 and 2.
      var enemy5 = planeManager.CreateAIPlane(enemyPlaneInfo5,
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)), true);
      enemy5.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
      FighterState.NoControlAttack, FighterState.Control);
      enemy5.SetIntervalPreservation(true, _player);
      enemy5.Init(false);
      enemy5.EnableLauncher(false);
      _playFighterManager.AddEnemy(enemy5, new FighterPlayInfo(enemy5, string.Empty, 0));

      // Runs after all five AddEnemy calls, so the manager it receives holds every enemy.
      SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
      // Relies on lifeEnemyCount already counting the five enemies just added.
      _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

      _player.EnableLauncher(true);
      _playStepFunction = Step1;
      break;
    }
  }

  void Update()
  {
    if (_playStepFunction == null) return;

    // The player check runs before the step, so a frame that loses both the player and the last
    // enemy counts as a failure.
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
    // If two enemies fall in one frame, the count goes from 5 to 3: 3 is at most 4, so the
    // threshold becomes 2 and only one enemy is released.
    if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
    {
      // Only a count of exactly zero ends the chapter; the threshold never goes below -1 here
      // because this branch finishes instead.
      if (_playFighterManager.lifeEnemyCount == 0)
      {
        _successResult = true;
        SetResultScenario();

        StepFinish(2f);
      }
      else
      {
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
        // Releases the first entry of the manager's list, whichever fighter that is at this
        // moment.
        Fighter enemy = _playFighterManager.enemys[0];

        enemy.SetIntervalPreservation(false, null);
        enemy.EnableLauncher(true);
      }
    }
  }
}
