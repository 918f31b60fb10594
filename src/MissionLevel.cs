/*
 * Null is last at three, so the default value zero is Trainee.
 */
using UnityEngine;

public enum MissionLevel
{        
    Trainee,
    Ace,
    Hero,
    Null    
}
