/*
 * Skill that swaps the player's acceleration and control speed for fixed values for a limited
 * time. For the player-tagged fighter it also turns on a camera time effect. SkillOn saves the old
 * values and starts TimeZoneOffTime, which waits, then restores them, stops the sound and clears
 * the camera effect. SkillUpdate runs the cooldown.
 */
using System.Collections;
using UnityEngine;
using System;
using DuelX;

public class TimeZoneSkill : Skill
{
    float _skillContinueTime = 8f;
    /// <summary>
    /// Only the duration is replaced in SetSkillInfo; the scale 0.4, acceleration 20 and control
    /// speed 2 stay as written here.
    /// </summary>
    float _skillTimeScale = 0.4f;
    float _skillAcceleration = 20f;
    float _skillControlSpeed = 2f;

    float _resetAccelration;
    float _resetControlMaxSpeed;

    AudioSource _audioSource;
    public TimeZoneSkill()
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

        _audioSource = AddAudioSource(true);
        _audioSource.clip = Resources.Load<AudioClip>("Sound/Effect/TimeZone");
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
            if (player.tag == "Player")
            {
                CamControl.camControl.SetTimeZoneSkillEffect(true,_skillTimeScale);
            }
            _resetAccelration = player.accelration;
            player.accelration = _skillAcceleration;

            _resetControlMaxSpeed = player.controlMaxSpeed;
            player.controlMaxSpeed = _skillControlSpeed;

            StartCoroutine(TimeZoneOffTime(player));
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
    IEnumerator TimeZoneOffTime(Fighter player)
    {
        _audioSource.Play();
        // The wait is the duration times the scale passed to the camera effect, for example 8 ×
        // 0.4 = 3.2 seconds as WaitForSeconds counts them.
        yield return new WaitForSeconds(_skillContinueTime * _skillTimeScale);
        CamControl.camControl.SetTimeZoneSkillEffect(false,1f);

        _audioSource.Stop();
        player.accelration = _resetAccelration;
        player.controlMaxSpeed = _resetControlMaxSpeed;
    }
    public override bool SkillEnable(Fighter player)
    {
        return _isSkill;
    }

    public void OnDestroy()
    {
        // Coroutines stop when their behaviour is destroyed. If this object is destroyed while the
        // skill is not ready, the camera effect is switched off here instead.
        if (_isSkill == false)
        {
            CamControl.camControl.SetTimeZoneSkillEffect(false, 1f);
        }
    }
}
