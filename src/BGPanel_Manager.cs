using UnityEngine;

/// <summary>
/// The board's background cells for the current map size, laid out around this object's position
/// (the board centre), row 0 on top.
/// Scene: on the game board object (in the game camera's world); m_BGPrefab = a BGPanel prefab
/// with its fruitPos child; m_CellSize = world distance between cells on a 4-wide board;
/// m_BoardCenter = the RectTransform of the board's touch area in the UI canvas.
/// </summary>
public class BGPanel_Manager : MonoBehaviour
{
    public BGPanel m_BGPrefab;
    public float m_CellSize = 1.2f;
    public RectTransform m_BoardCenter;

    public BGPanel[,] m_BG_List;

    /// <summary>
    /// Scale of cells and blocks: 1 on a 4-wide board, 4 / side on larger ones.
    /// </summary>
    [System.NonSerialized] public float cellScale = 1f;

    /// <summary>
    /// Stage mode takes the size of Data_Manager's stage, classic mode Simulator.classicMapSize.
    /// The cells of the previous game are removed.
    /// </summary>
    public void Init()
    {
        if (m_BG_List != null)
        {
            foreach (BGPanel old in m_BG_List)
            {
                Destroy(old.gameObject);
            }
        }

        int sizeX, sizeY;
        if (MainSceneScript.mode == GameMode.Stage)
        {
            sizeX = Data_Manager.Instance.m_StageData.mapSizeX;
            sizeY = Data_Manager.Instance.m_StageData.mapSizeY;
        }
        else
        {
            sizeX = sizeY = (int)Simulator.classicMapSize + 3;
        }

        cellScale = 4f / Mathf.Max(4, Mathf.Max(sizeX, sizeY));
        float step = m_CellSize * cellScale;

        m_BG_List = new BGPanel[sizeX, sizeY];
        for (int y = 0; y < sizeY; y++)
        {
            for (int x = 0; x < sizeX; x++)
            {
                BGPanel cell = Instantiate(m_BGPrefab, transform);
                cell.transform.localPosition = new Vector3((x - (sizeX - 1) * 0.5f) * step, ((sizeY - 1) * 0.5f - y) * step, 0);
                cell.transform.localScale = Vector3.one * cellScale;
                cell.name = "bg" + x + "_" + y;
                cell.x = x;
                cell.y = y;
                m_BG_List[x, y] = cell;
            }
        }
    }
}
