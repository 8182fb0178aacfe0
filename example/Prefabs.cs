// The host's part: the prefabs that the editor would hold (under Resources where the scripts load
// them by name), built in code on the engine stand-in.
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using static Editor;

public static class Prefabs
{
    /// <summary>
    /// Built once, when the class is first used, and shared by every prefab that shows them.
    /// </summary>
    public static Sprite Locker = Sprite("locked"), DiamondOn = Sprite("*"), DiamondOff = Sprite(".");

    /// <summary>Builds every prefab once and puts the ones loaded by name under Resources.</summary>
    public static void Install()
    {
        // Scripts load these by path, so each key here must match the name a script asks for.
        EngineHost.AddResource("GameManager", GameManager());
        EngineHost.AddResource("Dialogs/CompleteDialog", CompleteDialog());
        EngineHost.AddResource("Dialogs/SettingsDialog", SettingsDialog());
        EngineHost.AddResource("Dialogs/PauseDialog", PauseDialog());
        EngineHost.AddResource("Dialogs/ChestDialog", ChestDialog());
        EngineHost.AddResource("Dialogs/LotoDialog", LotoDialog());
    }

    static GameObject GameManager()
    {
        var go = EngineHost.Prefab("GameManager");
        var manager = go.AddComponent<GameManager>();
        var names = new[] { "Cube", "Ball", "Frog" };
        for (int i = 0; i < names.Length; i++)
            manager.skins.Add(new SkinViewData { id = i, name = names[i], parchaseId = i == 1 ? "skin.ball" : "", prefab = Player(names[i]) });
        manager.preLevels = new[]
        {
            new PreLevelViewData { id = 0, scene = "Levels", levels = new[] { new LevelViewData { id = 0 }, new LevelViewData { id = 1 }, new LevelViewData { id = 2 } } }
        };
        // Set by field name. The seeded data holds level 0 and skin 0 only, while the view data
        // lists three levels and three skins.
        manager.Set("_data", new Data
        {
            preLevels = new List<PreLevelData> { new PreLevelData { id = 0, levels = new List<LevelData> { new LevelData { id = 0 } } } },
            skins = new List<SkinData> { new SkinData { id = 0 } },
            chests = new List<int>()
        });
        return go;
    }

