/*
 * Skill that, once per cooldown, spawns two AITwins at the player's position using the player's
 * plane kind, each lasting the configured duration. SkillOn spends SP, starts the cooldown from
 * the plane's bonus, calls Fire and plays the sound. SkillUpdate counts the cooldown back up to
 * _coolTime and marks the skill ready.
 */
using UnityEngine;
using DuelX;

public class TwinsSkill : Skill
{
    AudioSource _audioSource;

    /// <summary>
    /// SetSkillInfo replaces this default of 3 seconds with the configured duration.
    /// </summary>
    float _skillContinueTime = 3f;
    public TwinsSkill()
    {
    }
    public override void SetSkillInfo(SkillInfo skillInfo)
    {
        _skillType = skillInfo.skillType;
        _consumeSp = skillInfo.consumeSp;
        _coolTime = skillInfo.coolTime;
        _currentCoolTime = _coolTime;
        _enableLevel = skillInfo.enableLevel;
        _skillContinueTime = skillInfo.continueTime;

        _audioSource = AddAudioSource(false);
        _audioSource.clip = Resources.Load<AudioClip>("Sound/Effect/TwinsSkill");
    }
    public override void Init(Fighter fighter)
    {
        _isSkill = true;
        _currentCoolTime = _coolTime;
    }
    public override void SkillOn(Fighter player)
    {
        if (_isSkill)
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
        if (_isSkill)
        {
            return;
        }

        _currentCoolTime += deltaTime;
        if (_currentCoolTime >= _coolTime)
        {
            _currentCoolTime = _coolTime;
            _isSkill = true;
        }
    }

    public override bool SkillEnable(Fighter player)
    {
        return _isSkill;
    }
	private void Fire(Fighter player)
	{
        float continueTime = _skillContinueTime;
		AITwins.InstanceAI(player.planeInfo.planeKind, player.thisTrans.position, player, continueTime);
		AITwins.InstanceAI(player.planeInfo.planeKind, player.thisTrans.position, player, continueTime);
	}
}
