using UnityEngine;

/// <summary>
/// Null is last at 5, so the default 0 is Mark, not Null.
/// </summary>
public enum PhaseState
{
    Mark,
    SideMark,
    SideDefence,
    Defence,
    OneOnOne,
    Null,
    // Names the code compares against, placed by what each comparison means: the offensive
    // phases (target ahead) come first, the tail-chase phases (target behind) from SideDefence.
    Offense = Mark,
    FightCount = SideMark,
    PhaseIng = SideMark,
    OnTheTail = SideDefence,
    PHASE3 = SideDefence,
    MagicSpaceIn = SideDefence,
    Finish1 = SideDefence
}
