/*
 * Stages a single step with player input turned off. A smoking ace plane is spawned just ahead of
 * the player and followed by a fixed camera. It is sent downward, wrapped in small pooled
 * explosions, then given damage equal to its full HP. After that the camera follows the player
 * again and the step finishes.
 */
using System.Collections;
using DuelX;
using UnityEngine;

public class EventScenario223 : Scenario
{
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
				StartCoroutine(Direction());
				break;
		}
	}

	IEnumerator Direction()
    {
		PlayFighterManager playFighterManager = PlayFighterManager.instance;
		PlaneManager planeMgr = PlaneManager.instance;

		Fighter player = playFighterManager.player;
		player.EnableLauncher(false);
		// The player's launcher and the joystick are switched off here and are not switched back
		// on in this class.
		Joystick.joystick.EnableJoystick(false);

		playFighterManager.InitEnemyList();

		ActorPlayerManager actorPlayerMgr = ActorPlayerManager.instance;

		// 오즈 생성
		ActorPlayerInfo actorPlayerInfo = new ActorPlayerInfo(actorPlayerMgr.GetActorPlayerInfo(22)); //SNRO_블루
		actorPlayerInfo.SetActorNameKey("DoctorOs");
		// Spawned one gap distance ahead of the player at height 3, under the actor name key set
		// just above.
		Fighter doctorOs = planeMgr.CreateAIAcePlane(actorPlayerInfo, new Vector3(0, 3, player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
		doctorOs.state = FighterState.Control;
		doctorOs.Init(false);
		playFighterManager.AddEnemy(doctorOs, actorPlayerInfo);
		GameObject smoke = Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/Smoke"));
		Transform trans = smoke.transform;
			trans.parent = doctorOs.thisTrans;
			trans.localPosition = Vector3.zero;

		// The player is reinitialised after the enemy is added, then sent 15 units down while the
		// camera is reset.
		player.Init(true);
		player.SetMoveTarget(Vector3.down * 15);
		
		CamControl cam = CamControl.camControl;
		cam.Init();

		BackgroundManager.instance._mapObjBlock.Reset();

		yield return new WaitForSeconds(1);

		Vector3 targetToCamDir = new Vector3(0.1f, 0.5f, -0.5f);
		cam.SetFiexdCam(doctorOs.thisTrans, targetToCamDir, 10, Quaternion.LookRotation(-targetToCamDir));

		yield return new WaitForSeconds(2);

		doctorOs.SetMoveTarget(Vector3.down * 25);

		yield return new WaitForSeconds(1);

		cam.SetFixedTargetMove(new Vector3(1, 1, 0.3f), 20, 0.5f);

		yield return new WaitForSeconds(2);

		// Holds the sequence for the full 3 s; at about 60 fps, with radius 0.5 and a 0.2 s delay,
		// this spawns roughly 15 explosions close around the plane.
		yield return StartCoroutine(TargetExplosionEffect(doctorOs.thisTrans, 3f));

		yield return new WaitForSeconds(1);

		doctorOs._isPlayDataCalculator = true;
		doctorOs.Damage(null, doctorOs.planeInfo.totalHp);

		yield return new WaitForSeconds(1);
		Debug.Log(doctorOs.hp);

		cam.camMode = CamMode.Normal;
		cam.SetTarget(player);

		StepFinish();
	}

	IEnumerator TargetExplosionEffect(Transform target, float time)
	{
		while (time > 0)
		{
			yield return new WaitForEndOfFrame();
			time -= Time.deltaTime;
			TargetEffect(target.position, Time.deltaTime);
		}
	}

	void TargetEffect(Vector3 position, float deltaTime)
	{
		float radius = 0.5f;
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

	public override void FinishArrange()
	{
		StateBase.SwitchState(GameState.ScenarioMap);
	}
}
