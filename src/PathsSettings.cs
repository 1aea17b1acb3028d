/*
 * Editor asset listing path spline prefabs; GetRandomPathway picks one uniformly, since integer
 * Random.Range excludes the upper bound Count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PathSettings", menuName = "Create pathway settings")]
public class PathsSettings : ScriptableObject
{
    [Serializable]
    public class PathwaySettings
    {
        public GameObject splinePreafab;
    }
    [SerializeField] List<PathwaySettings> pathsSettings;
    public PathwaySettings GetRandomPathway()
    {
        return pathsSettings[UnityEngine.Random.Range(0, pathsSettings.Count)];
    }
}
