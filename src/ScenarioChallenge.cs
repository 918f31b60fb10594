/*
 * Runs a challenge mode where the player fights a chain of AI opponents one at a time. Update
 * drives the current step delegate. Step1 waits until the enemy is gone, then takes the next
 * opponent from ChallengeManager and spawns it with its launcher disabled. It also shows a name
 * box whose close callback arms both fighters and resumes Step1.
 */
using UnityEngine;
using DuelX;

public class ScenarioChallenge : Scenario {
	
	public override void ScenarioStart () {
		// Init must run before any opponent is requested so the sequence starts from its first
		// entry.
		ChallengeManager.instance.Init();
		StateBase.SwitchState(GameState.Play);
		Joystick.joystick.SetJoysticCondition(true, true, true, true);
		_playFighterManager = PlayFighterManager.instance;
		_player = _playFighterManager.player;
	}
	
	public override void NextPlayStep() {
		DialogueGUI.instance.CloseDialogue();
		DialogueInfo di = _scenario[_scenarioIndex];		
		if(di._dialogue != null) {
			switch (di._dialogue)
			{
			
			case "Step1":
				CamControl.camControl.camMode = CamMode.Normal;
				PlayFighterManager.instance.player.state = FighterState.Control;
				_player.Init(false);
				_player.EnableLauncher(true);
				_playStepFunction = new EventCall(Step1);
				break;
			}
		}
	}
	
	
	void Update () {
		if(_playStepFunction != null) {
			// A null _player means the player's fighter is gone, which this mode treats as
			// success.
			if(_player == null) {
				_successResult = true;
				SetResultScenario();
				StepFinish(2f);
				return;
			}
			_playStepFunction();
		}
	}
	
	void ResultPVPList() {
		_playStepFunction = new EventCall(Step1);	
	}
	
	void Step1() {
		if(_enemyPlayer == null) {
			// Clearing the step stops Update from calling Step1 again while the name box is open;
			// ClosePVPalyerWindow restores it.
			_playStepFunction = null;
			if(_player != null) {
				_player.EnableLauncher(false);
				_player._isPlayDataCalculator = false;
			}
	
			
			SetActorPlayer(ChallengeManager.instance.GetActorPlayer());
		}
	}
	
	void SetActorPlayer(ActorPlayerInfo actor) {

		
		MessageBox.instance.PVPPlayerNicname(Brasavel.Profile.instance.currentNickname,  actor.name, 3f, new EventCall(ClosePVPalyerWindow));
		AIDataAI(actor);
	}
	
	void AIDataAI(ActorPlayerInfo actorInfo) {
		Vector3 pos = _player.thisTrans.position;
		// The player is moved to depth zero before the camera and background are reset.
		pos.z = 0f;
		_player.SetPosition(pos);
		CamControl.camControl.Init(-10f);
		BackgroundManager.instance._square.Reset(true);
		
		// The enemy spawns at a randomly signed corner of CenterSquare, each axis chosen
		// independently by a coin flip, at a depth ahead of the player.
		Fighter temp = PlaneManager.instance.CreateAIAcePlane(actorInfo, new Vector3((Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x)
					, (Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y)
					, PlayFighterManager.instance.player.thisTrans.position.z + Calculator.GetPlaneGapDistance(1)), false, null);		
		
		temp.state = FighterState.Control;
		temp.Init(false);
		temp.EnableLauncher(false);
		temp._isPlayDataCalculator = false;
		_enemyPlayer = temp;

		_playFighterManager.AddEnemy(temp, new FighterPlayInfo(temp, actorInfo.name, actorInfo.level));
		
	}
	
	void ClosePVPalyerWindow() {
		
		
		_enemyPlayer.EnableLauncher(true);
		_enemyPlayer._isPlayDataCalculator = true;
		_playStepFunction = new EventCall(Step1);
		_player._isPlayDataCalculator = true;
		_player.EnableLauncher(true);
		
	}
	
	
	void LastPVPFinishPlay() {
		_successResult = true;
		SetResultScenario();
		StepFinish(2f);
	}
	
	public override void FinishArrange () {
		
	}
	
	
	
	PlayFighterManager _playFighterManager;
	Fighter _enemyPlayer;
	Fighter _player;
}
