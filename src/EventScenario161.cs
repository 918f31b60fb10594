/*
 * Runs a scripted chase on the "Step1" dialogue entry. A coroutine takes control of the player and
 * makes sure a special ship exists as the target, then fires an event missile at it and applies
 * two boosts. It then waits for that ship to be gone. Only after that does it install Step1 as the
 * poller, which Update calls every frame until the message box is hidden and the step is finished.
 */
using System.Collections;
using DuelX;
using UnityEngine;

public class EventScenario161 : Scenario
{
	public override void ScenarioStart()
	{
		PlayResultView.Instance._view.SetActive(false);  // 게임시작 영상 OFF
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		switch (dialogueInfo._dialogue)
		{
			case "Step1":
				StartCoroutine(Direction());
				break;
		}
	}

    private void Update()
    {
		if(_playStepFunction != null) _playStepFunction();
    }

	private IEnumerator Direction()
	{
		PlayFighterManager playFighterMgr = PlayFighterManager.instance;
		Fighter player = playFighterMgr.player;
		Fighter specialShip = null;
		// An existing enemy is reused only when exactly one is alive; otherwise a new special ship
		// with HP set to 2 is spawned two gap distances ahead of the player.
		if (playFighterMgr.lifeEnemyCount == 1)
			specialShip = playFighterMgr.enemys[0];

		player.EnableLauncher(false);
		player.state = FighterState.NonControl;

		PlaneManager planeMgr = PlaneManager.instance;

		if (specialShip == null)
		{
			PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(125));  // SNRO_1971
			planeInfo.SetHp(2);
			Fighter ai = planeMgr.CreateAISpecialShip(planeInfo, new Vector3(0, 5, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)), true, null);
			ai.state = FighterState.Continue;
			ai.Init(false);
			ai.SetTarget(player);
			ai.EnableLauncher(false);
			playFighterMgr.AddEnemy(ai, new FighterPlayInfo(ai));

			specialShip = ai;
			specialShip._isPlayDataCalculator = false;
		}

		CamControl cam = CamControl.camControl;
		cam.SetTarget(player);

		// 적
		specialShip.SetMoveTarget(Vector2.up * 3);
		// 플레이어
		player.SetMoveTarget(Vector2.up * 5);

		yield return new WaitForSeconds(3);
		player.EnableLauncher(true);
		player.SetTarget(specialShip);
		player.FireEventMissile(BulletKind.NormalMissile.ToString(), specialShip.planeInfo.totalHp, 0.5f, SkillType.StraightLine);

		yield return new WaitForSeconds(3);
		player._boostbutton = 1;

		yield return new WaitForSeconds(2);
		player._boostbutton = 1;

		cam.camMode = CamMode.Normal;

		yield return new WaitForSeconds(2);
		specialShip._isPlayDataCalculator = true;

		// The local reference is never reassigned, so this loop ends only when the Fighter
		// component itself compares equal to null, as a destroyed Unity object does.
		while (specialShip != null)
			yield return new WaitForSeconds(1);

		yield return new WaitForSeconds(2);
		_playStepFunction = Step1;
	}

	private void Step1()
	{
		if (MessageBox.instance._messageBox.activeSelf == false)
			StepFinish(0);
	}

	public override void FinishArrange()
	{
		StateBase.SwitchState(GameState.ScenarioMap);
	}
}
