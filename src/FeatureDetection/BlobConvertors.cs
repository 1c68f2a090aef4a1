using System;
using System.Collections.Generic;
using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Converts blobs and blob points to Unity's Vector2 struct.
    /// </summary>
    public static class BlobConvertors
    {
        /// <summary>
        /// Converts all points of a blob to an array of vectors.
        /// </summary>
        public static Vector2[] ToVector2(this Blob blob)
        {
            int n = blob.Points.Count;
            if (n == 0)
                throw new ArgumentException("Blob: Points list can't be empty.");

            Vector2[] vectors = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                BlobPoint point = blob.Points[i];
                vectors[i] = new Vector2(point.X, point.Y);
            }
            return vectors;
        }

        /// <summary>
        /// Converts a blob point to a vector.
        /// </summary>
        public static Vector2 ToVector2(this BlobPoint point)
        {
            return new Vector2(point.X, point.Y);
        }

        /// <summary>
        /// Converts a sequence of blob points to a list of vectors.
        /// </summary>
        public static List<Vector2> ToVector2(this IEnumerable<BlobPoint> points)
        {
            // Unlike the Blob overload, an empty sequence returns an empty list here.
            List<Vector2> vectors = new List<Vector2>();
            foreach (BlobPoint point in points)
            {
                vectors.Add(new Vector2(point.X, point.Y));
            }
            return vectors;
        }
    }
}
