// The host's part: the level pieces that a designer places in the level scenes, on the slots of
// the generated mazes (x east, z north, a unit a slot). Both levels have water under the maze and
// the screenshot key; L1 holds a door, its button, a sticky start, teleports and an egg; L2 an exit
// door and its button, a moving gate, a side room with its own camera view, a spike and monsters,
// and a hint on the HUD.
using System.Reflection;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using static Editor;

public static class Pieces
{
    /// <summary>Places the pieces of a level where the player's path crosses them.</summary>
    public static void Place(int level, Generator generator)
    {
        if (level == 0) return;
        Water();
        Camera.main.gameObject.AddComponent<Screenshoter>();
        if (level == 1) L1(); else L2();
    }

    /// <summary>L1: a door north of the start that a one-press button on the way east opens and a
    /// trigger past it closes behind the player; the start is sticky, so a swipe back west stops
    /// there instead of falling; two teleports join the west and east columns; an egg waits in the
    /// north-west corner, reached only along the north row.</summary>
    static void L1()
    {
        var door = Door(1, 2);
        On(Button(2, 1, true).Get("onPressed"), door.OpenForward, true);
        On(Pad<ColliderTrigger>(1, 3).onTriggerEnter, door.Close);
        // Flush with the floor: only a player that has landed on the start touches it, not one
        // hopping past (stopped there, it would rest between two slots).
        var sticky = Pad<StickyPlatform>(1, 1, true);
        On(sticky.Get("onPress"), sticky.gameObject.AddComponent<AudioSource>().Play);
        Teleport west = Pad<Teleport>(1, 4), east = Pad<Teleport>(5, 4);
        foreach (var (from, to) in new[] { (west, east), (east, west) })
        {
            from.Set("isActive", true).Set("point", to);
            On(from.Get("onBlinked"), from.gameObject.AddComponent<ParticleSystem>().Play);
        }
        Pad<EggTrigger>(1, 5).eggId = 1;
    }

    /// <summary>L2: the exit door east of the start, opened backward by a button in the north-east
    /// room; a gate rising and falling at the side room's entrance, west of the first stop; in the
    /// side room the camera holds its view, an inverse spike guards the west column and a monster
    /// patrols the north row, where a second one flies through once from the west.</summary>
    static void L2()
    {
        var exit = Door(6, 9);
        On(Button(7, 7, false).Get("onPressed"), exit.OpenBackward, false);

        var gate = At(new GameObject("Gate"), 4, 5).AddComponent<UpDownWall>().Set("firstDelay", 1f);
        var wall = gate.gameObject.Child("Wall");
        wall.layer = WallLayer;
        var box = wall.Box(new Vector3(0, 0.5f, 0), Vector3.one);
        box.enabled = false;
        gate.wall = wall.transform;
        SwitchCollider((UnityEvent)gate.Get("onEnabled"), box, true);
        SwitchCollider((UnityEvent)gate.Get("onDisabled"), box, false);
        gate.gameObject.Child("Cog", typeof(SimpleRotator));

        var view = Pad<CameraViewConnector>(2, 6);
        view.GetComponent<BoxCollider>().size = new Vector3(2.4f, 2, 2.4f);
        var room = view.gameObject.AddComponent<ColliderTrigger>();
        On(room.onTriggerEnter, view.SetType, false);
        On(room.onTriggerExit, view.SetType, true);

        At(Object.Instantiate(Prefabs.Spike()), 1, 6).GetComponent<Spike>().Set("inverse", true);
        Monster(1, 7, 0);
        Monster(-9, 7, 1);
        Hint();
    }

    /// <summary>A monster flying east by two slots a leg: there and back (0), or on and on (1).</summary>
    static void Monster(float x, float z, int flyType)
    {
        var type = typeof(Monster).GetNestedType("FlyType", BindingFlags.NonPublic);
        At(Object.Instantiate(Prefabs.Monster()), x, z).GetComponent<Monster>().Set("flyType", System.Enum.ToObject(type, flyType)).point = new Vector3(2, 0, 0);
    }

    /// <summary>A hint on the HUD: while held it shows the gate's tip; an invisible graphic takes
    /// the pointer for it, and its icon spins even while the game is paused.</summary>
    static void Hint()
    {
        var hint = Object.FindObjectOfType<SwipeDetector>().transform.parent.gameObject.UI("Hint", typeof(RaycastInterceptor));
        hint.UI("Icon", typeof(Rotator)).AddComponent<UnityEngine.UI.Image>().sprite = Sprite("?");
        var tip = hint.Label("Tip", "The gate opens every few seconds").gameObject;
        tip.SetActive(false);
        var button = hint.AddComponent<AdvancedButton>();
        On(button.onPointerDown, tip.SetActive, true);
        On(button.onPointerUp, tip.SetActive, false);
        On(button.onPointerexit, tip.SetActive, false);
    }

    /// <summary>Water under the maze, where a fall splashes; its shader reads the camera's depth.</summary>
    static void Water()
    {
        var water = At(new GameObject("Water", typeof(Renderer), typeof(Depth)), 4, 5);
        water.transform.position += new Vector3(0, -4, 0);
        water.Box(Vector3.zero, new Vector3(30, 1, 30), true);
        var splash = water.AddComponent<WaterSplash>();
        splash.splash = water.Child("Splash").AddComponent<ParticleSystem>();
        splash.source = water.AddComponent<AudioSource>();
    }

    /// <summary>A closed door in a wall slot: a wall while closed, two leaves and its sounds.</summary>
    static Goal Door(float x, float z)
    {
        var go = At(new GameObject("Door") { layer = WallLayer }, x, z);
        go.Box(new Vector3(0, 0.5f, 0), Vector3.one);
        return go.AddComponent<Goal>().Set("currentState", Goal.GoalState.Closed).Set("left", go.Child("Left").transform)
            .Set("right", go.Child("Right").transform).Set("open", go.AddComponent<AudioSource>()).Set("close", go.AddComponent<AudioSource>());
    }

    /// <summary>A floor button whose panel sinks a tenth while pressed and pulses to be seen.</summary>
    static GroundButton Button(float x, float z, bool onePress)
    {
        var button = Pad<GroundButton>(x, z);
        var go = button.gameObject;
        var panel = go.Child("Panel", typeof(NoiseAnimation));
        panel.GetComponent<NoiseAnimation>().Set("time", 0.5f).Set("scale", Vector3.one * 0.1f);
        return button.Set("onePress", onePress).Set("offsetY", -0.1f).Set("panel", panel.transform)
            .Set("press", go.AddComponent<AudioSource>()).Set("unpress", go.AddComponent<AudioSource>());
    }

    /// <summary>A piece on a trigger as thin as the items', or flush with the floor.</summary>
    static T Pad<T>(float x, float z, bool flush = false) where T : Component
    {
        var go = At(new GameObject(typeof(T).Name), x, z);
        go.Box(new Vector3(0, flush ? -0.5f : 0.5f, 0), new Vector3(0.2f, flush ? 1 : 2, 0.2f), true);
        return go.AddComponent<T>();
    }

    static GameObject At(GameObject go, float x, float z)
    {
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    static void On(object e, UnityAction call) => UnityEventTools.AddPersistentListener((UnityEvent)e, call);
    static void On(object e, UnityAction<bool> call, bool value) => UnityEventTools.AddBoolPersistentListener((UnityEventBase)e, call, value);
}
