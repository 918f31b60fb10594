/*
 * Runs three steps: two popups that finish when the message box closes, then a destruction
 * sequence. The sequence spawns an armed battleship that keeps its interval from the player and a
 * half-scale special ship beside it. It waits for the smaller ship to finish its move and destroys
 * it, then smokes the battleship, plays a timed explosion over it and deals it full damage.
 * Finally it hands the camera back to the player. The two float fields pace the pooled explosions
 * across frames.
 */
using System.Collections;
using DuelX;
using UnityEngine;

public class EventScenario190 : Scenario
{
	/// <summary>
	/// Minimum seconds between pooled explosion spawns; _currentDelay accumulates frame time toward
	/// it and is reset only inside TargetEffect.
	/// </summary>
	float _effectDelay = 0.2f;
	float _currentDelay;

	public override void ScenarioStart()
	{
		PlayResultView.Instance._view.SetActive(false);  // 게임시작 영상 OFF
		PlayFighterManager.instance.InitEnemyList();
		PlayFighterManager.instance.player.Init(true);
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		switch (dialogueInfo._dialogue)
		{
			case "Step1":
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro190-popup1"), Color.white);
				_playStepFunction = Step1;
			break;
			case "Step2":
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("snro190-popup2"), Color.white);
				// Step2 reuses the Step1 poller, which only waits for the message box to close.
				_playStepFunction = Step1;
			break;
			case "Step3":
				StartCoroutine(Direction());
				break;
		}
	}

	IEnumerator Direction()
    {
		PlayFighterManager playFighterManager = PlayFighterManager.instance;
		PlaneManager planeMgr = PlaneManager.instance;

		Fighter player = playFighterManager.player;

		playFighterManager.InitEnemyList();

		PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(127));  // SNRO_2161
		Fighter ai = planeMgr.CreateAISpecialShip(planeInfo, new Vector3(20, 0, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(10)), true, new string[]{BulletKind.RocketMissile.ToString(), BulletKind.LaserCannonBullet.ToString()});
		ai.state = FighterState.Continue;
		ai.Init(false);
		ai.SetIntervalPreservation(true, player);
		ai.SetTarget(player);
		ai.EnableLauncher(true);
		playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
		Fighter battleShip = ai;
			
		CamControl cam = CamControl.camControl;
		Vector3 camToTargetDir = new Vector3(-0.35f, 0.2f, 1f);
		cam.SetFiexdCam(battleShip.thisTrans, camToTargetDir, 30, Quaternion.LookRotation(-camToTargetDir));

		yield return new WaitForSeconds(2);

		PlaneInfo planeInfo2 = new PlaneInfo(planeMgr.GetPlaneInfo(125));  // SNRO_1971
		// Spawned 15 units to the left at the battleship's depth and left NonControl, so it moves
		// only when CheckMoveFinish gives it a target.
		Fighter specialShip = planeMgr.CreateAISpecialShip(planeInfo2, new Vector3(-15, 0, battleShip.thisTrans.position.z), true, null);			
		specialShip.state = FighterState.NonControl;
		specialShip.Init(false);
		specialShip._planeModel.thisTrans.localScale = Vector3.one * 0.5f;
		playFighterManager.AddEnemy(specialShip, new FighterPlayInfo(specialShip));
		specialShip._isPlayDataCalculator = true;

		yield return StartCoroutine(CheckMoveFinish(specialShip));

		camToTargetDir.x = -1;
		camToTargetDir.y = 1;
		camToTargetDir.z = 1;
		cam.SetFixedTargetMove(camToTargetDir, 30, 0.1f);

		yield return new WaitForSeconds(3);

		// 격침
		specialShip.Damage(null, specialShip.planeInfo.totalHp);

		GameObject smoke = Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
		{
			Transform trans = smoke.transform;
			trans.parent = battleShip.thisTrans;
			trans.localPosition = new Vector3(-2, 5, 10);
		}
		GameObject smoke2 = Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
		{
			Transform trans = smoke2.transform;
			trans.parent = battleShip.thisTrans;
			trans.localPosition = new Vector3(0, 5, 15);
		}

		yield return new WaitForSeconds(1);

		// 격침
		yield return StartCoroutine(TargetExplosionEffect(battleShip.thisTrans, 2.5f));
		battleShip.Damage(null, battleShip.planeInfo.totalHp);
		// Holds the camera where it is now, before it is handed back to the player half a second
		// later.
		cam.SetStopCam(cam._thisTrans.position);

		yield return new WaitForSeconds(0.5f);
		
		cam.camMode = CamMode.Normal;
		cam.SetTarget(player);

		StepFinish(0);
	}

	IEnumerator CheckMoveFinish(Fighter ai)
	{
		yield return new WaitForSeconds(2);

		ai.SetMoveTarget(Vector3.right * 8);

		// Only the fighter's state reaching MoveTargetFinish ends this wait.
		while(ai.state != FighterState.MoveTargetFinish)
			yield return null;
	}

	IEnumerator TargetExplosionEffect(Transform target, float time)
	{
		GameObject obj = Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Large_Explosive_Wave"));
		obj.transform.parent = target;
		obj.transform.localPosition = Vector3.zero;

		// The wave object is parented to the target and removed after 5 s, whatever the time
		// argument is.
		Destroy(obj, 5);

		// For time = 2.5 s at 60 fps, deltaTime is about 0.0167, so the delay passes 0.2 every 12
		// frames and about 12 explosions spawn within 10 units of the target. Resetting to 0 drops
		// the surplus, so bursts come slightly more than 0.2 s apart.
		while (time > 0)
		{
			yield return new WaitForEndOfFrame();
			time -= Time.deltaTime;
			TargetEffect(target.position, Time.deltaTime);
		}
	}

	void TargetEffect(Vector3 position, float deltaTime)
	{
		float radius = 10;
		_currentDelay += deltaTime;
		if(_currentDelay >= _effectDelay)
		{
			_currentDelay = 0;
			PoolingSystem.Instance.InstantiateAPS("SpecialShipExplosion", position + Random.insideUnitSphere * radius, Quaternion.identity);
		}
	}

	void Update()
    {
		if(_playStepFunction != null) _playStepFunction();
    }

	private void Step1()
	{
		if (MessageBox.instance._messageBox.activeSelf == false)
			StepFinish();
	}

	public override void FinishArrange()
	{
		StateBase.SwitchState(GameState.ScenarioMap);
	}
}
