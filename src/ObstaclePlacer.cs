/*
 * Lays obstacles along the current spline path and removes them again. Placement starts at
 * ObstaclesStartDistance and steps by ObstaclesBaseDistance. It stops at the path's end or once
 * the list holds as many obstacles as the level has checkpoints. Each obstacle is a pooled prefab
 * picked at random from the level's table and turned to face along the path. ClearObstacles
 * despawns them and empties the list, so the count check starts from zero.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using Zenject;

public class ObstaclePlacer : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> prefabs;
    [SerializeField]
    private SpawnPool prefabPool;
    [Inject]
    private GamePlayManager gamePlay;

    private List<ObstacleView> obstacles;

    
    public static ObstaclePlacer Instance { get; private set; }
    

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            obstacles = new List<ObstacleView>();
        }
        else
        {
            Destroy(gameObject);  
        }
    }

    /// <summary>
    /// Размещаются по принцопу starpoint -> points -> destination
    /// </summary>
    public void PlaceObjects()
    {
        var path = gamePlay.CurrentPath;
        var startPoint = gamePlay.CurrentConfig.ObstaclesStartDistance;
        var basePoint = gamePlay.CurrentConfig.ObstaclesBaseDistance;

        float loopPoint = startPoint;
        float destination = path.TFToDistance(1, FluffyUnderware.Curvy.CurvyClamping.Clamp);
        int checkPointsNumber = gamePlay.CurrentCheckpointsNumber;

        var tableData = gamePlay.CurrentLevelConfigData.GetObstaclesForLevel();

        // For example, a start of 2, a step of 4, 3 checkpoints and a path 20 long give obstacles
        // at 2, 6 and 10.
        while (loopPoint < destination && obstacles.Count < checkPointsNumber)
        {
            var view = new ObstacleView();
            Vector3 point = path.InterpolateByDistance(loopPoint);
            // A point 0.1 further along gives the facing direction for LookAt.
            Vector3 point2 = path.InterpolateByDistance(loopPoint + 0.1f);

            var odata = tableData[UnityEngine.Random.Range(0, tableData.Count)];
            // obstacleId is 1-based, so id 1 uses prefabs[0].
            Transform obstacle = prefabPool.Spawn(prefabs[odata.obstacleId - 1]);
            view.objView = obstacle;

            obstacle.position = point;
            obstacle.LookAt(point2);

            loopPoint += basePoint;
            obstacles.Add(view);

            // Each used entry is removed, so no entry is picked twice in one placement.
            tableData.Remove(odata);
        }
    }

    public void ClearObstacles()
    {
        foreach (var view in obstacles)
        {
            prefabPool.Despawn(view.objView);
            view.objView.GetComponent<GenericObstacle>().RemoveDebris();
        }
        obstacles.Clear();
    }

    private class ObstacleView
    {
        public Transform objView;
    }
}
