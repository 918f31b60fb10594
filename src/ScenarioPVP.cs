/*
 * Runs a PVP scenario that sets up a series of opponents one after another. When the "Step1"
 * dialogue comes up, the player gets control and Update starts polling Step1. Whenever no opponent
 * exists, Step1 stops polling and asks PVPManager for a match. The SetMatchingPlayer callback
 * shows a nickname window and builds the opponent, and the window's close callback arms it and
 * resumes polling. Once currentPVPlayerSequence reaches the scenario's enemyCount, the run
 * finishes with _successResult set to true.
 */
using UnityEngine;
using DuelX;
using Brasavel;

public class ScenarioPVP : Scenario
{
	PlayFighterManager _playFighterManager;
	Fighter _player;
	Fighter _enemyPlayer;

	public override void ScenarioStart()
	{
		StateBase.SwitchState(GameState.Play);
		
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
		
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
	}

	public override void NextPlayStep()
	{
		DialogueGUI.instance.CloseDialogue();
		
		DialogueInfo dlgInfo = _scenario[_scenarioIndex];
		
		switch(dlgInfo._dialogue)
		{
			case "Step1":
			{
				CamControl.camControl.camMode = CamMode.Normal;
				
				PlayFighterManager.instance.player.state = FighterState.Control;

				_playFighterManager.player.Init(false);
				_playFighterManager.player.EnableLauncher(true);
				
				_playStepFunction = Step1;
			}
				break;
		}
	}

	void Update()
	{
		if(_playStepFunction == null)
			return;

		// The player check comes first, so a round that finishes and a player lost in the same
		// frame call StepFinish once.
		if(_player == null) // 패배
		{
			_successResult = true;
			SetResultScenario();
			StepFinish(2);
			return;
		}

		_playStepFunction();
	}

	void ResultPVPList()
	{
		_playStepFunction = Step1;
	}

	void Step1()
	{
		// Unity's null check also treats a destroyed opponent as missing, so the next match is
		// requested after each opponent dies.
		if(_enemyPlayer == null)
		{
			if(PVPManager.instance.currentPVPlayerSequence < ScenarioManager.instance.currentScenarioInfo.enemyCount)
			{
				// Polling stops while the match request is pending, so that Step1 cannot send a
				// second request. ClosePVPalyerWindow restores it.
				_playStepFunction = null;
				
				// The player's play-data calculation is paused between rounds and turned back on
				// in ClosePVPalyerWindow.
				if(_player != null)
					_player._isPlayDataCalculator = false;
				
				PVPManager.instance.GetMatchingPlayer(SetMatchingPlayer);
			}
			else
			{
				LastPVPFinishPlay();
			}
		}
	}

	void SetMatchingPlayer(PVPlayer pvplayer)
	{
		MessageBox.instance.PVPPlayerNicname(Profile.instance.currentNickname, pvplayer.nickname, 1, ClosePVPalyerWindow);
		
		// isPVPlayCondition decides how the opponent is built: from the matched player's own data,
		// or from a copy with added workmanship and the actor's favourite skill.
		if(PVPManager.instance.isPVPlayCondition)
		{
			AIPlayerData(pvplayer);
		}
		else
		{
			AIDataAI(pvplayer);
		}
	}

	void AIPlayerData(PVPlayer pvplayer)
	{
		// The opponent spawns at a random corner of the centre square, one plane gap ahead of the
		// player on z.
		Fighter fighter = PlaneManager.instance.CreateAIPlane(new PlaneInfo(pvplayer.planeInfo), new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
		                                                                                                Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
		                                                                                                PlayFighterManager.instance.player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), false, null);

		fighter.state = FighterState.Control;
		fighter.Init(false);
		// The opponent cannot fire and is left out of play-data calculation until the nickname
		// window closes.
		fighter.EnableLauncher(false);
		
		fighter._isPlayDataCalculator = false;
		
		_enemyPlayer = fighter;
		
		// Actor settings are indexed from 22 by round, so round 0 uses entry 22 and round 1 uses
		// entry 23.
		ActorPlayerInfo actorPlayerInfo = ActorPlayerManager.instance.GetActorPlayerInfo(22 + PVPManager.instance.currentPVPlayerSequence);
		AIMoveArea.SetMoveAI((AIFighter)fighter, actorPlayerInfo.moveArea, actorPlayerInfo.moveRange);
		
		SkillKind skillKind = SkillKind.Empty;
		
		// If the plane has skills, its AI tendency gets a random one from the first skillOpenCount
		// entries, because the integer Random.Range excludes its upper bound. Otherwise it gets
		// SkillKind.Empty.
		if(fighter.skills.Count > 0)
			skillKind = fighter.planeInfo.skillKinds[Random.Range(0, fighter.planeInfo.skillOpenCount)];
		
		AITypeControl.SetAITendency((AIFighter)fighter, actorPlayerInfo.aiPatern, skillKind, actorPlayerInfo.defencePhaseTime, actorPlayerInfo.markPhaseTime);
		
		_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, pvplayer.nickname, pvplayer.level));
	}
	
	void AIDataAI(PVPlayer pvplayer)
	{
		PlaneInfo planeInfo = new PlaneInfo(pvplayer.planeInfo);
		// This path adds 1000 workmanship to a copy of the matched plane's info before spawning.
		// The matched player's data object is left unchanged.
		planeInfo.AddWorkmanship(1000.0f);
		
		Fighter fighter = PlaneManager.instance.CreateAIPlane(new PlaneInfo(planeInfo), new Vector3(Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, 
		                                                                                            Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, 
		                                                                                            PlayFighterManager.instance.player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), false, null);
		
		fighter.state = FighterState.Control;
		fighter.Init(false);
		fighter.EnableLauncher(false);
		
		fighter._isPlayDataCalculator = false;
		
		_enemyPlayer = fighter;

		ActorPlayerInfo actorPlayerInfo = ActorPlayerManager.instance.GetActorPlayerInfo(22 + PVPManager.instance.currentPVPlayerSequence);
		AIMoveArea.SetMoveAI((AIFighter)fighter, actorPlayerInfo.moveArea, actorPlayerInfo.moveRange);
		// Unlike AIPlayerData, this path uses the actor's favourite skill instead of a random open
		// skill.
		AITypeControl.SetAITendency((AIFighter)fighter, actorPlayerInfo.aiPatern, actorPlayerInfo.favoriSkill, actorPlayerInfo.defencePhaseTime, actorPlayerInfo.markPhaseTime);
		
		_playFighterManager.AddEnemy(fighter, new FighterPlayInfo(fighter, pvplayer.nickname, pvplayer.level));
	}

	void ClosePVPalyerWindow()
	{
		// This relies on _enemyPlayer having been set by AIPlayerData or AIDataAI in the same
		// SetMatchingPlayer call that opened the window.
		_enemyPlayer.EnableLauncher(true);
		_enemyPlayer._isPlayDataCalculator = true;
		
		// Polling resumes here, and Step1 will wait until this opponent is destroyed.
		_playStepFunction = Step1;
		
		_player._isPlayDataCalculator = true;
	}

	void LastPVPFinishPlay()
	{
		_successResult = true;
		SetResultScenario();
		StepFinish(2);
	}
	
	public override void FinishArrange()
	{

	}
}
