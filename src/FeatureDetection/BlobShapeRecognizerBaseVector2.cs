using System.Collections.Generic;
using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// The Vector2 forms of the shape recognizer's helpers.
    /// </summary>
    public static partial class BlobShapeRecognizerBase
    {
        /// <summary>
        /// Gets the rectangle bounding the points: their minimum and maximum x and y values.
        /// </summary>
        public static void GetBoundingRectangle(List<Vector2> points, out Vector2 minXY, out Vector2 maxXY)
        {
            minXY = new Vector2(float.MaxValue, float.MaxValue);
            maxXY = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 point in points)
            {
                minXY = Vector2.Min(minXY, point);
                maxXY = Vector2.Max(maxXY, point);
            }
        }
    }
}
