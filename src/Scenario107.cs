/*
 * Fights three ace planes built from the same actor entry. When the "Step1" dialogue arrives,
 * NextPlayStep spawns them at random corners one gap ahead, keeps the player's launcher off and
 * starts Direction. Direction frames the player, sends the aces to x = 0, +4 and -4, and waits
 * until three of them report MoveTargetFinish. It then boosts the outer two, restores the normal
 * camera, gives every fighter Control and installs Step1. Update then runs Step1 each frame after
 * the player-destroyed failure check; Step1 frees the fighter at index 0 after each kill and
 * declares success when no enemies remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

/// <summary>
/// シナリオ.
/// </summary>
public class Scenario107 : Scenario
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

	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);
		
		_playFighterManager = PlayFighterManager.instance;
		
		_player = _playFighterManager.player;

		Joystick.joystick.SetJoysticCondition(true, true, true, true);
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
			
			//プレイヤーをコントロールモードに.
			_player.state = FighterState.Control;
			
			//プレイ用戦闘機生成クラス.
			PlaneManager planeManager = PlaneManager.instance;
			
			// Each ace gets its own ActorPlayerInfo, constructed from entry 21, and that same
			// object is later passed to AddEnemy.
			ActorPlayerManager acePlayerManager = ActorPlayerManager.instance;
			
			//エースパイロット.
			ActorPlayerInfo info1 = new ActorPlayerInfo(acePlayerManager.GetActorPlayerInfo(21));
			
			//ランダムで発生.
			Fighter plane1 = planeManager.CreateAIAcePlane(info1, new Vector3(
				Random.Range(0, 2)>0?Content.CenterSquare.x:-Content.CenterSquare.x,
				Random.Range(0, 2)>0?Content.CenterSquare.y:-Content.CenterSquare.y,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)), true, null);
			
			plane1.state = FighterState.Control;

			//生成したので初期化する.
			plane1.Init(false);
			
			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane1, info1);
			
			ActorPlayerInfo info2 = new ActorPlayerInfo(acePlayerManager.GetActorPlayerInfo(21));
			
			//ランダムで発生.
			Fighter plane2 = planeManager.CreateAIAcePlane(info2, new Vector3(
				Random.Range(0, 2)>0?Content.CenterSquare.x:-Content.CenterSquare.x,
				Random.Range(0, 2)>0?Content.CenterSquare.y:-Content.CenterSquare.y,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)), true, null);

			// plane1 keeps no interval, while plane2 and plane3 hold one to the player until Step1
			// releases them.
			plane2.state = FighterState.Control;
			plane2.SetIntervalPreservation(true, _player);
			
			//生成したので初期化する.
			plane2.Init(false);
			
			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane2, info2);
			
			ActorPlayerInfo info3 = new ActorPlayerInfo(acePlayerManager.GetActorPlayerInfo(21));
			
			//ランダムで発生.
			Fighter plane3 = planeManager.CreateAIAcePlane(info3, new Vector3(
				Random.Range(0, 2)>0?Content.CenterSquare.x:-Content.CenterSquare.x,
				Random.Range(0, 2)>0?Content.CenterSquare.y:-Content.CenterSquare.y,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)), true, null);
			
			plane3.state = FighterState.Control;
			plane3.SetIntervalPreservation(true, _player);
			
			//生成したので初期化する.
			plane3.Init(false);
			
			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane3, info3);
			
			// With three aces alive, lifeEnemyCount is 3 and the threshold is 2, so Step1 reacts
			// to the first kill.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount-1;

			_player.EnableLauncher(false);
			
			StartCoroutine(Direction());
			break;
		}
	}
	
	void Update()
	{
		if (_playStepFunction == null) return;
		
		//プレイヤーがいなかったら負けとする(爆死).
		if (_playFighterManager.player == null)
		{
			_successResult = false;
			
			SetResultScenario();
			
			StepFinish(2);
			return;
		}
		
		_playStepFunction();
	}
	
	/// <summary>
	/// 演出.
	/// </summary>
	IEnumerator Direction()
	{
		CamControl cam = CamControl.camControl;

		// Sends the player toward the origin while the camera holds.
		_player.SetMoveTarget(Vector3.zero);
		
		// Fixes the camera on the player from the direction (0, 0.1, 1), rotated to look back
		// along (0, -0.1, -1).
		cam.SetFiexdCam(_player.transform, 
		                new Vector3(0f, 0.1f, 1f).normalized,
		                40,
		                Quaternion.LookRotation(new Vector3(0f, -0.1f, -1f).normalized));
		yield return new WaitForSeconds(2);

		List<Fighter> enemys = _playFighterManager.enemys;

		// Indexes 0 to 2 rely on the three aces registered in NextPlayStep.
		enemys[0].SetMoveTarget(Vector2.zero);
		enemys[1].SetMoveTarget(Vector2.right*4f);
		enemys[2].SetMoveTarget(Vector2.right*-4f);
		
		int finishCount = 0;
		
		// Recounts from zero every half second and exits only when exactly three enemies are in
		// MoveTargetFinish at once.
		while (finishCount != 3)
		{
			finishCount = 0;
			
			for (int i = 0; i < enemys.Count; i++)
			{
				if (enemys[i].state == FighterState.MoveTargetFinish)
				{
					finishCount++;
				}
			}
			
			yield return new WaitForSeconds(0.5f);
		}

		yield return new WaitForSeconds(1);

		// After a one-second pause, the two outer aces boost away while the middle one stays.
		enemys[1]._boostbutton = 1f;
		enemys[2]._boostbutton = 1f;
		
		yield return new WaitForSeconds(1);
		
		// Freezes the camera where it is, now aimed at the player, for two seconds.
		cam.SetStopCam(cam._thisTrans.position, _player.thisTrans);
		yield return new WaitForSeconds(2);

		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		
		_player.EnableLauncher(true);
		//プレイヤーの状態をコントロール出来るようにする.
		_player.state = FighterState.Control;
		// Only the fighter at index 0 gets a live launcher here; the others are enabled one per
		// kill by Step1.
		_playFighterManager.enemys[0].EnableLauncher(true);

		// Moves all three aces out of MoveTargetFinish into Control so that they fight.
		enemys[0].state = FighterState.Control;
		enemys[1].state = FighterState.Control;
		enemys[2].state = FighterState.Control;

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
			
			StepFinish(2f);
			return;
		}
		
		// Drops the threshold by one and releases the fighter now at index 0 from its interval,
		// with its launcher on.
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount-1;
		
		Fighter enemy = _playFighterManager.enemys[0];
		
		enemy.SetIntervalPreservation(false, null);
		
		enemy.EnableLauncher(true);
	}
}
