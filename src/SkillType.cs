/*
 * Skill types from StraightLine at zero through Subtype at six.
 */
using UnityEngine;

public enum SkillType
{
    StraightLine,
    Induction,
    Energy,
    Etc,
    Evade,
    Defence,
    Subtype
}
