/*
 * Runs the daily login reward popup: it picks the day's gold from seven GOLD_DAILY settings, shows
 * one of three bonus layouts and offers a rewarded ad to double the gold. Close grants the coins,
 * advances the day counter and restores the menu state. It then plays the close animation and
 * optionally schedules a local notification for the next day. CloseTransition waits for the
 * animator to reach End before deactivating and firing onCloseComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;
using TMPro;
using UnityEngine.SceneManagement;

public class DailyRewardPopup : MonoBehaviour
{
    public GameObject[] bonusType;
    public Button buttonGetAdview;

    public RectTransform btnGet;

    public System.Action onCloseComplete;

    int[] getCoinNumArray;
    Animator animator;

    int getGold = 0;

    GameObject currentType;
    bool isDouble = false;
    bool isClose = false;

    void Start()
    {
        animator = GetComponent<Animator>();
        buttonGetAdview.gameObject.SetActive(false);
        btnGet.anchoredPosition = new Vector2(0f, -400f);
    }


    private void OnEnable()
    {
        isClose = false;
        isDouble = false;
        getCoinNumArray = new[]
        {
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_01"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_02"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_03"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_04"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_05"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_06"],
            Data_Manager.Instance.gameSettingDict["GOLD_DAILY_07"]
        };

        // dailyRewardTime must lie between 0 and 6, since it indexes the seven-entry table.
        getGold = getCoinNumArray[PlayerData.instance.dailyRewardTime];


        Data_Manager.Instance.state = MENU_STATE.DAILY_REWARD;
        // Days 0–4 use the first layout, day 5 the second and day 6 the third; currentType is the
        // object that later receives the Double message.
        if (PlayerData.instance.dailyRewardTime < 5)
        {
            bonusType[0].SetActive(true);
            bonusType[1].SetActive(false);
            bonusType[2].SetActive(false);
            currentType = bonusType[0];
        }
        else if (PlayerData.instance.dailyRewardTime == 5)
        {
            bonusType[0].SetActive(false);
            bonusType[1].SetActive(true);
            bonusType[2].SetActive(false);
            currentType = bonusType[1];
        }
        else if (PlayerData.instance.dailyRewardTime == 6)
        {
            bonusType[0].SetActive(false);
            bonusType[1].SetActive(false);
            bonusType[2].SetActive(true);
            currentType = bonusType[2];
        }

        // The ad button stays non-interactable until CheckAdSimple finds a loaded rewarded video.
        buttonGetAdview.interactable = false;
        StartCoroutine(CheckAdSimple());
    }

    IEnumerator CheckAdSimple()
    {
        // Polls once per second with no time limit.
        while (true)
        {
            if (Ads_Manager.Instance().IsRewardVideoLoaded())
                break;

            yield return new WaitForSeconds(1f);
        }

        buttonGetAdview.interactable = true;
    }

    // "받기" 버튼을 눌렀을 때 코인을 얻는다(코인 종류)
    public void GetButton()
    {
        if (isClose) return;
        Close();
    }

    // 광고보고 더블받기
    public void GetButtonAdView()
    {
        if (isClose) return;
        // Ignores presses while an ad video is already playing.
        if (Ads_Manager.Instance().isPlayVideo) return;
        Ads_Manager.Instance().OnRewardVideoSucess = () =>
        {
            isDouble = true;
            buttonGetAdview.interactable = false;

            // The half-second delay runs the Double effect on the active bonus layout after the ad
            // callback.
            LeanTween.delayedCall(0.5f, () => currentType.SendMessage("Double"));
        };
        Ads_Manager.Instance().ShowVideoAds();
    }

    // 배경 터치시 창 닫기
    public void Close()
    {
        // IsPlaying is true whenever the animator is not in End, so Close does nothing until the
        // current animation has settled.
        if (!IsPlaying)
        {
            isClose = true;
            if (Data_Manager.Instance.CanBeShowDailyReward())
            {
                // Wraps the counter, so after day 6 the next reward is day 0 again.
                PlayerData.instance.dailyRewardTime = ((PlayerData.instance.dailyRewardTime + 1) % 7);// 매일 출석상태 갱신
                PlayerData.instance.lastDailyRewardDate = System.DateTime.Today.ToBinary(); // 오늘날짜 세이브 갱신
                if (isDouble)
                {
                    // Doubling credits twice the gold while the on-screen coin effect is given the
                    // base amount and a count of 10.
                    Data_Manager.Instance.AddCoinData(getGold * 2);
                    Data_Manager.Instance.GetCoinMainScreen(getGold, 10);
                }
                else
                {
                    Data_Manager.Instance.AddCoinData(getGold);
                    Data_Manager.Instance.GetCoinMainScreen(getGold, 5);
                }
            }

            Data_Manager.Instance.state = MENU_STATE.NONE;
            // Returns to RESULT instead of NONE if a result or clear popup is still in the scene.
            if (GameObject.Find("result_popup"))
            {
                Data_Manager.Instance.state = MENU_STATE.RESULT;
            }

            if (GameObject.Find("clear_popup"))
            {
                Data_Manager.Instance.state = MENU_STATE.RESULT;
            }
            
            Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);

            animator.SetTrigger("close");

            StartCoroutine(CloseTransition());

            var notificationState = PlayerPrefs.GetInt("NOTIFICATION_STATE", 1);
            if (notificationState == 1)
            {
                string[] pushKeys;

                pushKeys = new[] {"PUSH_01", "PUSH_02", "PUSH_03"};
                // The integer overload excludes the upper bound, so one of the three push keys is
                // picked.
                var selectedPush = Random.Range(0, 3);
                var pushTitle = LeanLocalization.GetTranslationText("RELEASE_01");
                var pushMessage = LeanLocalization.GetTranslationText(pushKeys[selectedPush]);

                var notificationDelay = System.TimeSpan.FromDays(1);
                // Stores the scheduling time as a DateTime binary value written out as a string.
                PlayerPrefs.SetString("NOTIFICATION_TIME", System.DateTime.Now.ToBinary().ToString());
                LocalNotification.SendNotification(0, notificationDelay, pushTitle, pushMessage,
                    new Color32(0xff, 0x44, 0x44, 255), true, true, true, "", null, "default");
            }
        }
    }

    IEnumerator CloseTransition()
    {
        // Two frames let the close trigger move the animator out of End before the loop below
        // tests it.
        yield return null;

        yield return null;

        while (IsPlaying)
        {
            yield return null;
        }

        yield return null;

        gameObject.SetActive(false);

        if (onCloseComplete != null)
        {
            onCloseComplete();
        }

        // Clearing the callback means it fires at most once per close.
        onCloseComplete = null;
    }

    public bool IsPlaying
    {
        get { return !(animator.GetCurrentAnimatorStateInfo(0).IsName("End") == true); }
    }
}
