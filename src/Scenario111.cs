/*
 * Runs a three-stage survival mission on the GArc background. It is cleared by lasting until a
 * 180-second timer reaches zero and fails if the player is destroyed first. Each dialogue step
 * sets _eventStepTime and either installs Step1 directly or starts a cut-scene coroutine that
 * reinstalls Step1 when it ends. Step1 counts both timers down, ends the stage when its time runs
 * out, and has the ground attacker fire every ten seconds. The extra fighters the coroutines spawn
 * are kept in _actorGears so FinishArrange can destroy them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class Scenario111 : Scenario
{
	PlayFighterManager _playFighterManager;
	DuelX.Fighter _player;
	GroundAttaker _groundEnemy;
	string _missilePrefabName;
	Transform _explosionEffect;
	GameObject _garc;
	/// <summary>
	/// Ten seconds between ground missile volleys, with no height condition in this scenario.
	/// </summary>
	float _missileDelay = 10.0f;
	float _currentMissileDelay;
	/// <summary>
	/// Seconds left in the current stage. It counts down alongside _remainTime in Step1.
	/// </summary>
	float _eventStepTime;
	
	/// <summary>
	/// These fighters are never passed to AddEnemy, so they don't affect the enemy count.
	/// FinishArrange destroys them.
	/// </summary>
	List<GameObject> _actorGears = new List<GameObject>();	// シーンに配置する、クリア条件ではない物体
	
	public override void ScenarioStart ()
	{
		StateBase.SwitchState(GameState.Play);
	
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;	// プレイヤー機を取得
		
		Joystick.joystick.SetJoysticCondition (true, true, false, true);	// ジョイスティックを自由に操作できるように	
		
		// プレイヤー修正
		PlaneInfo playerInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(122));
		// Sets HP 12 on a new PlaneInfo from plane info 122, which replaces the player's plane
		// info below.
		playerInfo.SetHp(12);
		
		List<SkillKind> fighter6Skills = new List<SkillKind> 
		{
			SkillKind.BlackHole,
			SkillKind.ArcGun,
			SkillKind.Rolling,
			SkillKind.Empty
		};
		playerInfo.SetSkillKinds(fighter6Skills);
		playerInfo.skillOpenCount = 3;
		_playFighterManager.playerPlayInfo._playerName = TextLanguage.GetText("Morpheus");
		_player.planeInfo = playerInfo;
		PlayGUI.playGUI.InitPlayerInfoGUI(_playFighterManager.playerPlayInfo);	// UIの初期化
		Joystick.joystick.Init();
		
		// 爆発エフェクトを生成して保持
		GameObject effect = Instantiate( Resources.Load<GameObject>("Prefab/Particle/WarEffectDirection") );
		_explosionEffect = effect.transform;
		
		// 背景を障害物の背景に変更する
		BackgroundManager bgMg = BackgroundManager.instance;
		bgMg.SetObstacle(ObstacleKind.GArc);
		
		// Gウィンチにはコンポーネントでプレイヤー機の位置を伝える
		_garc = Instantiate( Resources.Load<GameObject>("Prefab/BackgroundMap/GArcBackground") );
		_garc.GetComponent<GArcBackground>().SetBackground(bgMg._mapObjBlock);
		GArcBackground._attackTarget = _player;
		
		// 制限時間設定
		_remainTime = 180.0f;
	}
	
	public override void NextPlayStep ()
	{
		DialogueGUI.instance.CloseDialogue();	// ウィンドウを戻す
		
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
		
		switch (dialogueInfo._dialogue) 
		{
		case "Step1":
			// タイマー表示
			DuelX.PlayGUI.playGUI.ShowTimeUI(true);
			
			// テキスト終了時に処理が続くように
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			
			// 地上からミサイルを撃つ敵を生成
			_groundEnemy = GroundAttaker.Create(_player, 20.0f);
			// The ground attacker created just above exists only once this step has run, which is
			// why FinishArrange null-checks it.
			_missilePrefabName = BulletKind.NormalMissile.ToString();
			
			// プレイヤー機にはLauncherを構え
			_player.EnableLauncher(true);
			
			_playStepFunction = Step1;
			
			// Stage lengths: Step1 lasts 60 s, Step2 30 s, and Step3 whatever the mission timer
			// has left, for example 180 − 60 − 30 = 90 s if Step1 runs throughout.
			_eventStepTime = 60.0f;
			break;
		case "Step2":
			StartCoroutine(Direction1());
			_eventStepTime = 30.0f;
			break;
		case "Step3":
			StartCoroutine(Direction2());
			
			// ミッションの制限時間 = シナリオの終了時間
			_eventStepTime = _remainTime;
			break;
		}
	}
	
	void Update ()
	{
		// Idle until a dialogue step or a coroutine installs Step1.
		if(_playStepFunction == null)	return;
		
		// A failure is handled before Step1's countdown can clear the mission in the same frame.
		if(_playFighterManager.player == null)	// プレイヤー機が死んで
		{
			// プレイ失敗
			_successResult = false;
			SetResultScenario();
			StepFinish(2.0f);
			return;
		}
		
		_playStepFunction ();
	}
	
	IEnumerator StepFinish1()
	{
		yield return new WaitForSeconds(60.0f);
		StepFinish();
	}
	
	void Step1 ()
	{
		float dt = Time.deltaTime;
		
		// Time
		_remainTime -= dt;
		// Both timers fall by the same frame time. _remainTime spans all stages, while
		// _eventStepTime covers only the current one.
		_eventStepTime -= dt;
		
		// Clamping makes the exact comparison with 0 below reliable. For example, 0.01 left minus
		// a 0.016 frame gives -0.006, which is stored as 0, so the label shows 0 and the mission
		// clears that frame.
		if(_remainTime < 0) _remainTime = 0;
		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
		
		if(_remainTime == 0)
		{
			// シナリオクリア
			_successResult = true;
			SetResultScenario();
			StepFinish(2.0f);
			return;
		}
		
		// ステップの時間が終われば、次に移行
		if(_eventStepTime <= 0)
		{
			// When the stage time is used up, control passes to the next dialogue entry. The rest
			// of Step1 still runs this frame.
			StepFinish();
		}
		
		// プレイヤー機に合わせてエフェクトを移動させる
		if(_player != null && _explosionEffect != null)
		{
			_explosionEffect.position = new Vector3(_player.thisTrans.position.x, 70.0f, _player.thisTrans.position.z + 60.0f); 	// 上面の中央に出す
		}
		
		// ミサイル
		_currentMissileDelay += dt;
		// Fires 2 missiles every 10 s accumulated over Step1 frames, whatever the player's height.
		if(_currentMissileDelay >= _missileDelay)
		{
			_currentMissileDelay = 0.0f;
			_groundEnemy.MissileFire(2, _missilePrefabName);
		}
	}
	
	// 機体が登場して、カメラで追う演出
	IEnumerator Direction1()
	{
		// プレイヤー機の動作を止める
		_player._isPlayDataCalculator = false;
		// Freezes the player for an 8-second cut-scene (waits of 1 + 1 + 5 + 1 s). Control, the
		// joystick and play-data collection are all switched off here and restored at the end.
		_player.state = FighterState.NonControl;
		Joystick.joystick.EnableJoystick(false);
		
		PlaneManager planeMgr = PlaneManager.instance;
		// Spawns a kind-122 fighter on a random side, at a fixed height of 25 and at the z offset
		// from GetPlaneGapDistance(-1).
		DuelX.Fighter ai = planeMgr.CreateAIPlane
			(new PlaneInfo(planeMgr.GetPlaneInfo(122)), 
				new Vector3(
				Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
				25.0f, 	// 高さは25で固定
				_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
			
		ai.SetMoveTarget(Vector2.zero);
		ai.SetIntervalPreservation(true,_player);
		ai.Init(false);
		ai.tag = "Enemy";
		// Tracked for cleanup in FinishArrange, because it is never registered with the fighter
		// manager.
		_actorGears.Add(ai.gameObject);
			
		ai._isPlayDataCalculator = false;	// プレイヤーのデータを取らないようにfalse
			
		GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/Particle/WarExplosionEffect"));
		Transform trans = obj.transform;
		// Parented at the fighter's origin, so the explosion effect travels with it.
		trans.parent = ai.thisTrans;	// AI機の子に;
		trans.localPosition = Vector3.zero;	//　真ん中に;
			
		CamControl cam = CamControl.camControl;
		// The camera sits 8 units from the fighter along normalised (0, -0.1, 1) and looks along
		// the opposite direction, back at the fighter.
		Vector3 targetToCamDir = new Vector3(0,-0.1f, 1).normalized;
		cam.SetFiexdCam(ai.thisTrans, targetToCamDir, 8.0f, Quaternion.LookRotation(-targetToCamDir));

		yield return new WaitForSeconds(1.0f);
		
		// After one second the fighter boosts, and the camera stays in place but keeps looking at
		// it.
		ai._boostbutton = 1.0f;	// ブーストさせる
		// カメラ停止
		cam.SetStopCam(cam._thisTrans.position, ai.thisTrans);
		yield return new WaitForSeconds(1.0f);
			
		// The fighter switches to AI control, and the camera follows it for five seconds, then
		// freezes again for one.
		ai.state = FighterState.Control;
		
		cam.camMode = CamMode.Normal;
		cam.SetTarget(ai);
		yield return new WaitForSeconds(5.0f);
		
		// カメラをいったん止める
		cam.SetStopCam(cam._thisTrans.position, ai.thisTrans);
		yield return new WaitForSeconds(1.0f);
		
		// カメラのターゲットをプレイヤーに戻す
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		
		_player.state = FighterState.Control;
		_player._isPlayDataCalculator = true;
		
		// 次のステップに
		_playStepFunction = Step1;
		Joystick.joystick.EnableJoystick(true);
	}
	
	IEnumerator Direction2()
	{
		// Unlike Direction1, the player keeps control here; only play-data collection pauses for
		// the one-second spawn.
		_player._isPlayDataCalculator = false;	// プレイヤーのデータを取らないようにfalse
		
		PlaneManager planeMgr = PlaneManager.instance;
		
		{
			// The first of three identical kind-122 fighters. Each spawns at a random CenterSquare
			// corner, already boosting under AI control, and is tracked in _actorGears.
			DuelX.Fighter ai = planeMgr.CreateAIPlane
			(new PlaneInfo(planeMgr.GetPlaneInfo(122)), 
				new Vector3(
					Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
					Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
			
			ai.SetIntervalPreservation(true,_player);
			ai.Init(false);
			
			ai.state = FighterState.Control;
			ai._isPlayDataCalculator = false;	// プレイヤーのデータを取らないようにfalse
			ai._boostbutton = 1.0f;	// ブーストさせて移動
			ai.tag = "Enemy";
			_actorGears.Add(ai.gameObject);
		}
		
		{
			DuelX.Fighter ai = planeMgr.CreateAIPlane
			(new PlaneInfo(planeMgr.GetPlaneInfo(122)), 
				new Vector3(
					Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
					Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
			ai.SetIntervalPreservation(true,_player);
			ai.Init(false);
			
			ai.state = FighterState.Control;
			ai._isPlayDataCalculator = false;	// プレイヤーのデータを取らないようにfalse
			ai._boostbutton = 1.0f;	// ブーストさせて移動
			ai.tag = "Enemy";
			_actorGears.Add(ai.gameObject);
		}
		
		{
			DuelX.Fighter ai = planeMgr.CreateAIPlane
			(new PlaneInfo(planeMgr.GetPlaneInfo(122)), 
				new Vector3(
					Random.Range(0,2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
					Random.Range(0,2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
			_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
			ai.SetIntervalPreservation(true,_player);
			ai.Init(false);
			
			ai.state = FighterState.Control;
			ai._isPlayDataCalculator = false;	// プレイヤーのデータを取らないようにfalse
			ai._boostbutton = 1.0f;	// ブーストさせて移動
			ai.tag = "Enemy";
			_actorGears.Add(ai.gameObject);
		}
		
		yield return new WaitForSeconds(1.0f);
		
		_player._isPlayDataCalculator = true;
		
		_playStepFunction = Step1;
	}
	
	public override void FinishArrange ()
	{
		// タイマーを非表示に
		DuelX.PlayGUI.playGUI.ShowTimeUI(false);
		
		// The effect and the GArc object come from ScenarioStart, so this relies on ScenarioStart
		// having run.
		Destroy(_explosionEffect.gameObject);
		Destroy(_garc);
		
		// Destroys every tracked fighter, then the ground attacker if Step1 created it. Clearing
		// the list afterwards stops a second call from destroying them again.
		if(_actorGears.Count > 0)
		{
			for(int i = 0; i < _actorGears.Count; i++)
			{
				Destroy(_actorGears[i]);
			}
		}
		
		if(_groundEnemy != null) Destroy(_groundEnemy.gameObject);
		
		_actorGears.Clear();
	}
}
