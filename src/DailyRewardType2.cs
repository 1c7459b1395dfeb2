/*
 * Draws the day-6 layout with the sixth and seventh day's gold, and Double highlights the sixth
 * day's amount doubled with a particle burst and scale pulse.
 */
using UnityEngine;
using TMPro;
using Lean.Localization;

public class DailyRewardType2 : MonoBehaviour
{
    public TextMeshProUGUI day6;
    public TextMeshProUGUI day7;

    public TextMeshProUGUI day6Gold;
    public TextMeshProUGUI day7Gold;

    void OnEnable()
    {
        day6.text = string.Format(LeanLocalization.GetTranslation("DAILY_05").Text, 6);
        day7.text = string.Format(LeanLocalization.GetTranslation("DAILY_05").Text, 7);
        
        day6Gold.text = Data_Manager.Instance.gameSettingDict["GOLD_DAILY_06"].ToString();
        day7Gold.text = Data_Manager.Instance.gameSettingDict["GOLD_DAILY_07"].ToString();
    }

    public void Double()
    {
        // Acts only when this layout is visible, leaving the others unchanged.
        if (gameObject.activeInHierarchy)
        {
            Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.STARGOLDBONUS, day6Gold.transform.position, Quaternion.identity,
                BlockCreate_Manager.m_EffectRoot, false);
            LeanTween.scale(day6Gold.gameObject, new Vector3(3, 3, 1), 1f).setEasePunch().setOnComplete(() =>
            {
                LeanTween.scale(day6Gold.gameObject, new Vector3(1.3f, 1.3f, 1f), 0.2f).setLoopPingPong();
            });
            day6Gold.text = "<color=#FFD940FF>" + (Data_Manager.Instance.gameSettingDict["GOLD_DAILY_06"] * 2) +
                            "</color>";
        }
    }
}
