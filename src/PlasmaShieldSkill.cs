/*
 * Gives the fighter a timed shield that destroys incoming missiles aimed at it. SkillOn spends SP
 * and starts the window. During the window, each SkillUpdate scans a sphere around the player on
 * the Missile layer, blows up matching missiles and spawns a shield hit effect at each one. The
 * cooldown refills at the same time.
 */
using UnityEngine;
using DuelX;

public class PlasmaShieldSkill : Skill {
	private float _skillContinueTime = 30f;
	/// <summary>
	/// This property is write-only; the new radius is used by the next scan.
	/// </summary>
	public float shieldRadius {
		set {
			_shieldRadius = value;
		}
	}
	private float _shieldRadius = 2.5f;
	private float _currentSkillContinueTime;
	private GameObject _shieldPrefab;
	private LayerMask layer;
	AudioSource _audioSource;
	
	public override void SetSkillInfo (SkillInfo skillInfo) {
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		_skillContinueTime = skillInfo.continueTime;
		// A bit mask holding only the Missile layer, so the overlap test ignores every other
		// layer.
		layer = 1 << LayerMask.NameToLayer("Missile");
		_shieldPrefab = Resources.Load("Prefab/Shield") as GameObject;
		
		_audioSource = AddAudioSource(false);
		_audioSource.clip = Resources.Load("Sound/Effect/ShieldOn") as AudioClip;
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
			// Without plane info the cooldown starts from zero.
			if(player.planeInfo != null) {
				_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			}
			else {
				_currentCoolTime = 0f;
			}
			_currentSkillContinueTime = 0f;
			
			_audioSource.Play();
		}
	}
	
	public override void SkillUpdate (Fighter player, float deltaTime) {
		if(_isSkill) {
			return;
		}
		
		if(_currentSkillContinueTime <= _skillContinueTime) {
			_currentSkillContinueTime += deltaTime;
			
			Collider[] cols = Physics.OverlapSphere(player.thisTrans.position, _shieldRadius, layer);
			if(cols.Length > 0) {
				for(int i=0; i<cols.Length; i++) {
					// Every collider on the Missile layer is expected to carry a Bullet.
					Bullet missile = cols[i].GetComponent<Bullet>();
					// Only a missile aimed at this player is stopped, whatever its type. Missiles
					// aimed elsewhere, and stopped ones, pass through.
					if(missile._target == player.thisTrans) {
						// Clearing _target before Boom keeps this missile from matching again on
						// the next frame while it explodes.
						missile._target = null;
						StartCoroutine(missile.Boom());
						
						GameObject obj = Instantiate(_shieldPrefab);
						Transform trans = obj.transform;
						Transform target = cols[i].transform;
						trans.parent = player.thisTrans;
						// The effect faces from the player toward the missile and sits where the
						// missile was caught.
						trans.rotation = Quaternion.LookRotation(target.position - player.thisTrans.position);
						trans.position = target.position;
					}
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
}
