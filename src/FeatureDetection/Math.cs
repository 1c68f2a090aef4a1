using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Small geometry and statistics helpers for the blob and filter code.
    /// </summary>
    public static class Math
    {
        /// <summary>
        /// Angle in degrees (0-180) at vertex between the directions to a and to b; a straight line
        /// through the vertex gives 180.
        /// </summary>
        public static float AngleBetweenVectors(Vector2 vertex, Vector2 a, Vector2 b)
        {
            return Vector2.Angle(a - vertex, b - vertex);
        }

        /// <summary>
        /// Squared distance between two points.
        /// </summary>
        public static float SqrDistance(Vector2 a, Vector2 b)
        {
            return (a - b).sqrMagnitude;
        }

        /// <summary>
        /// Population variance: the mean of the squared deviations from the mean.
        /// </summary>
        public static float Variance(float[] values)
        {
            float mean = 0;
            foreach (float value in values)
                mean += value;
            mean /= values.Length;

            float variance = 0;
            foreach (float value in values)
                variance += (value - mean) * (value - mean);
            return variance / values.Length;
        }
    }
}
