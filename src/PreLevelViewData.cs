/*
 * Catalogue entry for a pre-level: price, scene, sprites and ordered levels.
 */
using UnityEngine;

[System.Serializable]
public class PreLevelViewData
{
    public int id;
    public int price;

    public string scene;
    public Sprite unlocked;
    public Sprite locked;

    public LevelViewData[] levels;
}
