/*
 * Holds the saved player state: coin balance, chosen skin, unlocked pre-levels with their levels,
 * owned skins, opened chests, a tutorial flag and the sound and music volumes. Each Find method
 * searches linearly and returns the first entry whose id matches, or null when there is none.
 * FindLevelDataById first finds the pre-level, then searches that pre-level's levels.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Data
{
    public int coins;
    public int currentSkinId;
    public List<PreLevelData> preLevels;
    public List<SkinData> skins;
    public List<int> chests;
    public bool tutorial;

    public float sounds = 0.75f;
    public float music = 0.5f;

    public PreLevelData FindPreLevelDataById(int preLevelId)
    {
        foreach (PreLevelData preLevelData in preLevels)
        {
            if(preLevelData.id == preLevelId)
            {
                return preLevelData;
            }
        }

        return null;
    }

    public LevelData FindLevelDataById(int preLevelId, int levelId)
    {
        PreLevelData preLevelData = FindPreLevelDataById(preLevelId);

        if(preLevelData == null)
        {
            return null;
        }

        foreach (LevelData levelData in preLevelData.levels)
        {
            if (levelData.id == levelId)
            {
                return levelData;
            }
        }

        return null;
    }

    public SkinData FindSkinDataById(int skinId)
    {
        foreach (SkinData skinData in skins)
        {
            if (skinData.id == skinId)
            {
                return skinData;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true when chestId appears anywhere in chests; if the list is null, the foreach
    /// throws.
    /// </summary>
    public bool IsChestWasOpened(int chestId)
    {
        foreach (int id in chests)
        {
            if(id == chestId)
            {
                return true;
            }
        }

        return false;
    }
}
