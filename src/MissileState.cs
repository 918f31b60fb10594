/*
 * Missile states; LaunchState is zero and WaitLaunch comes last at five.
 */
using UnityEngine;

public enum MissileState
{
    LaunchState,
    ThrustState,
    HomingState,
    TargetLost,
    Explosion,
    WaitLaunch
}
