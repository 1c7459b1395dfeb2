/*
 * Runs a gift box popup whose reward is unlocked by watching a rewarded video. OnEnable records
 * the current play count and starts the box animation for the active game mode. ShowRewardGift
 * starts the video, and on success ContinueSuccess draws a weighted random row from the random box
 * table, displays it, grants it and saves. GetReward, which ContinueSuccess hooks to the popup's
 * close event, closes the popup and refreshes the item counters.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardGiftPopup : MonoBehaviour
{
    public Animator gifboxAnimator;
    public GameObject btnClose;
    public GameObject btnAdView;
    public GameObject getContents;


    public GameObject cat;
    public GameObject cat_hand;

    public TextMeshProUGUI itemName;
    public TextMeshProUGUI itemDesc;

    public Image[] itemType1;
    
    /// <summary>
    /// Table row drawn by the last ContinueSuccess.
    /// </summary>
    private RandomBoxTable reward;

    private void OnEnable()
    {
        // Stores under LastGiftpopup the play count at which this popup last appeared.
        var totalPlayCount = PlayerPrefs.GetInt("TotalPlayTime", 0);
        PlayerPrefs.SetInt("LastGiftpopup", totalPlayCount);

        if (MainSceneScript.mode == GameMode.Stage)
        {
            gifboxAnimator.SetTrigger("start");
        }
        else
        {
            gifboxAnimator.SetTrigger("start_classic");
        }
    }

    public void ShowRewardGift()
    {
        // Without a loaded video the button does nothing.
        if (Ads_Manager.Instance().IsRewardVideoLoaded() == false)
            return;

        Data_Manager.Instance.videoState = VIDEO_STATE.CONTINUE;
        Ads_Manager.Instance().OnRewardVideoSucess = ContinueSuccess;
        Ads_Manager.Instance().ShowVideoAds();
    }

    public void ContinueSuccess()
    {
        btnClose.GetComponent<Button>().interactable = false;
        btnAdView.SetActive(false);
        cat.SetActive(false);
        cat_hand.SetActive(false);
        getContents.SetActive(true);

        // Ensures that closing the popup after a reward runs GetReward.
        GetComponent<PopupHelper>().closeEvent.AddListener(GetReward);

        Weighted_Randomizer.IWeightedRandomizer<int> rewardRandomizer = new Weighted_Randomizer.DynamicWeightedRandomizer<int>();

        var randomBoxTable = Data_Manager.Instance.gamedata.randomBoxData;

        // Each row's weight is its normal field; a music piece row is left out once the player
        // holds as many pieces as the matching setting, so completed sets cannot be drawn again.
        for (int h = 0, m = randomBoxTable.Length; h < m; h++)
        {
            if (randomBoxTable[h].value == "music_02")
            {
                if (PlayerData.instance.GetExtraItem("MUSIC_02_PIECE") >= Data_Manager.Instance.gameSettingDict["MUSIC_02_PIECE"])
                {
                    continue;
                }
            }
            else if (randomBoxTable[h].value == "music_03")
            {
                if (PlayerData.instance.GetExtraItem("MUSIC_03_PIECE") >= Data_Manager.Instance.gameSettingDict["MUSIC_03_PIECE"])
                {
                    continue;
                }
            }
            else if (randomBoxTable[h].value == "music_06")
            {
                if (PlayerData.instance.GetExtraItem("MUSIC_06_PIECE") >= Data_Manager.Instance.gameSettingDict["MUSIC_06_PIECE"])
                {
                    continue;
                }
            }
            rewardRandomizer.Add(h, randomBoxTable[h].normal);
        }

        int index = rewardRandomizer.NextWithReplacement();
        reward = randomBoxTable[index];

        // Only the image whose GameObject name equals the row's icon_name is enabled.
        for (int i = 0; i < itemType1.Length; ++i)
        {
            if (itemType1[i].gameObject.name == randomBoxTable[index].icon_name)
            {
                itemType1[i].enabled = true;
            }
            else
            {
                itemType1[i].enabled = false;
            }
        }

        if (!string.IsNullOrEmpty(randomBoxTable[index].item_name))
        {
            itemName.text = Lean.Localization.LeanLocalization.GetTranslationText(randomBoxTable[index].item_name);
        }
        else
        {
            // Without a localized name, shows sprite 0 followed by the raw value.
            itemName.text = "<sprite=" + 0 + ">" +randomBoxTable[index].value;
        }

        if (!string.IsNullOrEmpty(randomBoxTable[index].script))
        {
            itemDesc.text = Lean.Localization.LeanLocalization.GetTranslationText(randomBoxTable[index].script);
        }
        else
        {
            itemDesc.text = string.Empty;
        }
        

        // Item values map to slots 0–4; music rows add one piece, treating a negative count as 0
        // first; any other value is parsed as a coin amount, and int.Parse throws if it is not an
        // integer.
        if (randomBoxTable[index].value == "ITEM_SHUFFLE")
        {
            PlayerData.instance.AddItem(0, 1);
        }
        else if (randomBoxTable[index].value == "ITEM_DEL_2")
        {
            PlayerData.instance.AddItem(1, 1);
        }
        else if (randomBoxTable[index].value == "ITEM_DEL_4")
        {
            PlayerData.instance.AddItem(2, 1);
        }
        else if (randomBoxTable[index].value == "ITEM_MOVE")
        {
            PlayerData.instance.AddItem(3, 1);
        }
        else if (randomBoxTable[index].value == "ITEM_REMOVE")
        {
            PlayerData.instance.AddItem(4, 1);
        }
        else if (randomBoxTable[index].value == "music_02")
        {
            var count = PlayerData.instance.GetExtraItem("MUSIC_02_PIECE");
            count = Mathf.Max(count, 0) + 1;
            PlayerData.instance.SetExtraItem("MUSIC_02_PIECE", count);
        }
        else if (randomBoxTable[index].value == "music_03")
        {
            var count = PlayerData.instance.GetExtraItem("MUSIC_03_PIECE");
            count = Mathf.Max(count, 0) + 1;
            PlayerData.instance.SetExtraItem("MUSIC_03_PIECE", count);
        }
        else if (randomBoxTable[index].value == "music_06")
        {
            var count = PlayerData.instance.GetExtraItem("MUSIC_06_PIECE");
            count = Mathf.Max(count, 0) + 1;
            PlayerData.instance.SetExtraItem("MUSIC_06_PIECE", count);
        }
        else
        {
            var count = int.Parse(randomBoxTable[index].value);
            Data_Manager.Instance.AddCoin(count);
        }

        // Progress is saved before the open animation plays.
        PlayerData.instance.Save();

        gifboxAnimator.SetTrigger("open");
    }

    public void GetReward()
    {
        // Closes through the close button's PopupClose, then refreshes the top bar for the active
        // mode.
        btnClose.GetComponent<PopupClose>().Close();
        Data_Manager.Instance.Play_SFX(SFX.REWARDCLICK);

        if(MainSceneScript.mode == GameMode.Classic)
        {
            Data_Manager.Instance.m_TopInfo_Classic.ItemCountUpdateAll();
        }
        else
        {
            Data_Manager.Instance.m_TopInfo_Stage.ItemCountUpdateAll();
        }
    }
}
