/*
 * Gear grades from Default at zero up to Max at six.
 */
using UnityEngine;

public enum GearGrade
{
    Default,    
    Red,
    Green,
    Yellow,
    Blue,
    Purple,
    Max
}
