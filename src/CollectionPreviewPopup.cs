/*
 * Shows a music collection's album title, description and which of its 12 animals are unlocked,
 * and lets the player preview that collection's music. Previewing swaps the shared Data_Manager
 * cell counts and sound set for the collection's own, and RestoreBGM puts music back afterwards.
 * What it restores depends on the current game mode and the player's selected slot. The
 * playPreview flag ties the button toggling to the restore that Close performs.
 */
using UnityEngine;
using TMPro;

public class CollectionPreviewPopup : MonoBehaviour
{
    public TextMeshProUGUI title;
    public GameObject[] animals;
    public MusicCollectionData collectionData;

    public string collectionDesc;

    public PopupClose pupopClose;

    public GameObject btnPlay;
    public GameObject btnStop;

    bool playPreview;

    /// <summary>
    /// Holds the cell-count array that was active before a preview began, so RestoreBGM can
    /// reinstate it outside stage select.
    /// </summary>
    private int[] savedCellCount = new int[12];

    private void OnEnable()
    {
        playPreview = false;
        // musicIdx is 1-based, so collection 1 reads album title 0.
        title.text =
            Data_Manager.Instance.m_Sound_Manager.GetAlbumTitle(collectionData.musicIdx - 1) + "\n" + collectionDesc;

        // Assumes animals and collectionData.collectionData both have at least 12 entries.
        for (var i = 0; i < 12; i++)
        {
            animals[i].SetActive(collectionData.collectionData[i]);
        }

        btnStop.SetActive(true);
        btnPlay.SetActive(false);
    }

    // 팝업 닫기
    public void Close()
    {
        // Only restores music if a preview is running, so closing an idle popup leaves the current
        // BGM untouched.
        if (playPreview)
        {
           RestoreBGM();
        }
        pupopClose.Close();
    }

    // 미리 듣기 버튼
    public void ButtonPreview()
    {
        playPreview = !playPreview;
        if (playPreview)
        {
            btnStop.SetActive(false);
            btnPlay.SetActive(true);
            // Keeps the old array by reference; the next lines assign a fresh array instead of
            // overwriting it, so the saved counts stay intact.
            savedCellCount = Data_Manager.Instance.Cell_Count;
            Data_Manager.Instance.m_Sound_Manager.StopBGM();
            Data_Manager.Instance.Cell_Count = new int[12];
            for (var i = 0; i < 12; i++)
            {
                // Each unlocked animal contributes a count of 1 and each locked one 0, so only
                // unlocked parts are heard in the preview.
                Data_Manager.Instance.Cell_Count[i] = collectionData.collectionData[i] ? 1 : 0;
            }

            Data_Manager.Instance.m_Sound_Manager.ChangeSet((SOUND_SET) (collectionData.musicIdx - 1));
            Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway();
        }
        else
        {
            btnStop.SetActive(true);
            btnPlay.SetActive(false);
            RestoreBGM();
        }
    }

    public void RestoreBGM()
    {
        // During play the saved counts and the stage's music set come back; in stage select the
        // selected slot's data is used, and with no slot (index -1) the default BGM plays.
        if (MainSceneScript.mode != GameMode.StageSelect)
        {
            // 게임 끝나면 원래 음악 원상복구
            Data_Manager.Instance.Cell_Count = savedCellCount;
            Data_Manager.Instance.m_Sound_Manager.ChangeSet((SOUND_SET) Data_Manager.Instance.m_StageData.musicNumber);
            Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway();
        }
        else if (PlayerData.instance.selectedBgm > -1)
        {
            Data_Manager.Instance.Cell_Count = PlayerData.instance.slots[PlayerData.instance.selectedBgm].bgmData;
            Data_Manager.Instance.m_Sound_Manager.ChangeSet((SOUND_SET) PlayerData.instance.slots[PlayerData.instance.selectedBgm].musicSet);
            Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway();
        }
        else
        {
            Data_Manager.Instance.m_Sound_Manager.StopAllMusic();
            Data_Manager.Instance.m_Sound_Manager.PlayBGM();
        }
    }
}
