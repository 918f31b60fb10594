/*
 * Raises a growing shield that stops or turns back missiles aimed at the player for the continue
 * time, then shrinks and hides it. The shield object is built once in SetSkillInfo and hidden.
 * SkillOn zeroes its scale and Fire shows it. SkillUpdate grows the shield and scans for missiles,
 * then shrinks it after the window while the cooldown refills.
 */
using UnityEngine;
using DuelX;

public class ReflectionShieldSkill : Skill {
	private Transform _shield;
	private float _skillContinueTime;
	private float _currentSkillContinueTime;
	private float _radius = 2f;
	private Transform _thisTrans;
	private LayerMask _layer;
	AudioSource _audioSource;
	AudioClip _shieldDefendSound;
	
	public override void SetSkillInfo (SkillInfo skillInfo) {
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		_skillContinueTime = skillInfo.continueTime;
		_thisTrans = transform;
		_layer = 1 << LayerMask.NameToLayer("Missile");
		
		// SetSkillInfo has to run before SkillOn, since SkillOn and SkillUpdate use _shield and
		// _thisTrans without creating them.
		GameObject obj = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/ReflectionShield"), _thisTrans.position, Quaternion.identity);
		_shield = obj.transform;
		_shield.parent = _thisTrans;
		_shield.gameObject.SetActive(false);
		
		_audioSource = AddAudioSource(false);
		_audioSource.clip = Resources.Load("Sound/Effect/ShieldOn") as AudioClip;
		_shieldDefendSound = Resources.Load("Sound/Effect/ShieldDefend") as AudioClip;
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
			_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			_currentSkillContinueTime = 0f;
			_shield.localScale = Vector3.zero;
			Fire (player);
			
			_audioSource.Play();
		}
	}
	
	public override void SkillUpdate (Fighter player, float deltaTime) {
		if(_isSkill) {
			return;
		}
		
		if(_currentSkillContinueTime <= _skillContinueTime) {
			// Each frame the scale closes a deltaTime * 4 share of the remaining gap to full size,
			// about 6.7% per frame at 60 fps.
			_currentSkillContinueTime += deltaTime;
			
			// 보호막 늘리기
			_shield.localScale = Vector3.Lerp(_shield.localScale, Vector3.one, deltaTime * 4f);
			// 보호막에 관여되는 지 체크
			Collider[] cols = Physics.OverlapSphere(_thisTrans.position, _radius, _layer);
			if(cols.Length > 0) {
				for(int i=0; i<cols.Length; i++) {
					Bullet missile = cols[i].GetComponent<DuelX.Bullet>();
					// Only Induction and Energy missiles aimed at this player react. Induction
					// missiles are detached and switched to explosion. Energy missiles are handed
					// to InitReversal with the shield position, this player and the missile's own
					// player, so they are sent back. Missiles of any other type pass.
					if(missile._target == player.thisTrans) {
						if(missile.skillType == SkillType.Induction) {
							missile._target = null;
							missile.state = MissileState.Explosion;
							_audioSource.PlayOneShot(_shieldDefendSound);
						}
						else if(missile.skillType == SkillType.Energy) {
							_audioSource.PlayOneShot(_shieldDefendSound);
							missile.InitReversal(_thisTrans.position, player, missile.player);
						}
					}
				}
			}
		}
		else {
			Vector3 localScale = _shield.localScale;
			// Once the scale falls to 0.1 or below the shield is hidden, and this branch does
			// nothing more until the next activation.
			if(localScale.x > 0.1f) {
				_shield.localScale = Vector3.Lerp(_shield.localScale, Vector3.zero, deltaTime * 4f);
				if(_shield.localScale.x <= 0.1f) {
					_shield.gameObject.SetActive(false);
				}
			}
		}
		
		_currentCoolTime += deltaTime;
		if(_currentCoolTime >= _coolTime) {
			_currentCoolTime = _coolTime;
			_isSkill = true;
		}
	}
	
	public override bool SkillEnable (Fighter player) {
		return _isSkill;
	}
	
	private void Fire(Fighter player) {
		_shield.gameObject.SetActive(true);
	}
}
