/*
 * Builds the stage-select list as rows of four stages in an EnhancedScroller, with this component
 * as its delegate. Start reads the current mode's stage count and the stage one past the stored
 * last open level, reloads the scroller and scrolls it to that stage's row. The row holding that
 * stage is taller and gets the shared banner. When the highlighted stage equals the stage count,
 * the last real row gets the banner instead.
 */
using SepCore.Services;
using UnityEngine;
namespace Lorvoro{
	public class UIStageList : MonoBehaviour, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate
	{
		public UIStageItemView prefab;
		public EnhancedUI.EnhancedScroller.EnhancedScroller scroller;
		/// <summary>
		/// Holds the same offset that Start writes to the scroller. For example, lastStage 10 is
		/// row 2, giving 187 * 2 - 10 = 364.
		/// </summary>
		public float scrollposition = 0;

		/// <summary>
		/// One past the stored last open level of the current mode, so it can equal MAX_STAGE once
		/// every stage is open.
		/// </summary>
		public int lastStage;

		public int MAX_STAGE;

		/// <summary>
		/// Static, so it keeps the last banner that any list's Start fetched. It may stay null,
		/// which drops the banner height from the row.
		/// </summary>
		public static BANNER banner = null;

		private void Start()
		{
			banner= BannerManager.Instance.GetNextBanner();

			lastStage = (PlayerData.instance.isHardMode) ? PlayerData.instance.lastHOpenLevel + 1 : PlayerData.instance.lastOpenLevel + 1;
			MAX_STAGE = PlayerData.instance.isHardMode ? Data_Manager.MAX_HARD_STAGE : Data_Manager.MAX_STAGE;

			scroller.Delegate = this;

			scroller.ReloadData();


			// Four stages per row, so stage 10 sits in row 2 (stages 8 to 11).
			int stageRow = lastStage / 4;

			scrollposition = scroller.ScrollPosition = 187 * stageRow - 10;
		}

		public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			UIStageItemView cellView = scroller.GetCellView(prefab) as UIStageItemView;
			// Names the cell after its stage range, e.g. dataIndex 2 gives "Cell 8 to 11".
			cellView.name = "Cell " + (dataIndex * 4).ToString() + " to " + ((dataIndex * 4) + 4 - 1).ToString();
			// call SetData(), passing it the data object of the current row
			if (dataIndex == lastStage / 4 || (MAX_STAGE == lastStage && dataIndex == (lastStage-1)/4))
				cellView.SetData(dataIndex * 4, true, banner);
			else
				cellView.SetData(dataIndex * 4, false, null);

			// return the cell view so the scroller can use it
			return cellView;
		}
		public float GetCellViewSize(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex)
		{
			// Must match the row test in GetCellView so the tall size lands on the bannered row.
			// With MAX_STAGE 100 and lastStage 100, lastStage / 4 is 25, which is past the last
			// row, so the second test picks row 99 / 4 = 24.
			if (dataIndex == lastStage / 4 || (MAX_STAGE == lastStage && dataIndex == (lastStage - 1) / 4))
				return 385 + ((banner != null) ? 166 : 0);
			else
				return 189;
		}
		public int GetNumberOfCells(EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
		{
			// Rounds up so a partial last row still counts: 101 stages give 26 rows.
			return Mathf.CeilToInt(MAX_STAGE / 4.0f);
		}
	}
}
