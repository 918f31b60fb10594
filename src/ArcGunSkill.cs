/*
 * Runs an arc-gun skill that, when triggered, spends the fighter's SP, fires one pooled
 * ArcGunBullet at the fighter's current target, plays a sound and shows an attack-point marker
 * while the effect lasts. SetSkillInfo must run first, because it loads the bullet pool name, the
 * timings and the audio clip. SkillOn starts the effect and the cooldown. SkillUpdate is then
 * called with each frame's deltaTime: it moves or hides the marker and counts the cooldown back up
 * until _isSkill is true again.
 */
using UnityEngine;
using System;
using DuelX;

public class ArcGunSkill : Skill
{
	Fighter _target;
	float _skillContinueTime = 3.0f;

	string _missileName;

	float _currentSkillContinueTime;
	
	Transform _attackPoint;

	AudioSource _audioSource;

	public override void SetSkillInfo(SkillInfo skillInfo)
	{
		_missileName = Enum.GetName(typeof(BulletKind), BulletKind.ArcGunBullet);

		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;

		_skillContinueTime = skillInfo.continueTime;

		_audioSource = AddAudioSource(false);;
		_audioSource.clip = Resources.Load<AudioClip>("Sound/Effect/ArcGun");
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
			// The cooldown restarts from the fighter's bonus, not from zero. With a bonus of 2 and
			// a cool time of 10, the skill is ready again after 8 seconds.
			_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			_currentSkillContinueTime = 0;

			// The marker is created on the first activation only, parented under this skill, and
			// reused after that.
			if(_attackPoint == null)
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/GUI/WorldScene/AttackPoint"), player.thisTrans.position, Quaternion.identity);
				_attackPoint = obj.transform;
				_attackPoint.parent = transform;
				_attackPoint.localScale = new Vector3(2.0f, 2.0f, 2.0f);
			}
			
			if(player.target != null)
			{
				_attackPoint.gameObject.SetActive(true);
			}
			else
			{
				_attackPoint.gameObject.SetActive(false);
			}

			_target = player.target;
			Fire(player);
			
			_audioSource.Play();
		}
	}

	public override void SkillUpdate(Fighter player, float deltaTime)
	{
		if(_isSkill)
			return;
		
		// This branch is only reached after SkillOn has cleared _isSkill, so _attackPoint already
		// exists. While the effect lasts, the marker keeps the player's x and y but takes the
		// attack target's z.
		if(_currentSkillContinueTime <= _skillContinueTime)
		{
			_currentSkillContinueTime += deltaTime;
			
			if(player._attackTarget != null)
			{
				Vector3 attackPos = player.thisTrans.position;
				attackPos.z = player._attackTarget.thisTrans.position.z;
				
				_attackPoint.position = attackPos;
			}
		}
		else
		{
			if(_attackPoint.gameObject.activeSelf)
			{
				_attackPoint.gameObject.SetActive(false);
			}
		}
		
		//쿨타임 지속 
		_currentCoolTime += deltaTime;
		
		if(_currentCoolTime >= _coolTime)
		{
			// The count is clamped to the cool time so that the ready state always shows a full
			// bar.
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
		GameObject missileObj = PoolingSystem.Instance.InstantiateAPS(_missileName);
		ArcGunBullet missile = missileObj.GetComponent<ArcGunBullet>();
		
		missile.Init(player.thisTrans.position, player, _target, skillType);
		// The bullet lives exactly as long as the skill effect.
		missile.lifeTime = _skillContinueTime;
		missile.fireTrans = this.transform;
	}
}
