using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Thins an ordered outline (such as a convex hull) down to its corners. Each list is taken as a
    /// closed outline, so the last point joins the first; a new list is returned, never fewer than
    /// three points.
    /// </summary>
    public static class EdgePointsShapeOptimization
    {
        /// <summary>
        /// Removes middle points whose angle between their two neighbours is over maximum_angle
        /// (180 is a straight line), until every point left makes a sharper corner.
        /// </summary>
        public static List<Vector2> RemoveRedundantAngles(List<Vector2> points, float maximum_angle)
        {
            return RemoveRedundantAngles(points, point => point, maximum_angle);
        }

        public static List<BlobPoint> RemoveRedundantAngles(List<BlobPoint> points, float maximum_angle)
        {
            return RemoveRedundantAngles(points, point => point.Vector2, maximum_angle);
        }

        /// <summary>
        /// Removes connected points: a point whose step back to the point kept before it is
        /// shorter than maximum_length_deviation (0-1) of the longest side is dropped.
        /// </summary>
        public static List<Vector2> BackStepPointRemoval(List<Vector2> points, float maximum_length_deviation)
        {
            return RemoveShortSides(points, point => point, maximum_length_deviation);
        }

        /// <summary>
        /// Removes trailing points: a point that trails the point kept before it by less than
        /// minimum_relative_length (0-1) of the longest side is dropped.
        /// </summary>
        public static List<BlobPoint> TrailPointRemoval(List<BlobPoint> points, float minimum_relative_length)
        {
            return RemoveShortSides(points, point => point.Vector2, minimum_relative_length);
        }

        static List<T> RemoveRedundantAngles<T>(List<T> points, Func<T, Vector2> position, float maximum_angle)
        {
            List<T> list = new List<T>(points);
            bool removed = true;
            while (removed && list.Count > 3)
            {
                removed = false;
                for (int i = 0; i < list.Count && list.Count > 3; i++)
                {
                    Vector2 previous = position(list[(i + list.Count - 1) % list.Count]);
                    Vector2 next = position(list[(i + 1) % list.Count]);
                    if (Math.AngleBetweenVectors(position(list[i]), previous, next) > maximum_angle)
                    {
                        list.RemoveAt(i--);
                        removed = true;
                    }
                }
            }
            return list;
        }

        static List<T> RemoveShortSides<T>(List<T> points, Func<T, Vector2> position, float share)
        {
            int n = points.Count;
            if (n <= 3)
                return new List<T>(points);

            float longest = 0;
            for (int i = 0; i < n; i++)
                longest = Mathf.Max(longest, Vector2.Distance(position(points[i]), position(points[(i + 1) % n])));
            float minimum = longest * Mathf.Clamp01(share);

            List<T> list = new List<T> { points[0] };
            for (int i = 1; i < n; i++)
            {
                // The last point also has to keep its distance from the first one.
                bool tooClose = Vector2.Distance(position(list[list.Count - 1]), position(points[i])) < minimum
                    || (i == n - 1 && Vector2.Distance(position(points[i]), position(list[0])) < minimum);
                if (!tooClose || n - i + list.Count <= 3)
                    list.Add(points[i]);
            }
            return list;
        }
    }
}
