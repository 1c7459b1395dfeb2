using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's hub: game settings and game data from Resources, the state of the game being played,
/// the scene's managers and popups, coins and the analytics calls. Instance is the scene's object;
/// without one, the first use creates it.
/// </summary>
public class Data_Manager : MonoBehaviour
{
    static Data_Manager _instance;

    public static Data_Manager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GameObject("Data_Manager").AddComponent<Data_Manager>();
            return _instance;
        }
    }

    public const int MAX_STAGE = 100;
    public const int MAX_HARD_STAGE = 20;
    /// <summary>
    /// Stars per random box and per star coin reward.
    /// </summary>
    public const int STAR_INTERVAL = 10;

    /// <summary>
    /// True from a scene change or game start request until it has finished; blocks input and
    /// repeated taps.
    /// </summary>
    public static bool isSceneLoading;

    public Dictionary<string, int> gameSettingDict;
    public GameData gamedata;

    #region Managers
    public Game_Manager m_Game_Manager;
    public Sound_Manager m_Sound_Manager;
    public Button_Manager m_Button_Manager;
    public BGPanel_Manager m_BGPanel_Manager;
    public BlockCreate_Manager m_BlockCreate_Manager;
    public Particle_Manager m_Particle_Manager;
    public Mission_Manager m_Mission_Manager;
    public TopInfo m_TopInfo_Classic;
    public TopInfo m_TopInfo_Stage;
    public UIHardMode m_hardMode;
    #endregion

    #region Popups
    public CollectionGetPopup m_CollectionGetPopup;
    public DailyMissionCompletePopup dailyMissionCompletePopup;
    public ClassicModeClearPopup m_ClassicModeClearPopup;
    public GameObject m_ChancePopup;
    public GameObject m_ResultPopup;
    public GameObject m_DailyRewardPopup;
    #endregion

    #region Game screen
    public Animator m_WarningMove5;
    public TextMeshProUGUI m_GameSceneAlbumTitle;
    public Image m_GameSceneAlbumCover;
    public Transform m_CoinParent;
    public TextMeshProUGUI m_Label_GoldBoxCoin;
    public GameObject m_CoinPrefab;
    /// <summary>
    /// Stage button sprites by mode: 0 normal, 1 current stage, 2 pressed, 3 locked.
    /// </summary>
    public Sprite[] normalMode;
    public Sprite[] hardMode;
    public AudioSource m_SFXSource;
    public AudioClip[] m_SFXClips;
    #endregion

    public MENU_STATE state;
    public VIDEO_STATE videoState;

    public bool isGameOver;
    public bool isResultEnd;
    public bool cannotMove;
    public bool isBlokingAction;
    public bool isBGMOn = true;
    public bool isSFXOn = true;
    public bool isContinueGame;
    public bool isLoadGameResultOn;

    public int m_Score;
    public int m_Continue_Count;
    /// <summary>
    /// Blocks of each size on the board, 2 at index 0 to 4096 at 11; the beat layers play from it.
    /// </summary>
    public int[] Cell_Count = new int[12];
    public SOUND_SET m_Current_Sound_Set;

    /// <summary>
    /// Assist level of the stage being played: 0 by default, 1 after 3 failures, 2 after 5.
    /// </summary>
    public int stageLevel;
    public float stageStartTime;
    public StageData m_StageData;
    /// <summary>
    /// The saved classic game that Game_Manager.Init continues when isContinueGame is set.
    /// </summary>
    public GameSceneData GameSceneData;

    /// <summary>
    /// How many of each block were made in classic mode, kept with the player.
    /// </summary>
    public int[] m_GetNumCell
    {
        get { return PlayerData.instance.numCell; }
    }

    [Serializable]
    class GameSettings
    {
        public ExtraItem[] items;
    }

    void Awake()
    {
        _instance = this;
        LoadData();
    }

    void LoadData()
    {
        gameSettingDict = new Dictionary<string, int>();
        foreach (var item in JsonUtility.FromJson<GameSettings>(Resources.Load<TextAsset>("settings").text).items)
            gameSettingDict[item.key] = item.value;

        gamedata = JsonUtility.FromJson<GameData>(Resources.Load<TextAsset>("gamedata").text);
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("stages").text, gamedata);
    }

    /// <summary>
    /// The stage MainSceneScript.stageNum of the current mode and type.
    /// </summary>
    public void LoadStageData()
    {
        StageData[] table;
        if (PlayerData.instance.isHardMode)
            table = gamedata.stageInfoDataHard;
        else
            table = MainSceneScript.isTypeNormal ? gamedata.stageInfoData : gamedata.stageInfoDataB;
        m_StageData = table[MainSceneScript.stageNum];
    }

    /// <summary>
    /// Resets the state for a new game, counts the games played and picks up a saved classic game.
    /// Runs after BGPanel_Manager.Init and before Game_Manager.Init.
    /// </summary>
    public void Init()
    {
        state = MENU_STATE.NONE;
        isGameOver = false;
        isResultEnd = false;
        isBlokingAction = false;
        m_Score = 0;
        m_Continue_Count = 0;
        Cell_Count = new int[12];

        PlayerPrefs.SetInt("TotalPlayTime", PlayerPrefs.GetInt("TotalPlayTime", 0) + 1);
        isContinueGame = false;
        if (MainSceneScript.mode == GameMode.Stage)
        {
            PlayerPrefs.SetInt("TotalPlayTimeStage", PlayerPrefs.GetInt("TotalPlayTimeStage", 0) + 1);
        }
        else
        {
            string saved = PlayerPrefs.GetString("GameSceneData", string.Empty);
            PlayerPrefs.DeleteKey("GameSceneData");
            if (saved != string.Empty)
            {
                GameSceneData = JsonUtility.FromJson<GameSceneData>(saved);
                isContinueGame = GameSceneData.mapSize == Simulator.classicMapSize;
                if (isContinueGame)
                    m_Score = GameSceneData.score;
            }
        }

        if (MainSceneScript.mode == GameMode.Stage)
            m_Current_Sound_Set = (SOUND_SET)m_StageData.musicNumber;
        else
            m_Current_Sound_Set = (SOUND_SET)PlayerPrefs.GetInt("SELECTED_BEAT", 0);
        m_Sound_Manager.Init();

        m_TopInfo_Classic.gameObject.SetActive(MainSceneScript.mode == GameMode.Classic);
        m_TopInfo_Stage.gameObject.SetActive(MainSceneScript.mode == GameMode.Stage);
        (MainSceneScript.mode == GameMode.Classic ? m_TopInfo_Classic : m_TopInfo_Stage).Init();
    }

    /// <summary>
    /// Keeps a classic game in progress so the next classic start continues it.
    /// </summary>
    public void SaveGameScene()
    {
        if (MainSceneScript.mode != GameMode.Classic || isGameOver || m_Game_Manager.currentSimulator == null)
            return;
        PlayerPrefs.SetString("GameSceneData", JsonUtility.ToJson(new GameSceneData(m_Game_Manager.currentSimulator, m_Score)));
    }

    public void SetMainBGMVolume()
    {
        float volume = isBGMOn ? 1f : 0f;
        m_Sound_Manager.m_MainBGM.volume = volume;
        m_Sound_Manager.m_HardBGM.volume = volume;
    }

    public void Play_SFX(SFX sfx)
    {
        if (isSFXOn)
            m_SFXSource.PlayOneShot(m_SFXClips[(int)sfx]);
    }

    /// <summary>
    /// Index of a block number in Cell_Count and numCell: 2 gives 0, 4096 gives 11, -1 otherwise.
    /// </summary>
    static int CellIndex(int blockNum)
    {
        for (int i = 0; i < 12; i++)
        {
            if (2 << i == blockNum)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// A block left the board: its size's count drops, and its beat layer stops when none is left.
    /// </summary>
    public void BeatSoundRemove(int blockNum)
    {
        int idx = CellIndex(blockNum);
        if (idx < 0 || Cell_Count[idx] == 0)
            return;
        Cell_Count[idx]--;
        if (Cell_Count[idx] == 0)
            m_Sound_Manager.StopBeatSound(idx);
    }

    /// <summary>
    /// Counts a block made in classic mode for the collection; the first 2048 and 4096 open the
    /// larger boards.
    /// </summary>
    public void PlusCellGetNum(int blockNum)
    {
        int idx = CellIndex(blockNum);
        if (idx < 0)
            return;
        int[] numCell = PlayerData.instance.numCell;
        if (numCell[idx] == 0 && (blockNum == 2048 || blockNum == 4096))
            m_ClassicModeClearPopup.Open(blockNum);
        numCell[idx]++;
        PlayerData.instance.Save();
    }

    public bool CheckSuperCellNumber(int blockNum)
    {
        return CellIndex(blockNum) > -1;
    }

    /// <summary>
    /// No move is left. A classic game records its score first (the last move's points, still
    /// queued for the redraw, counted now); either mode then offers the continue popup.
    /// </summary>
    public void GameOver()
    {
        isGameOver = true;
        ActionSet.RunDirectAction();
        if (MainSceneScript.mode == GameMode.Classic)
        {
            if (m_Score > PlayerPrefs.GetInt("HighScore", 0))
                PlayerPrefs.SetInt("HighScore", m_Score);
            m_Game_Manager.CheckScoreAchivement();
            m_Mission_Manager.OnClear = (data) => { dailyMissionCompletePopup.Open(data); };
            m_Mission_Manager.ReportMission(0, m_Score);
            m_Mission_Manager.OnClear = null;
        }
        else
        {
            PlayerData.instance.GetScore(MainSceneScript.stageNum).failCount++;
            PlayerData.instance.Save();
        }
        state = MENU_STATE.CONTINUE;
        m_ChancePopup.SetActive(true);
    }

    public void OpenResult()
    {
        state = MENU_STATE.RESULT;
        m_ResultPopup.SetActive(true);
    }

    /// <summary>
    /// The cleared stage's final score shows on the top info before the result opens.
    /// </summary>
    public void GameOverMoveScoreAnim()
    {
        m_TopInfo_Stage.UpdateScore();
    }

    public bool CanBeShowDailyReward()
    {
        return DateTime.FromBinary(PlayerData.instance.lastDailyRewardDate) < DateTime.Today;
    }

    public void CheckDailyReward()
    {
        if (CanBeShowDailyReward())
            m_DailyRewardPopup.SetActive(true);
    }

    public void AddCoin(int coin)
    {
        AddCoinData(coin);
        UpdateCoinLabel();
    }

    /// <summary>
    /// Adds the coins to the save only; the labels follow when the flying coins arrive.
    /// </summary>
    public void AddCoinData(int coin)
    {
        PlayerData.instance.Coin += coin;
    }

    void UpdateCoinLabel()
    {
        if (MainSceneScript.Instance != null)
            MainSceneScript.Instance.textCoin.text = PlayerData.instance.coin.ToString();
    }

    /// <summary>
    /// Coins fly from the screen centre to the main screen's coin label.
    /// </summary>
    public void GetCoinMainScreen(int coin, int count)
    {
        StartCoroutine(CoinFlyCo(count, Vector3.zero, MainSceneScript.Instance.textCoin.transform.position, m_CoinParent, false));
    }

    /// <summary>
    /// Coins fly from startPos (local to parent) to endPos; on arrival the coin label, or the gold
    /// box label for isGoldBox, shows the player's coins.
    /// </summary>
    public void CoinFly(int coin, Vector3 startPos, Vector3 endPos, Transform parent, bool isGoldBox)
    {
        StartCoroutine(CoinFlyCo(Mathf.Clamp(coin / 10, 1, 10), startPos, endPos, parent, isGoldBox));
    }

    IEnumerator CoinFlyCo(int count, Vector3 startPos, Vector3 endPos, Transform parent, bool isGoldBox)
    {
        var coins = new List<Transform>();
        for (int i = 0; i < count; i++)
        {
            var coin = Instantiate(m_CoinPrefab, parent).transform;
            coin.localPosition = startPos;
            coins.Add(coin);
        }
        Vector3 from = coins[0].position;
        for (float t = 0; t < 1f; t += Time.deltaTime)
        {
            foreach (var coin in coins)
                coin.position = Vector3.Lerp(from, endPos, t);
            yield return null;
        }
        foreach (var coin in coins)
            Destroy(coin.gameObject);
        if (isGoldBox)
            m_Label_GoldBoxCoin.text = PlayerData.instance.coin.ToString();
        else
            UpdateCoinLabel();
    }

    #region Analytics
    public static void FBLog(string eventName)
    {
        Debug.Log("Analytics: " + eventName);
    }

    public static void GA_LOG_SCREEN(string screen)
    {
        FBLog("screen " + screen);
    }

    public static void GA_Event_Classic()
    {
        FBLog("classic");
    }

    public static void GA_Event_MainCount(int count)
    {
        FBLog("main_count " + count);
    }

    public static void GA_Event_PlayCount(int count)
    {
        FBLog("play_count " + count);
    }

    public static void GA_Event_UseItem(string item, int count, int playCount)
    {
        FBLog("use_item " + item + " " + count + " " + playCount);
    }

    public static void GA_Event_PlayTime(long time)
    {
        FBLog("play_time " + time);
    }

    public static void GA_Event_ClearTime(long time, int clearCount)
    {
        FBLog("clear_time " + time + " " + clearCount);
    }

    public static void GA_Event_Clear(int star, int score, int moveLeft)
    {
        FBLog("clear " + star + " " + score + " " + moveLeft);
    }

    public static void GA_Event_Continue()
    {
        FBLog("continue");
    }

    public static void GA_Event_Open5x5()
    {
        FBLog("open_5x5");
    }

    public static void GA_Event_Open6x6()
    {
        FBLog("open_6x6");
    }
    #endregion
}
