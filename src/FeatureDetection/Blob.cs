using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


namespace FeatureDetection
{
public partial class Blob
    {
        /// <summary>
        /// Shared with the detector that built it; the contour scans read labels from this map's
        /// grid, not from the point list.
        /// </summary>
        private BlobPointMap map;

        private List<BlobPoint> points;

        public List<BlobPoint> contour = new List<BlobPoint>();

        private Blob()
        {

        }

        public Blob(BlobPointMap map, List<BlobPoint> points = null)
        {
            this.map = map;
            // A supplied list is kept by reference, not copied, so later changes by the caller
            // show up in this blob.
            this.points = (points == null) ? new List<BlobPoint>() : points;
        }

        /// <summary>
        /// Gets the BlobPointMap of this Blob.
        /// </summary>
        public BlobPointMap BlobPointMap
        {
            get { return map; }
        }

        /// <summary>
        /// Gets a list of BlobPoints of which this Blob consits.
        /// </summary>
        public List<BlobPoint> Points
        {
            get { return points; }
            private set { points = value; }
        }

        /// <summary>
        /// Gets a list of sorted BlobPoints, which represents the contour of this blob.
        /// </summary>
        public List<BlobPoint> Contour
        {
            get
            {
                // An empty contour is treated as not yet computed, so the scan reruns on every
                // access for a blob whose contour comes out empty.
                if (contour.Count == 0)
                    this.SetEdgePoints();
                return contour;
            }
            private set { contour = value; }
        }

        /// <summary>
        /// Gets a list of contour edges as Unity's Vector2 struct.
        /// </summary>
        public List<Vector2> EdgePoints
        {
            get
            {
                return GetEdgesVectors();
            }
        }

        /// <summary>
        /// Gets the center of blob on x and y axis.
        /// </summary>
        public Vector2 Center
        {
            get { return GetCenter(); }
        }

        /// <summary>
        /// Gets the width of blob on x axis.
        /// </summary>
        public int Width
        {
            get { return GetWidth(); }
        }

        /// <summary>
        /// Gets the height of blob on y axis.
        /// </summary>
        public int Height
        {
            get { return GetHeight(); }
        }

        /// <summary>
        /// Gets the number of points, which this blob contains.
        /// </summary>
        public int Count
        {
            get { return points.Count; }
        }

        /// <summary>
        /// Gets the label of this blob.
        /// </summary>
        public int Label
        {
            // Takes the label of the first point, so it throws on a blob with no points and
            // assumes all points share one label.
            get { return points[0].Label; }
        }

        /// <summary>
        /// Determines wheter this blob contains specified point.
        /// </summary>
        public bool ContainsPoint(BlobPoint point)
        {
            return Points.Contains(point);
        }

        /// <summary>
        /// Adds a BlobPoint to this blob.
        /// </summary>
        public void AddPoint(BlobPoint point)
        {
            // List.Contains makes each add linear in the blob size; adding n points one by one
            // costs O(n²).
            if (points.Contains(point))
                return;
            else
                points.Add(point);
        }

        /// <summary>
        /// Adds a list of BlobPoints to this blob.
        /// </summary>
        public void AddPoints(List<BlobPoint> points)
        {
            // Union drops duplicates by reference, but also any duplicates already in either list,
            // and always builds a new list.
            this.points = this.points.Union(points).ToList();
        }

        /// <summary>
        /// Sets specified color to all points of this blob.
        /// </summary>
        public void SetColor(Color color)
        {
            foreach (var point in this.Points)
            {
                point.Color = color;
                // Grayscale is set from the new color so threshold checks match what is painted;
                // the setter clamps it to 0..1.
                point.Grayscale = color.grayscale;
            }
        }

        /// <summary>
        /// Sets a specified label to all points of this blob.
        /// </summary>
        public void SetLabel(int label)
        {
            foreach (var point in points)
            {
                point.Label = label;
            }
        }

        /// <summary>
        /// Returns a width of the blob on the x axis.
        /// </summary>
        public int GetWidth()
        {
            // Sorting just to read the two ends costs O(n log n), and an empty blob throws on
            // sorted[0].
            List<BlobPoint> sorted = (from point in this.Points orderby point.X descending select point).ToList();
            // The width is max minus min, so one column gives 0, not 1; for X from 3 to 7 this
            // returns 4.
            return sorted[0].X - sorted[sorted.Count - 1].X;
        }

        /// <summary>
        /// Returns a height of the blob on the y axis.
        /// </summary>
        public int GetHeight()
        {
            List<BlobPoint> sorted = (from point in this.Points orderby point.Y descending select point).ToList();
            return sorted[0].Y - sorted[sorted.Count - 1].Y;
        }

