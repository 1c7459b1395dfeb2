/*
 * Shows a popup with the reached tile value, logs an analytics event for 2048 or 4096, and hides
 * itself once its animation reaches End.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// 클래식 모드에서 2048 혹은 4096을 달성했을때 5x5 혹은 6x6 해금을 알리는 팝업
/// </summary>
public class ClassicModeClearPopup : MonoBehaviour
{
    public Animator animator;

    public TextMeshProUGUI completeNumber;
    public TextMeshProUGUI completeNumberDesc;

    private bool isStart = false;

    /// <summary>
    /// Numbers other than 2048 and 4096 are still shown, but they leave the description text
    /// unchanged and log no event.
    /// </summary>
    public void Open(int number)
    {
        completeNumber.text = number.ToString();

        if(number == 2048)
        {
            Data_Manager.GA_Event_Open5x5();
            completeNumberDesc.text = LeanLocalization.GetTranslationText("MODE_03");
        }
        else if(number == 4096)
        {
            Data_Manager.GA_Event_Open6x6();
            completeNumberDesc.text = LeanLocalization.GetTranslationText("MODE_04");
        }

        gameObject.SetActive(true);
        animator.SetTrigger("open");

        isStart = true;
    }

    private void Update()
    {
        // The End check runs only after Open and is switched off before hiding, so the popup hides
        // once per opening.
        if (isStart)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("End"))
            {
                isStart = false;
                gameObject.SetActive(false);
            }
        }
    }
}
