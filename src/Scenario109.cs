/*
 * Runs a scripted fight on a GArc stage in which the player, renamed and given a fixed plane, must
 * destroy six AI fighters that all share one skill list. ScenarioStart prepares the player, the
 * HUD, an effect object and the GArc background. On the "Step1" dialogue entry, NextPlayStep
 * spawns the enemies and installs Step1 at once, with no camera intro. Update checks whether the
 * player has died and then calls Step1, which moves the effect, arms the fighter at the front of
 * enemys after each kill and ends at zero. FinishArrange destroys the background and effect
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scenario109 : Scenario {
	private PlayFighterManager _playFighterManager;
	private DuelX.Fighter	_player;
	private int				_enemyNextKillCount;
	private Transform		_explosionEffect;

	/// <summary>
	/// Instance of the GArcBackground prefab, created in ScenarioStart and destroyed in
	/// FinishArrange.
	/// </summary>
	private GameObject		_garc;

	public Scenario109() {
	}
	
	public override void ScenarioStart() {
		DuelX.StateBase.SwitchState(GameState.Play);

		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
		PlaneInfo tmpPlaneInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(122)); // 全ての兵器を扱える攻殻戦特化型
		// No SetSkillKinds call is made for the player, so it keeps the skill kinds of plane 122;
		// only skillOpenCount 3 and missileMinimum 4 are set on the new PlaneInfo.
		tmpPlaneInfo.skillOpenCount = 3;
		tmpPlaneInfo.missileMinimum = 4;
		_playFighterManager.playerPlayInfo._playerName = TextLanguage.GetText("Morpheus");
		_player.planeInfo = tmpPlaneInfo;

		DuelX.PlayGUI.playGUI.InitPlayerInfoGUI(_playFighterManager.playerPlayInfo);

		Joystick.joystick.Init();

		GameObject effect = Object.Instantiate(Resources.Load<GameObject>("Prefab/Particle/WarEffectDirection"));
		_explosionEffect = effect.transform;

		// The obstacle kind is set on BackgroundManager before the GArc prefab is instantiated,
		// and SetBackground receives the manager's _mapObjBlock. _attackTarget is a static field
		// of GArcBackground, so assigning the player here sets it for the class and not just for
		// this instance.
		BackgroundManager tmpBG = BackgroundManager.instance;
		tmpBG.SetObstacle(ObstacleKind.GArc);
		_garc = Object.Instantiate(Resources.Load<GameObject>("Prefab/BackgroundMap/GArcBackground"));
		_garc.GetComponent<GArcBackground>().SetBackground(tmpBG._mapObjBlock);
		GArcBackground._attackTarget = _player;
	}

	/// <summary>
	/// Only the "Step1" entry spawns anything, and the player's launcher and Step1 are both
	/// switched on immediately.
	/// </summary>
	public override void NextPlayStep() {
		DialogueGUI.instance.CloseDialogue();
		
		DialogueInfo tmpDialogue = _scenario[_scenarioIndex];
		switch(tmpDialogue._dialogue) {
			case "Step1":
				DuelX.CamControl.camControl.camMode = CamMode.Normal;
				_player.state = FighterState.Control;

				PlaneManager		tmpPlaneManager;
				List<SkillKind>		tmpSkills;

				tmpPlaneManager = PlaneManager.instance;
				// One list instance is passed to all six SetSkillKinds calls, giving every enemy
				// ShockWave and Rocket with two Empty slots.
				tmpSkills = new List<SkillKind>() { SkillKind.ShockWave, SkillKind.Rocket, SkillKind.Empty, SkillKind.Empty };

				PlaneInfo tmpDoubleGun;
				DuelX.Fighter aFighter1;
				
				tmpDoubleGun = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				tmpDoubleGun.SetSkillKinds(tmpSkills);
				// Each Random.Range(0, 2) yields 0 or 1, so the fighter starts at one of four ±
				// CenterSquare corners. Its z is the player's z plus GetPlaneGapDistance(1); the
				// later fighters pass 2, 2, -1, -2 and 3.
				aFighter1 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
				aFighter1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter1.Init(false);
				// The first fighter is armed and targets the player straight away. The other five
				// are held with SetIntervalPreservation(true, _player) until Step1 releases the
				// fighter at enemys[0] after a kill.
				aFighter1.EnableLauncher(true);
				aFighter1.SetTarget(_player);
				_playFighterManager.AddEnemy(aFighter1, new FighterPlayInfo(aFighter1));

				PlaneInfo tmpDoubleGun2;
				DuelX.Fighter aFighter2;

				tmpDoubleGun2 = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				tmpDoubleGun2.SetSkillKinds(tmpSkills);
				aFighter2 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun2, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
				aFighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter2.SetIntervalPreservation(true, _player);
				aFighter2.Init(false);
				_playFighterManager.AddEnemy(aFighter2, new FighterPlayInfo(aFighter2));

				PlaneInfo tmpDoubleGun3;
				DuelX.Fighter aFighter3;

				tmpDoubleGun3 = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				tmpDoubleGun3.SetSkillKinds(tmpSkills);
				aFighter3 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun3, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
				aFighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter3.SetIntervalPreservation(true, _player);
				aFighter3.Init(false);
				_playFighterManager.AddEnemy(aFighter3, new FighterPlayInfo(aFighter3));

				PlaneInfo tmpDoubleGun4;
				DuelX.Fighter aFighter4;

				tmpDoubleGun4 = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				tmpDoubleGun4.SetSkillKinds(tmpSkills);
				aFighter4 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun4, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
				aFighter4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter4.SetIntervalPreservation(true, _player);
				aFighter4.Init(false);
				_playFighterManager.AddEnemy(aFighter4, new FighterPlayInfo(aFighter4));
				
				PlaneInfo tmpDoubleGun5;
				DuelX.Fighter aFighter5;

				tmpDoubleGun5 = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				tmpDoubleGun5.SetSkillKinds(tmpSkills);
				aFighter5 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun5, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
				aFighter5.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter5.SetIntervalPreservation(true, _player);
				aFighter5.Init(false);
				_playFighterManager.AddEnemy(aFighter5, new FighterPlayInfo(aFighter5));

				PlaneInfo tmpDoubleGun6;
				DuelX.Fighter aFighter6;

				tmpDoubleGun6 = new PlaneInfo(tmpPlaneManager.GetPlaneInfo(GetPlaneKind()));
				tmpDoubleGun6.SetSkillKinds(tmpSkills);
				aFighter6 = tmpPlaneManager.CreateAIPlane(tmpDoubleGun6, new Vector3(Random.Range(0, 2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x, Random.Range(0, 2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y, _player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
				aFighter6.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
				aFighter6.SetIntervalPreservation(true, _player);
				aFighter6.Init(false);
				_playFighterManager.AddEnemy(aFighter6, new FighterPlayInfo(aFighter6));
				
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				// The threshold is taken after difficulty is applied. With six alive it is 5, so
				// the first kill brings the count down to it.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;

				_player.EnableLauncher(true);
				_playStepFunction = new EventCall(Step1);
				break;
		}
	}
	
	/// <summary>
	/// Nothing runs until NextPlayStep installs Step1. A missing player marks the mission failed
	/// before the step is called.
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
		_playStepFunction();
	}

	/// <summary>
	/// The effect is moved here rather than in Update, so it follows the player only in frames
	/// where Step1 runs. At the threshold, Step1 either reports success at 0 or lowers the
	/// threshold and releases and arms enemys[0]. The &lt;= test also catches several kills in one
	/// frame.
	/// </summary>
	private void Step1() {
		// プレイヤーの上空から爆発
		if (_explosionEffect != null && _player != null) {
			_explosionEffect.position = new Vector3(_player.thisTrans.position.x, 70f, _player.thisTrans.position.z + 60f);
		}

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
	/// Destroys both objects made in ScenarioStart, so it relies on that method having run.
	/// </summary>
	public override void FinishArrange() {
		Object.Destroy(_garc);
		Object.Destroy(_explosionEffect.gameObject);
	}
}
