/*
 * Runs a timed survival chapter: the player must last 180 seconds against three AI planes and a
 * ground attacker that fires sky mines every two seconds. ScenarioStart enters play, shows the
 * time display, closes skill slots other than defence and evade, and sets the timer. NextPlayStep
 * creates the ground attacker and the planes on "Step1", and Update drives Step1 each frame.
 * Success comes only from the timer running out with the player alive; destroying every plane does
 * not end the chapter. FinishArrange restores the joystick, removes the ground attacker and hides
 * the timer.
 */
using UnityEngine;

using DuelX;

public class Scenario61 : Scenario
{
  private PlayFighterManager _playFighterManager;
  private Fighter _player;
  /// <summary>
  /// Seconds between sky-mine volleys.
  /// </summary>
  private float _skyMineDelay = 2f;

  /// <summary>
  /// Created in NextPlayStep; FinishArrange destroys it only if it was created.
  /// </summary>
  private GroundAttaker _groundEnemy;

  private int _enemyNextKillCount;

  /// <summary>
  /// Seconds since the last volley. It is reset to 0 rather than reduced by the delay, so any
  /// overshoot past the delay is dropped.
  /// </summary>
  private float _currentSkyMineTime;

  //----------------------------------------------------------------
  // 章の開始処理を記述
  public override void ScenarioStart()
  {
    StateBase.SwitchState(GameState.Play);

    _playFighterManager = PlayFighterManager.instance;
    _player = _playFighterManager.player;

    Joystick.joystick.SetJoysticCondition(true, true, true, true);
    PlayGUI.playGUI.ShowTimeUI(true);

    var skills = _player.skills;
    // skills[i] is matched with planeInfo.skillKinds[i] by index, so the two lists are read as
    // being in the same order. Defence and Evade slots are left as they are.
    if (skills.Count > 0)
    {
      for (int i = 0; i < skills.Count; i++)
      {
        if (skills[i].skillType != SkillType.Defence &&
          skills[i].skillType != SkillType.Evade)
        {
          Joystick.joystick.SetSkillSlotIsOpen(_player.planeInfo.skillKinds[i], false);
        }
      }
    }

    // Step1 counts this down from 180 seconds; the label is only updated from there.
    _remainTime = 180f;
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

      // The ground attacker is built from the player and 20f and is the source of the sky mines
      // fired in Step1.
      _groundEnemy = GroundAttaker.Create(_player, 20f);

      PlaneManager planeManager = PlaneManager.instance;
      
      var enemyPlaneInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      // Each axis takes the positive or negative CenterSquare coordinate, because the integer
      // Random.Range(0, 2) returns 0 or 1.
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
      _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));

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
      _playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2, string.Empty, 0));

      var enemyPlaneInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
      // A negative gap, -1, is used for this enemy, unlike the 1 and 2 used above.
      var enemy3 = planeManager.CreateAIPlane(enemyPlaneInfo3,
      new Vector3((Random.Range(0, 2) != 0) ?
      Content.CenterSquare.x : -Content.CenterSquare.x,
      (Random.Range(0, 2) != 0) ?
      Content.CenterSquare.y : -Content.CenterSquare.y,
      _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
      enemy3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
      FighterState.NoControlAttack, FighterState.Control);
      enemy3.SetIntervalPreservation(true, _player);
      enemy3.Init(false);
      enemy3.EnableLauncher(false);
      _playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3, string.Empty, 0));

      SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
      // With three planes the threshold starts at 2.
      _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

      _player.EnableLauncher(true);
      _playStepFunction = Step1;
      break;
    }
  }

  void Update()
  {
    if (_playStepFunction == null) return;

    // If the player is lost before time runs out, the chapter ends as a failure before Step1 runs.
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
    // The timer advances only while Step1 is installed, so dialogue time before NextPlayStep is
    // not counted.
    float delta = Time.deltaTime;
    _remainTime -= delta;

    // Clamped so the label never shows negative time. For example, 0.01 left minus a 0.016 delta
    // gives 0, and the else branch below ends the chapter on that same frame.
    if (_remainTime < 0f) _remainTime = 0f;

    PlayGUI.playGUI.SetTimeLabel(_remainTime);

    if (_remainTime > 0f)
    {
      _currentSkyMineTime += delta;
      if (_currentSkyMineTime >= _skyMineDelay)
      {
        _currentSkyMineTime = 0f;
        // Each volley is its own coroutine, started without waiting for the previous one to
        // finish.
        StartCoroutine(_groundEnemy.SkyMineFire(3));
      }

      // The threshold is reset even after the last kill. Once it is below zero the count can no
      // longer reach it, so nothing more is released.
      if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
      {
        _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
        // Guards the index below, since the list is only read while some enemy is still counted
        // alive.
        if(_playFighterManager.lifeEnemyCount > 0)
        {
          Fighter enemy = _playFighterManager.enemys[0];

          enemy.SetIntervalPreservation(false, null);
          enemy.EnableLauncher(true);
        }
      }
    }
    else
    {
      // Reached only once time is exhausted, so surviving the full 180 seconds is the success
      // condition.
      _successResult = true;
      SetResultScenario();
      StepFinish(1f);
    }
  }

  public override void FinishArrange()
  {
    // Also called when the ground attacker was never created, hence the null check.
    Joystick.joystick.Init();
    if (_groundEnemy != null) Destroy(_groundEnemy.gameObject);
    PlayGUI.playGUI.ShowTimeUI(false);
  }
}
