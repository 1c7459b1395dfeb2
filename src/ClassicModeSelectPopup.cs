/*
 * Drives the classic-mode board-size menu. The 4x4 button always launches. The 5x5 and 6x6 buttons
 * launch only when PlayerData.numCell at index 10 or 11 is nonzero; otherwise they open an unlock
 * hint with its own text and character. Start greys out locked buttons and shows their lock
 * images, and the isLaunch flag lets one launch through per enable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;

/// <summary>
/// 클래식 모드 게임 모드 선택 팝업
/// </summary>
public class ClassicModeSelectPopup : MonoBehaviour
{
    public Button btn4x4;
    public Button btn5x5;
    public Button btn6x6;

    public Image Unlock5x5;
    public Image Unlock6x6;

    public Animator animUnlock;

    public RuntimeAnimatorController normal_btn;
    public RuntimeAnimatorController gray_btn;

    public TextMeshProUGUI textUnlock;
    public GameObject unlockAnimal1;
    public GameObject unlockAnimal2;

    /// <summary>
    /// Set on the first launch and cleared in OnEnable, so repeated clicks during the scene change
    /// call OnSelectClassicMode only once.
    /// </summary>
    bool isLaunch;

    void Awake()
    {
        btn4x4.onClick.AddListener(() =>
        {
            if (!isLaunch)
            {
                isLaunch = true;
                MainSceneScript.Instance.OnSelectClassicMode((int)MAPSIZE.MAP_4x4);
            }
        });

        btn5x5.onClick.AddListener(() =>
        {
            // A zero count at index 10 means 5x5 is locked: the hint shows the first animal with
            // MODE_01 text, and nothing launches.
            if (PlayerData.instance.numCell[10] == 0)
            {
                unlockAnimal1.SetActive(true);
                unlockAnimal2.SetActive(false);
                textUnlock.text = LeanLocalization.GetTranslationText("MODE_01");
                animUnlock.SetTrigger("open");
            }
            else
            {
                if (!isLaunch)
                {
                    isLaunch = true;
                    MainSceneScript.Instance.OnSelectClassicMode((int)MAPSIZE.MAP_5x5);
                }
            }
        });

        btn6x6.onClick.AddListener(() =>
        {
            // Same check for 6x6 at index 11, showing the second animal with MODE_02 text.
            if (PlayerData.instance.numCell[11] == 0)
            {
                unlockAnimal1.SetActive(false);
                unlockAnimal2.SetActive(true);
                textUnlock.text = LeanLocalization.GetTranslationText("MODE_02");
                animUnlock.SetTrigger("open");
            }
            else
            {
                if (!isLaunch)
                {
                    isLaunch = true;
                    MainSceneScript.Instance.OnSelectClassicMode((int)MAPSIZE.MAP_6x6);
                }
            }
        });
    }

    private void OnEnable()
    {
        isLaunch = false;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs once per component, so these looks reflect numCell at first enable only; the
        // click handlers recheck numCell on every click.
        if(PlayerData.instance.numCell[10] == 0)
        {
            btn5x5.GetComponent<Animator>().runtimeAnimatorController = gray_btn;
            Unlock5x5.enabled = true;
        }            
        else
        {
            btn5x5.GetComponent<Animator>().runtimeAnimatorController = normal_btn;
            Unlock5x5.enabled = false;
        }

        if (PlayerData.instance.numCell[11] == 0)
        {
            btn6x6.GetComponent<Animator>().runtimeAnimatorController = gray_btn;
            Unlock6x6.enabled = true;
        }            
        else
        {
            btn6x6.GetComponent<Animator>().runtimeAnimatorController = normal_btn;
            Unlock6x6.enabled = false;
        }
            
    }
}
