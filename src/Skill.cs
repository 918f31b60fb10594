/*
 * Base for fighter skills: SetSkillInfo loads the configuration, SkillEnable and SkillOn check and
 * activate, and SkillUpdate, called with deltaTime, refills _currentCoolTime until it reaches
 * _coolTime and _isSkill turns true again.
 */
using UnityEngine;
using DuelX;

public abstract class Skill : MonoBehaviour {
	protected SkillType _skillType;
	public bool _isSkill = true;
	public int _consumeSp;
	public float _coolTime;
	public float _currentCoolTime;
	protected int _enableLevel;
	
	public abstract void SetSkillInfo (SkillInfo skillInfo);
	public abstract void SkillOn(Fighter player);
	public abstract void SkillUpdate(Fighter player, float deltaTime);
	public abstract bool SkillEnable (Fighter player);
	public abstract void Init(Fighter fighter);
	
	public float CoolTimePercentage() {
		// Returns 1 when the skill is ready; a 10 s cooldown at 4 s gives 0.4.
		return _currentCoolTime / _coolTime;
	}
	
	public bool EnableSkillLevel(int level) {
		return level >= _enableLevel;
	}
	
	public int enableLevel {
		get {
			return _enableLevel;
		}
	}

	public SkillType skillType {
		get {
			return _skillType;
		}
	}
	
	/// <summary>
	/// Each call adds a new AudioSource to this object, routed to the skill mixer group and fading
	/// linearly out to 50 units.
	/// </summary>
	protected AudioSource AddAudioSource(bool isLoop) {
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.loop = isLoop;
		source.playOnAwake = false;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.maxDistance = 50f;
		source.outputAudioMixerGroup = SoundManager.instance._skillGroup;
		return source;
	}
}
