/*
 * On enable, shows the player's extra-item count for musicID as "value/required", clamped between
 * zero and the required amount.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MusicPeiceCounter : MonoBehaviour
{
    public string musicID;
    public TextMeshProUGUI counter;

    private void OnEnable()
    {
        int value = Mathf.Max(PlayerData.instance.GetExtraItem(musicID), 0);
        int required = Data_Manager.Instance.gameSettingDict[musicID];
        value = Mathf.Min(value, required);

        counter.text = value + "/" + required;
    }
}
