/*
 * Skill that owns a pair of SteelOfStar guns around its own transform and triggers them together.
 * SetSkillInfo loads the gun prefab and the sound and derives the shot interval. The first SkillOn
 * creates both guns and later uses reuse them. Each use spends SP, restarts the cooldown, starts
 * every gun and plays the sound.
 */
using UnityEngine;
using System.Collections.Generic;
using DuelX;

public class SteelOfStarSkill : Skill
{
    float _skillContinueTime;
    float _fireDelayTime;

    GameObject _gunPrefab;
    AudioSource _audioSource;

    List<SteelOfStar> _steelOfStar = new List<SteelOfStar>();

    public SteelOfStarSkill()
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
        // The interval is the duration divided by the missile count; for example, 5 s and 10
        // missiles give one shot per gun every 0.5 s.
        _fireDelayTime = _skillContinueTime / skillInfo.attackMissileCount;

        _gunPrefab = Resources.Load<GameObject>("Prefab/SteelOfStar");
        _audioSource = AddAudioSource(false);
        _audioSource.clip = Resources.Load<AudioClip>("Sound/Effect/SteelOfStar");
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
            // The cooldown restarts from the plane's bonus value, and SkillUpdate counts it back
            // up to _coolTime.
            _currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;

            // The guns are created on the first use, mirrored left and right at x = -5 and 5 and
            // one unit up, relative to this skill's transform.
            if (_steelOfStar.Count == 0)
            {
                GameObject go = Instantiate(_gunPrefab);
                SteelOfStar steel = go.GetComponent<SteelOfStar>();
                steel.Init(transform,_skillContinueTime, _fireDelayTime, new Vector3(-5, 1, 0), player, this);
                _steelOfStar.Add(steel);

                go = Instantiate(_gunPrefab);
                steel = go.GetComponent<SteelOfStar>();
                steel.Init(transform,_skillContinueTime, _fireDelayTime, new Vector3(5, 1, 0), player, this);
                _steelOfStar.Add(steel);
            }
            if (_steelOfStar.Count > 2)
            {
                for (int i = 2; i < _steelOfStar.Count; i++)
                {
                    GameObject go = _steelOfStar[i].gameObject;
                    _steelOfStar.Remove(_steelOfStar[i]);
                    Destroy(go);
                }
            }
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
        // The camera zoom for the skill's duration applies only to the player-tagged fighter, and
        // only once it is in the OnTheTail phase or beyond.
        if (player.tag=="Player" && player.phaseState >= PhaseState.OnTheTail)
        {
            CamControl.camControl.SetAnimationZoomInOut(20, _skillContinueTime);
        }
        for (int i = 0; i < _steelOfStar.Count; i++)
        {
            _steelOfStar[i].SkillOn();
        }
	}
}
