/*
 * Fires a whole burst of laser cannon bullets at once through the fighter and plays a ready sound,
 * then only counts the cooldown back up. Activation is refused unless the skill is ready and the
 * fighter's phase is FightCount or one ordered before it.
 */
using UnityEngine;
using DuelX;

public class LaserCannonSkill : Skill {
	private string _missileName;
	int _missileCount;
	private AudioSource _audioSource;
	
	public override void SetSkillInfo (SkillInfo skillInfo) {
		_missileName = BulletKind.LaserCannonBullet.ToString();
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		_missileCount = skillInfo.attackMissileCount;
		
		_audioSource = AddAudioSource(false);
		_audioSource.clip = Resources.Load("Sound/Effect/LaserCannonReady") as AudioClip;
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
			// The cooldown restarts from the plane's bonus rather than from zero, so a 10 s
			// cooldown with a 2 s bonus is ready again after 8 s.
			_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			Fire(player);
			_audioSource.Play();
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
		player.FireEventMissile(_missileName, _missileCount, 0f, _skillType);
	}
}
