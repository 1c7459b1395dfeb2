using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    [Fact]
    public void SaveAndLoadKeepThePlayerWithLoadsRepairsAndTheJsonRoundTrip()
    {
        // A fresh folder and a null instance make the getter build a new default player: 500 coins
        // and 3 of each of the first five items.
        Application.persistentDataPath = TestGame.NewDataFolder();
        PlayerData.instance = null;
        var player = PlayerData.instance;
        Assert.Equal(500, player.coin);
        Assert.Equal(new[] { 3, 3, 3, 3, 3 }, player.itemCount.Take(5));

        player.coin = 1234;
        player.AddMusicItem("ALBUM_2");
        player.GetScore(3).star = 2;
        // These fields are set to values the load is expected to repair: the slot with an empty
        // bgmData reloads as null, selectedBgm drops to -1 and a null numCell becomes 12 zeros.
        player.slots[1] = new MyBGMSlotData { bgmData = new int[0] };
        player.selectedBgm = 1;
        player.numCell = null;
        player.Save();

        var loaded = PlayerData.Load();
        Assert.Equal(1234, loaded.coin);
        Assert.Equal(2, loaded.GetScore(3).star);
        Assert.Equal(20, loaded.GetExtraItem("MUSIC_02_PIECE"));
        Assert.Equal(-1, loaded.selectedBgm);
        Assert.Null(loaded.slots[1].bgmData);
        Assert.Equal(new int[12], loaded.numCell);

        string json = loaded.ToJson();
        Assert.DoesNotContain("canHardMode", json);
        // The replace edits the coin value, so 1234 must appear nowhere else in the JSON.
        PlayerData.SaveFromJson(json.Replace("1234", "77"));
        Assert.Equal(77, PlayerData.Load().coin);
    }

    [Fact]
    public void ADaysMissionsAreReportedSavedAndReloadedTheSameDay()
    {
        using var game = new TestGame();
        var missions = Data_Manager.Instance.m_Mission_Manager;
        Assert.Equal(3, missions.m_CurrentMission.Count);
        // Of the three missions, one has progress above zero (the block mission) and one has zero
        // (the score mission).
        var block = missions.m_CurrentMission.First(m => m.MissionProgress > 0);
        var score = missions.m_CurrentMission.First(m => m.MissionProgress == 0);

        missions.ReportMission(block.MissionTarget);
        // Only the report equal to MissionTarget counts, so progress ends at 1.
        missions.ReportMission(block.MissionTarget * 2);
        // One point short does not clear the mission; reaching the target does.
        missions.ReportMission(0, score.MissionTarget - 1);
        Assert.Equal(1, block.MissionProgressing);
        Assert.Equal(0, score.isCleared);
        missions.ReportMission(0, score.MissionTarget);
        Assert.Equal(1, score.isCleared);
        Assert.Equal(1, missions.ClearMissionCount);

        string saved = Application.persistentDataPath + @"\MS.bin";
        // Waits up to 100 × 20 ms = 2 s for MS.bin to hold the cleared count before restarting.
        for (int i = 0; i < 100 && !(File.Exists(saved) && File.ReadAllText(saved).Contains("\"ClearMissionCount\":1")); i++)
            Thread.Sleep(20);
        // A restart on the same day must bring back the same missions with their progress.
        game.Restart();
        var reloaded = Data_Manager.Instance.m_Mission_Manager.m_CurrentMission;
        Assert.Equal(block.MissionDescription, reloaded.First(m => m.MissionProgress > 0).MissionDescription);
        Assert.Equal(1, reloaded.First(m => m.MissionTarget == block.MissionTarget).MissionProgressing);
        Assert.Equal(1, reloaded.First(m => m.MissionProgress == 0).isCleared);
    }
}
