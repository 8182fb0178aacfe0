/*
 * Unit tests, run with xUnit, for the level list at start, the message bus, saving and loading,
 * maze map queries and the GameManager's bookkeeping of levels, coins and skins. Most classes
 * derive from World and use its SaveFolder, scenes and GameManager. MapUtilsTests stands alone
 * with grids it builds itself. Each test either calls the code directly, reading private fields
 * through the Get and Set helpers, or reads the text that Program.Screen renders.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : World
{
    [Fact]
    public void LevelListShowsFirstLevelOpenAndDefaultDataWithoutSave()
    {
        Scenes.Load("Levels");
        Program.Wait(0.1f);
        // With no save, only the first level is open, shown with its number and three empty
        // diamond marks; the other two rows read 'locked'.
        Assert.Equal("== Levels\n[ 1 . . . ]\n[ locked . . . ]\n[ locked . . . ]\n1/1\n[ Back ]", Program.Screen());
        // Loading the list alone writes no save file.
        Assert.False(File.Exists(Path.Combine(SaveFolder, "data.bin")));
        var data = GameManager.Instance.data;
        // Without a save the data holds the defaults: no coins, skin 0 and the tutorial not done.
        Assert.Equal((0, 0, false), (data.coins, data.currentSkinId, data.tutorial));
    }
}

public class MessengerTests : World
{
    [Fact]
    public void HandlersGetTheArgumentOrNoneAndDestroyedTargetsAreDropped()
    {
        GameHelper helper = null;
        EngineHost.Build(() => helper = new GameObject("GameHelper").AddComponent<GameHelper>());
        // OnDiamondCollected is sent with a Transform argument and OnCoinCollected with none, and
        // each handler counts one.
        Messenger.Invoke("OnDiamondCollected", helper.transform);
        Messenger.Invoke("OnCoinCollected");
        Assert.Equal((1, 1), ((int)helper.Get("collectedDiamonds"), (int)helper.Get("collectedCoins")));

        // Once its object is destroyed, the helper no longer gets the message, so the coin count
        // stays at 1 and the call does not throw.
        Object.DestroyImmediate(helper.gameObject);
        Messenger.Invoke("OnCoinCollected");
        Assert.Equal(1, (int)helper.Get("collectedCoins"));
    }
}

public class SaveUtilsTests : World
{
    [Fact]
    public void DataRoundTripsAndNoFileGivesTheFallback()
    {
        var fallback = new Data();
        // With no file yet, Load hands back the very fallback instance passed in.
        Assert.Same(fallback, SaveUtils.Load("data.bin", fallback));

        // Sets scalars, a list of ints and nested lists of pre-level, level and skin records, so
        // the JSON comparison below covers each of these shapes.
        var data = new Data { coins = 42, currentSkinId = 2, tutorial = true, sounds = 0.3f, chests = new List<int> { 7 },
            preLevels = new List<PreLevelData> { new PreLevelData { id = 0, levels = new List<LevelData> { new LevelData { id = 1, diamonds = 3 } } } },
            skins = new List<SkinData> { new SkinData { id = 2 } } };
        SaveUtils.Save("data.bin", data);
        var loaded = SaveUtils.Load("data.bin", fallback);
        // Comparing the JSON text checks every serialised field in one assertion.
        Assert.Equal(JsonUtility.ToJson(data), JsonUtility.ToJson(loaded));
        // The nested level record survives the round trip and is found by pre-level id 0 and level
        // id 1.
        Assert.Equal(3, loaded.FindLevelDataById(0, 1).diamonds);
    }
}

public class MapUtilsTests
{
    /// <summary>
    /// Builds a width-by-height grid of open cells, each holding its own x and y, then turns the
    /// listed cells into walls.
    /// </summary>
    static Cell[,] Map(int width, int height, params (int x, int y)[] walls)
    {
        var map = new Cell[width, height];
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                map[x, y] = new Cell(x, y);
        foreach (var (x, y) in walls) map[x, y].type = CellType.Wall;
        return map;
    }

    [Fact]
    public void AvailableSidesLeaveOutWallsTheEdgeAndTheWayBack()
    {
        var map = Map(5, 5, (1, 2));
        // Arriving with Side.Left at (1,1): Up leads to the wall at (1,2) and Right is the way
        // back, so only Left and Down remain.
        Assert.Equal(new[] { Side.Left, Side.Down }, MapUtils.GetAvalibleSides(1, 1, map, Side.Left));
        // From (0,1), Left would leave the grid; Side.None rules out no way back, so Right, Up and
        // Down remain in that order.
        Assert.Equal(new[] { Side.Right, Side.Up, Side.Down }, MapUtils.GetAvalibleSides(0, 1, map, Side.None));
    }

    [Fact]
    public void CellsOnASideStopAtAWallAndHonourCheckUsed()
    {
        var map = Map(9, 3);
        // Candidates along the row come in steps of two from x=1, giving 3, 5 and 7; the grid ends
        // at x=8.
        Assert.Equal(new[] { 3, 5, 7 }, MapUtils.GetAvalibleCellsOnSide(1, 1, map, Side.Right, false).Select(c => c.x));
        // The wall at x=6 lies between 5 and 7, so the list stops at 5.
        map[6, 1].type = CellType.Wall;
        Assert.Equal(new[] { 3, 5 }, MapUtils.GetAvalibleCellsOnSide(1, 1, map, Side.Right, false).Select(c => c.x));
        map[4, 1].used = true;
        // The used cell at x=4 removes 3 only when checkUsed is true; without it the result is 3
        // and 5 as before.
        Assert.Equal(new[] { 5 }, MapUtils.GetAvalibleCellsOnSide(1, 1, map, Side.Right, true).Select(c => c.x));
        Assert.Equal(new[] { 3, 5 }, MapUtils.GetAvalibleCellsOnSide(1, 1, map, Side.Right, false).Select(c => c.x));
    }

    [Fact]
    public void ASlideStopsBeforeAWallOrTheEdge()
    {
        var map = Map(9, 3, (6, 1));
        // From (3,1): left slides to the edge at 0, right stops at 5 before the wall at 6, and up
        // and down stop at rows 2 and 0. The results come in the order Left, Right, Up, Down.
        var stops = MapUtils.GetLastAvalibleCells(3, 1, map).Select(c => (c.x, c.y));
        Assert.Equal(new[] { (0, 1), (5, 1), (3, 2), (3, 0) }, stops);
        // At (0,0) of a 2x2 grid, walls stand at (1,0) and (0,1) and the other two ways leave the
        // grid, so there is no slide at all.
        Assert.Empty(MapUtils.GetLastAvalibleCells(0, 0, Map(2, 2, (1, 0), (0, 1))));
    }
}

public class GameManagerTests : World
{
    /// <summary>
    /// Shortcut to the singleton whose data each test edits.
    /// </summary>
    static GameManager Manager => GameManager.Instance;

    [Fact]
    public void OpenLevelAddsALevelOnce()
    {
        // Level 0 is already open, and opening level 1 twice adds one record only, so the ids read
        // 0, 1.
        Manager.OpenLevel(0, 1);
        Manager.OpenLevel(0, 1);
        Assert.Equal(new[] { 0, 1 }, Manager.data.FindPreLevelDataById(0).levels.Select(l => l.id));
    }

    [Fact]
    public void OpenPreLevelRefusesWithoutEnoughCoinsAndTakesThePrice()
    {
        // Adds a second pre-level priced at 100 with a single level, so OpenPreLevel(1) has
        // something to buy.
        Manager.preLevels = Manager.preLevels.Append(new PreLevelViewData { id = 1, price = 100, levels = new[] { new LevelViewData { id = 0 } } }).ToArray();
        Manager.data.coins = 100;
        // Holding exactly the price is refused and no record is added.
        Assert.False(Manager.OpenPreLevel(1));
        Assert.Null(Manager.data.FindPreLevelDataById(1));
        Manager.data.coins = 150;
        Assert.True(Manager.OpenPreLevel(1));
        // 150 minus the price of 100 leaves 50, and the pre-level's level 0 is opened along with
        // it.
        Assert.Equal(50, Manager.data.coins);
        Assert.NotNull(Manager.data.FindLevelDataById(1, 0));
    }

    [Fact]
    public void UpdateLevelKeepsTheBestAndReturnsTheOld()
    {
        // UpdateLevel returns the diamonds held before the call: 0 at first, then 2 when a worse
        // run of 1 arrives, and the best of 2 is kept.
        Assert.Equal(0, Manager.UpdateLevel(0, 0, 2));
        Assert.Equal(2, Manager.UpdateLevel(0, 0, 1));
        Assert.Equal(2, Manager.data.FindLevelDataById(0, 0).diamonds);
    }

    [Fact]
    public void OpenNextLevelOpensTheNextAndNotPastTheLast()
    {
        // From level 0 the next is 1. At level 2, the last of pre-level 0, nothing more is added
        // and there is no next scene.
        Manager.currentLevelId = 0;
        Manager.OpenNextLevel();
        Assert.NotNull(Manager.data.FindLevelDataById(0, 1));
        Manager.currentLevelId = 2;
        Manager.OpenLevel(0, 2);
        Manager.OpenNextLevel();
        Assert.Equal(new[] { 0, 1, 2 }, Manager.data.FindPreLevelDataById(0).levels.Select(l => l.id));
        Assert.Null(Manager.GetNextLevelScene());
    }

    [Fact]
    public void AvailableSkinsAndPositionsSkipHiddenOnesUntilOwned()
    {
        // Skins 1 and 2 are for sale at the start. Hiding skin 1 drops it from the list and from
        // the positions, so position 1 gives skin 2 until skin 1 is owned.
        Assert.Equal(new[] { 1, 2 }, Manager.GetAvalibleSkins().Select(s => s.id));
        Manager.skins[1].hidden = true;
        Assert.Equal(new[] { 2 }, Manager.GetAvalibleSkins().Select(s => s.id));
        Assert.Equal(2, Manager.GetSkinViewDataByPosition(1).id);
        Manager.OpenSkin(1);
        Assert.Equal(1, Manager.GetSkinViewDataByPosition(1).id);
        Manager.OpenSkin(2);
        // With every listed skin owned, the list is null rather than empty.
        Assert.Null(Manager.GetAvalibleSkins());
    }
}
