// Stands in for the Dreamteck Splines package: a SplineComputer is a polyline of world points, percent runs by length.
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
    public class Spline
    {
        public enum Direction { Forward = 1 }
    }

    public struct SplinePoint
    {
        public Vector3 position;
        public SplinePoint(Vector3 position) { this.position = position; }
    }

    public class SplineSample
    {
        public Vector3 position;
    }

    public class SplineComputer : MonoBehaviour
    {
        [SerializeField] private SplinePoint[] points = new SplinePoint[0];

        public void SetPoints(SplinePoint[] newPoints) => points = newPoints;

        private float CalculateLength()
        {
            float length = 0;
            for (var i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1].position, points[i].position);
            return length;
        }

        public SplineSample Evaluate(double percent)
        {
            var left = (float)Math.Clamp(percent, 0, 1) * CalculateLength();
            for (var i = 1; i < points.Length; i++)
            {
                var a = points[i - 1].position;
                var b = points[i].position;
                var segment = Vector3.Distance(a, b);
                if (left <= segment || i == points.Length - 1)
                    return new SplineSample { position = segment > 0 ? Vector3.Lerp(a, b, left / segment) : b };
                left -= segment;
            }
            return new SplineSample { position = points.Length > 0 ? points[0].position : transform.position };
        }

        public double Travel(double from, float distance, Spline.Direction direction = Spline.Direction.Forward)
        {
            var length = CalculateLength();
            return length > 0 ? Math.Clamp(from + (int)direction * distance / length, 0, 1) : 1;
        }
    }
}
