/*
 * Stops the score-add zoom or jump animation on the classic top info in Classic mode, and on the
 * stage top info in any other mode. AnimEnd also hides this object.
 */
using UnityEngine;

public class ScoreJumpAnim : MonoBehaviour {


    public void ZoomAnimEnd()
    {
        if (MainSceneScript.mode == GameMode.Classic)
            Data_Manager.Instance.m_TopInfo_Classic.m_ScoreAddZoomAnim.StopPlayback();
        else
            Data_Manager.Instance.m_TopInfo_Stage.m_ScoreAddZoomAnim.StopPlayback();
    }

    public void AnimEnd()
    {
        if (MainSceneScript.mode==GameMode.Classic)
            Data_Manager.Instance.m_TopInfo_Classic.m_ScoreAddJumpingAnim.StopPlayback();
        else
            Data_Manager.Instance.m_TopInfo_Stage.m_ScoreAddJumpingAnim.StopPlayback();
        gameObject.SetActive(false);
    }
}
