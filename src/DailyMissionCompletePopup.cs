/*
 * Shows a short popup when a daily mission is reported, with either a single achievement line or a
 * description plus a current/target count. The popup deactivates itself once its animator reaches
 * the End state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Lean.Localization;

public class DailyMissionCompletePopup : MonoBehaviour
{
    public Animator thisAnimator;
    public Mission_Manager m_MissionManager;
    public TextMeshProUGUI m_MissionProgressDesc;
    public TextMeshProUGUI m_MissionProgress;
    public TextMeshProUGUI m_MissionAchieveDesc;

    public void Open(MissionDataFile data)
    {
        // A MissionProgress of zero means there is no count to show, so only the achievement text
        // is used.
        if (data.MissionProgress == 0)
        {
            m_MissionProgressDesc.enabled = false;
            m_MissionProgress.enabled = false;
            m_MissionAchieveDesc.enabled = true;
            // The localized pattern receives MissionTarget as {0} and MissionProgress as {1}.
            m_MissionAchieveDesc.text = string.Format(LeanLocalization.GetTranslation(data.MissionDescription).Text,
                data.MissionTarget, data.MissionProgress);
        }
        else
        {
            m_MissionProgressDesc.enabled = true;
            m_MissionProgress.enabled = true;
            m_MissionAchieveDesc.enabled = false;
            m_MissionProgressDesc.text = m_MissionAchieveDesc.text = string.Format(LeanLocalization.GetTranslation(data.MissionDescription).Text,
                data.MissionTarget, data.MissionProgress);
            string cur = data.MissionProgressing.ToString();
            // When the count is complete, both numbers are highlighted; for example, progressing 3
            // of progress 3 gives "<color=#f9e159>3</color> / <color=#f9e159>3</color>".
            if (data.MissionProgress == data.MissionProgressing)
            {
                cur = "<color=#f9e159>" + data.MissionProgressing + "</color>";
            }

            m_MissionProgress.text = $"{cur} / <color=#f9e159>{data.MissionProgress}</color>";
        }


        gameObject.SetActive(true);
        StartCoroutine(CheckClose());
    }

    IEnumerator CheckClose()
    {
        yield return new WaitUntil(() => thisAnimator.GetCurrentAnimatorStateInfo(0).IsName("End"));
        // Waits one extra frame after End is reached before hiding the popup.
        yield return 0;

        gameObject.SetActive(false);
    }
}
