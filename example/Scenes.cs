// The host's part: the scenes that the editor would hold, built in code when SceneManager loads
// them, on the engine stand-in.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Editor;

public static class Scenes
{
    static bool installed;

    /// <summary>Puts the prefabs under Resources and builds each scene as it loads.</summary>
    public static void Install()
    {
        if (installed) return;
        installed = true;
        Prefabs.Install();
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
    }

    /// <summary>Loads a scene as the game does, runs the frame that completes the load and the
    /// scene's first frame.</summary>
    public static void Load(string name)
    {
        SceneManager.LoadScene(name);
        EngineHost.Frame(Program.FrameTime);
        EngineHost.Frame(Program.FrameTime);
    }

    static void Build(string name)
    {
        switch (name)
        {
            case "Levels": Levels(); break;
            case "L0": case "L1": case "L2": Level(name[1] - '0'); break;
        }
    }

    static GameObject Canvas() => new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));

    static void Levels()
    {
        var canvas = Canvas();
        var scroll = canvas.UI("Levels", typeof(ScrollRect));
        var rect = scroll.GetComponent<ScrollRect>();
        rect.content = (RectTransform)scroll.UI("Content").transform;
        var helper = canvas.AddComponent<LevelsHelper>().Set("levelsScrollRect", rect).Set("levelContentPreviewPrefab", EngineHost.Prefab("Page", typeof(RectTransform)))
            .Set("levelPreviewPrefab", LevelPreview()).Set("pageText", canvas.Label("Page")).Set("levelsOnPage", 9);
        UnityEventTools.AddPersistentListener(scroll.AddComponent<SnapScrollRect>().OnSnapChanged, helper.OnPageChanged);
    }

    static GameObject LevelPreview()
    {
        var go = EngineHost.Prefab("LevelPreview", typeof(RectTransform));
        var preview = go.AddComponent<LevelPreview>();
        var title = go.Label("Title");
        var locker = go.UI("Locker").AddComponent<Image>();
        locker.sprite = Prefabs.Locker;
        var diamonds = go.UI("Diamonds");
        var group = diamonds.AddComponent<DiamondsGroup>().Set("unlockedDiamond", Prefabs.DiamondOn);
        for (int i = 0; i < 3; i++)
        {
            var image = diamonds.UI("Diamond" + i).AddComponent<Image>();
            image.sprite = Prefabs.DiamondOff;
            group.Set("diamondImage" + i, image);
        }
        preview.Set("lockerImage", locker).Set("titleText", title).Set("diamondsGroup", group);
        UnityEventTools.AddPersistentListener(go.AddComponent<Button>().onClick, preview.OnClick);
        return go;
    }

    /// <summary>Each level's maze: its seed, and the spikes and monsters that MapFiller may place.</summary>
    public static readonly (int seed, int spikes, int monsters)[] LevelSetups = { (7, 0, 0), (3, 2, 0), (5, 1, 2) };

    /// <summary>A level: the designer's generated maze, the player's placeholder at the path's
    /// start, the camera, the screen's canvas and GameHelper.</summary>
    static void Level(int id)
    {
        var generator = Maze(LevelSetups[id].seed, LevelSetups[id].spikes, LevelSetups[id].monsters);
        generator.Generate();
        var start = Object.FindObjectOfType<Tester>().transform.position;
        new GameObject("Player", typeof(SkinAccept)).transform.position = start;
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraFollower));
        camera.transform.position = start + new Vector3(0, 8, -4);
        camera.transform.eulerAngles = new Vector3(60, 0, 0);

        var canvas = Canvas();
        canvas.UI("Swipe", typeof(SwipeDetector));
        canvas.UI("Coins", typeof(Text), typeof(CoinUpdater));
        var panel = canvas.UI("Diamonds", typeof(DiamondPanel)).GetComponent<DiamondPanel>();
        for (int i = 0; i < 3; i++)
        {
            var slot = panel.gameObject.UI("Diamond" + i, typeof(Image));
            slot.GetComponent<Image>().sprite = Prefabs.DiamondOn;
            slot.SetActive(false);
            panel.Set("diamond" + i, slot.transform);
        }
        var splash = canvas.UI("Splash", typeof(Image), typeof(SplashSpace));
        splash.GetComponent<Image>().sprite = Sprite("FADE");
        splash.GetComponent<SplashSpace>().Set("splash", splash.GetComponent<Image>());
        new GameObject("GameHelper", typeof(GameHelper));
        Pieces.Place(id, generator);
    }

    /// <summary>The generator as the designer set it up: sizes, walk steps, the wall, edge, ground
    /// and end-point prefabs, the items of MapFiller, EnvironmentFiller and the Tester.</summary>
    public static Generator Maze(int seed, int spikes, int monsters)
    {
        var go = new GameObject("Generator", typeof(Generator), typeof(MapFiller), typeof(EnvironmentFiller));
        go.transform.position = new Vector3(0, 3, 0);
        Random.InitState(seed);
        var wall = Piece("Wall", WallLayer, new Vector3(0, 0.5f, 0));
        var ground = Piece("Ground", GroundLayer, new Vector3(0, -0.5f, 0));
        var generator = go.GetComponent<Generator>()
            .Set("rangeX", new IntRange { min = 3, max = 4 }).Set("rangeY", new IntRange { min = 4, max = 5 })
            .Set("steps", 10).Set("postBuildIterations", 3).Set("useNormalRandom", true).Set("seed", Random.state)
            .Set("walls", new[] { wall }).Set("connectWalls", new[] { wall }).Set("edgeGround", EngineHost.Prefab("Edge"))
            .Set("connectEdgeGround", EngineHost.Prefab("ConnectEdge")).Set("lightGrounds", new[] { ground }).Set("darkGrounds", new[] { ground })
            .Set("endPoint", Item("EndPoint", "OnGameEnded")).Set("tester", new GameObject("Tester", typeof(Tester)).GetComponent<Tester>())
            .Set("mapFiller", go.GetComponent<MapFiller>()).Set("environmentFiller", go.GetComponent<EnvironmentFiller>());
        var coin = Item("Coin", "OnCoinCollected");
        UnityEventTools.AddBoolPersistentListener(coin.GetComponent<ColliderInvoker>().onEnter, coin.SetActive, false);
        go.GetComponent<MapFiller>().Set("coin", coin).Set("diamond", Prefabs.Diamond()).Set("spike", Prefabs.Spike()).Set("monster", Prefabs.Monster())
            .Set("spikesCount", spikes).Set("monstersCount", monsters).Set("useNormalRandom", true);
        return generator;
    }

    static GameObject Piece(string name, int layer, Vector3 center)
    {
        var go = EngineHost.Prefab(name);
        go.layer = layer;
        go.Box(center, Vector3.one);
        return go;
    }

    /// <summary>A trigger that raises its message when something enters it.</summary>
    public static GameObject Item(string name, string message)
    {
        var go = EngineHost.Prefab(name);
        go.Box(new Vector3(0, 0.5f, 0), new Vector3(0.2f, 2, 0.2f), true);
        go.AddComponent<ColliderInvoker>().messengerEvent = message;
        return go;
    }
}
