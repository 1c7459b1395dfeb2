/// <summary>
/// The game data file (Resources/gamedata) with the stage tables of Resources/stages.
/// </summary>
[System.Serializable]
public class GameData
{
    public int[] hiddenCellTable;
    public MissionDataSet[] missionSet;
    public MusicCollectionDataSet[] musicCollectionDataSet;
    public RandomBoxTable[] randomBoxData;
    public StageData[] stageInfoData;
    public StageData[] stageInfoDataHard;
    public StageData[] stageInfoDataB;
}
