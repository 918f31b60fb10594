/*
 * Obstacle kinds; Null at zero is the default, then Tunnel and GArc.
 */
using UnityEngine;


public enum ObstacleKind
{
    Null,
    Tunnel,
    GArc
}
