using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Roots of the board's blocks and effects, the list of every block view spawned for the board,
/// and the slide time.
/// Scene: on an object active from the start (the effect root is used on the main screen too);
/// root = the parent of the block views (in the game camera's world), effectRoot = the parent of
/// effects and flying mission blocks.
/// </summary>
public class BlockCreate_Manager : MonoBehaviour
{
    public static Transform m_Root;
    public static Transform m_EffectRoot;

    public Transform root;
    public Transform effectRoot;

    /// <summary>
    /// Every Panel_Script spawned for the board, in use or pooled; a panel joins on its first
    /// OnSpawn.
    /// </summary>
    public List<Panel_Script> m_Panel_List = new List<Panel_Script>(64);

    /// <summary>
    /// Slide time in seconds on a 4-wide board; Game_Manager scales it with the board width.
    /// </summary>
    public float moveTime = 0.12f;

    void Awake()
    {
        m_Root = root;
        m_EffectRoot = effectRoot;
    }
}
