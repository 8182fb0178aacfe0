/*
 * Saved progress for one unlocked level: its id and best diamond count.
 */
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public int id;
    public int diamonds;
}
