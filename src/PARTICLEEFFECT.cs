/*
 * Sixteen particle effect kinds, numbered 0 to 15 in order, from COMBOBG through STARGOLDBONUS.
 */
using UnityEngine;

public enum PARTICLEEFFECT
{
    COMBOBG,
    HIGHNUMBG,
    MISSIONBG,
    GETSTAR,
    BREAKVINE,
    BREAKLEAF,
    BREAKTILE,
    BREAKBUSH,
    BOMB,
    DYNAMITE,
    FLAG,
    BONUSBG,
    BONUSLIGHT,
    MERGE,
    BREAKDYNAMITE,
    STARGOLDBONUS,
}
