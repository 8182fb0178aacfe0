/*
 * Saved record that the player owns the skin with this id.
 */
using UnityEngine;

[System.Serializable]
public class SkinData
{
    public int id;
}
