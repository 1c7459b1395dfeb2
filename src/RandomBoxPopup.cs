using System;
using UnityEngine;

/// <summary>
/// The star random box on the gift popup: opening it spends STAR_INTERVAL stars and grants
/// RewardGiftPopup's weighted draw without an ad.
/// </summary>
public class RandomBoxPopup : MonoBehaviour
{
    public RewardGiftPopup rewardGift;
    public Action<bool> onClose;

    public void Open()
    {
        if (PlayerData.instance.totalStar - PlayerData.instance.usedStar < Data_Manager.STAR_INTERVAL)
            return;
        PlayerData.instance.usedStar += Data_Manager.STAR_INTERVAL;
        rewardGift.ContinueSuccess();
    }

    void OnDisable()
    {
        if (onClose != null)
            onClose(true);
        onClose = null;
    }
}
