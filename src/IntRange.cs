using UnityEngine;

/// <summary>
/// An inclusive range of ints set in the inspector.
/// </summary>
[System.Serializable]
public class IntRange
{
    public int min;
    public int max;

    /// <summary>
    /// Each read gives a fresh random int from min to max, both included.
    /// </summary>
    public int value
    {
        get { return Random.Range(min, max + 1); }
    }
}
