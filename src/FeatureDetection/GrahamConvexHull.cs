using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Convex hull by Graham scan. The hull starts at the lowest point (ties by the smaller x) and
    /// runs counter-clockwise; points on a straight stretch of the hull are left out.
    /// </summary>
    public static class GrahamConvexHull
    {
        public static List<BlobPoint> GetHull(List<BlobPoint> points)
        {
            return GetHull(points, point => point.Vector2);
        }

        public static List<Vector2> GetHull(Vector2[] points)
        {
            return GetHull(points, point => point);
        }

        static List<T> GetHull<T>(IEnumerable<T> points, Func<T, Vector2> position)
        {
            List<T> list = points.ToList();
            if (list.Count < 3)
                return list;

            T lowest = list.OrderBy(p => position(p).y).ThenBy(p => position(p).x).First();
            Vector2 origin = position(lowest);

            // Sorted by the angle around the lowest point, nearer points first on equal angles.
            List<T> sorted = list.Where(p => position(p) != origin)
                .OrderBy(p => Mathf.Atan2(position(p).y - origin.y, position(p).x - origin.x))
                .ThenBy(p => (position(p) - origin).sqrMagnitude).ToList();

            List<T> hull = new List<T> { lowest };
            foreach (T point in sorted)
            {
                // Drops the last hull point while it does not make a left turn to this point.
                while (hull.Count > 1 && Cross(position(hull[hull.Count - 2]), position(hull[hull.Count - 1]), position(point)) <= 0)
                    hull.RemoveAt(hull.Count - 1);
                hull.Add(point);
            }
            return hull;
        }

        static float Cross(Vector2 o, Vector2 a, Vector2 b)
        {
            return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
        }
    }
}
