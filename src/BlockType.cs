/*
 * Enums for block animation states, block kinds including four numbered bush kinds, and
 * previous/next button kinds.
 */
#region BLOCK ANI
public enum BLOCK_ANIMATION
{
    NONE,
    IDLE,
    MOVE,
    CANNOT_MOVE,
    COMBINE
}

public enum BlockType
{
    None,
    Normal,
    Stone,
    Wood,
    Bush1,
    Bush2,
    Bush3,
    Bush4,
}
public enum ButtonTypes
{
    NotDefined,
    Previous,
    Next,
};
#endregion
