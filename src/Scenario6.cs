/*
 * Runs a chapter in which three AI enemies are spawned around the player. The chapter succeeds
 * once all of them are down and fails once the player is gone. ScenarioStart caches the fighter
 * manager and enters play. NextPlayStep builds the enemies on the "Step1" dialogue entry and
 * installs Step1 as the per-frame step, which Update then runs. Only the first enemy fires at the
 * start; each handled kill releases the first fighter in the manager's enemy list.
 */
using UnityEngine;

using DuelX;

public class Scenario6 : Scenario
{
  private PlayFighterManager _playFighterManager;

  /// <summary>
  /// Living-enemy count at or below which Step1 reacts. With three enemies it starts at 2.
  /// </summary>
  private int _enemyNextKillCount;

  //----------------------------------------------------------------
  // 章の開始処理を記述
  public override void ScenarioStart()
  {
    // NextPlayStep and Update dereference this field, so ScenarioStart has to run before them.
    _playFighterManager = PlayFighterManager.instance;

    StateBase.SwitchState(GameState.Play);

    Joystick.joystick.SetJoysticCondition(true, true, false, true);
  }

  //------------------------------------------------------------
  // 次のプレイ時の判定の段階に移行する処理を記述
  public override void NextPlayStep()
  {
    DialogueGUI.instance.CloseDialogue();

    //--- 準備---------------------------
    DialogueInfo info = _scenario[_scenarioIndex];

    // Only the "Step1" entry does anything more; any other entry just closes the dialogue.
    switch (info._dialogue)
    {
    case "Step1":
      Fighter player = PlayFighterManager.instance.player;
      CamControl.camControl.camMode = CamMode.Normal;
      player.state = FighterState.Control;

      PlaneManager planeManager = PlaneManager.instance;

      // Random.Range(0, 2) with integer bounds yields 0 or 1, so each axis picks the positive or
      // negative CenterSquare coordinate on its own, giving one of four corners. z is the player's
      // depth plus the gap for 1.
      Fighter enemy = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(1)),
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
      // The mission level chooses one of the three candidate states.
      enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl,
      FighterState.NoControlAttack, FighterState.Control);
      enemy.Init(false);
      enemy.EnableLauncher(true);
      enemy.SetIntervalPreservation(true, player);
      _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

      // Placed like the first enemy but held back: interval preservation is kept against the
      // player and its launcher stays off until Step1 releases it.
      Fighter enemy2 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(1)),
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
      enemy2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl,
      FighterState.NoControlAttack, FighterState.Control);
      enemy2.SetIntervalPreservation(true, player);
      enemy2.Init(false);
      enemy2.EnableLauncher(false);
      _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));

      // Uses plane info 2 instead of 1; otherwise it is held back like the second enemy.
      Fighter enemy3 = planeManager.CreateAIPlane(new PlaneInfo(planeManager.GetPlaneInfo(2)),
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
      enemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl,
      FighterState.NoControlAttack, FighterState.Control);
      enemy3.SetIntervalPreservation(true, player);
      enemy3.Init(false);
      enemy3.EnableLauncher(false);
      _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));

      SetLevelOfDifficultyEnemys(_playFighterManager,false, FighterState.Control);
      // Read after all three AddEnemy calls, so it relies on lifeEnemyCount already counting them:
      // 3 - 1 = 2.
      _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

      player.EnableLauncher(true);
      _playStepFunction = Step1;
      break;
    }
  }

  void Update()
  {
    // Nothing runs until NextPlayStep has installed a step.
    if (_playStepFunction == null) return;

    // The player check comes before the step, so losing the player ends the chapter as a failure
    // even on a frame where the last enemy also fell.
    if (_playFighterManager.player == null)
    {
      _successResult = false;
      SetResultScenario();
      StepFinish(0f);
      return;
    }

    _playStepFunction();
  }

  //--- ステップ1----------
  void Step1()
  {
    // Only acts on the frame the living count reaches or drops below the threshold. Each time the
    // threshold is reset to one below the living count, so each loss is handled once.
    if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
    {
      // Zero living enemies means success; any other count moves the threshold down and releases
      // one held enemy.
      if (_playFighterManager.lifeEnemyCount == 0)
      {
        _successResult = true;
        SetResultScenario();
        StepFinish(1f);
      }
      else
      {
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
        // Releases whichever fighter is first in the manager's list. If two enemies fall in one
        // frame, the count drops by two but only one enemy is released.
        Fighter enemy = _playFighterManager.enemys[0];

        enemy.SetIntervalPreservation(false, null);
        enemy.EnableLauncher(true);
      }
    }
  }
}
