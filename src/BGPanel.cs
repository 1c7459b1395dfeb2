using UnityEngine;

/// <summary>
/// One background cell of the board.
/// Scene (prefab): fruitPos = a child Transform where a fruit sits on this cell.
/// </summary>
public class BGPanel : MonoBehaviour
{
    public Transform fruitPos;
}
