// The host's part: the scenes that the editor would hold, built in code when SceneManager loads
// them, on the engine stand-in.
using System.Linq;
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
            case "Menu": Menu(); break;
            case "Tutorial": Tutorial(); break;
            case "Shop": Shop(); break;
        }
    }

    static GameObject Canvas() => new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(Callbacks));

    static void Back(GameObject canvas, string scene) =>
        UnityEventTools.AddStringPersistentListener(canvas.Button("Back", null).onClick, canvas.GetComponent<Callbacks>().LoadScene, scene);

    /// <summary>The main menu, with the music and the sound volume that carry on from it.</summary>
    static void Menu()
    {
        var canvas = Canvas();
        var callbacks = canvas.GetComponent<Callbacks>();
        canvas.Button("Play", callbacks.OnPlay);
        UnityEventTools.AddStringPersistentListener(canvas.Button("Shop", null).onClick, callbacks.LoadScene, "Shop");
        canvas.Button("Settings", callbacks.ShowSettingsDialog);
        canvas.Button("Exit", callbacks.Exit);
        new GameObject("Music", typeof(AudioSource), typeof(Music));
        new GameObject("Sound", typeof(Sound));
    }

    /// <summary>The tutorial: a corridor north from the spawn, with two analytics steps, a
    /// diamond and the end point; off the corridor is a fall.</summary>
    static void Tutorial()
    {
        var helper = new GameObject("TutorialHelper", typeof(TutorialHelper)).GetComponent<TutorialHelper>();
        helper.spawns = new[] { new TutorialHelper.Spawn() };
        var ground = Piece("Ground", GroundLayer, new Vector3(0, -0.5f, 0));
        for (int z = 0; z <= 6; z++) Instantiate(ground, z);
        var spawn = Instantiate(Trigger("Spawn"), 0);
        UnityEventTools.AddIntPersistentListener(spawn.AddComponent<ColliderTrigger>().onTriggerEnter, helper.SetSpawnPosition, 0);
        for (int step = 1; step <= 2; step++) Instantiate(Trigger("Step"), step * 2).AddComponent<TutorialAnalytics>().stepId = step;
        Instantiate(Prefabs.Diamond(), 5);
        Instantiate(Item("EndPoint", "OnGameEnded"), 6);
        Instantiate(Piece("Wall", WallLayer, new Vector3(0, 0.5f, 0)), 7);
        new GameObject("Player", typeof(SkinAccept));
        HUD(Vector3.zero);
    }

    static GameObject Instantiate(GameObject prefab, int z)
    {
        var go = Object.Instantiate(prefab);
        go.transform.position = new Vector3(0, 0, z);
        return go;
    }

    static GameObject Trigger(string name)
    {
        var go = EngineHost.Prefab(name);
        go.Box(new Vector3(0, 0.5f, 0), new Vector3(0.2f, 2, 0.2f), true);
        return go;
    }

    /// <summary>The shop: a skin card a skin in a snapping, scaling scroll, the chest, the video
    /// and the store.</summary>
    static void Shop()
    {
        var canvas = Canvas();
        var scroll = canvas.UI("Skins", typeof(ScrollRect), typeof(ScaleScrollRect));
        var rect = scroll.GetComponent<ScrollRect>();
        rect.content = (RectTransform)scroll.UI("Content", typeof(Layout)).transform;
        scroll.GetComponent<ScaleScrollRect>().ScaleCurve = new AnimationCurve(new Keyframe(0, 0.7f), new Keyframe(1, 1));
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(Layout.Spacing, 400);
        canvas.UI("Coins", typeof(Text), typeof(CoinUpdater));
        var helper = canvas.AddComponent<ShopHelper>();
        UnityEventTools.AddPersistentListener(scroll.AddComponent<SnapScrollRect>().OnSnapChanged, helper.OnSnapChanged);
        var chest = canvas.UI("ChestGroup");
        var video = canvas.UI("VideoGroup");
        helper.Set("skinsScrollRect", rect).Set("skinPreviewPrefab", EngineHost.Prefab("SkinCard", typeof(RectTransform)))
            .Set("skinNameText", canvas.Label("SkinName")).Set("chestPriceText", chest.Label("ChestPrice")).Set("videoRewardText", video.Label("VideoReward"))
            .Set("selectButton", canvas.Button("Select", helper.OnSkinSelect).gameObject).Set("buyButton", canvas.Button("Buy", helper.BuySkin).gameObject)
            .Set("chestGroup", chest).Set("videoGroup", video).Set("iapManager", new GameObject("IAP", typeof(MyIAPManager)).GetComponent<MyIAPManager>());
        chest.Button("Chest", helper.OnChestBuy);
        video.Button("Video", helper.OnVideo);
        Back(canvas, "Menu");
    }

    static void Levels()
    {
        var canvas = Canvas();
        var scroll = canvas.UI("Levels", typeof(ScrollRect));
        var rect = scroll.GetComponent<ScrollRect>();
        rect.content = (RectTransform)scroll.UI("Content").transform;
        var helper = canvas.AddComponent<LevelsHelper>().Set("levelsScrollRect", rect).Set("levelContentPreviewPrefab", EngineHost.Prefab("Page", typeof(RectTransform)))
            .Set("levelPreviewPrefab", LevelPreview()).Set("pageText", canvas.Label("Page")).Set("levelsOnPage", 9);
        UnityEventTools.AddPersistentListener(scroll.AddComponent<SnapScrollRect>().OnSnapChanged, helper.OnPageChanged);
        Back(canvas, "Menu");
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
    /// start, the camera, the screen's canvas, GameHelper, the level's pieces and its chest. The
    /// maze's seed gives the maze alone: the run's own random draws go on after it.</summary>
    static void Level(int id)
    {
        var state = Random.state;
        var generator = Maze(LevelSetups[id].seed, LevelSetups[id].spikes, LevelSetups[id].monsters);
        generator.Generate();
        Random.state = state;
        var start = Object.FindObjectOfType<Tester>().transform.position;
        new GameObject("Player", typeof(SkinAccept)).transform.position = start;
        var canvas = HUD(start);
        canvas.Button("Pause", canvas.GetComponent<Callbacks>().ShowPauseDialog);
        canvas.Button("Retry", canvas.GetComponent<Callbacks>().Restart);
        new GameObject("GameHelper", typeof(GameHelper));
        Pieces.Place(id, generator);
        if (id > 0)
        {
            var path = generator.paths.Aggregate((a, b) => b.Length > a.Length ? b : a);
            var items = (Transform)generator.GetComponent<MapFiller>().Get("root");
            var chest = Object.Instantiate(Trigger("Chest"));
            chest.transform.position = path.Skip(2).Select(p => generator.transform.TransformPoint(p + new Vector3(0, -3, 0))).First(room => Safe(room, items));
            chest.AddComponent<Chest>().Set("id", id).Set("skinId", id == 1 ? -1 : 2);
        }
    }

    /// <summary>A room for a chest: none of MapFiller's items on it, no spike on it and no monster
    /// flying over it (a monster flies from its place along its point, on and on or back).</summary>
    static bool Safe(Vector3 room, Transform items)
    {
        bool On(Vector3 at) => Mathf.RoundToInt(at.x) == Mathf.RoundToInt(room.x) && Mathf.RoundToInt(at.z) == Mathf.RoundToInt(room.z);
        bool Ahead(Monster m)
        {
            var d = room - m.transform.position;
            return On(m.transform.position) || Mathf.Abs(d.x * m.point.z - d.z * m.point.x) < 0.01f && d.x * m.point.x + d.z * m.point.z > 0;
        }
        return !items.Cast<Transform>().Any(t => On(t.position)) && !Object.FindObjectsOfType<Spike>().Any(s => On(s.transform.position))
            && !Object.FindObjectsOfType<Monster>().Any(Ahead);
    }

    /// <summary>The camera over the start, the swipe area, coins, diamonds and the fade.</summary>
    static GameObject HUD(Vector3 start)
    {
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
        return canvas;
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
