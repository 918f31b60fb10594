/*
 * Runs a timed survival round inside a tunnel obstacle. After the "Step1" dialogue, a ground
 * attacker is created and fires one missile every _missileDelay seconds while a 165-second
 * countdown runs, and reaching zero counts as success. Update runs Step1 each frame once it is
 * installed, first ending in failure if the player is gone.
 */
using UnityEngine;
using DuelX;

/// <summary>
/// シナリオ.
/// </summary>
public class Scenario106 : Scenario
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
	/// ミサイルデレイ.
	/// </summary>
	float _missileDelay = 3;

	/// <summary>
	/// ミサイルのプレハブ.
	/// </summary>
	string _missilePrefabName;

	/// <summary>
	/// 地上敵.
	/// </summary>
	GroundAttaker _groundEnemy;
	
	/// <summary>
	/// 現在のミサイルデレイ.
	/// </summary>
	float _currentMissileDelay;

	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);
		
		_playFighterManager = PlayFighterManager.instance;
		
		_player = _playFighterManager.player;

		// The missile prefab is passed to MissileFire by its enum name string.
		_missilePrefabName = BulletKind.NormalMissile.ToString();

		Joystick.joystick.SetJoysticCondition(false, true, true, true);

		BackgroundManager.instance.SetObstacle(ObstacleKind.Tunnel);
		
		_remainTime = 165f;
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

			PlayGUI.playGUI.ShowTimeUI(true);
			_groundEnemy = GroundAttaker.Create(_player, 20);

			CamControl.camControl.camMode = CamMode.Normal;
			
			_player.state = FighterState.Control;
			_player.EnableLauncher(true);
			
			_playStepFunction = Step1;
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
	
	void Step1()
	{
		float deltaTime = Time.deltaTime;
		
		_remainTime -= deltaTime;
		
		// The clamp keeps the label from going negative and lets the exact zero test below fire.
		if (_remainTime < 0)
		{
			_remainTime = 0;
		}
		
		PlayGUI.playGUI.SetTimeLabel(_remainTime);

		if (_remainTime == 0) 
		{
			_successResult = true;
			
			SetResultScenario();
			
			StepFinish(2);
			return;
		}

		_currentMissileDelay += deltaTime;

		if (_currentMissileDelay >= _missileDelay)
		{
			// The timer is reset to 0 rather than having 3 subtracted, so any overshoot is
			// dropped; for example, a frame that reaches 3.02 fires once and restarts the count
			// from 0.
			_currentMissileDelay = 0;
			_groundEnemy.MissileFire(1, _missilePrefabName, 0f);
		}

	}

	public override void FinishArrange()
	{
		// Guards the case where Step1 never ran, leaving no attacker to destroy.
		if (_groundEnemy != null)
		{
			Object.Destroy(_groundEnemy.gameObject);
		}

		PlayGUI.playGUI.ShowTimeUI(false);
	}
}
