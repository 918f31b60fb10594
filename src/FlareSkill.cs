/*
 * Runs a flare skill that releases a pair of flares, one moving left and one moving right, on
 * activation and then at even intervals while the effect lasts. Flares come from a list that only
 * grows: inactive ones are reactivated and reused, and a new one is instantiated only when every
 * flare in the list is active. The cooldown runs in SkillUpdate alongside the flare timer.
 */
using UnityEngine;
using System.Collections.Generic;
using DuelX;

public class FlareSkill : Skill
{
	float _skillContinueTime = 2.0f;
	float _fireDelayTime = 0.2f;
	
	GameObject _flarePrefab;

	float _currentSkillContinueTime;
	float _currentDelayTime;

	List<FlareObject> _flarePool = new List<FlareObject>();

	AudioSource _audioSource;

	public override void SetSkillInfo(SkillInfo skillInfo)
	{		
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		
		_skillContinueTime = skillInfo.continueTime;

		_flarePrefab = Resources.Load<GameObject>("Prefab/Flare");
		
		// The interval is the duration divided by attackMissileCount. For example, 2 s and 10
		// flares means a pair every 0.2 s.
		_fireDelayTime = _skillContinueTime/skillInfo.attackMissileCount;

		_audioSource = AddAudioSource(false);;
		_audioSource.clip = Resources.Load<AudioClip>("Sound/Effect/Flare");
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
			_currentSkillContinueTime = 0;
			_currentDelayTime = 0;
			
			Fire(player);
			
			_audioSource.Play();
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

				Fire(player);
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
		return _isSkill;
	}
	
	void Fire(Fighter player)
	{
		// The sound restarts for every pair, so activation plays it from Fire and again in
		// SkillOn.
		_audioSource.Play();

		// This uses Unity's object truth test, so a destroyed fighter also stops here, after the
		// sound has already played.
		if(!player)
			return;

		// Each flare starts with the fighter's current speed.
		GetFlare(player.thisTrans.position).Init(player, Vector3.left, player._currentSpeed, 4);
		GetFlare(player.thisTrans.position).Init(player, Vector3.right, player._currentSpeed, 4);
	}

	FlareObject GetFlare(Vector3 setPosition)
	{			
		// This is a linear scan that returns the first inactive flare, after moving it to the
		// spawn point before reactivating it.
		if(_flarePool.Count > 0)
		{
			for(int i=0; i<_flarePool.Count; i++)
			{
				if(!_flarePool[i].gameObject.activeSelf)
				{
					_flarePool[i].transform.position = setPosition;
					_flarePool[i].gameObject.SetActive(true);

					return _flarePool[i];
				}
			}
		}
		
		// The pool never shrinks. New flares are parented under this skill and stay in the list
		// for reuse.
		GameObject flareObj = Instantiate(_flarePrefab, setPosition, Quaternion.identity) as GameObject;
		flareObj.transform.parent = transform;
		FlareObject tmp = flareObj.GetComponent<FlareObject>();
		
		_flarePool.Add(tmp);
		
		return tmp;
	}
}
