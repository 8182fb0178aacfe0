/*
 * Defines the cell kinds and the four move directions, each enum starting with None.
 */
using UnityEngine;

public enum CellType
{
    None,
    Wall,
    EndPoint
}

public enum Side
{
    None,
    Left,
    Right,
    Up,
    Down
}
