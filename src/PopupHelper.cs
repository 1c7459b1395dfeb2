using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// On every popup: keeps the stack of open popups so the back key closes the top one, and stops
/// board swipes while one is open.
/// </summary>
public class PopupHelper : MonoBehaviour
{
    public static List<PopupHelper> popupStack = new List<PopupHelper>();
    public static int openPopupCount;

    /// <summary>
    /// Runs when the back key closes this popup, before its own close.
    /// </summary>
    public UnityEvent closeEvent = new UnityEvent();

    void OnEnable()
    {
        popupStack.Add(this);
        openPopupCount++;
        Data_Manager.Instance.cannotMove = true;
    }

    void OnDisable()
    {
        popupStack.Remove(this);
        openPopupCount--;
        Data_Manager.Instance.cannotMove = popupStack.Count > 0;
    }

    /// <summary>
    /// Closes the top popup: a basic popup as its back button does, else through its PopupClose,
    /// else at once. False when no popup is open.
    /// </summary>
    public static bool Close()
    {
        if (popupStack.Count == 0)
            return false;
        var top = popupStack[popupStack.Count - 1];
        top.closeEvent.Invoke();
        var basic = top.GetComponent<BasicPopup>();
        var closer = top.GetComponent<PopupClose>();
        if (basic != null)
            basic.PressBackButton();
        else if (closer != null)
            closer.Close();
        else
            top.gameObject.SetActive(false);
        return true;
    }
}
