/*
 * Projectile kinds, missiles then gun bullets, numbered from zero in order.
 */
using UnityEngine;

public enum BulletKind
{
    NormalMissile,    
    AroundPointMissile,
    RocketMissile,    
	FireBlindlyMissile,
    MachineGunBullet,
	PlasmaGatlingGunBullet,
	SpinDivisionMissile,
	LaserCannonBullet,
	ArcGunBullet
}
