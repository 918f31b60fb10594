/*
 * Implements five mission scenarios, each a Scenario subclass driven the same way. ScenarioStart
 * caches the fighter manager and player and sets joystick flags. NextPlayStep closes the dialogue,
 * acts on the current entry's text and installs a poll method, which Update then calls each frame.
 * Once a poll method is installed, each scenario fails when the manager's player reference becomes
 * null, and succeeds when its own goal is met: an empty enemy list in four of them, a finished
 * countdown in Scenario73. Enemies come from PlaneManager and are registered with
 * PlayFighterManager, so lifeEnemyCount and enemys reflect them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DuelX;
using P2T;

/// <summary>
/// Three waves keyed by dialogue entries. In each wave one fighter attacks at once and the rest
/// hold near the player, released one per kill. Only the third wave's clear records success.
/// </summary>
public class Scenario71 : Scenario
{
	/// <summary>
	/// Both references are cached in ScenarioStart, so NextPlayStep and the poll methods assume
	/// ScenarioStart ran first.
	/// </summary>
	private PlayFighterManager	_playFighterManager;
	private Fighter				_player;
	/// <summary>
	/// Live-enemy count the poll method waits for. It is reseeded to the live count minus one after
	/// each spawn wave and after each release.
	/// </summary>
	private int					_enemyNextKillCount;
	
	// Use this for initialization
	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);    
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		// Unlike Scenario72 and Scenario74, the third joystick flag is off here.
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}
	
	/// <summary>
	/// Entries whose text matches no case fall through the switch and change nothing, leaving the
	/// previous poll method in place.
	/// </summary>
	public override void NextPlayStep ()
	{
	    DialogueGUI.instance.CloseDialogue();
		DialogueInfo info = _scenario[_scenarioIndex];
		switch(info._dialogue)
		{
		case "Step1":
		{
			CamControl.camControl.camMode = CamMode.Normal;
			
			_player.state = FighterState.Control;
			PlaneManager planeManager = PlaneManager.instance;
			{
				{
					// Random.Range(0,2) on ints returns 0 or 1, so x and y independently take plus
					// or minus CenterSquare, giving one of four corners. This wave passes gap
					// arguments 1, 1, 2, 2 to GetPlaneGapDistance.
					PlaneInfo pInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
					
					// The state is drawn by MissionLevelSystem from three candidates and assigned
					// before Init, as in every AI spawn in this class.
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.Init(false);
					// Only this first fighter fires and targets the player from the start.
					plane.EnableLauncher(true);
					
					plane.SetTarget(_player);
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				{
					PlaneInfo pInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo2,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					// Held fighters keep their interval to the player with launchers off until
					// Step1 releases them.
					plane.SetIntervalPreservation(true, _player);
					plane.Init(false);
					plane.EnableLauncher(false);
					
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				{
					PlaneInfo pInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo2,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.SetIntervalPreservation(true, _player);
					plane.Init(false);
					plane.EnableLauncher(false);
					
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				{
					PlaneInfo pInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo2,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.SetIntervalPreservation(true, _player);
					plane.Init(false);
					plane.EnableLauncher(false);
					
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				
				// Called after all four AddEnemy calls, so the whole wave is registered when it
				// runs.
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			}
			
			_player.EnableLauncher(true);
			
			// From here Update calls Step1 every frame.
			_playStepFunction = new EventCall(Step1);
			break;
		}
		// Second wave: two fighters placed behind the player with gap argument -1, one attacking
		// and one held. Unlike "Step1", SetLevelOfDifficultyEnemys is not called for this wave.
		case "Step2":
		{
			PlaneManager planeManager = PlaneManager.instance;
			{
				int missionLevel = _playFighterManager.playerPlayInfo._playerLevel;
				
				{
					PlaneInfo pInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.Init(false);
					plane.EnableLauncher(true);
					
					plane.SetTarget(_player);
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				{
					PlaneInfo pInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo2,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-1)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.SetIntervalPreservation(true, _player);
					plane.Init(false);
					plane.EnableLauncher(false);
					
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				
				// If the earlier wave is cleared, the live count is 2 here, giving 1, so the first
				// kill releases the held fighter.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			}
			
			// Same poll as the first wave.
			_playStepFunction = new EventCall(Step1);
			break;
		}
		// Final wave: four fighters at gap arguments 1 to 4. Its clear is polled by Step3, the
		// only path in this class that sets success.
		case "Step3":
		{
			PlaneManager planeManager = PlaneManager.instance;
			{
				int missionLevel = _playFighterManager.playerPlayInfo._playerLevel;
				
				{
					PlaneInfo pInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.Init(false);
					plane.EnableLauncher(true);
					plane.SetTarget(_player);
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				{
					PlaneInfo pInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo2,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.SetIntervalPreservation(true, _player);
					plane.Init(false);
					plane.EnableLauncher(false);
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				{
					PlaneInfo pInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo2,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.SetIntervalPreservation(true, _player);
					plane.Init(false);
					plane.EnableLauncher(false);
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				{
					PlaneInfo pInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo2,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(4)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.NoControlAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.SetIntervalPreservation(true, _player);
					plane.Init(false);
					plane.EnableLauncher(false);
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			}
			
			_playStepFunction = new EventCall(Step3);
			break;
		}
		}
	}
    
	/// <summary>
	/// Does nothing until a wave installs a poll method. While the player reference is null, each
	/// frame records failure and calls StepFinish(2.0f) instead of polling.
	/// </summary>
	void Update()
	{
		if (_playStepFunction == null)
			return;
		if(_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2.0f);
			return;
		}
	    _playStepFunction();
	}
	
	void Step1()
	{
		// Fires each time the live-enemy count drops to or below the awaited value. The count is
		// seeded at spawn total minus one, so the first kill triggers it. Example: 4 spawned gives
		// 3; after one kill, 3 equals 3.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			// Zero live enemies finishes the step after 1 second without setting a result, which
			// lets this method serve both the "Step1" and "Step2" waves.
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				StepFinish(1.0f);
			}
			else
			{
				// Setting the target one below the live count before releasing the next waiting
				// enemy makes the next kill trigger this branch again (3, then 2, 1, 0). If two
				// enemies fall in the same frame, one waiting enemy is released.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// The calls act on whichever fighter sits at index 0 of the manager's enemys list,
				// whether it is held or already attacking.
				Fighter enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
			}
		}
	}
	
	/// <summary>
	/// Same release logic as Step1, but clearing the wave records success and finishes after 2
	/// seconds.
	/// </summary>
	void Step3()
	{
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish(2.0f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				Fighter enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
			}
		}
	}
}

/// <summary>
/// Holds the camera for a timed lead-in, then runs a single duel against an ace built from actor
/// record 13.
/// </summary>
public class Scenario72 : Scenario
{
	private PlayFighterManager	_playFighterManager;
	private Fighter				_player;
	
	// Use this for initialization
	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);    
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
	}
	
	public override void NextPlayStep ()
	{
	    DialogueGUI.instance.CloseDialogue();
		DialogueInfo info = _scenario[_scenarioIndex];
		switch(info._dialogue)
		{
		case "Step1":
		{
			// Parks the camera at an offset of (5, 0, 60) from the player while passing the
			// player's transform. During the 4-second finish the player has launchers off and
			// boost at 1.0.
			CamControl.camControl.SetStopCam(_player.thisTrans.position + new Vector3(5, 0, 60), _player.thisTrans);
			_player.EnableLauncher(false); _player._boostbutton = 1.0f;
			StepFinish(4.0f);
			break;
		}
		case "Step2":
		{
			CamControl.camControl.camMode = CamMode.Normal;
			
			_player.state = FighterState.Control;
			PlaneManager planeManager = PlaneManager.instance;
			{
				{
					// Copies actor record 13 into a new ActorPlayerInfo. That object is also
					// passed to AddEnemy as the play info, instead of a FighterPlayInfo.
					ActorPlayerInfo pInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(13));
					
					// Gap argument -2 places the ace behind the player. Its state is fixed to
					// Control rather than drawn from MissionLevelSystem.
					AIFighter plane = planeManager.CreateAIAcePlane(pInfo,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(-2)));
					
					plane.state = FighterState.Control;
					plane.Init(false);
					plane.EnableLauncher(true);
					plane.SetTarget(_player);
					
					_playFighterManager.AddEnemy(plane, pInfo);
				}
				
				_player.EnableLauncher(true);
				
				_playStepFunction = new EventCall(Step2);
			}
			break;
		}
		}
	}
    
	void Update()
	{
		if (_playStepFunction == null)
			return;
		if(_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2.0f);
			return;
		}
	    _playStepFunction();
	}
	
	/// <summary>
	/// With no held fighters to release, success needs only a live count of zero.
	/// </summary>
	void Step2()
	{
		if(_playFighterManager.lifeEnemyCount == 0)
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(2.0f);
		}
	}	
}

/// <summary>
/// Timed survival in a tunnel. A ground attacker fires sky mines and missiles on fixed delays until
/// 210 seconds run out, and after 90 seconds the fire slows and an AI fighter joins. Killing that
/// fighter is not required to succeed.
/// </summary>
public class Scenario73 : Scenario
{
	private PlayFighterManager	_playFighterManager;
	private Fighter				_player;
	
	private GroundAttaker		_groundEnemy;
	private string 				_missilePrefabName;
	/// <summary>
	/// Seconds between volleys of each kind. Both start at 4, and CreateEnemy raises them to 30.
	/// </summary>
	private float			_skyMineDelay = 4.0f;
	private float			_missileDelay = 4.0f;
	
	/// <summary>
	/// Time accumulated since the last volley of each kind, advanced only while the clock runs.
	/// </summary>
	private float				_currentSkyMineTime = 0;
	private float				_currentMissileTime = 0;
	
	// Use this for initialization
	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);    
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(false, true, true, true);
		DuelX.PlayGUI.playGUI.ShowTimeUI(true);
		// The missile prefab name is the enum member's name, passed unchanged to each MissileFire
		// call.
		_missilePrefabName = BulletKind.NormalMissile.ToString();
		BackgroundManager.instance.SetObstacle(ObstacleKind.Tunnel);
		// _remainTime is inherited from Scenario. This stage sets it to 210 seconds, and Step1
		// counts it down.
		_remainTime = 210.0f;
	}
	
	public override void NextPlayStep ()
	{
	    DialogueGUI.instance.CloseDialogue();
		DialogueInfo info = _scenario[_scenarioIndex];
		switch(info._dialogue)
		{
		case "Step1":
		{
			CamControl.camControl.camMode = CamMode.Normal;
			
			_player.state = FighterState.Control;
			
			// The attacker is created when "Step1" begins, and FinishArrange destroys it.
			// CreateEnemy's 90-second wait starts at the same moment as the clock.
			_groundEnemy = GroundAttaker.Create(_player, 20.0f);
			StartCoroutine(CreateEnemy());
			
			_playStepFunction = new EventCall(Step1);
			_player.EnableLauncher(true);
			break;
		}
		}
	}
    
	void Update()
	{
		if (_playStepFunction == null)
			return;
		if(_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2.0f);
			return;
		}
	    _playStepFunction();
	}
	
	void Step1()
	{
		// One deltaTime sample drives the clock and both volley timers, so they advance together.
		float	deltaTime = Time.deltaTime;
		_remainTime -= deltaTime;
		// The clamp keeps the label from showing a negative time, and the else branch then fires
		// on the frame the clock reaches zero.
		if(_remainTime < 0.0f)
			_remainTime = 0.0f;
		
		DuelX.PlayGUI.playGUI.SetTimeLabel(_remainTime);
		
		if(_remainTime > 0.0f)
		{
			_currentSkyMineTime += deltaTime;
			// Resetting to 0 instead of subtracting the delay drops the overshoot: at 60 fps
			// (about 0.0167 s per frame) a volley lands on frame 240 or 241. When CreateEnemy
			// raises the delay, time already banked still counts, so 2.5 s banked means the next
			// volley comes 27.5 s later.
			if(_currentSkyMineTime >= _skyMineDelay)
			{
				_currentSkyMineTime = 0;
				// SkyMineFire is a coroutine, so it runs through StartCoroutine. A new one starts
				// on every volley, even if the previous one is still running.
				StartCoroutine(_groundEnemy.SkyMineFire(3));
				
			}
			
			_currentMissileTime += deltaTime;
			if(_currentMissileTime >= _missileDelay)
			{
				_currentMissileTime = 0;
				_groundEnemy.MissileFire(1, _missilePrefabName);
			}
		}
		else
		{
			// The empty clock is the only success path here; live enemies are not checked.
			_successResult = true;
			SetResultScenario();
			StepFinish(2.0f);
		}
	}
	
	/// <summary>
	/// The null check covers finishing before "Step1" created the attacker.
	/// </summary>
	public override void FinishArrange()
	{
		PlayGUI.playGUI.ShowTimeUI(false);
		if(_groundEnemy != null)
			MonoBehaviour.Destroy(_groundEnemy.gameObject);
	}
	
	/// <summary>
	/// Started alongside the clock, and both use scaled time, so about 120 of the 210 seconds
	/// remain when the fighter arrives.
	/// </summary>
	IEnumerator CreateEnemy()
	{
		yield return new WaitForSeconds(90);
		
		_skyMineDelay = 30.0f;
		_missileDelay = 30.0f;
		
		// Turns on the first joystick flag, which ScenarioStart left off.
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
		
		PlaneManager planeMgr = PlaneManager.instance;
		// If the player is already gone, nothing spawns, but the slower volley delays set above
		// still apply.
		if(_player != null)
		{
			PlaneInfo planeInfo = new PlaneInfo(planeMgr.GetPlaneInfo(GetPlaneKind()));
			
			Fighter ai = planeMgr.CreateAIPlane(planeInfo, new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x:Content.CenterSquare.x,
					UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y:Content.CenterSquare.y,
					_player.thisTrans.position.z  + Calculator.GetPlaneGapDistance(-1))
				);
			
			ai.state = FighterState.Control;
			ai.Init(false);
			ai.EnableLauncher(true);
			ai._isPlayDataCalculator = true;
			
			_playFighterManager.AddEnemy(ai, new FighterPlayInfo(ai));
			ai._boostbutton = 1.0f;
		}
	}
}

/// <summary>
/// Plays a camera sequence introducing an ace from actor record 14, then succeeds once no enemies
/// remain. The ace spawns with its launcher off, and only the Direction coroutine arms it.
/// </summary>
public class Scenario74 : Scenario
{
	private PlayFighterManager	_playFighterManager;
	private Fighter				_player;
	
	// Use this for initialization
	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);    
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
	}
	
	public override void NextPlayStep ()
	{
	    DialogueGUI.instance.CloseDialogue();
		DialogueInfo info = _scenario[_scenarioIndex];
		switch(info._dialogue)
		{
		case "Step1":
		{
			CamControl.camControl.camMode = CamMode.Normal;
			_player.state = FighterState.Control;
			PlaneManager planeManager = PlaneManager.instance;
			{
				{
					ActorPlayerInfo pInfo = new ActorPlayerInfo(ActorPlayerManager.instance.GetActorPlayerInfo(14));
					
					// Gap argument 1 puts the ace ahead of the player, and no target is set here,
					// unlike Scenario72.
					AIFighter plane = planeManager.CreateAIAcePlane(pInfo,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
					
					plane.state = FighterState.Control;
					plane.Init(false);
					_playFighterManager.AddEnemy(plane, pInfo);
				}
				// Started after AddEnemy so that Direction can read the ace as enemys[0].
				StartCoroutine(Direction());
			}
			break;
		}
		}
	}
    
	void Update()
	{
		if (_playStepFunction == null)
			return;
		if(_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2.0f);
			return;
		}
	    _playStepFunction();
	}
	
	IEnumerator Direction()
	{
		Joystick.joystick.EnableJoystick(false);
		CamControl cam = CamControl.camControl;
		// Assumes the ace is the entry at index 0 of the manager's enemy list.
		Fighter ai = _playFighterManager.enemys[0];
		// The direction is normalized (1, 0.2, 0) and is passed to SetFiexdCam with distance 10.
		// The rotation's forward is the opposite direction, pointing from that side back toward
		// the ace.
		Vector3 targetToCamDir = new Vector3(1, 0.2f, 0).normalized;
		cam.SetFiexdCam(ai.thisTrans, targetToCamDir, 10, Quaternion.LookRotation(-targetToCamDir));
		
		yield return new WaitForSeconds(1);
		cam.SetFixedTargetMove(new Vector3(0, 0.5f, 1).normalized, 10, 1);
		
		yield return new WaitForSeconds(3);
		// Freezes the camera where the previous move left it, still handing over the ace's
		// transform.
		cam.SetStopCam(cam._thisTrans.position, ai.transform);
		
		yield return new WaitForSeconds(2);
		cam.camMode = CamMode.Normal;
		cam.SetTarget(_player);
		// Both launchers are armed together only after the 1 + 3 + 2 seconds of waits.
		ai.EnableLauncher(true); _player.EnableLauncher(true);
		Joystick.joystick.EnableJoystick(true);
		
		// Installed last, so Update neither polls nor detects a lost player during the six-second
		// sequence.
		_playStepFunction = new EventCall(Step1);
	}
	
	void Step1()
	{
		if(_playFighterManager.lifeEnemyCount == 0)
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(2.0f);
		}
	}	
}

/// <summary>
/// One held-and-release wave in the style of Scenario71's first. Four fighters spawn, the first
/// attacks at once, and each kill releases another. Clearing the wave records success.
/// </summary>
public class Scenario75 : Scenario
{
	private PlayFighterManager	_playFighterManager;
	private Fighter				_player;
	private int					_enemyNextKillCount;
	
	// Use this for initialization
	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
		Joystick.joystick.SetJoysticCondition(true, true, false, true);
	}
	
	public override void NextPlayStep ()
	{
	    DialogueGUI.instance.CloseDialogue();
		DialogueInfo info = _scenario[_scenarioIndex];
		switch(info._dialogue)
		{
		case "Step1":
		{
			CamControl.camControl.camMode = CamMode.Normal;
			
			_player.state = FighterState.Control;
			PlaneManager planeManager = PlaneManager.instance;
			{
				{
					PlaneInfo pInfo = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)));
					
					// ContinueAttack is the first candidate here, where Scenario71 passes
					// NoControlAttack; the other two candidates match.
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.Init(false);
					plane.EnableLauncher(true);
					
					plane.SetTarget(_player);
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				{
					PlaneInfo pInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo2,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					// Held fighters get no EnableLauncher(false) call here. Step1 calls
					// EnableLauncher(true) when releasing them.
					plane.SetIntervalPreservation(true, _player);
					plane.Init(false);
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				{
					PlaneInfo pInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo2,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(2)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.SetIntervalPreservation(true, _player);
					plane.Init(false);
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				{
					PlaneInfo pInfo2 = new PlaneInfo(planeManager.GetPlaneInfo(GetPlaneKind()));
					Fighter plane = planeManager.CreateAIPlane(pInfo2,
						new Vector3(UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.x : Content.CenterSquare.x,
							UnityEngine.Random.Range(0,2) == 0 ? -Content.CenterSquare.y : Content.CenterSquare.y,
							_player.thisTrans.position.z + Calculator.GetPlaneGapDistance(3)));
					
					plane.state = MissionLevelSystem.instance.GetMissionLevelFighterState(FighterState.ContinueAttack
						, FighterState.NoControlAttack
						, FighterState.Control);
					plane.SetIntervalPreservation(true, _player);
					plane.Init(false);
					_playFighterManager.AddEnemy(plane, new FighterPlayInfo(plane));
				}
				
				SetLevelOfDifficultyEnemys(_playFighterManager, false, FighterState.Control);
				// Four spawned gives 3, so the first kill triggers the first release.
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
			}
			
			_player.EnableLauncher(true);
			
			_playStepFunction = new EventCall(Step1);
		break;
		}
		}
	}
	
	void Update()
	{
		if (_playStepFunction == null)
			return;
		if(_playFighterManager.player == null)
		{
			_successResult = false;
			SetResultScenario();
			StepFinish(2.0f);
			return;
		}
	    _playStepFunction();
	}
	
	void Step1()
	{
		// Each time the live count drops to the awaited value or below, the step either succeeds
		// at zero or reseeds to count minus one and releases one fighter. Two kills in the same
		// frame still release only one.
		if(_playFighterManager.lifeEnemyCount <= _enemyNextKillCount)
		{
			if(_playFighterManager.lifeEnemyCount == 0)
			{
				_successResult = true;
				SetResultScenario();
				StepFinish(2.0f);
			}
			else
			{
				_enemyNextKillCount = _playFighterManager.lifeEnemyCount - 1;
				// The release acts on index 0 of the enemys list, whether that fighter is held or
				// already attacking.
				Fighter enemy = _playFighterManager.enemys[0];
				enemy.SetIntervalPreservation(false, null);
				enemy.EnableLauncher(true);
			}
		}
	}
}
