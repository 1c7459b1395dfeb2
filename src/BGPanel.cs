using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One background cell of the board; a tap on it goes to Button_Manager.OnCellClick (the hammer).
/// Scene (prefab): fruitPos = a child Transform where a fruit sits on this cell.
/// </summary>
public class BGPanel : MonoBehaviour, IPointerClickHandler
{
    public Transform fruitPos;
    public int x;
    public int y;

    public void OnPointerClick(PointerEventData eventData)
    {
        Data_Manager.Instance.m_Button_Manager.OnCellClick(x, y);
    }
}
