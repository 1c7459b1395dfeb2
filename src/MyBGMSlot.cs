using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One saved My BGM slot with its play and stop buttons.
/// </summary>
public class MyBGMSlot : MonoBehaviour
{
    public GameObject btnPlay;
    public GameObject btnStop;
    public Action OnPlay;
    public Action OnStop;

    void OnEnable()
    {
        // Play is offered only for a slot that holds music (PlayerData.Load's repair), so an empty
        // slot cannot be played.
        int slot = Array.IndexOf(GetComponentInParent<MyBGMSettingPopup>().slots, this);
        btnPlay.GetComponent<Button>().interactable = PlayerData.instance.slots[slot]?.bgmData != null;
    }

    public void Play()
    {
        btnPlay.SetActive(false);
        btnStop.SetActive(true);
        OnPlay();
    }

    public void StopButton()
    {
        Stop();
        OnStop();
    }

    /// <summary>
    /// Shows the slot as stopped.
    /// </summary>
    public void Stop()
    {
        btnPlay.SetActive(true);
        btnStop.SetActive(false);
    }
}
