/*
 * Square board sizes; the value plus 3 gives the side length, so MAP_3x3 (0) gives 3 and MAP_8x8
 * (5) gives 8.
 */
using UnityEngine;

public enum MAPSIZE
{
    MAP_3x3,
    MAP_4x4,
    MAP_5x5,
    MAP_6x6,
    MAP_7x7,
    MAP_8x8
}
