/*
 * Runs a skill that, on activation, spends SP, spawns one AI helper through
 * AIDiplomaticAbility.InstanceAI and plays a sound. After that, SkillUpdate only counts the
 * cooldown. The helper's duration and missile count come from SkillInfo.
 */
using UnityEngine;
using DuelX;

public class DiplomaticAbilitySkill : Skill
{
	float _skillContinueTime = 3.0f;

	int _missileCount;

	AudioSource _audioSource;

	public override void SetSkillInfo(SkillInfo skillInfo)
	{
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		
		_skillContinueTime = skillInfo.continueTime;
		_missileCount = skillInfo.attackMissileCount;

		_audioSource = AddAudioSource(false);;
		_audioSource.clip = Resources.Load<AudioClip>("Sound/Effect/DiplomaticAbility");
	}

	public override void Init(Fighter fighter)
	{
		_isSkill = true;
		_currentCoolTime = _coolTime;
	}

	public override void SkillOn(Fighter player)
	{
		if(_isSkill)
		{
			player.sp -= _consumeSp;
			_isSkill = false;
			_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			
			Fire(player);

			_audioSource.Play();
		}
	}

	public override void SkillUpdate(Fighter player, float deltaTime)
	{
		if(_isSkill)
			return;
		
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
		return _isSkill;
	}
	
	void Fire(Fighter player)
	{
		// The integer Random.Range(0, 2) returns 0 or 1, so each axis lands at +25 or -25. The
		// helper appears at one of four corners.
		float posX = 25 * ((Random.Range(0, 2) != 0) ? 1 : -1);
		float posY = 25 * ((Random.Range(0, 2) != 0) ? 1 : -1);

		// The helper spawns 15 units ahead of the player on z.
		AIDiplomaticAbility.InstanceAI(1, new Vector3(posX, posY, player.thisTrans.position.z + 15), player, _skillContinueTime, _missileCount);
	}
}
