/*
 * Picks a single-button OK popup or a two-button yes/no popup.
 */
using UnityEngine;

public enum BasicPopupType
{
    OK,
    YES_NO
}
