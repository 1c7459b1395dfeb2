using System;
using UnityEngine;

/// <summary>
/// One saved My BGM slot with its play and stop buttons.
/// </summary>
public class MyBGMSlot : MonoBehaviour
{
    public GameObject btnPlay;
    public GameObject btnStop;
    public Action OnPlay;
    public Action OnStop;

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
