/*
 * Places pooled checkpoint markers at fixed spacing along the current level's Curvy spline, then
 * sets one finish marker at the last of them. FillCheckPoints reads the path and level config from
 * the injected GamePlayManager. It appends to the list, so ClearCheckPoints, which despawns the
 * markers, must run before each refill. The finish object is created once and reused across
 * levels.
 */
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Examples;
using PathologicalGames;
using Zenject;

public class CheckpointsControl : MonoBehaviour
{
    [SerializeField] private SpawnPool objectsPool;
    [SerializeField] private GameObject checkpointPrefab;
    [SerializeField] private GameObject finishCheckpointPrefab;
    private GameObject finishCheckpointObj;
    [Inject] private GamePlayManager gamePlay;

    public static CheckpointsControl Instance { get; private set; }

    private LevelConfig levelConfig;

    public class CheckPoint
    {
        public float distance;
        public bool isPassed;
        public Transform objView;
    }
    private List<CheckPoint> checkPoints;

    /// <summary>
    /// A second instance destroys itself, so only the first one owns the checkpoint list.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            checkPoints = new List<CheckPoint>();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void FillCheckPoints()
    {
        var currentSpline = gamePlay.CurrentPath;
        levelConfig = gamePlay.CurrentConfig;

        // TF 1 is the end of the spline, so this is its total length.
        var splineLength = currentSpline.TFToDistance(1); // return distance end of the curve
        var sampleLength = 0f;

        var checkSamples = 0;
        // One marker more than the checkpoint count, because the first sits at distance 0. With 5
        // checkpoints and spacing 10 on a 100-long path, markers go at 0, 10, … 50.
        var maxSamples = gamePlay.CurrentCheckpointsNumber + 1;
        // Also stops at the spline end: on a 35-long path with spacing 10, only 0, 10, 20 and 30
        // are placed.
        while (sampleLength<splineLength && checkSamples<maxSamples)
        {
            var segment = new CheckPoint();
            segment.distance = sampleLength;
            segment.isPassed = false;
            var chObj = objectsPool.Spawn(checkpointPrefab);
            chObj.position = currentSpline.InterpolateByDistance(sampleLength);
            segment.objView = chObj;
            checkPoints.Add(segment);

            sampleLength += levelConfig.CheckPointBaseDistance;
            checkSamples++;
        }

        if (finishCheckpointObj != null)
        {
            // On reuse, the finish marker's fireworks object is switched off for the new level.
            finishCheckpointObj.GetComponent<FinishCheckpointControl>().fireworksObj.SetActive(false);
        }
        else
        {
            finishCheckpointObj = Instantiate(finishCheckpointPrefab, this.transform);
        }

        // Points at the last placed marker: six markers at spacing 10 put the finish at 50.
        checkSamples = checkSamples - 1;
        var finalFinishPos = checkSamples * levelConfig.CheckPointBaseDistance;
        finishCheckpointObj.transform.position = currentSpline.InterpolateByDistance(finalFinishPos);
        // Looks at a point 0.3 further along so the finish faces the path direction.
        finishCheckpointObj.transform.LookAt(currentSpline.InterpolateByDistance(finalFinishPos+0.3f));

        LogColor(Color.green, checkPoints.Count.ToString());
    }

    private void LogColor(Color col, string message)
    {
        string message_sent = string.Format("Filled {0} checkpoints", message);
        Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte)(col.r * 255f), (byte)(col.g * 255f), (byte)(col.b * 255f), message_sent));
    }

    public void ClearCheckPoints()
    {
        foreach(var ch in checkPoints)
        {
            objectsPool.Despawn(ch.objView);
        }
        checkPoints.Clear();
    }

    private void PlaceFinishCheckpoint()
    {

    }
}
