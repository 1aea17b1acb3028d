/*
 * Plays the game end to end through text commands and checks the results. Each test calls Start to
 * get the first screen as text; the tests where an obstacle stops the ball call it as Start(8). It
 * then calls Run with commands such as hold, wait, click, debug, skin, screenshot, pause and
 * resume, each step returning the screen text. Assertions read that text together with the game's
 * singletons, Data, PlayerPrefs and the files under dataPath. A second Start in the same test
 * relies on saved prefs and cached files surviving, and SetAds switches the ad behaviour between
 * null, none and skip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each feature of the game, played through the example's scene and commands.</summary>
public class FeatureTests : GameTest
{
    [Fact]
    public void StartShowsTheLevelWithItsPathCheckpointsObstaclesAndStyle()
    {
        var screen = Start();

        Assert.Contains("CurrentLevel: 1", screen);
        Assert.Contains("NextLevel: 2", screen);
        Assert.Contains("BestScore: Best score: 0", screen);
        Assert.Contains("Score: 0", screen);
        var path = GamePlayManager.Instance.CurrentPath;
        Assert.NotNull(path);
        // Level 1 shows four active checkpoints, and its obstacles are sorted by name so that
        // spawn order does not matter: two Obstacle1 clones and one Obstacle7.
        Assert.Equal(4, Active("Checkpoint").Length);
        var obstacles = Active("Obstacle").Select(o => o.name).OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "Obstacle1(Clone)", "Obstacle1(Clone)", "Obstacle7(Clone)" }, obstacles);
        Assert.Equal(1, StyleManager.Instance.CurrentStyle.skinId);
        // The ball begins at distance 0 along the level's path.
        Assert.Equal(path.InterpolateByDistance(0), PlayerControl.Instance.transform.position);
    }

    [Fact]
    public void HoldingMovesTheBallAndEachCheckpointScoresWithCompliments()
    {
        Start();
        var screen = Run("hold 1.2");
        // A 1.2 second hold reaches the first checkpoint: the score is 1 and the progress is 33%,
        // which is 1 of the default config's 3 checkpoints.
        Assert.Equal(1, Data.CurrentScore);
        Assert.Contains("Progress: 33% filled", screen);
        Assert.Contains("AddedScores(Clone): +1", screen);
        var stopped = PlayerControl.Instance.transform.position;
        // The position is compared on z to one decimal place. The wait of 1 second that follows
        // shows the ball stays put once the hold ends.
        Assert.Equal(4.8f, stopped.z, 1);
        Run("wait 1");
        Assert.Equal(stopped, PlayerControl.Instance.transform.position);

        Start();
        // Longer holds pass more checkpoints in one go, and the compliment grows from COOL at 2.2
        // seconds to GREAT at 2.8 seconds.
        Assert.Contains("Compliment(Clone): COOL", Run("hold 2.2"));
        Start();
        Assert.Contains("Compliment(Clone): GREAT", Run("hold 2.8"));
    }

    [Fact]
    public void ASecondCheckpointInOneHoldGivesGodModeThatBreaksObstacles()
    {
        Start();
        Run("hold 2.2");
        Assert.True(PlayerControlHold.Instance.IsGodModeOn);
        Assert.True(GamePlayManager.Instance.isGodModeOn);
        // With god mode on, a 0.6 second hold runs into an obstacle without killing the ball: the
        // obstacles drop from three to two and one Explosion appears.
        Run("hold 0.6");
        Assert.True(PlayerAlive);
        Assert.Equal(2, Active("Obstacle").Length);
        Assert.Single(Active("Explosion"));
        // God mode is over by the end of a 3 second wait.
        Run("wait 3");
        Assert.False(PlayerControlHold.Instance.IsGodModeOn);
    }

    [Fact]
    public void AnObstacleKillsTheBallAndTheFailScreenFollowsWithProgressAndBestScore()
    {
        Start(8);
        var screen = Run("hold 2");
        // After the death only the SmallBalls remain, and the best score is already in the
        // "gamesave" pref before any screen shows.
        Assert.False(PlayerAlive);
        Assert.Single(Active("SmallBalls"));
        Assert.Contains("\"bestScore\"", PlayerPrefs.GetString("gamesave"));
        // The fail screen is not up 2 seconds after the hold but is up 0.5 seconds later, so it
        // opens between 2 and 2.5 seconds after the death.
        Assert.DoesNotContain("FailLevelScreen", Run("wait 2"));
        screen = Run("wait 0.5");
        Assert.Contains("FailLevelScreen", screen);
        Assert.Contains("LevelProgress: 33% of the level done", screen);
        Assert.Contains("RecordValue: 1", screen);
        Assert.Equal(1, Data.BestScore);
    }

    [Fact]
    public void TappingTheFailScreenRestartsTheLevelFromScoreZero()
    {
        Start(8);
        // Tapping the fail screen resets the score and step to 0 and puts the ball back at
        // distance 0.
        var screen = Run("hold 2", "wait 2.5", "click OnScreenTap");
        Assert.DoesNotContain("FailLevelScreen", screen);
        Assert.Equal(0, Data.CurrentScore);
        Assert.True(PlayerAlive);
        Assert.Equal(0, PlayerControl.Instance.CurrentStep);
        Assert.Equal(GamePlayManager.Instance.CurrentPath.InterpolateByDistance(0), PlayerControl.Instance.transform.position);
    }

    [Fact]
    public void ASecondChanceVideoContinuesFromTheLastCheckpointAndASkippedOneRestarts()
    {
        Start(8);
        // The fail screen offers the second chance. Accepting it keeps the score of 1 and puts the
        // ball at distance 4 on the path, where the last checkpoint was passed.
        Assert.Contains("OnSecondChanceClick", Run("hold 2", "wait 2.5"));
        Run("click OnSecondChanceClick");
        Assert.True(PlayerAlive);
        Assert.Equal(1, Data.CurrentScore);
        Assert.Equal(GamePlayManager.Instance.CurrentPath.InterpolateByDistance(4), PlayerControl.Instance.transform.position);

        Start(8);
        // A skipped video counts as no reward, so the same click restarts the level from step 0.
        SetAds("skip");
        Run("hold 2", "wait 2.5", "click OnSecondChanceClick");
        Assert.Equal(0, Data.CurrentScore);
        Assert.Equal(0, PlayerControl.Instance.CurrentStep);
    }

    [Fact]
    public void TheFinishPassesTheLevelAndOffersTheRewardOrGoesOnAfterThreeSeconds()
    {
        Start();
        // A 4.2 second hold reaches the finish. Level 2 is saved at once, the reward button is
        // offered and the interstitial cannot show right after.
        var screen = Run("hold 4.2");
        Assert.True(Shown<FinishCheckpointControl>().fireworksObj.activeSelf);
        Assert.Contains("Title: Level 1 passed", screen);
        Assert.Contains("ShowRewardVideo", screen);
        Assert.Equal(2, Data.CurrentLevel);
        Assert.Contains("\"currentLevel\":2", PlayerPrefs.GetString("gamesave"));
        Assert.False(AdFbController.Instance.IsInterstitialVideoCanShow);

        // Deleting the prefs file makes the next Start begin again at level 1.
        File.Delete(Path.Combine(dataPath, "PlayerPrefs.json"));
        Start();
        SetAds("none");
        // Without ads no reward is offered. The complete screen is still up after a 2.8 second
        // wait and gone 0.3 seconds later, and level 2 shows with the score of 3 kept.
        Run("hold 2.7");
        Assert.Contains("CompleteLevelScreen", Run("wait 2.8"));
        screen = Run("wait 0.3");
        Assert.DoesNotContain("CompleteLevelScreen", screen);
        Assert.Contains("CurrentLevel: 2", screen);
        Assert.Equal(3, Data.CurrentScore);
    }

    [Fact]
    public void TheRewardOnTheCompleteScreenStartsTheNextLevelInGodMode()
    {
        Start();
        // Taking the reward on the complete screen starts level 2 from step 0 with god mode
        // already on.
        var screen = Run("hold 4.2", "wait 3.5", "click ShowRewardVideo");
        Assert.Contains("CurrentLevel: 2", screen);
        Assert.Equal(0, PlayerControl.Instance.CurrentStep);
        Assert.True(PlayerControlHold.Instance.IsGodModeOn);
    }

    [Fact]
    public void TheSoundButtonMutesAcrossStartsAndItsIconFollows()
    {
        Start();
        // Muting sound is saved: the button icon still reads SoundOff and the sound source is
        // still muted after a new Start.
        Assert.Contains("OnSoundBtnClick: [SoundOff]", Run("click OnSoundBtnClick"));
        Assert.True(SoundManager.Instance.IsSfxMute);
        Assert.Contains("OnSoundBtnClick: [SoundOff]", Start());
        Assert.True(Shown<AudioSource>().mute);
        Assert.Contains("OnSoundBtnClick: [SoundOn]", Run("click OnSoundBtnClick"));
        Assert.False(Shown<AudioSource>().mute);
        // Music mute is kept apart from sound: it clears Data's music flag and leaves the sound
        // source unmuted.
        SoundManager.Instance.MisicMute(true);
        Assert.False(Shown<AudioSource>().mute);
        Assert.False(Data.GetMusicIsOn());
    }

    [Fact]
    public void TheSkinsScreenListsTheSkinsAndAPickReskinsTheBall()
    {
        Start();
        Run("click OnPlayerSkinsBtnClick");
        var icons = Object.FindObjectsOfType<PlayerSkinIcon>();
        // The skins screen lists exactly Ball then Cube, with Ball selected.
        Assert.Equal(new[] { EPlayerSkin.Ball, EPlayerSkin.Cube }, icons.Select(i => i.PlayerSkinType));
        Assert.True(icons[0].IsSelected);
        Run("skin Cube");
        Assert.Equal(EPlayerSkin.Cube, Data.PlayerSkin);
        // Cube is saved as playerSkin 1, and the ball's model becomes a Cube clone.
        Assert.Contains("\"playerSkin\":1", PlayerPrefs.GetString("gamesave"));
        Assert.Equal("Cube(Clone)", PlayerControl.Instance.GetComponentInChildren<PlayerData>().name);
        Assert.DoesNotContain("PlayerSkinsScreen", Run("click OnBackBtnClick"));
    }

    [Fact]
    public void RemoteSettingsSetTheSpeedAndDownloadTheTablesThatAreReadFromTheCacheNextStart()
    {
        // The served config raises checkpointsNumber from 3 to 5 and is served as version 2.
        // Serving stops when the using block ends, so the second Start can only get 5 from the
        // cached file.
        var config = Resource("LuckyStepDefaultConfig").Replace("\"checkpointsNumber\": 3", "\"checkpointsNumber\": 5");
        using (ServeRemoteConfig(2, config, Resource("LuckyStepObstacleConfig")))
        {
            Start();
        }
        Assert.Equal(5f, ConfigData.PlayerMovementSpeed);
        Assert.Equal(5, GamePlayManager.Instance.CurrentCheckpointsNumber);
        // The cached config matches the served text exactly, and both version numbers are stored
        // as 2.
        Assert.Equal(config, File.ReadAllText(Path.Combine(dataPath, GameConstants.filename)));
        Assert.True(File.Exists(Path.Combine(dataPath, GameConstants.obstacleFilename)));
        Assert.Equal(2, PlayerPrefs.GetInt(GameConstants.ConfigVersionKey));
        Assert.Equal(2, PlayerPrefs.GetInt(GameConstants.obstacleConfigVersion));

        Start();
        Assert.Equal(5, GamePlayManager.Instance.CurrentCheckpointsNumber);
    }

    /// <summary>
    /// Depth-first search by name: the root is checked first, then each child subtree in order. It
    /// gives null when nothing matches.
    /// </summary>
    static Transform Find(Transform root, string name) =>
        root.name == name ? root : Enumerable.Range(0, root.childCount).Select(i => Find(root.GetChild(i), name)).FirstOrDefault(t => t != null);

    [Fact]
    public void EachObstacleMovesAsItsCodeSaysWithTheTableNumbers()
    {
        Start();
        var seen = new Dictionary<string, List<float>>();
        // Records one value per frame under the obstacle's name plus the part name. Obstacles
        // without that part are skipped, and TryAdd creates the list on the first sample only.
        void Sample(GameObject obstacle, string part, Func<Transform, float> value)
        {
            var key = obstacle.name + " " + part;
            var transform = Find(obstacle.transform, part);
            if (transform != null)
            {
                seen.TryAdd(key, new List<float>());
                seen[key].Add(value(transform));
            }
        }
        // Levels 1 to 4 each run for 180 frames after a debug restart. Samples from all levels are
        // pooled under the same keys.
        for (var level = 1; level <= 4; level++)
        {
            Run($"debug Level {level}", "debug StartLevel");
            for (var frame = 0; frame < 180; frame++)
            {
                Host.RunFrames(1);
                foreach (var o in Active("Obstacle"))
                {
                    Sample(o, "Left", t => t.localPosition.x);
                    Sample(o, "Block1", t => t.localPosition.y);
                    Sample(o, "Sector0", t => t.localPosition.x);
                    Sample(o, "Rotor", t => t.localEulerAngles.y);
                    Sample(o, "Half", t => t.position.y);
                    // Obstacle6 moves its Panel2 along x, the others along y.
                    Sample(o, "Panel2", t => o.name == "Obstacle6(Clone)" ? t.localPosition.x : t.localPosition.y);
                }
            }
        }
        // Checks the smallest and largest sampled value to two decimals.
        void Range(string key, float min, float max)
        {
            Assert.Equal(min, seen[key].Min(), 2);
            Assert.Equal(max, seen[key].Max(), 2);
        }
        Range("Obstacle1(Clone) Left", 0, 1);
        Range("Obstacle2(Clone) Block1", -1, 0);
        // Obstacle3's sector ends at x 1, and its rotor passes within 0.1 degrees of 90 at some
        // frame.
        Assert.Equal(1, seen["Obstacle3(Clone) Sector0"].Last(), 2);
        Assert.Contains(seen["Obstacle3(Clone) Rotor"], angle => Math.Abs(angle - 90) < 0.1f);
        Range("Obstacle5(Clone) Half", 0, 1);
        Range("Obstacle6(Clone) Panel2", -1.2f, 0);
        Range("Obstacle7(Clone) Panel2", -0.51f, 0);
        // Obstacle4 moves through its Animator, so its parameters are checked instead of a
        // transform.
        var animator = Active("Obstacle4")[0].GetComponent<Animator>();
        Assert.Equal(1f, animator.GetFloat("AnimationSpeed"));
        Assert.True(animator.GetBool("isWork"));
    }

    [Fact]
    public void PopUpsDespawnAtTheEndOfTheirAnimationAndAreReused()
    {
        Start();
        Run("hold 1.2");
        // The pop-up from the first checkpoint is gone after a 1 second wait. The next checkpoint
        // shows the very same instance, so pop-ups are pooled and not rebuilt.
        var popUp = Shown<AddedScoresView>();
        Assert.NotNull(popUp);
        Run("wait 1");
        Assert.Null(Shown<AddedScoresView>());
        Assert.Contains("AddedScores(Clone): +1", Run("hold 1"));
        Assert.Same(popUp, Shown<AddedScoresView>());
    }

    [Fact]
    public void TheDebuggerStartsALevelAndTogglesGodMode()
    {
        Start();
        // Level 3 started from the debugger uses 4 checkpoints.
        Assert.Contains("CurrentLevel: 3", Run("debug Level 3", "debug StartLevel"));
        Assert.Equal(3, Data.CurrentLevel);
        Assert.Equal(4, GamePlayManager.Instance.CurrentCheckpointsNumber);
        Run("debug GodMode true");
        Assert.True(PlayerControlHold.Instance.IsGodModeOn);
        Run("debug GodMode false");
        Assert.False(PlayerControlHold.Instance.IsGodModeOn);
    }

    [Fact]
    public void TheBugReportScreenshotIsAPngOfTheScreensSize()
    {
        Start();
        var file = Path.Combine(dataPath, "shot.png");
        Run("screenshot " + file);
        var png = File.ReadAllBytes(file);
        // A PNG begins with the signature, and bytes 16 to 23 hold width and height big-endian: 1
        // times 256 plus 104 is 360, and 2 times 256 plus 128 is 640, the screen size.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        Assert.Equal(new byte[] { 0, 0, 1, 104, 0, 0, 2, 128 }, png.Skip(16).Take(8));
    }

    [Fact]
    public void TheCameraFollowsTheBall()
    {
        Start();
        Run("hold 1.2", "wait 2");
        var ball = PlayerControl.Instance.transform;
        var camera = Shown<Camera3D>().transform;
        // After the ball stops, the camera sits 2 units above and 4 behind the ball in the ball's
        // own frame, within 0.05. It looks at the ball within 0.2.
        Assert.True(Vector3.Distance(ball.position + ball.up * 2 - ball.forward * 4, camera.position) < 0.05f);
        Assert.True(Vector3.Distance(camera.forward, (ball.position - camera.position).normalized) < 0.2f);
    }

    [Fact]
    public void AnalyticsAndAttributionStartAndFacebookIsActivatedOnResume()
    {
        var output = new StringWriter();
        var console = Console.Out;
        // Console output is captured to check the service logs. The finally block puts the old
        // writer back even when an assertion fails.
        Console.SetOut(output);
        try
        {
            Start();
            var atStart = output.ToString();
            Assert.Contains("[GameAnalytics] Initialize", atStart);
            Assert.Contains("[Facebook] ActivateApp", atStart);
            Assert.Contains("[Firebase] CheckAndFixDependencies", atStart);
            Assert.Contains("[AppsFlyer] init", atStart);
            // Pausing logs nothing new, while resuming logs a Facebook activation as its last
            // line.
            Run("pause");
            Assert.Equal(atStart, output.ToString());
            Run("resume");
            Assert.EndsWith("[Facebook] ActivateApp", output.ToString().Substring(atStart.Length).Trim());
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void AdsLoadRetryAFailedLoadAfterThirtySecondsAndReportRewardedResults()
    {
        // With no ads the first load fails. Ads are restored before the retry: nothing is ready at
        // 29.5 seconds, and an ad is ready by 30.1.
        SetAds("none");
        Start();
        Assert.False(AdFbController.Instance.IsAdReady);
        SetAds(null);
        Run("wait 29.5");
        Assert.False(AdFbController.Instance.IsAdReady);
        Run("wait 0.6");
        Assert.True(AdFbController.Instance.IsAdReady);

        // The user clicks the shown interstitial: the next ad loads while it shows and stays after its close.
        var ad = (AudienceNetwork.InterstitialAd)typeof(AdFbController)
            .GetField("interstitialAd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AdFbController.Instance);
        var impression = ad.InterstitialAdWillLogImpression;
        ad.InterstitialAdWillLogImpression = () => { impression(); ad.InterstitialAdDidClick(); };
        var shown = new List<bool>();
        AdFbController.Instance.ShowInterstitialVideo(shown.Add);
        AdFbController.Instance.ShowInterstitialVideo(shown.Add);
        // Both shows report true, so the second one finds an ad already loaded.
        Assert.Equal(new[] { true, true }, shown);

        var results = new List<bool>();
        AdUnityController.Instance.ShowRewardedVideo(results.Add);
        SetAds("skip");
        AdUnityController.Instance.ShowRewardedVideo(results.Add);
        // A watched rewarded video reports true, a skipped one false.
        Assert.Equal(new[] { true, false }, results);
    }

    [Fact]
    public void LevelBestScoreAndSkinAreKeptAcrossStarts()
    {
        Start(8);
        // The level, the best score and the skin chosen in one run all come back on the next
        // Start.
        Run("hold 2", "wait 2.5", "click OnScreenTap", "debug Level 2", "debug StartLevel", "click OnPlayerSkinsBtnClick", "skin Cube");
        var screen = Start();
        Assert.Contains("CurrentLevel: 2", screen);
        Assert.Contains("BestScore: Best score: 1", screen);
        Assert.Equal(EPlayerSkin.Cube, Data.PlayerSkin);
        Assert.Equal("Cube(Clone)", PlayerControl.Instance.GetComponentInChildren<PlayerData>().name);
    }
}
