/*
 * Makes the fighter spin about its forward axis for the continue time while its control speed is
 * replaced, then restores speed and rotation. SkillOn needs horizontal input, saves
 * controlMaxSpeed and plays a looping sound. SkillUpdate spins the fighter, then undoes the
 * changes and stops the loop by hand.
 */
using UnityEngine;
using DuelX;

public class RollingSkill : Skill {
	private float _skillContinueTime = 1.5f;
	private float _currentSkillContinueTime;
	private float _resetControlSpeed;
	[SerializeField]
	private float _skillControlSpeed = 2f;
	AudioSource _audioSource;
	
	public override void SetSkillInfo (SkillInfo skillInfo) {
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		_skillContinueTime = skillInfo.continueTime;
		
		_audioSource = AddAudioSource(true);
		_audioSource.clip = Resources.Load("Sound/Effect/Rolling") as AudioClip;
	}

	public override void Init (Fighter fighter)
	{
		_isSkill = true;
		_currentCoolTime = _coolTime;
	}
	
	public override void SkillOn (Fighter player) {
		if(_isSkill && player.currentHorizontal != 0f) {
			player.sp -= _consumeSp;
			_isSkill = false;
			_currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
			_currentSkillContinueTime = 0f;
			_resetControlSpeed = player.controlMaxSpeed;
			player.controlMaxSpeed = _skillControlSpeed;
			_audioSource.Play();
		}
	}
	
	public override void SkillUpdate (Fighter player, float deltaTime) {
		if(_isSkill) {
			return;
		}
		
		if(_currentSkillContinueTime <= _skillContinueTime) {
			_currentSkillContinueTime += deltaTime;
			// The direction follows the input each frame: negative input spins one way, zero or
			// positive input the other. At 720 degrees per second, a 1.5 s roll turns three full
			// times.
			float angle = player.currentHorizontal < 0f ? 1f : -1f;
			player.thisTrans.Rotate(0, 0, angle * deltaTime * 720f);
			player.outLine.rotation = Quaternion.identity;
		}
		else {
			// The saved speed is restored only if nothing else has changed the speed in the
			// meantime.
			if(player.controlMaxSpeed == _skillControlSpeed) {
				player.controlMaxSpeed = _resetControlSpeed;
			}
			if(player.thisTrans.rotation != Quaternion.identity) {
				// Quaternion.Lerp clamps t to 1, and deltaTime * 720 is about 12 at 60 fps, so
				// this snaps the fighter straight back upright.
				player.thisTrans.rotation = Quaternion.Lerp(player.thisTrans.rotation, Quaternion.identity, deltaTime * 720f);
			}
			player.outLine.rotation = Quaternion.identity;
			if(_audioSource.isPlaying) {
				_audioSource.Stop();
			}
		}
		
		_currentCoolTime += deltaTime;
		if(_currentCoolTime >= _coolTime) {
			_currentCoolTime = _coolTime;
			_isSkill = true;
			if(_audioSource.isPlaying) {
				_audioSource.Stop();
			}
		}
	}
	
	public override bool SkillEnable (Fighter player) {
		return _isSkill && player.currentHorizontal != 0f;
	}
}
