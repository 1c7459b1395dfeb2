/*
 * Pairs an operation-kind enum with a struct holding one in-app item and one achievement.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public enum LAST_WORK
{
    NONE,
    REPORT_ACHIEVEMENT,
    BUY_ITEM,
    SHOW_LEADERBOARD,
    SHOW_ACHIEVEMENT, 
    SAVEGAME,
    LOADGAME,
}

public struct LAST_WORK_STRUCT
{
    public INAPP_ITEM item;
    public ACHIEVEMENT achieve;
}
