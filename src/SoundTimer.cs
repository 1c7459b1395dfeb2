using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The beat timer of the game screen: while running, the fill shows how far the current beat loop
/// has played.
/// Scene: m_Fill = a filled Image.
/// </summary>
public class SoundTimer : MonoBehaviour
{
    public Image m_Fill;

    bool isRunning;

    public void StartTimer()
    {
        isRunning = true;
    }

    public void StopTimer()
    {
        isRunning = false;
        m_Fill.fillAmount = 0;
    }

    void Update()
    {
        if (!isRunning)
            return;

        // The fill follows Sound_Manager's timing source, which it restarts with every loop.
        float loopTime = Sound_Manager.GetSoundTime();
        m_Fill.fillAmount = (Data_Manager.Instance.m_Sound_Manager.m_MuteSoundForTimer.time % loopTime) / loopTime;
    }
}
