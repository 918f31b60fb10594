/*
 * Runs a single-step dogfight mission on the GArc obstacle background. ScenarioStart equips the
 * player and builds the effect, the background and the ground attacker. The "Step1" dialogue entry
 * spawns five enemies and installs Step1, which Update then calls every frame until the player is
 * destroyed or no enemy is left. At first only one enemy attacks, and each kill releases the enemy
 * at index 0 of the manager's list. When a kill leaves an odd number alive, a height warning opens
 * for five seconds, and the ground attacker fires missiles while the height GUI reports danger.
 * FinishArrange destroys what ScenarioStart created.
 */
using UnityEngine;
using System.Collections.Generic;
using DuelX;

public class Scenario110 : Scenario
{
	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	/// <summary>
	/// Step1 treats the enemy count reaching this value or lower as a kill. Whenever it is armed it
	/// is set to one less than the living count.
	/// </summary>
	int _enemyNextKillCount = 0;
	string _missilePrefabName;
	GroundAttaker _groundEnemy;
	HeightGUI _heightGUI;
	
	float _dangerHeight = 6500.0f;
	float _dangerHeightPercentage = 0.5f;
	float _dangerSpaceHeight;
	/// <summary>
	/// Seconds the height warning has been visible. Step1 resets it to zero when it hides the GUI,
	/// so each warning lasts _dangerHeightBreakAwayTime.
	/// </summary>
	float _currentDangerTime;
	float _dangerHeightBreakAwayTime = 5.0f;
	
	Transform _explosionEffect;
	GameObject _garc;
	
	/// <summary>
	/// Seconds between ground missile volleys while the player is in the danger zone.
	/// _currentMissileDelay accumulates toward it.
	/// </summary>
	float _missileDelay = 0.5f;
	float _currentMissileDelay;
	
	public override void ScenarioStart ()
	{
		StateBase.SwitchState(GameState.Play);
	
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;	// プレイヤー機を取得
		
		Joystick.joystick.SetJoysticCondition (true, true, false, true);	// ジョイスティックを自由に操作できるように	
		
		// プレイヤー修正
		PlaneInfo playerInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(122));
		// These four skills, with skillOpenCount 3 below, go on a new PlaneInfo built from plane
		// info 122 before it is assigned to the player.
		List<SkillKind> fighter6Skills = new List<SkillKind> 
		{
			SkillKind.BlackHole,
			SkillKind.DiplomaticAbility,
			SkillKind.Microbot,
			SkillKind.Twins
		};
		playerInfo.SetSkillKinds(fighter6Skills);
		playerInfo.skillOpenCount = 3;
		_playFighterManager.playerPlayInfo._playerName = TextLanguage.GetText("Morpheus");
		_player.planeInfo = playerInfo;
		PlayGUI.playGUI.InitPlayerInfoGUI(_playFighterManager.playerPlayInfo);	// UIの初期化
		Joystick.joystick.Init();
		
		_heightGUI = PlayGUI.playGUI._heightGUI;
		_missilePrefabName = BulletKind.NormalMissile.ToString();
		// Created here, but it fires only from the danger-zone branch of Step1. FinishArrange
		// destroys it.
		_groundEnemy = GroundAttaker.Create(_player, 20.0f);
		
		// 爆発エフェクトを生成して保持
		GameObject effect = Instantiate( Resources.Load<GameObject>("Prefab/Particle/WarEffectDirection") );
		// Kept so Step1 can reposition it above the player each frame and FinishArrange can
		// destroy it.
		_explosionEffect = effect.transform;
		
		// 背景を障害物の背景に変更する
		BackgroundManager bgMg = BackgroundManager.instance;
		bgMg.SetObstacle(ObstacleKind.GArc);
		
