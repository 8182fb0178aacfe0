/*
 * One slot of the generator's grid, with its coordinates, walk state and type.
 */
using UnityEngine;

[System.Serializable]
public class Cell
{
    public int x, y;
    public bool used;
    public Cell parent;
    public Side lastSide;
    public CellType type;

    public Cell(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
