using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The board's rules on the Simulator alone (no view, isReal false), boards written in
/// StageData.board's form.
/// </summary>
public class SimulatorTests
{
    const DRAG_DIRECTION L = DRAG_DIRECTION.LEFT, R = DRAG_DIRECTION.RIGHT, U = DRAG_DIRECTION.UP;

    /// <summary>
    /// Reset and seed 7 make the spawned blocks repeat from run to run. missionType is stored one
    /// higher than the enum. A uid of 0 means no block mission. Width is the number of cells in the
    /// first row.
    /// </summary>
    static Simulator Stage(MapMissionType type, int uid, int count, int moves, params string[] rows)
    {
        ActionSet.Reset();
        Random.InitState(7);
        var sim = new Simulator();
        sim.Setup(new StageData
        {
            missionType = (int)type + 1, clearScore = 8, moveLimit = moves, board = rows,
            mapSizeX = rows[0].Split(' ').Length, mapSizeY = rows.Length,
            missionUid = uid == 0 ? new int[0] : new[] { uid }, missionCount = uid == 0 ? new int[0] : new[] { count },
        });
        return sim;
    }

    /// <summary>
    /// A board whose only mission (a 4096) is out of reach.
    /// </summary>
    static Simulator Board(params string[] rows)
    {
        // The mission uid 8192 is shown as 4096.
        return Stage(MapMissionType.Basic, 8192, 1, 99, rows);
    }

    static Simulator.SimCell At(Simulator s, int x, int y)
    {
        return s.grid[s.GetArray(x, y)];
    }

    static int N(Simulator s, int x, int y)
    {
        // A uid is twice the shown number, so uid 8 reads as 4. An empty cell reads as 0.
        return At(s, x, y) == null ? 0 : At(s, x, y).uid / 2;
    }

    static int Count(Simulator s)
    {
        // Counts every occupied cell, stones included.
        return s.grid.Count(c => c != null);
    }

    static Simulator Classic(params int[] cells)
    {
        var sim = new Simulator();
        // Classic cells are uids, not shown numbers, with 0 meaning empty.
        sim.SetupClassic(new GameSceneData { mapSize = MAPSIZE.MAP_4x4, cells = cells, score = 40, moveCount = 3 });
        return sim;
    }

    [Fact]
    public void SlideMergesEachBlockOncePerMove()
    {
        // Row 0 gives 4 4 rather than 8, because each block merges once per move. Row 1 gives 8 8.
        // Score 16 is the sum of the merged values 4, 4 and 8.
        var s = Board("2 2 2 2", "4 4 8 .", ". . . .", "2 . . .");
        s.MovePanelTest(L, false);
        Assert.Equal(new[] { 4, 4, 8, 8 }, new[] { N(s, 0, 0), N(s, 1, 0), N(s, 0, 1), N(s, 1, 1) });
        Assert.Equal(2, N(s, 0, 3));
        var merged = At(s, 0, 0);
        // A merged cell is new (x -1). mergedFrom[0] is the trailing block and mergedFrom[1] the
        // leading one.
        Assert.Equal(-1, merged.previousPosition.x);
        Assert.Equal(1, merged.mergedFrom[0].previousPosition.x);
        Assert.Equal(0, merged.mergedFrom[1].previousPosition.x);
        Assert.NotNull(At(s, 0, 1).mergedFrom);
        Assert.Equal(4 + 4 + 8, s.score);
        Assert.Equal(8, s.highNumber);
        Assert.True(s.moveCountDown);
        Assert.Equal(1, s.moveCount);
        // The five blocks left after merging, plus one spawned block.
        Assert.Equal(5 + 1, Count(s));

        s = Board(". . . .", "2 . . .", ". . . .", "2 . . .");
        s.MovePanelTest(U, false);
        Assert.Equal(4, N(s, 0, 0));
        Assert.Equal((3, 1), (At(s, 0, 0).mergedFrom[0].previousPosition.y, At(s, 0, 0).mergedFrom[1].previousPosition.y));
    }

    [Fact]
    public void NoMoveNeitherCountsNorSpawns()
    {
        // Neither block can move left.
        var s = Board("2 . . .", "4 . . .", ". . . .", ". . . .");
        s.MovePanelTest(L, false);
        Assert.False(s.moveCountDown);
        Assert.Equal(0, s.moveCount);
        Assert.Equal(2, Count(s));
    }

