/*
 * Drag directions with NONE as the default, plus a three-value emotion display state.
 */
using UnityEngine;

public enum DRAG_DIRECTION
{
    NONE,
    LEFT,
    RIGHT,
    UP,
    DOWN
}

public enum EMOTION_STATE
{
    NONE,
    STATIC,
    ANIMATION
}
