using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	public static class RectTransformExtension
	{
		/// <summary>
		/// Returns the anchoredPosition in "to" that lands where "from" sits on screen. The null
		/// cameras assume a Screen Space Overlay canvas. With width 100, pivot 0.5 and xMin -50,
		/// the pivot offset is 100*0.5-50 = 0.
		/// </summary>
		public static Vector2 switchToRectTransform(this RectTransform from, RectTransform to)
		{
			Vector2 localPoint;
			
			//getting width, height and pivot from recttransform
			Vector2 fromPivotDerivedOffset = new Vector2(from.rect.width * from.pivot.x + from.rect.xMin,
			                                             from.rect.height * from.pivot.y + from.rect.yMin);
			
			//converting recttransform screen position to local position in the canvas space
			Vector2 screenP = RectTransformUtility.WorldToScreenPoint(null, from.position);
			
			//addig pivot derived position for correct positioning
			screenP += fromPivotDerivedOffset;
			
			//converting from screen space to local space
			RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenP, null, out localPoint);
			
			//Adding pivot derived offset to localpoint
			Vector2 pivotDerivedOffset = new Vector2(to.rect.width * to.pivot.x + to.rect.xMin,
			                                         to.rect.height * to.pivot.y + to.rect.yMin);
			return to.anchoredPosition + localPoint - pivotDerivedOffset;
		}
	}
}
