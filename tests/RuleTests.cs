/*
 * Checks single game rules one at a time: obstacle sharing per level, screen switching, skin icon
 * clicks, remote config caching, interstitial timing, the fail screen, checkpoint scoring and the
 * finish line. Most tests start the game, drive it with Run commands or direct calls, then read
 * state through the base helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules, branches and error paths that the features rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void ConfigDataSharesObstaclesByChanceAndKeepsTheLastLevelPastTheTable()
    {
        // Seven checkpoints with chances 40, 0, 10 and 50 are expected to give 2, 0, 1 and 4
        // obstacles, which sum to the seven checkpoints, so the zero-chance id does not appear.
        var level = new ConfigData.LevelConfigData
        {
            checkpointsNumber = 7,
            obstaclesConfigList = new[] { (1, 40), (2, 0), (3, 10), (4, 50) }
                .Select(o => new ConfigData.ObstacleData { obstacleId = o.Item1, chance = o.Item2 }).ToList()
        };
        var counts = level.GetObstaclesForLevel().GroupBy(o => o.obstacleId).ToDictionary(g => g.Key, g => g.Count());
        Assert.Equal(new Dictionary<int, int> { [1] = 2, [3] = 1, [4] = 4 }, counts);

        Start();
        Assert.Equal(2, ConfigData.GetLevelConfigData(2).levelId);
        // A level past the table, such as 99, resolves to the last level, 5.
        Assert.Equal(5, ConfigData.GetLevelConfigData(99).levelId);
    }

    [Fact]
    public void ScreensManagerKeepsOneCurrentScreenBesideTheHud()
    {
        Start();
        ScreensManager.ShowScreen(EScreenType.PlayerSkinsScreen);
        Assert.NotNull(Shown<PlayerSkinsScreen>());
        ScreensManager.ShowScreen(EScreenType.FailLevelScreen);
        Assert.Null(Shown<PlayerSkinsScreen>());
        Assert.NotNull(Shown<FailLevelScreen>());
        ScreensManager.HideCurrentScreen();
        Assert.Equal(new[] { "GameHUD(Clone)" }, Object.FindObjectsOfType<ScreenBase>().Select(s => s.name));
        // An unknown screen type shows nothing and leaves only the HUD.
        ScreensManager.ShowScreen((EScreenType)99);
        Assert.Single(Object.FindObjectsOfType<ScreenBase>());
    }

    [Fact]
    public void SkinIconsIgnoreClicksWhenSelectedOrDisabledAndTheSelectionMovesOnAPick()
    {
        Start();
        Run("click OnPlayerSkinsBtnClick", "skin Cube");
        var icons = Object.FindObjectsOfType<PlayerSkinIcon>();
        PlayerSkinIcon ball = icons[0], cube = icons[1];
        Assert.False(ball.IsSelected);
        Assert.True(cube.IsSelected);
        PlayerData Skin() => PlayerControl.Instance.GetComponentInChildren<PlayerData>();
        var skin = Skin();
        // Clicking the icon that is already selected keeps the same PlayerData instance, so no new
        // skin is built.
        cube.OnIconClick();
        Assert.Same(skin, Skin());

        ball.Init(EPlayerSkin.Ball, false);
        ball.OnIconClick();
        Assert.Equal(EPlayerSkin.Cube, Data.PlayerSkin);

        // After Init clears the cube's selection, a click on it replaces the PlayerData instance.
        cube.Init(EPlayerSkin.Cube, true, false);
        Assert.False(cube.IsSelected);
        cube.OnIconClick();
        Assert.NotSame(skin, Skin());
    }

    [Fact]
    public void ARemoteConfigThatFailsToDownloadLeavesTheTablesAndANewVersionReplacesTheCache()
    {
        // Nothing is served on port 1 of loopback, so the download fails: the checkpoints stay at
        // the table's 3 and no config version is stored.
        WriteRemoteSettings(2, "http://127.0.0.1:1/");
        Start();
        Assert.Equal(3, GamePlayManager.Instance.CurrentCheckpointsNumber);
        Assert.Equal(-1, PlayerPrefs.GetInt(GameConstants.ConfigVersionKey, -1));

        var config = Resource("LuckyStepDefaultConfig");
        // A cached file with 4 checkpoints at stored version 2 is expected to give way to served
        // version 3 with 6 checkpoints, and the stored version becomes 3.
        File.WriteAllText(Path.Combine(dataPath, GameConstants.filename), config.Replace("\"checkpointsNumber\": 3", "\"checkpointsNumber\": 4"));
        PlayerPrefs.SetInt(GameConstants.ConfigVersionKey, 2);
        using (ServeRemoteConfig(3, config.Replace("\"checkpointsNumber\": 3", "\"checkpointsNumber\": 6"), Resource("LuckyStepObstacleConfig")))
        {
            Start();
        }
        Assert.Equal(6, GamePlayManager.Instance.CurrentCheckpointsNumber);
        Assert.Equal(3, PlayerPrefs.GetInt(GameConstants.ConfigVersionKey));
    }

    [Fact]
    public void TheInterstitialKeepsAThirtySecondPeriodAndAnAdThatNeverClosesIsClosedAfterFiveSeconds()
    {
        SetAds("skip");
        Start();
        var ads = AdFbController.Instance;
        bool? closed = null;
        ads.ShowInterstitialVideo(result => closed = result);
        // The ad closes between 4.9 and 5.1 seconds. The interstitial is still blocked at 34.9
        // seconds and ready at 35.2, so the thirty-second period counts from the close near five
        // seconds, not from the show.
        Run("wait 4.9");
        Assert.Null(closed);
        Run("wait 0.2");
        Assert.True(closed);
        Assert.True(ads.IsAdReady);
        Run("wait 29.8");
        Assert.False(ads.IsInterstitialVideoCanShow);
        Run("wait 0.3");
        Assert.True(ads.IsInterstitialVideoCanShow);
    }

    [Fact]
    public void TheFailScreenKeepsAHigherBestScoreAndEndsTheSecondChanceCountdownInAnInterstitial()
    {
        Start(8);
        Data.BestScore = 5;
        // With seed 8 the ball dies during the hold, and a best score of 5 is not beaten, so no
        // record is shown and the best score stays 5.
        var screen = Run("hold 2", "wait 2.5");
        Assert.DoesNotContain("RecordValue", screen);
        Assert.Equal(5, Data.BestScore);
        Assert.True(AdFbController.Instance.IsInterstitialVideoCanShow);
        // Three more seconds end the second chance countdown, its button is gone, and the
        // interstitial can no longer show.
        Assert.DoesNotContain("OnSecondChanceClick", Run("wait 3"));
        Assert.False(AdFbController.Instance.IsInterstitialVideoCanShow);
    }

    [Fact]
    public void EachCheckpointScoresTheLevelNumberAndGodModeIgnoresHits()
    {
        Start();
        // On level 3 a 0.7 second hold passes one checkpoint, worth 3 points, the level number.
        Run("debug Level 3", "debug StartLevel", "debug GodMode true", "hold 0.7");
        Assert.Equal(3, Data.CurrentScore);

        GamePlayManager.Instance.OnPlayerInteractObstacle();
        Assert.DoesNotContain("FailLevelScreen", Run("wait 3.5"));
        Assert.True(PlayerAlive);
    }

    [Fact]
    public void OnlyThePlayerFinishesTheLevelAndOnlyOnce()
    {
        Start();
        var finish = Shown<FinishCheckpointControl>().transform;
        var gate = finish.position + finish.forward * 0.5f;
        var probe = new GameObject("Probe");
        probe.AddComponent<Collider>();
        // A collider that is not the player, placed at the gate, leaves the level at 1.
        Object.Instantiate(probe, gate, Quaternion.identity);
        Host.RunFrames(1);
        Assert.Equal(1, Data.CurrentLevel);

        var ball = PlayerControl.Instance.transform;
        ball.position = gate;
        Host.RunFrames(1);
        Assert.Equal(2, Data.CurrentLevel);
        Assert.False(GamePlayManager.Instance.canMove);
        // Leaving the gate and coming back does not finish the level a second time.
        ball.position = Vector3.zero;
        Host.RunFrames(1);
        ball.position = gate;
        Host.RunFrames(1);
        Assert.Equal(2, Data.CurrentLevel);
    }
}
