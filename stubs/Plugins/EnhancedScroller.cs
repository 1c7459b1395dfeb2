// Replacement for the EnhancedScroller plug-in (EnhancedUI.EnhancedScroller): a vertical list that asks its delegate for the visible cells.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public delegate void CellViewSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);

    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    /// <summary>One row of a scroller; cell views are recycled as they scroll out of view.</summary>
    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }

    /// <summary>
    /// The cells shown are those overlapping the scroll rect (this object's RectTransform height)
    /// at ScrollPosition; they are active children of the scroller.
    /// </summary>
    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType
        {
            immediate,
            linear,
        }

        public IEnhancedScrollerDelegate Delegate;
        public CellViewSnappedDelegate scrollerSnapped;

        readonly List<float> cellSizes = new List<float>();
        readonly Dictionary<int, EnhancedScrollerCellView> shown = new Dictionary<int, EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView>();
        readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> prefabOfView = new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();
        float scrollPosition;
        float contentSize;

        public float ScrollRectSize
        {
            get { return GetComponent<RectTransform>().rect.height; }
        }

        /// <summary>How far the content scrolls: the cells' total size beyond the scroll rect.</summary>
        public float ScrollSize
        {
            get { return Mathf.Max(contentSize - ScrollRectSize, 0f); }
        }

        public float ScrollPosition
        {
            get { return scrollPosition; }
            set
            {
                scrollPosition = Mathf.Clamp(value, 0f, ScrollSize);
                RefreshCells();
            }
        }

        /// <summary>Asks the delegate for the cell count and sizes, then shows the cells at scrollPositionFactor of ScrollSize.</summary>
        public void ReloadData(float scrollPositionFactor = 0)
        {
            foreach (EnhancedScrollerCellView view in shown.Values)
                Recycle(view);
            shown.Clear();
            cellSizes.Clear();
            contentSize = 0f;
            int count = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                cellSizes.Add(Delegate.GetCellViewSize(this, i));
                contentSize += cellSizes[i];
            }
            ScrollPosition = scrollPositionFactor * ScrollSize;
        }

        /// <summary>For the delegate: a recycled view made from this prefab, else a new clone under the scroller.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView view = recycled.Find(v => v != null && prefabOfView[v] == cellPrefab);
            if (view != null)
            {
                recycled.Remove(view);
            }
            else
            {
                view = Instantiate(cellPrefab, transform);
                prefabOfView[view] = cellPrefab;
            }
            // Active before the delegate fills it, as under a live scroller.
            view.gameObject.SetActive(true);
            return view;
        }

        /// <summary>
        /// Scrolls so the cell starts scrollerOffset of the scroll rect below the top, plus cellOffset
        /// of its own size; then, as a snap does, reports the cell to scrollerSnapped.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true, TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null)
        {
            float target = cellOffset * cellSizes[dataIndex] - scrollerOffset * ScrollRectSize;
            for (int i = 0; i < dataIndex; i++)
                target += cellSizes[i];
            Action complete = () =>
            {
                shown.TryGetValue(dataIndex, out EnhancedScrollerCellView view);
                scrollerSnapped?.Invoke(this, dataIndex, dataIndex, view);
                jumpComplete?.Invoke();
            };
            if (tweenType == TweenType.immediate)
            {
                ScrollPosition = target;
                complete();
            }
            else
            {
                LeanTween.value(ScrollPosition, target, tweenTime).setOnUpdate((float position) => ScrollPosition = position).setOnComplete(complete);
            }
        }

        void RefreshCells()
        {
            float top = 0f;
            float bottom = scrollPosition + ScrollRectSize;
            for (int i = 0; i < cellSizes.Count; i++)
            {
                bool visible = top + cellSizes[i] > scrollPosition && top < bottom;
                shown.TryGetValue(i, out EnhancedScrollerCellView view);
                if (visible)
                {
                    if (view == null)
                    {
                        view = Delegate.GetCellView(this, i, i);
                        view.transform.SetParent(transform, false);
                        view.gameObject.SetActive(true);
                        shown[i] = view;
                    }
                    view.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, scrollPosition - top);
                }
                else if (view != null)
                {
                    Recycle(view);
                    shown.Remove(i);
                }
                top += cellSizes[i];
            }
        }

        void Recycle(EnhancedScrollerCellView view)
        {
            view.gameObject.SetActive(false);
            if (prefabOfView.ContainsKey(view))
                recycled.Add(view);
        }
    }
}
