// Stand-in for Curvy (FluffyUnderware.Curvy), the spline library: a spline of straight segments through
// control points that the host gives, in its transform's space, measured by distance and by TF (0..1).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public enum CurvyClamping
    {
        Clamp,
        Loop
    }

    public class CurvySpline : MonoBehaviour
    {
        public List<Vector3> controlPoints = new List<Vector3>();

        float Length
        {
            get
            {
                var length = 0f;
                for (var i = 1; i < controlPoints.Count; i++)
                {
                    length += Vector3.Distance(controlPoints[i - 1], controlPoints[i]);
                }
                return length;
            }
        }

        static float ClampTF(float tf, CurvyClamping clamping) =>
            clamping == CurvyClamping.Loop ? tf - (float)Math.Floor(tf) : Mathf.Clamp01(tf);

        public float TFToDistance(float tf, CurvyClamping clamping = CurvyClamping.Clamp) => ClampTF(tf, clamping) * Length;

        public float DistanceToTF(float distance, CurvyClamping clamping = CurvyClamping.Clamp) =>
            Length > 0 ? ClampTF(distance / Length, clamping) : 0;

        public Vector3 Interpolate(float tf) => InterpolateByDistance(Mathf.Clamp01(tf) * Length);

        public Vector3 InterpolateByDistance(float distance)
        {
            var point = controlPoints[0];
            for (var i = 1; i < controlPoints.Count; i++)
            {
                var segment = Vector3.Distance(controlPoints[i - 1], controlPoints[i]);
                point = controlPoints[i];
                if (distance <= segment)
                {
                    point = Vector3.Lerp(controlPoints[i - 1], controlPoints[i], segment > 0 ? Math.Max(0, distance) / segment : 0);
                    break;
                }
                distance -= segment;
            }
            return transform.TransformPoint(point);
        }
    }
}

namespace FluffyUnderware.Curvy.Generator.Modules
{
    /// <summary>Feeds the spline to the path mesh, which a renderer draws; here it only holds the spline.</summary>
    public class InputSplinePath : MonoBehaviour
    {
        public CurvySpline Spline { get; set; }
    }
}

namespace FluffyUnderware.Curvy.Examples
{
    internal static class Marker
    {
    }
}
