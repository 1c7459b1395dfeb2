/*
 * Plays twelve layered loop tracks, one AudioSource per Cell_Count slot, and keeps them in step
 * with the board panels. Init collects the sources, starts the looping restart coroutine and the
 * idle-face coroutine, then loads the saved sound set. Each loop pass restarts only the tracks
 * whose Data_Manager.Instance.Cell_Count entry is above zero. It then retriggers panel animations
 * and a silent timer source, and waits the set's loop length from GetSoundTime. Set switching
 * swaps clips from the SetA to SetJ banks, and mixer snapshots give the normal, paused and stopped
 * mixes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class Sound_Manager : MonoBehaviour
{
    public BlockCreate_Manager m_BlockCreateManager;
    public SoundTimer m_SoundTimer;
    /// <summary>
    /// Silent source (volume set to 0 in Init) that gets track 0's clip and is restarted every loop
    /// pass, so it runs on the loop schedule even when no track is playing.
    /// </summary>
    public AudioSource m_MuteSoundForTimer;

    /// <summary>
    /// Clip banks per sound set, indexed by track slot; ChangeSet and ChangeSetName copy entry i
    /// into m_AudioList[i], so each bank used needs at least as many entries as m_AudioList has
    /// sources.
    /// </summary>
    public AudioClip[] Original;
    public AudioClip[] SetA;
    public AudioClip[] SetB;
    public AudioClip[] SetC;
    public AudioClip[] SetD;
    public AudioClip[] SetE;
    public AudioClip[] SetF;
    public AudioClip[] SetG;
    public AudioClip[] SetH;
    public AudioClip[] SetI;
    public AudioClip[] SetJ;

    /// <summary>
    /// Twelve track sources, slot i matching Data_Manager.Instance.Cell_Count[i]; filled from the
    /// first twelve children in Init when the inspector leaves it empty.
    /// </summary>
    public List<AudioSource> m_AudioList = new List<AudioSource>();

    /// <summary>
    /// Mixer snapshots blended by Awake, SetLowPass and SetStop.
    /// </summary>
    public AudioMixerSnapshot normal;
    public AudioMixerSnapshot pause;
    public AudioMixerSnapshot stop;

    public BeatSelectPopup2 beatPopup;

    private bool idleCheckTime = false;

    /// <summary>
    /// Only one of these two is played or stopped, chosen by PlayerData.instance.isHardMode at the
    /// time of each call; if the mode flips between PlayBGM and StopBGM, StopBGM targets the other
    /// source.
    /// </summary>
    public AudioSource m_MainBGM;
    public AudioSource m_HardBGM;

    /// <summary>
    /// Must run before any loop coroutine or set change, since they index m_AudioList[0] to [11];
    /// an inspector-filled list shorter than twelve makes the activation loop throw.
    /// </summary>
    public void Init()
    {
        m_MuteSoundForTimer.volume = 0;
        // Children are only gathered when the list is empty; the first twelve children of this
        // object must each carry an AudioSource.
        if (m_AudioList.Count == 0)
        {
            for (int i_Index = 0; i_Index < 12; i_Index++)
            {
                m_AudioList.Add(this.transform.GetChild(i_Index).GetComponent<AudioSource>());
            }
        }

        for (int i = 0; i < 12; i++)
        {
            m_AudioList[i].gameObject.SetActive(true);
        }

        // Started by name so the string overloads of StopCoroutine used in RestartSoundCheck,
        // StartAudioAnyway and StopAllMusic can stop them.
        StartCoroutine("EightSecondCheck");
        StartCoroutine("IdleAnimation");

        // The saved set defaults to SET_A when the key is absent; the int is cast straight to
        // SOUND_SET, so a stored value outside the enum matches no branch in ChangeSet and only
        // the background call receives it.
        SOUND_SET set = (SOUND_SET)PlayerPrefs.GetInt("SELECTED_BEAT", (int)SOUND_SET.SET_A);
        ChangeSet(set);
    }


    /// <summary>
    /// After a 0.2 s delay, every 0.5 s triggers the idle face on each active panel not currently
    /// in its beat animation; the panel list is re-read each pass, so added or removed panels are
    /// picked up.
    /// </summary>
    IEnumerator IdleAnimation()
    {
        yield return new WaitForSeconds(0.2f);
        while (true)
        {
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (!m_BlockCreateManager.m_Panel_List[i_Index].isBeatAnimation && m_BlockCreateManager.m_Panel_List[i_Index].gameObject.activeInHierarchy)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].IdleFaceAnim();
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Same half-second idle loop without the start delay and without the active or beat-animation
    /// checks, so every panel in the list is triggered.
    /// </summary>
    IEnumerator IdleAnimationForce()
    {
        while (true)
        {
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                m_BlockCreateManager.m_Panel_List[i_Index].IdleFaceAnim();
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Stops both loop coroutines before starting the delayed one, so only one loop restarts the
    /// tracks; the new loop waits 0.2 s and restarts the sound timer.
    /// </summary>
    public void RestartSoundCheck()
    {
        StopCoroutine("EightSecondCheck");
        StopCoroutine("InstantEightSecondCheck");
        StartCoroutine("EightSecondCheck");
    }

    public void PlayBGM()
    {
        if (PlayerData.instance.isHardMode)
        {
            m_HardBGM.Play();
        }
        else
        {
            m_MainBGM.Play();
        }
    }

    public void StopBGM()
    {
        if (PlayerData.instance.isHardMode)
        {
            m_HardBGM.Stop();
        }
        else
        {
            m_MainBGM.Stop();
        }
    }


    /// <summary>
    /// After 0.2 s it starts the sound timer once; each pass then restarts the layers, retriggers
    /// panel animations and the silent source, and sleeps for GetSoundTime, which is read every
    /// pass so a set change alters the next wait.
    /// </summary>
    IEnumerator EightSecondCheck()
    {
        yield return new WaitForSeconds(.2f);
        m_SoundTimer.StartTimer();
        while (true)
        {
            int[] cellCount = Data_Manager.Instance.Cell_Count;

            // Every track is stopped first so active ones restart from time zero together; slots
            // with a count of zero stay silent. Cell_Count must have at least twelve entries.
            for (int i = 0; i < 12; i++)
            {
                m_AudioList[i].Stop();
                if (cellCount[i] > 0)
                {
                    m_AudioList[i].Play();
                }
            }

            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(Data_Manager.Instance.m_Current_Sound_Set);
            }
            // Taking track 0's clip ties the silent source's length to the current set, and it
            // plays regardless of the cell counts.
            m_MuteSoundForTimer.clip = m_AudioList[0].clip;
            m_MuteSoundForTimer.Stop();
            m_MuteSoundForTimer.Play();

            yield return new WaitForSeconds(GetSoundTime());
        }
    }

    /// <summary>
    /// Same pass as EightSecondCheck, but the first pass runs as soon as it is started and
    /// m_SoundTimer is not restarted.
    /// </summary>
    IEnumerator InstantEightSecondCheck()
    {
        while (true)
        {
            int[] cellCount = Data_Manager.Instance.Cell_Count;

            for (int i = 0; i < 12; i++)
            {
                m_AudioList[i].Stop();
                if (cellCount[i] > 0)
                {
                    m_AudioList[i].Play();
                }
            }

            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(Data_Manager.Instance.m_Current_Sound_Set);
            }

            m_MuteSoundForTimer.clip = m_AudioList[0].clip;
            m_MuteSoundForTimer.Stop();
            m_MuteSoundForTimer.Play();

            yield return new WaitForSeconds(GetSoundTime());
        }
    }

    /// <summary>
    /// Wait in seconds between loop passes for Data_Manager.Instance.m_Current_Sound_Set: 8 unless
    /// the set has its own value, e.g. SET_H gives 13.714 and SET_F 7.678; a value matching no case
    /// also keeps 8. Static, so it reads only the shared Data_Manager.
    /// </summary>
    public static float GetSoundTime()
    {
        float time = 8f;

        switch (Data_Manager.Instance.m_Current_Sound_Set)
        {
            case SOUND_SET.SET_A:
                time = 8f;
                break;
            case SOUND_SET.SET_B:
                time = 8f;
                break;
            case SOUND_SET.SET_C:
                time = 8f;
                break;
            case SOUND_SET.SET_D:
                time = 8f;
                break;
            case SOUND_SET.SET_E:
                time = 8f;
                break;
            case SOUND_SET.SET_F:
                time = 7.678f;
                break;
            case SOUND_SET.SET_G:
                time = 7.998f;
                break;
            case SOUND_SET.SET_H:
                time = 13.714f;
                break;
            case SOUND_SET.SET_I:
                time = 8f;
                break;
            case SOUND_SET.SET_J:
                time = 8f;
                break;
        }

        return time;
    }

    /// <summary>
    /// Switches to the undelayed loop, then restarts the tracks from the current Cell_Count right
    /// away; the sound timer is left as it was.
    /// </summary>
    public void StartAudioAnyway()
    {
        StopCoroutine("EightSecondCheck");
        StopCoroutine("InstantEightSecondCheck");
        StartCoroutine("InstantEightSecondCheck");

        int[] cellCount = Data_Manager.Instance.Cell_Count;

        for (int i = 0; i < 12; i++)
        {
            m_AudioList[i].Stop();
            if (cellCount[i] > 0)
            {
                m_AudioList[i].Play();
            }
        }
    }

    /// <summary>
    /// The index must lie within m_AudioList; the null check only covers a missing or destroyed
    /// source in that slot.
    /// </summary>
    public void StopBeatSound(int index)
    {
        if (m_AudioList[index] != null)
        {
            m_AudioList[index].Stop();
        }
    }

    /// <summary>
    /// Maps a power of two from 2 to 4096 to slot 0 to 11, slot being the exponent minus one (64 is
    /// 2 to the sixth, giving 5); any other value, including 0 or 3, falls back to 0.
    /// </summary>
    int GetNum(int num)
    {
        int Index = 0;
        if (num == 2)
        {
            Index = 0;
        }
        else if (num == 4)
        {
            Index = 1;
        }
        else if (num == 8)
        {
            Index = 2;
        }
        else if (num == 16)
        {
            Index = 3;
        }
        else if (num == 32)
        {
            Index = 4;
        }
        else if (num == 64)
        {
            Index = 5;
        }
        else if (num == 128)
        {
            Index = 6;
        }
        else if (num == 256)
        {
            Index = 7;
        }
        else if (num == 512)
        {
            Index = 8;
        }
        else if (num == 1024)
        {
            Index = 9;
        }
        else if (num == 2048)
        {
            Index = 10;
        }
        else if (num == 4096)
        {
            Index = 11;
        }
        return Index;
    }

    /// <summary>
    /// Picks the set from the clicked object's name, which must be exactly SetA to SetJ; any other
    /// name changes nothing. Unlike ChangeSet it records the set in m_Current_Sound_Set, read by
    /// GetSoundTime and the loop coroutines, and leaves the background alone.
    /// </summary>
    public void ChangeSetName(GameObject obj)
    {
        string set = obj.transform.name;

        if (set == "SetA")
        {
            Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_A;
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetA[i];
            }
            // Only panels holding 2 restart their animation with the new set at once; others get
            // it on the next loop pass, which calls StartAnimation on every panel.
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (m_BlockCreateManager.m_Panel_List[i_Index].m_BlockNum == 2)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(SOUND_SET.SET_A);
                }
            }
        }
        else if (set == "SetB")
        {
            Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_B;
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetB[i];
            }
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (m_BlockCreateManager.m_Panel_List[i_Index].m_BlockNum == 2)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(SOUND_SET.SET_B);
                }
            }
        }
        else if (set == "SetC")
        {
            Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_C;
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetC[i];
            }
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (m_BlockCreateManager.m_Panel_List[i_Index].m_BlockNum == 2)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(SOUND_SET.SET_C);
                }
            }
        }
        else if (set == "SetD")
        {
            Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_D;
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetD[i];
            }
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (m_BlockCreateManager.m_Panel_List[i_Index].m_BlockNum == 2)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(SOUND_SET.SET_D);
                }
            }
        }
        else if (set == "SetE")
        {
            Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_E;
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetE[i];
            }
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (m_BlockCreateManager.m_Panel_List[i_Index].m_BlockNum == 2)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(SOUND_SET.SET_E);
                }
            }
        }
        else if (set == "SetF")
        {
            Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_F;
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetF[i];
            }
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (m_BlockCreateManager.m_Panel_List[i_Index].m_BlockNum == 2)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(SOUND_SET.SET_F);
                }
            }
        }
        else if (set == "SetG")
        {
            Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_G;
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetG[i];
            }
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (m_BlockCreateManager.m_Panel_List[i_Index].m_BlockNum == 2)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(SOUND_SET.SET_G);
                }
            }
        }
        else if (set == "SetH")
        {
            Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_H;
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetH[i];
            }
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (m_BlockCreateManager.m_Panel_List[i_Index].m_BlockNum == 2)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(SOUND_SET.SET_H);
                }
            }
        }
        else if (set == "SetI")
        {
            Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_I;
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetI[i];
            }
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (m_BlockCreateManager.m_Panel_List[i_Index].m_BlockNum == 2)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(SOUND_SET.SET_I);
                }
            }
        }
        else if (set == "SetJ")
        {
            Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_J;
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetJ[i];
            }
            for (int i_Index = 0; i_Index < m_BlockCreateManager.m_Panel_List.Count; i_Index++)
            {
                if (m_BlockCreateManager.m_Panel_List[i_Index].m_BlockNum == 2)
                {
                    m_BlockCreateManager.m_Panel_List[i_Index].StartAnimation(SOUND_SET.SET_J);
                }
            }
        }
    }

    /// <summary>
    /// Translates the localization key for musicIdx from a fixed ten-entry table through
    /// LeanLocalization; indices outside 0 to 9 throw IndexOutOfRangeException.
    /// </summary>
    public string GetAlbumTitle(int musicIdx)
    {
        string[] albumArr = new string[]
        {
            "MUSIC_03",
            "MUSIC_04",
            "MUSIC_05",
            "MUSIC_06",
            "MUSIC_07",
            "MUSIC_09",
            "MUSIC_10",
            "MUSIC_11",
            "MUSIC_12",
            "MUSIC_13",
        };

        return Lean.Localization.LeanLocalization.GetTranslation(albumArr[musicIdx]).Text;
    }

    /// <summary>
    /// The index must be valid for beatPopup.albumCover; ChangeAlbumTitle passes the same musicIdx
    /// for title and cover.
    /// </summary>
    public Sprite GetAlbumCover(int musicIdx)
    {
        return beatPopup.albumCover[musicIdx];
    }

    /// <summary>
    /// Writes the title and cover into the game scene UI held by Data_Manager.
    /// </summary>
    public void ChangeAlbumTitle(int musicIdx)
    {
        Data_Manager.Instance.m_GameSceneAlbumTitle.text = GetAlbumTitle(musicIdx);
        Data_Manager.Instance.m_GameSceneAlbumCover.sprite = GetAlbumCover(musicIdx);
    }

    /// <summary>
    /// Switches the background through the button manager using the set's int value, then swaps
    /// every track's clip to the matching bank. It does not write m_Current_Sound_Set, so loop
    /// timing and panel animations keep following whatever set Data_Manager already holds.
    /// </summary>
    public void ChangeSet(SOUND_SET set)
    {
        Data_Manager.Instance.m_Button_Manager.ChangeBG((int)set);

        if (set == SOUND_SET.SET_A)
        {
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetA[i];
            }
        }
        else if (set == SOUND_SET.SET_B)
        {
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetB[i];
            }
        }
        else if (set == SOUND_SET.SET_C)
        {
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetC[i];
            }
        }
        else if (set == SOUND_SET.SET_D)
        {
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetD[i];
            }
        }
        else if (set == SOUND_SET.SET_E)
        {
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetE[i];
            }
        }
        else if (set == SOUND_SET.SET_F)
        {
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetF[i];
            }
        }
        else if (set == SOUND_SET.SET_G)
        {
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetG[i];
            }
        }
        else if (set == SOUND_SET.SET_H)
        {
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetH[i];
            }
        }
        else if (set == SOUND_SET.SET_I)
        {
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetI[i];
            }
        }
        else if (set == SOUND_SET.SET_J)
        {
            for (int i = 0; i < m_AudioList.Count; i++)
            {
                m_AudioList[i].clip = SetJ[i];
            }
        }
    }

    /// <summary>
    /// Stops the timer and every track, then the idle and both loop coroutines; RestartSoundCheck
    /// or StartAudioAnyway bring the track loop back, but only Init restarts IdleAnimation.
    /// </summary>
    public void StopAllMusic()
    {
        m_SoundTimer.StopTimer();
        for (int i = 0; i < m_AudioList.Count; i++)
        {
            m_AudioList[i].Stop();
        }

        StopCoroutine("IdleAnimation");
        StopCoroutine("EightSecondCheck");
        StopCoroutine("InstantEightSecondCheck");
    }

    /// <summary>
    /// Snaps to the normal mix with zero transition time before anything plays.
    /// </summary>
    private void Awake()
    {
        normal.TransitionTo(0);

        // should reset count
        PopupHelper.openPopupCount = 0;
    }

    /// <summary>
    /// Blends over 0.3 s to the pause snapshot when true and back to normal when false.
    /// </summary>
    public void SetLowPass(bool isSet)
    {
        if (isSet)
        {
            pause.TransitionTo(.3f);
        }
        else
        {
            normal.TransitionTo(.3f);
        }
    }

    /// <summary>
    /// True blends to the stop snapshot in 0.3 s; false returns only to the pause snapshot over 2
    /// s, not to normal, so SetLowPass(false) is still needed to reach the normal mix.
    /// </summary>
    public void SetStop(bool isSet)
    {
        if (isSet)
        {
            stop.TransitionTo(.3f);
        }
        else
        {
            pause.TransitionTo(2);
        }
    }
}
