using UnityEngine;
using TMPro;

/// <summary>
/// The game screen's top bar (one for classic, one for stage): score, item counts and, on the
/// stage one, the missions.
/// Scene: m_ScoreLabel (TextMeshProUGUI); m_ScoreAddZoomAnim (Animator on the score, trigger
/// "zoom"); m_ScoreAddJumpingAnim (Animator, trigger "jump", on an object carrying ScoreJumpAnim,
/// which hides it at the end); m_ItemCountLabels = TextMeshProUGUI[5], items 0..4;
/// stageMissionInfo only on the stage one (null on the classic one).
/// </summary>
public class TopInfo : MonoBehaviour
{
    public TextMeshProUGUI m_ScoreLabel;
    public Animator m_ScoreAddZoomAnim;
    public Animator m_ScoreAddJumpingAnim;
    public TextMeshProUGUI[] m_ItemCountLabels;
    public StageMissionInfo stageMissionInfo;

    /// <summary>
    /// Called by Data_Manager.Init at the start of a game: the labels show the starting score (a
    /// continued classic game keeps its score) and the item counts.
    /// </summary>
    public void Init()
    {
        m_ScoreLabel.text = Data_Manager.Instance.m_Score.ToString();
        ItemCountUpdateAll();
    }

    public void ItemCountUpdateAll()
    {
        for (int i = 0; i < m_ItemCountLabels.Length; i++)
        {
            m_ItemCountLabels[i].text = PlayerData.instance.itemCount[i].ToString();
        }
    }

    /// <summary>
    /// Shows Data_Manager's score and plays the score-added animations; ScoreJumpAnim's animation
    /// events stop them.
    /// </summary>
    public void UpdateScore()
    {
        m_ScoreLabel.text = Data_Manager.Instance.m_Score.ToString();
        m_ScoreAddZoomAnim.SetTrigger("zoom");
        m_ScoreAddJumpingAnim.gameObject.SetActive(true);
        m_ScoreAddJumpingAnim.SetTrigger("jump");
    }
}
