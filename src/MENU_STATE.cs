/*
 * Names the menu screens and states; NONE is value 0 and the default, and FAILED carries a note
 * tying it to stage play.
 */
using UnityEngine;

public enum MENU_STATE
{
    NONE,
    MENU,
    STATS,
    STATS_DESC,
    CONTINUE,
    FAILED, //stage
    RESULT,
    DAILY_REWARD,
    ADS_FREE,
    RATE,
    LANGUAGE,
    EXIT,
    STORE,
    ITEMSTORE,
    COLLECT,
    BEAT_SELECT,
    MYBGM_INGAME,
    CUSTOMER,
    CHANGESCENE,
    LEADERBOARD,
    ACHIVEMENT,
    DAILY_MISSION,
    COLLECT_INFO,
    HELP,

}
