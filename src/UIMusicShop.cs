/*
 * Runs the music shop list, where each row previews a beat set and the panel offers select, piece
 * redemption or purchase. On enable it stops the main music in stage select, swaps Data_Manager's
 * cell counts for a preview array, highlights and previews the saved beat and scrolls its row into
 * view. Ownership is read from PlayerData each time the buttons are drawn. Only Button_Select
 * saves the choice; every close restores the saved set and cell counts, marks the new-beat badges
 * as seen and runs OnCloseComplete once after the animation.
 */
using Lean.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// One row of the shop list; beatID is the set the row previews, and ItemSetup fills each row's
/// beatID with its row index.
/// </summary>
[Serializable]
public class MusicShopData
{
    public string id;
    public Button button;
    public Image background;
    public bool isSelected;
    public Animator animator;
    public SOUND_SET beatID;
}
public class UIMusicShop : MonoBehaviour
{
    /// <summary>
    /// currentBeat is the beat being previewed; OriginBeat is the saved choice that is restored on
    /// close.
    /// </summary>
    private SOUND_SET currentBeat, lastBeat, OriginBeat;

    public Animator animator;

    public MusicShopData[] musicShopList;

    public Sprite selecteBG;
    public Sprite defaultBG;

    public TextMeshProUGUI m_AlbumTitle;

    public Image m_AlbumCover;

    public TextMeshProUGUI m_ButtenSelect_Label;
    public GameObject m_Button_Select;

    public GameObject m_Button_Purchase;
    public GameObject m_Button_Get;
    public GameObject m_Button_Get_off;

    public GameObject[] m_newMarks;

    public TextMeshProUGUI m_Button_Purchase_txt;
    public ScrollRect scroll;
    /// <summary>
    /// Row whose animator was last told to play, so the next selection can stop it; it keeps its
    /// value across openings.
    /// </summary>
    MusicShopData lastMusic = null;
    /// <summary>
    /// Index i maps to MUSIC_(i+1) for i of 1 or more, and index 0 repeats MUSIC_2.
    /// </summary>
    INAPPITEM[] storeKey;

    public static System.Action OnCloseComplete;

    private void Awake()
    {
        storeKey = new INAPPITEM[] { INAPPITEM.MUSIC_2,
            INAPPITEM.MUSIC_2, INAPPITEM.MUSIC_3, INAPPITEM.MUSIC_4, INAPPITEM.MUSIC_5, INAPPITEM.MUSIC_6,
            INAPPITEM.MUSIC_7, INAPPITEM.MUSIC_8, INAPPITEM.MUSIC_9, INAPPITEM.MUSIC_10, INAPPITEM.MUSIC_11
        };

        var savedBeat = (SOUND_SET)PlayerPrefs.GetInt("SELECTED_BEAT", (int)SOUND_SET.SET_A);
        if (savedBeat > SOUND_SET.SET_K)
        {
            PlayerPrefs.SetInt("SELECTED_BEAT", (int)SOUND_SET.SET_A);
            currentBeat = Data_Manager.Instance.m_Current_Sound_Set = SOUND_SET.SET_A;
        }
        else Data_Manager.Instance.m_Current_Sound_Set = currentBeat = savedBeat;
        // Each listener captures its own copy of the index, because a lambda capturing the
        // for-loop variable directly would see the loop's final value.
        for (int i = 0; i < musicShopList.Length; i++)
        {
            int idx = i;
            musicShopList[i].button.onClick.AddListener(() => { OnSelected(idx); });
        }
    }

