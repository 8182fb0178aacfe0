/*
 * Drives levels 1 and 2 through swipes, walks, waits and whole frames, then checks the player's
 * position, colliders, sounds, transforms, console output and screen text. Small helpers read
 * private parts of components through Get and cast them to AudioSource or Transform. A door counts
 * as open when its collider is off. Each test loads its level first, with Play or Scenes.Load, so
 * later lookups with Find see that scene's objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The pieces of L1 and L2 through the example's scenes, frames and swipes, then their rules.</summary>
public class PieceTests : LevelWorld
{
    /// <summary>
    /// Builds a point on the ground plane with y set to 0, so an exact Assert.Equal against
    /// Position holds only while the player stands at height 0.
    /// </summary>
    static Vector3 At(float x, float z) => new Vector3(x, 0, z);
    static Vector3 Position => Player.transform.position;
    static void Swipe(params string[] directions) { foreach (var d in directions) Program.Swipe(d); }
    /// <summary>
    /// Each frame advances the engine by Program.FrameTime, so Frames(30) covers 30 times that step
    /// of simulated time.
    /// </summary>
    static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(Program.FrameTime); }
    /// <summary>
    /// The range is closed on both ends: Near(-90, a) accepts any a from -90.05 to -89.95.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.05f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);
    /// <summary>
    /// Reads the named member through Get and casts it to AudioSource; the cast throws if that
    /// member holds something else.
    /// </summary>
    static bool Plays(Component c, string source) => ((AudioSource)c.Get(source)).isPlaying;
    /// <summary>
    /// The collider is what blocks the player, so a disabled collider is taken to mean the door is
    /// open.
    /// </summary>
    static bool Open(Goal door) => !door.GetComponent<Collider>().enabled;
    static float Leaf(Goal door) => ((Transform)door.Get("left")).localEulerAngles.y;
    static float Panel(GroundButton button) => ((Transform)button.Get("panel")).localPosition.y;

    /// <summary>
    /// Polls in 0.05 s steps and gives up after 99 tries, about 4.95 s, without failing; any
    /// timeout surfaces in the caller's next assertion.
    /// </summary>
    static void WaitFor(Collider c, bool on) { for (int i = 0; i < 99 && c.enabled != on; i++) Program.Wait(0.05f); }

    [Fact]
    public void ADoorStopsThePlayerUntilItsButtonOpensItAndATriggerPastItClosesIt()
    {
        Play(1);
        var door = Find<Goal>();
        Swipe("up");
        // The closed door blocks this first swipe, so the player stays on path[0] and the map row
        // still shows the door as #.
        Assert.Equal(path[0], Position);
        Assert.Contains("\n # . . \n", Program.Screen());
        // After this round trip the door must be open, play its open sound, swing its left leaf to
        // -90 and vanish from the map row.
        Swipe("right", "left");
        Assert.True(Open(door) && Plays(door, "open"));
        Near(-90, Leaf(door));
        Assert.Contains("\n . . . \n", Program.Screen());
        Swipe("up");
        // Passing the door and reaching (5, 5) must close it again, with the close sound and the
        // leaf back at 0.
        Assert.Equal(At(5, 5), Position);
        Assert.True(!Open(door) && Plays(door, "close"));
        Near(0, Leaf(door));
    }

    [Fact]
    public void AButtonSinksWhilePressedRisesAfterAndOpensTheExitDoorBackward()
    {
        Play(2);
        Find<Chest>().gameObject.SetActive(false);
        var button = Find<GroundButton>();
        var exit = Find<Goal>();
        Swipe("right");
        Assert.Equal(path[0], Position);
        Walk(3);
        // The 0.2 s wait gives the panel time to sink to -0.1 before it is measured.
        Program.Wait(0.2f);
        Near(-0.1f, Panel(button));
        Assert.True(Plays(button, "press") && Open(exit) && Plays(exit, "open"));
        // Opening backward swings the leaf to +90, the opposite of the forward -90 in the first
        // test.
        Near(90, Leaf(exit));
        Swipe("left");
        Near(0, Panel(button));
        Assert.True(Plays(button, "unpress"));
        Swipe("up", "right");
        // Only x is checked, with a wider tolerance of 0.5.
        Near(7, Position.x, 0.5f);
    }

    [Fact]
    public void TheStickyStartStopsAPlayerComingBackAndTheNextSwipeMovesIt()
    {
        Play(1);
        Swipe("right", "left");
        Assert.Equal(path[0], Position);
        // One more swipe is enough to move the player off the sticky start.
        Swipe("right");
        Assert.Equal(path[1], Position);
    }

    [Fact]
    public void ATeleportSendsThePlayerOnFromItsPointAndTheNextEntryThereSendsItBack()
    {
        Play(1);
        Swipe("right", "left", "up");
        Assert.Equal(At(5, 5), Position);
        // The scale must be back to one after the teleport, not left shrunk or grown.
        Assert.Equal(Vector3.one, Player.transform.localScale);
        Swipe("down");
        Assert.Equal(At(1, 3), Position);
    }

    [Fact]
    public void TheEggAndTheTutorialStepsReportOnceEachAndGo()
    {
        // Console output goes into a StringWriter and is restored before the assertion.
        var (console, log) = (Console.Out, new StringWriter());
        Console.SetOut(log);
        Play(1);
        Find<Chest>().gameObject.SetActive(false);
        Swipe("right", "left", "up", "left", "right", "left");
        Assert.Null(Find<EggTrigger>());
        Scenes.Load("Tutorial");
        Swipe("up");
        Console.SetOut(console);
        // Keeps lines containing Egg or Step and takes the text after "Progress/"; a matching line
        // without that marker would throw. Exactly three lines in this order are expected, so a
        // repeated report fails.
        Assert.Equal(new[] { "EggFound {eggid=1}", "TutorialStepCompleted {step_id=1}", "TutorialStepCompleted {step_id=2}" },
            log.ToString().Split('\n').Where(l => l.Contains("Egg") || l.Contains("Step")).Select(l => l.Split("Progress/")[1].Trim()));
    }

    [Fact]
    public void TheGateStopsThePlayerWhileRaisedAndLetsItPassLowered()
    {
        Play(2);
        var wall = Find<UpDownWall>().wall.GetComponent<Collider>();
        Swipe("down");
        // The wall is first waited up, so the left swipe stops at path[1]; after it is waited
        // down, the same swipe reaches (3, 5).
        WaitFor(wall, true);
        Swipe("left");
        Assert.Equal(path[1], Position);
        Assert.Contains("\n .#.#P.C#", Program.Screen());
        WaitFor(wall, false);
        Swipe("left");
        Assert.Equal(At(3, 5), Position);
    }

    [Fact]
    public void TheCameraHoldsItsViewInTheSideRoomAndFollowsOutside()
    {
        Play(2);
        var camera = Camera.main.transform;
        var offset = camera.position - Position;
        Swipe("down");
        Assert.Equal(offset, camera.position - Position);
        Swipe("left");
        // In the side room the camera does not keep its offset from the player; moving back right
        // restores the exact offset.
        Assert.NotEqual(offset, camera.position - Position);
        Swipe("right");
        Assert.Equal(offset, camera.position - Position);
    }

    [Fact]
    public void AFallSplashesWhereThePlayerMeetsTheWater()
    {
        Play(2);
        var water = Find<WaterSplash>();
        Swipe("left");
        Assert.True(water.splash.isPlaying && water.source.isPlaying);
        var at = water.splash.transform.position;
        // x and z must match exactly, while the splash height only needs to fall between -4.5 and
        // -3.5.
        Assert.Equal((4f, 9f), (at.x, at.z));
        Assert.InRange(at.y, -4.5f, -3.5f);
    }

    [Fact]
    public void RenderingTheWaterTurnsOnTheCamerasDepthTexture()
    {
        Play(1);
        Assert.Equal(DepthTextureMode.Depth, Camera.main.depthTextureMode);
    }

    [Fact]
    public void DecorationsAndMonstersTurnPulseAndFlyAsTheirTweensSay()
    {
        // The level id is set by hand before loading L2 directly, without going through Play.
        GameManager.Instance.currentLevelId = 2;
        Scenes.Load("L2");
        var monsters = UnityEngine.Object.FindObjectsOfType<Monster>().Select(m => m.transform).ToArray();
        var panel = (Transform)Find<GroundButton>().Get("panel");
        var diamond = Find<Diamond>().transform;
        Frames(29);
        Near(1.1f, panel.localScale.x, 0.01f);
        Near(-0.2f, diamond.position.y, 0.01f);
        Frames(30);
        // Expected values after 59 frames: -359 * 0.36 = -129.24 and 359 * 0.75 = 269.25 degrees.
        Near(-359 * 0.36f, Find<Rotator>().transform.localEulerAngles.z, 0.5f);
        Near(359 * 0.75f, diamond.localEulerAngles.y, 0.5f);
        Near(10f, Find<SimpleRotator>().transform.localEulerAngles.y);
        Near(3f, monsters[0].position.x);
        Near(-7f, monsters[1].position.x);
        Frames(60);
        // Between frame 59 and frame 119 the two monsters move 2 units in opposite directions: 3
        // to 1 and -7 to -5.
        Near(1f, monsters[0].position.x);
        Near(-5f, monsters[1].position.x);
    }

    [Fact]
    public void HoldingTheHintShowsTheGatesTipUntilReleasedOrLeft()
    {
        Play(2);
        var (hint, pointer) = (Find<AdvancedButton>(), new PointerEventData());
        const string tip = "?\nThe gate opens every few seconds";
        hint.OnPointerDown(pointer);
        Assert.Contains(tip, Program.Screen());
        hint.OnPointerUp(pointer);
        Assert.DoesNotContain(tip, Program.Screen());
        hint.OnPointerDown(pointer);
        // Leaving the button while it is held hides the tip just as releasing it does.
        hint.OnPointerExit(pointer);
        Assert.DoesNotContain(tip, Program.Screen());
    }

    [Fact]
    public void KeyPWritesNumberedScreenshots()
    {
        Play(1);
        var files = new[] { 0, 1 }.Select(i => Path.Combine(SaveFolder, "screenshot" + i + ".png")).ToArray();
        // The files are deleted first, so any file found afterwards was written by this test.
        Array.ForEach(files, File.Delete);
        Program.Run("key P");
        Assert.Equal(new[] { true, false }, files.Select(File.Exists));
        Program.Run("key P");
        Assert.True(File.Exists(files[1]));
    }

    [Fact]
    public void ADoorTogglesOnClosingCallsAndIgnoresRepeatedOnes()
    {
        Play(1);
        var door = Find<Goal>();
        void Check(bool open, float angle)
        {
            // The 0.3 s wait lets the leaf finish its swing before the checks.
            Program.Wait(0.3f);
            Assert.Equal(open, Open(door));
            Near(angle, Leaf(door));
        }
        door.OpenForward(false);
        // A second identical call leaves the door open at -90.
        door.OpenForward(false);
        Check(true, -90);
        door.OpenForward(true);
        Check(false, 0);
        // OpenBackward(true) on a closed door leaves it closed, so only the following false call
        // opens it, to +90.
        door.OpenBackward(true);
        door.OpenBackward(false);
        Check(true, 90);
        door.OpenBackward(true);
        Check(false, 0);
        door.OpenForward(false);
        // When both calls arrive, the later backward one decides the angle, +90.
        door.OpenBackward(false);
        Check(true, 90);
        door.Close();
        Check(false, 0);
    }

    [Fact]
    public void AOnePressButtonLatchesOnItsFirstEntry()
    {
        Play(1);
        var button = Find<GroundButton>();
        foreach (var at in new[] { At(2, 1), path[0], At(2, 1) })
        {
            // Moves the player onto the button, off it, then onto it again, waiting 0.2 s after
            // each move; the panel stays down and no unpress sound plays.
            Player.Translate(at);
            Program.Wait(0.2f);
        }
        Near(-0.1f, Panel(button));
        Assert.False(Plays(button, "unpress"));
        Assert.True(Open(Find<Goal>()));
    }

    [Fact]
    public void ATeleportSkipsOnlyTheFirstEntryAfterAnArrival()
    {
        Play(1);
        Find<Chest>().gameObject.SetActive(false);
        Swipe("right", "left");
        // Blink is called directly before stepping on, and the first entry after it does not
        // teleport.
        Find<Teleport>().Blink();
        Swipe("up");
        Assert.Equal(At(1, 5), Position);
        Swipe("down");
        Assert.Equal(5, Position.x);
    }

    [Fact]
    public void AnInverseSpikeStartsRaisedAndLowersAfterItsRaisedTime()
    {
        Play(2);
        var spike = Find<Spike>().GetComponent<Collider>();
        Assert.True(spike.enabled);
        // The spike starts raised, lowers within 1 s and is raised again 1.6 s later.
        Program.Wait(1f);
        Assert.False(spike.enabled);
        Program.Wait(1.6f);
        Assert.True(spike.enabled);
    }

    [Fact]
    public void FlyToReplacesAMonstersRunningFlight()
    {
        Play(2);
        var monster = Find<Monster>().transform;
        var from = monster.position;
        monster.GetComponent<Monster>().FlyTo(new Vector3(0, 0, -2));
        Frames(60);
        // After 60 frames the monster sits at its start plus (0, 0, -2); after 60 more it is back
        // at its start.
        Near(0, (monster.position - from - new Vector3(0, 0, -2)).magnitude);
        Frames(60);
        Near(0, (monster.position - from).magnitude);
    }
}
