/*
 * Runs the gold box reward popup. On enable it reads the coin reward from game settings, locks the
 * classic gold box button and clears the GOLDBOXOPEN flag. Watching a reward video doubles the
 * amount, and GetCoin pays it out with a coin-flight effect before closing after two seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 골드 박스 오픈 팝업
/// </summary>
public class GoldBoxKeyPopup : MonoBehaviour
{
    public Button btnAdDouble;
    public Button btnGet;

    public TextMeshProUGUI coinText;

    public PopupClose popupClose;

    private int getCoin;

    private bool isClose;

    void Awake()
    {
        
    }

    private void OnEnable()
    {
        getCoin = Data_Manager.Instance.gameSettingDict["GOLD_BOX"];

        Data_Manager.Instance.m_Button_Manager.m_ClassicGoldBoxBtn.interactable = false;

        PlayerPrefs.SetInt("GOLDBOXOPEN", 0);

        // The double button is usable only if a reward video is already loaded when the popup
        // opens.
        btnAdDouble.interactable = Ads_Manager.Instance().IsRewardVideoLoaded();

        btnGet.interactable = true;

        coinText.text = "<sprite=0>" + getCoin;
        isClose = false;
    }

    public void OnViewAd() {
		if (! Ads_Manager.Instance().IsRewardVideoLoaded()) {
			return;
		}

        btnAdDouble.interactable = false;

        // The reward callback may come from off the main thread, so the UI work and the coin
        // doubling are queued back onto it.
        Ads_Manager.Instance().OnRewardVideoSucess = () => {
            Loom.QueueOnMainThread(() =>
            {
			btnAdDouble.interactable = false;

            getCoin *= 2;

                LeanTween.delayedCall(0.5f, () =>
                {
                    // The popup may have closed during the half-second delay, so the effect and
                    // the text update run only while it is still active.
                    if (this.gameObject.activeInHierarchy)
                    {
                        Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.STARGOLDBONUS, coinText.transform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);

                        LeanTween.scale(coinText.gameObject, new Vector3(3,3,1), 1f).setEasePunch().setOnComplete(() => { });
                        coinText.text = "<sprite=0><color=#FFD940FF>" + getCoin + "</color>";
                    }
                });
            });
		};
		Ads_Manager.Instance ().ShowVideoAds ();
	}

    public void GetCoin()
    {
        // isClose lets only the first click pay out, and both buttons are disabled along with it.
        if(!isClose)
        {
            btnGet.interactable = false;
            btnAdDouble.interactable = false;

            isClose = true;
            Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
            Data_Manager.Instance.AddCoinData(getCoin);

            // The flight starts at the get button, converted into the coin parent's local space,
            // and ends at the gold box coin label.
            Vector3 startPos = Data_Manager.Instance.m_CoinParent.InverseTransformPoint(btnGet.transform.position);
            Data_Manager.Instance.CoinFly(getCoin, startPos, Data_Manager.Instance.m_Label_GoldBoxCoin.transform.position, Data_Manager.Instance.m_CoinParent, true);

            // isSceneLoading stays true for the two-second delay and is cleared just before the
            // popup closes.
            Data_Manager.isSceneLoading = true;
            LeanTween.delayedCall(2f, () =>
            {
                Data_Manager.isSceneLoading = false;
                popupClose.Close();
            });
        }

    }


}
