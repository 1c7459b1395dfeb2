/*
 * Draws the final day-7 layout with its gold from GOLD_DAILY_07, and Double shows that amount
 * doubled with a particle burst and scale pulse.
 */
using UnityEngine;
using TMPro;
using Lean.Localization;

public class DailyRewardType3 : MonoBehaviour
{
    public TextMeshProUGUI day7;

    public TextMeshProUGUI day7Gold;

    void OnEnable()
    {
        day7.text = string.Format(LeanLocalization.GetTranslation("DAILY_05").Text, 7);

        day7Gold.text = Data_Manager.Instance.gameSettingDict["GOLD_DAILY_07"].ToString();
    }

    public void Double()
    {
        // Ignores Double unless this layout is currently visible.
        if (gameObject.activeInHierarchy)
        {
            Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.STARGOLDBONUS, day7Gold.transform.position, Quaternion.identity,
                BlockCreate_Manager.m_EffectRoot, false);
            // Punches the label to triple size over one second, then pulses it at 1.3 scale
            // indefinitely.
            LeanTween.scale(day7Gold.gameObject, new Vector3(3, 3, 1), 1f).setEasePunch().setOnComplete(() =>
            {
                LeanTween.scale(day7Gold.gameObject, new Vector3(1.3f, 1.3f, 1f), 0.2f).setLoopPingPong();
            });
            day7Gold.text = "<color=#FFD940FF>" + (Data_Manager.Instance.gameSettingDict["GOLD_DAILY_07"] * 2) +
                            "</color>";
        }
    }
}
