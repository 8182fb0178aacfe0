/*
 * Tests for the maze Generator: what Generate builds from its map, seeding, Clean, private helpers
 * reached by reflection, and the half-normal random draw. Maze builds a seeded scene inside
 * EngineHost.Build and then runs Generate. Built reads the pieces back from the Generator's
 * transforms as rounded grid coordinates, with x from local x and y from local z.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GeneratorTests : World
{
    static Generator Maze(int seed, int spikes = 1, int monsters = 1)
    {
        Generator generator = null;
        EngineHost.Build(() => generator = Scenes.Maze(seed, spikes, monsters));
        generator.Generate();
        return generator;
    }

    /// <summary>
    /// Writes one digit per cell in the map's enumeration order, so two mazes compare as strings.
    /// </summary>
    static string Types(Generator g) => string.Join("", g.map.Cast<Cell>().Select(c => (int)c.type));

    /// <summary>
    /// Built pieces sit two levels below the generator, a root and then its children, and are
    /// matched by their '(Clone)' names.
    /// </summary>
    static (int x, int y)[] Built(Generator g, string name) => g.GetComponentsInChildren(name)
        .Select(t => (Mathf.RoundToInt(t.localPosition.x), Mathf.RoundToInt(t.localPosition.z))).ToArray();

    [Fact]
    public void GenerateBuildsWallsGroundTheEndPointItemsAndTheTesterFromItsMap()
    {
        var g = Maze(5);
        var cells = g.map.Cast<Cell>().ToList();
        // Each wall cell has one Wall piece, and each used or item cell one Ground piece, at the
        // same grid position.
        Assert.Equal(cells.Where(c => c.type == CellType.Wall).Select(c => (c.x, c.y)).OrderBy(p => p), Built(g, "Wall").OrderBy(p => p));
        Assert.Equal(cells.Where(c => c.used || g.cells.Contains(c)).Select(c => (c.x, c.y)).OrderBy(p => p), Built(g, "Ground").OrderBy(p => p));
        // Each Wall piece gets one edge piece, either plain or connecting.
        Assert.Equal(Built(g, "Wall").Length, Built(g, "Edge").Length + Built(g, "ConnectEdge").Length);

        // The end point is the last point of the longest path; on a tie the earlier path is kept.
        var longest = g.paths.Aggregate((a, b) => b.Length > a.Length ? b : a);
        var end = longest[longest.Length - 1];
        Assert.Equal(new[] { ((int)end.x, (int)end.z) }, Built(g, "EndPoint"));
        Assert.Equal(CellType.EndPoint, g.map[(int)end.x, (int)end.z].type);

        var items = new[] { "Coin", "Diamond", "Spike", "Monster" }.SelectMany(n => Built(g, n)).ToList();
        Assert.NotEmpty(items);
        // Items never share a cell, stand only on item cells and are never on the start cell.
        Assert.Equal(items.Count, items.Distinct().Count());
        Assert.All(items, p => Assert.Contains(g.map[p.x, p.y], g.cells));
        Assert.DoesNotContain((g.startX, g.startY), items);

        // The tester starts at the longest path's first point, taken from local into world space.
        Assert.Equal(g.transform.TransformPoint(longest[0]), Object.FindObjectOfType<Tester>().transform.position);
        EngineHost.GizmoLines.Clear();
        g.gameObject.SendMessage("OnDrawGizmos");
        Object.FindObjectOfType<Tester>().gameObject.SendMessage("OnDrawGizmos");
        // Gizmos draw at least two lines per path segment, plus one per segment of the longest
        // path.
        Assert.True(EngineHost.GizmoLines.Count >= g.paths.Sum(p => p.Length - 1) * 2 + longest.Length - 1);
    }

    [Fact]
    public void TheSameSeedGivesTheSameMazeAndAutoSeedStoresTheStateItUsed()
    {
        var first = Types(Maze(3));
        var g = Maze(3);
        Assert.Equal(first, Types(g));
        // With autoSeed on, the seed is drawn from the state set by InitState(99), so the maze
        // changes. Turning autoSeed off and regenerating repeats that maze, which shows the seed
        // used was stored.
        g.Set("autoSeed", true);
        Random.InitState(99);
        g.Generate();
        var auto = Types(g);
        Assert.NotEqual(first, auto);
        g.Set("autoSeed", false).Generate();
        Assert.Equal(auto, Types(g));
    }

    [Fact]
    public void CleanRemovesWhatABuildMadeAndAFixedStartIsKept()
    {
        var g = Maze(5);
        // With randomStartPosition off, the given start (1,3) becomes the first point of the first
        // path.
        g.Set("randomStartPosition", false).startX = 1;
        g.startY = 3;
        g.Generate();
        Assert.Equal((1, 3), ((int)g.paths[0][0].x, (int)g.paths[0][0].z));
        // Clean is private and is called by reflection; the wait gives the removed children time
        // to go before the count is read.
        typeof(Generator).GetMethod("Clean", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(g, null);
        Program.Wait(0.05f);
        Assert.Equal(0, g.transform.childCount);
        // Clean also drops the EnvironmentFiller's markers and empties the paths.
        Assert.Null(g.GetComponent<EnvironmentFiller>().Get("markers"));
        Assert.Empty(g.paths);
    }

    static object Call(Generator g, string method, params object[] args) =>
        typeof(Generator).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(g, args);

    [Fact]
    public void MarkCellsAsUsedAndBuildWallOnASmallMap()
    {
        var g = Maze(5);
        g.cells.Clear();
        // A separate 7x3 grid of open cells, apart from the generator's own map.
        var map = new Cell[7, 3];
        for (int x = 0; x < 7; x++) for (int y = 0; y < 3; y++) map[x, y] = new Cell(x, y);
        // Marking from (1,1) to (5,1) uses x 1 to 4 but not the end cell, sets lastSide Right on
        // each, and adds x 3 and 5 to the generator's cells.
        Call(g, "MarkCellsAsUsed", 1, 1, 5, 1, map);
        Assert.Equal(new[] { 1, 2, 3, 4 }, map.Cast<Cell>().Where(c => c.used).Select(c => c.x));
        Assert.All(map.Cast<Cell>().Where(c => c.used), c => Assert.Equal(Side.Right, c.lastSide));
        Assert.Equal(new[] { 3, 5 }, g.cells.Select(c => c.x));
        // A wall goes one cell past the given side: Right of (5,1) is (6,1), and Down of (1,1) is
        // (1,0).
        Call(g, "BuildWall", 5, 1, map, Side.Right);
        Call(g, "BuildWall", 1, 1, map, Side.Down);
        Assert.Equal(new[] { (1, 0), (6, 1) }, map.Cast<Cell>().Where(c => c.type == CellType.Wall).Select(c => (c.x, c.y)).OrderBy(p => p));
    }

    [Fact]
    public void NeedInConnectWallAtEndsCornersAndCrossingsOnly()
    {
        var g = Maze(5);
        Cell[,] Map(params (int x, int y)[] walls)
        {
            var map = new Cell[5, 5];
            for (int x = 0; x < 5; x++) for (int y = 0; y < 5; y++) map[x, y] = new Cell(x, y);
            foreach (var (x, y) in walls) map[x, y].type = CellType.Wall;
            return map;
        }
        // Asks whether the centre cell (2,2) needs a connecting wall piece.
        bool Need(Cell[,] map) => (bool)Call(g, "NeedInConnectWall", 2, 2, map);
        // A lone wall and a straight run through the centre need none, while the end of a run, a T
        // and a crossing do.
        Assert.False(Need(Map((2, 2))));
        Assert.True(Need(Map((2, 2), (3, 2))));
        Assert.False(Need(Map((1, 2), (2, 2), (3, 2))));
        Assert.True(Need(Map((1, 2), (2, 2), (3, 2), (2, 3))));
        Assert.True(Need(Map((1, 2), (2, 2), (3, 2), (2, 1), (2, 3))));
    }

    [Fact]
    public void HalfNormalRandomStaysInRangeAndFavoursSmallValues()
    {
        Random.InitState(1);
        // 3000 draws with bounds 2 and 8 all fall in 2..7, so the upper bound is exclusive.
        var draws = Enumerable.Range(0, 3000).Select(_ => AdvancedRandom.HalfNormalRandom(2, 8)).ToList();
        Assert.All(draws, d => Assert.InRange(d, 2, 7));
        var counts = Enumerable.Range(2, 6).Select(v => draws.Count(d => d == v)).ToList();
        // The counts for 2, 4 and 6 must fall in that order, showing the bias towards small
        // values.
        Assert.True(counts[0] > counts[2] && counts[2] > counts[4]);
    }
}

static class TransformQueries
{
    /// <summary>The built pieces of that prefab under the generator's roots.</summary>
    public static Transform[] GetComponentsInChildren(this Generator g, string prefab) =>
        g.transform.Cast<Transform>().SelectMany(root => root.Cast<Transform>()).Where(t => t.name == prefab + "(Clone)").ToArray();
}
