/*
 * Runs an 80-second race against one AI fighter. The player's boost is held down by the scenario,
 * while the enemy fires its own boost whenever its cooldown is full, up to eight times.
 * NextPlayStep spawns the enemy on "Step1" and starts the Direction coroutine, which shows a short
 * camera shot of the enemy before installing Step1. Step1 counts down the timer, tracks whether
 * the player has been ahead in z, and ends in success once the enemy's boosts are spent and the
 * player leads. When time runs out, the result depends on whether the player ever led.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scenario7 : Scenario
{
	private PlayFighterManager _playFighterManager;

	/// <summary>
	/// Latched true the first time the player's z exceeds the enemy's, and never reset.
	/// </summary>
	private bool _outrun;

	/// <summary>
	/// Boosts the enemy may still fire. The early win check waits until this reaches zero.
	/// </summary>
	private int _enemyBoosterCount = 8;

	private DuelX.Fighter _player;

	private DuelX.Fighter _enemy;

	public override void ScenarioStart()
	{
		_playFighterManager = PlayFighterManager.instance;
		DuelX.StateBase.SwitchState(GameState.Play);
		// The joystick booster is off, so boosting is driven by Step1 instead. Only the defence
		// skill slot is usable.
		Joystick.joystick.SetJoysticCondition(isAttack: true, isSkill: true, isBooster: false, isBreak: false);
		Joystick.joystick.OpenOnlyDefenceSkillTypeSlot();
		DuelX.PlayGUI.playGUI.ShowTimeUI(isShow: true);
		_player = _playFighterManager.player;
		_remainTime = 80f;
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		switch (dialogueInfo._dialogue)
		{
		case "Step1":
		{
			DuelX.Fighter fighter = PlayFighterManager.instance.player;
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			fighter.state = FighterState.Control;
			PlaneManager planeMana = PlaneManager.instance;
			DuelX.AIFighter aIFighter = planeMana.CreateAIPlane(new PlaneInfo(planeMana.GetPlaneInfo(GetPlaneKind())), new Vector3((Random.Range(0, 2) != 0) ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), (Random.Range(0, 2) != 0) ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), fighter.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), true, null);
			aIFighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NonControl, FighterState.NoControlAttack, FighterState.Control);
			aIFighter.Init(false);
			aIFighter.EnableLauncher(false);
			_playFighterManager.AddEnemy(aIFighter, new FighterPlayInfo(aIFighter, TextLanguage.GetText("DarkGear")));
			// Hands the enemy's booster and break use to this script, which triggers the boost
			// through _boostbutton in Step1.
			aIFighter._boosterBreakSelfControl = false;
			_enemy = aIFighter;
			fighter.EnableLauncher(false);
			StartCoroutine(Direction());
			break;
		}
		}
	}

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

	private IEnumerator Direction()
	{
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		// Holds the camera at an offset from the enemy for three seconds before switching to the
		// player view and arming the enemy.
		cam.SetStopCam(_enemy.thisTrans.position + new Vector3(5f, 5f, 40f), _enemy.thisTrans);
		yield return new WaitForSeconds(3f);
		cam.camMode = CamMode.ZoomInPlay;
		cam.SetTarget(_player);
		_enemy.EnableLauncher(true);
		// Step1 is installed only after the camera shot, so the timer does not run during it.
		_playStepFunction = Step1;
		_enemy._isPlayDataCalculator = false;
	}

	private void Step1()
	{
		// The timer is clamped at zero, so the equality test below is reliable. For example, 0.01
		// left minus a 0.016 frame gives -0.006, which becomes 0 and ends the race.
		_remainTime -= Time.deltaTime;
		if (_remainTime < 0f)
		{
			_remainTime = 0f;
		}
		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
		if (_remainTime == 0f)
		{
			_successResult = _outrun;
			SetResultScenario();
			StepFinish(2f);
		}
		else
		{
			if (_enemy != null)
			{
				if (_player.thisTrans.position.z > _enemy.thisTrans.position.z)
				{
					_outrun = true;
				}
				// A boost is spent only when the enemy's cooldown is full. In a frame that spends
				// one, the win check is skipped.
				if (_enemyBoosterCount > 0 && _enemy.boosterCoolTimePercentage >= 1f)
				{
					_enemyBoosterCount--;
					_enemy._boostbutton = 1f;
				}
				else if (_enemyBoosterCount == 0 && !_isScenarioFinish && _player.thisTrans.position.z > _enemy.thisTrans.position.z)
				{
					_successResult = true;
					SetResultScenario();
					StepFinish(4f);
				}
			}
			if (DuelX.PlayGUI.playGUI._timeUI.activeSelf)
			{
				// Keeps the player boosting every frame while the time UI is shown.
				_player._boostbutton = 1f;
			}
		}
	}

	public override void FinishArrange()
	{
		// Hides the timer shown in ScenarioStart.
		DuelX.PlayGUI.playGUI.ShowTimeUI(isShow: false);
	}
}
