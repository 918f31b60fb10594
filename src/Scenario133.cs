/*
 * Runs a single wave of four enemies, triggered by the "Step1" dialogue entry. It fails if the
 * player is lost and succeeds when every enemy is destroyed. One enemy attacks from the start; the
 * other three keep their distance with their launchers off. NextPlayStep installs Step1, which
 * Update runs each frame; after each kill, Step1 releases and arms the enemy at index 0 of the
 * enemy list.
 */
using UnityEngine;

public class Scenario133 : Scenario
{
    private PlayFighterManager _playFighterManager;
    private DuelX.Fighter _player;
    /// <summary>
    /// Live-enemy count at or below which Step1 reacts; after each reaction it becomes the live
    /// count minus 1.
    /// </summary>
    private int _enemyNextKillCount;
    
    /// <summary>
    /// Enters play state, caches the manager and player for NextPlayStep, and sets the joystick
    /// flags.
    /// </summary>
    public override void ScenarioStart()
    {
        DuelX.StateBase.SwitchState(GameState.Play);
        _playFighterManager = PlayFighterManager.instance;
        _player = _playFighterManager.player;
        
        Joystick.joystick.SetJoysticCondition(true, true, false, true);
    }
    
    /// <summary>
    /// Handles only the "Step1" entry; any other entry only closes the dialogue.
    /// </summary>
    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();
        
        DialogueInfo dialogueInfo = this._scenario[this._scenarioIndex];
        string dialogue = dialogueInfo._dialogue;
        if (dialogue != null)
        {
            if (dialogue != "Step1")
            {
                return;
            }
            DuelX.CamControl.camControl.camMode = CamMode.Normal;
            
            _player.state = FighterState.Control;
            PlaneManager planeManager = PlaneManager.instance;
            PlaneInfo planeInfo = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
            // x and y each take the negative or positive CenterSquare component on a separate
            // 50/50 roll, so the enemy starts at one of four corners, placed ahead of the player
            // by the gap for slot 1.
            Vector3 pos = new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1));
            DuelX.Fighter fighter = planeManager.CreateAIPlane(planeInfo, pos, true, null);
            // This is the only enemy that fires from the start.
            fighter.state = FighterState.Control;
            fighter.Init(false);
            fighter.EnableLauncher(true);
            this._playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, string.Empty, 0));
            
            PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
            // This wave uses gap slots 1, 2, 2 and -1 for its four enemies.
            Vector3 position = new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
            DuelX.Fighter fighter2 = planeManager.CreateAIPlane(planeInfo2, position, true, null);
            fighter2.state = FighterState.Control;
            // This enemy keeps its distance with its launcher off until Step1 picks it as
            // enemys[0] after a kill.
            fighter2.SetIntervalPreservation(true, this._player);
            fighter2.Init(false);
            fighter2.EnableLauncher(false);
            this._playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
            
            PlaneInfo planeInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
            Vector3 position2 = new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2));
            DuelX.Fighter fighter3 = planeManager.CreateAIPlane(planeInfo4, position2, true, null);
            fighter3.state = FighterState.Control;
            fighter3.SetIntervalPreservation(true, this._player);
            fighter3.Init(false);
            fighter3.EnableLauncher(false);
            this._playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));
            
            PlaneInfo planeInfo5 = new PlaneInfo(planeManager.GetPlaneInfo(this.GetPlaneKind()));
            Vector3 position3 = new Vector3((UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x), (UnityEngine.Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y), this._player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1));
            DuelX.Fighter fighter4 = planeManager.CreateAIPlane(planeInfo5, position3, true, null);
            fighter4.state = FighterState.Control;
            fighter4.SetIntervalPreservation(true, this._player);
            fighter4.Init(false);
            fighter4.EnableLauncher(false);
            this._playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty, 0));
            
            // Difficulty is applied after all four enemies are registered.
            this.SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
            
            // With 4 enemies alive the threshold is 3, so Step1 first reacts on the first kill.
            this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
            this._player.EnableLauncher(true);
            this._playStepFunction = new EventCall(this.Step1);
        }
    }
    
    /// <summary>
    /// Runs Step1 each frame once it is installed. A missing player records failure and finishes
    /// instead.
    /// </summary>
    private void Update()
    {
        if (_playStepFunction != null)
        {
            if (_playFighterManager.player == null)
            {
                _successResult = false;
                SetResultScenario();
                StepFinish(2f);
            }
            else
            {
                _playStepFunction();
            }
        }
    }
    
    
    /// <summary>
    /// Example: the threshold goes 3, 2, 1, 0 as the live count drops from 4. Each kill above zero
    /// releases and arms enemys[0]. The kill that brings the count to 0 records success and
    /// finishes the step after 2 s.
    /// </summary>
    private void Step1()
    {
        if (this._playFighterManager.lifeEnemyCount <= this._enemyNextKillCount)
        {
            if (this._playFighterManager.lifeEnemyCount == 0)
            {
                this._successResult = true;
                this.SetResultScenario();
                this.StepFinish(2f);
            }
            else
            {
                this._enemyNextKillCount = this._playFighterManager.lifeEnemyCount - 1;
                DuelX.Fighter fighter = this._playFighterManager.enemys[0];
                fighter.SetIntervalPreservation(false, null);
                fighter.EnableLauncher(true);
            }
        }
    }
}
