/*
 * Runs a duel against two ace pilots taken from the actor player table, with only one of them
 * attacking at a time. ScenarioStart caches the manager and player, switches to play and opens the
 * rolling skill slot when the player's plane has that skill. NextPlayStep spawns both aces on
 * "Step1". Update checks the player and then calls Step1, which releases the held ace after the
 * first kill and reports success when none remain. FinishArrange reinitialises the joystick.
 */
using UnityEngine;

public class Scenario18 : Scenario {
    PlayFighterManager _playFighterManager;
    DuelX.Fighter      _player;
    int                _enemyNextKillCount;

    public override void ScenarioStart(){
        _playFighterManager  = PlayFighterManager.instance;
        _player              = _playFighterManager.player;
        DuelX.StateBase   .SwitchState(GameState.Play);
        Joystick.joystick.SetJoysticCondition(true, true, true, true);
        // The Rolling slot is opened only for planes whose skill list includes it; otherwise it
        // stays as SetJoysticCondition left it.
        if(_player.planeInfo.skillKinds.Contains(SkillKind.Rolling)){
            Joystick.joystick.SetSkillSlotIsOpen(SkillKind.Rolling, true);
        }
    }

    public override void NextPlayStep(){
        DialogueGUI.instance.CloseDialogue();

        switch(_scenario[_scenarioIndex]._dialogue){
        case "Step1":
			// This local and the _player field both come from the manager's player. The spawn
			// positions and SetTarget use the field, while the state and launcher changes use the
			// local.
			DuelX.Fighter player = PlayFighterManager.instance.player;
            DuelX.CamControl.camControl.camMode      = CamMode.Normal;
            player.state = FighterState.Control;

            PlaneManager     planeManager     = PlaneManager.instance;
            ActorPlayerManager actorPlayerManager = ActorPlayerManager.instance;
            // Actor entries 4 and 5 supply the two aces. Each one has a PlaneInfo built from its
            // own plane info set back on it before its plane is created.
            var aceinfo1                      = new ActorPlayerInfo(actorPlayerManager.GetActorPlayerInfo(4));
            var planeInfo1                    = new PlaneInfo(aceinfo1.planeInfo);
            aceinfo1.SetPlaneInfo(planeInfo1);
            // Both aces use gap slot 1, so they start at the same z offset and differ only in
            // their random corner.
            var aceplane1                     = planeManager.CreateAIAcePlane(aceinfo1, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                                                                                                           Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
                                                                                                           this._player.thisTrans.position.z
                                                                                                           + Calculator.GetPlaneGapDistance(1)));
            // The ace's state is one of the three given, chosen by the mission level system.
            aceplane1.state            = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                                                                                               FighterState.NoControlAttack,
                                                                                               FighterState.Control);
            aceplane1.Init(false);
            aceplane1.EnableLauncher(true);
            // Only the first ace is aimed at the player here.
            aceplane1.SetTarget(_player);
            this._playFighterManager.AddEnemy(aceplane1, aceinfo1);
            var aceinfo2 = new ActorPlayerInfo(actorPlayerManager.GetActorPlayerInfo(5));
            var planeInfo2                    = new PlaneInfo(aceinfo2.planeInfo);
            aceinfo2.SetPlaneInfo(planeInfo2);
            var aceplane2                     = planeManager.CreateAIAcePlane(aceinfo2, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
                                                                                                           Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
                                                                                                           this._player.thisTrans.position.z
                                                                                                           + Calculator.GetPlaneGapDistance(1)));
            aceplane2.state            = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack,
                                                                                               FighterState.NoControlAttack,
                                                                                               FighterState.Control);
            // The second ace keeps an interval to the player, with its launcher off, until Step1
            // releases it.
            aceplane2.SetIntervalPreservation(true, _player);
            aceplane2.Init(false);
            aceplane2.EnableLauncher(false);
            _playFighterManager.AddEnemy(aceplane2, aceinfo2);

            player.EnableLauncher(true);
            
            _playStepFunction  =  new EventCall(Step1);
            // Two aces alive gives a target of 1. Setting it after the step function is harmless,
            // because Step1 runs only from Update.
            _enemyNextKillCount  = _playFighterManager.lifeEnemyCount - 1;
        break;

        }
    }



    /// <summary>
    /// The player check comes first, so a frame that both kills the last ace and loses the player
    /// ends the mission as lost.
    /// </summary>
    void Update () {
        if(_playStepFunction == null) return;
        if(_playFighterManager.player == null){
            _successResult = false;
            SetResultScenario();
            StepFinish(2f);
            return;
        }
        _playStepFunction();
    }

    void Step1(){
        if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount){
            // Both aces are down.
            if(_playFighterManager.lifeEnemyCount == 0){
                _successResult = true;
                SetResultScenario();
                StepFinish(2f);
            }else{
                // After the first kill, 1 alive gives a target of 0, so the next kill reaches the
                // zero branch.
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

                var plane = _playFighterManager.enemys[0];
                plane.SetIntervalPreservation(false, null);
                plane.EnableLauncher(true);
            }
        }
    }
public override void FinishArrange()
    {
        // Reinitialises the joystick that ScenarioStart configured.
        Joystick.joystick.Init();
    }
}
