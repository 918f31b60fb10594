/*
 * League ranks from None at zero up to Governor at thirteen.
 */
using UnityEngine;

public enum LeagueKind
{
    None,
    Trainee,
    Junior,
    Airman,
    Wingman,
    Ace,
    Veteran,
    TopGun,
    WingCommander,
    Hero,
    Centurion,
    Colonel,
    General,
    Governor
}
