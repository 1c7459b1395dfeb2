/*
 * Serializable pair of a music set number and BGM data array.
 */
using UnityEngine;

[System.Serializable]
public class MyBGMSlotData
{
    public int musicSet = 0;
    public int[] bgmData;
}
