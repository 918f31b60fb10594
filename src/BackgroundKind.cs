/*
 * Map kinds where Null is zero, so MapN has value N.
 */
using UnityEngine;

public enum BackgroundKind
{
    Null,
    Map1,
    Map2,
    Map3,
    Map4,
    Map5,
    Map6,
    Map7,
    Map8,
    Map9,
    Map10,
    Map11,
    Map12,
    Map13
}