        /// <summary>
        /// Returns a center of the blob in the x and y axes.
        /// </summary>
        public Vector2 GetCenter()
        {
            // The middle of the bounding rectangle: a blob spanning X 10..20 and Y 40..50 gives
            // (15, 45).
            GetBoundingRectangle(out BlobPoint minXY, out BlobPoint maxXY);
            return new Vector2((minXY.X + maxXY.X) / 2f, (minXY.Y + maxXY.Y) / 2f);
        }

        /// <summary>
        /// Gets bounding rectangle of this blob - points with maximum and minimum x and y values.
        /// </summary>
        public void GetBoundingRectangle(out BlobPoint minXY, out BlobPoint maxXY)
        {
            GetBoundingRectangle(points, out minXY, out maxXY);
        }

        /// <summary>
        /// Sets the most outer points of the group of blobs - points which are on the edge
        /// of object separated by color.
        /// </summary>
        public List<BlobPoint> SetEdgePoints()
        {
            Vector2 minxy, maxxy;
            // The out arguments are Vector2 while the overload below takes BlobPoint, so this must
            // resolve to the Vector2 overload on the partial class.
            this.GetBoundingRectangle(out minxy, out maxxy);

            int minx = (int)minxy.x;
            int maxx = (int)maxxy.x;
            int miny = (int)minxy.y;
            int maxy = (int)maxxy.y;

            int i, j;
            HashSet<BlobPoint> edge_points = new HashSet<BlobPoint>();
            // Label is read once so each scan compares grid cells against this blob's label; other
            // blobs inside the box are skipped.
            int label = this.Label;
            BlobPoint[,] map = this.map.Points;

            //left edge
            for (j = minx; j <= maxx; j++)
            {
                for (i = miny; i <= maxy; i++)
                {
                    // The grid is indexed [x, y], matching BlobPointMap.BuildBlobPointMap.
                    BlobPoint p = map[j, i];
                    if (p.Label == label)
                    {
                        edge_points.Add(p);
                        break;
                    }
                }
            }

            // top edge
            for (i = miny; i <= maxy; i++)
            {
                for (j = maxx; j >= minx; j--)
                {
                    BlobPoint p = map[j, i];
                    if (p.Label == label)
                    {
                        edge_points.Add(p);
                        break;
                    }
                }
            }

            // right edge
            for (j = maxx; j >= minx; j--)
            {
                for (i = maxy; i >= miny; i--)
                {
                    BlobPoint p = map[j, i];
                    if (p.Label == label)
                    {
                        edge_points.Add(p);
                        break;
                    }
                }
            }

            // bottom edge
            for (i = maxy; i >= miny; i--)
            {
                for (j = minx; j <= maxx; j++)
                {
                    BlobPoint p = map[j, i];
                    if (p.Label == label)
                    {
                        edge_points.Add(p);
                        break;
                    }
                }
            }

            // This replaces the cached contour, so edits to the old list are lost after a rescan. The
            // field is returned, since the getter would scan again for an empty contour.
            this.Contour = edge_points.ToList();
            return this.contour;
        }

        /// <summary>
        /// Gets edge points(contour) of this blob.
        /// </summary>
        public List<Vector2> GetEdgesVectors()
        {
            int n = this.contour.Count;
            // Same lazy fill as the Contour getter; n is read again after the scan.
            if (n == 0)
            {
                this.SetEdgePoints();
                n = contour.Count;
            }

            List<Vector2> vectors = new List<Vector2>(contour.Count);
            for (int p = 0; p < n; p++)
            {
                vectors.Add(new Vector2(contour[p].X, contour[p].Y));
            }
            return vectors;
        }

        public List<BlobPoint> GetGrahamConvexHull()
        {
            // The hull is built from the contour, not from all points, since every hull vertex
            // lies on the outer boundary.
            if (this.contour.Count == 0)
            {
                this.SetEdgePoints();
            }
            return GrahamConvexHull.GetHull(this.contour);
        }

        internal BlobPoint GetLowestPoint()
        {
            if (contour.Count == 0)
            {
                this.SetEdgePoints();
            }

            List<BlobPoint> points = contour;
            BlobPoint lowest = points[0];
            int index = 0;

            for (int i = 1, n = contour.Count; i < n; i++)
            {
                // The lowest Y wins, and ties go to the smaller X, which gives a single start
                // point even on a flat bottom edge.
                if (points[i].Y < lowest.Y || (points[i].Y == lowest.Y && points[i].X < lowest.X))
                {
                    lowest = points[i];
                    index = i;
                }
            }

            return points[index];
        }

