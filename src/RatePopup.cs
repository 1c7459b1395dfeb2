using System;
using UnityEngine;

/// <summary>
/// The rating prompt: rating or declining closes it and goes on with onComplete. RateComplete stops
/// it for good; RateIgnore counts the declines.
/// </summary>
public class RatePopup : MonoBehaviour
{
    public string storeUrl;
    public Action<bool> onComplete;

    public void Rate()
    {
        PlayerPrefs.SetInt("RateComplete", 1);
        Application.OpenURL(storeUrl);
        Complete();
    }

    public void Later()
    {
        PlayerPrefs.SetInt("RateIgnore", PlayerPrefs.GetInt("RateIgnore", 0) + 1);
        Complete();
    }

    void Complete()
    {
        gameObject.SetActive(false);
        if (onComplete != null)
            onComplete(false);
    }
}
