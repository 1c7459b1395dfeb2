/*
 * Drives the main scene: it switches between the stage-select list and the in-game view, which
 * share one scene. Awake does one-off setup, such as screen height, DPI, analytics and the
 * managers. Start waits one frame and then routes on the static mode, isDirectGame and stageNum
 * values, which outlive a scene reload. OnClassic and OnStagePlay share the
 * Data_Manager.isSceneLoading guard and open the UILoader. Its callback builds the game on result
 * 0 and marks it started on result 1. UpdateAdsHeight lifts the game UI by the banner height
 * unless ads were removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class MainSceneScript : MonoBehaviour
{
	/// <summary>
	/// Set by OnClassic, OnStagePlay and OnStage. Start only reads it when isDirectGame is true.
	/// </summary>
	public static GameMode mode
	{
		get;
		set;
	}
	//true is direct game play
	public static bool isDirectGame;
	/// <summary>
	/// Zero-based stage index replayed by Start when mode is Stage; OnStagePlay logs it as idx + 1.
	/// </summary>
	public static int stageNum;

	/// <summary>
	/// -1 means not yet captured. Since it is static, only the first Awake stores the screen height
	/// and DPI, and later scene loads reuse them.
	/// </summary>
	static public int originScreenHeight = -1;
	/// <summary>
	/// Stays -1 until UpdateAdsHeight records the canvas height. CalculateBannerHeight reads it.
	/// </summary>
	static public float canvasUIHeight = -1;

    public GameObject stageContents;
    public GameObject gameScene;
    public GameObject gameSceneUI;
    public GameObject background;
    public RectTransform canvasUI;
    public TextMeshProUGUI textCoin;
    public GameObject googleAnalytics;
	public static string stageFilename;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. UIStageItem reaches OnStagePlay through it.
    /// </summary>
    public static MainSceneScript Instance = null;

    public static bool isGameStarted = false;
	public static bool isTypeNormal;

	/// <summary>
	/// Counts Start runs across scene loads, so the loader is closed only on the first one.
	/// </summary>
	public static int playCount = 0;

	public static string workingFolder;

	#region Camera

	public Camera camGame;
	public Camera camUI;
	public Camera camBG;
	public Camera camEffect;

    #endregion

    public GameObject[] debug_objects;

    public static float dpi;

    void Awake()
	{
		
		// Any value other than "B" counts as the normal type. This decides the bundle suffix here
		// and which stage table UIStageItem reads.
		isTypeNormal = (Native_Manager.GetTypeAB() == "B") ? false : true;
		// True when no saved player data exists; Start then skips the ads check once.
		isFirst = (PlayerData.isExistData()) ? false : true;
		if (originScreenHeight == -1) {
			originScreenHeight = Screen.height;
			dpi = GetDPI ();
			LeanTween.init();
		}
        try
        {

            // Creates the analytics object only if none exists, tagging the version with A or B.
            // Any exception is swallowed, so the rest of Awake still runs.
            if (GoogleAnalyticsV4.getInstance() == null)
            {

                if (isTypeNormal)
                    googleAnalytics.GetComponent<GoogleAnalyticsV4>().bundleVersion = Application.version + "A";
                else
                    googleAnalytics.GetComponent<GoogleAnalyticsV4>().bundleVersion = Application.version + "B";
                Instantiate(googleAnalytics);
            }
        }
        catch { }

        var loom = Loom.Current;
        Ads_Manager.Instance().Init();
        UILoader.instance.Init();

        Instance = this;
        isGameStarted = false;

        InApp_Manager.Instance.Init();

        // The stage list stays hidden until Start chooses a screen.
        stageContents.SetActive(false);

        Lorvoro.BannerManager.Instance.Init();
    }

	public bool isFirst = false;

    // Use this for initialization
    IEnumerator Start()
    {
        Data_Manager.Instance.isBGMOn = PlayerPrefs.GetInt("BGM_STATE", 1) == 1 ? true : false;
        Data_Manager.Instance.isSFXOn = PlayerPrefs.GetInt("SFX_STATE", 1) == 1 ? true : false;

		// Waits one frame before touching the UI and routing.
		yield return 0;
		Data_Manager.Instance.m_WarningMove5.gameObject.SetActive(false);
		if (isFirst) {
			isFirst = false;
		} else {
			Ads_Manager.Instance().CheckAds();
		}
		UpdateAdsHeight ();
		// Clears the loading flag, so the guards in OnClassic and OnStagePlay let this first call
		// through.
		Data_Manager.isSceneLoading = false;
		// The direct-game request is consumed once; the next scene load falls back to the main
		// screen.
		if (isDirectGame) {
			isDirectGame = false;
			if (mode == GameMode.Classic) {
				Data_Manager.GA_LOG_SCREEN ("classic");
				OnClassic ();
			} else if (mode == GameMode.Stage) {
				OnStagePlay (stageNum);
			} else if (mode == GameMode.StageSelect) {
				Data_Manager.GA_LOG_SCREEN ("mainscreen");
				OnStage ();
			}
			
		} else {
			Data_Manager.GA_LOG_SCREEN ("mainscreen");
			OnStage ();
			stageContents.SetActive(true);
		}
		textCoin.text = PlayerData.instance.Coin + "";
		if (playCount == 0)
			UILoader.Close ();
		playCount++;

		Application.targetFrameRate = 60;
    }

	/// <summary>
	/// Stores canvasUIHeight before CalculateBannerHeight reads it, so the order of these steps
	/// matters.
	/// </summary>
	public void UpdateAdsHeight() {
		bool removeAds = PlayerPrefs.GetInt ("RemoveAds", 0) == 1;
		RectTransform rect = gameSceneUI.GetComponent<RectTransform> ();
		canvasUIHeight = canvasUI.sizeDelta.y;
		if (!removeAds) {
			rect.offsetMin = new Vector2 (0, CalculateBannerHeight ());
			rect.offsetMax = new Vector2 (0, 0);
		} else {
			rect.offsetMin = new Vector2 (0, 0);
			rect.offsetMax = new Vector2 (0, 0);
			Ads_Manager.Instance ().HideBannerView ();
		}
	}

    /// <summary>
    /// Waits a frame first. A selectedBgm above -1 means a custom slot, as chosen in
    /// MyBGMSettingPopup, so its data and sound set are played. Otherwise the default BGM plays.
    /// </summary>
    public IEnumerator MainMusic()
    {
        yield return 0.0f;
        Data_Manager.Instance.SetMainBGMVolume();

        Data_Manager.Instance.m_Sound_Manager.Init();

        if (PlayerData.instance.selectedBgm > -1)
        {
            Data_Manager.Instance.Cell_Count = PlayerData.instance.slots[PlayerData.instance.selectedBgm].bgmData;
            Data_Manager.Instance.m_Sound_Manager.ChangeSet((SOUND_SET)PlayerData.instance.slots[PlayerData.instance.selectedBgm].musicSet);
            Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway();
        }
        else
        {
            Data_Manager.Instance.m_Sound_Manager.PlayBGM();
        }
    }

    public void StopMainMusic()
    {
        Data_Manager.Instance.m_Sound_Manager.StopAllMusic();
        Data_Manager.Instance.m_Sound_Manager.StopBGM();
    }

    public void OnDestroy()
    {
        Instance = null;

    }

    public void OnClassic()
    {
        // Ignores taps while a load is in progress, so only one load runs at a time.
        if (Data_Manager.isSceneLoading) return;
        Data_Manager.isSceneLoading = true;

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);

        // Result 0 sets up the game behind the loader. Result 1 marks the game started and
        // releases the loading guard.
        UILoader.Open((result) => {
            if (result == 0)
            {
                Data_Manager.isSceneLoading = true;
                Ads_Manager.Instance().ShowBannerView();
                mode = GameMode.Classic;
                
                stageContents.SetActive (false);
                gameScene.SetActive(true);
                gameSceneUI.SetActive (true);
                background.SetActive(false);

                camGame.enabled = true;
				camEffect.enabled = true;

                StopMainMusic();

                Data_Manager.Instance.m_BGPanel_Manager.Init();
                Data_Manager.Instance.Init();

                Data_Manager.Instance.m_Button_Manager.Init();

                Data_Manager.Instance.m_Sound_Manager.ChangeAlbumTitle((int)(Data_Manager.Instance.m_Current_Sound_Set));

                Data_Manager.Instance.m_Game_Manager.Init();
            }else if(result == 1)
            {
                isGameStarted = true;
                Data_Manager.isSceneLoading = false;
                Data_Manager.GA_Event_Classic();
            }
        });
    }

    /// <summary>
    /// ClassicModeSelectPopup's choice: 1, 2, 3 are MAPSIZE.MAP_4x4, MAP_5x5, MAP_6x6.
    /// </summary>
    public void OnSelectClassicMode(int mapSize)
    {
        Simulator.classicMapSize = (MAPSIZE)mapSize;
        OnClassic();
    }

    public Animator classicBtnCat;

    public void OnStage()
    {
        // The trigger fires when the stored stage play count is a multiple of 3, including 0.
        Loom.QueueOnMainThread(() => {
            int stagePlayCount = PlayerPrefs.GetInt("TotalPlayTimeStage", 0);
            if (stagePlayCount % 3 == 0)
            {
                classicBtnCat.SetTrigger("open");
            }
        });
        // Counts every visit to the main menu, persisted and sent to analytics.
        int mainMenuCount = PlayerPrefs.GetInt("MainMenuCount", 0);
        mainMenuCount++;
        PlayerPrefs.SetInt("MainMenuCount", mainMenuCount);
        Data_Manager.GA_Event_MainCount(mainMenuCount);

        StartCoroutine("MainMusic");

        mode = GameMode.StageSelect;
        
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
		Data_Manager.Instance.CheckDailyReward();

        stageContents.SetActive (true);
	}
    
	public void OnStagePlay(int idx)
    {
        if (Data_Manager.isSceneLoading) return;
        Data_Manager.isSceneLoading = true;

        Data_Manager.Instance.Play_SFX (SFX.BUTTON_SOUND);
		// Five-digit, one-based name, e.g. idx 0 logs "Stage_00001".
		Data_Manager.GA_LOG_SCREEN (string.Format ("Stage_{0:D5}", idx + 1));
        UILoader.Open((result) =>
        {
            if (result == 0)
            {
                Data_Manager.isSceneLoading = true;
                Ads_Manager.Instance().ShowBannerView();
                mode = GameMode.Stage;
                stageNum = idx;

                stageContents.SetActive(false);
                gameScene.SetActive(true);
                background.SetActive(false);

				camGame.enabled = true;
				camEffect.enabled = true;

                Data_Manager.Instance.m_WarningMove5.gameObject.SetActive(true);
				StopMainMusic();

				ScoreData scoreData = PlayerData.instance.GetScore(idx);
				Data_Manager.Instance.stageLevel = 0;
				// Difficulty comes from the fail count: 0 to 2 gives level 0, 3 to 4 gives level
				// 1, and 5 or more gives level 2.
				if (scoreData.failCount >= 5)
					Data_Manager.Instance.stageLevel = 2;
				else if (scoreData.failCount >= 3)
					Data_Manager.Instance.stageLevel = 1;

				scoreData.playCount++;
				Data_Manager.GA_Event_PlayCount (scoreData.playCount);
                Data_Manager.Instance.LoadStageData();
                Data_Manager.Instance.m_BGPanel_Manager.Init();

                Data_Manager.Instance.Init();

                Data_Manager.Instance.m_Sound_Manager.ChangeSet((SOUND_SET)Data_Manager.Instance.m_StageData.musicNumber);
                Data_Manager.Instance.m_Sound_Manager.ChangeAlbumTitle(Data_Manager.Instance.m_StageData.musicNumber);
                Data_Manager.Instance.m_Button_Manager.Init();

                Data_Manager.Instance.m_Game_Manager.Init();

                gameSceneUI.SetActive (true);
            }else if(result == 1)
            {
                isGameStarted = true;
                Data_Manager.Instance.stageStartTime = Time.time;
                Data_Manager.isSceneLoading = false;
            }
        });
    }

    public void OnBackToMainMenu()
    {
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);

        stageContents.SetActive(false);
    }

	public void OnMapEditor() {
		SceneManager.LoadScene("MapEditor");
	}

	static public float GetDPI() {
		return Screen.dpi;
	}

	/// <summary>
	/// dpDevice is the screen height in dp, i.e. pixels / (dpi / 160). It picks a 32, 50 or 90 dp
	/// banner, converts that to pixels and scales it into canvas units. For example, 1920 px at 480
	/// dpi gives a factor of 3 and 640 dp, so the 50 dp tier applies: 150 px, times 1280/1920, is
	/// 100.
	/// </summary>
	static public int CalculateBannerHeight() {
		int height = 0;
		float dpDevice = originScreenHeight / (MainSceneScript.dpi / 160);
		float ratio = canvasUIHeight / originScreenHeight;
		if (dpDevice <= 400) {
			height = Mathf.RoundToInt(32 * (MainSceneScript.dpi/160) * ratio);
		} else if (dpDevice <= 720) {
			height = Mathf.RoundToInt(50 * (MainSceneScript.dpi/160) * ratio);
		} else {
			height = Mathf.RoundToInt(90 * (MainSceneScript.dpi/160) * ratio);
		}
		return height;
	}
}
