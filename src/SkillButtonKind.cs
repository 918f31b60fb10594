using UnityEngine;

/// <summary>
/// Button kinds, from Attack at zero through the skills to Move last.
/// </summary>
public enum SkillButtonKind
{
    Attack,
    Booster,
    Break,
    Skill1,
    Skill2,
    Skill3,
    Skill4,
    Move    
}
