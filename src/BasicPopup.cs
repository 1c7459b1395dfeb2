/*
 * Drives a reusable message popup that shows either a single OK button or a Yes/No pair. Callers
 * set OnAccept, OnYes or OnNo to handle a button themselves; any button whose callback is null
 * closes the popup instead. Closing is delegated to popupCloser and only runs once its animation
 * has ended, and OnCloseComplete is forwarded from that closer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BasicPopup : MonoBehaviour
{
    public PopupClose popupCloser;
    public Button btnAccept, btnYes, btnNo;
    public TextMeshProUGUI msgbox;
    public Action OnAccept, OnYes, OnNo, OnCloseComplete;
    GameObject thisGameObject;
    BasicPopupType currentPopupType;

    /// <summary>
    /// Listeners are attached once here and read the callback fields when clicked, so callbacks
    /// assigned before or after Open are both picked up.
    /// </summary>
    private void Awake()
    {
        if (btnAccept)
        {
            btnAccept.onClick.AddListener(() =>
            {
                if (OnAccept != null)
                    OnAccept();
                else
                    Close();
            });
        }
        if (btnYes)
        {
            btnYes.onClick.AddListener(() =>
            {
                if (OnYes != null)
                    OnYes();
                else
                    Close();
            });
        }
        if (btnNo)
        {
            btnNo.onClick.AddListener(() =>
            {
                if (OnNo != null)
                    OnNo();
                else
                    Close();
            });
        }

        popupCloser.onCloseComplete = () =>
        {
            if (OnCloseComplete != null)
            {
                OnCloseComplete();
            }
        };
    }

    /// <summary>
    /// Any popup type other than OK gets the Yes/No layout.
    /// </summary>
    public void Open(string msg, BasicPopupType popupType = BasicPopupType.OK)
    {
        gameObject.SetActive(true);
        msgbox.text = msg;
        currentPopupType = popupType;
        if (popupType == BasicPopupType.OK)
        {
            btnAccept.gameObject.SetActive(true);
            btnYes.gameObject.SetActive(false);
            btnNo.gameObject.SetActive(false);
        }
        else
        {
            btnAccept.gameObject.SetActive(false);
            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Close is ignored while the closer's animation is still running. Once it proceeds, the button
    /// callbacks are cleared so the next Open does not reuse them, but OnCloseComplete is kept.
    /// </summary>
    public void Close()
    {
        if (popupCloser.IsAnimatorEnd)
        {
            OnAccept = null;
            OnYes = null;
            OnNo = null;
            popupCloser.Close();
        }
    }
    
    /// <summary>
    /// The back button behaves like the OK button for an OK popup and like No for every other type.
    /// </summary>
    public void PressBackButton()
    {
        if (currentPopupType == BasicPopupType.OK)
        {
            if (OnAccept != null)
                OnAccept();
            else
                Close();
        }
        else
        {
            if (OnNo != null)
                OnNo();
            else
                Close();
        }
    }
}
