/*
 * Holds one pixel of a source texture as a labelled point: its row-major index, x/y position,
 * color and grayscale, plus a Label that BlobDetector's flood fill sets and Blob.SetLabel
 * rewrites. T and Distance are scratch values that Blob.Sort fills relative to a pivot point.
 * CompareTo orders points by those values, so they must be set before a list of points is sorted.
 */
using System;
using UnityEngine;

namespace FeatureDetection
{
    public class BlobPoint : ICloneable, IComparable
    {
        int index;
        int x;
        int y;
        float grayscale;
        /// <summary>
        /// Slope dy/dx from Blob.Sort's pivot: Mathf.Infinity when dx is 0, and
        /// Mathf.NegativeInfinity on the pivot itself.
        /// </summary>
        public float T;
        /// <summary>
        /// Squared distance from that pivot: an offset of (3,4) gives 25.
        /// </summary>
        public float Distance;

        /// <summary>
        /// position1D is y*width+x, as BlobPointMap builds it. grayscale is copied directly,
        /// skipping the setter's clamp.
        /// </summary>
        public BlobPoint(int position1D, int x, int y, Color color, int label = 0x00)
        {
            this.index = position1D;
            this.Color = color;
            this.Label = label;
            this.x = x;
            this.y = y;
            this.grayscale = color.grayscale;
        }

        public BlobPoint(int x, int y)
        {
            // An index of -1 marks a point with no pixel behind it, such as the bounding-rectangle
            // corners that Blob creates.
            this.index = -1;
            this.x = x;
            this.y = y;
            this.Color = UnityEngine.Color.white;
            this.Label = 0x00;
        }

        public BlobPoint()
        {
            index = -1;
            x = 0;
            y = 0;
            Color = UnityEngine.Color.white;
            Label = 0x00;
        }

        public int Label
        {
            get;
            set;
        }

        public int Index
        {
            get { return index; }
        }

        public int X
        {
            get { return x; }
        }

        public int Y
        {
            get { return y; }
        }

        public Color Color
        {
            get;
            set;
        }

        public float Grayscale
        {
            get { return this.grayscale; }
            // Values are clamped to 0..1, so 1.3 is stored as 1.
            set { this.grayscale = Mathf.Clamp(value, 0.0f, 1.0f); }
        }

        public Vector2 Vector2
        {
            get { return new UnityEngine.Vector2(x, y); }
        }

        public static float Angle(BlobPoint from, BlobPoint to)
        {
            UnityEngine.Vector2 fromVector2 = new UnityEngine.Vector2(from.X, from.Y);
            UnityEngine.Vector2 toVector2 = new UnityEngine.Vector2(to.X, to.Y);

            // Measures the angle in degrees between the two position vectors as seen from the
            // origin, not the direction from one point to the other.
            return UnityEngine.Vector2.Angle(fromVector2, toVector2);
        }

        public static float DistanceTo(BlobPoint from, BlobPoint to)
        {
            UnityEngine.Vector2 fromVector2 = new UnityEngine.Vector2(from.X, from.Y);
            UnityEngine.Vector2 toVector2 = new UnityEngine.Vector2(to.X, to.Y);

            return UnityEngine.Vector2.Distance(fromVector2, toVector2);
        }

        #region ICloneable implementation

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

        #region IComparable implementation

        public int CompareTo(object obj)
        {
            // Sorts by ascending T, then by descending Distance. With T equal at 0.5, a point at
            // Distance 9 comes before one at 4. A non-BlobPoint argument fails the cast.
            BlobPoint b = (BlobPoint)obj;

            // swap -1 and 1 to change ordering
            return (this.T < b.T) ? -1 : (this.T > b.T) ? 1 : (this.Distance > b.Distance) ? -1 : (this.Distance < b.Distance) ? 1 : 0;
        }
        #endregion
    }
}
