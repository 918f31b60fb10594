/*
 * Runs a two-step mission. The first play step spawns one enemy plus any level-based extras, all
 * kept at an interval. Each time an enemy dies, it releases the first remaining enemy to attack,
 * and the step ends when none are left. The second step spawns one more enemy and wins once it is
 * destroyed. Update polls the active step and fails the mission when the player is gone.
 */
using UnityEngine;
using DuelX;

public class Scenario1 : Scenario {
	PlayFighterManager _playFighterManager;

	int _nextEnemyCount;

	public override void ScenarioStart ()
	{
		StateBase.SwitchState(GameState.Play);
		Joystick.joystick.SetJoysticCondition(true, false, false, false);
		_playFighterManager = PlayFighterManager.instance;
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo scenario = _scenario[_scenarioIndex];
		switch( scenario._dialogue )
		{
		case "Step1":
			CamControl.camControl.camMode = CamMode.Normal;
			PlayFighterManager.instance.player.state = FighterState.Control;
			_playFighterManager.player.Init(false);
			_playFighterManager.player.EnableLauncher(true);
			_playStepFunction = Step1;
			CreateEnemy(1);
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);

			// Live count that triggers the next release. Example: 1 enemy plus 2 extras makes 3
			// alive and a threshold of 2. After a kill, the first remaining enemy is released and
			// the threshold drops to 1.
			_nextEnemyCount = _playFighterManager.lifeEnemyCount - 1;
			break;

		case "Step2":
			_playStepFunction = Step2;
			CreateEnemy(1);
			break;
			
		default:
			break;
		}
	}
	
	void Update()
	{
		if(_playStepFunction == null) return;
		
		// This check runs before the step. A lost player ends the scenario as a failure, after a 2
		// second delay.
		if(_playFighterManager.player == null)
		{
			SetResultScenario();
			StepFinish(2f);
			return;
		}

		_playStepFunction();
	}
	
	void Step1()
	{
		if(_playFighterManager.lifeEnemyCount <= _nextEnemyCount)
		{
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				StepFinish(1f);
			}
			else
			{
				_nextEnemyCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter fighter = _playFighterManager.enemys[0];
				fighter.SetIntervalPreservation(false, null);
				fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.Continue, FighterState.HitToMove, FighterState.Control);
				fighter.EnableLauncher(true);
			}
		}
	}

	void Step2()
	{
		if(_playFighterManager.lifeEnemyCount == 0)
		{
			_successResult = true;
			_playStepFunction = null;
			SetResultScenario();
			StepFinish(2f);
		}
	}

	/// <summary>
	/// Spawns one enemy at a random corner of the center square, offset in Z from the player by the
	/// gap for dirGap, with a level-dependent state and its launcher on.
	/// </summary>
	void CreateEnemy(int dirGap)
	{
		Fighter fighter = PlaneManager.instance.CreateAIPlane(new PlaneInfo(PlaneManager.instance.GetPlaneInfo(GetPlaneKind())), 
		                                                      new Vector3(Random.Range(0, 2)!=0?Content.CenterSquare.x:-Content.CenterSquare.x, 
		                                                                  Random.Range(0, 2)!=0?Content.CenterSquare.y:-Content.CenterSquare.y, 
		                                                                  PlayFighterManager.instance.player.thisTrans.position.z+Calculator.GetPlaneGapDistance(dirGap)), true);
		fighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.Continue, FighterState.HitToMove, FighterState.Control);
		fighter.Init(false);
		fighter.EnableLauncher(true);
		fighter.SetIntervalPreservation(true, _playFighterManager.player);
		_playFighterManager.AddEnemy(fighter);
	}
}
