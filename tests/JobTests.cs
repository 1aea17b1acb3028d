using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, played through the example's scene and commands.</summary>
public class JobTests : GameTest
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
        Assert.Equal(4, Active("Checkpoint").Length);
        var obstacles = Active("Obstacle").Select(o => o.name).ToArray();
        Assert.Equal(3, obstacles.Length);
        Assert.All(obstacles, name => Assert.Contains(name, new[] { "Obstacle1(Clone)", "Obstacle7(Clone)" }));
        Assert.Equal(1, StyleManager.Instance.CurrentStyle.skinId);
        Assert.Equal(path.InterpolateByDistance(0), PlayerControl.Instance.transform.position);
    }
}