		// Gウィンチにはコンポーネントでプレイヤー機の位置を伝える
		_garc = Instantiate( Resources.Load<GameObject>("Prefab/BackgroundMap/GArcBackground") );
		_garc.GetComponent<GArcBackground>().SetBackground(bgMg._mapObjBlock);
		// This field is static, so the GArc background targets this player for as long as the
		// field holds it.
		GArcBackground._attackTarget = _player;
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue();	// ウィンドウを戻す
		
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		switch(dialogueInfo._dialogue)
		{
		case "Step1":
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
		
			_dangerHeightPercentage = _heightGUI.SetDangerHeightGUI(_dangerHeight, _dangerSpaceHeight, DangerHeightAear.Up);
		
			// 敵機を生成
			PlaneManager planeMgr = PlaneManager.instance;
			// All five enemies share this skill list.
			List<SkillKind> fighter7Skills = new List<SkillKind> 
			{
				SkillKind.Rocket,
				SkillKind.Rolling,
				SkillKind.Empty,
				SkillKind.Empty
			};
			
			
			// Each enemy spawns at one of the four corners (±CenterSquare.x, ±CenterSquare.y),
			// chosen by two coin flips. Its z is offset from the player by GetPlaneGapDistance.
			PlaneInfo fighterInfo1 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
			fighterInfo1.SetSkillKinds(fighter7Skills);
			DuelX.Fighter fighter1 = planeMgr.CreateAIPlane
			(fighterInfo1, 
				new Vector3(
					Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
					Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
			fighter1.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			// Only this first enemy circles, targets the player and has its launcher on. The other
			// four hold an interval from the player with their launchers off until Step1 releases
			// them one at a time.
			AIMoveCircle.SetAIMove((DuelX.AIFighter)fighter1);
			fighter1.Init(false);
			fighter1.EnableLauncher(true);
			fighter1.SetTarget(_player);
			_playFighterManager.AddEnemy(fighter1, new FighterPlayInfo(fighter1, string.Empty, 0));
		
		
			PlaneInfo fighterInfo2 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
			fighterInfo2.SetSkillKinds(fighter7Skills);
			DuelX.Fighter fighter2 = planeMgr.CreateAIPlane
			(fighterInfo2, 
				new Vector3(
					Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
					Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			fighter2.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter2.SetIntervalPreservation(true, _player);
			fighter2.Init(false);
			fighter2.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter2, new FighterPlayInfo(fighter2, string.Empty, 0));
			
			PlaneInfo fighterInfo3 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
			fighterInfo3.SetSkillKinds(fighter7Skills);
			DuelX.Fighter fighter3 = planeMgr.CreateAIPlane
			(fighterInfo3, 
				new Vector3(
					Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
					Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
			fighter3.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter3.SetIntervalPreservation(true, _player);
			fighter3.Init(false);
			fighter3.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter3, new FighterPlayInfo(fighter3, string.Empty, 0));
			
			PlaneInfo fighterInfo4 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
			fighterInfo4.SetSkillKinds(fighter7Skills);
			DuelX.Fighter fighter4 = planeMgr.CreateAIPlane
			(fighterInfo4, 
				new Vector3(
					Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
					Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
			fighter4.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter4.SetIntervalPreservation(true, _player);
			fighter4.Init(false);
			fighter4.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter4, new FighterPlayInfo(fighter4, string.Empty, 0));
			
			PlaneInfo fighterInfo5 = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
			fighterInfo5.SetSkillKinds(fighter7Skills);
			DuelX.Fighter fighter5 = planeMgr.CreateAIPlane
			(fighterInfo5, 
				new Vector3(
					Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
					Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
			fighter5.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack, FighterState.NoControlAttack, FighterState.Control);
			fighter5.SetIntervalPreservation(true, _player);
			fighter5.Init(false);
			fighter5.EnableLauncher(false);
			_playFighterManager.AddEnemy(fighter5, new FighterPlayInfo(fighter5, string.Empty, 0));
			
			// 敵機には難易度設定に応じた補正をつける
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			
			// Arms the kill trigger. With five enemies alive this is 4, so Step1 reacts to the
			// first kill.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount -1;
			
			_player.EnableLauncher(true);
		
			// From here on Update calls Step1 every frame.
			_playStepFunction = Step1;
			break;
		}
	}
	
	void Update ()
	{
		// Nothing runs until NextPlayStep installs a step function.
		if(_playStepFunction == null)	return;
		
		// Checked before the step, so Step1 runs only while the manager still holds a player;
		// otherwise the mission fails.
		if(_playFighterManager.player == null)	// プレイヤー機が死んで
		{
			// プレイ失敗
			_successResult = false;
			SetResultScenario();
			StepFinish(2.0f);
			return;
		}
		
		_playStepFunction();
	}
	
	void Step1()
	{
		// プレイヤー機に合わせてエフェクトを移動させる
		if(_player != null)
		{
			// Held at a fixed height of 70 and 60 units ahead of the player's z, and updated every
			// frame.
			_explosionEffect.position = new Vector3(_player.thisTrans.position.x, 70.0f, _player.thisTrans.position.z + 60.0f); 	// 上面の中央に出す
		}

		// 次の敵が生成されるように
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			// Trace from five enemies: a kill leaves 4 (even, so no warning; threshold becomes 3
			// and one enemy is released); the next leaves 3 (odd, so a warning); then 2; then 1
			// (warning); then 0, which clears the mission. Because the check is <=, several kills
			// in one frame are still caught, and the threshold is re-armed from the actual count.
			if(_playFighterManager.lifeEnemyCount % 2 == 1)	DangerMessange();	// 奇数の時に高度警告を出す
			
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				// シナリオクリア
				_successResult = true;
				SetResultScenario();
				StepFinish(2.0f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			
				// リスポーンさせる
				DuelX.Fighter playFighterData =  _playFighterManager.enemys[0];
				// Releases enemys[0] from holding its interval and turns its launcher on, so one
				// more attacker joins after each kill.
				playFighterData.SetIntervalPreservation(false,null);
				playFighterData.EnableLauncher(true);
			}
		}
		
		// While the warning is shown, it is hidden once the break-away time passes. Until then,
		// missiles fire only while SetDangerHeightGUI returns true for the player's height.
		if(_heightGUI.gameObject.activeSelf == true)
		{
			_currentDangerTime += Time.deltaTime;
			if(_currentDangerTime >= _dangerHeightBreakAwayTime) 	//_dangerHeightBreakAwayTime時間経ったらGUIを無効化する
			{
				_currentDangerTime = 0.0f;
				_heightGUI.gameObject.SetActive(false);
				return;
			}
			else if(_heightGUI.SetDangerHeightGUI(_player.thisTrans.position.y))	
			{
				// Example: at 60 fps the 0.5 s delay passes after about 30 frames in the zone,
				// firing 2 missiles, and the count restarts.
				_currentMissileDelay += Time.deltaTime;
				if(_currentMissileDelay >= _missileDelay)
				{
					_currentMissileDelay = 0.0f;
					_groundEnemy.MissileFire(2, _missilePrefabName);
				}
			}
			else 
			{
				// Resetting here means that re-entering the zone waits the full delay before the
				// first volley.
				_currentMissileDelay = 0.0f;
			}
		}
	}
	
	public override void FinishArrange ()
	{
		_heightGUI.gameObject.SetActive(false);
		// The ground attacker is null-checked, but the effect and the GArc object are destroyed
		// unconditionally, so this relies on ScenarioStart having run.
		if(_groundEnemy != null)	Destroy(_groundEnemy.gameObject);
		Destroy(_explosionEffect.gameObject);
		Destroy(_garc);
	}
	
	void DangerMessange()
	{
		// Shows the height GUI, which Step1's timer hides after five seconds, and a two-second
		// warning box.
		_heightGUI.gameObject.SetActive(true);
		MessageBox.instance.PlayWarninigBox(2.0f);
	}
}
