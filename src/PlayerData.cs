/*
 * Holds the player's persistent progress as one lazily created singleton: coins, item counts,
 * per-level scores for normal and hard mode, music unlocks, extra key/value flags and collection
 * progress. The instance getter calls Load, which deserializes gb.bin from the persistent data
 * path with BinaryFormatter. Load then fills in any null fields and applies defaults, so a missing
 * or partial save still yields a usable object. Most mutating methods change memory only and need
 * an explicit Save. The Coin setter and a successful collection match save immediately. Hard-mode
 * on/off is stored in extraList, and the level and score methods use it to choose hardscoreList or
 * scoreList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    [NonSerialized]
    private static PlayerData _instance;

    public int coin;
    /// <summary>
    /// -1 means no BGM slot is selected. Load resets it to -1 when the selected slot holds no data.
    /// </summary>
    public int selectedBgm = -1;
    public List<String> musicItem = new List<string>();
    public List<MusicCollectionDataStatus> musicCollectionStatus = new List<MusicCollectionDataStatus>();
    public MyBGMSlotData[] slots;

    public int totalStar;
    public int usedStar;
    public int lastOpenLevel;
    public int lastPlayLevel;
    public int lastHOpenLevel;
    public int lastHPlayLevel;
    /// <summary>
    /// Indexed by item type; Load creates it with 20 entries when absent.
    /// </summary>
    public int[] itemCount;
    /// <summary>
    /// How many of each block 2 to 4096 were made in classic mode (Data_Manager.m_GetNumCell).
    /// </summary>
    public int[] numCell = new int[12];

    public List<ScoreData> scoreList = new List<ScoreData>();
    public List<ScoreData> hardscoreList = new List<ScoreData>();
    public List<ExtraItem> extraList = new List<ExtraItem>();

    public int dailyRewardTime;
    public long lastDailyRewardDate;
    public long lastCreateTime;

    public PlayerData()
    {
    }

    /// <summary>
    /// Hard mode becomes available once the highest normal-mode level with a star reaches 99.
    /// </summary>
    public bool canHardMode {
        get => lastOpenLevel >= 99;
    }

    public bool isHardModeOpened {
        // An absent key returns -1 from GetExtraItem, so these flags read false until they are
        // first set.
        get => GetExtraItem("HARDMODEOPEN") == 1;
        set => SetExtraItem("HARDMODEOPEN", value ? 1 : 0);
    }

    public bool isHardMode {
        get => GetExtraItem("HARDMODE") == 1;
        set => SetExtraItem("HARDMODE", value ? 1 : 0);
    }

    /// <summary>
    /// Unlike writing the coin field directly, every assignment through this property also writes
    /// the whole save file.
    /// </summary>
    public int Coin {
        get => coin;
        set
        {
            coin = value;
            Save();
        }
    }

    //----------------------------------------------------------------------

    public static PlayerData instance
    {
        get
        {
            // The first access loads from disk, and later accesses return the cached object.
            // Creating a new player reads GOLD_START from Data_Manager's settings, so that
            // dictionary must be filled before this getter is first used.
            if (_instance == null)
            {
                _instance = Load();
                if (_instance == null)
                {
                    _instance = new PlayerData();
                    _instance.coin = Data_Manager.Instance.gameSettingDict["GOLD_START"];
                    _instance.Save();
                }
                // Runs on every first access, so the open level for the current mode is recomputed
                // from the scores on load.
                _instance.UpdateLastOpenLevel();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    /// <summary>
    /// Adding an id that is already present does nothing, so musicItem holds no duplicates through
    /// this method.
    /// </summary>
    public void AddMusicItem(string id)
    {
        if (!CheckMusicItem(id))
        {
            musicItem.Add(id);
        }
    }

    public bool CheckMusicItem(string id)
    {
        return musicItem.Contains(id);
    }

    /// <summary>
    /// Finds the highest level id that earned at least one star in the active mode's list, or -1 if
    /// there is none. For example, ids 0, 1 and 2 with stars 3, 2 and 0 give 1. The result is
    /// stored in lastHOpenLevel or lastOpenLevel to match the mode.
    /// </summary>
    public int UpdateLastOpenLevel()
    {
        List<ScoreData> list = isHardMode ? hardscoreList : scoreList;
        int size = list.Count;
        int value = -1;

        for (int i = 0; i < size; ++i)
        {
            if (list[i].star > 0 && list[i].id > value)
                value = list[i].id;
        }

        if (isHardMode)
            lastHOpenLevel = value;
        else
            lastOpenLevel = value;

        return value;
    }

    /// <summary>
    /// Same scan as UpdateLastOpenLevel, but always over the hard-mode list, whatever the current
    /// mode.
    /// </summary>
    public int UpdateLastOpenHardLevel()
    {
        int size = hardscoreList.Count;
        int value = -1;

        for (int i = 0; i < size; ++i)
        {
            if (hardscoreList[i].star > 0 && hardscoreList[i].id > value)
                value = hardscoreList[i].id;
        }

        lastHOpenLevel = value;

        return value;
    }

    /// <summary>
    /// Returns the active mode's entry for the id, appending a new zero-score entry if none exists.
    /// A lookup therefore adds a record, and the caller mutates the returned object in place.
    /// </summary>
    public ScoreData GetScore(int id)
    {
        List<ScoreData> list = isHardMode ? hardscoreList : scoreList;
        int size = list.Count;
        for (int i = 0; i < size; ++i)
        {
            if (list[i].id == id)
            {
                // Older saved entries may lack itemUseCount, so a five-slot array is created
                // before the entry is handed out.
                if (list[i].itemUseCount == null)
                    list[i].itemUseCount = new int[5];

                return list[i];
            }
        }

        ScoreData data = new ScoreData
        {
            id = id,
        };

        if (data.itemUseCount == null)
            data.itemUseCount = new int[5];

        list.Add(data);
        return data;
    }

    /// <summary>
    /// Appends without checking for an existing id, so calling this after GetScore for the same id
    /// would leave two entries.
    /// </summary>
    public void AddScore(ScoreData data)
    {
        List<ScoreData> list = isHardMode ? hardscoreList : scoreList;
        list.Add(data);
    }

    /// <summary>
    /// Does nothing when the count is already zero, so counts never go below zero here. An
    /// out-of-range type throws.
    /// </summary>
    public void UseItem(int type)
    {
        if (itemCount[type] > 0)
        {
            itemCount[type]--;
            Data_Manager.FBLog("UseItem_Item" + type);
        }
    }

    /// <summary>
    /// Zero and negative amounts are ignored, so this can only raise a count.
    /// </summary>
    public void AddItem(int type, int addItem)
    {
        if (addItem > 0)
            itemCount[type] += addItem;
    }

    public int GetItemCount(int type)
    {
        return itemCount[type];
    }

    public int GetExtraItem(string key)
    {
        for (int i = 0, size = extraList.Count; i < size; ++i)
        {
            if (extraList[i].key == key)
                return extraList[i].value;
        }
        // default
        return -1;
    }

    /// <summary>
    /// Overwrites the first entry with the key, or appends one, so each key is stored once when
    /// written through this method.
    /// </summary>
    public void SetExtraItem(string key, int value)
    {
        for (int i = 0, size = extraList.Count; i < size; ++i)
        {
            if (extraList[i].key == key)
            {
                extraList[i].value = value;
                return;
            }
        }
        extraList.Add(new ExtraItem { key = key, value = value });
    }

    public void Debug()
    {
        String str = String.Format("coin {0} totalStar {1} lastOpenLevel {2} lastPlayLevel {3}", coin, totalStar, lastOpenLevel, lastPlayLevel);

        foreach (ScoreData data in scoreList)
        {
            str += String.Format("\nid {0} score {1} star {2}", data.id, data.score, data.star);
        }

        UnityEngine.Debug.Log(str);
    }

    /// <summary>
    /// Returns null when the set has no status entry yet.
    /// </summary>
    public MusicCollectionDataStatus GetCollectionStatus(int setIdx)
    {
        return musicCollectionStatus.Find(p => p.set == setIdx);
    }

    public bool CheckCollectionStatus(int setIdx, string collectionKey)
    {
        var cStatus = GetCollectionStatus(setIdx);
        if (cStatus != null)
            if (cStatus.clearIndex.Contains(collectionKey))
                return true;
        return false;
    }

    /// <summary>
    /// Counts how many of the set's missions are recorded as cleared, or 0 if the set has never
    /// been touched.
    /// </summary>
    public int CheckCollectionStatusCount(MusicCollectionDataSet data)
    {
        var cStatus = GetCollectionStatus(data.set);
        if (cStatus == null) return 0;

        int answer = 0;
        foreach (var missionData in data.missionData)
        {
            if (cStatus.clearIndex.Contains(missionData.key))
                answer++;
        }

        return answer;
    }

    /// <summary>
    /// Checks every collection mission tied to the played music against the finished board's panel
    /// counts. A mission clears when, for all 12 panel kinds, it requires a panel exactly where
    /// that panel's count is above zero. A status entry for the set is created on first match of
    /// musicIdx, even if nothing clears. If several missions clear in one call, the file is saved
    /// after each one and the last cleared mission is returned. Null means nothing new was cleared.
    /// </summary>
    public MusicCollectionData CollectionDataUpdate(int musicIdx, int[] panelCount)
    {
        MusicCollectionData data = null;

        var collectDataArray = Data_Manager.Instance.gamedata.musicCollectionDataSet;
        foreach (var dataSet in collectDataArray)
        {
            foreach (var missionData in dataSet.missionData)
            {
                if (missionData.musicIdx == musicIdx)
                {
                    // musicIdx match. now compare collectionData.
                    var cStatus = musicCollectionStatus.Find(p => p.set == dataSet.set);
                    if (cStatus == null)
                    {
                        cStatus = new MusicCollectionDataStatus(dataSet.set);
                        musicCollectionStatus.Add(cStatus);
                    }

                    // if already cleared, skip!
                    if (cStatus.CheckClear(missionData.key)) continue;

                    bool panelsMatch = true;
                    for (int i = 0; i < 12; ++i)
                    {
                        // Example: a mission with collectionData[0] true and [1] false needs
                        // panelCount[0] of at least 1 and panelCount[1] of exactly 0.
                        if (missionData.collectionData[i] != (panelCount[i] > 0))
                        {
                            panelsMatch = false;
                            break;
                        }
                    }

                    if (panelsMatch)
                    {
                        data = missionData;
                        cStatus.SetClear(missionData.key);
                        if (cStatus.CheckAllClear(dataSet))
                        {
                            UnityEngine.Debug.Log("Success!!!! " + dataSet.set);
                        }
                        Save();
                    }
                }
            }
        }

        return data;
    }

    /// <summary>
    /// Measured from lastCreateTime, which Load sets to the current UTC time when it is still zero.
    /// </summary>
    public TimeSpan TotalPlayTime => DateTime.UtcNow - DateTime.FromBinary(lastCreateTime);

    /// <summary>
    /// FileMode.Create replaces any existing file, so each save rewrites the whole object. Failures
    /// are reported to analytics and not rethrown, so the caller is not told when a save fails.
    /// </summary>
    public void Save()
    {
        try
        {
            string destination = Application.persistentDataPath;
            string path = destination + "/gb.bin";
            BinaryFormatter bFormatter = new BinaryFormatter();
            using FileStream file = new FileStream(path, FileMode.Create);

            bFormatter.Serialize(file, this);
            file.Close();
        }
        catch (Exception e)
        {
            GoogleAnalyticsV4.getInstance().LogException(e.Message, false);
        }
    }

    public static bool isExistData()
    {
        string destination = Application.persistentDataPath;
        string path = destination + "/gb.bin";

        return File.Exists(path);
    }

    /// <summary>
    /// Returns a usable object in every case. A missing file goes unreported and other read
    /// failures are sent to analytics; either way a fresh player with the starting gold is used.
    /// The rest of the method upgrades whatever was read.
    /// </summary>
    public static PlayerData Load()
    {
        string destination = Application.persistentDataPath;
        string path = destination + "/gb.bin";
        PlayerData data = null;
        try
        {
            using FileStream file = new FileStream(path, FileMode.Open);
            BinaryFormatter bFormatter = new BinaryFormatter();
            data = (PlayerData)bFormatter.Deserialize(file);
            file.Close();
        }
        catch (Exception e)
        {
            if (!(e is FileNotFoundException))
            {
                GoogleAnalyticsV4.getInstance().LogException(e.Message, false);
            }
        }

        if (data == null)
        {
            data = new PlayerData();
            data.coin = Data_Manager.Instance.gameSettingDict["GOLD_START"];
        }

        // Ensures three BGM slots. An empty bgmData array is set to null, and a selection pointing
        // at a missing or empty slot is cleared.
        if (data.slots == null) data.slots = new MyBGMSlotData[3];

        for (int i = 0; i < 3; ++i)
        {
            bool hasBgm = true;
            if (data.slots[i] == null) hasBgm = false;
            else if (data.slots[i].bgmData == null || data.slots[i].bgmData.Length == 0)
            {
                hasBgm = false;
                data.slots[i].bgmData = null;
            }

            if (!hasBgm)
            {
                if (data.selectedBgm == i)
                    data.selectedBgm = -1;
            }
        }

        // A save without itemCount gets 20 item types, and the first five start with 3 each.
        if (data.itemCount == null)
        {
            data.itemCount = new int[20];
            data.AddItem(0, 3);
            data.AddItem(1, 3);
            data.AddItem(2, 3);
            data.AddItem(3, 3);
            data.AddItem(4, 3);
        }
        if (data.numCell == null)
        {
            data.numCell = new int[12];
        }
        if (data.musicItem == null)
        {
            data.musicItem = new List<string>();
        }
        data.musicItem.Remove("ALBUM_6");

        if (data.extraList == null)
        {
            data.extraList = new List<ExtraItem>();
        }
        if (data.scoreList == null)
        {
            data.scoreList = new List<ScoreData>();
        }
        if (data.hardscoreList == null)
        {
            data.hardscoreList = new List<ScoreData>();
        }
        // Owning these albums sets their piece counters to 20 on every load.
        if (data.CheckMusicItem("ALBUM_2"))
        {
            data.SetExtraItem("MUSIC_02_PIECE", 20);
        }
        if (data.CheckMusicItem("ALBUM_3"))
        {
            data.SetExtraItem("MUSIC_03_PIECE", 20);
        }
        if (data.CheckMusicItem("ALBUM_6"))
        {
            data.SetExtraItem("MUSIC_06_PIECE", 20);
        }

        if (data.musicCollectionStatus == null)
        {
            data.musicCollectionStatus = new List<MusicCollectionDataStatus>();
        }


        // Stamps the first load time once; later loads keep it because it is no longer zero.
        if (data.lastCreateTime == 0)
        {
            data.lastCreateTime = DateTime.UtcNow.ToBinary();
        }

        return data;
    }

    /// <summary>
    /// Writes the parsed data straight to disk without replacing the cached instance, so the
    /// in-memory player stays unchanged until the next Load.
    /// </summary>
    public static void SaveFromJson(string json)
    {
        PlayerData data = JsonUtility.FromJson<PlayerData>(json);
        if (data != null)
        {
            data.Save();
        }
    }

    /// <summary>
    /// JsonUtility serializes public and [Serializable] fields, and the static cached instance is
    /// not one of them.
    /// </summary>
    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
}