    [Fact]
    public void ClassicBoardsAndGameOver()
    {
        // classicMapSize is static, so it is set back to 4x4 for the boards that follow.
        Simulator.classicMapSize = MAPSIZE.MAP_5x5;
        var s = new Simulator();
        s.SetupClassic();
        Assert.Equal(25, s.grid.Length);
        Assert.Equal(2, Count(s));
        Simulator.classicMapSize = MAPSIZE.MAP_4x4;

        // uids 4 and 8 in a checkerboard, since (i + i / 4) % 2 flips along both rows and columns.
        // No neighbours match, so no move is left.
        int[] full = Enumerable.Range(0, 16).Select(i => (i + i / 4) % 2 == 0 ? 4 : 8).ToArray();
        s = Classic(full);
        Assert.True(s.over);
        Assert.False(s.tileMoveAvailable());

        // A single empty cell is enough to allow a move.
        full[15] = 0;
        s = Classic(full);
        Assert.False(s.over);
        var saved = new GameSceneData(s, 40);
        Assert.Equal(MAPSIZE.MAP_4x4, saved.mapSize);
        Assert.Equal(full, saved.cells);
        Assert.Equal((40, 3), (s.score, s.moveCount));
    }

    [Fact]
    public void ContinueRemovesTheSmallestBlocks()
    {
        // Each row has uids 4, 8, 16, 32, and every other row is shifted one step up to 8, 16, 32,
        // 64. No neighbours are equal, so the board is over.
        var s = Classic(Enumerable.Range(0, 16).Select(i => 4 << (i % 4 + i / 4 % 2)).ToArray());
        Assert.True(s.over);
        Assert.Equal(16, s.deleteCountCell());
        // Removes four blocks, smallest first: both uid 4 blocks, then two of the four uid 8
        // blocks.
        s.RemoveCellContinue(4);
        Assert.Equal(12, Count(s));
        Assert.DoesNotContain(s.grid, c => c != null && c.uid == 4);
        Assert.True(s.tileMoveAvailable());
    }

    [Fact]
    public void Items()
    {
        var s = Board("2 4 8 S", "2 4 . .", ". . . .", ". . . F");
        s.ItemShuffle();
        // The shuffle moves only numbered blocks. The stone stays put, and every cell's position
        // must match its grid index.
        Assert.Equal(new[] { 2, 2, 4, 4, 8 }, s.grid.Where(c => c != null && c.uid > 0).Select(c => c.uid / 2).OrderBy(n => n));
        Assert.Equal(BlockType.Stone, At(s, 3, 0).blockType);
        Assert.True(s.grid.Where(c => c != null).All(c => s.grid[s.GetArray(c.position.x, c.position.y)] == c));

        s.MoveReset();
        // Removes every block shown as 2 (uid 4): six occupied cells become four.
        s.DeleteBlock(2);
        Assert.Equal(4, Count(s));
        Assert.DoesNotContain(s.grid, c => c != null && c.uid == 4);

        // A bomb on an empty cell fails; on the stone it succeeds and clears the cell.
        Assert.False(s.ItemBomb(2, 2));
        Assert.True(s.ItemBomb(3, 0));
        Assert.Null(At(s, 3, 0));
        s.ItemBombFloor(3, 3);
        Assert.False(s.flag[s.GetArray(3, 3)]);
    }

    [Fact]
    public void BlockTargetsAndMoveLimit()
    {
        // Two 4+4 merges make the two 8s (uid 16) the mission asks for.
        var s = Stage(MapMissionType.Basic, 16, 2, 5, "4 4 . .", ". . . .", ". . . .", "4 4 . .");
        Assert.Equal(2, s.GetLeftMissionCount(16));
        s.MovePanelTest(L, false);
        Assert.Equal(0, s.GetLeftMissionCount(16));
        Assert.True(s.missionClear);
        Assert.False(s.over);

        // With one move and only one merge, the move limit ends the stage with one 8 still needed.
        s = Stage(MapMissionType.Basic, 16, 2, 1, "4 4 . .", ". . . .", ". . . .", ". . . .");
        s.MovePanelTest(L, false);
        Assert.Equal(1, s.GetLeftMissionCount(16));
        Assert.True(s.over);
        Assert.False(s.missionClear);
    }

    [Fact]
    public void SingleMissions()
    {
        // The score mission starts at clearScore 8, and one 4+4 merge scores it.
        var s = Stage(MapMissionType.Score, 0, 0, 9, "4 4 . .", ". . . .", ". . . .", ". . . .");
        Assert.Equal(8, s.GetLeftMissionCount(0));
        s.MovePanelTest(L, false);
        Assert.True(s.missionClear);

        s = Stage(MapMissionType.Fruit, 0, 0, 9, "2f 2 . .", ". . . .", ". . . .", ". . . .");
        Assert.Equal(1, s.GetLeftMissionCount(0));
        s.MovePanelTest(L, false);
        Assert.True(s.missionClear);

        // The right move merges the 2s onto the flag at (3,0). The bomb then clears the flag left
        // at (0,1).
        s = Stage(MapMissionType.Flag, 0, 0, 9, "2 . . 2F", "F . . .", ". . . .", ". . . .");
        Assert.Equal(2, s.GetLeftMissionCount(0));
        s.MovePanelTest(R, false);
        Assert.Equal(1, s.GetLeftMissionCount(0));
        s.ItemBombFloor(0, 1);
        Assert.True(s.missionClear);
    }

