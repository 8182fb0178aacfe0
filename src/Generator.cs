/*
 * Builds a grid maze through random walks and then instantiates it. The map is 2n+1 slots on a
 * side, with rooms on odd coordinates and the slots between them used for corridors and walls.
 * Generate seeds Random and runs postBuildIterations walks from the start, moving one straight run
 * at a time through MapUtils. Each run marks the slots it crosses as used, lists entered rooms in
 * cells and walls the slot just past its stop. Each walk's parent chain becomes a path, and the
 * longest path goes to the tester and supplies the end point. BuildMap and BuildGround then place
 * prefabs under a new root, and MapFiller and EnvironmentFiller run last.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyButtons;

public class Generator : MonoBehaviour
{
    [Header("Basic parameters")]
    [SerializeField]
    private IntRange rangeX;
    [SerializeField]
    private IntRange rangeY;

    [SerializeField]
    private float cellSizeX = 1f;
    [SerializeField]
    private float cellSizeY = 1f;

    [SerializeField]
    private bool randomStartPosition = true;
    /// <summary>
    /// Read as set when randomStartPosition is off; otherwise each Generate replaces it with an odd
    /// room coordinate.
    /// </summary>
    public int startX;
    public int startY;
    [SerializeField]
    private int steps;
    [SerializeField]
    private GameObject endPoint;

    [SerializeField]
    private int maxStepLength = 100;
    [SerializeField, Range(1, 8)]
    private int postBuildIterations = 1;

    [Header("Walls")]
    [SerializeField]
    private GameObject[] walls;
    [Header("Connected Walls")]
    [SerializeField]
    private GameObject[] connectWalls;

    [Header("Edges")]
    [SerializeField]
    private GameObject edgeGround;
    [SerializeField]
    private GameObject connectEdgeGround;

    [Header("Grounds")]
    [SerializeField]
    private GameObject[] lightGrounds;
    [SerializeField]
    private GameObject[] darkGrounds;

    [SerializeField]
    private float edgeOffset = 0.15f;

    [SerializeField, Header("Other")]
    private Tester tester;
    [SerializeField]
    private bool show = true;

    [SerializeField]
    private bool useNormalRandom;
    [SerializeField]
    public bool drawPaths = true;
    /// <summary>
    /// When on, Generate saves the current Random.state into seed; turning it off later replays
    /// that seed and rebuilds the same draws.
    /// </summary>
    [SerializeField]
    private bool autoSeed;
    [SerializeField]
    private Random.State seed;
    [SerializeField]
    private Transform root;

    /// <summary>
    /// One array per walk, start first, in local grid units at height 0.
    /// </summary>
    public List<Vector3[]> paths;
    /// <summary>
    /// Room slots entered by walks, in order; a room is listed again each time a walk enters it.
    /// </summary>
    public List<Cell> cells;
    /// <summary>
    /// Indexed as [x, y] and recreated on every Generate.
    /// </summary>
    public Cell[,] map;

    [SerializeField]
    private MapFiller mapFiller;
    [SerializeField]
    private EnvironmentFiller environmentFiller;

    /// <summary>
    /// Exposed so the fillers can place items at x * sizeX, y * sizeY, the same way Build does.
    /// </summary>
    public float sizeX
    {
        get { return cellSizeX; }
    }

    public float sizeY
    {
        get { return cellSizeY; }
    }

    /// <summary>
    /// Each read draws a new random prefab, so two walls can differ; the array needs at least one
    /// entry whenever it is read.
    /// </summary>
    private GameObject wall
    {
        get { return walls[Random.Range(0, walls.Length)]; }
    }

    private GameObject connectWall
    {
        get { return connectWalls[Random.Range(0, connectWalls.Length)]; }
    }

    private GameObject lightGround
    {
        get { return lightGrounds[Random.Range(0, lightGrounds.Length)]; }
    }

    private GameObject darkGround
    {
        get { return darkGrounds[Random.Range(0, darkGrounds.Length)]; }
    }

    void Awake()
    {
        Messenger.RegisterAll(this);
    }

    // Use this for initialization
    void Start()
    {

    }

    [Button()]
    public void Generate()
    {
        Clean();
        if (!autoSeed)
        {
            // Restoring the saved state before any draw makes this run's Random draws repeat the
            // earlier ones.
            Random.state = seed;
        }
        else
        {
            seed = Random.state;
        }


        int xLength = rangeX.value;
        int yLength = rangeY.value;
        // Two slots per room plus a border: xLength 3 gives 7 columns, with rooms at 1, 3 and 5
        // and the slots between and around them left for corridors and walls.
        int mapXLength = xLength * 2 + 1;
        int mapYLength = yLength * 2 + 1;

        map = new Cell[mapXLength, mapYLength];
        for (int y = 0; y < map.GetLength(1); y++)
        {
            for (int x = 0; x < map.GetLength(0); x++)
            {
                map[x, y] = new Cell(x, y);
            }
        }

        if (randomStartPosition)
        {
            // The integer Random.Range excludes its top value, so xLength 3 gives 0..2 and a start
            // X of 1, 3 or 5.
            startX = Random.Range(0, xLength) * 2 + 1;
            startY = Random.Range(0, yLength) * 2 + 1;
        }

        for (int i = 0; i < postBuildIterations; i++)
        {
            Cell currentCell = map[startX, startY];
            Side lastSide = Side.None;
            for (int j = 0; j < steps; j++)
            {
                var avalibleSides = MapUtils.GetAvalibleSides(currentCell.x, currentCell.y, map, lastSide);
                // Sides are drawn from avalibleSides; the retry loop ends once every side has come
                // up empty and been removed from remainingSides.
                var remainingSides = new List<Side>(avalibleSides);

                Cell[] cells = null;
                Side sideAvalible = Side.None;
                while (true)
                {
                    if (remainingSides.Count == 0) break;
                    sideAvalible = avalibleSides[Random.Range(0, avalibleSides.Length)];
                    cells = MapUtils.GetAvalibleCellsOnSide(currentCell.x, currentCell.y, map, sideAvalible, true);
                    if (cells.Length == 0)
                    {
                        remainingSides.Remove(sideAvalible);
                        continue;
                    }
                    break;
                }
                // No side has a reachable cell, so this walk stops early and its path is shorter
                // than steps.
                if (cells == null || cells.Length == 0) break;

                // A half-normal index, capped at maxStepLength; it is used only when
                // useNormalRandom is set.
                int randCell = AdvancedRandom.HalfNormalRandom(0, cells.Length);
                randCell = randCell > maxStepLength ? maxStepLength : randCell;
                var selectedCell = useNormalRandom ?
                    cells[randCell] :
                    cells[Random.Range(0, cells.Length)];

                // Marks the run from the current slot up to the chosen one, then walls the slot
                // beyond it to close the run's far end.
                MarkCellsAsUsed(currentCell.x, currentCell.y, selectedCell.x, selectedCell.y, map);

                BuildWall(selectedCell.x, selectedCell.y, map, sideAvalible);
                lastSide = sideAvalible;

                // Parent links lead back toward the start, and the path trace below follows them.
                selectedCell.parent = currentCell;
                currentCell = selectedCell;
            }


            List<Vector3> path = new List<Vector3>();
            // Parents live on the shared map cells and later walks overwrite them, so the counter
            // caps the trace at steps links, which also ends it if the links ever form a loop.
            int counter = steps;
            while (currentCell.parent != null && counter-- > 0)
            {

                path.Add(new Vector3(currentCell.x * cellSizeX, 0f, currentCell.y * cellSizeY));

                currentCell = currentCell.parent;
            }

            // The loop stops at the slot with no parent without adding it, so the start is
            // appended here and Reverse then puts it first.
            path.Add(new Vector3(startX * cellSizeX, 0f, startY * cellSizeY));
            path.Reverse();
            paths.Add(path.ToArray());

        }

        // The strict comparison keeps the first of several equally long paths; with at least one
        // walk, every path holds the start, so longestPath always ends up set.
        int longest = 0;
        Vector3[] longestPath = null;
        for (int i = 0; i < paths.Count; i++)
        {
            if (longest < paths[i].Length)
            {
                longest = paths[i].Length;
                longestPath = paths[i];
            }
        }

        if (tester != null)
        {
            if (show)
            {
                tester.SetPath(longestPath);
            }
            // The tester is placed on the first point of the path, which is the start, converted
            // through the generator's transform.
            tester.SetPosition(transform.TransformPoint(longestPath[0]));
        }

        // Every built prefab goes under this root, 3 units down, so that Clean can remove the
        // whole maze by destroying it.
        root = new GameObject("GeneratorRoot").transform;
        root.SetParent(transform, false);
        root.localPosition = new Vector3(0, -3f, 0);

        BuildMap();

        BuildGround();

        // The fillers run after building because they read map, cells and the start from this
        // component.
        if (mapFiller != null)
            mapFiller.Generate();

        if (environmentFiller != null)
            environmentFiller.Generate();
    }

    [Button()]
    private void Clean()
    {
        // Creates the lists if they are missing, so that Generate can add to them.
        if (paths == null)
            paths = new List<Vector3[]>();
        if (cells == null)
            cells = new List<Cell>();

        // Destroy is used in Play mode and DestroyImmediate in edit mode, because the deferred
        // Destroy cannot be used outside Play mode.
        if (root != null)
            if (Application.isPlaying)
                Destroy(root.gameObject);
            else
                DestroyImmediate(root.gameObject);

        if (mapFiller != null)
            mapFiller.Clean();

        if (environmentFiller != null)
            environmentFiller.Clean();

        paths.Clear();
        cells.Clear();
    }

    /// <summary>
    /// Ground under every slot the walks used or entered, alternating light and dark; an edge piece
    /// under each wall, edgeOffset lower.
    /// </summary>
    private void BuildGround()
    {
        for (int y = 0; y < map.GetLength(1); y++)
        {
            for (int x = 0; x < map.GetLength(0); x++)
            {
                // Checkerboard by slot parity: (1,1) gets a light tile and (2,1) a dark one. A
                // room reached only as a run's end is in cells but not marked used, so both tests
                // are needed.
                if (map[x, y].used || cells.Contains(map[x, y]))
                    Build((x + y) % 2 == 0 ? lightGround : darkGround, x, y, 0f);
                if (map[x, y].type == CellType.Wall)
                    Build(NeedInConnectWall(x, y, map) ? connectEdgeGround : edgeGround, x, y, -edgeOffset);
            }
        }
    }

    /// <summary>
    /// A wall on every Wall slot, and the end point on the last point of the longest path.
    /// </summary>
    private void BuildMap()
    {
        for (int y = 0; y < map.GetLength(1); y++)
        {
            for (int x = 0; x < map.GetLength(0); x++)
            {
                if (map[x, y].type == CellType.Wall)
                    Build(NeedInConnectWall(x, y, map) ? connectWall : wall, x, y, 0f);
            }
        }

        // The same choice as in Generate: the first of several equally long paths.
        Vector3[] longestPath = paths[0];
        foreach (var path in paths)
            if (path.Length > longestPath.Length)
                longestPath = path;

        var end = longestPath[longestPath.Length - 1];
        // Converts the local position back to grid indices, with rounding to absorb float error;
        // for example, (7.5, 0, 4.5) with a cell size of 1.5 gives slot (5, 3).
        int endX = Mathf.RoundToInt(end.x / cellSizeX);
        int endY = Mathf.RoundToInt(end.z / cellSizeY);
        map[endX, endY].type = CellType.EndPoint;
        Build(endPoint, endX, endY, 0f);
    }

    private void Build(GameObject prefab, int x, int y, float height)
    {
        // Because the instance is parented to root, its position is local to root and Clean
        // removes it.
        var built = Instantiate(prefab, root);
        built.transform.localPosition = new Vector3(x * cellSizeX, height, y * cellSizeY);
    }

    /// <summary>
    /// True when a wall slot ends a wall run along one axis (a wall on one side and none opposite)
    /// or has walls on all four sides; a missing neighbour counts as not a wall. Only a slot in the
    /// middle of a straight run, or one with no wall neighbours, gets the plain piece. For walls at
    /// (2,3), (3,3) and (4,3) with nothing above or below, the middle slot gets a plain wall and
    /// the two ends get connected pieces.
    /// </summary>
    private bool NeedInConnectWall(int x, int y, Cell[,] map)
    {
        bool need = false;

        Cell left = null, right = null, up = null, down = null;
        if (x + 1 < map.GetLength(0))
        {
            right = map[x + 1, y];
        }
        if (x - 1 > 0)
        {
            left = map[x - 1, y];
        }

        if (y + 1 < map.GetLength(1))
        {
            up = map[x, y + 1];
        }
        if (y - 1 > 0)
        {
            down = map[x, y - 1];
        }

        if (!need)
        {
            need = right != null &&
                right.type == CellType.Wall &&
                ((left != null && left.type != CellType.Wall) || left == null);
        }

        if (!need)
        {
            need = left != null &&
                left.type == CellType.Wall &&
                ((right != null && right.type != CellType.Wall) || right == null);
        }

        if (!need)
        {
            need = down != null &&
                down.type == CellType.Wall &&
                ((up != null && up.type != CellType.Wall) || up == null);
        }

        if (!need)
        {
            need = up != null &&
                up.type == CellType.Wall &&
                ((down != null && down.type != CellType.Wall) || down == null);
        }

        if (!need)
        {
            need = up != null &&
                up.type == CellType.Wall &&
                down != null &&
                down.type == CellType.Wall &&
                left != null &&
                left.type == CellType.Wall &&
                right != null &&
                right.type == CellType.Wall;
        }

        return need;
    }

    /// <summary>
    /// Precondition: the two slots differ and share a row or column. The direction comes from
    /// whichever coordinate changes, and the loop moves one slot at a time until it meets the end.
    /// </summary>
    private void MarkCellsAsUsed(int sX, int sY, int eX, int eY, Cell[,] map)
    {
        Side s = Side.None;
        if (eX == sX)
        {
            if (eY > sY)
            {
                s = Side.Up;
            }
            else
            {
                s = Side.Down;
            }
        }
        else
        {
            if (eX > sX)
            {
                s = Side.Right;
            }
            else
            {
                s = Side.Left;
            }
        }

        int incrementX = 0;
        int incrementY = 0;

        switch (s)
        {
            case Side.Left:
                incrementX--;
                break;
            case Side.Right:
                incrementX++;
                break;
            case Side.Up:
                incrementY++;
                break;
            case Side.Down:
                incrementY--;
                break;
        }

        // From (1,1) to (5,1), slots (1,1) through (4,1) are marked used with side Right, and
        // (3,1) and (5,1) are added to cells; the end slot itself is not marked.
        do
        {
            map[sX, sY].used = true;
            map[sX, sY].lastSide = s;
            sX += incrementX;
            sY += incrementY;
            if (sX % 2 == 1 && sY % 2 == 1)
            {
                // Only slots with both coordinates odd, the rooms, are listed. A room crossed
                // again is added again, and MapFiller drops the repeats.
                cells.Add(map[sX, sY]);
            }
        } while (sX != eX || sY != eY);
    }

    /// <summary>
    /// Walls the slot one step past (x, y) in the walk's direction; for example, after moving Right
    /// onto (5,1) the wall goes on (6,1). For odd coordinates this stays inside the 2n+1 grid, and
    /// None builds no wall.
    /// </summary>
    private void BuildWall(int x, int y, Cell[,] map, Side side)
    {
        switch (side)
        {
            case Side.None:
                break;
            case Side.Left:
                map[--x, y].type = CellType.Wall;
                break;
            case Side.Right:
                map[++x, y].type = CellType.Wall;
                break;
            case Side.Up:
                map[x, ++y].type = CellType.Wall;
                break;
            case Side.Down:
                map[x, --y].type = CellType.Wall;
                break;
        }
    }

    private void OnDrawGizmos()
    {
        if (paths == null || paths.Count == 0 || !drawPaths) return;

        Gizmos.color = Color.magenta;
        // The start marker and the paths are drawn at height 4 in root space.
        Gizmos.DrawWireSphere(root.TransformPoint(
            new Vector3(startX * cellSizeX, 4f, startY * cellSizeY)), 0.25f);

        var colors = new Color[] { Color.white, Color.green, Color.blue, Color.yellow, Color.blue, Color.cyan, Color.gray, Color.magenta };
        for (int i = 0;i<paths.Count;i++)
        {
            var path = paths[i];
            // Walk i uses colour i; postBuildIterations is capped at 8 in the inspector, and any
            // walk beyond the eight colours would fall back to white.
            Gizmos.color = i < colors.Length ? colors[i] : colors[0];
            for (int j = 1; j < path.Length; j++)
            {
                var first = path[j - 1];
                first.y = 4f;
                var second = path[j];
                second.y = 4f;

                Gizmos.DrawLine(root.TransformPoint(first), root.TransformPoint(second));
            }

        }
    }
}
