/*
 * Runs a dogfight against five AI fighters that all carry a rocket-and-flare skill loadout and are
 * released one at a time, with a particle effect following the player. ScenarioStart instantiates
 * the effect. On the "Step1" dialogue entry, NextPlayStep spawns the enemies with every launcher
 * off and starts a five-second, three-stage camera intro. When Direction ends, it arms the player
 * and the first listed enemy and installs Step1. Each frame, Update moves the effect relative to
 * the player and runs Step1, or reports failure once the manager has no player. Step1 releases the
 * next enemy after each kill and reports success at zero. FinishArrange destroys the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DuelX;

public class Scenario103 : Scenario
{
    PlayFighterManager _playFighterManager;
    Fighter _player;
    int _enemyNextKillCount;
    /// <summary>
    /// Instantiated particle effect. Update keeps it at a fixed height, 60 units ahead of the
    /// player, and FinishArrange destroys it.
    /// </summary>
    Transform _explosionEffect;

    public override void ScenarioStart()
    {
        StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        // The prefab is loaded from Resources by path and cloned once each time the scenario
        // starts.
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Particle/WarEffectDirection"));
        _explosionEffect = go.transform;
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        DialogueInfo info = _scenario[_scenarioIndex];

        switch (info._dialogue)
        {
            case "Step1":
                CamControl.camControl.camMode = CamMode.Normal;
                _player.state = FighterState.Control;

                PlaneManager planeManager = PlaneManager.instance;
                // Skill loadout given to every enemy: the first two slots hold a rocket and a
                // flare, and the last two are empty. The same list object is handed to all five
                // PlaneInfo instances.
                List<SkillKind> skillKindList = new List<SkillKind>()
                {
                    SkillKind.Rocket,
                    SkillKind.Flare,
                    SkillKind.Empty,
                    SkillKind.Empty
                };

                {
                    // Each enemy builds a new PlaneInfo from the looked-up plane data and applies
                    // the skills to it before CreateAIPlane receives it.
                    PlaneInfo info1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    info1.SetSkillKinds(skillKindList);

                    // A random CenterSquare corner is chosen per axis, since Random.Range(0, 2) on
                    // ints gives 0 or 1. The depth offsets for the five enemies use gaps 1, 2, 2,
                    // -1 and -2.
                    Fighter enemy = planeManager.CreateAIPlane(info1,
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.Init();
                    // All five enemies start with launchers off, including this one that targets
                    // the player. Direction arms the first listed enemy when the intro ends.
                    enemy.EnableLauncher(false);
                    enemy.SetTarget(_player);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    PlaneInfo info1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    info1.SetSkillKinds(skillKindList);

                    Fighter enemy = planeManager.CreateAIPlane(info1,
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    // The held enemies get SetIntervalPreservation(true, _player), which Step1
                    // clears with (false, null) on release.
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init();
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    PlaneInfo info1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    info1.SetSkillKinds(skillKindList);

                    Fighter enemy = planeManager.CreateAIPlane(info1,
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init();
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    PlaneInfo info1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    info1.SetSkillKinds(skillKindList);

                    Fighter enemy = planeManager.CreateAIPlane(info1,
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)), true);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init();
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                {
                    PlaneInfo info1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
                    info1.SetSkillKinds(skillKindList);

                    Fighter enemy = planeManager.CreateAIPlane(info1,
                    new Vector3(Random.Range(0, 2) == 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, Random.Range(0, 2) == 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)), true);
                    enemy.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
                    enemy.SetIntervalPreservation(true, _player);
                    enemy.Init();
                    enemy.EnableLauncher(false);
                    _playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy, string.Empty, 0));
                }
                // This runs after all five enemies are registered, so it covers the whole list.
                SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

                // For example, with five live enemies this stores 4, so the first kill triggers a
                // release.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                // The player cannot fire during the camera intro; Direction switches the launcher
                // back on at its end.
                _player.EnableLauncher(false);
                StartCoroutine(Direction());

                break;
        }
    }

    void Update()
    {
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
        }
        else
        {
            // Unity's bool conversion of _explosionEffect is false once the object is destroyed,
            // so the effect is moved only while it exists. It tracks the player's x and sits 60
            // units ahead in z, at a fixed y of -70.
            if (_explosionEffect && _player != null)
            {
                _explosionEffect.position = new Vector3(_player.thisTrans.position.x, -70, _player.thisTrans.position.z + 60f);
            }
            _playStepFunction();
        }
    }

    IEnumerator Direction()
    {
       CamControl cam = CamControl.camControl;
       // The camera gets a direction to the right and slightly up, the value 10, and a rotation
       // facing the opposite way, that is, back toward the player. This stage lasts one second.
       Vector3 targetToCamDir = new Vector3(1f, .4f, 0f).normalized;
       cam.SetFiexdCam(_player.transform, targetToCamDir, 10, Quaternion.LookRotation(-targetToCamDir));
       yield return new WaitForSeconds(1f);

       // For the next two seconds the fixed camera moves along a mostly forward, slightly upward
       // direction, with the values 30 and 1.
       cam.SetFixedTargetMove(new Vector3(0, .4f, 1f).normalized, 30, 1f);
       yield return new WaitForSeconds(2f);

       // Freezes the camera where the move left it, with the player's transform still passed, for
       // two more seconds, so the whole intro takes five seconds.
       cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);
       yield return new WaitForSeconds(2f);
       cam.camMode = CamMode.Normal;
       cam.SetTarget(_player);

       // Both the player's launcher and the first listed enemy's launcher are switched on only
       // after the intro.
       _player.EnableLauncher(true);
       _player.state = FighterState.Control;
       _playFighterManager.enemys[0].EnableLauncher(true);

       // Setting the step last keeps Update from running Step1 during the intro, although the
       // effect tracking above it is also skipped until then.
       _playStepFunction = new EventCall(Step1);
    }

    void Step1()
    {
        if (_playFighterManager.lifeEnemyCount > _enemyNextKillCount)
            return;

        // A live count of zero means all enemies are dead, which reports success and ends the
        // releases.
        if (_playFighterManager.lifeEnemyCount == 0)
        {
            _successResult = true;
            SetResultScenario();
            StepFinish(2f); 
        }
        else
        {
            // Sets the threshold one below the live count so the next kill triggers the next
            // release.
            _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

            // Releases whichever fighter is first in the list at this moment by clearing its hold
            // and enabling its launcher.
            Fighter aiFighter = _playFighterManager.enemys[0];
            aiFighter.SetIntervalPreservation(false, null);
            aiFighter.EnableLauncher(true);
        }
    }

    public override void FinishArrange()
    {
        // Destroys the effect created in ScenarioStart; the existence check in Update stops
        // touching it after this.
        Destroy(_explosionEffect.gameObject);
    }
}
