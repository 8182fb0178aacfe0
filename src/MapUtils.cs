using System.Collections.Generic;

/// <summary>
/// Queries on the generator's map. Rooms sit at odd indices. A slide moves slot by slot and stops
/// before a Wall or the map's edge.
/// </summary>
public static class MapUtils
{
    private static readonly Side[] sides = { Side.Left, Side.Right, Side.Up, Side.Down };

    /// <summary>
    /// Each side whose neighbouring slot is on the map and not a Wall, leaving out the way back.
    /// </summary>
    public static Side[] GetAvalibleSides(int x, int y, Cell[,] map, Side lastSide)
    {
        var result = new List<Side>();
        foreach (var side in sides)
        {
            int dx, dy;
            GetDirection(side, out dx, out dy);
            if (side != Reverse(lastSide) && IsOpen(x + dx, y + dy, map))
                result.Add(side);
        }
        return result.ToArray();
    }

    /// <summary>
    /// The rooms a slide towards side passes, nearest first. With checkUsed, a room is left out
    /// when the slot past it is used and not a Wall, since a wall there would cut a laid route.
    /// </summary>
    public static Cell[] GetAvalibleCellsOnSide(int x, int y, Cell[,] map, Side side, bool checkUsed)
    {
        int dx, dy;
        GetDirection(side, out dx, out dy);
        var result = new List<Cell>();
        foreach (var cell in Slide(x, y, map, side))
        {
            if (cell.x % 2 == 0 || cell.y % 2 == 0)
                continue;
            if (checkUsed && IsOnMap(cell.x + dx, cell.y + dy, map))
            {
                var past = map[cell.x + dx, cell.y + dy];
                if (past.used && past.type != CellType.Wall)
                    continue;
            }
            result.Add(cell);
        }
        return result.ToArray();
    }

    /// <summary>
    /// For each of the four sides, the slot where a slide from (x, y) stops, where it moved at all.
    /// </summary>
    public static Cell[] GetLastAvalibleCells(int x, int y, Cell[,] map)
    {
        var result = new List<Cell>();
        foreach (var side in sides)
        {
            var last = GetLastCellOnSide(x, y, map, side);
            if (last != map[x, y])
                result.Add(last);
        }
        return result.ToArray();
    }

    /// <summary>
    /// The slot where a slide from (x, y) towards side stops; (x, y) itself when it cannot move.
    /// </summary>
    public static Cell GetLastCellOnSide(int x, int y, Cell[,] map, Side side)
    {
        var last = map[x, y];
        foreach (var cell in Slide(x, y, map, side))
            last = cell;
        return last;
    }

    /// <summary>
    /// The slots passed sliding from (x, y) towards side, in order, up to the last one before a
    /// Wall or the map's edge. None does not move.
    /// </summary>
    private static IEnumerable<Cell> Slide(int x, int y, Cell[,] map, Side side)
    {
        int dx, dy;
        GetDirection(side, out dx, out dy);
        if (dx == 0 && dy == 0)
            yield break;
        while (IsOpen(x + dx, y + dy, map))
        {
            x += dx;
            y += dy;
            yield return map[x, y];
        }
    }

    private static bool IsOnMap(int x, int y, Cell[,] map)
    {
        return x >= 0 && y >= 0 && x < map.GetLength(0) && y < map.GetLength(1);
    }

    private static bool IsOpen(int x, int y, Cell[,] map)
    {
        return IsOnMap(x, y, map) && map[x, y].type != CellType.Wall;
    }

    /// <summary>
    /// Increasing x is Right and increasing y is Up, as in Generator.MarkCellsAsUsed.
    /// </summary>
    private static void GetDirection(Side side, out int dx, out int dy)
    {
        dx = side == Side.Right ? 1 : side == Side.Left ? -1 : 0;
        dy = side == Side.Up ? 1 : side == Side.Down ? -1 : 0;
    }

    private static Side Reverse(Side side)
    {
        switch (side)
        {
            case Side.Left:
                return Side.Right;
            case Side.Right:
                return Side.Left;
            case Side.Up:
                return Side.Down;
            case Side.Down:
                return Side.Up;
        }
        return Side.None;
    }
}
