/*
 * Runs a popup for previewing and choosing the background beat set. On enable it stops the main
 * music in stage select, swaps Data_Manager's cell counts for a fixed preview array, reads which
 * albums are owned and fills a scroll list. Each scroll selection switches the sound set live and
 * redraws the select, get or purchase buttons. Only Button_Select saves the choice to PlayerPrefs;
 * every close puts back the saved set and the backed-up cell counts. Closing waits for the
 * animator to reach its End state, then runs the static OnCloseComplete callback once and hides
 * the object.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BeatSelectPopup2 : MonoBehaviour
{
    /// <summary>
    /// Ownership flag per beat index, rebuilt on each enable; index 0 is always owned, and a
    /// purchase or piece redemption sets its entry to true for the rest of the session.
    /// </summary>
    List<bool> PurchaseInfoList = new List<bool>();

    /// <summary>
    /// currentBeat is the beat being previewed; lastBeat is the highest index included in
    /// PurchaseInfoList.
    /// </summary>
    SOUND_SET currentBeat, lastBeat;

    /// <summary>
    /// Holds Data_Manager.Cell_Count while the popup is open; CloseButton hands this array back.
    /// </summary>
    int[] Cell_Count_backup = new int[12];
    /// <summary>
    /// Assigned in place of Data_Manager.Cell_Count during preview, so Data_Manager works on this
    /// array itself while the popup is open.
    /// </summary>
    int[] Cell_Count_preview = new int[12] { 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0};

    /// <summary>
    /// Beat saved in PlayerPrefs when the popup opened; CloseButton reverts to it unless
    /// Button_Select has updated it.
    /// </summary>
    SOUND_SET OriginBeat;

    public TextMeshProUGUI m_AlbumTitle;
   
    public Image m_AlbumCover;

    public TextMeshProUGUI m_ButtenSelect_Label;
    public GameObject m_Button_Select;

    public GameObject m_Button_Purchase;
    public GameObject m_Button_Get;
    public GameObject m_Button_Get_off;

    public TextMeshProUGUI m_Button_Purchase_txt;
    public TextMeshProUGUI m_GameSceneAlbumTitle;
    string[] albumTitle;
    /// <summary>
    /// Store item per beat index: index i maps to MUSIC_(i+1) for i of 1 or more, and index 0
    /// repeats MUSIC_2.
    /// </summary>
    INAPPITEM[] storeKey;

    public Sound_Manager m_SoundManager;
    /// <summary>
    /// Album covers by SOUND_SET index; Sound_Manager.GetAlbumCover reads them.
    /// </summary>
    public Sprite[] albumCover;

    public Animator animator;
    public GameObject scrollView, btnSelect;

    /// <summary>
    /// Static one-shot callback: CloseTransition invokes it after the close animation and then
    /// clears it, so a caller must set it again for each close.
    /// </summary>
    public static System.Action OnCloseComplete;

    private void Awake()
    {
        // Saved values above SET_K are reset to SET_A in PlayerPrefs and in Data_Manager, so later
        // indexing by beat stays within the per-beat arrays.
        var savedBeat = (SOUND_SET)PlayerPrefs.GetInt("SELECTED_BEAT", (int)SOUND_SET.SET_A);
        if (savedBeat > SOUND_SET.SET_K)
        {
            PlayerPrefs.SetInt("SELECTED_BEAT", (int)SOUND_SET.SET_A);
            currentBeat = Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_A;
        }
        else Data_Manager.Instance.m_Current_Sound_Set = currentBeat = savedBeat;
    }
    private void OnDisable()
    {
        // OnComplete is static, so clearing it stops a later purchase from calling back into this
        // disabled popup.
        InApp_Manager.OnComplete = null;
    }
    void OnEnable() {
        if (MainSceneScript.mode == GameMode.StageSelect) { MainSceneScript.Instance.StopMainMusic(); }
        // The live counts are backed up before Data_Manager is pointed at the preview array;
        // CloseButton restores them.
        System.Array.Copy(Data_Manager.Instance.Cell_Count, Cell_Count_backup, 12);
        Data_Manager.Instance.Cell_Count = Cell_Count_preview;
        btnSelect.SetActive(false);

        storeKey = new INAPPITEM[] { INAPPITEM.MUSIC_2, 
            INAPPITEM.MUSIC_2, INAPPITEM.MUSIC_3, INAPPITEM.MUSIC_4, INAPPITEM.MUSIC_5, INAPPITEM.MUSIC_6,
            INAPPITEM.MUSIC_7, INAPPITEM.MUSIC_8, INAPPITEM.MUSIC_9, INAPPITEM.MUSIC_10, INAPPITEM.MUSIC_11
        };

       PurchaseInfoList.Clear();
        lastBeat = SOUND_SET.SET_K;
        // The previewed beat and the original beat both start as the saved choice.
        currentBeat = OriginBeat = (SOUND_SET)PlayerPrefs.GetInt("SELECTED_BEAT", (int)SOUND_SET.SET_A);
        // Builds lastBeat + 1 entries; for i above 0 the key is "ALBUM_" plus i + 1, so i = 2
        // checks "ALBUM_3".
        for (int i = 0; i < (int)lastBeat + 1; i++)
        {
            if (i == 0)
            {
                PurchaseInfoList.Add(true);
            }
            else
            {
                string key = "ALBUM_" + (i + 1);
                PurchaseInfoList.Add(PlayerData.instance.CheckMusicItem(key));
            }
        }
        m_SoundManager.StartAudioAnyway();
        ScrollInit();
    }
    /// <summary>
    /// Fills the scroll list with the first five album titles and all covers, hooks OnSelected as
    /// its callback and positions it on the saved beat. Only then does it show the select button
    /// and draw the buttons for that beat.
    /// </summary>
    void ScrollInit() {
        scrollView.SetActive(true);
        var scrollManager = scrollView.GetComponent<BeatSelectScrollManager>();
        albumTitle = new string[5];
        for (int i = 0; i < albumTitle.Length; i++)
            albumTitle[i] = m_SoundManager.GetAlbumTitle(i);
        scrollManager.SetData(albumTitle, albumCover);
        scrollManager.onSelected = OnSelected;
        scrollManager.currAlbum = (int)OriginBeat;
        scrollManager.ScrollReset();
        btnSelect.SetActive(true);
        SetAlbumImage(OriginBeat);
    }

    /// <summary>
    /// Called by the scroll manager with a beat index; the choice changes Data_Manager and the
    /// playing set at once but is not saved until Button_Select.
    /// </summary>
    public void OnSelected(int idx) {
        currentBeat = Data_Manager.Instance.m_Current_Sound_Set = (SOUND_SET)idx;
        SetBeat(currentBeat);
        SetAlbumImage(currentBeat);
        m_SoundManager.StartAudioAnyway();
    }
    /// <summary>
    /// Adds 5 to the saved guide time every 5 seconds until the total reaches 30, so the count
    /// carries over between sessions, then shows the guide, which raises the guide counter.
    /// </summary>
    IEnumerator CheckTime()
    {
        int time;
        do
        {
            yield return new WaitForSeconds(5);
            time = PlayerPrefs.GetInt("Beat_Change_Guide_Time", 0);
            PlayerPrefs.SetInt("Beat_Change_Guide_Time", time + 5);
        } while (time + 5 < 30);

        Show_Beat_Change_Guide();
    }
    IEnumerator CheckShowTime()
    {
        int count = 0;
        while (true)
        {
            yield return new WaitForSeconds(5);
            count += 5;
        }
    }
    void Show_Beat_Change_Guide()
    {
        PlayerPrefs.SetInt("BeatChangeGuideCount", PlayerPrefs.GetInt("BeatChangeGuideCount", 0) + 1);
    }
    void Show_Beat_Get_Guide()
    {

    }
    /// <summary>
    /// Each branch leaves exactly one of the four buttons active. Owned beats show select, labelled
    /// with key MUSIC_08 for the saved beat and MUSIC_02 otherwise. SET_B, SET_C and SET_F unlock
    /// with pieces, and any other unowned beat shows the purchase button.
    /// </summary>
    void SetAlbumImage(SOUND_SET select) {  
        if (PurchaseInfoList[(int)select])
        {
            m_Button_Select.SetActive(true);
            m_Button_Purchase.SetActive(false);
            m_Button_Get.SetActive(false);
            m_Button_Get_off.SetActive(false);
            if (OriginBeat == select) m_ButtenSelect_Label.text = LeanLocalization.GetTranslation("MUSIC_08").Text;
            else m_ButtenSelect_Label.text = LeanLocalization.GetTranslation("MUSIC_02").Text;
        }
        else if (select == SOUND_SET.SET_B)
        {
            m_Button_Select.SetActive(false);
            m_Button_Purchase.SetActive(false);
            // Get is enabled when the player holds at least the configured piece count, e.g. 10
            // pieces against a setting of 10; with fewer, the disabled get button shows instead.
            if(PlayerData.instance.GetExtraItem("MUSIC_02_PIECE") >= Data_Manager.Instance.gameSettingDict["MUSIC_02_PIECE"])
            {
                m_Button_Get.SetActive(true);
                m_Button_Get_off.SetActive(false);
            }
            else
            {
                m_Button_Get.SetActive(false);
                m_Button_Get_off.SetActive(true);
            }
        }
        else if (select == SOUND_SET.SET_C)
        {
            m_Button_Select.SetActive(false);
            m_Button_Purchase.SetActive(false);
            if (PlayerData.instance.GetExtraItem("MUSIC_03_PIECE") >= Data_Manager.Instance.gameSettingDict["MUSIC_03_PIECE"])
            {
                m_Button_Get.SetActive(true);
                m_Button_Get_off.SetActive(false);
            }
            else
            {
                m_Button_Get.SetActive(false);
                m_Button_Get_off.SetActive(true);
            }
        }
        else if (select == SOUND_SET.SET_F)
        {
            m_Button_Select.SetActive(false);
            m_Button_Purchase.SetActive(false);
            if (PlayerData.instance.GetExtraItem("MUSIC_06_PIECE") >= Data_Manager.Instance.gameSettingDict["MUSIC_06_PIECE"])
            {
                m_Button_Get.SetActive(true);
                m_Button_Get_off.SetActive(false);
            }
            else
            {
                m_Button_Get.SetActive(false);
                m_Button_Get_off.SetActive(true);
            }
        }
        else {
            m_Button_Select.SetActive(false);
            m_Button_Purchase.SetActive(true);
            m_Button_Get.SetActive(false);
            m_Button_Get_off.SetActive(false);

            // The product is looked up five places further along INAPPITEM than the SOUND_SET
            // value; if no product is returned, the price text keeps its previous value.
            INAPPITEM item = (INAPPITEM)((int)select + 5);
            var product = InApp_Manager.Instance.GetProduct(item);
            if (product != null) m_Button_Purchase_txt.text = product.metadata.localizedPriceString;
        }
    }

    void SetBeat(SOUND_SET select)
    {
        m_SoundManager.ChangeSet(select);
    }

    public void Button_Select()
    {
        if (m_ButtenSelect_Label.text == "Playing")
            return;
        if(currentBeat != OriginBeat)
            m_SoundManager.ChangeSet(currentBeat);
        m_SoundManager.ChangeAlbumTitle((int)currentBeat);
        PlayerPrefs.SetInt("SELECTED_BEAT", (int)currentBeat);
        // OriginBeat is set to the choice before CloseButton runs, so CloseButton sees no
        // difference and does not revert the set.
        OriginBeat = Data_Manager.Instance.m_Current_Sound_Set = currentBeat;
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);

        CloseButton();
    }

    public void Button_Purchase() {
        // The index is captured now so the callback marks the beat that was bought, even if the
        // player scrolls to another beat before the store answers.
        int buyID = (int)currentBeat;
        InApp_Manager.OnComplete = () => {
            PurchaseInfoList[buyID] = true;
            
            SetAlbumImage((SOUND_SET)buyID);
        };

        // storeKey is indexed by the beat, so the beat index must stay below its eleven entries.
        InApp_Manager.Instance.BuyProductID(storeKey[(int)currentBeat]);
        
    }

    public void Button_Get()
    {
        // Grants the album item for the previewed beat, e.g. index 5 gives "ALBUM_6", then marks
        // it owned so the redraw shows the select button.
        int idx = (int)currentBeat;
        string key = "ALBUM_" + (idx + 1);
        PlayerData.instance.AddMusicItem(key);
        PurchaseInfoList[idx] = true;
        SetAlbumImage(currentBeat);
    }

    public void CloseButton()
    {
        // Does nothing unless layer 0 of the animator is in its End state (see IsPlaying).
        if (!IsPlaying)
        {
            scrollView.SetActive(false);
            // A previewed but unconfirmed beat is rolled back both in Data_Manager and in the
            // sound manager.
            if(currentBeat != OriginBeat)
            {
                Data_Manager.Instance.m_Current_Sound_Set = OriginBeat;
                m_SoundManager.ChangeSet(OriginBeat);
            }
            Data_Manager.Instance.Cell_Count = Cell_Count_backup;
            // In stage select the main-scene music coroutine is restarted by name; in other modes
            // the sound manager's audio restarts.
            if (MainSceneScript.mode == GameMode.StageSelect) { MainSceneScript.Instance.StartCoroutine("MainMusic"); }
            else
            {
                m_SoundManager.StartAudioAnyway();
            }
            animator.SetTrigger("close");
            StartCoroutine(CloseTransition());
            Data_Manager.Instance.state = MENU_STATE.NONE;
        }
    }

    IEnumerator CloseTransition()
    {
        // Waits one frame so the close trigger can move the animator out of End before the loop
        // tests IsPlaying. It then waits until End is reached again, plus one more frame.
        yield return 0;
        while (IsPlaying)
            yield return 0;
        yield return 0;

        if (OnCloseComplete != null) OnCloseComplete();
        OnCloseComplete = null;
        gameObject.SetActive(false);
    }

    public bool IsPlaying
    {
        // True in every layer 0 state not named End, so it reads true while the open and close
        // animations run.
        get { return !animator.GetCurrentAnimatorStateInfo(0).IsName("End"); }
    }
}
