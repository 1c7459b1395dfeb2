/*
 * Banner positions numbered from 1, so the default value 0 matches no member.
 */
using UnityEngine;

public enum IronSourceBannerPosition
{
	TOP = 1,
	BOTTOM = 2
}
