/*
 * Serializable distances for placing checkpoints and obstacles along a level's path.
 */
using System;

[Serializable]
public class LevelConfig
{
    public float CheckPointBaseDistance = 4;
    public float ObstaclesBaseDistance = 4;
    public float ObstaclesStartDistance = 2;
}
