/*
 * Launches a set of microbots that act for the configured continue time, then only refills the
 * cooldown. The Microbot prefab is instantiated on the first activation, parented to the skill
 * object, hidden, and reused afterwards. SkillOn makes sure it exists before Fire calls StartBots
 * on it.
 */
using UnityEngine;
using DuelX;

public class MicrobotSkill : Skill {
	Microbot _microBot;
	float _skillContinueTime = 3f;
	AudioSource _audioSource;

	public override void SetSkillInfo (SkillInfo skillInfo) {
		_skillType = skillInfo.skillType;
		_consumeSp = skillInfo.consumeSp;
		_coolTime = skillInfo.coolTime;
		_currentCoolTime = _coolTime;
		_enableLevel = skillInfo.enableLevel;
		_skillContinueTime = skillInfo.continueTime;
		
		_audioSource = AddAudioSource(false);
		_audioSource.clip = Resources.Load("Sound/Effect/MicroBot") as AudioClip;
	}

	public override void Init (Fighter fighter)
	{
		_isSkill = true;
		_currentCoolTime = _coolTime;
	}
	
	public override void SkillOn (Fighter player) {
		if(_isSkill) {
			player.sp -= _consumeSp;
			if(_microBot == null) {
				GameObject obj = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/Microbot"), player.thisTrans.position, Quaternion.identity);
				obj.transform.parent = transform;
				_microBot = obj.GetComponent<Microbot>();
				obj.SetActive(false);
			}
			_isSkill = false;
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
		return _isSkill;
	}
	
	private void Fire(Fighter player) {
		// How the bots behave over that time is up to Microbot; this skill only passes the owner
		// and the continue time.
		_microBot.StartBots(player, _skillContinueTime);
	}
}
