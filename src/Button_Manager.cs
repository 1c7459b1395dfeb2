using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game screen's buttons: backgrounds per sound set, popups, items, the continue and the
/// scene changes after a game.
/// </summary>
public class Button_Manager : MonoBehaviour
{
    public const string MAIN_SCENE = "MainScene";

    /// <summary>
    /// One background per SOUND_SET.
    /// </summary>
    public GameObject[] m_BGs;
    public GameObject m_PausePopup;
    public GameObject m_RandomGiftPopup;
    public Button m_ClassicGoldBoxBtn;
    public GameObject m_Tutorial;

    /// <summary>
    /// The item waiting for a cell tap: 4 (hammer) or -1.
    /// </summary>
    public int selectedItem = -1;

    /// <summary>
    /// Sets up the game screen at the start of a game; the first stage opens the swipe tutorial
    /// until it was done once.
    /// </summary>
    public void Init()
    {
        selectedItem = -1;
        m_ClassicGoldBoxBtn.interactable = MainSceneScript.mode == GameMode.Classic;
        m_Tutorial.SetActive(MainSceneScript.mode == GameMode.Stage && MainSceneScript.stageNum == 0
            && PlayerPrefs.GetInt("TUTORIAL", 0) == 0);
    }

    public void ChangeBG(int set)
    {
        for (int i = 0; i < m_BGs.Length; i++)
            m_BGs[i].SetActive(i == set);
    }

    public void PopupOpen(GameObject popup)
    {
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
        popup.SetActive(true);
    }

    /// <summary>
    /// Continue after a failed game, by a rewarded video or by gold from the settings: the reason
    /// decides what it gives (time bomb time, room on a full board, moves).
    /// </summary>
    public void GameOver_Continue2(GameObject popup, bool byVideo)
    {
        var data = Data_Manager.Instance;
        if (byVideo)
        {
            data.videoState = VIDEO_STATE.CONTINUE;
            Ads_Manager.Instance().OnRewardVideoSucess = () => Continue(popup);
            Ads_Manager.Instance().ShowVideoAds();
            return;
        }

        int price = data.gameSettingDict["CONTINUE_GOLD"];
        if (PlayerData.instance.coin < price)
            return;
        data.AddCoin(-price);
        Continue(popup);
    }

    void Continue(GameObject popup)
    {
        var data = Data_Manager.Instance;
        var game = data.m_Game_Manager;
        if (game.IsTimeBombOver())
            game.ContinueAddTimeBomb(data.gameSettingDict["CONTINUE_TIME"]);
        else if (game.IsStageCellFull())
            game.ContinueRemoveCell(data.gameSettingDict["CONTINUE_REMOVE"]);
        else
            game.ContinueAddMove(data.gameSettingDict["CONTINUE_MOVE"]);

        if (MainSceneScript.mode == GameMode.Stage)
            data.m_TopInfo_Stage.stageMissionInfo.UpdateMove(game.GetLeftMove());
        data.m_Continue_Count++;
        data.isGameOver = false;
        data.state = MENU_STATE.NONE;
        popup.SetActive(false);
    }

    /// <summary>
    /// Items 0 shuffle, 1 and 2 delete every 2 or 4, 3 five more moves, 4 the hammer (then a cell
    /// tap, OnCellClick). A used item is counted for the stage.
    /// </summary>
    public void Button_Item(int type)
    {
        var data = Data_Manager.Instance;
        if (data.isGameOver || PlayerData.instance.GetItemCount(type) == 0)
            return;
        if (type == 3 && MainSceneScript.mode != GameMode.Stage)
            return;
        data.Play_SFX(SFX.BUTTON_SOUND);
        if (type == 4)
        {
            selectedItem = type;
            return;
        }

        if (type == 0)
            data.m_Game_Manager.ItemShuffle();
        else if (type == 1)
            data.m_Game_Manager.ItemDeleteBlock(2);
        else if (type == 2)
            data.m_Game_Manager.ItemDeleteBlock(4);
        else
        {
            data.m_Game_Manager.ContinueAddMove(5);
            data.m_TopInfo_Stage.stageMissionInfo.UpdateMove(data.m_Game_Manager.GetLeftMove());
        }
        UseItem(type);
    }

    /// <summary>
    /// A cell tapped with the hammer: it breaks the block there, or else the floor under it.
    /// </summary>
    public void OnCellClick(int x, int y)
    {
        if (selectedItem != 4)
            return;
        if (!Data_Manager.Instance.m_Game_Manager.ItemBomb(x, y))
            Data_Manager.Instance.m_Game_Manager.ItemBombFloor(x, y);
        UseItem(selectedItem);
        selectedItem = -1;
    }

    void UseItem(int type)
    {
        PlayerData.instance.UseItem(type);
        if (MainSceneScript.mode == GameMode.Stage)
            PlayerData.instance.GetScore(MainSceneScript.stageNum).itemUseCount[type]++;
        PlayerData.instance.Save();
        Data_Manager.Instance.m_TopInfo_Classic.ItemCountUpdateAll();
        Data_Manager.Instance.m_TopInfo_Stage.ItemCountUpdateAll();
    }

    /// <summary>
    /// Back to the stage list. A classic game still in play is kept to be continued.
    /// </summary>
    public void Button_MainMenu(bool isAfterAds = false)
    {
        Data_Manager.Instance.SaveGameScene();
        MainSceneScript.isDirectGame = false;
        LoadMain();
    }

    public void Button_Next(bool isAfterAds = false)
    {
        MainSceneScript.stageNum++;
        Button_Retry(isAfterAds);
    }

    /// <summary>
    /// Plays the current mode again: the stage MainSceneScript.stageNum, or a new classic game.
    /// </summary>
    public void Button_Retry(bool isAfterAds = false)
    {
        MainSceneScript.isDirectGame = true;
        LoadMain();
    }

    void LoadMain()
    {
        Data_Manager.isSceneLoading = true;
        SceneManager.LoadScene(MAIN_SCENE);
    }
}
