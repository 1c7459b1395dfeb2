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
    float startTime;

    public void StartTimer()
    {
        isRunning = true;
        startTime = Time.time;
    }

    public void StopTImer()
    {
        isRunning = false;
        m_Fill.fillAmount = 0;
    }

    void Update()
    {
        if (!isRunning)
            return;

        // Sound_Manager restarts the loops every GetSoundTime seconds from StartTimer on.
        float loopTime = Sound_Manager.GetSoundTime();
        m_Fill.fillAmount = ((Time.time - startTime) % loopTime) / loopTime;
    }
}
