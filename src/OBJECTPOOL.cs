/*
 * Pool categories; MAX comes last, so its value 12 equals the number of real categories before it.
 */
using UnityEngine;


public enum OBJECTPOOL
{
    CHARACTER, 
    PANEL,
    BLACKSMOKE,
    SCORE,
    SCORE2,
    COMBO,
    CLEAR_MISSION,
    FRUIT_MISSION,
    TILE_MISSION,
    BUSH_MISSION,
    LEAF_MISSION,
    PARTICLE,
    MAX
}
