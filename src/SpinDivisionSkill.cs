/*
 * Skill that, once per cooldown, launches a burst of pooled spinning missiles from the player in
 * two groups. SkillOn and SkillEnable share the same gate: the skill is ready and the phase is no
 * higher than Null. SkillUpdate refills the cooldown, and Fire splits the missile count and
 * assigns each missile its spin slot.
 */
using UnityEngine;
using DuelX;

public class SpinDivisionSkill : Skill
{
    string _missileName;

    int _missileCount;
    public SpinDivisionSkill()
    {
    }

	public override void SetSkillInfo (SkillInfo skillInfo)
	{
        _missileName = BulletKind.SpinDivisionMissile.ToString();
        _skillType = skillInfo.skillType;
        _consumeSp = skillInfo.consumeSp;
        _coolTime = skillInfo.coolTime;
        _currentCoolTime = _coolTime;
        _enableLevel = skillInfo.enableLevel;
        _missileCount = skillInfo.attackMissileCount;
    }
    public override void Init(Fighter fighter)
    {
        _isSkill = true;
        _currentCoolTime = _coolTime;
    }

    public override void SkillOn(Fighter player)
    {
        if (_isSkill && player.phaseState <= PhaseState.Null)
        {
            player.sp -= _consumeSp;
            _isSkill = false;
            // The cooldown restarts at the plane's bonus instead of zero, so a bonus of 2 against
            // a cool time of 10 leaves 8 seconds to wait.
            _currentCoolTime = player.planeInfo.totalSkillCoolTimeBonus;
            Fire(player);
        }
    }
    public override void SkillUpdate(Fighter player, float deltaTime)
    {
        if (_isSkill)
        {
            return;
        }
        // Counts up only while the skill is not ready, and clamps at _coolTime when it becomes
        // usable again.
        _currentCoolTime += deltaTime;
        if (_currentCoolTime >= _coolTime)
        {
            _currentCoolTime = _coolTime;
            _isSkill = true;
        }
    }

    public override bool SkillEnable(Fighter player)
    {
        return _isSkill && !(player.phaseState > PhaseState.Null);
    }
	private void Fire(Fighter player)
	{
        int allMissile = _missileCount;
        // The out group gets the rounded-down half and the in group gets the rest, each spread
        // evenly over 360 degrees. For example, 7 missiles give 3 out at 120 degrees apart and 4
        // in at 90 degrees apart.
        int outMissile = allMissile / 2;
        int inMissile = allMissile - outMissile;
        float outAngle = 360f / outMissile;
        float inAngle = 360f / inMissile;

        for (int i = 0; i < outMissile; i++)
        {
            GameObject go = PoolingSystem.Instance.InstantiateAPS(_missileName);
            SpinDivisionMissile missile = go.GetComponentInChildren<SpinDivisionMissile>();
            missile.Init(player.thisTrans.position, player, player.target, skillType);
            missile.SetSpinSequence(i, outAngle, 3f, 0, -1);
        }
        for (int i = 0; i < inMissile; i++)
        {
            GameObject go = PoolingSystem.Instance.InstantiateAPS(_missileName);
            SpinDivisionMissile missile = go.GetComponentInChildren<SpinDivisionMissile>();
            missile.Init(player.thisTrans.position, player, player.target, skillType);
            missile.SetSpinSequence(i, inAngle, 5f, 0.5f, 1);

        }
	}
}
