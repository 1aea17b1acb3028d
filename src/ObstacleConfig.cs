/*
 * Tuning data for one obstacle, matched by id, with numeric slots A to F.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using I2.Loc;

public class ObstacleConfig
{
    public string id;
    public float A, B, C, D, E, F;
}