        /// <summary>
        /// Sorts specified list of BlobPoints.
        /// </summary>
        public static List<BlobPoint> Sort(List<BlobPoint> points)
        {
            // The caller's list is sorted in place and also returned.
            List<BlobPoint> list = points;
            int index = 0;
            BlobPoint lowest = list[0];
            for (int i = 1, n = list.Count; i < n; i++)
            {
                // The pivot is the smallest X, ties by smallest Y; this is not the same rule as
                // GetLowestPoint.
                if (list[i].X < lowest.X || (list[i].X == lowest.X && list[i].Y < lowest.Y))
                {
                    lowest = list[i];
                    index = i;
                }
            }
            // The pivot is taken out so it gets no slope from itself (dx = 0 would make it
            // Infinity).
            list.RemoveAt(index);

            for (int i = 0, n = list.Count; i < n; i++)
            {
                float dx = list[i].X - lowest.X;
                float dy = list[i].Y - lowest.Y;

                list[i].Distance = dx * dx + dy * dy;
                // This stores the slope dy/dx, not an angle. Vertical neighbours get +Infinity, so
                // they sort after every finite slope.
                list[i].T = (dx == 0) ? Mathf.Infinity : dy / dx;
            }

            // The pivot goes back with a slope below every other, so it sorts first.
            lowest.T = Mathf.NegativeInfinity;
            list.Add(lowest);
            // Uses BlobPoint.CompareTo: ascending T, then farther points first on equal T.
            list.Sort();

            return list;
        }

        /// <summary>
        /// Gets blob which creates rectangle in which each side is bounded by minimum and maximum x or y value.
        /// </summary>
        /// <remarks>
        /// Default values are int.MaxValue and int.MinValue.
        /// </remarks>
        public static void GetBoundingRectangle(List<BlobPoint> blob_points, out BlobPoint minXY, out BlobPoint maxXY)
        {
            int minx = int.MaxValue;
            int maxx = int.MinValue;
            int miny = int.MaxValue;
            int maxy = int.MinValue;

            // On an empty list both outputs stay at (0, 0) with index -1 instead of keeping the
            // int.Max/Min defaults.
            minXY = new BlobPoint();
            maxXY = new BlobPoint();
            if (blob_points.Count == 0)
                return;

            foreach (BlobPoint point in blob_points)
            {
                int tmpX = point.X;
                int tmpY = point.Y;
                if (tmpX < minx)
                    minx = tmpX;
                if (tmpX > maxx)
                    maxx = tmpX;
                if (tmpY < miny)
                    miny = tmpY;
                if (tmpY > maxy)
                    maxy = tmpY;

            }

            // Once at least one point has been read, maxx >= minx always holds, so this throw
            // never fires.
            if (maxx < minx)
                throw new ArgumentException("All points in Vector2 array have identical X positions.");

            minXY = new BlobPoint(minx, miny);
            maxXY = new BlobPoint(maxx, maxy);
        }

        /// <summary>
        /// Visualize edge points of this blob.
        /// </summary>
        public Texture2D VisualizeEdgePoints(Color color)
        {
            if (this.contour.Count == 0)
                this.SetEdgePoints();

            int width = this.map.Width;
            int height = this.map.Height;
            // Pixels are row-major from y = 0, matching the layout of Texture2D.SetPixels.
            Color[] pixels = new Color[width * height];

            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    int idx = j * width + i;
                    pixels[idx] = map.Points[i, j].Color;
                }
            }

            foreach (BlobPoint point in this.contour)
            {
                // Index is the 1D position given at map build time; points made with the (x, y)
                // constructor have -1 and would throw here.
                pixels[point.Index] = color;
            }

            // RGB24 drops alpha, unlike the empty-blob path in Visualize, which uses RGBA32.
            Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            texture.SetPixels(pixels);
            texture.Apply();

            return texture;
        }

        /// <summary>
        /// Visualizes this blob.
        /// </summary>
        public Texture2D Visualize(Color color)
        {
            return Visualize(color, this);
        }

        /// <summary>
        /// Visualizes a blob.
        /// </summary>
        public static Texture2D Visualize(Color color, Blob blob)
        {
            List<BlobPoint> points = blob.Points;
            BlobPointMap map = blob.map;
            if (points.Count == 0)
                return map.ToTexture2D(TextureFormat.RGBA32);

            int width = map.Width;
            int height = map.Height;
            Color[] pixels = new Color[width * height];

            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    int idx = j * width + i;
                    pixels[idx] = map.Points[i, j].Color;
                }
            }

            foreach (BlobPoint point in points)
            {
                pixels[point.Index] = color;
            }

            Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            texture.SetPixels(pixels);
            texture.Apply();

            return texture;
        }
    }
}
