/*
 * Runs the stage-clear result screen. On enable it records clear statistics and analytics, rates
 * the run at one to three stars against the stage thresholds, and starts two coroutines: one
 * quiets the music and the board, and the other awards stars and coins, saves progress, then
 * animates each newly earned star into the total. Star milestones drive a nine-slot reward strip
 * (MoveReward) and the random box gauge (UpdateRandomBox), both positioned relative to
 * oldTotalStar, which OnEnable captures before ClearAnimation raises the player's total. The three
 * navigation handlers share one flow: guard on the scene-loading flag, offer the rating window
 * once, then the hard mode unlock popup, then possibly an interstitial ad, and finally the
 * matching Button_Manager action.
 */
using Lean.Localization;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResultStagePopup : MonoBehaviour
{
    public TextMeshProUGUI m_score;
    public TextMeshProUGUI m_stage;
    public TextMeshProUGUI m_gold;
    public TextMeshProUGUI m_totalstar;
    public TextMeshProUGUI m_debugMoveLeft;
    public Image[] m_star;
    public Button nextBtn;
    public RatePopup m_Rate_Window;
    public Sound_Manager m_Sound_Manager;
    public Animator clearStarAnim1;
    public Animator clearStarAnim2;
    public Animator clearStarAnim3;
    public Animator bonusStarAnim;
    public Animator[] moveStarAnim;
    public Animator rewardCoin200Anim;
    public Animator rewardCoin1000Anim;
    public Image[] moveStar;
    public Image mainStar;
    public starFxController starController;
    public GameObject[] rewardIcons;
    public Image[] rewardStars;
    public Sprite sprReward200;
    public Sprite sprReward1000;
    public GameObject dailyButton;

    /// <summary>
    /// Animator on this popup; ClearAnimation waits for its layer 0 to reach the "End" state before
    /// playing any star effects.
    /// </summary>
    private Animator thisAnimator;

    private bool isShowRatingWindow;

    /// <summary>
    /// Player's total stars as captured in OnEnable, before ClearAnimation adds this clear's new
    /// stars; the reward strip, the random box and the milestone coin loop all count up from it.
    /// </summary>
    int oldTotalStar;

    /// <summary>
    /// Coins earned by this clear and shown in m_gold; reset to 0 on enable and raised by 10 when
    /// the stage had no stars stored.
    /// </summary>
    private int getCoins;

    /// <summary>
    /// Read once from game settings; ClearAnimation pays GOLD_STAR_50 at star totals divisible by
    /// 50 and GOLD_STAR_10 at other milestone totals.
    /// </summary>
    private int rewardGold_10;
    private int rewardGold_50;
    [Header("Random Box")]
    public TextMeshProUGUI randomBoxStarCount;
    public Image randomBoxGauge;
    public TextMeshProUGUI randomBoxCount;
    public Button btnRandomBoxOpen;
    public Animator randomBoxAnim;

    /// <summary>
    /// Set when the player opens the random box from this screen, after which ShowRandomBox no
    /// longer offers it.
    /// </summary>
    private bool randomboxOpend;
    void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        rewardGold_10 = Data_Manager.Instance.gameSettingDict["GOLD_STAR_10"];
        rewardGold_50 = Data_Manager.Instance.gameSettingDict["GOLD_STAR_50"];
    }

    void OnEnable() 
    {
        // stageLevel 0, 1 and 2 map to HARD, NORMAL and EASY; any other level leaves the
        // difficulty in the debug label empty.
        string difficulty = string.Empty;
        if (Data_Manager.Instance.stageLevel == 0)
        {
            difficulty = "HARD";
        }
        else if (Data_Manager.Instance.stageLevel == 1)
        {
            difficulty = "NORMAL";
        }
        else if (Data_Manager.Instance.stageLevel == 2)
        {
            difficulty = "EASY";
        }

        ScoreData curScore = PlayerData.instance.GetScore(MainSceneScript.stageNum);
        // Elapsed seconds since the stage started, truncated to a whole number; for example, 95.8
        // s becomes 95, and that is added to both play-time totals.
        long clearTime = (long)(Time.time - Data_Manager.Instance.stageStartTime);
        curScore.totalPlayTime += clearTime;
        curScore.clearPlayTime += clearTime;
        curScore.clearCount++;
        //GA
        Data_Manager.GA_Event_UseItem("Shuffle", curScore.itemUseCount[0], curScore.playCount);
        Data_Manager.GA_Event_UseItem("Move", curScore.itemUseCount[3], curScore.playCount);
        Data_Manager.GA_Event_UseItem("Hammer", curScore.itemUseCount[4], curScore.playCount);
        Data_Manager.GA_Event_PlayTime(curScore.totalPlayTime);
        Data_Manager.GA_Event_ClearTime(clearTime, curScore.clearCount);

        var moveLeft = Data_Manager.Instance.m_Game_Manager.GetLeftMove();

        m_debugMoveLeft.text = "남은이동수 : " + moveLeft.ToString() + " : " + difficulty;

        // Thresholds are checked from the highest down, so the first one met wins: at or above
        // clearStar3 gives 3, at or above clearStar2 gives 2, and any lower score keeps the
        // starting value of 1.
        int star = 1;
        if (Data_Manager.Instance.m_StageData.clearStar3 <= Data_Manager.Instance.m_Score)
        {
            star = 3;
        }
        else if (Data_Manager.Instance.m_StageData.clearStar2 <= Data_Manager.Instance.m_Score)
        {
            star = 2;
        }
        else if (Data_Manager.Instance.m_StageData.clearScore <= Data_Manager.Instance.m_Score)
        {
            star = 1;
        }
        Data_Manager.GA_Event_Clear(star, Data_Manager.Instance.m_Score, moveLeft);
        Data_Manager.GA_Event_Continue();

        // Must be captured here, before ClearAnimation raises totalStar, because every star
        // animation and strip update counts up from this value.
        oldTotalStar = PlayerData.instance.totalStar;
        isShowRatingWindow = false;

        m_totalstar.text =  PlayerData.instance.totalStar.ToString();
        // Draws the strip and the gauge at the pre-clear total; ClearAnimation then advances both
        // one star at a time.
        MoveReward(0);
        UpdateRandomBox(oldTotalStar);

        // Stage numbers are zero-based, so Next is disabled on the last stage of whichever mode is
        // active.
        if (PlayerData.instance.isHardMode)
        {
            if (MainSceneScript.stageNum == Data_Manager.MAX_HARD_STAGE - 1)
            {
                nextBtn.interactable = false;
            }
        }
        else if (MainSceneScript.stageNum == Data_Manager.MAX_STAGE - 1)
        {
            nextBtn.interactable = false;
        }

        // Both PlayerPrefs counters go up once per result screen; the incremented StageClear value
        // decides the rating prompt below.
        PlayerPrefs.SetInt("BeatChangeGuideCount", PlayerPrefs.GetInt("BeatChangeGuideCount", 0) + 1);
        int stageClearCount = PlayerPrefs.GetInt("StageClear", 0);
        PlayerPrefs.SetInt("StageClear", ++stageClearCount);

        Data_Manager.Instance.Play_SFX(SFX.RESULT_SOUND);
        Data_Manager.Instance.state = MENU_STATE.RESULT;

        // Counts the score label up from 0 to the final score over 2.5 seconds with ease-in-out,
        // truncating each frame's value to an integer.
        LeanTween.value(0, Data_Manager.Instance.m_Score, 2.5f).setEase(LeanTweenType.easeInOutQuad).setOnUpdate((float v)=>
        {
            m_score.text = ((int)v).ToString();
        });
        
        getCoins = 0;
        m_gold.text = string.Empty + getCoins;

        if(!Data_Manager.Instance.isLoadGameResultOn)
        {
            Data_Manager.Instance.AddCoin(getCoins);
        }
        
        m_stage.text = LeanLocalization.GetTranslation("COMMON_04").Text + " " + (MainSceneScript.stageNum + 1);

        // Both coroutines start in the same frame: StopMusic works on the board while
        // ClearAnimation saves progress and then waits for the popup animator.
        StartCoroutine(StopMusic());
        StartCoroutine(ClearAnimation(star));

        // Flags a rating prompt on every tenth clear counted in StageClear (10, 20, ...), unless
        // rating is marked complete or was ignored three or more times; the window itself opens
        // only when a navigation button calls ShowRating.
        if (stageClearCount % 10 == 0 && PlayerPrefs.GetInt("RateComplete",0) == 0 && PlayerPrefs.GetInt("RateIgnore", 0) < 3 && stageClearCount > 0)
        {
            isShowRatingWindow = true;
        }

        Native_Manager.Instance.ReportBestStage(MainSceneScript.stageNum + 1);

        dailyButton.SetActive(false);
    }

    /// <summary>
    /// The total is passed in so RewardStar can step the gauge through intermediate totals. Unspent
    /// stars are that total minus usedStar; for example, with an interval of 10 and 25 unspent, the
    /// label reads "25/10", the gauge is clamped full, the count reads 2 and the open button is
    /// enabled.
    /// </summary>
    public void UpdateRandomBox(int star)
    {
        var unspentStar = star - PlayerData.instance.usedStar;
        var rewardItemCnt = unspentStar / Data_Manager.STAR_INTERVAL;
        randomBoxStarCount.text = unspentStar + "/" + Data_Manager.STAR_INTERVAL;
        randomBoxGauge.fillAmount = Mathf.Clamp01((float)unspentStar / Data_Manager.STAR_INTERVAL);
        randomBoxCount.text = rewardItemCnt.ToString();

        if (unspentStar >= Data_Manager.STAR_INTERVAL)
        {
            btnRandomBoxOpen.interactable = true;
            randomBoxAnim.SetTrigger("get");
        }
        else
        {
            btnRandomBoxOpen.interactable = false;
            randomBoxAnim.SetTrigger("off");
        }
    }

    /// <summary>
    /// Stops sound, waits half a second, stops every board panel's animation and sets it smiling,
    /// then resumes sound after another half second.
    /// </summary>
    IEnumerator StopMusic()
    {
        m_Sound_Manager.SetStop(true);
        yield return new WaitForSeconds(0.5f);

        var pcount = Data_Manager.Instance.m_BlockCreate_Manager.m_Panel_List.Count;
        for (int d = 0; d < pcount; d++)
        {
            Data_Manager.Instance.m_BlockCreate_Manager.m_Panel_List[d].StopAnimation();
            Data_Manager.Instance.m_BlockCreate_Manager.m_Panel_List[d].SetEmotionSmile();
        }

        yield return new WaitForSeconds(0.5f);
        m_Sound_Manager.SetStop(false);
    }
    /// <summary>
    /// All bookkeeping runs before the first yield: first-clear coins, best star and score, the
    /// total star gain, milestone coins, then Save and UpdateLastOpenLevel. Only after that does it
    /// wait for the popup animator and play the star sequence.
    /// </summary>
    IEnumerator ClearAnimation(int star)
    {
        var score = PlayerData.instance.GetScore(MainSceneScript.stageNum);
        
        // A stored star count of 0 earns this clear 10 extra coins.
        if (score.star == 0)
        {
            getCoins += 10;
            m_gold.text = string.Empty + getCoins;
        }

        int oldStar = score.star;
        // Only improvements count: a 3-star clear on a stage stored at 1 star adds 2 to totalStar
        // and stores 3, while a worse run adds nothing but still keeps the better of the two
        // scores.
        if (star > score.star)
        {
            PlayerData.instance.totalStar += (star - score.star);
        }
        score.star = Mathf.Max(star, score.star);
        score.score = Mathf.Max(Data_Manager.Instance.m_Score, score.score);

        // Pays coins for each milestone crossed between the old and new totals; for example, with
        // an interval of 10, going from 18 to 21 visits 19, 20 and 21 and pays GOLD_STAR_10 once,
        // for 20.
        for (var i = oldTotalStar+1; i <= PlayerData.instance.totalStar; ++i)
        {
            if (i % Data_Manager.STAR_INTERVAL == 0 && i > 0)
            {
                int rewardGold = i % 50 == 0 ? rewardGold_50 : rewardGold_10;
                Data_Manager.Instance.AddCoin(rewardGold);
            }
        }
        Data_Manager.Instance.AddCoin(getCoins);

        PlayerData.instance.Save();
        PlayerData.instance.UpdateLastOpenLevel();

        // Star effects start only once the popup's own animator reports the End state on layer 0.
        yield return new WaitUntil(()=> { return thisAnimator.GetCurrentAnimatorStateInfo(0).IsName("End"); });

        bonusStarAnim.gameObject.SetActive(true);

        // star is at least 1, so the first star always animates; each trigger is followed by one
        // frame and then a 0.4 s pause.
        if (star > 0)
        {
            clearStarAnim1.SetTrigger("star" + 1);
            yield return 0;

            yield return new WaitForSeconds(0.4f);
        }
        if (star > 1)
        {
            clearStarAnim2.SetTrigger("star" + 2);
            yield return 0;

            yield return new WaitForSeconds(0.4f);
        }
        if (star > 2)
        {
            clearStarAnim3.SetTrigger("star" + 3);
            yield return 0;

            yield return new WaitForSeconds(0.4f);
        }

        // Each newly earned star flies to the total in turn. For example, oldStar 1 and star 3
        // give bonusStar 2, which moves the stars numbered 2 and 3 and sets the total text to
        // oldTotalStar+1 and then oldTotalStar+2.
        if (oldStar < star)
        {
            int bonusStar = star - oldStar;

            if (bonusStar > 0)
            {
                yield return StartCoroutine(MoveStarToTop(oldStar + 1));
                m_totalstar.text = "x " + (oldTotalStar + 1).ToString();
                yield return StartCoroutine(RewardStar(oldTotalStar + 1));
            }
            if (bonusStar > 1)
            {
                // Before the second and third new star, the main star is reset to white and the
                // strip is redrawn one or two stars further along, with slot 4's icon hidden.
                mainStar.color = Color.white;
                yield return StartCoroutine(MoveStartToLeft(0));
                MoveReward(0, true);
                yield return StartCoroutine(MoveStarToTop(oldStar + 2));
                m_totalstar.text = "x " + (oldTotalStar + 2).ToString();
                yield return StartCoroutine(RewardStar(oldTotalStar + 2));
            }
            if (bonusStar > 2)
            {
                mainStar.color = Color.white;
                MoveReward(1, true);
                yield return StartCoroutine(MoveStartToLeft(1));
                MoveReward(1, true);
                yield return StartCoroutine(MoveStarToTop(oldStar + 3));
                m_totalstar.text = "x " + (oldTotalStar + 3).ToString();
                yield return StartCoroutine(RewardStar(oldTotalStar + 3));
            }
        }

        yield return 0;
        // Marks the result sequence as finished for code that polls this flag.
        Data_Manager.Instance.isResultEnd = true;
    }

    

    /// <summary>
    /// Lays out a nine-slot reward strip centred on the current total (slot 4 is newTotalStar-1).
    /// A slot shows a reward icon only for a milestone still ahead, and its star only for
    /// non-negative positions.
    /// </summary>
    void MoveReward(int addStar, bool mainRewardOff = false)
    {
        // Icon slot i tests the total newTotalStar-3+i, while star slot i tests newTotalStar-4+i;
        // for example, newTotalStar 1 disables the stars in slots 0 to 2 (positions -3 to -1).
        var newTotalStar = oldTotalStar + addStar;

        for (var i = 0; i < 9; ++i)
        {
            // The "> newTotalStar" check means already reached milestones never show an icon.
            if ((newTotalStar - 3 + i ) % Data_Manager.STAR_INTERVAL == 0 && newTotalStar - 3 + i > 0 && newTotalStar - 3 + i > newTotalStar)
            {
                rewardIcons[i].SetActive(true);

            }
            else
            {
                rewardIcons[i].SetActive(false);
            }

            if(newTotalStar - 4 + i >= 0)
            {
                rewardStars[i].enabled = true;
            }
            else
            {
                rewardStars[i].enabled = false;
            }
        }

        // Hides the centre icon so a milestone being animated is not drawn twice.
        if(mainRewardOff)
        {
            rewardIcons[4].SetActive(false);
        }
    }


    /// <summary>
    /// Fires the bonus star's move trigger, hides moveStar[idx] and allows 0.2 s; ClearAnimation
    /// passes 0 before the second new star and 1 before the third.
    /// </summary>
    IEnumerator MoveStartToLeft(int idx)
    {
        bonusStarAnim.SetTrigger("move");
        moveStar[idx].enabled = false;
        yield return 0;

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// idx is a one-based star number: it shows moveStar[idx-1], fires "move1" to "move3" on the
    /// matching animator, skips a frame so the trigger takes effect, then waits for End.
    /// </summary>
    IEnumerator MoveStarToTop(int idx)
    {
        moveStar[idx - 1].enabled = true;

        moveStarAnim[idx - 1].SetTrigger("move" + (idx));
        yield return 0;

        yield return new WaitUntil(() => { return moveStarAnim[idx - 1].GetCurrentAnimatorStateInfo(0).IsName("End"); });
    }

    /// <summary>
    /// Steps the gauge to curTotalStar. When that total is a multiple of the interval, it hides
    /// strip icons 4 and 5, plays the coin animation until End, and then bursts particles at the
    /// gold label.
    /// </summary>
    IEnumerator RewardStar(int curTotalStar)
    {
        UpdateRandomBox(curTotalStar);

        if (curTotalStar % Data_Manager.STAR_INTERVAL == 0)
        {
            rewardIcons[5].SetActive(false);
            rewardIcons[4].SetActive(false);

            rewardCoin1000Anim.gameObject.SetActive(true);
            rewardCoin1000Anim.SetTrigger("move");
            yield return 0;

            yield return new WaitUntil(() => { return rewardCoin1000Anim.GetCurrentAnimatorStateInfo(0).IsName("End"); });

            rewardCoin1000Anim.gameObject.SetActive(false);
            Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.STARGOLDBONUS, m_gold.transform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot, true);
        }
    }

    /// <summary>
    /// Uses the live total, which ClearAnimation has already raised, and opens the gift popup only
    /// when at least one full interval of unspent stars exists.
    /// </summary>
    public void OpenRandomBox()
    {
        var unspentStar = PlayerData.instance.totalStar - PlayerData.instance.usedStar;
        var rewardItemCnt = unspentStar / Data_Manager.STAR_INTERVAL;

        if(rewardItemCnt > 0)
        {
            Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
            randomboxOpend = true;
            Data_Manager.Instance.m_Button_Manager.m_RandomGiftPopup.SetActive(true);
        }
    }

    /// <summary>
    /// Steps by 21 every 0.01 s and then writes the exact score, so any overshoot on the last step
    /// is corrected.
    /// </summary>
    IEnumerator ScoreAnimation(int score)
    {
        int currentScore = 0;
        while(currentScore < score)
        {
            currentScore += 21;
            m_score.text = currentScore + string.Empty;
            yield return new WaitForSeconds(0.01f);
        }
        m_score.text = score + string.Empty;
    }

    public void OpenDailyReward()
    {
        dailyButton.gameObject.SetActive(false);
        Data_Manager.Instance.CheckDailyReward();
    }

    /// <summary>
    /// Main-menu navigation; unlike Next and Retry, an interstitial may show on any play count
    /// above 4.
    /// </summary>
    public void GotoMain()
    {
        // Blocks repeated taps while a scene change is pending; the rating branch and the
        // hard-mode decline callback clear the flag again.
        if (Data_Manager.isSceneLoading)
            return;

        Data_Manager.isSceneLoading = true;

        Data_Manager.Instance.m_Sound_Manager.SetStop(true);


        int totalPlayCount = PlayerPrefs.GetInt("TotalPlayTime", 0);
        bool removeAds = PlayerPrefs.GetInt("RemoveAds",0) == 1;
        bool showAds = totalPlayCount > 4;

        // The rating window receives the menu action to run when it completes, and this popup
        // hides itself meanwhile.
        if (ShowRating(Data_Manager.Instance.m_Button_Manager.Button_MainMenu))
        {
            gameObject.SetActive(false);
            Data_Manager.isSceneLoading = false;
        }
        else
        {
            //하드모드 오픈 기준 체크
            if (Data_Manager.Instance.m_hardMode.CheckOpen())
            {
                // Accepting the unlock popup sets the hard mode flag and goes to the main menu;
                // declining only releases the loading guard.
                Data_Manager.Instance.m_hardMode.hardModeOpenPopup.GetComponent<BasicPopup>().OnAccept = () =>
                {
                    UIHardMode.IsHardmodeAction = true;
                    Data_Manager.Instance.m_Button_Manager.Button_MainMenu();
                };

                Data_Manager.Instance.m_hardMode.hardModeOpenPopup.GetComponent<BasicPopup>().OnNo = () =>
                {
                    Data_Manager.isSceneLoading = false;
                };
                Data_Manager.Instance.m_hardMode.hardModeOpenPopup.SetActive(true);
            }
            else
            {
                if (Ads_Manager.Instance().IsInterstitialLoaded() && !removeAds && showAds)
                {
                    // The callback clears itself before navigating, so a later interstitial does
                    // not rerun this navigation.
                    Ads_Manager.Instance().OnInterstitialAdClose = () =>
                    {
                        Ads_Manager.Instance().OnInterstitialAdClose = null;
                        Data_Manager.Instance.m_Button_Manager.Button_MainMenu(true);
                    };
                    Ads_Manager.Instance().showResultAds();
                }
                else
                {
                    Data_Manager.Instance.m_Button_Manager.Button_MainMenu();
                }
            }
        }
    }

    public void GotoNext()
    {
        if (Data_Manager.isSceneLoading)
        {
            return;
        }
        Data_Manager.isSceneLoading = true;

        Data_Manager.Instance.m_Sound_Manager.SetStop(true);


        int totalPlayCount = PlayerPrefs.GetInt("TotalPlayTime", 0);
        bool removeAds = PlayerPrefs.GetInt("RemoveAds", 0) == 1;
        // Interstitials here only on play counts 5, 8, 11 and so on, where (count-5) is divisible
        // by 3.
        bool showAds = totalPlayCount > 4 && (totalPlayCount-5)%3 == 0;


        if (ShowRating(Data_Manager.Instance.m_Button_Manager.Button_Next))
        {
            Data_Manager.isSceneLoading = false;
            gameObject.SetActive(false);
        }
        else 
        { 
            //하드모드 오픈 기준 체크
                if (Data_Manager.Instance.m_hardMode.CheckOpen())
            {
                // Accepting the unlock popup goes to the main menu here as well, not to the next
                // stage.
                Data_Manager.Instance.m_hardMode.hardModeOpenPopup.GetComponent<BasicPopup>().OnAccept = () =>
                {
                    UIHardMode.IsHardmodeAction = true;
                    Data_Manager.Instance.m_Button_Manager.Button_MainMenu();
                };

                Data_Manager.Instance.m_hardMode.hardModeOpenPopup.GetComponent<BasicPopup>().OnNo = () =>
                {
                    Data_Manager.isSceneLoading = false;
                };
                Data_Manager.Instance.m_hardMode.hardModeOpenPopup.SetActive(true);
            }
            else
            {
                if (showAds && Ads_Manager.Instance().IsInterstitialLoaded() && !removeAds)
                {
                    Ads_Manager.Instance().OnInterstitialAdClose = () =>
                    {
                        Ads_Manager.Instance().OnInterstitialAdClose = null;
                        Data_Manager.Instance.m_Button_Manager.Button_Next(true);
                    };
                    Ads_Manager.Instance().showResultAds();
                }
                else
                {
                    Data_Manager.Instance.m_Button_Manager.Button_Next();
                }
            }
        }
    }
    
    public void GotoRetry()
    {
        if (Data_Manager.isSceneLoading)
            return;

        Data_Manager.isSceneLoading = true;

        Data_Manager.Instance.m_Sound_Manager.SetStop(true);


        int totalPlayCount = PlayerPrefs.GetInt("TotalPlayTime", 0);
        bool removeAds = PlayerPrefs.GetInt("RemoveAds", 0) == 1;
        // Same ad cadence as GotoNext: counts 5, 8, 11 and so on.
        bool showAds = totalPlayCount > 4 && (totalPlayCount - 5) % 3 == 0;

        if (ShowRating(Data_Manager.Instance.m_Button_Manager.Button_Retry))
        {
            Data_Manager.isSceneLoading = false;
            gameObject.SetActive(false);
        }
        else 
        { 
            //하드모드 오픈 기준 체크
                if (Data_Manager.Instance.m_hardMode.CheckOpen())
            {
                Data_Manager.Instance.m_hardMode.hardModeOpenPopup.GetComponent<BasicPopup>().OnAccept = () =>
                {
                    UIHardMode.IsHardmodeAction = true;
                    Data_Manager.Instance.m_Button_Manager.Button_MainMenu();
                };

                Data_Manager.Instance.m_hardMode.hardModeOpenPopup.GetComponent<BasicPopup>().OnNo = () =>
                {
                    Data_Manager.isSceneLoading = false;
                };
                Data_Manager.Instance.m_hardMode.hardModeOpenPopup.SetActive(true);
            }
            else
            {
                if (showAds && Ads_Manager.Instance().IsInterstitialLoaded() && !removeAds)
                {
                    Ads_Manager.Instance().OnInterstitialAdClose = () =>
                    {
                        Ads_Manager.Instance().OnInterstitialAdClose = null;
                        Data_Manager.Instance.m_Button_Manager.Button_Retry(true);
                    };
                    Ads_Manager.Instance().showResultAds();
                }
                else
                {
                    Data_Manager.Instance.m_Button_Manager.Button_Retry();
                }
            }
        }
    }

    /// <summary>
    /// Offers the box when this clear crossed an interval boundary and it was not opened here
    /// already; for example, with an interval of 10, 18→21 compares 1 &lt; 2 and returns true. The
    /// popup's onClose receives oncomplete, and a false return lets the caller carry on.
    /// </summary>
    public bool ShowRandomBox(System.Action<bool> oncomplete)
    {
        if (!randomboxOpend && oldTotalStar / Data_Manager.STAR_INTERVAL < PlayerData.instance.totalStar / Data_Manager.STAR_INTERVAL)
        {
            RandomBoxPopup randomBox = Data_Manager.Instance.m_Button_Manager.m_RandomGiftPopup.GetComponent<RandomBoxPopup>();
            randomBox.onClose = oncomplete;
            Data_Manager.Instance.m_Button_Manager.m_RandomGiftPopup.SetActive(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the rating window at most once per enable, handing it the navigation action to run on
    /// completion; the true return tells the caller to stop its own navigation.
    /// </summary>
    public bool ShowRating(System.Action<bool> complete)
    {
        if (isShowRatingWindow)
        {
            m_Rate_Window.onComplete = complete;
            isShowRatingWindow = false;
            m_Rate_Window.gameObject.SetActive(true);
            return true;
        }

        return false;
    }
}
