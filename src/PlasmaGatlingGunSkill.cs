/*
 * Fires a timed stream of single plasma gatling bullets while a marker object follows the attack
 * target's depth. SkillEnable needs a target further along z. SkillOn spends SP and shows the
 * marker only when a target exists. SkillUpdate moves the marker and fires one bullet per interval
 * until the window ends, then hides it.
 */
using UnityEngine;
using DuelX;

public class PlasmaGatlingGunSkill : Skill {
	private float _fireDelayTime;
	private float _currentFireDelayTime;
	private float _skillContinueTime;
	private float _currentSkillContinueTime;
	private Transform _attackPoint;
	private string _missileName;
	AudioSource _audioSource;
	
	public override void SetSkillInfo (SkillInfo skillInfo) {
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		_skillContinueTime = skillInfo.continueTime;
		// The interval spreads the bullets evenly over the window, so 4 s and 20 bullets give one
		// every 0.2 s.
		_fireDelayTime = _skillContinueTime / skillInfo.attackMissileCount;
		_missileName = BulletKind.PlasmaGatlingGunBullet.ToString();
		
		_audioSource = AddAudioSource(false);
		_audioSource.clip = Resources.Load("Sound/Effect/PlasmaGatlingGun") as AudioClip;
	}

	public override void Init (Fighter fighter)
	{
		_isSkill = true;
		_currentCoolTime = _coolTime;
	}
	
	public override void SkillOn (Fighter player) {
		if(_isSkill) {
			player.sp -= _consumeSp;
			_isSkill = false;
			// Without plane info the cooldown starts from zero and takes the full _coolTime.
			_currentCoolTime = player.planeInfo != null ? player.planeInfo.totalSkillCoolTimeBonus : 0f;
			_currentSkillContinueTime = 0f;
			// The marker is created once on first use, parented to the skill object and reused.
			if(_attackPoint == null) {
				GameObject obj = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/GUI/WorldScene/AttackPoint"), player.thisTrans.position, Quaternion.identity);
				_attackPoint = obj.transform;
				_attackPoint.parent = transform;
			}
			
			if(player.target != null) {
				_attackPoint.gameObject.SetActive(true);
			}
			else {
				_attackPoint.gameObject.SetActive(false);
			}
		}
	}
	
	public override void SkillUpdate (Fighter player, float deltaTime) {
		if(_isSkill) {
			return;
		}
		
		if(_currentSkillContinueTime <= _skillContinueTime) {
			_currentSkillContinueTime += deltaTime;
			
			// 포인트 이동
			if(player._attackTarget != null) {
				Vector3 point = player.thisTrans.position;
				// Only the z coordinate comes from the attack target, so the marker stays in front
				// of the player at the target's depth.
				point.z = player._attackTarget.thisTrans.position.z;
				_attackPoint.position = point;
			}
			
			_currentFireDelayTime += deltaTime;
			if(_currentFireDelayTime >= _fireDelayTime) {
				_currentFireDelayTime = 0f;
				Fire(player);
			}
		}
		else if(_attackPoint.gameObject.activeSelf) {
			_attackPoint.gameObject.SetActive(false);
		}
		
		_currentCoolTime += deltaTime;
		if(_currentCoolTime >= _coolTime) {
			_currentCoolTime = _coolTime;
			_isSkill = true;
		}
	}
	
	public override bool SkillEnable (Fighter player) {
		if(player.target == null) {
			return false;
		}
		return _isSkill && player.thisTrans.position.z < player.target.thisTrans.position.z;
	}

	private void Fire(Fighter player) {
		_audioSource.Play();
		player.FireEventMissile(_missileName, 1, 0f, _skillType);
	}
}
