using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// The stage's moves left and mission boxes: the single mission (flag, score, fruit, tile, bush)
/// first, then one box per block target.
/// Scene: inside the stage TopInfo (starts inactive; Data_Manager.Init shows it in stage mode) under
/// MainSceneScript.gameSceneUI (starts inactive): gameSceneUI's activation at the end of OnStagePlay,
/// after Game_Manager.Init made the Simulator, runs Init through OnEnable.
/// moveBoxAnimator (triggers warn, normal); m_MoveLabel (TextMeshProUGUI); m_BoxPrefab (a
/// StageMissionBox prefab); m_BoxRoot (parent of the boxes); m_BoxSpacing (local distance between
/// boxes); m_MissionIcons = Sprite[10] by MapMissionType.
/// </summary>
public class StageMissionInfo : MonoBehaviour
{
    public Animator moveBoxAnimator;
    public TextMeshProUGUI m_MoveLabel;
    public StageMissionBox m_BoxPrefab;
    public Transform m_BoxRoot;
    public float m_BoxSpacing = 150f;
    public Sprite[] m_MissionIcons;

    List<StageMissionBox> boxes = new List<StageMissionBox>();

    void OnEnable()
    {
        Init();
    }

    /// <summary>
    /// Builds the boxes of Data_Manager's stage with the counts of the current Simulator.
    /// </summary>
    public void Init()
    {
        foreach (StageMissionBox old in boxes)
        {
            Destroy(old.gameObject);
        }
        boxes.Clear();

        StageData stage = Data_Manager.Instance.m_StageData;
        Simulator simulator = Data_Manager.Instance.m_Game_Manager.currentSimulator;

        MapMissionType single = (MapMissionType)(stage.missionType - 1);
        if (single == MapMissionType.Flag || single == MapMissionType.Score || (single >= MapMissionType.Fruit && single <= MapMissionType.Bush))
        {
            StageMissionBox box = AddBox(0, simulator.GetLeftMissionCount(0));
            box.icon.sprite = m_MissionIcons[(int)single];
        }
        for (int i = 0; i < stage.missionUid.Length; i++)
        {
            StageMissionBox box = AddBox(stage.missionUid[i], simulator.GetLeftMissionCount(stage.missionUid[i]));
            box.character.defaultNum = box.uid / 2;
            box.character.cellType = BlockType.Normal;
            box.character.SetCharacter(box.uid / 2, false);
        }

        for (int i = 0; i < boxes.Count; i++)
        {
            boxes[i].transform.localPosition = new Vector3((i - (boxes.Count - 1) * 0.5f) * m_BoxSpacing, 0, 0);
        }

        UpdateMove(simulator.moveLimit - simulator.moveCount);
    }

    StageMissionBox AddBox(int uid, int left)
    {
        StageMissionBox box = Instantiate(m_BoxPrefab, m_BoxRoot);
        box.uid = uid;
        box.character.gameObject.SetActive(uid > 0);
        box.icon.gameObject.SetActive(uid == 0);
        box.SetLeft(left);
        boxes.Add(box);
        return box;
    }

    /// <summary>
    /// The box of a block target's uid, or of the single mission for 0.
    /// </summary>
    StageMissionBox Find(int uid)
    {
        return boxes.Find(box => box.uid == uid);
    }

    public void UpdateMove(int left)
    {
        m_MoveLabel.text = left.ToString();
    }

    public Vector3 GetMissionPosition(int blockNumber)
    {
        return Find(blockNumber).transform.position;
    }

    public Vector3 GetMissionIndexPosition(int idx)
    {
        return boxes[idx].transform.position;
    }

    /// <summary>
    /// A piece arrived at the box of that uid (0: the single mission's box).
    /// </summary>
    public void ActionMissionAnimation(int blockNumber)
    {
        Find(blockNumber).animator.SetTrigger("action");
    }

    /// <summary>
    /// One piece of the block target arrived: its count goes down by one.
    /// </summary>
    public void UpdateMission(int blockNumber)
    {
        StageMissionBox box = Find(blockNumber);
        box.SetLeft(box.left - 1);
    }

    public void UpdateMission(int blockNumber, int left)
    {
        Find(blockNumber).SetLeft(left);
    }

    public void UpdateMissionSingle()
    {
        StageMissionBox box = Find(0);
        box.SetLeft(box.left - 1);
    }

    public void UpdateMissionSingle(int left)
    {
        Find(0).SetLeft(left);
    }
}
