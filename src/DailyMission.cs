/*
 * Ten daily mission kinds, numbered from zero in declaration order.
 */
using UnityEngine;

public enum DailyMission
{
    EnemyKillCount,
    StageClearCount,
    PlayerLevelUp,
    GearLevelUp,
    OpenLuckyGear,
    BuyShopGear,
    UseBreak,
    UseBooster,
    UseSkill,
    PlayAssemble
}
