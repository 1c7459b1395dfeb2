using UnityEngine;

/// <summary>
/// Coin items are 0 to 4, REMOVE_ADS is 5, and MUSIC_2 to MUSIC_11 are 6 to 15. There is no
/// MUSIC_1.
/// </summary>
public enum INAPPITEM
{
    ITEM_2500,
    ITEM_7000,
    ITEM_20000,
    ITEM_50000,
    ITEM_300000,

    REMOVE_ADS,
    MUSIC_2,
    MUSIC_3,
    MUSIC_4,
    MUSIC_5,
    MUSIC_6,
    MUSIC_7,
    MUSIC_8,
    MUSIC_9,
    MUSIC_10,
    MUSIC_11,
}
