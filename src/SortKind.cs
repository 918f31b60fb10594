/*
 * Sort kinds, from Non at zero to AllSort last at ten.
 */
using UnityEngine;

public enum SortKind
{
    Non,
    GradeSort,
    ClassSort,
    AssembleSort,
    LevelSort,
    TypeSort,
    PClassSort,
    GClassSort,
    SClassSort,
    BClassSort,
    AllSort
}
