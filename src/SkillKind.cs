/*
 * Skill kinds start with Empty at zero, so an unset value reads as Empty; Twins is last at
 * twenty-two.
 */
using UnityEngine;

public enum SkillKind
{
    Empty,
    Rolling,
    Rocket,
    MachineGun,
    TurnAround,
    SkyMine,
    Flare,
    ShockWave,
    TimeZone,
    PlasmaShield,
    Deluge,
    PlasmaGatlingGun,
    ConcentratedFire,
    SpinDivision,
    FollowGuided,
    LaserCannon,
    SteelOfStar,
    ArcGun,
    DiplomaticAbility,
	Microbot,
	BlackHole,
    ReflectionShield,
    Twins    
}
