/*
 * Fighter control states; NonControl is zero and so the default.
 */
using UnityEngine;

public enum FighterState
{
    NonControl,
    Control,
    MoveTarget,
    MoveTargetFinish,
    Continue,
    NoControlAttack,
    ContinueAttack,
    HitToMove
}
