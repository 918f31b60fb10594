/*
 * Runs a fight against two AI planes and an ace in which enemy fire is switched on one fighter at
 * a time. When the "Step1" dialogue arrives, NextPlayStep spawns all three with launchers off,
 * freezes the player and starts the Direction coroutine. Direction pans the camera over the
 * enemies, hands control back and then installs Step1 as _playStepFunction. After that, Update
 * first ends the scenario as a failure if the player is gone, keeps the explosion effect below and
 * ahead of the player, and then calls Step1. FinishArrange destroys that effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;


/// <summary>
/// シナリオ.
/// </summary>
public class Scenario104 : Scenario
{
	/// <summary>
	/// プレイ用戦闘機管理クラス.
	/// </summary>
	PlayFighterManager _playFighterManager;
	
	/// <summary>
	/// プレイヤー.
	/// </summary>
	Fighter _player;

	/// <summary>
	/// 敵の次末撃墜数.
	/// </summary>
	int _enemyNextKillCount;

	/// <summary>
	/// 爆発エフェクトトランスフォーム.
	/// </summary>
	Transform _explosionEffect;

	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);
		
		_playFighterManager = PlayFighterManager.instance;
		
		_player = _playFighterManager.player;

		// Loads the effect prefab from Resources and keeps only the instance's transform, so
		// Update can move it and FinishArrange can destroy its GameObject.
		GameObject prefab = (GameObject)Resources.Load("Prefab/Particle/WarEffectDirection");
		
		GameObject obj = Object.Instantiate(prefab);
		
		_explosionEffect = obj.transform;

		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}

	/// <summary>
	/// 次のプレイステップ.
	/// </summary>
	public override void NextPlayStep()
	{
		//ダイアログをとりあえず閉じる.
		DialogueGUI.instance.CloseDialogue();

		DialogueInfo info = _scenario[_scenarioIndex];
		
		switch (info._dialogue)
		{
		case "Step1":
			
			
			//カメラをコントロールモードにする.
			CamControl.camControl.camMode = CamMode.Normal;
			
			//プレイヤーの状態はNoControl.
			_player.state = FighterState.NonControl;
			
			//プレイ用戦闘機生成クラス.
			PlaneManager planeManager = PlaneManager.instance;
			
			//スキル種類.
			List<SkillKind> skillKindList = new List<SkillKind>()
			{
				SkillKind.Rocket, SkillKind.Empty, SkillKind.Empty, SkillKind.Empty
			};
			
			// For each axis, Random.Range(0, 2) returns 0 or 1, which picks +CenterSquare or
			// -CenterSquare, so the plane appears at one of four corners, one plane gap ahead of
			// the player on z.
			PlaneInfo planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			
			planeInfo1.SetSkillKinds(skillKindList);
			
			//ランダムで発生.
			Fighter plane1 = planeManager.CreateAIPlane(planeInfo1, new Vector3(
				Random.Range(0, 2)>0?Content.CenterSquare.x:-Content.CenterSquare.x,
				Random.Range(0, 2)>0?Content.CenterSquare.y:-Content.CenterSquare.y,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)), true, null);
			
			// plane1 heads for x = -4 and plane2 for x = +4, while the ace below heads for the
			// origin.
			plane1.SetMoveTarget(Vector2.right*-4f);
			
			//生成したので初期化する.
			plane1.Init(false);
			
			plane1.EnableLauncher(false);
			
			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane1, new FighterPlayInfo(plane1, string.Empty, 0));
			
			PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			
			planeInfo2.SetSkillKinds(skillKindList);
			
			//ランダムで発生.
			Fighter plane2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(
				Random.Range(0, 2)>0?Content.CenterSquare.x:-Content.CenterSquare.x,
				Random.Range(0, 2)>0?Content.CenterSquare.y:-Content.CenterSquare.y,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)), true, null);
			
			plane2.SetMoveTarget(Vector2.right*4f);
			
			// plane2 and the ace keep an interval to the player but plane1 does not; Step1 clears
			// the interval for whichever fighter is at index 0 when that fighter's turn comes.
			plane2.SetIntervalPreservation(true, _player);
			
			//生成したので初期化する.
			plane2.Init(false);
			
			plane2.EnableLauncher(false);
			
			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane2, new FighterPlayInfo(plane2, string.Empty, 0));
			
			// This runs before the ace is registered.
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			
			//エースパイロット.
			ActorPlayerInfo info2 = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(20));
			
			Fighter plane3 = planeManager.CreateAIAcePlane(info2, new Vector3(
				0f,
				0f,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)), true, null);
			

			plane3.SetMoveTarget(Vector2.zero);

			plane3.SetIntervalPreservation(true, _player);
			
			//生成したので初期化する.
			plane3.Init(false);
			
			plane3.EnableLauncher(false);
			
			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane3, info2);
			
			// Sets the threshold Step1 waits for, one below the enemies now alive; for example, 3
			// alive gives 2, so Step1 acts on the first kill.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount-1;
			
			_player.EnableLauncher(false);

			StartCoroutine(Direction());
			break;
		}
	}

	void Update()
	{
		// _playStepFunction stays null until Direction finishes, so neither the loss check nor the
		// effect tracking runs during the opening camera work.
		if (_playStepFunction == null) return;
		
		//プレイヤーがいなかったら負けとする(爆死).
		if (_playFighterManager.player == null)
		{
			_successResult = false;
			
			SetResultScenario();
			
			StepFinish(2);
			return;
		}
		
		if (_explosionEffect != null && _player != null)
		{
			// Follows the player's x and z only: the effect stays at y = -70 and 60 units further
			// along z than the player.
			_explosionEffect.position = new Vector3(_player.thisTrans.position.x,
			                                         -70,
			                                         _player.thisTrans.position.z+60);
		}
		
		_playStepFunction();
	}
	
	/// <summary>
	/// 演出.
	/// </summary>
	IEnumerator Direction()
	{
		Joystick.joystick.EnableJoystick(false);
		
		CamControl cam = CamControl.camControl;
		
		List<Fighter> enemys = _playFighterManager.enemys;

		Vector3 targetToCamDir = new Vector3(1f, 0.2f, 0f).normalized;
		// Frames the last entry of enemys from the direction (1, 0.2, 0), with the camera rotated
		// to look back along the opposite of that direction.
		cam.SetFiexdCam(enemys[enemys.Count-1].thisTrans, 
		                targetToCamDir,
		                10,
		                Quaternion.LookRotation(-targetToCamDir));
		yield return new WaitForSeconds(1);
		
		cam.SetFixedTargetMove(new Vector3(0f, 0.5f, 1f).normalized,
		                       10,
		                       1);
		yield return new WaitForSeconds(3);
		
		// Indexes 2 and Count-1 rely on enemys holding at least three fighters, as the three added
		// in NextPlayStep make it.
		cam.SetStopCam(cam._thisTrans.position, _playFighterManager.enemys[2].transform);
		yield return new WaitForSeconds(2);
		
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		
		// Only index 0 gets its launcher here; the other enemies stay silent until Step1 promotes
		// them, one per kill.
		enemys[0].EnableLauncher(true);
			
		//プレイヤー以外を襲わせる.
		for (int i = 0; i < enemys.Count-1; i++)
		{
			// Every enemy except the last gets a state picked by the mission level and targets the
			// player; the last one is set to Control just below.
			enemys[i].state = 
				MissionLevelSystem.instance.GetMissionLevelFighterState(
					FighterState.NoControlAttack,
					FighterState.NoControlAttack,
					FighterState.Control);
			
			enemys[i].SetTarget(_player);
		}
		
		enemys[enemys.Count-1].state = FighterState.Control;
		
		enemys[2]._boostbutton = 1f;
		
		//プレイヤーの状態をコントロール出来るようにする.
		_player.EnableLauncher(true);
		_player.state = FighterState.Control;
		
		Joystick.joystick.EnableJoystick(true);
		
		//プレイステップ実行.
		_playStepFunction = Step1;
	}

	/// <summary>
	/// ステップ1.
	/// </summary>
	void Step1()
	{
		//敵の撃墜数が違っていたら処理の必要ないので即抜ける.
		if (_playFighterManager.lifeEnemyCount > _enemyNextKillCount) return;
		
		//プレイヤー以外敵がいないので勝ちとして処理終了.
		if (_playFighterManager.lifeEnemyCount == 0)
		{
			_successResult = true;
			
			SetResultScenario();
			
			StepFinish(2);
			return;
		}
		
		// Lowers the threshold by one and gives the fighter now at index 0 free movement and a
		// live launcher, so enemies join the attack one at a time.
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
		
		Fighter enemy = _playFighterManager.enemys[0];
		
		enemy.SetIntervalPreservation(false, null);
		
		enemy.EnableLauncher(true);
	}

	public override void FinishArrange()
	{
		// Relies on ScenarioStart having created the effect.
		Object.Destroy(_explosionEffect.gameObject);
	}
}
