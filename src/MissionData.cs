/// <summary>
/// One daily mission set of the game data.
/// </summary>
[System.Serializable]
public class MissionDataSet
{
    public MissionData[] missionData;
}

/// <summary>
/// One daily mission: a block mission (target is the block number, progress the count to make) or
/// a score mission (progress 0, target the score).
/// </summary>
[System.Serializable]
public class MissionData
{
    public string languageKey;
    public int progress;
    public int target;
    public int reward;
    public int set;
    public int selectedCount;
}
