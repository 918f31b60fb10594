/*
 * Tracks one fighter's per-match counters (kills, dodges, hits, score) and its item switches. The
 * constructor links itself onto the fighter and fills in default level and name, then InitPlayData
 * zeroes the counters. AddKill, AddDodgeCount and AddHitCount each return early unless the
 * fighter's _isPlayDataCalculator flag is set. Otherwise they add score by the current scenario's
 * score type and grant SP. Score changes are broadcast only for the player's own instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fighter play info.
/// </summary>
public class FighterPlayInfo {

	/// <summary>
	/// The _fighter.
	/// </summary>
	DuelX.Fighter _fighter;
	public int _playerLevel; //npc는 레벨에 맞는 기체 정보를 탐색해서 meshfilter를 변경해 주어야 하므로, public으로 지정했다.
	int _killCount;
	int _dodgeCount;
	int _hitCount;
	public double _workmanship;
	int _score;
	public string _playerName = string.Empty;

	bool[] _enableItem = new bool[8];

	public FighterPlayInfo(DuelX.Fighter fighter, string playerName = "", int playerLevel = 0) {
		_fighter = fighter;
		// Links the fighter back to this instance; a later FighterPlayInfo built for the same
		// fighter replaces this link.
		_fighter._fighterPlayInfo = this;

		// A level of 0 means none was passed, so the enemy fighter level for the current mission
		// is used instead.
		if(playerLevel == 0) { //played by AI
			_playerLevel = (int)MissionLevelSystem.instance.GetScenarioEnemyFighterLevel(ScenarioManager.instance.currentMissionID);
		} else { //played by Player
			_playerLevel = playerLevel;
		}

		// An empty name means none was passed, so the localized name of the plane's prefab is
		// used.
		if(playerName == string.Empty) {//played by AI
			_playerName = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(fighter.planeInfo.planeKind));

		} else { //played by Player
			_playerName = playerName;
		}

		InitPlayData();
	}
	
	/// <summary>
	/// Initializes the play data.
	/// </summary>
	public void InitPlayData() {
		_killCount = 0;
		_dodgeCount = 0;
		_hitCount = 0;
		_workmanship = 0f;
		_score = 0;

		// For a fighter tagged Player, the level given to the constructor is replaced by the saved
		// player level, and auto control is turned off.
		if(_fighter.tag == "Player") {
			_playerLevel = PlayerLevelExpData.instance.level;
			((DuelX.PlayerFighter)_fighter).isAuto = false;
		}
	}

	public DuelX.Fighter fighter { //played by Player가 empty를 새로 생성해야 할 때, 참조 대입을 위해 set이 필요하다..
		get{ return _fighter;}
		set{_fighter = value;}
	}

	/// <summary>
	/// Adds the kill.
	/// </summary>
	public void AddKill(DuelX.Fighter dieFighter) {
		if(!_fighter._isPlayDataCalculator) {
			return;  
		}
		_killCount++;
		_workmanship++;

		// Score types not listed here add no score for a kill; e.g. TargetGearAttack gives 400,
		// Normal gives 200.
		switch(ScenarioManager.instance.currentScenarioInfo.scoreType) {
		case ScoreType.Normal:
		case ScoreType.NRTm:
		case ScoreType.NRTp:
		case ScoreType.RT_N:
			AddScore(200);
			break;
		case ScoreType.TargetGearAttack:
			AddScore(400);
			break;
		}
		
		if (_fighter.planeInfo.planeKind <= 122) //보스가 아니면
		DuelX.PlayGUI.playGUI.KillEventDialogue(_playerName, (_fighter.tag == "Player") ? true : false);

		// A kill always grants 10 SP once the flag check passes; the SP display is refreshed only
		// for the player.
		_fighter.AddSpBonus(10);
		if(_fighter.tag == "Player") {
			DuelX.PlayGUI.playGUI.SetSP(_fighter);
		}
	}

	public void AddDodgeCount() {
		if(!_fighter._isPlayDataCalculator || _fighter == null) {
			return;
		}
		_dodgeCount++;

		switch(ScenarioManager.instance.currentScenarioInfo.scoreType) {
		case ScoreType.Normal:
		case ScoreType.TimeMinus:
		case ScoreType.TargetGearAttack:
		case ScoreType.NRTm:
		case ScoreType.RT_N:
			AddScore(20);
			break;
		case ScoreType.TimePlus:
		case ScoreType.NRTp:
			AddScore(50);
			break;
		case ScoreType.RTT:
			AddScore(100);
			break;
		}

		// SP is granted only while the phase state is Offense or later in the enum's order.
		if (_fighter.phaseState >= PhaseState.Offense) {
			_fighter.AddSpBonus(1);
			if(_fighter.tag == "Player") {
				DuelX.PlayGUI.playGUI.SetSP(_fighter);
			}
		}
	}

	public void AddHitCount() {
		if(!_fighter._isPlayDataCalculator) {
			return;
		}
		_hitCount++;

		// Only Normal and TargetGearAttack score a hit (50 each); other score types still count
		// the hit.
		switch(ScenarioManager.instance.currentScenarioInfo.scoreType) {
		case ScoreType.Normal:
		case ScoreType.TargetGearAttack:
			AddScore(50);
			break;
		}

		if (_fighter.phaseState >= PhaseState.Offense) {
			_fighter.AddSpBonus(1);
			if(_fighter.tag == "Player") {
				DuelX.PlayGUI.playGUI.SetSP(_fighter);
			}
		}
	}


	public int killCount {
		get{return _killCount;}
	}

	public int dodgeCount {
		get{return _dodgeCount;}
	}

	public int hitCount {
		get{return _hitCount;}
	}

	public int score {
		get{return _score;}
	}

	void AddScore(int addScore) {
		_score += addScore;
		// Only the instance PlayFighterManager holds as the player's info raises the score event,
		// and only when a handler is attached.
		if(PlayFighterManager.instance.playerPlayInfo == this && EventFunction.playScoreUpdate != null) {
			EventFunction.playScoreUpdate(_score);
		}
	}

	/// <summary>
	/// Slot i of _enableItem stands for (NewItemKind)i, so only kinds 0 to 7 can be switched. E.g.
	/// a list holding kind 2 enables slot 2 and disables the other seven; an empty list disables
	/// every slot.
	/// </summary>
	public void SetSelectItem(List<NewItemKind> items) {
		if(items.Count > 0) {
			for(int i = 0; i < _enableItem.Length; i++) {
				_enableItem[i] = items.Contains((NewItemKind)i);
			}
		} else {
			for(int i = 0; i < _enableItem.Length; i++) {
				_enableItem[i] = false;
			}
		}
	}

	public bool enableItem(NewItemKind itemKind) {
		// The kind's value must be 0 to 7 to index the eight slots.
		return _enableItem[(int)itemKind];
	}
	public void SetEnableItem(NewItemKind itemKind, bool state) { //폭딜에 아이템 정지해야 하므로 다른 스크립트에서 변경이 필요하다.
		_enableItem[(int)itemKind] = state;
	}
}
