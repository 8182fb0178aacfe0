// The host's part: the level pieces that a designer places in the level scenes.
using UnityEngine;

public static class Pieces
{
    /// <summary>Places the pieces of a level where the player's path crosses them.</summary>
    public static void Place(int level, Generator generator)
    {
    }
}
