/*
 * Serializable per-id play record: score, stars, fail, clear and play counts, play times, item use
 * counts.
 */
using UnityEngine;

[System.Serializable]
public class ScoreData
{
    public int id;
    public int score;
    public int star;
    public int failCount;
    public int clearCount;
    public int playCount;

    public long totalPlayTime;
    public long clearPlayTime;

    // item usage
    public int[] itemUseCount = new int[5];
}
