/*
 * Stages a five-plane fight in which the enemies start firing one at a time. When the "Step1"
 * dialogue arrives, NextPlayStep spawns five ordinary AI planes at random corners and at several
 * gap distances along z, then starts Direction. Direction is a short fixed-camera shot that ends
 * by enabling the player's launcher and installing Step1. Once Step1 is installed, Update calls it
 * every frame, but first ends the scenario as a failure if the player has been destroyed. Step1
 * watches the alive-enemy count; after each kill it lets the fighter at index 0 close in and fire,
 * and it declares success when no enemies remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

/// <summary>
/// シナリオ.
/// </summary>
public class Scenario105 : Scenario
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
		// The player is put in Control at once, but its launcher stays off until Direction ends.
		case "Step1":
			
			//カメラをコントロールモードにする.
			CamControl.camControl.camMode = CamMode.Normal;
			
			//プレイヤーをコントロールモードに.
			_player.state = FighterState.Control;
			
			//プレイ用戦闘機生成クラス.
			PlaneManager planeManager = PlaneManager.instance;
			
			//スキル種類.
			List<SkillKind> skillKindList = new List<SkillKind>()
			{
				SkillKind.Rocket, SkillKind.Empty, SkillKind.Empty, SkillKind.Empty
			};
			
			// For each axis, Random.Range(0, 2) yields 0 or 1, which chooses +CenterSquare or
			// -CenterSquare, so each plane spawns at one of four corners.
			PlaneInfo planeInfo1 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			
			planeInfo1.SetSkillKinds(skillKindList);
			
			//ランダムで発生.
			Fighter plane1 = planeManager.CreateAIPlane(planeInfo1, new Vector3(
				Random.Range(0, 2)>0?Content.CenterSquare.x:-Content.CenterSquare.x,
				Random.Range(0, 2)>0?Content.CenterSquare.y:-Content.CenterSquare.y,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(1)), true, null);
			
			// The state comes from the mission level, choosing among NoControlAttack,
			// NoControlAttack and Control.
			plane1.state = 
				MissionLevelSystem.instance.GetMissionLevelFighterState(
					FighterState.NoControlAttack,
					FighterState.NoControlAttack,
					FighterState.Control);
			
			//生成したので初期化する.
			plane1.Init(false);
			
			// Only plane1 is aimed at the player, and it alone skips SetIntervalPreservation and
			// EnableLauncher(false).
			plane1.SetTarget(_player);
			
			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane1, new FighterPlayInfo(plane1, string.Empty, 0));
			
			// Planes 2 and 3 pass 2 to GetPlaneGapDistance, plane 4 passes -1 and plane 5 passes
			// -2, while plane1 passes 1.
			PlaneInfo planeInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			
			planeInfo2.SetSkillKinds(skillKindList);
			
			//ランダムで発生.
			Fighter plane2 = planeManager.CreateAIPlane(planeInfo2, new Vector3(
				Random.Range(0, 2)>0?Content.CenterSquare.x:-Content.CenterSquare.x,
				Random.Range(0, 2)>0?Content.CenterSquare.y:-Content.CenterSquare.y,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)), true, null);
			
			plane2.state = 
				MissionLevelSystem.instance.GetMissionLevelFighterState(
					FighterState.NoControlAttack,
					FighterState.NoControlAttack,
					FighterState.Control);
			
			// Each of planes 2 to 5 keeps an interval to the player with its launcher off; Step1
			// lifts both for whichever fighter is at index 0 after a kill.
			plane2.SetIntervalPreservation(true, _player);
			
			//生成したので初期化する.
			plane2.Init(false);
			plane2.EnableLauncher(false);
			

			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane2, new FighterPlayInfo(plane2, string.Empty, 0));
			
			PlaneInfo planeInfo3 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			
			planeInfo3.SetSkillKinds(skillKindList);
			
			//ランダムで発生.
			Fighter plane3 = planeManager.CreateAIPlane(planeInfo3, new Vector3(
				Random.Range(0, 2)>0?Content.CenterSquare.x:-Content.CenterSquare.x,
				Random.Range(0, 2)>0?Content.CenterSquare.y:-Content.CenterSquare.y,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(2)), true, null);
			
			plane3.state = 
				MissionLevelSystem.instance.GetMissionLevelFighterState(
					FighterState.NoControlAttack,
					FighterState.NoControlAttack,
					FighterState.Control);
			
			plane3.SetIntervalPreservation(true, _player);
			
			//生成したので初期化する.
			plane3.Init(false);
			plane3.EnableLauncher(false);
			
			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane3, new FighterPlayInfo(plane3, string.Empty, 0));
			
			PlaneInfo planeInfo4 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			
			planeInfo4.SetSkillKinds(skillKindList);
			
			//ランダムで発生.
			Fighter plane4 = planeManager.CreateAIPlane(planeInfo4, new Vector3(
				Random.Range(0, 2)>0?Content.CenterSquare.x:-Content.CenterSquare.x,
				Random.Range(0, 2)>0?Content.CenterSquare.y:-Content.CenterSquare.y,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(-1)), true, null);
			
			plane4.state = 
				MissionLevelSystem.instance.GetMissionLevelFighterState(
					FighterState.NoControlAttack,
					FighterState.NoControlAttack,
					FighterState.Control);
			
			plane4.SetIntervalPreservation(true, _player);
			
			//生成したので初期化する.
			plane4.Init(false);
			plane4.EnableLauncher(false);
			
			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane4, new FighterPlayInfo(plane4, string.Empty, 0));
			
			PlaneInfo planeInfo5 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
			
			planeInfo5.SetSkillKinds(skillKindList);
			
			//ランダムで発生.
			Fighter plane5 = planeManager.CreateAIPlane(planeInfo5, new Vector3(
				Random.Range(0, 2)>0?Content.CenterSquare.x:-Content.CenterSquare.x,
				Random.Range(0, 2)>0?Content.CenterSquare.y:-Content.CenterSquare.y,
				_player.thisTrans.position.z+Calculator.GetPlaneGapDistance(-2)), true, null);
			
			plane5.state = 
				MissionLevelSystem.instance.GetMissionLevelFighterState(
					FighterState.NoControlAttack,
					FighterState.NoControlAttack,
					FighterState.Control);
			
			plane5.SetIntervalPreservation(true, _player);
			
			//生成したので初期化する.
			plane5.Init(false);
			plane5.EnableLauncher(false);
			
			//プレイ中の敵機に登録.
			_playFighterManager.AddEnemy(plane5, new FighterPlayInfo(plane5, string.Empty, 0));
			
			// Difficulty is applied once all five planes are registered.
			SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
			
			// Threshold for Step1, one below the enemies alive; for example, with all five alive
			// the count is 5 and the threshold is 4.
			_enemyNextKillCount = _playFighterManager.lifeEnemyCount-1;

			_player.EnableLauncher(false);
			
			StartCoroutine(Direction());
			break;
		}
	}
	
	void Update()
	{
		// Stays idle until Direction installs Step1.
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
		
		// Parks the camera at the player's position plus (5, 5, 100), aimed at the player, for
		// four seconds.
		cam.SetStopCam(_player.thisTrans.position + new Vector3(5, 5, 100), 
		               _player.thisTrans);
		yield return new WaitForSeconds(4);
		
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		
		// One more second on the normal camera before any launcher is switched on.
		yield return new WaitForSeconds(1);
		
		_player.EnableLauncher(true);
		//プレイヤーの状態をコントロール出来るようにする.
		_player.state = FighterState.Control;
		// Switches on the launcher of the fighter at index 0 only; the rest wait for Step1.
		_playFighterManager.enemys[0].EnableLauncher(true);
		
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
		
		// After each kill, the threshold drops by one and the fighter now at index 0 drops its
		// interval and gets its launcher, so attackers join one per kill.
		_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
		
		Fighter enemy = _playFighterManager.enemys[0];
		
		enemy.SetIntervalPreservation(false, null);
		
		enemy.EnableLauncher(true);
	}
}