    /// <summary>A skin: the player with its probes, sounds, particles, collider and body.</summary>
    static GameObject Player(string name)
    {
        var go = EngineHost.Prefab(name);
        go.layer = PlayerLayer;
        var body = go.Child("Body").AddComponent<Renderer>();
        var raycaster = go.Child("Raycaster");
        // The probes start at y 0.5, the middle of the 1-high box below, which spans y 0 to 1.
        raycaster.transform.localPosition = new Vector3(0, 0.5f, 0);
        go.Box(new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 0.6f));
        go.AddComponent<Rigidbody>();
        // A LayerMask is a bit set: layer n is the bit 1 << n.
        go.AddComponent<PlayerController>()
            .Set("WhatIsWalls", (LayerMask)(1 << WallLayer)).Set("WhatIsGround", (LayerMask)(1 << GroundLayer))
            .Set("raycaster", raycaster.transform).Set("dieParticle", go.Child("DieParticle").AddComponent<ParticleSystem>())
            .Set("playerSounds", PlayerSounds());
        go.AddComponent<SkinPreview>().Set("target", body).Set("unlocked", new Material { name = name })
            .Set("locked", new Material { name = name + " (locked)" }).Set("scale", Vector3.one * 100);
        return go;
    }

    static PlayerSounds PlayerSounds()
    {
        var go = EngineHost.Prefab("PlayerSounds");
        return go.AddComponent<PlayerSounds>().Set("step", go.Child("Step").AddComponent<AudioSource>())
            .Set("fall", go.Child("Fall").AddComponent<AudioSource>()).Set("die", go.Child("Die").AddComponent<AudioSource>());
    }

    /// <summary>A dialog's root and its scaled panel, as DialogSingleton shows them.</summary>
    static (GameObject root, GameObject panel) Dialog(string name)
    {
        var root = EngineHost.Prefab(name, typeof(RectTransform));
        // Saved inactive, so an instance gets no Awake or OnEnable until it is activated.
        root.SetActive(false);
        return (root, root.UI("Panel"));
    }

    static GameObject CompleteDialog()
    {
        var (root, panel) = Dialog("CompleteDialog");
        var dialog = root.AddComponent<CompleteDialog>();
        var diamonds = panel.UI("Diamonds");
        diamonds.AddComponent<AnimatedDiamondsGroup>().Set("diamond0", Diamond(diamonds, "Diamond0")).Set("diamond1", Diamond(diamonds, "Diamond1"))
            .Set("diamond2", Diamond(diamonds, "Diamond2")).Set("sound", diamonds.AddComponent<AudioSource>());
        var confetti = panel.UI("Confetti").AddComponent<Confetti>();
        confetti.Set("leftConfetti", confetti.gameObject.Child("Left").AddComponent<ParticleSystem>())
            .Set("rightConfetti", confetti.gameObject.Child("Right").AddComponent<ParticleSystem>()).Set("audio", confetti.gameObject.AddComponent<AudioSource>());
        dialog.Set("dialog", panel.transform).Set("confetti", confetti)
            .Set("levelText", panel.Label("Level")).Set("coinsText", panel.Label("Coins"));
        panel.Button("Continue", dialog.OnContinue);
        panel.Button("Restart", dialog.OnResart);
        return root;
    }

    public static GameObject Diamond()
    {
        var go = Scenes.Item("Diamond", "OnDiamondCollected");
        go.GetComponent<ColliderInvoker>().sendTransform = true;
        go.AddComponent<Diamond>().Set("rotationTime", 2f).Set("offsetFlying", true).Set("offsetFlyingY", 0.2f).Set("offsetFlyingTime", 0.5f)
            .Set("collectionParticle", go.Child("Particles").AddComponent<ParticleSystem>()).Set("sound", go.AddComponent<AudioSource>());
        return go;
    }

    /// <summary>Spikes that rise and fall; the scene switches their collider with them.</summary>
    public static GameObject Spike()
    {
        var go = Scenes.Item("Spike", "OnEnemyCollided");
        var spike = go.AddComponent<Spike>();
        spike.spikes = go.Child("Spikes").transform;
        // onEnabled turns the collider on and onDisabled turns it off, so the collider follows the
        // spikes; both act on the same Collider component.
        SwitchCollider((UnityEngine.Events.UnityEvent)spike.Get("onEnabled"), go.GetComponent<Collider>(), true);
        SwitchCollider((UnityEngine.Events.UnityEvent)spike.Get("onDisabled"), go.GetComponent<Collider>(), false);
        return go;
    }

    public static GameObject Monster()
    {
        var go = Scenes.Item("Monster", "OnEnemyCollided");
        go.AddComponent<Monster>().Set("speed", 2f);
        return go;
    }

    static GameObject SettingsDialog()
    {
        var (root, panel) = Dialog("SettingsDialog");
        var dialog = root.AddComponent<SettingsDialog>();
        // Persistent listeners are stored with the slider, so an instantiated copy calls the
        // copied dialog rather than this prefab's.
        Slider Slider(string name, UnityEngine.Events.UnityAction<float> changed)
        {
            var slider = panel.UI(name).AddComponent<Slider>();
            UnityEventTools.AddPersistentListener(slider.onValueChanged, changed);
            return slider;
        }
        dialog.Set("dialog", panel.transform).Set("sounds", Slider("Sounds", dialog.OnSoundsChanged)).Set("soundsText", panel.Label("SoundsValue"))
            .Set("music", Slider("Music", dialog.OnMusicChanged)).Set("musicText", panel.Label("MusicValue"));
        foreach (var language in new[] { "English", "Russian" })
            UnityEventTools.AddStringPersistentListener(panel.Button(language, null).onClick, dialog.SetLanguage, language);
        panel.Button("Close", dialog.OnClose);
        return root;
    }

    static GameObject PauseDialog()
    {
        var (root, panel) = Dialog("PauseDialog");
        var dialog = root.AddComponent<PauseDialog>().Set("dialog", panel.transform);
        panel.Label("Title", "Pause");
        panel.Button("Close", dialog.OnClose);
        panel.Button("Menu", dialog.OnMenu);
        panel.Button("Restart", dialog.OnResart);
        return root;
    }

    static GameObject ChestDialog()
    {
        var (root, panel) = Dialog("ChestDialog");
        panel.Child("Light", typeof(Light));
        var dialog = root.AddComponent<ChestDialog>();
        dialog.Set("dialog", panel.transform).Set("skinName", panel.Label("SkinName")).Set("content", panel.UI("Content").transform);
        panel.Button("Continue", dialog.OnContinue);
        return root;
    }

    static GameObject LotoDialog()
    {
        var (root, panel) = Dialog("LotoDialog");
        var dialog = root.AddComponent<LotoDialog>();
        panel.Label("Title", "Lottery");
        dialog.Set("dialog", panel.transform).Set("arrow", panel.UI("Arrow").transform).Set("arrowShadow", panel.UI("ArrowShadow").transform)
            .Set("animation", panel.AddComponent<Animation>()).Set("loto", panel.AddComponent<AudioSource>())
            .Set("again", panel.Button("Try again", dialog.OnTryAgain));
        panel.Button("Continue", dialog.OnContinue);
        return root;
    }

    static Transform Diamond(GameObject parent, string name)
    {
        var image = parent.UI(name).AddComponent<Image>();
        image.sprite = DiamondOn;
        return image.transform;
    }
}
