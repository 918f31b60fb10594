/*
 * Plays a closing sequence. The player is halted, the enemy list is cleared, and a Horus ship
 * built from two prefabs appears beside the player. Ten enemies then fly in and are destroyed as
 * they cross x = 5. Once at most five enemies remain alive, the ship smokes and drifts away, and
 * the camera returns to the player. The _horus field links the spawning coroutine, the per-enemy
 * coroutines that pass it as the damage source, and FinishArrange, which destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using DuelX;
using UnityEngine;

public class EventScenario176 : Scenario
{
	/// <summary>
	/// Assigned only in LastDirection; FinishArrange reads it, so it relies on that coroutine
	/// having run.
	/// </summary>
	Fighter _horus;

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
				StartCoroutine(LastDirection());
				break;
		}
	}

    private void Update()
    {
		if(_playStepFunction != null) _playStepFunction();
    }

	private IEnumerator LastDirection()
	{
		PlayFighterManager playFighterManager = PlayFighterManager.instance;

		Fighter player = playFighterManager.player;
		// 플레이어 멈추기
		player.SetMoveTarget(Vector3.zero);

		playFighterManager.InitEnemyList();

		GameObject obj = Object.Instantiate(Resources.Load<GameObject>("Prefab/SpecialShip"));
		GameObject model = Object.Instantiate(Resources.Load<GameObject>("Prefab/Plane/BCUHorus2"));
		_horus = PlaneManager.instance.CreateAIEmptyFighterPrefabObj(obj.GetComponent<Fighter>(), model, new Vector3(15, 0, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
		_horus.SetIntervalPreservation(true, player);
		_horus.state = FighterState.Continue;		

		CamControl cam = CamControl.camControl;
		Vector3 camToTargetDir = new Vector3(-0.4f, 0.2f, 1f);
		cam.SetFiexdCam(_horus.thisTrans, camToTargetDir, 50, Quaternion.LookRotation(-camToTargetDir));

		yield return new WaitForSeconds(2);

		List<Fighter> enemys = new List<Fighter>();
		PlaneManager planeMgr = PlaneManager.instance;
		int dir = 1;
		// dir alternates 1, -1, so enemies appear 30 units ahead of then behind the Horus: i = 0
		// spawns at +30 with the brake set, i = 1 at -30 with boost set. Random.Range with ints
		// excludes the upper bound, so plane ids run 1 to 110.
		for (int i = 0; i < 10; i++)
		{
			PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(Random.Range(1, 111)));
			Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(-25, Random.Range(0,2)==0?Content.CenterSquare.y:-Content.CenterSquare.y, _horus.thisTrans.position.z + (30*dir)), true, null);
			ai.state = FighterState.NonControl;
			ai.Init(false);
			playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
			ai._isPlayDataCalculator = true;
			enemys.Add(ai);

			if(dir == 1)
				ai._breakbutton = 1;
			else
				ai._boostbutton = 1;

			StartCoroutine(CheckMoveFinish(ai));
			yield return new WaitForSeconds(0.5f);

			dir *= -1;
		}

		// Checked once per frame until the manager reports five or fewer living enemies.
		while (playFighterManager.lifeEnemyCount > 5)
			yield return null;

		yield return new WaitForSeconds(1);

		GameObject smoke = Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
		{
			Transform trans = smoke.transform;
			trans.parent = _horus.thisTrans;
			trans.localPosition = Vector3.right * -5;
		}
		GameObject smoke2 = Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
		{
			Transform trans = smoke2.transform;
			trans.parent = _horus.thisTrans;
			trans.localPosition = Vector3.zero;
		}

		camToTargetDir = new Vector3(-0.4f, 0.2f, -1f);
		cam.SetFixedTargetMove(camToTargetDir, 50, 0.5f);

		_horus.SetMoveTarget(new Vector3(15, -15, 0));

		yield return new WaitForSeconds(4);
		
		cam.camMode = CamMode.Normal;
		cam.SetTarget(player);

		StepFinish(3);
	}

	IEnumerator CheckMoveFinish(Fighter ai)
	{
		yield return new WaitForSeconds(2);

		ai.SetMoveTarget(Vector3.right * 5);

		// Ends when the enemy reaches x of 5 or more, or once it has been destroyed; the null
		// check keeps a destroyed enemy from being damaged.
		while(ai != null && ai.thisTrans.position.x < 5)
			yield return null;

		if(ai != null)
			ai.Damage(_horus, ai.hp);
	}

	public override void FinishArrange()
	{
		Destroy(_horus.gameObject);
		StateBase.SwitchState(GameState.ScenarioMap);
	}
}
