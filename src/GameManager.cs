/*
 * Holds the loaded save Data next to the inspector-configured catalogues of skins and pre-levels,
 * and applies the progress rules to both. View-data lookups search the catalogues, while unlocking
 * methods append records to the save data. The data is loaded in Awake and written only when Save
 * is called. currentPreLevelId and currentLevelId carry the player's selection between scenes, and
 * the level-advance methods read them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EasyButtons;
using Malee;

public class GameManager : ISSingleton<GameManager>
{
    [System.Serializable]
    public class SkinArray : ReorderableArray<SkinViewData> { }

    [SerializeField]
    private Data _data;

    [Reorderable]
    public SkinArray skins;
    public PreLevelViewData[] preLevels;

    public int currentPreLevelId;
    public int currentLevelId;
    public const int TUTORIAL_ID = -3;

    public int coinsForDiamond = 10;

    public Data data
    {
        get
        {
            return _data;
        }
    }

   /// <summary>
   /// Finds the current level's position in the catalogue and unlocks the one after it; on the last
   /// level nothing happens. If currentLevelId is not found, levelIdNew stays 0 and level 0 is
   /// opened.
   /// </summary>
   public void OpenNextLevel()
    {
        PreLevelViewData preLevelViewData = FindPreLevelViewDataById(currentPreLevelId);

        int levelIdNew = 0;
        for (int i = 0; i < preLevelViewData.levels.Length; i++)
        {
            if(currentLevelId == preLevelViewData.levels[i].id)
            {
                if(i + 1 >= preLevelViewData.levels.Length)
                {
                    return;
                }

                levelIdNew = preLevelViewData.levels[i + 1].id;
            }
        }

        OpenLevel(currentPreLevelId, levelIdNew);
    }

    /// <summary>
    /// Uses the same scan as OpenNextLevel but only returns the next catalogue entry, or null on
    /// the last level or an unknown id.
    /// </summary>
    public LevelViewData GetNextLevelScene()
    {
        PreLevelViewData preLevelViewData = FindPreLevelViewDataById(currentPreLevelId);

        LevelViewData nextLevel = null;
        for (int i = 0; i < preLevelViewData.levels.Length; i++)
        {
            if (currentLevelId == preLevelViewData.levels[i].id)
            {
                if (i + 1 >= preLevelViewData.levels.Length)
                {
                    return null;
                }

                nextLevel = preLevelViewData.levels[i + 1];
            }
        }

        return nextLevel;
    }

    public void OpenLevel(int preLevelId, int levelId)
    {
        LevelData levelData = data.FindLevelDataById(preLevelId, levelId);
        print("Открытие уровня" + preLevelId + " " + levelId);

        // A level that is already unlocked is left untouched, so its best diamond count survives.
        if (levelData != null) return;

        print("Уровень уникален. Открываю!");
        // The pre-level must already be in the save data; if it is missing, preLevelData is null.
        PreLevelData preLevelData = GameManager.Instance.data.FindPreLevelDataById(preLevelId);
        levelData = new LevelData()
        {
            id = levelId,
            diamonds = 0
        };
        preLevelData.levels.Add(levelData);

        print("Уровень открыт!");
    }

    public bool OpenPreLevel(int preLevelId)
    {
        PreLevelViewData preLevelViewData = FindPreLevelViewDataById(preLevelId);

        // Requires strictly more coins than the price: with 100 coins and a price of 100 it
        // returns false without spending anything.
        if(GameManager.Instance.data.coins <= preLevelViewData.price)
        {
            return false;
        }

        GameManager.Instance.data.coins -= preLevelViewData.price;

        PreLevelData preLevelData = new PreLevelData()
        {
            id = preLevelId,
            levels = new List<LevelData>()
        };
        GameManager.Instance.data.preLevels.Add(preLevelData);

        // The first level is added with default fields, so its id and diamonds are both 0.
        LevelData levelData = new LevelData();
        preLevelData.levels.Add(levelData);

        return true;
    }

    public SkinViewData OpenSkin(int skinId)
    {
        SkinViewData skinViewData = FindSkinViewDataById(skinId);

        if(skinViewData != null)
        {
            GameManager.Instance.data.skins.Add(new SkinData() { id = skinId });
        }

        return skinViewData;
    }

    /// <summary>
    /// Keeps the best diamond count and returns the value stored before this call: with 2 stored
    /// and 1 passed, 2 stays and 2 is returned. The level must already exist in the save data.
    /// </summary>
    public int UpdateLevel(int preLevelId, int levelId, int diamonds)
    {
        LevelData levelData = GameManager.Instance.data.FindLevelDataById(preLevelId, levelId);

        int old = levelData.diamonds;
        if(levelData.diamonds < diamonds)
        {
            levelData.diamonds = diamonds;
        }

        return old;
    }

    public PreLevelViewData FindPreLevelViewDataById(int preLevelId)
    {
        foreach (PreLevelViewData preLevelData in GameManager.Instance.preLevels)
        {
            if (preLevelData.id == preLevelId)
            {
                return preLevelData;
            }
        }

        return null;
    }

    public LevelViewData FindLevelViewDataById(int preLevelId, int levelId)
    {
        PreLevelViewData preLevelData = FindPreLevelViewDataById(preLevelId);

        if (preLevelData == null)
        {
            return null;
        }

        foreach (LevelViewData levelData in preLevelData.levels)
        {
            if (levelData.id == levelId)
            {
                return levelData;
            }
        }

        return null;
    }

    public SkinViewData FindSkinViewDataById(int skinId)
    {
        foreach (SkinViewData skinData in GameManager.Instance.skins)
        {
            if (skinData.id == skinId)
            {
                return skinData;
            }
        }

        return null;
    }

    private void Awake()
    {
        // Passes the file name and the inspector-serialized _data to SaveUtils.Load, then stores
        // whatever it returns.
        _data = SaveUtils.Load<Data>("data.bin", data);
    }

    [Button(ButtonMode.AlwaysEnabled)]
    public void Save()
    {
        SaveUtils.Save("data.bin", GameManager.Instance.data);
    }

    public SkinViewData OpenRandomSkin()
    {
        SkinViewData[] skins = GetAvalibleSkins();
        SkinViewData result = null;

        if(skins != null && skins.Length > 0)
        {
            result = skins[UnityEngine.Random.Range(0, skins.Length)];
            OpenSkin(result.id);
        }

        return result;
    }

    public SkinViewData[] GetAvalibleSkins()
    {
        List<SkinViewData> list = new List<SkinViewData>();

        foreach (SkinViewData skinViewData in skins)
        {
            if (skinViewData.hidden == false)
            {
                if (GameManager.Instance.data.FindSkinDataById(skinViewData.id) == null)
                {
                    list.Add(skinViewData);
                }
            }
        }

        // Returns null instead of an empty array; OpenRandomSkin and ShopHelper.UpdateUI both test
        // for null.
        return list.Count > 0 ? list.ToArray() : null;
    }

    /// <summary>
    /// Counts only skins that are visible or owned, the same filter ShopHelper.Start uses when it
    /// creates previews, so an index from the scroll view maps to the matching catalogue entry. For
    /// example, with A visible, B hidden and not owned, and C visible, index 1 returns C.
    /// </summary>
    public SkinViewData GetSkinViewDataByPosition(int index)
    {
        int number = 0;
        foreach (SkinViewData skinViewData in skins)
        {
            if (skinViewData.hidden == false || GameManager.Instance.data.FindSkinDataById(skinViewData.id) != null)
            {
                if (number == index)
                {
                    return skinViewData;
                }

                number++;
            }
        }

        return null;
    }
}
