/*
 * Rule tests run inside a loaded level. They cover how PlayerController takes a new swipe while
 * moving, and how GameHelper pays coins when a level ends. They also check the CompleteDialog's
 * text and coin count-up, and which levels the level list lets the player open.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelRuleTests : LevelWorld
{
    [Fact]
    public void MoveTakesAReverseSwipeButNotAPerpendicularOne()
    {
        Play(0);
        var player = Player;
        // While moving left, a perpendicular Up is ignored and a reverse Right is taken; after
        // Stop, any side is taken.
        player.Move(Side.Left);
        player.Move(Side.Up);
        Assert.Equal(Side.Left, player.Get("currentDirection"));
        player.Move(Side.Right);
        Assert.Equal(Side.Right, player.Get("currentDirection"));
        player.Stop();
        player.Move(Side.Up);
        Assert.Equal(Side.Up, player.Get("currentDirection"));
    }

    [Fact]
    public void GameEndedAddsCoinsAndTenPerNewDiamondOnly()
    {
        Play(0);
        var helper = Find<GameHelper>().Set("collectedCoins", 2).Set("collectedDiamonds", 3);
        // The level's best is set to 1 first, so only 2 of the 3 diamonds are new: 2 coins + 2 ×
        // 10 = 22.
        GameManager.Instance.UpdateLevel(0, 0, 1);
        helper.OnGameEnded();
        Assert.Equal(22, GameManager.Instance.data.coins);
        Assert.Equal(3, GameManager.Instance.data.FindLevelDataById(0, 0).diamonds);
        // With the best already at 3, a second end pays only the 2 coins: 22 + 2 = 24.
        helper.Set("collectedCoins", 2).OnGameEnded();
        Assert.Equal(24, GameManager.Instance.data.coins);
    }

    [Fact]
    public void CompleteDialogNamesTheLevelAndCountsTheCoinsUp()
    {
        Play(0);
        var dialog = DialogSingleton<CompleteDialog>.Instance;
        // The screen first shows 100, and after the count-up it shows 120 with three '*' lines
        // above the title; the confetti plays after that.
        dialog.Show(2, 3, 100, 1);
        Program.Wait(0.3f);
        Assert.Contains("Level 2\n100\n", Program.Screen());
        Program.Wait(1.6f);
        Assert.Contains("*\n*\n*\nLevel 2\n120\n", Program.Screen());
        Program.Wait(0.2f);
        Assert.True(((ParticleSystem)((Confetti)dialog.Get("confetti")).Get("leftConfetti")).isPlaying);
        // With the tutorial id, the title reads Tutorial instead of a level number.
        GameManager.Instance.currentLevelId = GameManager.TUTORIAL_ID;
        dialog.Show(0, 0, 5, -3);
        Program.Wait(0.3f);
        Assert.Contains("Tutorial\n5\n", Program.Screen());
    }

    [Fact]
    public void LevelPreviewShowsOpenLevelsWithDiamondsAndLoadsOnlyThose()
    {
        GameManager.Instance.OpenLevel(0, 1);
        GameManager.Instance.UpdateLevel(0, 1, 2);
        Scenes.Load("Levels");
        Program.Wait(0.1f);
        Assert.Equal("== Levels\n[ 1 . . . ]\n[ 2 * * . ]\n[ locked . . . ]\n1/1\n[ Back ]", Program.Screen());
        // Level 3 is locked, so it has no button, and clicking the last preview leaves the scene
        // at Levels.
        Assert.Equal("no button 3", Program.Tap("3"));
        Object.FindObjectsOfType<LevelPreview>().Last().OnClick();
        Program.Wait(0.1f);
        Assert.Equal("Levels", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Null(Program.Tap("2"));
        Assert.Equal("L1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1, GameManager.Instance.currentLevelId);
    }
}
