/// <summary>
/// A classic game in progress, saved as JSON to be continued: board size, the block uid of each
/// cell (0 empty, row by row from the top), score and moves.
/// </summary>
[System.Serializable]
public class GameSceneData
{
    public MAPSIZE mapSize;
    public int[] cells;
    public int score;
    public int moveCount;

    public GameSceneData()
    {
    }

    public GameSceneData(Simulator simulator, int score)
    {
        mapSize = (MAPSIZE)(simulator.mapSizeX - 3);
        cells = new int[simulator.grid.Length];
        for (int i = 0; i < cells.Length; i++)
            cells[i] = simulator.grid[i] == null ? 0 : simulator.grid[i].uid;
        this.score = score;
        moveCount = simulator.moveCount;
    }
}
