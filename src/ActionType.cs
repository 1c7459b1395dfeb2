/*
 * Lists kinds of board actions, such as clearing or breaking tiles, bushes and leaves, scores,
 * combos, bombs and game over.
 */
using UnityEngine;
public enum ActionType
{

    PARTICLE,
    CLEAR_MISSION, 
    CLEAR_FLAG,
    CLEAR_TILE,
    CLEAR_FRUIT,
    CLEAR_BUSH,
    CLEAR_LEAF,
    BREAK_TILE,
    BREAK_BUSH,
    BREAK_LEAF,
    SCORE,
    COMBO,
    SCORE_TURN, 
    PRASING,
    SFX,
    BOMB_REMOVE,
    GAMEOVER,
    BOMB,
    BLACKSMOKE,
    BLOCKCREATE,
    ENDING,
    CLEAR_BASICMISSION,
    CLEAR_BASICMISSION_AFTER,
}
