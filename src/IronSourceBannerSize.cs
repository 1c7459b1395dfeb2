/*
 * Banner sizes numbered 1 to 5, so 0 matches none; TABLET_BANNER is marked obsolete.
 */
using UnityEngine;

public enum IronSourceBannerSize
{
	BANNER = 1,
	LARGE_BANNER = 2,
	RECTANGLE_BANNER = 3,
	[System.Obsolete("TABLET_BANNER is not supported anymore")]
	TABLET_BANNER = 4,
	SMART_BANNER = 5,
}
