/*
 * Runs the game-over second-chance popup. On enable it writes a failure reason and bonus text,
 * then points the continue button at a continue call. That call is flagged as an ad-video continue
 * when a reward video is loaded, and as a gold-paid continue otherwise. CheckAdSimple is a polling
 * routine that enables the continue button once a reward video is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChancePopup : MonoBehaviour
{
    public Button btnGiveUp;
    public Button btnContinue;

    public GameObject iconGold;
    public GameObject iconAdVideo;

    public TextMeshProUGUI bonusText;
    public TextMeshProUGUI failText;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        // Runs before the button setup, so the texts are in place whichever branch is taken.
        SetBonusText();
        // Show video button first.
        if (Ads_Manager.Instance().IsRewardVideoLoaded())
        {
            iconGold.SetActive(false);
            iconAdVideo.SetActive(true);
            btnContinue.interactable = true;
            // Removing old listeners first stops repeated enables from stacking several continue
            // calls on one click.
            btnContinue.onClick.RemoveAllListeners();
            btnContinue.onClick.AddListener(() =>
            {
                Data_Manager.Instance.m_Button_Manager.GameOver_Continue2(this.gameObject,true);
            });
        }
        else
        {
            // The true/false passed to GameOver_Continue2 is what separates the video continue
            // from the gold continue; both branches leave the button clickable.
            btnContinue.interactable = true;
            iconGold.SetActive(true);
            iconAdVideo.SetActive(false);
            btnContinue.onClick.RemoveAllListeners();
            btnContinue.onClick.AddListener(() =>
            {
                Data_Manager.Instance.m_Button_Manager.GameOver_Continue2(this.gameObject, false);
            });
        }

    }


    /// <summary>
    /// Stops the CheckAdSimple polling routine, looked up by name, when the popup is hidden.
    /// </summary>
    void OnDisable()
    {
        StopCoroutine("CheckAdSimple");
    }

    /// <summary>
    /// The checks run in priority order, so a time-bomb loss wins over a full board, and a full
    /// board wins over running out of moves. If none applies, both texts keep whatever they showed
    /// before.
    /// </summary>
    public void SetBonusText()
    {
        if (Data_Manager.Instance.m_Game_Manager.IsTimeBombOver())
        {
            failText.text = Lean.Localization.LeanLocalization.GetTranslationText("CHANCE_09");
            bonusText.text = Lean.Localization.LeanLocalization.GetTranslationText("CHANCE_10");
        }
        else if (Data_Manager.Instance.m_Game_Manager.IsStageCellFull())
        {
            failText.text = Lean.Localization.LeanLocalization.GetTranslationText("CHANCE_02");
            bonusText.text = Lean.Localization.LeanLocalization.GetTranslationText("CHANCE_06");
        }
        else if (Data_Manager.Instance.m_Game_Manager.IsMoveOver())
        {
            failText.text = Lean.Localization.LeanLocalization.GetTranslationText("CHANCE_01");
            bonusText.text = Lean.Localization.LeanLocalization.GetTranslationText("CHANCE_05");
        }
    }

    /// <summary>
    /// Checks once per second and ends as soon as a reward video is loaded.
    /// </summary>
    IEnumerator CheckAdSimple()
    {
        // Wait until the Ad event handler is ready
        while (true)
        {
            if (Ads_Manager.Instance().IsRewardVideoLoaded())
            {
                break;
            }   
            yield return new WaitForSeconds(1f);
        }

        btnContinue.interactable = true;
        yield break;
    }
}
