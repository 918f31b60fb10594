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
    Null
}
