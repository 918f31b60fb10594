/*
 * Fires a salvo of single rockets, one at once and then one per interval over the continue window,
 * for as long as the target captured on activation is not null. SkillEnable allows any phase up to
 * FightCount when there is a target, but SkillOn itself only runs in the SideMark phase.
 */
using UnityEngine;
using DuelX;

public class RocketSkill : Skill {
	private Fighter _target;

	private float _skillContinueTime = 2f;
	private string _missileName;
	private float _currentSkillContinueTime;
	private float _currentDelayTime;
	private float _fireDelayTime = 0.1f;

	public override void SetSkillInfo (SkillInfo skillInfo) {
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		_skillContinueTime = skillInfo.continueTime;
		// A 2 s window with 5 rockets gives one rocket every 0.4 s.
		_fireDelayTime = _skillContinueTime / skillInfo.attackMissileCount;
		_missileName = BulletKind.RocketMissile.ToString();
	}

	public override void Init (Fighter fighter)
	{
		_isSkill = true;
		_currentCoolTime = _coolTime;
	}
	
	public override void SkillOn (Fighter player) {
		if(_isSkill && player.phaseState == PhaseState.SideMark) {
			player.sp -= _consumeSp;
			_isSkill = false;
			_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			_currentSkillContinueTime = 0f;
			_currentDelayTime = 0f;
			_target = player.target;
			Fire(player);
		}
	}
	
	public override void SkillUpdate (Fighter player, float deltaTime) {
		if(_isSkill) {
			return;
		}
		
		if(_currentSkillContinueTime <= _skillContinueTime) {
			_currentSkillContinueTime += deltaTime;
			_currentDelayTime += deltaTime;
			if(_currentDelayTime >= _fireDelayTime) {
				_currentDelayTime = 0f;
				// The captured target only decides whether to keep firing; each rocket is launched
				// through FireEventMissile, which is not given _target.
				if(_target != null) {
					Fire(player);
				}
				else {
					// 타겟이 없어지면 캔슬
					_currentSkillContinueTime = _skillContinueTime + 1f;
				}
			}
		}
		
		// The cooldown keeps counting even when the salvo was cut short.
		_currentCoolTime += deltaTime;
		if(_currentCoolTime >= _coolTime) {
			_currentCoolTime = _coolTime;
			_isSkill = true;
		}
	}
	
	public override bool SkillEnable (Fighter player) {
		return _isSkill && player.phaseState <= PhaseState.FightCount && player.target != null;
	}

	private void Fire(Fighter player) {
		player.FireEventMissile(_missileName, 1, 0f, _skillType);
	}
}
