/*
 * Skill that, when the player is on an enemy's tail or further, flips the plane to face backward
 * and fires rockets at a fixed interval for its duration. SkillOn checks readiness and phase, puts
 * the player into OneOnOne and, if there is no target, picks one behind the player. SkillUpdate
 * then drives the turn, the shots, the end of the phase and the cooldown every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using DuelX;

public class TurnAroundSkill : Skill
{
    string _missileName;

    float _skillContinueTime = 15f;
    float _attackDelayTime = 0.2f;

    float _currentSkillContinueTime;
    float _currentDelayTime;

    AudioSource _audioSource;
    public TurnAroundSkill()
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
        // Shots are spread over the duration; for example, 15 s and 30 missiles give one shot
        // every 0.5 s.
        _attackDelayTime = _skillContinueTime / skillInfo.attackMissileCount;
        _missileName = BulletKind.RocketMissile.ToString();

        _audioSource = AddAudioSource(false);
        _audioSource.clip = Resources.Load<AudioClip>("Sound/Effect/TurnAround");
    }
    public override void Init(Fighter fighter)
    {
        _isSkill = true;
        _currentCoolTime = _coolTime;
    }
    public override void SkillOn(Fighter player)
    {
        if (_isSkill && player.phaseState >= PhaseState.OnTheTail)
        {
            player.sp -= _consumeSp;
            _isSkill = false;
            _currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;

            _currentSkillContinueTime = 0;
            _currentDelayTime = 0;
            _enableLevel = 11;
            player.phaseState = PhaseState.OneOnOne;
            // With no target, the first enemy found behind the player on z, and no more than 30
            // units back, becomes the target. SkillOn returns at that point without playing the
            // sound.
            if (player.target == null)
            {
                List<Fighter> list = PlayFighterManager.instance.enemys;
                if (list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].thisTrans.position.z < player.thisTrans.position.z && player.thisTrans.position.z - list[i].thisTrans.position.z <= 30)
                        {
                            player.SetTarget(list[i]);
                            return;
                        }
                    }
                }
            }
            _audioSource.Play();
        }
    }
    public override void SkillUpdate(Fighter player, float deltaTime)
    {
        if (_isSkill)
        {
            return;
        }
        if (player.phaseState == PhaseState.OneOnOne)
        {
            // Eases toward a 180 degree yaw so the plane faces backward, closing 5·deltaTime of
            // the gap each frame. Once the phase is left, the else branch eases back to the
            // default rotation.
            player.thisTrans.rotation = Quaternion.Lerp(player.thisTrans.rotation, Quaternion.Euler(0, 180, 0), deltaTime * 5);
            // A break in control drops the phase to Null, which stops the firing and starts the
            // turn back on later frames.
            if (player.phaseState <= PhaseState.Null || player.isBreakControl)
            {
                player.phaseState = PhaseState.Null;
            }
            _currentDelayTime += deltaTime;
            if (_currentDelayTime >= _attackDelayTime)
            {
                Fire(player);
                _currentDelayTime = 0;
            }
        }
        else
        {
            player.thisTrans.rotation = Quaternion.Lerp(player.thisTrans.rotation, Quaternion.Euler(0, 0, 0), deltaTime * 5);
        }

        // The duration timer runs from activation whether or not the phase is still OneOnOne, and
        // it ends the phase when it expires.
        _currentSkillContinueTime += deltaTime;
        if (_currentSkillContinueTime >= _skillContinueTime)
        {
            player.phaseState = PhaseState.Null;
        }

        // The cooldown runs alongside the active effect, but the skill is only ready again once
        // the duration is over and the plane has turned back.
        _currentCoolTime += deltaTime;
        if (_currentCoolTime >= _coolTime)
        {
            _currentCoolTime = _coolTime;
        }
        // Unity's Quaternion equality allows a small tolerance, so the eased return to identity
        // passes this test once it has nearly settled.
        if (_currentCoolTime >= _coolTime && _currentSkillContinueTime >= _skillContinueTime && player.thisTrans.rotation == Quaternion.identity)
        {
            _currentCoolTime = _coolTime;
            _isSkill = true;
        }
    }

    public override bool SkillEnable(Fighter player)
    {
        return _isSkill && !(player.phaseState < PhaseState.OnTheTail);
    }
	private void Fire(Fighter player)
	{
        if (player.tag == "Player")
        {
            CamControl.camControl.SetAnimationZoomInOut(20,_skillContinueTime);
        }
        player.FireEventMissile(_missileName, 1, 0, skillType);
	}
}
