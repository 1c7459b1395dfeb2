/*
 * A scroller row that holds four UIStageItem buttons. When SetData is told to, it shows the banner
 * image and a pooled random-box object on the row. Otherwise it despawns that object. Each slot is
 * then hidden past the mode's stage count, shown with saved stars up to lastStage, or shown
 * locked. BannerClick opens the current banner's URL.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using EnhancedUI.EnhancedScroller;

using Lean.Pool;

using Lorvoro;
using SepCore.Services;

public class UIStageItemView : EnhancedScrollerCellView
{
    public UIStageItem[] rowCellViews;
    public RawImage inHouseImage;
    public LayoutElement layout;
    public Transform randomBoxInfoRoot;
    public GameObject randomBoxInfoPrefab;

    GameObject randomBoxInfo;

    private BANNER currentBanner;

    private void Start()
    {
        
        layout = GetComponent<LayoutElement>();
    }

    public void SetData(int startingIndex, bool showInhouse, BANNER banner)
    {
        // Without a banner the image is turned off even on the highlighted row, and the row stays
        // without a banner.
        inHouseImage.enabled = showInhouse;
        if (showInhouse)
        {
            if (banner != null)
            {
                inHouseImage.texture = banner.Texture;
                currentBanner = banner;
            }
            else
            {
                inHouseImage.enabled = false;
                currentBanner = null;
            }

            // Spawned once per view and kept while the row remains the highlighted one.
            if (!randomBoxInfo)
            {
                randomBoxInfo = LeanPool.Spawn(randomBoxInfoPrefab, Vector3.zero, Quaternion.identity, randomBoxInfoRoot);
            }

            // Moved down 166 to clear the banner, the same 166 the list adds to the row
            // height, also when the banner comes after the object was spawned.
            if (inHouseImage.enabled)
            {
                randomBoxInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -166f);
            }
        }
        else
        {
            // Returns the pooled object when the row stops being highlighted, so reused rows do
            // not carry it along.
            inHouseImage.texture = null;
            if (randomBoxInfo)
            {
                LeanPool.Despawn(randomBoxInfo);
                randomBoxInfo = null;
            }
        }

        int stageCount = PlayerData.instance.isHardMode ? Data_Manager.MAX_HARD_STAGE : Data_Manager.MAX_STAGE;
        int lastStage = (PlayerData.instance.isHardMode) ? PlayerData.instance.lastHOpenLevel + 1 : PlayerData.instance.lastOpenLevel + 1;

        for (int i = 0; i < 4; ++i)
        {
            if (startingIndex + i >= stageCount)
            {
                rowCellViews[i].SetVisible(false);
            }
            else
            {
                rowCellViews[i].SetVisible(true);
                // Inclusive: with lastStage 10, stages 0 to 10 show saved stars and stage 11
                // onward is locked.
                if (startingIndex + i <= lastStage)
                {
                    ScoreData data = PlayerData.instance.GetScore(startingIndex + i);
                    rowCellViews[i].SetItem(startingIndex + i, data.star, false);
                }
                else
                {
                    rowCellViews[i].SetItem(startingIndex + i, 0, true);
                }
            }
        }
    }

    public void Show()
    {
        layout.ignoreLayout = false;
    }

    public void Hide()
    {
        // ignoreLayout lets the parent layout skip this row while it is hidden.
        layout.ignoreLayout = true;
        for (int i = 0; i < 4; ++i)
        {
            rowCellViews[i].SetVisible(false);
        }
    }

    public void BannerClick()
    {
        if (currentBanner != null)
        {
            // Does nothing when no banner was assigned by SetData.
            Application.OpenURL(currentBanner.target_url);
        }
    }
}
