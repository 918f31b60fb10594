// The behaviour AITypeControl gives an ace or PVP enemy (the game has no class of its own for it).
using System.Collections.Generic;
using UnityEngine;
using DuelX;

/// <summary>
/// Runs in place of the AIFighter's default tendency while the fighter is controlled. The phase
/// times are how long the fighter stays in a phase before it acts on it:
/// - target far ahead (Mark): boost to close in; target far behind (Defence): brake to let it pass.
///   Attack boosts at once and Defence brakes at once; the other reaction waits for its phase time.
/// - target close ahead (SideMark) for markPhaseTime: the favourite skill (Attack and Normal);
///   target close behind (SideDefence) for defencePhaseTime: a defence skill (Defence and Normal).
/// As in the default, it also rolls for a skill every few seconds, fires missiles and retargets.
/// </summary>
public class AITypeTendency : AITendency
{
	AIFighter _fighter;
	AIType _aiType;
	SkillKind _favoriteSkill;
	float _defencePhaseTime;
	float _markPhaseTime;

	PhaseState _phase = PhaseState.Null;
	float _phaseTime;

	public void Set(AIFighter fighter, AIType aiType, SkillKind favoriteSkill, float defencePhaseTime, float markPhaseTime)
	{
		_fighter = fighter;
		_aiType = aiType;
		_favoriteSkill = favoriteSkill;
		_defencePhaseTime = defencePhaseTime;
		_markPhaseTime = markPhaseTime;
		_phase = PhaseState.Null;
		_phaseTime = 0f;
	}

	public override void AIUpdate(float deltaTime)
	{
		if (_fighter == null)
		{
			return;
		}

		if (_fighter.phaseState != _phase)
		{
			_phase = _fighter.phaseState;
			_phaseTime = 0f;
		}
		_phaseTime += deltaTime;

		BoosterBreakUpdate();

		if (!_fighter.enableAttack)
		{
			return;
		}

		PhaseSkillUpdate();
		if (_fighter.SkillOnTimeCheck(deltaTime))
		{
			_fighter.SkillOn();
		}

		// Run on the fighter, so a replaced tendency cannot leave its fire flag set.
		Launcher[] launchers = _fighter.launcher;
		if (!_fighter.isFire && _fighter.target != null && launchers != null && launchers.Length > 0)
		{
			_fighter.StartCoroutine(_fighter.FireState(launchers[0].currentMissileCount));
		}

		if (_fighter.target == null)
		{
			_fighter.Retargetting();
		}
	}

	void BoosterBreakUpdate()
	{
		Fighter target = _fighter.target;
		if (!_fighter._boosterBreakSelfControl || target == null)
		{
			return;
		}

		// Keeping the gap to the target comes first, as in the default tendency.
		if (_fighter.intervalPreservation)
		{
			if (target.boosterOn)
			{
				if (!_fighter.boosterOn) _fighter._boostbutton = 1f;
			}
			else if (target.breakOn)
			{
				if (!_fighter.breakOn) _fighter._breakbutton = 1f;
			}
			return;
		}

		switch (_phase)
		{
		case PhaseState.Mark:
			if (_aiType == AIType.Attack || _phaseTime >= _markPhaseTime) _fighter._boostbutton = 1f;
			break;
		case PhaseState.Defence:
			if (_aiType == AIType.Defence || _phaseTime >= _defencePhaseTime) _fighter._breakbutton = 1f;
			break;
		}
	}

	void PhaseSkillUpdate()
	{
		if (_phase == PhaseState.SideMark && _aiType != AIType.Defence && _phaseTime >= _markPhaseTime)
		{
			_phaseTime = 0f;
			UseSkill(FavoriteSkillIndex());
		}
		else if (_phase == PhaseState.SideDefence && _aiType != AIType.Attack && _phaseTime >= _defencePhaseTime)
		{
			_phaseTime = 0f;
			UseSkill(DefenceSkillIndex());
		}
	}

	/// <summary>
	/// The fighter's skill list skips Empty kinds, so the favourite's index counts the non-empty
	/// kinds before it. -1 when the plane lacks it.
	/// </summary>
	int FavoriteSkillIndex()
	{
		if (_favoriteSkill == SkillKind.Empty || _fighter.planeInfo == null)
		{
			return -1;
		}

		List<SkillKind> kinds = _fighter.planeInfo.skillKinds;
		int index = 0;
		for (int i = 0; i < kinds.Count; i++)
		{
			if (kinds[i] == _favoriteSkill)
			{
				return index < _fighter.skills.Count ? index : -1;
			}
			if (kinds[i] != SkillKind.Empty)
			{
				index++;
			}
		}
		return -1;
	}

	int DefenceSkillIndex()
	{
		for (int i = 0; i < _fighter.skills.Count; i++)
		{
			if (Calculator.IsDefendSkill(_fighter.skills[i].skillType) && _fighter.skills[i].SkillEnable(_fighter))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// AIFighter.SkillOn checks the pilot level and SP; it needs the fighter's play info.
	/// </summary>
	void UseSkill(int index)
	{
		if (index < 0 || _fighter._fighterPlayInfo == null)
		{
			return;
		}
		if (_fighter.skills[index].SkillEnable(_fighter))
		{
			_fighter.SkillOn(index);
		}
	}
}
