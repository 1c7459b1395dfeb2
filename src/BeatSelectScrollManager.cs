/*
 * Feeds a five-item album carousel built on an EnhancedScroller and reports the chosen album
 * through onSelected. The scroller calls back into this class for cell count, size and views.
 * Selection is reported in three cases: when a scroll snaps to a cell, when ScrollReset jumps to
 * currAlbum, and when a JumpToIndex tween finishes. onSelected must be assigned before any of
 * these runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BeatSelectScrollManager : MonoBehaviour, IEnhancedScrollerDelegate, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IEndDragHandler
{
    public Sprite[] albumImages = null;
    private string[] albumTitles = null;
    public EnhancedScroller scroller = null;
    public BoxMusicCellView prefab;
    bool isInit;
    public Action<int> onSelected;
    public int currAlbum;


    /// <summary>
    /// Each request takes a recycled cell or a new one from the scroller; albumImages and
    /// albumTitles must cover indices 0 to 4.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        BoxMusicCellView cellView = scroller.GetCellView(prefab) as BoxMusicCellView;
        cellView.SetData(albumImages[dataIndex], albumTitles[dataIndex]);
        return cellView;
    }

    /// <summary>
    /// Every cell has the same fixed size.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 720f;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return 5;
    }

    void Start()
    {
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Hooking the snap callback and the delegate in Awake means the scroller can query this class
    /// as soon as data is reloaded.
    /// </summary>
    private void Awake()
    {
        scroller.scrollerSnapped = onScrollSnapped;
        scroller.Delegate = this;
    }

    /// <summary>
    /// Rebuilds the cells from the start, then jumps to currAlbum instantly with no tween and
    /// reports it as selected straight away.
    /// </summary>
    public void ScrollReset()
    {
        scroller.ReloadData(0);
        scroller.JumpToDataIndex(currAlbum, 0f, 0f, true, EnhancedScroller.TweenType.immediate, 0f);
        onSelected(currAlbum);
        Debug.Log("ScrollReset " + currAlbum);
        isInit = true;
    }

    void onScrollSnapped(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView)
    {
        Debug.Log("onScrollSnapped : " + dataIndex);
        onSelected(dataIndex);
    }

    void Update()
    {
    }

    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }
    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    /// <summary>
    /// Stores the titles that GetCellView reads. Images come from the albumImages field.
    /// </summary>
    public void SetData(string[] albumTitle, Sprite[] albumCover)
    {
        albumTitles = albumTitle;
    }

    /// <summary>
    /// Tweens linearly to the index over 0.25 seconds and reports the selection only after the
    /// tween completes.
    /// </summary>
    public void JumpToIndex(int idx)
    {
        scroller.JumpToDataIndex(idx, 0f, 0f, true, EnhancedScroller.TweenType.linear, 0.25f, () => {
            onSelected(idx);
        });
    }
}
