using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Closes a popup (popup, or this object when unset): plays its animator's "close", then hides it
/// once the animator is back in "End".
/// </summary>
public class PopupClose : MonoBehaviour
{
    public GameObject popup;
    public Animator animator;
    public Action onCloseComplete;

    bool isClosing;

    void OnEnable()
    {
        isClosing = false;
    }

    public bool IsAnimatorEnd
    {
        get { return animator.GetCurrentAnimatorStateInfo(0).IsName("End"); }
    }

    public void Close()
    {
        if (isClosing)
            return;
        isClosing = true;
        animator.SetTrigger("close");
        StartCoroutine(CloseTransition());
    }

    IEnumerator CloseTransition()
    {
        yield return null;
        while (!IsAnimatorEnd)
            yield return null;
        isClosing = false;
        (popup != null ? popup : gameObject).SetActive(false);
        if (onCloseComplete != null)
            onCloseComplete();
    }
}
