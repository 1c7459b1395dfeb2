/*
 * Popup animation phase: NONE by default, otherwise OPEN or CLOSE.
 */
using UnityEngine;

public enum POPUP_ANIM_STATE
{
    NONE,
    OPEN,
    CLOSE
}
