/*
 * Runs a timed defence in which four fighters spawn around the player, each one hit point weaker
 * and holding fire. A three-second camera shot comes first, then an 80-second countdown runs while
 * the player's launcher stays off. When the timer hits zero, a scripted turret sequence sets every
 * remaining enemy to 1 hp and fires rockets at them. The scenario succeeds only if no enemy is
 * alive 11 seconds after that sequence starts. Coroutines chain the phases: NextPlayStep starts
 * Direction, Direction installs Step1, Step1 starts Direction2, Direction2 starts TurretFire, and
 * FinishArrange removes the turret object and the time UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DuelX;

public class Scenario192 : Scenario {
	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	/// <summary>
	/// Turret prefab instance made in Direction2 and destroyed in FinishArrange.
	/// </summary>
	GameObject _directionObj;
	
	public override void ScenarioStart() {
		_playFighterManager = PlayFighterManager.instance;
		DuelX.StateBase.SwitchState(GameState.Play);
		Joystick.joystick.SetJoysticCondition(false, true, true, true);
		PlayGUI.playGUI.ShowTimeUI(true);
		_player = _playFighterManager.player;
		// Seconds for Step1's countdown; it only starts falling once Direction installs Step1.
		_remainTime = 80f;
	}
	
	public override void NextPlayStep() {
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo d = _scenario[_scenarioIndex];
		switch (d._dialogue) {
		case "Step1":
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			
			PlaneManager planeManager = PlaneManager.instance;
			PlaneInfo en1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			Fighter enemy = planeManager.CreateAIPlane(en1, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)));
			// Each enemy starts one hit point below its plane's default value.
			enemy.planeInfo.SetHp(enemy.planeInfo.hp-1);
			enemy.state = FighterState.Control;
			enemy.Init(false);
			enemy.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy, new FighterPlayInfo(enemy));
			
			PlaneInfo en2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			Fighter enemy2 = planeManager.CreateAIPlane(en2, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)));
			enemy2.planeInfo.SetHp(enemy2.planeInfo.hp-1);
			enemy2.state = FighterState.Control;
			enemy2.Init(false);
			enemy2.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy2, new FighterPlayInfo(enemy2));
			
			PlaneInfo en3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			// Enemies 3 and 4 use gap slot -1 rather than a forward slot; all four launchers stay
			// off until Direction turns them on.
			Fighter enemy3 = planeManager.CreateAIPlane(en3, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(-1)));
			enemy3.planeInfo.SetHp(enemy3.planeInfo.hp-1);
			enemy3.state = FighterState.Control;
			enemy3.Init(false);
			enemy3.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy3, new FighterPlayInfo(enemy3));
			
			PlaneInfo en4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			Fighter enemy4 = planeManager.CreateAIPlane(en4, new Vector3((Random.Range(0,2)>0) ? Content.CenterSquare.x : -Content.CenterSquare.x, (Random.Range(0,2)>0) ? Content.CenterSquare.y : -Content.CenterSquare.y, _player.thisTrans.position.z+Calculator.GetPlaneGapDistance(-1)));
			enemy4.planeInfo.SetHp(enemy4.planeInfo.hp-1);
			enemy4.state = FighterState.Control;
			enemy4.Init(false);
			enemy4.EnableLauncher(false);
			_playFighterManager.AddEnemy(enemy4, new FighterPlayInfo(enemy4));
			
			// Nobody can fire during the opening camera shot, and the player's launcher is not
			// turned back on anywhere in this class.
			_player.EnableLauncher(false);
			StartCoroutine(Direction());
			break;
		}
	}
	
	void Update() {
		if(_playStepFunction == null) return;
		
		if(_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
		} else {
			_playStepFunction();
		}
	}
	
	IEnumerator Direction() {
		CamControl cam = CamControl.camControl;
		// The camera holds a point offset (5, 5, 40) from the player while watching the player's
		// transform for three seconds.
		cam.SetStopCam(_player.thisTrans.position + new Vector3(5.0f, 5.0f, 40.0f), _player.thisTrans);
		yield return new WaitForSeconds(3.0f);
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		
		List<Fighter> enemys = _playFighterManager.enemys;
		// Every enemy in the list gets its launcher enabled.
		for(int i=0; i<enemys.Count; ++i) {
			enemys[i].EnableLauncher(true);
		}
		
		// Installing Step1 last means the countdown and Update's loss check only begin after the
		// camera shot ends.
		_playStepFunction = Step1;
	}
	
	void Step1() {
		_remainTime -= Time.deltaTime;
		// Clamping to zero keeps the label from showing negative time and lets the exact equality
		// test below succeed.
		if(_remainTime < 0) _remainTime = 0;
		PlayGUI.playGUI.SetTimeLabel(_remainTime);
		if(_remainTime == 0) {
			// Clearing the step makes Update return early, so neither Step1 nor the loss check
			// runs during the turret sequence.
			_playStepFunction = null;
			StartCoroutine(Direction2());
		}
	}
	
	public override void FinishArrange() {
		Destroy(_directionObj);
		PlayGUI.playGUI.ShowTimeUI(false);
	}
	
	IEnumerator Direction2() {
		// Player input and the main camera are switched off while the prefab's own camera shows
		// the strike.
		_player._isPlayDataCalculator = false;
		Joystick.joystick.EnableJoystick(false);
		CamControl mainCam = CamControl.camControl;
		mainCam.gameObject.SetActive(false);
		
		_directionObj = Instantiate(Resources.Load("Prefab/DirectionObject/GroundTerretDirection") as GameObject);
		Transform trans = _directionObj.transform;
		Transform _directionCam = trans.FindChild("Cam/Camera");
		List<Fighter> enemys = _playFighterManager.enemys;
		for(int i=0; i<enemys.Count; ++i) {
			enemys[i].state = FighterState.Continue;
			enemys[i].hp = 1;
		}
		
		// The turret object is placed 100 below and 500 ahead of the first live enemy, or of the
		// player when no enemy is left.
		Fighter firstEnemy = enemys.FirstOrDefault(e => e != null);
		trans.position = new Vector3(0f, -100f, (firstEnemy != null ? firstEnemy : _player).thisTrans.position.z + 500f);
		Turret[] turrets = _directionObj.GetComponentsInChildren<Turret>();
		
		// The shake and the turret fire run alongside this coroutine during the 4-second wait
		// below.
		StartCoroutine(Calculator.ShakeChildTrans(_directionCam, 4f, 0.1f, 0.05f));
		StartCoroutine(TurretFire(turrets, enemys));
		
		yield return new WaitForSeconds(4f);
		_directionCam.gameObject.SetActive(false);
		
		Vector3 targetToCamDir = new Vector3(0f, 0.3f, -1f);
		mainCam.gameObject.SetActive(true);
		// The main camera comes back as a fixed view offset along (0, 0.3, -1) from the player,
		// rotated with LookRotation of the reverse direction so it faces the player.
		mainCam.SetFiexdCam(_player.thisTrans, targetToCamDir, 30f, Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(4f);
		
		yield return new WaitForSeconds(3f);
		// The result is read 4 + 4 + 3 = 11 seconds after Direction2 began; any enemy still alive
		// then fails the scenario.
		if(_playFighterManager.lifeEnemyCount == 0) {
			_successResult = true;
		} else {
			_successResult = false;
		}
		
		mainCam.camMode = CamMode.Normal;
		SetResultScenario();
		// No extra delay is needed here because the sequence has already waited.
		StepFinish(0f);
	}
	
	/// <summary>
	/// Every 2 seconds, hands out one target per turret in list order and wraps back to the first
	/// enemy when there are more turrets than enemies. Example: 3 turrets and 2 enemies give
	/// turret0 to enemy0 and turret1 to enemy1, then the index wraps and turret2 also targets
	/// enemy0.
	/// </summary>
	IEnumerator TurretFire(Turret[] turrets, List<Fighter> enemys) {
		int enemyAttackIndex = 0;
		while(0 < enemys.Count) {
			enemyAttackIndex = 0;
			for(int i=0; i<turrets.Length; ++i) {
				// A null entry is removed instead of targeted, and the index stays put so the
				// enemy that slides into that slot is checked by the next turret; the current
				// turret fires nothing this round.
				if(enemys[enemyAttackIndex] != null) {
					turrets[i].SetTarget(enemys[enemyAttackIndex]);
					StartCoroutine(turrets[i].FireEvent(BulletKind.RocketMissile, SkillType.StraightLine, 20, 0.2f));
					++enemyAttackIndex;
				} else {
					enemys.RemoveAt(enemyAttackIndex);
				}
				
				if(enemys.Count == 0) break;
				// Wrapping after an advance or a removal keeps the index inside the possibly
				// shrunken list.
				if(enemyAttackIndex >= enemys.Count) enemyAttackIndex = 0;
			}
			
			yield return new WaitForSeconds(2f);
		}
	}
}
