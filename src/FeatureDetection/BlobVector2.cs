using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// The Vector2 forms of Blob's members.
    /// </summary>
    public partial class Blob
    {
        /// <summary>
        /// Gets bounding rectangle of this blob as its minimum and maximum x and y values.
        /// </summary>
        public void GetBoundingRectangle(out Vector2 minXY, out Vector2 maxXY)
        {
            GetBoundingRectangle(points, out BlobPoint min, out BlobPoint max);
            minXY = min.Vector2;
            maxXY = max.Vector2;
        }
    }
}
