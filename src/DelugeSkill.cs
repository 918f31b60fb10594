/*
 * Runs a skill that fires AroundPointMissile shots one at a time through the fighter's
 * FireEventMissile, spread evenly over the skill's duration. The first shot fires on activation.
 * SkillUpdate fires each later shot once the interval has passed, as long as the target captured
 * at activation still exists, and it counts the cooldown in the same call.
 */
using UnityEngine;
using System;
using DuelX;

public class DelugeSkill : Skill
{
	Fighter _target;
	float _skillContinueTime = 3.0f;

	string _missileName;

	float _currentSkillContinueTime;
	float _fireDelayTime;
	float _currentDelayTime;
	
	public override void SetSkillInfo(SkillInfo skillInfo)
	{
		_missileName = Enum.GetName(typeof(BulletKind), BulletKind.AroundPointMissile);

		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		
		_skillContinueTime = skillInfo.continueTime;
		// The interval is the duration divided by the missile count, so 3 s and 6 missiles gives
		// 0.5 s. A count of 0 makes the float division give infinity, and then only the first shot
		// ever fires.
		_fireDelayTime = _skillContinueTime/skillInfo.attackMissileCount;
	}

	public override void Init(Fighter fighter)
	{
		_isSkill = true;
		_currentCoolTime = _coolTime;
	}

	public override void SkillOn(Fighter player)
	{
		if(_isSkill && player.phaseState <= PhaseState.PhaseIng)
		{
			player.sp -= _consumeSp;
			_isSkill = false;
			_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			_currentSkillContinueTime = 0;
			_currentDelayTime = 0;

			_target = player.target;
			Fire(player);
		}
	}

	public override void SkillUpdate(Fighter player, float deltaTime)
	{
		if(_isSkill)
			return;

		if(_currentSkillContinueTime <= _skillContinueTime)
		{
			_currentSkillContinueTime += deltaTime;
			_currentDelayTime += deltaTime;
			
			if(_currentDelayTime >= _fireDelayTime)
			{
				_currentDelayTime = 0;
				
				if(_target != null)
				{
					Fire(player);
				}
				else
				{
					// A missing target pushes the elapsed time past the duration, which stops any
					// further shots for this activation.
					_currentSkillContinueTime = _skillContinueTime + 1;
				}
			}
		}

		//쿨타임 지속 
		_currentCoolTime += deltaTime;

		if(_currentCoolTime >= _coolTime)
		{
			_currentCoolTime = _coolTime;
			_isSkill = true;
		}
	}

	public override bool SkillEnable(Fighter player)
	{
		return _isSkill && player.phaseState <= PhaseState.PhaseIng;
	}
	
	void Fire(Fighter player)
	{
		player.FireEventMissile(_missileName, 1, 0, _skillType);
	}
}