    void OnEnable()
    {
        if (MainSceneScript.mode == GameMode.StageSelect) { MainSceneScript.Instance.StopMainMusic();}

        // New badges show until CloseButton sets BEATUPDATE1 to 1.
        bool isOld = PlayerPrefs.GetInt("BEATUPDATE1", 0) == 0;
        for (int i = 0; i < m_newMarks.Length; i++)
            m_newMarks[i].SetActive(isOld);

        System.Array.Copy(Data_Manager.Instance.Cell_Count, Cell_Count_backup, 12);
        Data_Manager.Instance.Cell_Count = Cell_Count_preview;
        currentBeat = OriginBeat = (SOUND_SET)PlayerPrefs.GetInt("SELECTED_BEAT", (int)SOUND_SET.SET_A);
        // The row is indexed by the SOUND_SET value, which matches ItemSetup's
        // beatID-equals-row-index layout.
        musicShopList[(int)currentBeat].background.sprite = selecteBG;

        OnSelected((int)currentBeat);

      
        // Example: a content height of 3000 and a viewport of 1000 give 2000 of scroll. With the
        // content at y 0 and the row at local y -900, the marker is at 681 and the target at 900,
        // so the first branch lowers the normalized position by (1000 - 681) / 2000, about 0.16.
        float ScrollableHeight = scroll.content.rect.height - scroll.viewport.rect.height;
        // 681 is a fixed offset to the marker line in content space; scrolling moves the selected
        // row within 100 units of that line.
        float pointer_posY = scroll.content.anchoredPosition.y + 681; //포인터가 그리는 Y축좌표;

        float target_PosY = -musicShopList[(int)currentBeat].background.transform.parent.localPosition.y;

        if (pointer_posY < target_PosY + 100)
        {
            // The normalized change is the pixel gap divided by the content's scrollable height.
            scroll.verticalNormalizedPosition -= (target_PosY + 100 - pointer_posY) / ScrollableHeight;

        }
        else if (scroll.content.anchoredPosition.y > target_PosY - 100)
        {
            // Otherwise, if the content is scrolled more than 100 past the row, the position rises
            // by the overshoot; e.g. a content y of 500 and a target of 300 give (500 - 200) /
            // 2000 = 0.15.
            scroll.verticalNormalizedPosition += ((scroll.content.anchoredPosition.y) - (target_PosY - 100)) / ScrollableHeight;
        }
    }

    /// <summary>
    /// Plays the row's animation, shows its album title and makes its beatID the live set in
    /// Data_Manager and the sound manager, without saving it.
    /// </summary>
    public void OnSelected(int idx)
    {
        if (lastMusic != null) lastMusic.animator.SetTrigger("stop");
        musicShopList[idx].animator.SetTrigger("play");
        m_AlbumTitle.text = Data_Manager.Instance.m_Sound_Manager.GetAlbumTitle(idx);
        Data_Manager.Instance.m_Current_Sound_Set = currentBeat =  musicShopList[idx].beatID;
        SetBeat(currentBeat);
        SetAlbumImage(currentBeat);
        Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway();
        lastMusic = musicShopList[idx];
    }

    void SetBeat(SOUND_SET select)
    {
        Data_Manager.Instance.m_Sound_Manager.ChangeSet(select);
    }

    void SetAlbumImage(SOUND_SET select)
    {
        // SET_A always counts as owned; other beats check PlayerData for "ALBUM_" plus the set
        // value plus one, e.g. the value 3 checks "ALBUM_4".
        if (select == SOUND_SET.SET_A ||
              PlayerData.instance.CheckMusicItem("ALBUM_" + (int)(select + 1)))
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
            // Get is enabled at or above the configured piece count for this beat; below it, the
            // disabled get button is shown instead.
            if (PlayerData.instance.GetExtraItem("MUSIC_02_PIECE") >= Data_Manager.Instance.gameSettingDict["MUSIC_02_PIECE"])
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
        else
        {
            m_Button_Select.SetActive(false);
            m_Button_Purchase.SetActive(true);
            m_Button_Get.SetActive(false);
            m_Button_Get_off.SetActive(false);

            // The product is looked up five places further along INAPPITEM than the SOUND_SET
            // value; with no product, the price text keeps its previous value.
            INAPPITEM item = (INAPPITEM)((int)select + 5);
            var product = InApp_Manager.Instance.GetProduct(item);
            if (product != null) m_Button_Purchase_txt.text = product.metadata.localizedPriceString;
        }
    }

    

