/*
 * Shows a stats popup with the saved high score and twelve collectible cells; each cell is hidden
 * while its count is zero and otherwise labelled with its progress as a percentage. Clicking a
 * cell switches the menu state and passes the cell's block number and index to the description
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatsPopup : MonoBehaviour
{
    public GameObject m_DescWindow;             //셀 상세설명 윈도우
    public AnimalPopup m_DescScript;           //셀 상세설명시 필요한 데이터
    public TextMeshProUGUI m_HighScore_Label;

    public UICharacter[] CellObjects;
    public GameObject[] CellCountObjects;
    public TextMeshProUGUI[] CellCountTexts;
    public TextMeshProUGUI m_Score;

    public Transform Cell_Parent;

    void Start()
    {
        for (int i = 0; i < 12; i++)
        {
            // Copies the loop variable so each closure keeps its own index instead of sharing the
            // final one.
            int idx = i;
            CellObjects[i].OnClick = () => { Cell_Click(idx); };
        }
    }

    private void CellOnOff(int index, bool isOn)
    {
        CellObjects[index].SetActive(isOn);
        CellCountObjects[index].SetActive(isOn);
    }

    void OnEnable()
    {
        // Resets ExistFirstGetCell every time the popup opens.
        PlayerPrefs.SetInt("ExistFirstGetCell", 0);
        m_HighScore_Label.text = PlayerPrefs.GetInt("HighScore", 0) + string.Empty; //하이스코어 정보업데이트

        for (int i = 0; i < 12; i++)
        {
            if (Data_Manager.Instance.m_GetNumCell[i] == 0)
            {
                CellOnOff(i, false);
            }
            else
            {
                CellOnOff(i, true);
                // Count over the table target, capped at 100 and truncated: 3 of 8 gives 37.5,
                // shown as "37%".
                float percentage = (float)Data_Manager.Instance.m_GetNumCell[i] / (float)Data_Manager.Instance.gamedata.hiddenCellTable[i] * 100.0f;
                percentage = Mathf.Min(percentage, 100);
                CellCountTexts[i].text = (int)percentage + "%";
            }
        }
    }

    public void Cell_Click(int idx)
    {
        Data_Manager.Instance.state = MENU_STATE.STATS_DESC;
        m_DescScript.SetCharacter(GetBlockNum(idx), idx);
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    /// <summary>
    /// Index n maps to 2^(n+1), so 0 gives 2 and 11 gives 4096; any index outside 0–11 returns 0.
    /// </summary>
    private int GetBlockNum(int num)
    {
        int blockNum = 0;

        switch (num)
        {
            case 0: { blockNum = 2; } break;
            case 1: { blockNum = 4; } break;
            case 2: { blockNum = 8; } break;
            case 3: { blockNum = 16; } break;
            case 4: { blockNum = 32; } break;
            case 5: { blockNum = 64; } break;
            case 6: { blockNum = 128; } break;
            case 7: { blockNum = 256; } break;
            case 8: { blockNum = 512; } break;
            case 9: { blockNum = 1024; } break;
            case 10: { blockNum = 2048; } break;
            case 11: { blockNum = 4096; } break;
        }
        return blockNum;
    }

}
