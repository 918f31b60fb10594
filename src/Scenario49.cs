/*
 * Runs a single-stage fight against four AI planes, two named from the ANIGear text and two from
 * BCUGear, each placed at a random corner of Content.CenterSquare with a z offset from the player.
 * Only the first is armed and free; the other three are disarmed and hold their interval to the
 * player. NextPlayStep seeds the kill threshold and installs Step1, which Update calls every frame
 * while the player lives. Step1 releases one waiting plane per kill and wins the mission when none
 * are left. A lost player fails the mission from Update.
 */
using DuelX;
using UnityEngine;

public class Scenario49 : Scenario
{
	PlayFighterManager _playFighterManager;
	Fighter _player;
	/// <summary>
	/// Seeded to 3 for four enemies and lowered by one per kill in Step1.
	/// </summary>
	int _enemyNextKillCount;

	public override void ScenarioStart ()
	{
		StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

    public override void NextPlayStep()
    {
        DialogueGUI.instance.CloseDialogue();

        PlaneManager planeManager = PlaneManager.instance;
        DialogueInfo _dialogueInfo = _scenario[_scenarioIndex];
        switch (_dialogueInfo._dialogue)
        {
            case "Step1":
                {
                    CamControl.camControl.camMode = CamMode.Normal;
                    _player.state = FighterState.Control;

					PlaneInfo planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					// Random.Range(0,2) returns 0 or 1, so each axis takes the positive or
					// negative CenterSquare value with even odds; z is the player's z plus the gap
					// for 1 or -1.
					Fighter firstBack = planeManager.CreateAIPlane(planeInfo1,
                    new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
                    true, null);
                    firstBack.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    firstBack.Init(false);
                    firstBack.SetTarget(_player);
                    // The only plane armed from the start, and the only one with no interval hold.
                    firstBack.EnableLauncher(true);
					_playFighterManager.AddEnemy(firstBack, new FighterPlayInfo(firstBack, TextLanguage.GetText("ANIGear") + 1, 0));

					PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter firstFront = planeManager.CreateAIPlane(planeInfo2,
                    new Vector3(Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
                    Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
                    _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
                    true, null);
                    firstFront.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
                    // Held at an interval and disarmed until Step1 reaches it at index 0.
                    firstFront.SetIntervalPreservation(true, _player);
                    firstFront.Init(false);
                    firstFront.EnableLauncher(false);
					_playFighterManager.AddEnemy(firstFront, new FighterPlayInfo(firstFront, TextLanguage.GetText("ANIGear") + 2, 0));

					PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter secondback = planeManager.CreateAIPlane(planeInfo3,
					new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)),
					true, null);
					secondback.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
					secondback.SetIntervalPreservation(true, _player);
					secondback.Init(false);
					secondback.EnableLauncher(false);
					// Adding an int to the text appends the digit, so the names end in 1 and 2
					// within each group.
					_playFighterManager.AddEnemy(secondback, new FighterPlayInfo(secondback, TextLanguage.GetText("BCUGear") + 1, 0));

					PlaneInfo planeInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter secondfront = planeManager.CreateAIPlane(planeInfo4,
					new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x,
					Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y,
					_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)),
					true, null);
					secondfront.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack, FighterState.NoControlAttack, FighterState.Control);
					secondfront.SetIntervalPreservation(true, _player);
					secondfront.Init(false);
					secondfront.EnableLauncher(false);
					_playFighterManager.AddEnemy(secondfront, new FighterPlayInfo(secondfront, TextLanguage.GetText("BCUGear") + 2, 0));

					// Runs after all four planes are added, so it sees every one of them.
					SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
					// Four alive gives 3, so the very first kill triggers a release.
					_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
					// The player is armed immediately, since this mission has no camera sequence.
					_player.EnableLauncher(true);
					_playStepFunction = Step1;
                }
                break;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (_playStepFunction == null)
            return;

        if (_playFighterManager.player == null)
        {
            _successResult = false;
            SetResultScenario();
            StepFinish(2);
            return;
        }

        _playStepFunction();
	}
    /// <summary>
    /// Every kill sets the target one below the live count and frees enemys[0], which relies on
    /// freed or dead escorts leaving index 0.
    /// </summary>
    void Step1()
    {
        // With four alive, kills take the count to 3, 2 and 1, lowering the threshold to 2, 1 and
        // 0 and releasing enemys[0] each time; the fourth kill reaches 0 and wins.
        if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
        {
            if (_playFighterManager.lifeEnemyCount == 0)
            {
                _successResult = true;
                SetResultScenario();
                StepFinish(2);
            }
            else
            {
                _enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
                Fighter enemy = _playFighterManager.enemys[0];
                enemy.SetIntervalPreservation(false, null);
                enemy.EnableLauncher(true);
            }
        }
    }
}
