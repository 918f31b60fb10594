/*
 * Runs a skill that places two black holes beside the fighter each time it is triggered, then
 * waits out a cooldown before it can fire again. Both BlackHole objects are built once in
 * SetSkillInfo and restarted on each use, so no new objects are created per activation. Unlike the
 * missile skills, neither SkillOn nor SkillEnable checks the fighter's phase state.
 */
using UnityEngine;
using DuelX;

public class BlackHoleSkill : Skill
{
	float _skillContinueTime = 3.0f;

	BlackHole[] _blackHole = new BlackHole[2];
	
	AudioSource _audioSource;

	public override void SetSkillInfo(SkillInfo skillInfo)
	{
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		
		_skillContinueTime = skillInfo.continueTime;
		
		// The two instances are parented to this skill and reused by Fire, so SetSkillInfo should
		// run only once per skill object.
		for(int i=0; i<_blackHole.Length; i++)
		{
			GameObject blackHoleObj = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/BlackHole"), transform.position, Quaternion.identity);
			blackHoleObj.transform.parent = transform;
			_blackHole[i] = blackHoleObj.GetComponent<BlackHole>();
		}

		_audioSource = AddAudioSource(false);;
		_audioSource.clip = Resources.Load<AudioClip>("Sound/Effect/BlackHole");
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
			// The cooldown counts up from the fighter's bonus toward _coolTime in SkillUpdate.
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
		float disappearningTime = _skillContinueTime;
		
		// The two black holes sit 1.5 units to the left and right, and both use the skill's
		// continue time as their duration.
		_blackHole[0].StartBlackHole(player, new Vector3(-1.5f, 0, 0), disappearningTime, 2.0f);
		_blackHole[1].StartBlackHole(player, new Vector3(1.5f, 0, 0), disappearningTime, 2.0f);
	}
}
