/*
 * Fires a burst of rocket missiles all at once through the fighter on activation, then only
 * refills the cooldown. Activation needs the skill to be ready and a phase of FightCount or
 * earlier.
 */
using UnityEngine;
using DuelX;

public class ShockWaveSkill : Skill {
	int _missileCount;

	public override void SetSkillInfo (SkillInfo skillInfo) {
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		_missileCount = skillInfo.attackMissileCount;
	}

	public override void Init (Fighter fighter)
	{
		_isSkill = true;
		_currentCoolTime = _coolTime;
	}
	
	public override void SkillOn (Fighter player) {
		if(_isSkill && player.phaseState <= PhaseState.FightCount) {
			player.sp -= _consumeSp;
			_isSkill = false;
			// The cooldown restarts at the plane's bonus value and climbs to _coolTime in
			// SkillUpdate.
			_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			Fire(player);
		}
	}
	
	public override void SkillUpdate (Fighter player, float deltaTime) {
		if(_isSkill) {
			return;
		}
		
		_currentCoolTime += deltaTime;
		if(_currentCoolTime >= _coolTime) {
			_currentCoolTime = _coolTime;
			_isSkill = true;
		}
	}
	
	public override bool SkillEnable (Fighter player) {
		return _isSkill && player.phaseState <= PhaseState.FightCount;
	}
	private void Fire(Fighter player) {
		// The count comes from attackMissileCount, so one activation launches every rocket in the
		// same call.
		player.FireEventMissile(BulletKind.RocketMissile.ToString(), _missileCount, 0f, _skillType);
	}
}
