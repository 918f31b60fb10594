/*
 * Match search modes, from TOTAL_RANDOM at zero to SEASON_RANK at three.
 */
using UnityEngine;

public enum MatchSearch
{
    TOTAL_RANDOM,
    SEASON_RANDOM,
    SEASON_RANGE,
    SEASON_RANK
}
