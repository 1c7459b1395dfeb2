/*
 * Holds sprite arrays for block parts and returns the sprite for a block value. Every getter turns
 * the value into an array slot through getArrayNum, so all arrays share one slot order. Callers
 * reach the component through the lazily found Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sprite_Manager : MonoBehaviour
{
    /// <summary>
    /// Found through the scene object named Sprite_Manager on first use and cached; while none
    /// exists, each access searches again and returns null.
    /// </summary>
    static Sprite_Manager _instance = null;
    public static Sprite_Manager Instance
    {
        get
        {
            if (_instance == null)
            {
                if (GameObject.Find("Sprite_Manager"))
                {
                    _instance = GameObject.Find("Sprite_Manager").GetComponent<Sprite_Manager>();
                }
            }
            return _instance;
        }
    }

    public bool Common;
    /// <summary>
    /// Single sprites shared by all block values, not indexed through getArrayNum.
    /// </summary>
    public Sprite Common_Eye_Closed;
    public Sprite Common_Eye_Heart;

    public bool Block;
    /// <summary>
    /// Per-value arrays, all read at getArrayNum slots.
    /// </summary>
    public Sprite[] Face;
    public Sprite[] Face_Hidden;
    public Sprite[] Body;
    public Sprite[] Body_Hidden;
    public Sprite[] Eye_Close;
    public Sprite[] Eye_Heart;
    public Sprite[] Eye_Normal;
    public Sprite[] Eye_Smile;
    public Sprite[] Eye_Surprise;
    public Sprite[] Mouth_Normal;
    public Sprite[] Mouth_Smile;
    public Sprite[] Mouth_Surprise;
    public Sprite[] Number;

    /// <summary>
    /// Example: Get_Number(256) returns Number[7]; each array must be long enough for the highest
    /// slot its callers request, up to 13.
    /// </summary>
    public Sprite Get_Number(int m_BlockNum)
    {
        return Number[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Face(int m_BlockNum)
    {
        return Face[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Body(int m_BlockNum)
    {
        return Body[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Face_Hidden(int m_BlockNum)
    {
        return Face_Hidden[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Body_Hidden(int m_BlockNum)
    {
        return Body_Hidden[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Eye_Close(int m_BlockNum)
    {
        return Eye_Close[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Eye_Heart(int m_BlockNum)
    {
        return Eye_Heart[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Eye_Normal(int m_BlockNum)
    {
        return Eye_Normal[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Eye_Smile(int m_BlockNum)
    {
        return Eye_Smile[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Eye_Surprise(int m_BlockNum)
    {
        return Eye_Surprise[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Mouth_Normal(int m_BlockNum)
    {
        return Mouth_Normal[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Mouth_Smile(int m_BlockNum)
    {
        return Mouth_Smile[getArrayNum(m_BlockNum)];
    }

    public Sprite Get_Mouth_Surprise(int m_BlockNum)
    {
        return Mouth_Surprise[getArrayNum(m_BlockNum)];
    }

    /// <summary>
    /// Powers of two from 2 to 4096 map to slots 0 to 11, 10000 to 12 and 10002 to 13; every other
    /// value, including 0, maps to slot 0, so an unexpected value gets the same sprite as 2 rather
    /// than throwing.
    /// </summary>
    private int getArrayNum(int m_BlockNum)
    {
        int Index = 0;
        switch (m_BlockNum)
        {
            case 2:
                Index = 0;
                break;
            case 4:
                Index = 1;
                break;
            case 8:
                Index = 2;
                break;
            case 16:
                Index = 3;
                break;
            case 32:
                Index = 4;
                break;
            case 64:
                Index = 5;
                break;
            case 128:
                Index = 6;
                break;
            case 256:
                Index = 7;
                break;
            case 512:
                Index = 8;
                break;
            case 1024:
                Index = 9;
                break;
            case 2048:
                Index = 10;
                break;
            case 4096:
                Index = 11;
                break;
            case 10000:
                Index = 12;
                break;
            case 10002:
                Index = 13;
                break;
        }
        return Index;
    }
    void Start()
    {

    }
}
