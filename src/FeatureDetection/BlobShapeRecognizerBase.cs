/*
 * Classifies point sets as circles, triangles or four-sided shapes, and offers distance, corner
 * and centroid helpers over Vector2 arrays. The triangle and quadrilateral tests go only by point
 * count, so they expect a reduced corner list, such as GetCorners output, rather than a full
 * contour. The square and rectangle tests share one length check and one angle check over points
 * given in order around the shape. They differ in which side of the length check they accept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Shape recognizer.
    /// </summary>
    public static partial class BlobShapeRecognizerBase
    {
        /// <summary>
        /// Recognized shape type.
        /// </summary>
        public enum ShapeType
        {
            Circle, Triangle, Quadrilateral, Square, Rectangle, Other, Unknown, EmptyList
        };

        /// <summary>
        /// Checks, if the points make a circle.
        /// </summary>
        public static bool IsCircle(List<Vector2> points, float minAcceptableDeviation = 0.5f, float relativeDeviationLimit = 0.03f)
        {
            int n = points.Count;
            if (n == 0)
                return false;

            float radius = 0f;
            Vector2 center = Vector2.zero;

            // Sets of fewer than eight points are never reported as circles, whatever their
            // spread.
            if (n < 8)
                return false;

            // Negative limits are raised to 0, so the tolerance below cannot go negative.
            minAcceptableDeviation = Mathf.Max(0, minAcceptableDeviation);
            relativeDeviationLimit = Mathf.Max(0, relativeDeviationLimit);

            Vector2 minXY, maxXY;
            GetBoundingRectangle(points, out minXY, out maxXY);

            Vector2 dif = maxXY - minXY;
            // The center is the middle of the bounding box, and the radius is the mean of the half
            // width and half height. A box 20 wide and 10 tall gives a radius of (20+10)/4 = 7.5.
            center = minXY + dif / 2;
            radius = (dif.x + dif.y) / 4;

            // The mean absolute deviation of the points' distances from the radius.
            float meanDeviation = 0;
            for (int i = 0; i < n; i++)
            {
                float dx = center.x - points[i].x;
                float dy = center.y - points[i].y;
                float distance = Mathf.Sqrt(dx * dx + dy * dy);
                float deviation = Mathf.Abs(distance - radius);

                meanDeviation += deviation;
            }

            meanDeviation /= n;

            // The tolerance is the larger of the absolute floor and a fraction of the mean
            // diameter. For a 200 by 200 box, 200*0.03 = 6 beats the default floor of 0.5, so a
            // mean deviation of up to 6 passes.
            float tolerance = Mathf.Max(minAcceptableDeviation, ((dif.x + dif.y) / 2) * relativeDeviationLimit);

            if (meanDeviation <= tolerance)
                return true;

            return false;
        }

        public static bool IsTriangle(List<Vector2> points)
        {
            // Only the count is checked; the positions of the points are not examined.
            if (points.Count == 3)
                return true;

            return false;
        }

        public static bool IsQuadtrilateral(List<Vector2> points)
        {
            if (points.Count == 4)
                return true;

            return false;
        }

        public static bool IsQuadtrilateral(List<Vector2> points, out ShapeType shape, float max_length_deviation = 0.05f, float max_angle_deviation = 5)
        {
            // Unknown is what the caller gets back when the list does not hold exactly four
            // points.
            shape = ShapeType.Unknown;

            int n = points.Count;

            if (n != 4)
                return false;

            // From here on the method returns true for every four-point list. shape records how
            // far the checks got: Quadrilateral when either angle is outside the window, otherwise
            // Square or Rectangle from the length check.
            shape = ShapeType.Quadrilateral;

            // Both calls pair one of points[0] or points[2] with points[3] and points[1]. These
            // are the vertices adjacent to both of them when the list runs in order around the
            // shape.
            float angle1 = Math.AngleBetweenVectors(points[0], points[3], points[1]);
            float angle2 = Math.AngleBetweenVectors(points[2], points[3], points[1]);

            float maximum_angle = 90 + max_angle_deviation;
            float minimum_angle = 90 - max_angle_deviation;

            // Angles exactly at 85 or 95 degrees fail here, while IsSquare and IsRectangle accept
            // them.
            if (angle1 >= maximum_angle || angle1 <= minimum_angle || angle2 >= maximum_angle || angle2 <= minimum_angle)
                return true;

            float squared_length1 = Math.SqrDistance(points[0], points[1]);
            float squared_length2 = Math.SqrDistance(points[1], points[2]);
            float squared_length3 = Math.SqrDistance(points[2], points[3]);
            float squared_length4 = Math.SqrDistance(points[3], points[0]);

            // The window comes from the first side's squared length and is compared with the mean
            // of all four. A first side of 100 gives 95..105 at 5%, so 100, 100, 110, 100 (mean
            // 102.5) passes and 100, 120, 100, 120 (mean 110) does not. Because lengths are
            // squared, 5% here is roughly 2.5% of the side length.
            float maximum_length = squared_length1 + squared_length1 * max_length_deviation;
            float minimum_length = squared_length1 - squared_length1 * max_length_deviation;
            float avgLength = (squared_length1 + squared_length2 + squared_length3 + squared_length4) / 4;

            if (avgLength < maximum_length && avgLength > minimum_length)
                shape = ShapeType.Square;
            else
                shape = ShapeType.Rectangle;

            return true;
        }
        /// <summary>
        /// Checks, if the points make a square.
        /// </summary>
        public static bool IsSquare(List<Vector2> points, float max_length_deviation = 0.05f, float max_angle_deviation = 5)
        {
            if (!IsQuadtrilateral(points))
                return false;

            // Lengths are checked before angles, so unequal sides return false without computing
            // any angle.
            float squared_length1 = Math.SqrDistance(points[0], points[1]);
            float squared_length2 = Math.SqrDistance(points[1], points[2]);
            float squared_length3 = Math.SqrDistance(points[2], points[3]);
            float squared_length4 = Math.SqrDistance(points[3], points[0]);

            float maximum_length = squared_length1 + squared_length1 * max_length_deviation;
            float minimum_length = squared_length1 - squared_length1 * max_length_deviation;
            float avgLength = (squared_length1 + squared_length2 + squared_length3 + squared_length4) / 4;

            if (avgLength > maximum_length || avgLength < minimum_length)
                return false;

            float angle1 = Math.AngleBetweenVectors(points[0], points[3], points[1]);
            float angle2 = Math.AngleBetweenVectors(points[2], points[3], points[1]);


            float maximum_angle = 90 + max_angle_deviation;
            float minimum_angle = 90 - max_angle_deviation;

            if (angle1 > maximum_angle || angle1 < minimum_angle)
                return false;

            if (angle2 > maximum_angle || angle2 < minimum_angle)
                return false;

            return true;
        }

        /// <summary>
        /// Checks, if the points make a rectangle.
        /// </summary>
        public static bool IsRectangle(List<Vector2> points, float max_length_deviation = 0.05f, float max_angle_deviation = 5)
        {
            if (!IsQuadtrilateral(points))
                return false;

            float squared_length1 = Math.SqrDistance(points[0], points[1]);
            float squared_length2 = Math.SqrDistance(points[1], points[2]);
            float squared_length3 = Math.SqrDistance(points[2], points[3]);
            float squared_length4 = Math.SqrDistance(points[3], points[0]);

            float maximum_length = squared_length1 + squared_length1 * max_length_deviation;
            float minimum_length = squared_length1 - squared_length1 * max_length_deviation;
            float avgLength = (squared_length1 + squared_length2 + squared_length3 + squared_length4) / 4;

            // This rejects mean lengths strictly inside the window that IsSquare accepts. Only a
            // mean exactly on the window's edge can make both methods return true for the same
            // points.
            if (avgLength < maximum_length && avgLength > minimum_length)
                return false;

            float angle1 = Math.AngleBetweenVectors(points[0], points[3], points[1]);
            float angle2 = Math.AngleBetweenVectors(points[2], points[3], points[1]);

            float maximum_angle = 90 + max_angle_deviation;
            float minimum_angle = 90 - max_angle_deviation;

            if (angle1 > maximum_angle || angle1 < minimum_angle)
                return false;

            if (angle2 > maximum_angle || angle2 < minimum_angle)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the maximum distance from all points together.
        /// </summary>
        public static float GetMaximumDistance(this Vector2[] points)
        {
            float distance = 0;
            float localDistance = int.MinValue;

            // Every ordered pair is compared, including each point with itself, which takes n*n
            // distance computations. An empty or single-point array returns 0.
            for (int n = points.Length, i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    localDistance = Vector2.Distance(points[i], points[j]);

                    if (localDistance > distance)
                        distance = localDistance;
                }

            }
            return distance;
        }

        /// <summary>
        /// Gets the maximum distance from all points relative to reference point.
        /// </summary>
        public static float GetMaximumDistance(this Vector2[] points, Vector2 reference_point)
        {
            // Starting from 0 means that if every point equals reference_point, the result is 0.
            float distance = 0;
            int n = points.Length;
            if (n == 0)
                throw new ArgumentException("Array of points is empty.");

            for (int i = 0; i < n; i++)
            {
                float localDistance = Vector2.Distance(reference_point, points[i]);

                if (localDistance > distance)
                    distance = localDistance;
            }

            return distance;
        }

        /// <summary>
        /// Gets the maximum distance from all points relative to reference point.
        /// </summary>
        public static float GetMaximumDistance
            (this Vector2[] points, Vector2 reference_point, out Vector2 furthest_point)
        {
            float distance = 0;
            // furthest_point stays reference_point when no point lies farther than 0. On ties the
            // earliest point wins, because the test is strictly greater.
            furthest_point = reference_point;

            int n = points.Length;
            if (n == 0)
                throw new ArgumentException("Array of points is empty.");

            for (int i = 0; i < n; i++)
            {
                float localDistance = Vector2.Distance(reference_point, points[i]);

                if (localDistance > distance)
                {
                    distance = localDistance;
                    furthest_point = points[i];
                }
            }

            return distance;
        }

        /// <summary>
        /// Gets the corners from set of given points.
        /// </summary>
        public static void GetCorners(this Vector2[] points, out Vector2[] corners)
        {
            // The corners are whatever GrahamConvexHull.GetHull returns for the points, copied
            // into an array.
            corners = GrahamConvexHull.GetHull(points).ToArray();
        }

        /// <summary>
        /// GEts gravity center of points.
        /// </summary>
        public static Vector2 GetGravityCenter(this Vector2[] points)
        {
            int n = points.Length;
            if (n == 0)
                throw new ArgumentException("Vector2 array cannot be empty.");

            // This is the plain mean of the points, unlike Blob.GetCenter's bounding-box middle,
            // so dense regions pull it. Points (0,0), (0,0) and (4,0) give (1.33,0).
            float x = 0;
            float y = 0;
            for (int i = 0; i < n; i++)
            {
                Vector2 current = points[i];
                x += current.x;
                y += current.y;
            }

            x /= n;
            y /= n;

            return new Vector2(x, y);
        }
    }
}
