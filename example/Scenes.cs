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

    /// <summary>Loads a scene as the game does and runs the frame that completes the load.</summary>
    public static void Load(string name)
    {
        SceneManager.LoadScene(name);
        EngineHost.Frame(Program.FrameTime);
    }

    static void Build(string name)
    {
        switch (name)
        {
            case "Levels": Levels(); break;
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
}