    public void Button_Select()
    {
        if (m_ButtenSelect_Label.text == "Playing")
            return;
        if (currentBeat != OriginBeat)
            Data_Manager.Instance.m_Sound_Manager.ChangeSet(currentBeat);
        // The highlight swap reads OriginBeat before it is overwritten, moving the highlight from
        // the old saved row to the new one. Updating OriginBeat before CloseButton also keeps
        // CloseButton from reverting the set.
        musicShopList[(int)OriginBeat].background.sprite = defaultBG;
        musicShopList[(int)currentBeat].background.sprite = selecteBG;
        Data_Manager.Instance.m_Sound_Manager.ChangeAlbumTitle((int)currentBeat);
        PlayerPrefs.SetInt("SELECTED_BEAT", (int)currentBeat);
        OriginBeat = Data_Manager.Instance.m_Current_Sound_Set = currentBeat;
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);

        CloseButton();
    }

    public void Button_Purchase()
    {
        int buyID = (int)currentBeat;
        // The callback redraws the buttons for the beat captured at click time and reads ownership
        // fresh from PlayerData.
        InApp_Manager.OnComplete = () => {
            SetAlbumImage((SOUND_SET)buyID);
        };

        InApp_Manager.Instance.BuyProductID(storeKey[(int)currentBeat]);

    }

    public void Button_Get()
    {
        // Grants the album for the previewed beat, e.g. index 2 gives "ALBUM_3", the same key
        // SetAlbumImage checks, so the redraw shows the select button.
        int idx = (int)currentBeat;
        string key = "ALBUM_" + (idx + 1);
        PlayerData.instance.AddMusicItem(key);
        SetAlbumImage(currentBeat);
    }

    public void CloseButton()
    {
        // Acts only when layer 0 of the animator is in End; CloseTransition uses the same test,
        // through IsPlaying, to wait out the close animation.
        if (!IsPlaying)
        {
            
            PlayerPrefs.SetInt("BEATUPDATE1", 1);
            if (currentBeat != OriginBeat)
            {
                Data_Manager.Instance.m_Current_Sound_Set = OriginBeat;
                Data_Manager.Instance.m_Sound_Manager.ChangeSet(OriginBeat);
            }
            Data_Manager.Instance.Cell_Count = Cell_Count_backup;
            if (MainSceneScript.mode == GameMode.StageSelect) { MainSceneScript.Instance.StartCoroutine("MainMusic"); }
            else
            {
                Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway();
            }
            animator.SetTrigger("close");
            StartCoroutine(CloseTransition());
            Data_Manager.Instance.state = MENU_STATE.NONE;
        }
    }

    IEnumerator CloseTransition()
    {
        // One frame is skipped so the close trigger can take the animator out of End before
        // IsPlaying is tested.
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
        get { return !animator.GetCurrentAnimatorStateInfo(0).IsName("End"); }
    }

    /// <summary>
    /// Editor context-menu helper that rebuilds musicShopList from the children of Content, in
    /// child order. Each child needs music_image and bg children, and a Button is added to
    /// music_image when it is missing.
    /// </summary>
    [ContextMenu("item setup")]
    public void ItemSetup()
    {
        Transform rootT = transform.Find("root/Scroll View/Viewport/Content");
        musicShopList = new MusicShopData[rootT.childCount];

        for (int i = 0; i < rootT.childCount; i++)
        {
            Transform BT = rootT.GetChild(i).Find("music_image");
            Transform BG = rootT.GetChild(i).Find("bg");

            if (BT.GetComponent<Button>() == null)
            {
                BT.gameObject.AddComponent<Button>();
            }

            Animator BA = BT.GetComponent<Animator>();

            musicShopList[i] = new MusicShopData() { id = i.ToString(), beatID = (SOUND_SET)i,
                animator = BA,
                button = BT.GetComponent<Button>(),
                background = BG.GetComponent<Image>()
            };
        }
    }

    /// <summary>
    /// The preview array is handed to Data_Manager while the shop is open, and the backup array is
    /// handed back on close.
    /// </summary>
    int[] Cell_Count_backup = new int[12];
    int[] Cell_Count_preview = new int[12] { 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0 };
}
