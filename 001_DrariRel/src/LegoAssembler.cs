using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the generated levels. Generate chains room templates left to right (right to left when
/// reversed), SpawnGeometry builds their blocks, puts the entrance and the exit snake in place and
/// records spawn positions, and the Spawn* methods fill the level from those positions.
/// </summary>
// Runs before the other scripts, so the entrance and the exit snake stand in place by their Start.
[DefaultExecutionOrder(-100)]
public class LegoAssembler : MonoBehaviour
{
    // One cell is one 2-unit tile, as in the hand-built levels.
    const float TILE = 2f;
    // Rock laid around the rooms when filling, in cells.
    const int BORDER = 3;
    // No spawn positions this close to the start and the exit, in cells.
    const int CLEARANCE = 6;

    public GameObject solidBlock;
    public GameObject breakableBlock;
    public GameObject platform;
    public GameObject blueberry;
    public List<GameObject> groundDressing = new List<GameObject>();
    public List<GameObject> roofDressing = new List<GameObject>();
    public bool reverse;

    [HideInInspector]
    public WorldPopulator populator;

    Dictionary<Vector2Int, LegoCell> grid = new Dictionary<Vector2Int, LegoCell>();
    Dictionary<string, List<Vector2Int>> positions = new Dictionary<string, List<Vector2Int>>();
    List<Vector2Int> rewardCells = new List<Vector2Int>();
    Vector2Int startCell, exitCell;
    int nextX, exitRow, rooms;
    int solid = LegoCell.SOLID;
    float floorY, highY;
    int width;

    public float HIGH_Y { get { return highY; } }
    public int WIDTH { get { return width; } }

    void Start()
    {
        Generate();
    }

    public virtual void Generate()
    {
        grid.Clear();
        rewardCells.Clear();
        positions.Clear();
        positions.Add("ground", new List<Vector2Int>());
        positions.Add("air", new List<Vector2Int>());
        positions.Add("roof", new List<Vector2Int>());
        positions.Add("wall", new List<Vector2Int>());
        nextX = 0;
        exitRow = 0;
        rooms = 0;
        populator = FindObjectOfType<WorldPopulator>();
    }

    /// <summary>
    /// Puts the room after the last one, its entry at the height of the last one's exit.
    /// </summary>
    public void AddRoom(RoomLego room)
    {
        int bottom = exitRow - room.entry;
        for (int x = 0; x < room.width; x++)
        {
            for (int y = 0; y < room.height; y++)
            {
                grid[new Vector2Int(nextX + x, bottom + y)] = room.cells[x, y];
            }
        }
        nextX += room.width;
        exitRow = bottom + room.exit;
        rooms++;
    }

    /// <summary>
    /// One block per cell of the given value. fill lays rock around the rooms, closing the level
    /// in; breakables turns about one in ten of the blocks lining the rooms breakable. Then moves
    /// the entrance and the exit to their cells and records the spawn positions.
    /// </summary>
    public void SpawnGeometry(int solid = LegoCell.SOLID, bool fill = false, bool breakables = false)
    {
        this.solid = solid;
        if (fill) Fill();
        if (breakables) AddBreakables();

        int minX = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
        floorY = float.MaxValue;
        foreach (KeyValuePair<Vector2Int, LegoCell> pair in grid)
        {
            Vector2Int c = pair.Key;
            LegoCell cell = pair.Value;
            minX = Mathf.Min(minX, c.x);
            maxX = Mathf.Max(maxX, c.x);
            maxY = Mathf.Max(maxY, c.y);

            Vector2 pos = CellToWorld(c);
            if (cell.value == solid)
            {
                Spawn(cell.type == LegoCell.BlockType.breakable ? breakableBlock : solidBlock, pos, 1);
                floorY = Mathf.Min(floorY, pos.y);
            }
            else if (cell.type == LegoCell.BlockType.platform) Spawn(platform, pos, 1);
            else if (cell.type == LegoCell.BlockType.playerStart) startCell = c;
            else if (cell.type == LegoCell.BlockType.playerExit) exitCell = c;
            else if (cell.type == LegoCell.BlockType.reward) rewardCells.Add(c);
        }
        width = Mathf.RoundToInt((maxX - minX + 1) * TILE);
        highY = CellToWorld(new Vector2Int(0, maxY)).y;

        populator.levelStart.transform.position = CellToWorld(startCell);
        populator.levelEnd.transform.position = CellToWorld(exitCell);

        foreach (KeyValuePair<Vector2Int, LegoCell> pair in grid)
        {
            RecordPosition(pair.Key, pair.Value);
        }
    }

    void Fill()
    {
        HashSet<Vector2Int> rock = new HashSet<Vector2Int>();
        foreach (Vector2Int c in grid.Keys)
        {
            for (int x = -BORDER; x <= BORDER; x++)
            {
                for (int y = -BORDER; y <= BORDER; y++)
                {
                    Vector2Int n = new Vector2Int(c.x + x, c.y + y);
                    if (!grid.ContainsKey(n)) rock.Add(n);
                }
            }
        }
        foreach (Vector2Int c in rock)
        {
            grid[c] = new LegoCell(solid);
        }
    }

    void AddBreakables()
    {
        foreach (KeyValuePair<Vector2Int, LegoCell> pair in grid)
        {
            Vector2Int c = pair.Key;
            LegoCell cell = pair.Value;
            if (cell.value != solid || cell.type != LegoCell.BlockType.empty) continue;
            bool lining = IsOpen(c.x - 1, c.y) || IsOpen(c.x + 1, c.y) || IsOpen(c.x, c.y - 1) || IsOpen(c.x, c.y + 1);
            if (lining && Uhh.Chance(10)) cell.type = LegoCell.BlockType.breakable;
        }
    }

    /// <summary>
    /// ground: on a block; roof: under one; wall: beside one; air: nothing in the 8 cells around.
    /// </summary>
    void RecordPosition(Vector2Int c, LegoCell cell)
    {
        if (cell.value == solid || cell.type != LegoCell.BlockType.empty) return;
        if (Near(c, startCell) || Near(c, exitCell)) return;

        if (IsSolid(c.x, c.y - 1)) positions["ground"].Add(c);
        if (IsSolid(c.x, c.y + 1)) positions["roof"].Add(c);
        if (IsSolid(c.x - 1, c.y) || IsSolid(c.x + 1, c.y)) positions["wall"].Add(c);

        bool air = true;
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if (IsSolid(c.x + x, c.y + y) || IsPlatform(c.x + x, c.y + y)) air = false;
            }
        }
        if (air) positions["air"].Add(c);
    }

    bool Near(Vector2Int a, Vector2Int b)
    {
        int x = a.x - b.x, y = a.y - b.y;
        return x * x + y * y < CLEARANCE * CLEARANCE;
    }

    bool IsSolid(int x, int y)
    {
        LegoCell cell;
        return grid.TryGetValue(new Vector2Int(x, y), out cell) && cell.value == solid;
    }

    bool IsOpen(int x, int y)
    {
        LegoCell cell;
        return grid.TryGetValue(new Vector2Int(x, y), out cell) && cell.value != solid;
    }

    bool IsPlatform(int x, int y)
    {
        LegoCell cell;
        return grid.TryGetValue(new Vector2Int(x, y), out cell) && cell.type == LegoCell.BlockType.platform;
    }

    Vector2 CellToWorld(Vector2Int c)
    {
        // A reversed level is the mirror image, so its path runs right to left.
        return (Vector2)transform.position + new Vector2(reverse ? -c.x : c.x, c.y) * TILE;
    }

    /// <summary>
    /// Height of the lowest block.
    /// </summary>
    public float Floor()
    {
        return floorY;
    }

    public void Spawn(GameObject prefab, Vector2 pos, int n)
    {
        for (int i = 0; i < n; i++)
        {
            Instantiate(prefab, pos, Quaternion.identity);
        }
    }

    /// <summary>
    /// A random position of the kind ("ground", "air", "roof" or "wall"); NOWHERE when none is
    /// left.
    /// </summary>
    public Vector2 RandomPosition(string kind)
    {
        List<Vector2Int> list = positions[kind];
        if (list.Count == 0) return God.NOWHERE;
        return CellToWorld(list[Random.Range(0, list.Count)]);
    }

    /// <summary>
    /// Like RandomPosition, but the position is used up for every kind.
    /// </summary>
    public Vector2 TakeRandomPosition(string kind)
    {
        List<Vector2Int> list = positions[kind];
        if (list.Count == 0) return God.NOWHERE;
        Vector2Int c = list[Random.Range(0, list.Count)];
        foreach (List<Vector2Int> other in positions.Values)
        {
            other.Remove(c);
        }
        return CellToWorld(c);
    }

    /// <summary>
    /// Drops the air positions that are more than height units above the block below them, or
    /// that have none below.
    /// </summary>
    public void TrimAirpositions(int height)
    {
        int cells = Mathf.FloorToInt(height / TILE);
        positions["air"].RemoveAll(c =>
        {
            for (int i = 1; i <= cells; i++)
            {
                if (IsSolid(c.x, c.y - i)) return false;
            }
            return true;
        });
    }

    public void SpawnGroundAgents(int n)
    {
        SpawnAgents("ground", populator.groundEnemies, populator.groundEnemiesHard, n);
    }

    public void SpawnAirAgents(int n)
    {
        SpawnAgents("air", populator.airEnemies, populator.airEnemiesHard, n);
    }

    public void SpawnRoofAgents(int n)
    {
        SpawnAgents("roof", populator.roofEnemies, populator.roofEnemiesHard, n);
    }

    public void SpawnWallAgents(int n)
    {
        SpawnAgents("wall", populator.wallEnemies, populator.wallEnemiesHard, n);
    }

    void SpawnAgents(string kind, List<GameObject> enemies, List<GameObject> hardEnemies, int n)
    {
        List<GameObject> list = new List<GameObject>(enemies);
        // From difficulty 3 the hard enemies join the mix.
        if (CurrentLevel.DIFFICULTY >= 3) list.AddRange(hardEnemies);
        if (list.Count == 0) return;

        for (int i = 0; i < n && positions[kind].Count > 0; i++)
        {
            God.SpawnAgent(populator.RandomFrom(list), TakeRandomPosition(kind));
        }
    }

    /// <summary>
    /// Gear that players left the last level without lies a few steps into the start room.
    /// </summary>
    public void SpawnMissingGear()
    {
        Vector2 pos = CellToWorld(startCell);
        Vector2 step = (reverse ? Vector2.left : Vector2.right) * TILE;
        if (CurrentLevel.GUN_MISSING) God.SpawnAgent(Spawner.STANDARD_GUN, pos + step * 2);
        if (CurrentLevel.HEAD_MISSING) God.SpawnAgent(Spawner.STANDARD_HEAD, pos + step * 3);
        if (CurrentLevel.BACKPACK_MISSING) Spawner.Backpack(pos + step * 4);
        CurrentLevel.GUN_MISSING = false;
        CurrentLevel.HEAD_MISSING = false;
        CurrentLevel.BACKPACK_MISSING = false;
    }

    /// <summary>
    /// An upgrade on every reward cell (the secret rooms), and a heart and a few coins on the
    /// ground.
    /// </summary>
    public void SpawnRewards()
    {
        foreach (Vector2Int c in rewardCells)
        {
            Spawner.RandomUpgrade(CellToWorld(c), Vector2.zero);
        }
        if (positions["ground"].Count > 0) Spawner.Heart(TakeRandomPosition("ground"));
        for (int i = 0; i < 3 && positions["ground"].Count > 0; i++)
        {
            Spawner.Coin(TakeRandomPosition("ground"), Vector2.zero);
        }
    }

    /// <summary>
    /// Two blueberries per room, in the air.
    /// </summary>
    public void SpawnBlueberries()
    {
        for (int i = 0; i < rooms * 2 && positions["air"].Count > 0; i++)
        {
            God.SpawnAgent(blueberry, TakeRandomPosition("air"));
        }
    }

    /// <summary>
    /// n pieces on the ground and n on the roof. As in the hand-built levels, each sits at the
    /// centre of the block it stands on or hangs from.
    /// </summary>
    public void SpawnDressing(int n)
    {
        for (int i = 0; i < n; i++)
        {
            if (groundDressing.Count > 0 && positions["ground"].Count > 0)
            {
                GameObject prefab = groundDressing[Random.Range(0, groundDressing.Count)];
                Instantiate(prefab, TakeRandomPosition("ground") + Vector2.down * TILE, Quaternion.identity);
            }
            if (roofDressing.Count > 0 && positions["roof"].Count > 0)
            {
                GameObject prefab = roofDressing[Random.Range(0, roofDressing.Count)];
                Instantiate(prefab, TakeRandomPosition("roof") + Vector2.up * TILE, Quaternion.identity);
            }
        }
    }
}
