/*
 * Drives a scripted mission or event from dialogue entries loaded from an XML resource. Init picks
 * the action whose code matches the mission ID, fills the main, success and fail lists, runs the
 * subclass's ScenarioStart and shows the current entry. Plain entries go to the dialogue box,
 * while an entry named PlayEvent calls the subclass's NextPlayStep, which sets _playStepFunction
 * for its Update to poll. StepFinish clears that function and advances. SetResultScenario appends
 * success entries or offers an ad-backed continue, and after the last entry FinishScenario
 * computes stars, score and the result view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using DuelX;

/// <summary>
/// One dialogue entry: the name attribute of a text node and its inner text. The name PlayEvent
/// marks a play step, and its text is then the step key the subclass switches on.
/// </summary>
public struct DialogueInfo{
	public string _name;
	public string _dialogue;
	
	public DialogueInfo(string name, string dialogue)
	{
		_name = name;
		_dialogue = dialogue;
	}
}

public abstract class Scenario : MonoBehaviour {
	protected ScenarioKind _scenarioKind;
	protected int _scenarioIndex;

	protected bool _successResult;
	protected bool _isScenarioFinish;
	/// <summary>
	/// Seconds left in timed steps. It is also passed to the score calculation, and
	/// FailToPlayContinue resets it to 60 if it has run out.
	/// </summary>
	protected float _remainTime;

	/// <summary>
	/// True from a failed result until the player ends or continues. While it is true, StepFinish
	/// does not advance and SetResultScenario returns at once.
	/// </summary>
	protected bool _isContinueGUI;

	/// <summary>
	/// Step function saved by StepFinish while the continue prompt is pending, so a rewarded
	/// continue resumes the same step.
	/// </summary>
	protected EventCall _continueFunctionBackup;
	/// <summary>
	/// Polled each frame by the subclass's Update. A non-null value means a play step is running,
	/// and NextScenario and ShowDialogue then do not start another.
	/// </summary>
	protected EventCall _playStepFunction;

	/// <summary>
	/// Main entry list, read by _scenarioIndex. Success or fail entries are appended to its end
	/// once a result is chosen.
	/// </summary>
	protected List<DialogueInfo> _scenario = new List<DialogueInfo>();
	protected List<DialogueInfo> _successScenario = new List<DialogueInfo>();
	protected List<DialogueInfo> _failScenario = new List<DialogueInfo>();

	DateTime _startDate;
	/// <summary>
	/// Sum of PlayStart/PlayEnd intervals, so time spent between play steps is not counted.
	/// </summary>
	TimeSpan _playTotalTime;
	public abstract void ScenarioStart();
	public abstract void NextPlayStep();

	int[] _enemys;
	/// <summary>
	/// Endless cycle over _enemys, built in Init for non-event kinds and read by GetPlaneKind.
	/// </summary>
	IEnumerator<int> _planeKinds;


	public virtual void Init (string missionID, ScenarioKind scenarioKind)
	{
		_playTotalTime = new TimeSpan(0, 0, 0, 0, 0);

		switch( scenarioKind )
		{
		case ScenarioKind.Event:
			InitEvent(missionID, scenarioKind);
			break;

		case ScenarioKind.Tutorial:
		case ScenarioKind.Mission:
		case ScenarioKind.PVP:
			// Only these kinds load the enemy list. Event scenarios leave _planeKinds null, so
			// GetPlaneKind must not be called there.
			_enemys = ScenarioManager.instance.currentScenarioInfo.enemys;
			_planeKinds = GetPlane();

			_scenarioKind = scenarioKind;
			
			_successResult = false;
			
			
			TextAsset textAsset = (TextAsset)Resources.Load("XML/Scenario");
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(textAsset.text);
			// The first action whose code attribute equals missionID is used, because the return
			// after ShowDialogue ends both loops. If no action matches, nothing starts.
			XmlNodeList scenarios = xmlDoc.SelectNodes("scenario");
			for( int i=0; i<scenarios.Count; i++ )
			{
				XmlNodeList actions = scenarios[i].SelectNodes("action");						
				for( int j=0; j<actions.Count; j++ )
				{
					if(actions[j].Attributes["code"].Value != missionID) continue;
					// 기본
					{
						XmlNodeList dialogList = actions[j].SelectNodes("text");
						for(int k=0; k<dialogList.Count; k++)	
						{
							string name = dialogList[k].Attributes["name"].Value;
							_scenario.Add(new DialogueInfo(name, dialogList[k].InnerText));
						}
					}
					
					// 성공
					{
						// Text from every success block is concatenated in document order. The
						// fail blocks below are handled the same way.
						XmlNodeList successs = actions[j].SelectNodes("success");
						if(successs != null)
						{
							for( int k=0; k<successs.Count; k++ )
							{
								XmlNodeList dialogList = successs[k].SelectNodes("text");
								for(int t=0; t<dialogList.Count; t++)	
								{
									_successScenario.Add(new DialogueInfo(dialogList[t].Attributes["name"].Value, dialogList[t].InnerText));
								}
							}
						}
					}
					// 실패 시
					{
						XmlNodeList fails = actions[j].SelectNodes("fail");
						if(fails != null)
						{
							for( int k=0; k<fails.Count; k++ )
							{
								XmlNodeList dialogList = fails[k].SelectNodes("text");
								for(int t=0; t<dialogList.Count; t++)	
								{
									_failScenario.Add(new DialogueInfo(dialogList[t].Attributes["name"].Value, dialogList[t].InnerText));
								}
							}
						}
					}
					
					// Subclass setup runs before the first entry is shown. ShowDialogue reads the
					// entry at _scenarioIndex, so an action with no text nodes leaves an empty
					// list that the List indexer rejects.
					ScenarioStart();
					ShowDialogue();
					return;
				}
			}

			break;
		} // switch
	}
	
	public void NextScenario()
	{
		// Ignored while a step runs, so tapping through dialogue cannot skip an active play step.
		// StepFinish clears the function before it calls this.
		if(_playStepFunction != null) return;
		
		_scenarioIndex += 1;

		
		// Example: with 4 entries, index 3 shows the last one and the next call, at index 4,
		// finishes the scenario.
		if(_scenarioIndex < _scenario.Count)
		{
			ShowDialogue();
		}
		else
		{
			FinishScenario();
		}
	}

	public virtual void CurrentScenario()
	{
		DialogueGUI.instance.CloseDialogue();
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// Jumps to the next PlayEvent entry, starting the search at the current one. If the current
	/// entry is itself PlayEvent, it advances past it instead. With no PlayEvent left, the scenario
	/// finishes.
	/// </summary>
	public void SkipDialogue()
	{
		if(_scenario[_scenarioIndex]._name == "PlayEvent")
		{
			NextScenario();
			return;
		}

		for( int i=_scenarioIndex; i<_scenario.Count; i++ )
		{
			if(_scenario[i]._name == "PlayEvent")
			{
				_scenarioIndex = i;
                ShowDialogue();
				return;
			}
		}
		FinishScenario();
	}

	protected void ShowDialogue()
	{
		DialogueInfo dialogueInfo = _scenario[_scenarioIndex];
        if( dialogueInfo._name != "PlayEvent" )
		{
			DialogueGUI.instance.SetDialogueBox(_scenario[_scenarioIndex]._name, _scenario[_scenarioIndex]._dialogue, _scenarioKind);
		}
		else if(_playStepFunction == null)
		{
            NextPlayStep();
			if(StateBase.gameState == GameState.Play)
				PlayStart();
		}
	}

	/// <summary>
	/// Ends the current step: the function is cleared and play timing is paused. Unless the
	/// continue prompt is pending, NextScenario runs after finishDelay seconds. While the prompt is
	/// pending, the function is saved for FailToPlayContinue instead.
	/// </summary>
	protected void StepFinish(float finishDelay = 0f)
	{
		if(_isContinueGUI)
		{
			_continueFunctionBackup = _playStepFunction;
		}

		_playStepFunction = null;

		if(StateBase.gameState == GameState.Play)
			PlayEnd();

		if(!_isContinueGUI)
			StartCoroutine(StepFinishToNext(finishDelay));
	}
	
	IEnumerator StepFinishToNext(float delay)
	{
		yield return new WaitForSeconds(delay);
		NextScenario();
	}

	
	/// <summary>
	/// After the delay, this pauses game time and asks whether to continue. One choice calls
	/// FailToEnd. The other shows a rewarded video through AdmobManager: a reward calls
	/// FailToPlayContinue, and a cancel reopens this prompt at once.
	/// </summary>
	IEnumerator ShowFailToContinueGUI(float time)
	{
		if(_isContinueGUI)
		{
			yield return new WaitForSeconds(time);
			
			Time.timeScale = 0;
			
			MessageBox.instance.YesNoPopup(TextLanguage.GetText("AdToCtn"),
			                               TextLanguage.GetText("Cancel"),
			                               TextLanguage.GetText("Identify"),
			                               FailToEnd, 
			                               delegate(){
				AdmobManager.Instance.ShowVideo(FailToPlayContinueCancel);
				AdmobManager.Instance.videoRewardCallback = FailToPlayContinue;
				AdmobManager.Instance.videoRewardContinuePlayCancel = FailToPlayContinueCancel;
			                               });
		}
	}
	
	/// <summary>
	/// Accepts the failure: resumes time, appends the fail entries and clears them so a second call
	/// adds nothing, and idles every enemy. The flag is cleared before StepFinish, so it advances
	/// into the fail dialogue.
	/// </summary>
	public void FailToEnd()
	{
		((Play)StateBase.currentState).ContinueButton(PlayGUI.playGUI._stopOptionView);
		Time.timeScale = 1;
		for( int i=0; i<_failScenario.Count; i++ )
		{
			_scenario.Add(_failScenario[i]);
		}
		_failScenario.Clear();

		PlayFighterManager.instance.SetAllEnemyCondition(FighterState.NonControl, null, false);

		_isContinueGUI = false;
		StepFinish(0);
	}

	public void FailToPlayContinueCancel()
	{
		StartCoroutine(ShowFailToContinueGUI(0));
	}
	
	public void FailToPlayContinue()
	{
		// Restores the step saved when the step finished during the pending prompt.
		_playStepFunction = _continueFunctionBackup;
		((Play)StateBase.currentState).ContinueButton(PlayGUI.playGUI._stopOptionView);
		Time.timeScale = 1;

		if(_remainTime <= 0)
		{
			_remainTime = 60;
		}

		PlayFighterManager playFighterMgr = PlayFighterManager.instance;
		// PlayStart below reads the player, so a destroyed player plane is recreated at the start
		// point first.
		if(playFighterMgr.player == null)
		{
			Fighter player = PlaneManager.instance.CreatePlayerPlane(PlaneInventory.instance.currentPlaneInfo, playFighterMgr.GetPlayerStartPoint(), true);
			playFighterMgr.player = player;
			player.state = FighterState.Control;
			player.EnableLauncher(true);
			player.launcher[0].missileCountUpdateCallback = Joystick.joystick.MissileCountUpdate;
		}

		PlayStart();

		_isContinueGUI = false;
		PlayGUI.playGUI.InitPlayerInfoGUI(playFighterMgr.playerPlayInfo);
	}
	
	public virtual void SetResultScenario()
	{
		if(_isContinueGUI) return;

		// Points the index at the last current entry, so the next NextScenario lands on the first
		// appended result entry. Example: 5 entries give index 4, and success entries are appended
		// from index 5 onward. On failure, the fail entries are appended later by FailToEnd.
		_scenarioIndex = _scenario.Count-1;

		if(_successResult)
		{
			for( int i=0; i<_successScenario.Count; i++ )
			{
				_scenario.Add(_successScenario[i]);
			}
			_successScenario.Clear();

			PlayFighterManager.instance.SetAllEnemyCondition(FighterState.NonControl, null, false);
		}
		else
		{
			_isContinueGUI = true;
			StartCoroutine(ShowFailToContinueGUI(3));
		}
	}

	void FinishScenario()
	{
		DialogueGUI.instance.CloseDialogue();

		// Event scenarios skip the result screen entirely. Other kinds finish once, because
		// _isScenarioFinish blocks a second call.
		if(_scenarioKind == ScenarioKind.Event)
		{
			FinishArrange();
			return;
		}
		
		if(_isScenarioFinish) return;
		
		_isScenarioFinish = true;

		Time.timeScale = 1;
		
		if(StateBase.gameState == GameState.Play)
			((Play)StateBase.currentState).Result();
		
		SetResultData(ScenarioReward.instance.GetScenarioReward(ScenarioManager.instance.currentMissionID));
	}

	void SetResultData(Dictionary<string, object> json)
	{
		ScenarioManager currentScenarioManager = ScenarioManager.instance;
		FighterPlayInfo playerPlayInfo = PlayFighterManager.instance.playerPlayInfo;

		// Outside PVP, a failure keeps 0 stars. A success compares damage taken (total HP minus
		// current HP) against the starScore thresholds in order. Example: with {0, 50, 100} and 40
		// damage, 2 stars; above 100, 0 stars. In PVP the star value is the kill count.
		int starScore = 0;
		if(currentScenarioManager.currentMission.scenarioKind != ScenarioKind.PVP)
		{
			if(_successResult)
			{
				int[] currentScenarioStarScore = currentScenarioManager.currentScenarioInfo.starScore;
				
				if(currentScenarioManager.currentScenarioInfo.scoreType != ScoreType.RTT)
				{
					int elapsedDamage = playerPlayInfo.fighter.planeInfo.totalHp - playerPlayInfo.fighter.hp;
					
					if(currentScenarioStarScore[0] >= elapsedDamage)
					{
						starScore = 3;
					}
					else if(currentScenarioStarScore[1] >= elapsedDamage)
					{
						starScore = 2;
					}
					else if(currentScenarioStarScore[2] >= elapsedDamage)
					{
						starScore = 1;
					}
				}
				else
				{
					// Time scoring (RTT) compares the whole seconds played with the same ascending
					// thresholds. Example: with {30, 60, 90} and 70 seconds, 2 stars; slower than
					// every threshold gives 0.
					int elapsedSeconds = (int)_playTotalTime.TotalSeconds;
					
					if(currentScenarioStarScore[0] >= elapsedSeconds)
					{
						starScore = 3;
					}
					else if(currentScenarioStarScore[1] >= elapsedSeconds)
					{
						starScore = 2;
					}
					else if(currentScenarioStarScore[2] >= elapsedSeconds)
					{
						starScore = 1;
					}
				}
			}
		}
		else
		{
			starScore = playerPlayInfo.killCount;
		}


		int missionScore = Calculator.ScoreResult(PlayFighterManager.instance.playerPlayInfo, currentScenarioManager.currentScenarioInfo.scoreType, _remainTime, starScore);

		// Play time is shown as two-digit hours, minutes and seconds. For example, 65 seconds
		// reads 00:01:05.
		StartCoroutine(PlayResultView.Instance.SetResultView(_successResult, missionScore, starScore, 
		                                                     string.Format("{0:D2}:{1:D2}:{2:D2}", _playTotalTime.Hours, _playTotalTime.Minutes, _playTotalTime.Seconds),
		                                                     json));

		currentScenarioManager.SetCurrentScenarioSuccessResult(_successResult, missionScore, starScore, MissionLevelSystem.instance.currentMissionLevel);
		// The subclass cleanup runs after the result has been stored.
		FinishArrange();
	}

	public virtual void FinishArrange()
	{
	}

	/// <summary>
	/// Uses the same lookup as Init, but reads text from the event nodes of the matching action and
	/// loads no success, fail or enemy data.
	/// </summary>
	void InitEvent (string missionID, ScenarioKind scenarioKind)
	{
		_scenarioKind = scenarioKind;
		
		_successResult = false;
		
		
		TextAsset textAsset = (TextAsset)Resources.Load("XML/Scenario");
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(textAsset.text);
		XmlNodeList scenarios = xmlDoc.SelectNodes("scenario");
		for( int i=0; i<scenarios.Count; i++ )
		{
			XmlNodeList actions = scenarios[i].SelectNodes("action");						
			for( int j=0; j<actions.Count; j++ )
			{
				if(actions[j].Attributes["code"].Value != missionID) continue;
				// 기본
				{
					XmlNodeList events = actions[j].SelectNodes("event");
					for( int k=0; k<events.Count; k++ )
					{
						XmlNodeList dialogList = events[k].SelectNodes("text");
						for(int t=0; t<dialogList.Count; t++)	
						{
							string name = dialogList[t].Attributes["name"].Value;
							_scenario.Add(new DialogueInfo(name, dialogList[t].InnerText));
						}
					}
				}
				
				ScenarioStart();
				ShowDialogue();
				return;
			}
		}
	}
	
	public bool successResult
	{
		get
		{
			return _successResult;
		}
	}
	
	public float remainTime
	{
		get
		{
			return _remainTime;
		}
	}

	/// <summary>
	/// Starts a timing interval and turns on play-data collection for the player and every current
	/// enemy. The player must exist here.
	/// </summary>
	public void PlayStart()
	{
		_startDate = DateTime.UtcNow; // 현재 날짜와 시간을 UTC로(협정세계시)
		PlayFighterManager playFighterManager = PlayFighterManager.instance;
		playFighterManager.player._isPlayDataCalculator = true;
		List<Fighter> enemys = playFighterManager.enemys;
		for( int i=0; i<enemys.Count; i++ )
		{
			enemys[i]._isPlayDataCalculator = true;
		}

		if(EventFunction.EventPlayStartStep != null)
			EventFunction.EventPlayStartStep();
	}

	public void PlayEnd()
	{
		// Intervals add up. Example: steps of 40 s and 25 s total 65 s.
		_playTotalTime += DateTime.UtcNow - _startDate;
		PlayFighterManager playFighterManager = PlayFighterManager.instance;
		playFighterManager.player._isPlayDataCalculator = false;
		List<Fighter> enemys = playFighterManager.enemys;
		for( int i=0; i<enemys.Count; i++ )
		{
			enemys[i]._isPlayDataCalculator = false;
		}
		if(EventFunction.EventPlayEndStep != null)
			EventFunction.EventPlayEndStep();
	}
	/// <summary>
	/// Forces a success result, appends the success entries and ends the current step.
	/// </summary>
	public void TestFunctionScenarioSuccessFinish()
	{
		Debug.Log("test button");
		_successResult = true;
		SetResultScenario();
		StepFinish(0f);
	}


	/// <summary>
	/// Yields the enemy kinds in order and wraps to the first one forever. Example: {3, 7} gives 3,
	/// 7, 3, 7 and so on. An empty array yields nothing.
	/// </summary>
	IEnumerator<int> GetPlane()
	{
		if(_enemys.Length == 0) yield break;

		int index = 0;

		while(true)
		{
			yield return _enemys[index];
			
			index += 1;
			if(index >= _enemys.Length)
			{
				index = 0;
			}
		}
	}

	protected int GetPlaneKind()
	{
		_planeKinds.MoveNext();
		return _planeKinds.Current;
	}
	
	public TimeSpan playTotalTime
	{
		get
		{
			return _playTotalTime;
		}
	}

	/// <summary>
	/// Adds the extra enemies the current mission level asks for and returns that count, or 0 with
	/// nothing spawned. Each one appears at a random corner of the center square, offset in Z from
	/// the player in a direction that flips each time (1, -1, 1...). It keeps its interval to the
	/// player and collects play data. The spawn position reads the player's transform, so the
	/// player must be present.
	/// </summary>
	protected int SetLevelOfDifficultyEnemys(PlayFighterManager playFighterMgr, bool enableLauncher=false, FighterState state=FighterState.Control)
	{
		int lifeEnemyAdd = MissionLevelSystem.instance.GetCurrentLevelEnemyAddCount();
		if(lifeEnemyAdd == 0) return lifeEnemyAdd;

		int dirGap = 1;
		for( int i=0; i<lifeEnemyAdd; i++ )
		{
			PlaneInfo planeInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(GetPlaneKind()));
			Fighter enemy = PlaneManager.instance.CreateAIPlane(planeInfo, new Vector3(UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.x : -Content.CenterSquare.x, UnityEngine.Random.Range(0, 2) != 0 ? Content.CenterSquare.y : -Content.CenterSquare.y, playFighterMgr.player.thisTrans.position.z+Calculator.GetPlaneGapDistance(dirGap)), true);
			enemy.state = state;
			enemy.Init(false);
			if(playFighterMgr.player != null)
			{
				enemy.SetIntervalPreservation(true, playFighterMgr.player);
			}
			enemy.EnableLauncher(enableLauncher);
			playFighterMgr.AddEnemy(enemy);
			enemy._isPlayDataCalculator = true;
			dirGap *= -1;
		}
		return lifeEnemyAdd;
	}

	public ScenarioKind scenarioKind
	{
		get
		{
			return _scenarioKind;
		}
	}
}
