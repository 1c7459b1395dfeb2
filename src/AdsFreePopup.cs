/*
 * Shows the remove-ads purchase popup and matches its background to the saved night-mode setting
 * each time it opens.
 */
using UnityEngine;

public class AdsFreePopup : MonoBehaviour
{
    public GameObject m_BG_NightModeOn;
    public GameObject m_BG_NightModeOff;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        // Registers this popup as the current menu state every time it is enabled.
        Data_Manager.Instance.state = MENU_STATE.ADS_FREE;

        // The default of 1 means a player with no saved preference gets the night-mode background.
        int night_mode_num = PlayerPrefs.GetInt("NIGHT_STATE", 1);
        if (night_mode_num == 1)
        {
            m_BG_NightModeOn.SetActive(true);
            m_BG_NightModeOff.SetActive(false);
            
        }
        else
        {
            m_BG_NightModeOn.SetActive(false);
            m_BG_NightModeOff.SetActive(true);
        }
    }

    public void PurchaseRemoveAds()
    {
        // The button sound plays first, then the purchase request for the remove-ads product is
        // handed to the in-app manager.
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
        InApp_Manager.Instance.BuyProductID(INAPPITEM.REMOVE_ADS);
    }
}
