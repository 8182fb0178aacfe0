/*
 * Saved record of an unlocked pre-level and the levels opened in it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PreLevelData
{
    public int id;
    public List<LevelData> levels;
}
