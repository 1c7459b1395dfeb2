/*
 * Keeps the player's daily missions. Once per calendar day it picks a random mission set from
 * Data_Manager's game data and copies its entries into MissionDataFile records. Otherwise it
 * restores the saved list from a JSON file under the persistent data path. ReportMission moves
 * block missions forward or clears score missions, raises OnClear and the mission mark, and saves
 * after every report. SaveToFile writes the missions, the clear count and the all-clear flag
 * through Loom.RunAsync; LoadFromFile reads them back and falls back to a new set when the file is
 * missing, unreadable or empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


//미션리스트와  클리어 상태 


//내가 어디까지 왔나 
[System.Serializable]
public class MissionDataFileList
{
    /// <summary>
    /// Saved as one JSON object; ClearMissionCount and rewardAllClear hold the manager's fields of
    /// the same names.
    /// </summary>
    public int ClearMissionCount = 0;
    public bool rewardAllClear = false;
    public List<MissionDataFile> m_MissionData_List = new List<MissionDataFile>();  
}

/// <summary>
/// One daily mission. A MissionProgress of 0 marks a score mission, cleared when a reported score
/// reaches MissionTarget; otherwise MissionTarget is a block number and MissionProgressing counts
/// its reports up to MissionProgress.
/// </summary>
[System.Serializable]
public class MissionDataFile
{
    public int SetNum;
    public string MissionDescription;
    public int MissionProgress;
    public int MissionProgressing;
    public int MissionTarget;
    public int RewardCoin;
    /// <summary>
    /// isRewarded and isCleared are 0/1 flags, and ReportMission skips any mission with either one
    /// at 1.
    /// </summary>
    public int isRewarded = 0;
    public int isCleared=0;
    public int isClearInfoRewarded=0;
    /// <summary>
    /// Set to 3 whenever a set is built, and the same 3 is written into the source MissionData
    /// entries that SelectDailyMission checks.
    /// </summary>
    public int SelectedCount = 0;
}



public class Mission_Manager : MonoBehaviour
{
    public GameObject[] m_MissionSession;
    List<MissionDataSet> m_MissionList = new List<MissionDataSet>();

    public List<MissionDataFile> m_CurrentMission = new List<MissionDataFile>();
    /// <summary>
    /// Replaced on every SaveToFile and LoadFromFile; its list holds the same MissionDataFile
    /// objects as m_CurrentMission, not copies.
    /// </summary>
    private MissionDataFileList MissionDataList;


    private string DataPath;
    public GameObject m_MissionChest;
    public bool isRewardAllClear = false;

    #region missionbutton변수

    public GameObject m_MissionButton;
    public GameObject m_MissionMark;
    public Animator m_MissionAnimator;
    #endregion
    /// <summary>
    /// Raised once for each mission cleared in ReportMission; reset to 0 by SelectDailyMission and
    /// by LoadFromFile with isProgressReset.
    /// </summary>
    public int ClearMissionCount = 0;

    /// <summary>
    /// Called with the mission right after it becomes cleared and before that report is saved.
    /// </summary>
    public Action<MissionDataFile> OnClear;
    private void Start()
    {
        // The stored date defaults to yesterday, so a first run with no key takes the first branch
        // and builds a new set. A stored Monday with a Tuesday run takes it as well, while a run
        // on the same day reloads the file.
        var today = System.DateTime.Today;
        var lastPlayed = System.DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("Mission_Date", today.AddDays(-1).ToBinary().ToString())));

        if (today > lastPlayed)
        {
            PlayerPrefs.SetString("Mission_Date", today.ToBinary().ToString());
            CreateNewDailyMission();
            SaveToFile();
        }
        else if ((today - lastPlayed).TotalDays >= 1)
        {
            PlayerPrefs.SetString("Mission_Date", today.ToBinary().ToString());
            SelectDailyMission();
            SaveToFile();
        }
        else
        {
            LoadFromFile();
            SaveToFile();
        }
    }



    /// <summary>
    /// Shows the mark as soon as one mission is cleared but not rewarded, and hides it only when
    /// none is.
    /// </summary>
    public void MissionMarkCheck()
    {
        for (int i =0;i< m_CurrentMission.Count;i++)
        {
            if ( m_CurrentMission[i].isCleared==1 &&  m_CurrentMission[i].isRewarded == 0)
            {
                MissionMark(true);
                return;
            }
        }
        
        MissionMark(false);
    }

    /// <summary>
    /// Unlike SelectDailyMission, it ignores selectedCount and leaves ClearMissionCount and
    /// isRewardAllClear as they were.
    /// </summary>
    void CreateNewDailyMission()
    {
        LoadMissionSets();

        int setIndex = 0;

        m_CurrentMission.Clear();
		setIndex = UnityEngine.Random.Range(0, m_MissionList.Count);
		MissionData[] missionData = m_MissionList[setIndex].missionData;

		for (int i = 0; i < missionData.Length; i++)
		{
			MissionDataFile data = new MissionDataFile();
			data.MissionDescription = missionData[i].languageKey;
			data.MissionProgress = missionData[i].progress;
			data.MissionProgressing = 0;
			data.MissionTarget = missionData[i].target;
			data.RewardCoin = missionData[i].reward;
			data.SetNum = missionData[i].set;
			data.isRewarded = 0;
			data.isCleared = 0;
			data.SelectedCount = missionData[i].selectedCount = 3;
			m_CurrentMission.Add(data);
		}
    }
    public void SelectDailyMission()
    {
        LoadMissionSets();
        int setIndex = 0;
        m_CurrentMission.Clear();

        // Up to 99 random draws look for a set whose first entry's selectedCount is 0; if none
        // matches, m_CurrentMission stays empty and the counters keep their values.
        for (int i = 1; i < 100; i++)
        {
            setIndex = UnityEngine.Random.Range(0, m_MissionList.Count);
            MissionData[] missionData = m_MissionList[setIndex].missionData;

            if (missionData[0].selectedCount == 0)
            {
                for (int j = 0; j < missionData.Length; j++)
                {
                    MissionDataFile data = new MissionDataFile();
                    data.MissionDescription = missionData[j].languageKey;
                    data.MissionProgress = missionData[j].progress;
                    data.MissionProgressing = 0;
                    data.MissionTarget = missionData[j].target;
                    data.RewardCoin = missionData[j].reward;
                    data.SetNum = missionData[j].set;
                    data.isRewarded = 0;
                    data.isCleared = 0;
                    data.SelectedCount = missionData[j].selectedCount = 3;
                    m_CurrentMission.Add(data);
                }
                ClearMissionCount = 0;
                isRewardAllClear = false;
                break;
            }
        }
    }
    private void LoadMissionSets()
    {
        // The list object is new, but the missionData arrays it reaches belong to the game data,
        // so the selectedCount writes in both builders change those arrays.
        m_MissionList = new List<MissionDataSet>(Data_Manager.Instance.gamedata.missionSet);          

    }


    //파일저장
    public void SaveToFile()
    {
        DataPath = Application.persistentDataPath;

        //1단계 데이터 리스트 클래스생성

        MissionDataList = new MissionDataFileList();
        MissionDataList.m_MissionData_List = new List<MissionDataFile>();
        MissionDataList.rewardAllClear = this.isRewardAllClear;
        //2단계 리스트에 저장


        var missionDataListCount = m_CurrentMission.Count;
        for (int i = 0; i < missionDataListCount; i++)
        {
            MissionDataList.m_MissionData_List.Add(m_CurrentMission[i]);
        }
        MissionDataList.ClearMissionCount = this.ClearMissionCount;

        System.Action blockSaveToFile = () =>
        {    
            // Any failure is swallowed with no retry or report.
            try
            {
                if (DataPath == string.Empty || DataPath == null)
                {
                    DataPath = Application.persistentDataPath;
                }

                // The file holds JSON despite its name, and LoadFromFile builds the same path, so
                // a change here must be made there too.
                string FileName = @"\MS.bin";
                string DestPath = DataPath + FileName;


                // 3단계 파일스트림 생성
                using FileStream MissionStream = new FileStream(DestPath, FileMode.Create);
                // FileMode.Create replaces any earlier file, and closing the writer flushes the
                // JSON to disk.
                StreamWriter MissionWriter = new StreamWriter(MissionStream);

                // 4단계 클래스의 데이터를 직렬화
                MissionWriter.Write(JsonUtility.ToJson(MissionDataList));

                // 5단계 파일스트림 닫기
                MissionWriter.Close();
            }
            catch
            {

            }
        };

        // The save runs off the main thread, so Application.persistentDataPath is read and the
        // list is copied above, before the lambda, where the main thread changes neither meanwhile.
        Loom.RunAsync(blockSaveToFile);       
    }



    //파일로드
    private void LoadFromFile(bool isProgressReset = false)
    {
        DataPath = Application.persistentDataPath;

        if (DataPath == string.Empty || DataPath == null)
        {
            DataPath = Application.persistentDataPath;
        }

        string fileName = @"\MS.bin";
        string destPath = DataPath + fileName;
        FileStream fs = null;

        try
        {
            // FileMode.Open throws when the file is absent, which sends a first load to the catch
            // block.
            fs = new FileStream(destPath, FileMode.Open);

            StreamReader missionReader = new StreamReader(fs);
            MissionDataList = JsonUtility.FromJson<MissionDataFileList>(missionReader.ReadToEnd());
            fs.Close();

        }
        catch (Exception)
        {
            if (fs != null)
            {
                fs.Close();
            }
            // A missing or unreadable file starts a new set; SaveToFile sets MissionDataList to a
            // copy of it, and the block below then copies back the same list.
            CreateNewDailyMission();
            SaveToFile();
        }
        // If parsing produced no object, the current missions are left as they were.
        if (MissionDataList != null)
        {
            if (MissionDataList.m_MissionData_List.Count != 0)
            {
                m_CurrentMission.Clear();

                for (int i = 0; i < MissionDataList.m_MissionData_List.Count; i++)
                {
                    m_CurrentMission.Add(MissionDataList.m_MissionData_List[i]);
                }

                ClearMissionCount = MissionDataList.ClearMissionCount;
                isRewardAllClear = MissionDataList.rewardAllClear;

                // With isProgressReset the clear count drops to 0, and a fresh set replaces the
                // loaded one only if the all-clear reward was taken; isRewardAllClear keeps its
                // loaded value either way.
                if (isProgressReset == true)
                {
                    ClearMissionCount = MissionDataList.ClearMissionCount = 0;
                    if (isRewardAllClear == true)
                    {
                        CreateNewDailyMission();                        
                    }
                    SaveToFile();
                }
            }
            else
            {
                // A saved file with an empty mission list counts as no data and gets a new set.
                CreateNewDailyMission();
                SaveToFile();
            }
        }
    }



    /// <summary>
    /// A nonzero Score checks score missions and ignores blockNum; a Score of 0 reports one block
    /// numbered blockNum. Every call ends with a save, even when nothing changed.
    /// </summary>
    public void ReportMission(int blockNum, int Score = 0)
    {
        //클리어 , 리워드 다 마쳤는지에 대한 체크

        if (Score != 0)
        {
            var missionCount = m_CurrentMission.Count;

            for (int i = 0; i < missionCount; i++)
            {
                // Only score missions pass this test. With MissionTarget 500, a Score of 620
                // clears the mission and 480 does not.
                if (m_CurrentMission[i].MissionProgress == 0 && m_CurrentMission[i].MissionTarget <= Score && m_CurrentMission[i].isCleared != 1 && m_CurrentMission[i].isRewarded != 1)
                {
                    m_CurrentMission[i].isCleared = 1;

                    ClearMissionCount++;
                    MissionMark(true);
                    if (OnClear != null)
                    {
                        OnClear(m_CurrentMission[i]);
                    }
                }
            }
        }
        else
        {
            var missionCount = m_CurrentMission.Count;

            for (int i = 0; i < missionCount; i++)
            {
                var mission = m_CurrentMission[i];

                // The MissionProgressing < MissionProgress test keeps score missions out, because
                // 0 < 0 is false. With MissionProgress 3 and MissionTarget 7, three reports of
                // block 7 take MissionProgressing from 0 to 3, and the third report clears the
                // mission.
                if (blockNum == mission.MissionTarget &&
                    mission.isCleared != 1 &&
                    mission.isRewarded != 1 &&
                    mission.MissionProgressing < mission.MissionProgress)
                {
                    mission.MissionProgressing++;

                    if (mission.MissionProgressing >= mission.MissionProgress)
                    {
                        mission.MissionProgressing = mission.MissionProgress;
                        mission.isCleared = 1;

                        ClearMissionCount++;
                        MissionMark(true);
                        if (OnClear != null)
                        {
                            OnClear(mission);
                        }                      

                    }
                }
            }
        }

        SaveToFile();
    }


    //미션버튼에 미션마크 키고 끄기
    public void MissionMark(bool show)
    {
        // Showing and hiding the mark go together with the animator triggers "open" and "close".
        if (show == true)
        {
            m_MissionMark.SetActive(true);
            m_MissionAnimator.SetTrigger("open");
        }
        else
        {
            m_MissionMark.SetActive(false);
            m_MissionAnimator.SetTrigger("close");
        }
    }

    public void MissionButtonActive(bool active)
    {
        m_MissionButton.SetActive(active);
    }
}
