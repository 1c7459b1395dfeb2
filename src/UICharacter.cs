using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The animal of a block number in the UI (collection stats, animal popup); a click runs OnClick.
/// Scene: Image children body, face, eye, mouth, number; defaultNum = the block number drawn when
/// the object is shown (StatsPopup's CellObjects[i]: 2, 4, ... 4096).
/// </summary>
public class UICharacter : MonoBehaviour, IPointerClickHandler
{
    public int defaultNum = 2;
    public BlockType cellType = BlockType.Normal;

    public Image body;
    public Image face;
    public Image eye;
    public Image mouth;
    public Image number;

    public Action OnClick;

    void OnEnable()
    {
        SetCharacter(defaultNum, false);
    }

    /// <summary>
    /// The flag is passed as false by its caller and nothing tells what true changed; it is not
    /// used.
    /// </summary>
    public void SetCharacter(int num, bool flag)
    {
        Sprite_Manager sprites = Sprite_Manager.Instance;
        body.sprite = sprites.Get_Body(num);
        face.sprite = sprites.Get_Face(num);
        eye.sprite = sprites.Get_Eye_Normal(num);
        mouth.sprite = sprites.Get_Mouth_Normal(num);
        number.sprite = sprites.Get_Number(num);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
            OnClick();
    }
}
