/*
 * Runs a scripted fight in which the player, renamed and given a fixed plane and skill set, must
 * destroy six AI fighters that spawn at random corners ahead of it. ScenarioStart prepares the
 * player, the HUD and an effect object. On the "Step1" dialogue entry, NextPlayStep spawns the
 * enemies and starts the Direction coroutine. Direction plays a camera intro, turns weapons on and
 * installs Step1, which Update then calls each frame after checking whether the player has died
 * and moving the effect above the player. Step1 arms the fighter at the front of enemys after each
 * kill and ends the scenario when none are left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scenario108 : Scenario {
	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter	_player;
	/// <summary>
	/// This is the live-enemy count at or below which Step1 counts a kill. After each kill it is
	/// reset to one less than the current count, so several kills in one frame still trigger only
	/// one arming step.
	/// </summary>
	private int				_enemyNextKillCount;
	/// <summary>
	/// Transform of the instantiated WarEffectDirection prefab. Update moves it every frame, and
	/// FinishArrange destroys it, so ScenarioStart must run before either of them.
	/// </summary>
	private Transform		_explosionEffect;

	public Scenario108() {
	}
	
	/// <summary>
	/// Sets up play state, input and the player before any dialogue step. The player gets a new
	/// PlaneInfo built from plane 122, with four skill slots (Empty last) and skillOpenCount 3. The
	/// HUD and joystick are initialised only after the name and plane are set.
	/// </summary>
	public override void ScenarioStart() {
		DuelX.StateBase.SwitchState(GameState.Play);

		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
		PlaneInfo tmpPlaneInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(122)); // 全ての兵器を扱える攻殻戦特化型
		tmpPlaneInfo.SetSkillKinds(new List<SkillKind>() { SkillKind.Deluge, SkillKind.Flare, SkillKind.Rolling, SkillKind.Empty });
		tmpPlaneInfo.skillOpenCount = 3;
		_playFighterManager.playerPlayInfo._playerName = TextLanguage.GetText("Morpheus");
		_player.planeInfo = tmpPlaneInfo;

		GameObject effect = Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/WarEffectDirection"));
		_explosionEffect = effect.transform;

		DuelX.PlayGUI.playGUI.InitPlayerInfoGUI(_playFighterManager.playerPlayInfo);

		Joystick.joystick.Init();
	}

	/// <summary>
	/// Only the "Step1" entry does anything beyond closing the dialogue. It spawns six enemies and
	/// starts the camera intro, and the player's launcher stays off until that intro ends.
	/// </summary>
	public override void NextPlayStep() {
		DialogueGUI.instance.CloseDialogue();

		DialogueInfo tmpDialogue = _scenario[_scenarioIndex];
		switch(tmpDialogue._dialogue) {
			case "Step1":
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;

				PlaneManager		tmpPlaneManager;
				PlaneInfo			tmpDoubleGun;
				DuelX.Fighter	aFighter1;
				
				tmpPlaneManager = PlaneManager.instance;
				tmpDoubleGun = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				// Each Random.Range(0, 2) yields 0 or 1, so x and y are independently the negative
				// or positive CenterSquare component, which puts the fighter at one of four
				// corners. The z value is the player's z plus GetPlaneGapDistance(1); the later
				// fighters use 2, 3, 1, 2 and 3.
				aFighter1 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
				aFighter1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter1.Init(false);
				// Only this first fighter gets SetTarget(_player) and no interval preservation.
				// The other five are created with SetIntervalPreservation(true, _player) until
				// Step1 releases the fighter at enemys[0] after a kill.
				aFighter1.SetTarget(_player);
				_playFighterManager.AddEnemy(aFighter1, new FighterPlayInfo(aFighter1));

				PlaneInfo tmpDoubleGun2;
				DuelX.Fighter aFighter2;

				tmpDoubleGun2 = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				aFighter2 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun2, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
				aFighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter2.SetIntervalPreservation(true, _player);
				aFighter2.Init(false);
				_playFighterManager.AddEnemy(aFighter2, new FighterPlayInfo(aFighter2));

				PlaneInfo tmpDoubleGun3;
				DuelX.Fighter aFighter3;

				tmpDoubleGun3 = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				aFighter3 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun3, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
				aFighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter3.SetIntervalPreservation(true, _player);
				aFighter3.Init(false);
				_playFighterManager.AddEnemy(aFighter3, new FighterPlayInfo(aFighter3));

				PlaneInfo tmpDoubleGun4;
				DuelX.Fighter aFighter4;

				tmpDoubleGun4 = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				aFighter4 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun4, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
				aFighter4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter4.SetIntervalPreservation(true, _player);
				aFighter4.Init(false);
				_playFighterManager.AddEnemy(aFighter4, new FighterPlayInfo(aFighter4));
				
				PlaneInfo tmpDoubleGun5;
				DuelX.Fighter aFighter5;

				tmpDoubleGun5 = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				aFighter5 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun5, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
				aFighter5.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter5.SetIntervalPreservation(true, _player);
				aFighter5.Init(false);
				_playFighterManager.AddEnemy(aFighter5, new FighterPlayInfo(aFighter5));

				PlaneInfo tmpDoubleGun6;
				DuelX.Fighter aFighter6;

				tmpDoubleGun6 = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				aFighter6 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun6, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
				aFighter6.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter6.SetIntervalPreservation(true, _player);
				aFighter6.Init(false);
				_playFighterManager.AddEnemy(aFighter6, new FighterPlayInfo(aFighter6));
				
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				_player.EnableLauncher(false);
				StartCoroutine(Direction());
				break;
		}
	}

	/// <summary>
	/// Does nothing until Direction installs a step function, so neither the death check nor the
	/// effect tracking runs during the intro. If the player is missing, the mission is marked
	/// failed before the step runs.
	/// </summary>
	private void Update() {
		if (_playStepFunction == null) {
            return;
        }
		// プレイヤーが死亡した場合
		if (_playFighterManager.player == null) {
			_successResult = false;
			SetResultScenario();
			StepFinish(2f);
			return;
		}
		// プレイヤーの上空から爆発
		if (_explosionEffect != null && _player != null) {
			// Follows the player's x, keeps a fixed height of 70 and sits 60 units ahead of the
			// player in z.
			_explosionEffect.position = new Vector3(_player.thisTrans.position.x, 70f, _player.thisTrans.position.z + 60f);
		}
		_playStepFunction();
	}

	/// <summary>
	/// Holds the camera at the player's position offset by (3, 5, 100), with the player's transform
	/// as the second argument, for 4 seconds. It then returns to normal mode on the player and
	/// waits 1 more second before handing control back and arming only enemys[0].
	/// </summary>
	private IEnumerator Direction() {
		DuelX.CamControl cam = DuelX.CamControl.camControl;
		cam.SetStopCam(_player.thisTrans.position + new Vector3(3f, 5f, 100f), _player.thisTrans);
		yield return new WaitForSeconds(4f);
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		yield return new WaitForSeconds(1f);
		_player.EnableLauncher(true);
		_player.state = FighterState.Control;
		_playFighterManager.enemys[0].EnableLauncher(true);
		_playStepFunction = new EventCall(Step1);
	}

	/// <summary>
	/// Example: six enemies give a threshold of 5. When lifeEnemyCount falls to 5, the threshold
	/// becomes 4 and enemys[0] is released from interval preservation and armed; this repeats until
	/// the count reaches 0, which means success. The &lt;= test also catches a drop of two in one
	/// frame.
	/// </summary>
	private void Step1() {
		// 敵機が倒されたら行う。
		if (_playFighterManager.lifeEnemyCount <= _enemyNextKillCount) {
			// 敵機を全部倒したら。
			if (_playFighterManager.lifeEnemyCount == 0) {
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
			// 敵機を倒したが、また敵を倒さなくてはならない。
			} else {
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				// 出現させる。
				DuelX.Fighter tmpFighter = _playFighterManager.enemys[0];
				tmpFighter.SetIntervalPreservation(false, null);
				tmpFighter.EnableLauncher(true);
			}
		}
	}

	/// <summary>
	/// Relies on ScenarioStart having created the effect.
	/// </summary>
	public override void FinishArrange() {
		Object.Destroy(_explosionEffect.gameObject);
	}
}
