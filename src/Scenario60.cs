/*
 * Runs a chapter with four AI enemies of kinds chosen by GetPlaneKind. It succeeds when none are
 * left alive and fails when the player is gone. ScenarioStart enters play and caches the manager
 * and player. NextPlayStep spawns the enemies on the "Step1" entry and installs Step1, which
 * Update calls each frame. One enemy attacks from the start and the rest are released one per
 * handled kill.
 */
using UnityEngine;

using DuelX;

public class Scenario60 : Scenario
{
  private PlayFighterManager _playFighterManager;
  /// <summary>
  /// Cached once in ScenarioStart and used for every spawn position and target, so NextPlayStep
  /// depends on ScenarioStart having run.
  /// </summary>
  private Fighter _player;

  /// <summary>
  /// Living-enemy threshold that triggers Step1; kept one below the count after each reaction.
  /// </summary>
  private int _enemyNextKillCount;

  //----------------------------------------------------------------
  // 章の開始処理を記述
  public override void ScenarioStart()
  {
    StateBase.SwitchState(GameState.Play);

    _playFighterManager = PlayFighterManager.instance;
    // Update still checks the manager's live player, not this cached reference.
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

      PlaneManager planeManager = PlaneManager.instance;

      // GetPlaneKind is called again for each enemy, so the four enemies may be of different
      // kinds.
      var enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      // Each Random.Range(0, 2) returns 0 or 1, choosing the sign of the CenterSquare x and y
      // independently, which gives four possible corners.
      var enemy = planeManager.CreateAIPlane(enemyPlaneInfo,
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
      enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
      FighterState.NoControlAttack, FighterState.Control);
      enemy.Init(false);
      // Only this first enemy gets the player as target and an enabled launcher; the other three
      // start held back.
      enemy.SetTarget(_player);
      enemy.EnableLauncher(true);
      _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

      var enemyPlaneInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      // Gap 2 is used here and for the third enemy, and -1 for the fourth, so the enemies start at
      // different depths relative to the player.
      var enemy2 = planeManager.CreateAIPlane(enemyPlaneInfo2,
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
      enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
      FighterState.NoControlAttack, FighterState.Control);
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
      // A negative gap argument is passed here, unlike the other three enemies.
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
      _playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4, string.Empty, 0));

      // Called after all four AddEnemy calls, so every enemy is already in the manager it
      // receives.
      SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
      // With four enemies the threshold starts at 4 - 1 = 3, and each handled kill resets it to one
      // below the living count.
      _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

      // The player's launcher is enabled only after the enemies exist.
      _player.EnableLauncher(true);
      _playStepFunction = Step1;
      break;
    }
  }

  void Update()
  {
    if (_playStepFunction == null) return;

    // A missing player is checked before the step each frame and ends the chapter as a failure.
    if (_playFighterManager.player == null)
    {
      _successResult = false;
      SetResultScenario();

      // Failure and success both finish with 2f in this chapter.
      StepFinish(2f);
      return;
    }

    _playStepFunction();
  }

  //--- ステップ1----------
  void Step1()
  {
    // Reacts once per drop in the count, because the threshold is reset below the count each
    // time the count reaches or passes it.
    if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
    {
      // Zero living enemies ends the chapter in success; any other count moves the threshold and
      // releases one held enemy.
      if (_playFighterManager.lifeEnemyCount == 0)
      {
        _successResult = true;
        SetResultScenario();

        StepFinish(2f);
      }
      else
      {
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
        // Takes the first list entry. If two enemies die in one frame, the count falls by two but
        // only one enemy is released.
        Fighter enemy = _playFighterManager.enemys[0];

        enemy.SetIntervalPreservation(false, null);
        enemy.EnableLauncher(true);
      }
    }
  }
}
