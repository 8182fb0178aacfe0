/*
 * Tests of the menu, tutorial, settings, pause, shop and chests, driven by taps, swipes and
 * sliders on the text screen. MenuTests and ChestTests derive from LevelWorld so they can play
 * levels, and ShopTests needs only World. Results are read from GameManager's data, the saved
 * data.bin, the active scene and Program.Screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MenuTests : LevelWorld
{
    [Fact]
    public void MenuButtonsOpenTheTutorialUntilItIsDoneThenTheLevelsTheShopSettingsAndExit()
    {
        Scenes.Load("Menu");
        // Until data.tutorial is set, Play opens the Tutorial; after that it opens Levels.
        Tap("Play");
        Assert.Equal("Tutorial", Scene);
        GameManager.Instance.data.tutorial = true;
        Scenes.Load("Menu");
        Tap("Play");
        Assert.Equal("Levels", Scene);
        Scenes.Load("Menu");
        Tap("Shop");
        Assert.Equal("Shop", Scene);
        Scenes.Load("Menu");
        Tap("Settings");
        // Settings show the sounds and then the music volume as percentages, 75% and 50% at the
        // start.
        Assert.Contains("75%\n50%", Program.Screen());
        Tap("Close");
        Tap("Exit");
        // Exit only raises the host's quit flag, which is reset so that later tests don't see it.
        Assert.True(EngineHost.QuitRequested);
        EngineHost.QuitRequested = false;
    }

    [Fact]
    public void ATutorialFallRespawnsThePlayerAtTheSpawn()
    {
        Scenes.Load("Tutorial");
        Program.Wait(0.3f);
        var player = Player;
        // Swiping left from the tutorial spawn falls off. Unlike in levels, the same player is
        // moved back to zero without a reload and can then move on up.
        Program.Swipe("left");
        Assert.Contains("FADE", Program.Screen());
        Program.Wait(3f);
        Assert.Same(player, Player);
        Assert.Equal(Vector3.zero, player.transform.position);
        Program.Swipe("up");
        Assert.True(player.transform.position.z > 5);
    }

    [Fact]
    public void TheTutorialsEndSavesTheFlagShowsTheDialogAddsCoinsAndContinuesToTheLevels()
    {
        Scenes.Load("Tutorial");
        // A single swipe up reaches the tutorial's end.
        Program.Swipe("up");
        Program.Wait(2f);
        // TutorialAnalytics is gone once the tutorial ends.
        Assert.Null(Find<TutorialAnalytics>());
        var saved = SaveUtils.Load<Data>("data.bin", null);
        Assert.True(saved.tutorial);
        // The tutorial pays 10 coins, held both in memory and in the file.
        Assert.Equal((10, 10), (GameManager.Instance.data.coins, saved.coins));
        Assert.Contains("Tutorial\n10\n[ Continue ]", Program.Screen());
        Tap("Continue");
        Assert.Equal("Levels", Scene);
    }

    [Fact]
    public void SettingsSlidersSetTheDataVolumesAndLabelsLanguageAndCloseSaves()
    {
        Scenes.Load("Menu");
        Tap("Settings");
        // Run returns null on success; 0.555 later shows as 55%, not 56%.
        Assert.Null(Program.Run("slide Sounds 0.555"));
        Assert.Null(Program.Run("slide Music 0.2"));
        Assert.Equal((0.555f, 0.2f), (GameManager.Instance.data.sounds, GameManager.Instance.data.music));
        // The sounds slider sets the listener volume and the music slider sets the Music source's
        // volume.
        Assert.Equal((0.555f, 0.2f), (AudioListener.volume, Find<Music>().GetComponent<AudioSource>().volume));
        Assert.Contains("55%\n20%", Program.Screen());
        // Tapping a language sets LocalizationService's current language.
        Tap("Russian");
        Assert.Equal("Russian", LocalizationService.Instance.Localization);
        Tap("Close");
        // Close writes the data to the file.
        Assert.Equal(0.2f, SaveUtils.Load<Data>("data.bin", null).music);

        // With GameManager destroyed, Settings still show the last values.
        Object.DestroyImmediate(GameManager.Instance.gameObject);
        Tap("Settings");
        Assert.Contains("55%\n20%", Program.Screen());
        Tap("Close");
    }

    [Fact]
    public void PauseStopsTimeAndItsButtonsResumeRestartOrLeave()
    {
        Play(1);
        var spikes = Find<Spike>().spikes;
        // Pause sets timeScale to 0, so the spikes and the player stay put for 3 s, even after a
        // swipe.
        Tap("Pause");
        Assert.Equal(0, Time.timeScale);
        var (y, at) = (spikes.localPosition.y, Player.transform.position);
        Program.Swipe(Direction(path[0], path[1]));
        Program.Wait(3f);
        Assert.Equal((y, at), (spikes.localPosition.y, Player.transform.position));
        Tap("Close");
        Assert.Equal(1, Time.timeScale);
        // Once Close has put timeScale back to 1, the same swipe moves the player.
        Program.Swipe(Direction(path[0], path[1]));
        Assert.NotEqual(at, Player.transform.position);

        var helper = Find<GameHelper>();
        Tap("Pause");
        // Restart reloads L1 with a new GameHelper and timeScale back at 1; Menu leads to Levels,
        // also at 1.
        Tap("Restart");
        Assert.NotSame(helper, Find<GameHelper>());
        Assert.Equal((1f, "L1"), (Time.timeScale, Scene));
        Tap("Pause");
        Tap("Menu");
        Assert.Equal((1f, "Levels"), (Time.timeScale, Scene));
    }
}

public class ShopTests : World
{
    static Data Data => GameManager.Instance.data;

    [Fact]
    public void SelectMakesAnOwnedSkinCurrentAndSavesIt()
    {
        GameManager.Instance.OpenSkin(1);
        Scenes.Load("Shop");
        // Skin 0 is the current one, so no Select button shows.
        Assert.DoesNotContain("[ Select ]", Program.Screen());
        // Swiping left brings up skin 1, which is owned but not current, so Select appears.
        Program.Swipe("left");
        Assert.Contains("Ball\n[ Select ]", Program.Screen());
        var snap = Find<SnapScrollRect>();
        var content = (RectTransform)Find<Layout>().transform;
        var at = content.anchoredPosition;
        snap.OnBeginDrag(null);
        // A drag of 0.4 of the spacing is released, and within 2 s the content settles back near
        // where it started.
        content.anchoredPosition += new Vector2(0.4f * Layout.Spacing, 0);
        snap.OnEndDrag(null);
        Program.Wait(2f);
        Assert.True((content.anchoredPosition - at).magnitude < 0.5f);
        Tap("Select");
        Assert.Equal(1, SaveUtils.Load<Data>("data.bin", null).currentSkinId);
        Assert.DoesNotContain("[ Select ]", Program.Screen());
    }

    [Fact]
    public void AChestTakesTheRemotePriceAndOpensASkinOnlyWithEnoughCoins()
    {
        // The chest price comes from remote settings, 40 here.
        RemoteSettings.SetForHost("ChestPrice", 40);
        Data.coins = 30;
        Scenes.Load("Shop");
        Assert.Contains("40\n[ Chest ]", Program.Screen());
        // 30 coins are too few, so nothing changes.
        Tap("Chest");
        Assert.Equal((30, 1), (Data.coins, Data.skins.Count));
        // A video adds 30 coins and saves, giving 60.
        Tap("Video");
        Assert.Equal((60, 60), (Data.coins, SaveUtils.Load<Data>("data.bin", null).coins));
        // The chest now takes 40, leaving 20, and opens a second skin, whose name the dialog
        // shows.
        Tap("Chest");
        Assert.Equal((20, 2), (Data.coins, Data.skins.Count));
        Assert.Contains(GameManager.Instance.FindSkinViewDataById(Data.skins[1].id).name + "\n[ Continue ]", Program.Screen());
        Tap("Continue");
        // With the last skin opened, the chest button no longer shows after the next video.
        GameManager.Instance.OpenRandomSkin();
        Tap("Video");
        Assert.DoesNotContain("[ Chest ]", Program.Screen());
    }

    [Fact]
    public void BuyingIsUnpaidUnlessATestPaysThenTheSkinIsOpenedAndSelected()
    {
        Scenes.Load("Shop");
        Program.Swipe("left");
        Tap("Buy");
        Assert.Null(Data.FindSkinDataById(1));
        // Buying an unknown product leaves NextPurchasePaid set, so the next Buy is the one that
        // gets paid.
        Find<MyIAPManager>().BuyProduct("unknown");
        UnityPurchasing.NextPurchasePaid = true;
        Find<MyIAPManager>().BuyProduct("unknown");
        Assert.True(UnityPurchasing.NextPurchasePaid);
        Tap("Buy");
        // The paid Buy opens skin 1 and makes it current.
        Assert.Equal((1, 1), (Data.FindSkinDataById(1)?.id, Data.currentSkinId));
        Assert.Contains("Ball\n[ Back ]", Program.Screen());
    }
}

public class ChestTests : LevelWorld
{
    static Data Data => GameManager.Instance.data;

    /// <summary>L1 by swipes to its chest: east, north over the spike's room while the spike is
    /// down, east, and north through the teleport to the north-west room.</summary>
    void PlayLottery(float win)
    {
        Play(1);
        // In these tests a chance of 1 gives a win and 0 a loss.
        Find<Chest>().winPropability = win;
        Program.Swipe("right");
        Program.Wait(2.5f);
        foreach (var swipe in new[] { "up", "right", "up" }) Program.Swipe(swipe);
    }

    [Fact]
    public void ALotteryChestOpensASkinOnAWinAndStaysHiddenAfter()
    {
        PlayLottery(1);
        Assert.Contains("Lottery", Program.Screen());
        // Within 9 s a win adds a skin and records chest 1 as used, and replaying L1 then shows no
        // chest.
        Program.Wait(9f);
        Assert.Equal(2, Data.skins.Count);
        Assert.Contains(GameManager.Instance.FindSkinViewDataById(Data.skins[1].id).name + "\n[ Continue ]", Program.Screen());
        Assert.Equal(1, Assert.Single(Data.chests));
        Tap("Continue");
        Play(1);
        Assert.Null(Find<Chest>());
    }

    [Fact]
    public void ALostLotteryStaysOpenAndTryAgainSpinsAfterTheAd()
    {
        PlayLottery(0);
        // Retry reloads L1, so the lottery is played again from the start.
        Tap("Retry");
        PlayLottery(0);
        Program.Wait(9f);
        var loto = DialogSingleton<LotoDialog>.Instance;
        Assert.True(((Animation)loto.Get("animation")).IsPlaying("LotoDialog Lose"));
        Assert.Equal(1, Data.skins.Count);
        loto.Set("winPropability", 1f);
        // After the ad, Try again spins with the raised chance and wins.
        Tap("Try again");
        Program.Wait(9f);
        Assert.Equal(2, Data.skins.Count);
        Tap("Continue");
    }

    [Fact]
    public void AChestWithASkinOpensThatSkinAndChestsHideWithNoSkinsLeft()
    {
        Play(2);
        // In L2 the chest two steps along the path holds skin 2, the Frog.
        Walk(2);
        Assert.NotNull(Data.FindSkinDataById(2));
        Assert.Contains("Frog\n[ Continue ]", Program.Screen());
        Tap("Continue");
        GameManager.Instance.OpenSkin(1);
        // With skins 1 and 2 owned there is nothing left to open, so OpenRandomSkin returns null,
        // and even with the chests list cleared L2 shows no chest.
        Assert.Null(GameManager.Instance.OpenRandomSkin());
        Data.chests.Clear();
        Play(2);
        Assert.Null(Find<Chest>());
    }
}