    [Fact]
    public void TilesLeavesAndBushesBreakByMerges()
    {
        // A merge on the two-level leaf cell drops it to Leave1 and clears the W cell below,
        // leaving one.
        var s = Stage(MapMissionType.Tile, 0, 0, 9, "4l2 4 . .", "W . . .", ". . . .", ". . . .");
        Assert.Equal(2, s.GetLeftMissionCount(0));
        s.MovePanelTest(L, false);
        Assert.Equal((8, CellType3.Leave1), (N(s, 0, 0), At(s, 0, 0).attrType3));
        Assert.Null(At(s, 0, 1));
        Assert.Equal(1, s.GetLeftMissionCount(0));

        // The bush next to the merge drops one level. The stone away from it is untouched.
        s = Stage(MapMissionType.Bush, 0, 0, 9, "2 2 . .", "B2 . . .", ". . . .", "S . . .");
        s.MovePanelTest(L, false);
        Assert.Equal(BlockType.Bush1, At(s, 0, 1).blockType);
        Assert.Equal(BlockType.Stone, At(s, 0, 3).blockType);
        Assert.Equal(1, s.GetLeftMissionCount(0));
    }

    [Fact]
    public void StoneVineAndReverse()
    {
        // Row 0: the 2 stops at the stone. Row 1: the vine holds its 2 in place, and the merge
        // into it removes the vine. Row 2: the reversed block slides left.
        var s = Board("2 . S .", "2 2v . .", ". 2r . 2", ". . . .");
        s.MovePanelTest(R, false);
        Assert.Equal((2, BlockType.Stone), (N(s, 1, 0), At(s, 2, 0).blockType));
        Assert.Equal((4, CellType2.None), (N(s, 1, 1), At(s, 1, 1).attrType2));
        Assert.Equal((2, CellType1.Reverse), (N(s, 0, 2), At(s, 0, 2).attrType1));
        Assert.Equal(2, N(s, 3, 2));

        // With no merge, the vine keeps the block and stays.
        s = Board("2v . . 2", ". . . .", ". . . .", ". . . .");
        s.MovePanelTest(R, false);
        Assert.Equal((2, CellType2.Vine), (N(s, 0, 0), At(s, 0, 0).attrType2));
    }

    [Fact]
    public void BombsAndTimeBombs()
    {
        // The bomb merge clears the 4 and the 8 below it. Left are the merged 4, the far stone and
        // one spawned block.
        var s = Board("2b 2 . .", "4 8 . .", ". . . .", ". . . S");
        s.MovePanelTest(L, false);
        Assert.Equal((4, CellType1.None), (N(s, 0, 0), At(s, 0, 0).attrType1));
        Assert.Equal(BlockType.Stone, At(s, 3, 3).blockType);
        Assert.NotEqual(8, N(s, 1, 1));
        Assert.Equal(3, Count(s));

        // The time bomb counts down by one per move and ends the stage when it runs out.
        s = Board("4t2 . . .", ". . . .", ". . . .", ". . . .");
        s.MovePanelTest(R, false);
        Assert.Equal(1, s.grid.Single(c => c?.attrType1 == CellType1.TimeBomb).attrValue1);
        Assert.False(s.over);
        s.MovePanelTest(L, false);
        Assert.True(s.moveCountDown);
        Assert.True(s.timeBombOver);
        Assert.True(s.over);
    }

    [Fact]
    public void ShippedStageOne()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        PlayerData.instance.isHardMode = false;
        MainSceneScript.isTypeNormal = true;
        // Seed 3 fixes the spawns, so alternating up and left clears shipped stage 1 within 30
        // moves.
        Random.InitState(3);
        var s = new Simulator();
        s.Setup(1);
        Assert.Equal((4, 4), (s.mapSizeX, s.mapSizeY));
        Assert.Equal(2, s.GetLeftMissionCount(16));
        s.MovePanelTest(L, false);
        Assert.Equal(1, s.GetLeftMissionCount(16));
        for (int i = 0; i < 30 && !s.missionClear && !s.over; i++)
            s.MovePanelTest(i % 2 == 0 ? U : L, false);
        Assert.True(s.missionClear);
    }
}
