using System.Collections.Generic;

/// <summary>
/// One collection of a music set: cleared by a classic board whose block sizes (2 to 4096) match
/// collectionData exactly.
/// </summary>
[System.Serializable]
public class MusicCollectionData
{
    public string key;
    public string languageKey;
    public string iconName;
    public int musicIdx;
    public int collectionSet;
    public bool[] collectionData = new bool[12];
}

[System.Serializable]
public class MusicCollectionDataSet
{
    public int set;
    public MusicCollectionData[] missionData;
}

/// <summary>
/// The keys of a set's cleared collections, saved with the player.
/// </summary>
[System.Serializable]
public class MusicCollectionDataStatus
{
    public int set;
    public List<string> clearIndex = new List<string>();

    public MusicCollectionDataStatus(int set)
    {
        this.set = set;
    }

    public bool CheckClear(string key)
    {
        return clearIndex.Contains(key);
    }

    public void SetClear(string key)
    {
        if (!CheckClear(key))
            clearIndex.Add(key);
    }

    public bool CheckAllClear(MusicCollectionDataSet data)
    {
        foreach (var mission in data.missionData)
        {
            if (!CheckClear(mission.key))
                return false;
        }
        return true;
    }
}
