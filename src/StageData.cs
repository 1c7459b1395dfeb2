/// <summary>
/// One stage of Resources/stages (gamedata.stageInfoData, stageInfoDataHard, stageInfoDataB).
/// </summary>
[System.Serializable]
public class StageData
{
    /// <summary>
    /// The stage number shown, 1-based.
    /// </summary>
    public int id;
    /// <summary>
    /// (int)MapMissionType + 1: UIStageItem shows mission icon missionType - 1. Fruit, Tile, Bush,
    /// Flag and Score also name the stage's single mission (Simulator.GetLeftMissionCount(0)).
    /// </summary>
    public int missionType;
    /// <summary>
    /// A SOUND_SET index.
    /// </summary>
    public int musicNumber;
    public int clearScore;
    public int clearStar2;
    public int clearStar3;
    public int mapSizeX;
    public int mapSizeY;
    public int moveLimit;
    /// <summary>
    /// The starting board, one string per row from the top, cells split by spaces: "." empty, a
    /// number a block of that number, "S" stone, "W" wood, "B1".."B4" bush; suffixes on a block:
    /// "f" fruit, "b" bomb, "r" reverse, "t5" time bomb of 5 moves, "v" vine, "l3" 3 leaves;
    /// "F" (alone or as a suffix) a flag on the floor. Simulator.printGrid prints this form.
    /// </summary>
    public string[] board;
    /// <summary>
    /// Block targets: make the block of uid missionUid[i] (twice its number, as CLEAR_MISSION and
    /// GetLeftMissionCount pass it) missionCount[i] times.
    /// </summary>
    public int[] missionUid;
    public int[] missionCount;
}
