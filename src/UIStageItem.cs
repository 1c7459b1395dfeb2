/*
 * Shows one stage button inside a row. Awake caches renderers and takes the normal, current,
 * pressed and lock sprites from the hard-mode or normal set. SetItem fills the number, mission
 * icon, stars and lock, and it starts a looping colour tween on the current stage. The pointer
 * handlers give the press feedback. A click starts the stage through MainSceneScript.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;


public class UIStageItem : MonoBehaviour , IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public int stageIdx;
    public Image mission;
    public TextMeshProUGUI stageNum;
    public Sprite[] stars;

    public Image starView;
    public CanvasRenderer startViewCanvasRenderer;
    public Sprite[] missionIcon;
    public Image missionIconView;
    public GameObject root;
    private RectTransform rootTransform;

    public GameObject iconBG;
    public Image iconBGColor;
    Color color1 = new Color (0.7843137f, 0.3306634f, 0.3229527f);
    Color color2 = new Color (0.5882353f, 0.5868512f, 0.2422145f);
    Color color3 = new Color (0.3214148f, 0.6611463f, 0.8627451f);
    LTSeq seq;

    private Transform thisTransform;
    private Image btnImage;
    private CanvasRenderer missionIconViewCanvasRenderer;
    private CanvasRenderer btnImageCanvasRenderer;
    private CanvasRenderer stageNumCanvasRenderer;

    #region Sprite Size
    public Sprite btnNormal;
    public Sprite btnNormalCurrent;
    public Sprite btnPress;
    public Sprite btnLock;
    #endregion

    /// <summary>
    /// Static and shared by every item, so after the first click no item reacts until some item's
    /// Awake resets it.
    /// </summary>
    private static bool stageClicked = false;


    private void Awake()
    {
        thisTransform = transform;
        rootTransform = root.GetComponent<RectTransform>();
        // Requires a child named "icon" holding an Image.
        btnImage = thisTransform.Find("icon").GetComponent<Image>();
        missionIconViewCanvasRenderer = missionIconView.GetComponent<CanvasRenderer>();
        btnImageCanvasRenderer = btnImage.GetComponent<CanvasRenderer>();
        stageNumCanvasRenderer = stageNum.GetComponent<CanvasRenderer>();
        stageClicked = false;
        // The order of the sprite array must be normal, current, pressed, then lock.
        Sprite[] modes = (PlayerData.instance.isHardMode) ? Data_Manager.Instance.hardMode : Data_Manager.Instance.normalMode;
        btnNormal = modes[0];
        btnNormalCurrent = modes[1];
        btnPress = modes[2];
        btnLock = modes[3];
    }

    public void SelectStage(int idx)
    {
        MainSceneScript.Instance.OnStagePlay(idx);
    }

    /// <summary>
    /// Culls the renderers instead of deactivating the object. It returns early before Awake has
    /// cached them. Only hiding turns raycasts off; SetItem turns them back on.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
        if (!stageNumCanvasRenderer) return;
        stageNumCanvasRenderer.cull = (!isVisible);
        missionIconViewCanvasRenderer.cull = (!isVisible);
        btnImageCanvasRenderer.cull = (!isVisible);
        startViewCanvasRenderer.cull = (!isVisible);
        
        if (!isVisible) btnImage.raycastTarget = false;
    }

    /// <summary>
    /// Runs color1 to color2 to color3, pauses 0.1 s, then returns to color1, for 1.2 s in all. The
    /// last step restarts the loop only while the seq field still has the captured id and the
    /// background is active. A newer ColorTween call therefore ends the old loop.
    /// </summary>
    public void ColorTween ()
    {
        seq = LeanTween.sequence ();
        seq.append (LeanTween.value (gameObject, color1, color2, 0.3f).setOnUpdate ((Color val) => {
            iconBGColor.color = val;
        }));
        seq.append (LeanTween.value (gameObject, color2, color3, 0.3f).setOnUpdate ((Color val) => {
            iconBGColor.color = val;
        }));
        seq.append (0.1f);
        seq.append (LeanTween.value (gameObject, color3, color1, 0.5f).setOnUpdate ((Color val) => {
            iconBGColor.color = val;
        }));
        int id = seq.id;
        seq.append (() => {
            if (seq.id == id && iconBG.activeInHierarchy == true) {
                ColorTween ();
            }
        });
    }

    public void SetItem (int stage, int starNum, bool isLock) {
        // Only the stage one past the stored last open level gets the background; this is the same
        // stage UIStageList highlights.
        if (PlayerData.instance.isHardMode)
            iconBG.SetActive (PlayerData.instance.lastHOpenLevel + 1 == stage);
        else
            iconBG.SetActive (PlayerData.instance.lastOpenLevel + 1 == stage);
        if (iconBG.activeInHierarchy == true) {
            // Cancels this object's tweens first, so a reused cell never runs two colour loops.
            LeanTween.cancel (gameObject);
            ColorTween ();
            btnImage.sprite = btnNormalCurrent;
        } else {
            if (isLock) {
                btnImage.sprite = btnLock;
            } else {
                btnImage.sprite = btnNormal;
            }
        }

        stageIdx = stage;

        // missionType is one-based, hence - 1. The B type reads its own table whatever the
        // hard-mode setting.
        int missionIconIndex;
        if (MainSceneScript.isTypeNormal) {
            if (PlayerData.instance.isHardMode)
                missionIconIndex = Data_Manager.Instance.gamedata.stageInfoDataHard[stage].missionType - 1;
            else
                missionIconIndex = Data_Manager.Instance.gamedata.stageInfoData[stage].missionType - 1;
        } else
            missionIconIndex = Data_Manager.Instance.gamedata.stageInfoDataB[stage].missionType - 1;

        missionIconView.sprite = missionIcon[missionIconIndex];
        stageNum.text = (stage + 1).ToString();
        if (isLock)
            btnImage.raycastTarget = false;
        else
            btnImage.raycastTarget = true;

        // 3 or more stars shows stars[2], 2 shows stars[1] and 1 shows stars[0]. Anything lower
        // shows stars[3].
        if (starNum >= 3) {
            starView.sprite = stars[2];
        } else if (starNum >= 2) {
            starView.sprite = stars[1];
        } else if (starNum >= 1)
            starView.sprite = stars[0];
        else
            starView.sprite = stars[3];
    }

    /// <summary>
    /// Stages below 50 are shown unlocked with three stars, and the rest locked with none.
    /// </summary>
    private void ScrollCellIndex(int idx)
    {
        if (idx < 50)            
            SetItem(idx, 3, false);
        else
            SetItem(idx, 0, true);
        
    }

    public void OnPointerDown (PointerEventData eventData)
    {
        // Pressing shifts the button down 10 units; OnPointerUp restores it.
        rootTransform.anchoredPosition = new Vector2(0, -10);
        btnImage.sprite = btnPress;
    }
    public void OnPointerUp (PointerEventData eventData)
    {
        rootTransform.anchoredPosition = new Vector2(0, 0);
        // Locked items do not reach here, because SetItem turns their raycast target off.
        if (iconBG.activeInHierarchy == true) {
            btnImage.sprite = btnNormalCurrent;
        } else {
            btnImage.sprite = btnNormal;
        }
    }
    public void OnPointerClick (PointerEventData eventData)
    {
        if (!stageClicked) {
            stageClicked = true;
            SelectStage(this.stageIdx);
        }
    }
}
