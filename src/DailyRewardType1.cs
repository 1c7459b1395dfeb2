using UnityEngine;
using TMPro;
using Lean.Localization;

/// <summary>
/// Draws the regular daily layout (days 1–5) with today's, tomorrow's and the seventh day's gold,
/// and shows a run of next-day backgrounds shrinking as day 7 nears. Double animates today's amount
/// and shows it doubled.
/// </summary>
public class DailyRewardType1 : MonoBehaviour
{
    public TextMeshProUGUI today;
    public TextMeshProUGUI nextday;
    public TextMeshProUGUI day7;

    public TextMeshProUGUI todayGold;
    public TextMeshProUGUI nextdayGold;
    public TextMeshProUGUI day7Gold;

    public TextMeshProUGUI day7Text;

    public GameObject[] nextDayBGS;

    int[] getCoinNumArray;

    void OnEnable()
    {
        getCoinNumArray = new[]
        {
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_01"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_02"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_03"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_04"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_05"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_06"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_07"]
        };
        // Displayed days are 1-based, so dailyRewardTime 1 shows day 2 today and day 3 next.
        today.text = string.Format(LeanLocalization.GetTranslation("DAILY_05").Text, PlayerData.instance.dailyRewardTime + 1);
        nextday.text = string.Format(LeanLocalization.GetTranslation("DAILY_05").Text, PlayerData.instance.dailyRewardTime + 2);
        day7.text = string.Format(LeanLocalization.GetTranslation("DAILY_05").Text, 7);

        // Passes the days left before the seventh reward; dailyRewardTime 1 gives 5.
        day7Text.text = string.Format(LeanLocalization.GetTranslation("DAILY_07").Text, 6 - PlayerData.instance.dailyRewardTime);
        todayGold.text = getCoinNumArray[PlayerData.instance.dailyRewardTime].ToString();
        // Safe to index time+1 because this layout is used only for days 0–4.
        nextdayGold.text = getCoinNumArray[PlayerData.instance.dailyRewardTime + 1].ToString();
        day7Gold.text = getCoinNumArray[6].ToString();

        for (int i = 0; i < 4; i++)
        {
            nextDayBGS[i].SetActive(false);
        }

        // Shows 4 − dailyRewardTime backgrounds: 3 at day 1, none at day 4.
        for (int i = 0; i < 4 - PlayerData.instance.dailyRewardTime; i++)
        {
            nextDayBGS[i].SetActive(true);
        }
    }

    public void Double()
    {
        // Ignores the message when this layout isn't the visible one.
        if (gameObject.activeInHierarchy)
        {
            Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.STARGOLDBONUS, todayGold.transform.position, Quaternion.identity,
                BlockCreate_Manager.m_EffectRoot, false);
            // A punch to triple size, then a small endless ping-pong pulse.
            LeanTween.scale(todayGold.gameObject, new Vector3(3, 3, 1), 1f).setEasePunch().setOnComplete(() =>
            {
                LeanTween.scale(todayGold.gameObject, new Vector3(1.3f, 1.3f, 1f), 0.2f).setLoopPingPong();
            });
            todayGold.text = "<color=#FFD940FF>" + (getCoinNumArray[PlayerData.instance.dailyRewardTime] * 2) +
                             "</color>";
        }
    }
}
