/// <summary>
/// Read-only skill parameters fixed at construction.
/// </summary>
public class SkillInfo
{
    SkillType _skillType;       //skill type
    int _consumeSp;             //sp
    float _coolTime;            //적중 후 다시 사용 가능 시간
    float _continueTime;        //쏘고나서 머물러있는 시간
    int _enableLevel;           //사용할 수 있는 레벨
    int _attackCount;           // 적을 공격하는 개수.

    /// <summary>
    /// The attack count comes fifth but is stored after enableLevel; the order of the arguments
    /// matters to callers because both are ints.
    /// </summary>
    public SkillInfo(SkillType skillType, int consumeSp, float coolTime, float continueTime, int attackMissileCount, int enableLevel)
    {
        _skillType = skillType;
        _consumeSp = consumeSp;
        _coolTime = coolTime;
        _continueTime = continueTime;
        _enableLevel = enableLevel;
        _attackCount = attackMissileCount;
    }

    /// <summary>
    /// skill type
    /// </summary>
    public SkillType skillType {
        get {
            return _skillType;
        }
    }

    /// <summary>
    /// sp
    /// </summary>
    public int consumeSp {
        get {
            return _consumeSp;
        }
    }

    /// <summary>
    /// 쏜 후 다시 사용 가능 시간
    /// </summary>
    public float coolTime {
        get {
            return _coolTime;
        }
    }

    /// <summary>
    /// 쏘고나서 머물러 있는 시간
    /// </summary>
    public float continueTime {
        get {
            return _continueTime;
        }
    }

    /// <summary>
    /// 사용할 수 있는 레벨
    /// </summary>
    public int enableLevel {
        get {
            return _enableLevel;
        }
    }

    /// <summary>
    /// The public name differs from the field it returns, _attackCount.
    /// </summary>
    public int attackMissileCount {
        get {
            return _attackCount;
        }
    }
}
