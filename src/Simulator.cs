using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The board's rules without the view: 2048's slide and merge, the stage features and missions,
/// the items. Game_Manager plays every move through it and draws its grid; when isReal, what the
/// view must show is queued in ActionSet. Cell (x, y) is grid[x + y * mapSizeX], y 0 being the
/// top row, so UP moves blocks toward y 0.
/// </summary>
public class Simulator
{
    public struct IntVector
    {
        public int x;
        public int y;

        public IntVector(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// A block. previousPosition is where it stood before the last move or item; x is -1 for a
    /// block that move made (a spawn, or a merge, whose mergedFrom is {mover, target}).
    /// </summary>
    public class SimCell
    {
        public IntVector position;
        public IntVector previousPosition = new IntVector(-1, -1);
        /// <summary>
        /// Twice the block number; 0 for stone, wood and bush.
        /// </summary>
        public int uid;
        public BlockType blockType = BlockType.Normal;
        public CellType1 attrType1;
        public CellType2 attrType2;
        public CellType3 attrType3;
        /// <summary>
        /// A time bomb's moves left.
        /// </summary>
        public int attrValue1;
        public SimCell[] mergedFrom;
        public bool willbedestroy;
        public bool isTarget;
        /// <summary>
        /// A block this one replaces in place; no rule here replaces one, so it stays null.
        /// </summary>
        public SimCell removeTile;

        public SimCell(int x, int y, int uid)
        {
            position = new IntVector(x, y);
            this.uid = uid;
        }

        /// <summary>
        /// Stone, wood, bush and a block held by a vine or leaves never slide.
        /// </summary>
        public bool IsFixed
        {
            get { return blockType != BlockType.Normal || attrType2 != CellType2.None || attrType3 != CellType3.None; }
        }
    }

    /// <summary>
    /// The board chosen in ClassicModeSelectPopup (side (int)size + 3); a static outlives a scene
    /// reload.
    /// </summary>
    public static MAPSIZE classicMapSize = MAPSIZE.MAP_4x4;

    // Steps of DRAG_DIRECTION NONE, LEFT, RIGHT, UP, DOWN.
    static readonly int[] DX = { 0, -1, 1, 0, 0 };
    static readonly int[] DY = { 0, 0, 0, -1, 1 };

    public SimCell[] grid;
    /// <summary>
    /// Flags on the floor, by cell: a merge on the cell or the hammer takes one.
    /// </summary>
    public bool[] flag;
    public int mapSizeX;
    public int mapSizeY;
    /// <summary>
    /// The played board: only it queues ActionSet events.
    /// </summary>
    public bool isReal;
    /// <summary>
    /// Whether the last swipe changed the board.
    /// </summary>
    public bool moveCountDown;
    public int moveCount;
    public int moveLimit;
    /// <summary>
    /// The highest block number on the board.
    /// </summary>
    public int highNumber;
    /// <summary>
    /// The Simulator's own score, the merged blocks' numbers; Data_Manager.m_Score follows it
    /// through ActionType.SCORE.
    /// </summary>
    public int score;
    public bool over;
    public bool missionClear;
    public bool timeBombOver;

    bool isStage;
    /// <summary>
    /// The stage's single mission (Flag, Score, Fruit, Tile or Bush); Basic for none.
    /// </summary>
    MapMissionType singleMission;
    int clearScore;
    int[] missionUid;
    int[] missionLeft;

    public int GetArray(int x, int y)
    {
        return x + y * mapSizeX;
    }

    bool Inside(int x, int y)
    {
        return x >= 0 && y >= 0 && x < mapSizeX && y < mapSizeY;
    }

    void Act(ActionType type, int x, int y, int value)
    {
        if (isReal)
            ActionSet.Add(type, x, y, value);
    }

    void Init(int sizeX, int sizeY, bool stage)
    {
        mapSizeX = sizeX;
        mapSizeY = sizeY;
        isStage = stage;
        grid = new SimCell[sizeX * sizeY];
        flag = new bool[grid.Length];
        singleMission = MapMissionType.Basic;
        missionUid = missionLeft = new int[0];
        score = moveCount = moveLimit = 0;
        over = missionClear = timeBombOver = false;
    }

    /// <summary>
    /// An empty board of classicMapSize with two blocks.
    /// </summary>
    public void SetupClassic()
    {
        int size = (int)classicMapSize + 3;
        Init(size, size, false);
        Spawn();
        Spawn();
        UpdateState();
    }

    /// <summary>
    /// A saved classic game: its board, score and moves.
    /// </summary>
    public void SetupClassic(GameSceneData data)
    {
        int size = (int)data.mapSize + 3;
        Init(size, size, false);
        for (int i = 0; i < grid.Length; i++)
        {
            if (data.cells[i] > 0)
                grid[i] = new SimCell(i % size, i / size, data.cells[i]);
        }
        score = data.score;
        moveCount = data.moveCount;
        UpdateState();
    }

    /// <summary>
    /// The 1-based stage of the current table (hard, normal or type B).
    /// </summary>
    public void Setup(int stage)
    {
        var data = Data_Manager.Instance.gamedata;
        var table = PlayerData.instance.isHardMode ? data.stageInfoDataHard
            : (MainSceneScript.isTypeNormal ? data.stageInfoData : data.stageInfoDataB);
        Setup(table[stage - 1]);
    }

    public void Setup(StageData stage)
    {
        Init(stage.mapSizeX, stage.mapSizeY, true);
        moveLimit = stage.moveLimit;
        clearScore = stage.clearScore;
        singleMission = (MapMissionType)(stage.missionType - 1);
        missionUid = stage.missionUid;
        missionLeft = (int[])stage.missionCount.Clone();
        for (int y = 0; y < mapSizeY; y++)
        {
            string[] row = stage.board[y].Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            for (int x = 0; x < mapSizeX; x++)
                Parse(row[x], x, y);
        }
        UpdateState();
    }

    /// <summary>
    /// One cell of StageData.board: a leading number, then letters each with an optional number.
    /// </summary>
    void Parse(string token, int x, int y)
    {
        var c = new SimCell(x, y, 0);
        int k = 0;
        while (k < token.Length)
        {
            char ch = char.IsDigit(token[k]) ? '#' : token[k++];
            int n = 0;
            while (k < token.Length && char.IsDigit(token[k]))
                n = n * 10 + token[k++] - '0';
            switch (ch)
            {
                case '#': c.uid = n * 2; break;
                case 'S': c.blockType = BlockType.Stone; break;
                case 'W': c.blockType = BlockType.Wood; break;
                case 'B': c.blockType = BlockType.Bush1 + n - 1; break;
                case 'f': c.attrType1 = CellType1.Fruit; break;
                case 'b': c.attrType1 = CellType1.Bomb; break;
                case 'r': c.attrType1 = CellType1.Reverse; break;
                case 't': c.attrType1 = CellType1.TimeBomb; c.attrValue1 = n; break;
                case 'v': c.attrType2 = CellType2.Vine; break;
                case 'l': c.attrType3 = (CellType3)n; break;
                case 'F': flag[GetArray(x, y)] = true; break;
            }
        }
        if (c.uid > 0 || c.blockType != BlockType.Normal)
            grid[GetArray(x, y)] = c;
    }

    /// <summary>
    /// A cell in StageData.board's form.
    /// </summary>
    string Token(int i)
    {
        var c = grid[i];
        string s = ".";
        if (c != null)
        {
            s = c.blockType == BlockType.Normal ? (c.uid / 2).ToString() : c.blockType == BlockType.Stone ? "S"
                : c.blockType == BlockType.Wood ? "W" : "B" + (c.blockType - BlockType.Bush1 + 1);
            if (c.attrType1 != CellType1.None)
                s += "fbrt"[(int)c.attrType1 - 1] + (c.attrType1 == CellType1.TimeBomb ? c.attrValue1.ToString() : "");
            if (c.attrType2 == CellType2.Vine)
                s += "v";
            if (c.attrType3 != CellType3.None)
                s += "l" + (int)c.attrType3;
        }
        if (flag[i])
            s = c == null ? "F" : s + "F";
        return s;
    }

    public void printGrid()
    {
        var sb = new StringBuilder();
        for (int y = 0; y < mapSizeY; y++)
        {
            for (int x = 0; x < mapSizeX; x++)
                sb.Append(Token(GetArray(x, y)).PadLeft(6));
            sb.Append('\n');
        }
        sb.Append("score " + score + " moves " + moveCount + "/" + moveLimit);
        Debug.Log(sb.ToString());
    }

    /// <summary>
    /// Starts a new move or item: every block remembers where it stands and forgets its merge,
    /// so the next redraw animates only what follows.
    /// </summary>
    public void MoveReset()
    {
        foreach (var c in grid)
        {
            if (c != null)
            {
                c.previousPosition = c.position;
                c.mergedFrom = null;
            }
        }
    }

    /// <summary>
    /// 2048's move: free blocks slide toward the direction (reverse blocks the other way) and an
    /// equal block merges once per move. A move that changed the board counts, breaks and takes
    /// what its merges reach, ticks the time bombs and spawns a block. isTest is Game_Manager's
    /// flag (always false); the rules do not depend on it.
    /// </summary>
    public void MovePanelTest(DRAG_DIRECTION direction, bool isTest)
    {
        MoveReset();
        var merges = new List<SimCell>();
        int dx = DX[(int)direction], dy = DY[(int)direction], before = score;
        moveCountDown = Slide(dx, dy, false, merges) | Slide(-dx, -dy, true, merges);
        if (!moveCountDown)
            return;

        foreach (var m in merges)
            AfterMerge(m);
        if (merges.Count > 0)
        {
            var last = merges[merges.Count - 1].position;
            if (merges.Count > 1)
                Act(ActionType.COMBO, last.x, last.y, merges.Count);
            if (singleMission == MapMissionType.Score && before < clearScore && score >= clearScore)
                Act(ActionType.CLEAR_BASICMISSION, last.x, last.y, 0);
        }
        moveCount++;
        foreach (var c in grid)
        {
            if (c != null && c.attrType1 == CellType1.TimeBomb && --c.attrValue1 <= 0)
            {
                timeBombOver = true;
                Act(ActionType.PARTICLE, c.position.x, c.position.y, (int)PARTICLEEFFECT.DYNAMITE);
            }
        }
        Spawn();
        UpdateState();
    }

    /// <summary>
    /// Slides the free blocks (only reverse ones when reverse) by (dx, dy), the farthest first;
    /// a block merges into an equal normal block not made by this move. True when one moved.
    /// </summary>
    bool Slide(int dx, int dy, bool reverse, List<SimCell> merges)
    {
        bool moved = false;
        for (int k = 0; k < grid.Length; k++)
        {
            int x = dx > 0 ? mapSizeX - 1 - k % mapSizeX : k % mapSizeX;
            int y = dy > 0 ? mapSizeY - 1 - k / mapSizeX : k / mapSizeX;
            var cell = grid[GetArray(x, y)];
            if (cell == null || cell.IsFixed || (cell.attrType1 == CellType1.Reverse) != reverse)
                continue;

            int tx = x, ty = y;
            while (Inside(tx + dx, ty + dy) && grid[GetArray(tx + dx, ty + dy)] == null)
            {
                tx += dx;
                ty += dy;
            }
            var next = Inside(tx + dx, ty + dy) ? grid[GetArray(tx + dx, ty + dy)] : null;
            if (next != null && next.blockType == BlockType.Normal && next.uid == cell.uid && next.mergedFrom == null)
            {
                grid[GetArray(x, y)] = null;
                grid[GetArray(tx + dx, ty + dy)] = Merge(cell, next);
                merges.Add(grid[GetArray(tx + dx, ty + dy)]);
                moved = true;
            }
            else if (tx != x || ty != y)
            {
                grid[GetArray(x, y)] = null;
                grid[GetArray(tx, ty)] = cell;
                cell.position = new IntVector(tx, ty);
                moved = true;
            }
        }
        return moved;
    }

    /// <summary>
    /// The block made by cell moving into next: score, block made, block target, a vine freed, a
    /// leaf peeled. It keeps only the peeled leaves: the sources' fruit is taken, a time bomb
    /// defused, reverse lost (a bomb goes off in AfterMerge).
    /// </summary>
    SimCell Merge(SimCell cell, SimCell next)
    {
        // The new uid is twice cell.uid, so its block number is cell.uid.
        int x = next.position.x, y = next.position.y, number = cell.uid;
        var m = new SimCell(x, y, cell.uid * 2);
        m.mergedFrom = new[] { cell, next };
        cell.position = next.position;
        score += number;
        Act(ActionType.SCORE, x, y, number);
        Act(ActionType.BLOCKCREATE, x, y, number);
        for (int i = 0; i < missionUid.Length; i++)
        {
            if (missionUid[i] == m.uid && missionLeft[i] > 0)
            {
                missionLeft[i]--;
                Act(ActionType.CLEAR_MISSION, x, y, m.uid);
            }
        }
        if (next.attrType2 == CellType2.Vine)
            Act(ActionType.PARTICLE, x, y, (int)PARTICLEEFFECT.BREAKVINE);
        if (next.attrType3 != CellType3.None)
        {
            m.attrType3 = next.attrType3 - 1;
            Act(ActionType.BREAK_LEAF, x, y, 0);
            if (m.attrType3 == CellType3.None)
                Collect(MapMissionType.Tile, ActionType.CLEAR_LEAF, x, y);
        }
        foreach (var c in m.mergedFrom)
        {
            if (c.attrType1 == CellType1.Fruit)
                Collect(MapMissionType.Fruit, ActionType.CLEAR_FRUIT, x, y);
            else if (c.attrType1 == CellType1.TimeBomb)
                Act(ActionType.PARTICLE, x, y, (int)PARTICLEEFFECT.BREAKDYNAMITE);
        }
        return m;
    }

    /// <summary>
    /// After the slide: a merge takes the flag under it, breaks a step of the wood and bushes
    /// beside it, and a bomb merged there clears the eight cells around.
    /// </summary>
    void AfterMerge(SimCell m)
    {
        int p = GetArray(m.position.x, m.position.y);
        TakeFlag(p);
        foreach (int n in Around(p, false))
        {
            var c = grid[n];
            if (c == null || c.blockType < BlockType.Wood)
                continue;
            Act(c.blockType == BlockType.Wood ? ActionType.BREAK_TILE : ActionType.BREAK_BUSH, c.position.x, c.position.y, 0);
            if (c.blockType == BlockType.Wood || c.blockType == BlockType.Bush1)
                Remove(n);
            else
                c.blockType--;
        }
        if (m.mergedFrom[0].attrType1 == CellType1.Bomb || m.mergedFrom[1].attrType1 == CellType1.Bomb)
        {
            Act(ActionType.BOMB, m.position.x, m.position.y, 0);
            foreach (int n in Around(p, true))
                Remove(n);
        }
    }

    /// <summary>
    /// The cells beside p, with the corners or not.
    /// </summary>
    List<int> Around(int p, bool corners)
    {
        var list = new List<int>();
        int x = p % mapSizeX, y = p / mapSizeX;
        for (int j = y - 1; j <= y + 1; j++)
        {
            for (int i = x - 1; i <= x + 1; i++)
            {
                if (Inside(i, j) && (i != x || j != y) && (corners || i == x || j == y))
                    list.Add(GetArray(i, j));
            }
        }
        return list;
    }

    /// <summary>
    /// Takes a block off the board; what it carried counts for the missions.
    /// </summary>
    void Remove(int i)
    {
        var c = grid[i];
        if (c == null)
            return;
        grid[i] = null;
        int x = c.position.x, y = c.position.y;
        if (c.attrType1 == CellType1.Fruit)
            Collect(MapMissionType.Fruit, ActionType.CLEAR_FRUIT, x, y);
        if (c.attrType3 != CellType3.None)
            Collect(MapMissionType.Tile, ActionType.CLEAR_LEAF, x, y);
        if (c.blockType == BlockType.Wood)
            Collect(MapMissionType.Tile, ActionType.CLEAR_TILE, x, y);
        if (c.blockType >= BlockType.Bush1)
            Collect(MapMissionType.Bush, ActionType.CLEAR_BUSH, x, y);
    }

    void TakeFlag(int i)
    {
        if (!flag[i])
            return;
        flag[i] = false;
        Collect(MapMissionType.Flag, ActionType.CLEAR_FLAG, i % mapSizeX, i / mapSizeX);
    }

    /// <summary>
    /// A piece cleared flies to the mission box when it is the stage's single mission.
    /// </summary>
    void Collect(MapMissionType kind, ActionType type, int x, int y)
    {
        if (singleMission == kind)
            Act(type, x, y, 0);
    }

    /// <summary>
    /// A 2 (one in ten a 4) on a random empty cell.
    /// </summary>
    void Spawn()
    {
        var free = new List<int>();
        for (int i = 0; i < grid.Length; i++)
        {
            if (grid[i] == null)
                free.Add(i);
        }
        if (free.Count == 0)
            return;
        int p = free[Random.Range(0, free.Count)];
        grid[p] = new SimCell(p % mapSizeX, p / mapSizeX, Random.Range(0, 10) == 0 ? 8 : 4);
        Act(ActionType.BLOCKCREATE, p % mapSizeX, p / mapSizeX, grid[p].uid / 2);
    }

    void UpdateHigh()
    {
        highNumber = 0;
        foreach (var c in grid)
        {
            if (c != null && c.uid / 2 > highNumber)
                highNumber = c.uid / 2;
        }
    }

    void UpdateState()
    {
        UpdateHigh();
        missionClear = isStage && GetLeftMissionCount(0) == 0 && System.Array.TrueForAll(missionLeft, n => n == 0);
        over = !missionClear && (timeBombOver || !tileMoveAvailable() || (isStage && moveCount >= moveLimit));
    }

    /// <summary>
    /// What is left of a mission: the block target of that uid, or for 0 the single mission (its
    /// pieces on the board, or the score still missing).
    /// </summary>
    public int GetLeftMissionCount(int uid)
    {
        if (uid != 0)
        {
            int i = System.Array.IndexOf(missionUid, uid);
            return i < 0 ? 0 : missionLeft[i];
        }
        if (singleMission == MapMissionType.Score)
            return Mathf.Max(0, clearScore - score);
        int left = 0;
        for (int i = 0; i < grid.Length; i++)
        {
            var c = grid[i];
            if (singleMission == MapMissionType.Flag ? flag[i] : c != null
                && (singleMission == MapMissionType.Fruit ? c.attrType1 == CellType1.Fruit
                : singleMission == MapMissionType.Bush ? c.blockType >= BlockType.Bush1
                : singleMission == MapMissionType.Tile && (c.blockType == BlockType.Wood || c.attrType3 != CellType3.None)))
                left++;
        }
        return left;
    }

    /// <summary>
    /// True while some swipe changes the board: a free block beside an empty cell or an equal
    /// normal block.
    /// </summary>
    public bool tileMoveAvailable()
    {
        for (int i = 0; i < grid.Length; i++)
        {
            var c = grid[i];
            if (c == null || c.IsFixed)
                continue;
            foreach (int n in Around(i, false))
            {
                if (grid[n] == null || (grid[n].blockType == BlockType.Normal && grid[n].uid == c.uid))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// How many blocks a continue can remove: the normal blocks.
    /// </summary>
    public int deleteCountCell()
    {
        return System.Array.FindAll(grid, c => c != null && c.blockType == BlockType.Normal).Length;
    }

    /// <summary>
    /// A continue on a full board: the count smallest normal blocks go (ActionType.BOMB_REMOVE
    /// takes their panels at once; no redraw follows).
    /// </summary>
    public void RemoveCellContinue(int count)
    {
        var cells = new List<int>();
        for (int i = 0; i < grid.Length; i++)
        {
            if (grid[i] != null && grid[i].blockType == BlockType.Normal)
                cells.Add(i);
        }
        cells.Sort((a, b) => grid[a].uid != grid[b].uid ? grid[a].uid - grid[b].uid : a - b);
        for (int k = 0; k < count && k < cells.Count; k++)
        {
            Act(ActionType.BOMB_REMOVE, cells[k] % mapSizeX, cells[k] / mapSizeX, 0);
            Remove(cells[k]);
        }
        UpdateHigh();
    }

    /// <summary>
    /// An item that leaves no block that can move gets a new block, as a move does, so play goes
    /// on (an empty board is not full).
    /// </summary>
    void AfterItem()
    {
        if (!tileMoveAvailable())
            Spawn();
        UpdateState();
    }

    /// <summary>
    /// Shuffle item: the free blocks swap places at random.
    /// </summary>
    public void ItemShuffle()
    {
        MoveReset();
        var cells = new List<int>();
        for (int i = 0; i < grid.Length; i++)
        {
            if (grid[i] != null && !grid[i].IsFixed)
                cells.Add(i);
        }
        var blocks = cells.ConvertAll(i => grid[i]);
        for (int k = blocks.Count - 1; k > 0; k--)
        {
            int r = Random.Range(0, k + 1);
            var t = blocks[k];
            blocks[k] = blocks[r];
            blocks[r] = t;
        }
        for (int k = 0; k < cells.Count; k++)
        {
            grid[cells[k]] = blocks[k];
            blocks[k].position = new IntVector(cells[k] % mapSizeX, cells[k] / mapSizeX);
        }
        AfterItem();
    }

    /// <summary>
    /// Delete item: every block of that number goes (Game_Manager calls MoveReset first).
    /// </summary>
    public void DeleteBlock(int number)
    {
        for (int i = 0; i < grid.Length; i++)
        {
            if (grid[i] != null && grid[i].blockType == BlockType.Normal && grid[i].uid == number * 2)
                Remove(i);
        }
        AfterItem();
    }

    /// <summary>
    /// Hammer on a cell: breaks its block, whatever it is. False when the cell is empty.
    /// </summary>
    public bool ItemBomb(int x, int y)
    {
        MoveReset();
        int i = GetArray(x, y);
        if (grid[i] == null)
            return false;
        Act(ActionType.BOMB, x, y, 0);
        Remove(i);
        AfterItem();
        return true;
    }

    /// <summary>
    /// Hammer on an empty cell: breaks the floor there, taking its flag.
    /// </summary>
    public void ItemBombFloor(int x, int y)
    {
        MoveReset();
        TakeFlag(GetArray(x, y));
        AfterItem();
    }
}
