/*
 * LevelWorld loads a numbered level scene, finds its Generator and keeps its longest path, along
 * which the tests then swipe. Play must run before path or Walk are used. PlayLevelTests checks
 * hopping, falling off, Retry, collecting, spikes, finishing L0 with its save and dialog, and
 * Continue.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A level of the example, played through its own scenes, frames and swipes.</summary>
public abstract class LevelWorld : World
{
    protected Generator generator;
    protected Vector3[] path;

    protected void Play(int level)
    {
        // The level id is set before the L<n> scene loads; the 0.3 s wait lets the scene build its
        // maze.
        GameManager.Instance.currentLevelId = level;
        Scenes.Load("L" + level);
        Program.Wait(0.3f);
        generator = Find<Generator>();
        // Keeps the longest path, which is the one the tester and the end point use; on a tie the
        // earlier path wins.
        path = generator.paths.Aggregate((a, b) => b.Length > a.Length ? b : a);
    }

    protected static PlayerController Player => Find<PlayerController>();

    protected static string Direction(Vector3 from, Vector3 to)
    {
        // The larger of the x and z differences picks the swipe, with +z as 'up': (0,0,0) to
        // (0,0,4) gives 'up'.
        var d = to - from;
        return Mathf.Abs(d.x) > Mathf.Abs(d.z) ? (d.x > 0 ? "right" : "left") : (d.z > 0 ? "up" : "down");
    }

    /// <summary>Swipes along the longest path, from point to point, up to the given step.</summary>
    protected void Walk(int steps)
    {
        // Starts at 1, so each swipe goes from point i-1 to point i.
        for (int i = 1; i <= steps; i++)
        {
            Program.Swipe(Direction(path[i - 1], path[i]));
            // Only points before the last are checked for an exact position.
            if (i < path.Length - 1) Assert.Equal(path[i], Player.transform.position);
        }
    }
}

public class PlayLevelTests : LevelWorld
{
    [Fact]
    public void ASwipeHopsUntilAWallAndABumpStays()
    {
        Play(0);
        Assert.Equal(path[0], Player.transform.position);
        // A second swipe the same way meets the wall that ended the hop, so the player stays at
        // path[1].
        Walk(1);
        Program.Swipe(Direction(path[0], path[1]));
        Assert.Equal(path[1], Player.transform.position);
        Assert.Contains("P", Program.Screen());
    }

    [Fact]
    public void ASwipeOffTheGroundOrRetryFadesAndReloadsTheScene()
    {
        Play(0);
        var old = Player;
        // Picks the first side from the start whose neighbour is not used, not an item cell and
        // not a wall, so the swipe leaves the ground.
        var side = new[] { ("left", -1, 0), ("right", 1, 0), ("up", 0, 1), ("down", 0, -1) }.First(s =>
        {
            var next = generator.map[generator.startX + s.Item2, generator.startY + s.Item3];
            return !next.used && !generator.cells.Contains(next) && next.type != CellType.Wall;
        });
        Program.Swipe(side.Item1);
        Assert.True(Player.transform.position.y < -5);
        Assert.Contains("FADE", Program.Screen());
        // After falling, the screen fades, and after 2.6 s the scene has reloaded with a new
        // player at the start.
        Program.Wait(2.6f);
        Assert.NotSame(old, Player);
        Assert.Equal(path[0], Player.transform.position);

        old = Player;
        // Retry reloads the same way, giving a new player.
        Tap("Retry");
        Assert.Contains("FADE", Program.Screen());
        Program.Wait(2f);
        Assert.NotSame(old, Player);
    }

    [Fact]
    public void PassingDiamondsAndCoinsCollectsThemOnce()
    {
        Play(0);
        // Stops one point short of the end.
        Walk(path.Length - 2);
        var helper = Find<GameHelper>();
        // Taken diamonds are the ones whose collider has been turned off.
        var taken = Object.FindObjectsOfType<Diamond>().Where(d => !d.GetComponent<Collider>().enabled).ToList();
        Assert.NotEmpty(taken);
        Assert.Equal(taken.Count, (int)helper.Get("collectedDiamonds"));
        Assert.True(((Transform)Find<DiamondPanel>().Get("diamond0")).gameObject.activeSelf);
        var coins = Object.FindObjectsOfType<ColliderInvoker>().Count(c => c.messengerEvent == "OnCoinCollected");
        // Coins taken are the Coin pieces under MapFiller, less the ColliderInvokers still left
        // for OnCoinCollected.
        Assert.Equal(generator.GetComponent<MapFiller>().transform.Cast<Transform>().SelectMany(t => t.Cast<Transform>())
            .Count(t => t.name.StartsWith("Coin")) - coins, (int)helper.Get("collectedCoins"));
        Program.Wait(5.1f);
        // After 5.1 s the taken diamonds are destroyed, which the Unity null check reports.
        Assert.All(taken, d => Assert.True(d == null));
    }

    [Fact]
    public void ARaisedSpikeKillsThePlayerAndTheSceneReloads()
    {
        Play(1);
        var spike = Find<Spike>();
        while (!spike.GetComponent<Collider>().enabled) Program.Wait(0.05f);
        var old = Player;
        // Putting the player on the spike kills it: its collider goes off and dieParticle plays.
        // The reload then brings a player whose collider is on.
        old.Translate(spike.transform.position);
        Program.Wait(0.1f);
        Assert.False(old.GetComponent<Collider>().enabled);
        Assert.True(((ParticleSystem)old.Get("dieParticle")).isPlaying);
        Program.Wait(2.6f);
        Assert.NotSame(old, Player);
        Assert.True(Player.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void FinishingL0KeepsTheDiamondsOpensL1SavesAndShowsTheDialog()
    {
        Play(0);
        Walk(path.Length - 1);
        var diamonds = (int)Find<GameHelper>().Get("collectedDiamonds");
        var coins = (int)Find<GameHelper>().Get("collectedCoins");
        // Reads the file as saved, with null as the fallback if it is missing.
        var saved = SaveUtils.Load<Data>("data.bin", null);
        Assert.Equal(diamonds, saved.FindLevelDataById(0, 0).diamonds);
        Assert.NotNull(saved.FindLevelDataById(0, 1));
        // Coins start at 0, so both memory and the file hold just this run's collected coins.
        Assert.Equal((coins, coins), (GameManager.Instance.data.coins, saved.coins));
        Program.Wait(2f);
        var screen = Program.Screen();
        Assert.Contains("Level 1\n" + coins + "\n[ Continue ]\n[ Restart ]", screen);
        // After 2 s the player rests within 0.5 of the end point in the xz plane.
        var offset = Player.transform.position - path[path.Length - 1];
        Assert.True(new Vector2(offset.x, offset.z).magnitude < 0.5f);
    }

    [Fact]
    public void ContinueLoadsTheNextLevelAndAfterTheLastTheList()
    {
        Play(0);
        Walk(path.Length - 1);
        Program.Wait(1f);
        Assert.Null(Program.Tap("Continue"));
        Assert.Equal("L1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // With level 2 current, Continue finds no next level and opens the level list.
        GameManager.Instance.currentLevelId = 2;
        DialogSingleton<CompleteDialog>.Instance.OnContinue();
        Program.Wait(0.1f);
        Assert.StartsWith("== Levels\n[ 1", Program.Screen());
    }
}
