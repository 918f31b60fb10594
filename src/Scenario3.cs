/*
 * Runs a timed booster race against one AI plane. NextPlayStep spawns the rival, and Direction
 * shows it and hands over to Step1. Step1 counts down 60 seconds each frame, spends the rival's
 * five boosts as cooldown allows, holds the player's boost while the timer is shown, and decides
 * the result by comparing z positions. FinishArrange restores the booster icon and hides the
 * timer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Scenario3 : Scenario
{
	private PlayFighterManager _playFighterManager;

	private DuelX.Fighter _enemy;

	private DuelX.Fighter _player;

	/// <summary>
	/// Boosts the rival may still use. Once this reaches zero, the player wins as soon as it is
	/// ahead in z.
	/// </summary>
	private int _enemyBoosterCount = 5;

	public Scenario3()
		: base()
	{
	}

	public override void ScenarioStart()
	{
		_playFighterManager = PlayFighterManager.instance;
		DuelX.StateBase.SwitchState(GameState.Play);
		Joystick.joystick.SetJoysticCondition(false, false, true, false);
		_remainTime = 60f;
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		switch (_scenario[_scenarioIndex]._dialogue)
		{
		case "Step1":
			_player = PlayFighterManager.instance.player;
			DuelX.PlayGUI.playGUI.ShowTimeUI(true);
			DuelX.CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			_player.EnableLauncher(false);
			DuelX.AIFighter aIFighter = PlaneManager.instance.CreateAIPlane(new PlaneInfo(PlaneManager.instance.GetPlaneInfo(GetPlaneKind())), new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : (0f - Content.CenterSquare.x), UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : (0f - Content.CenterSquare.y), _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
			aIFighter.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.HitToMove, FighterState.NoControlAttack, FighterState.Control);
			aIFighter.Init(false);
			aIFighter.EnableLauncher(false);
			// The rival's _boosterBreakSelfControl is cleared; Step1 drives its boosts by writing
			// _boostbutton.
			aIFighter._boosterBreakSelfControl = false;
			_playFighterManager.AddEnemy(aIFighter);
			_enemy = aIFighter;
			DuelX.PlayGUI.playGUI.InitEnemyInfoGUI(_playFighterManager.GetPlaneInfoToFighterPlayInfo(aIFighter.planeInfo));
			StartCoroutine(Direction());
			break;
		}
	}

	private void Update()
	{
		if (_playStepFunction == null)
		{
			return;
		}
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

	private IEnumerator Direction()
	{
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		Vector3 targetToCamDir = new Vector3(0f, 0.5f, 1f).normalized;
		cam.SetFiexdCam(_enemy.thisTrans, targetToCamDir, 6f, Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(2f);
		cam.SetStopCam(cam._thisTrans.position, _enemy.thisTrans);
		yield return new WaitForSeconds(1f);
		cam.camMode = CamMode.ZoomInPlay;
		cam.SetTarget(_player);
		_enemy.EnableLauncher(true);
		_playStepFunction = Step1;
		Joystick.joystick._booster.SetSkillEnableEffect(true);
	}

	private void Step1()
	{
		_remainTime -= Time.deltaTime;
		// Clamped at zero so the label never shows a negative time.
		if (_remainTime < 0f)
		{
			_remainTime = 0f;
		}
		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
		if (_remainTime <= 0f)
		{
			// At time-out the win goes to whoever has the greater z, and a tie counts as a loss.
			if (_player.thisTrans.position.z > _enemy.thisTrans.position.z)
			{
				_successResult = true;
			}
			else
			{
				_successResult = false;
			}
			SetResultScenario();
			StepFinish(2f);
		}
		if (_enemyBoosterCount > 0)
		{
			// A boost is spent only when the rival's cooldown is full and its button reads 0; the
			// button is then set to 1.
			if (_enemy.boosterCoolTimePercentage >= 1f)
			{
				if (_enemy._boostbutton == 0f)
				{
					_enemyBoosterCount--;
					_enemy._boostbutton = 1f;
				}
			}
		}
		else if (_enemyBoosterCount == 0 && !_successResult)
		{
			if (_player.thisTrans.position.z > _enemy.thisTrans.position.z)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish(4f);
			}
		}
		if (DuelX.PlayGUI.playGUI._timeUI.activeSelf)
		{
			// While the timer UI is visible, the player's boost button is held every frame.
			_player._boostbutton = 1f;
		}
	}

	public override void FinishArrange()
	{
		Joystick.joystick._booster._iconEffect.enabled = false;
		Joystick.joystick._booster._icon.color = Color.white;
		DuelX.PlayGUI.playGUI.ShowTimeUI(false);
	}
}
