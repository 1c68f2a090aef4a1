using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Detects blobs of similar colors.
    /// </summary>
    public class BlobDetector
    {
        /// <summary>
        /// A map of blob points build from a source texture.
        /// </summary>
        public BlobPointMap BlobPointMap;


        // locations
        private Queue<BlobPoint> _queue = new Queue<BlobPoint>();

        /// <summary>
        /// Blobs pile up across calls; running AssignLabels again adds nothing for points already
        /// labelled but keeps the old list.
        /// </summary>
        private List<Blob> _blobs = new List<Blob>();

        // convenience
        Color[] pixels;
        int width;
        int height;

        /// <summary>
        /// Creates new BlobDetector instance.
        /// </summary>
        /// <param name="texture">A texture to process.</param>
        public BlobDetector(Texture2D texture, float threshold)
        {
            this.Texture = texture;

            this.width = texture.width;
            this.height = texture.height;
            // Captured once; later edits to Texture do not change pixels, width or height.
            this.pixels = this.Texture.GetPixels();
            this.Threshold = threshold;
            this.BlobPointMap = new BlobPointMap(texture);
            this.BlobPoints = this.BlobPointMap.Points;
        }

        /// <summary>
        /// Two-dimensional array of blob points from source texture.
        /// </summary>
        public BlobPoint[,] BlobPoints
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the processed texture.
        /// </summary>
        public Texture2D Texture
        {
            get;
            set;
        }

        /// <summary>
        /// Threshold value for background color.
        /// </summary>
        public float Threshold
        {
            get;
            set;
        }

        /// <summary>
        /// Returns number of blobs detected.
        /// </summary>
        public int BlobsCount
        {
            get { return this._blobs.Count; }
        }

        /// <summary>
        /// Gets list of found blobs.
        /// </summary>
        public List<Blob> Blobs
        {
            get { return this._blobs; }
        }

        /// <summary>
        /// Assigns labels to all blob points based on their group.
        /// </summary>
        public void AssignLabels()
        {
            // Labels start at 1 because 0 means unlabelled and -1 is set by ReduceNumberOfPoints.
            int current_label = 1;

            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    BlobPoint b_point = this.BlobPoints[i, j];

                    // skip points outside of threshold
                    if (b_point.Grayscale > Threshold)
                        continue;

                    // skip points already processed
                    if (b_point.Label != 0x00)
                        continue;

                    // start a new group from this point
                    _queue.Enqueue(b_point);
                    b_point.Label = current_label;

                    // create a new blob
                    Blob blob = new Blob(BlobPointMap);
                    // The seed point is labelled and added here, so a lone pixel is a blob of one.
                    blob.Points.Add(b_point);
                    _blobs.Add(blob);

                    while (_queue.Count > 0)
                    {
                        // This limit caps the queue length, not the blob size; one large area can
                        // still throw partway through, leaving earlier labels in place.
                        if (_queue.Count > 10000)
                        {
                            throw new Exception("Automatic scan was stopped due to memory restrictions. Usually happens when there is one very big object in the photo or too much noise.");
                        }

                        int x = _queue.Peek().X;
                        int y = _queue.Peek().Y;

                        // An 8-connected flood fill; diagonal neighbours join the same blob.
                        for (int k = y - 1; k <= y + 1; k++)
                        {
                            for (int l = x - 1; l <= x + 1; l++)
                            {

                                if (k < 0 || l < 0 || k >= height || l >= width)
                                    continue;

                                if (k == y && l == x)
                                    continue;

                                // A point is labelled before it is enqueued, so it is never queued
                                // twice.
                                if (BlobPoints[l, k].Label != 0x00)
                                    continue;
                                
                                if (BlobPoints[l, k].Grayscale > Threshold)
                                    continue;

                                BlobPoints[l, k].Label = current_label;
                                _queue.Enqueue(BlobPoints[l, k]);

                                // add it to blob
                                blob.Points.Add(BlobPoints[l, k]);
                            }
                        }

                        // The point is only removed after its neighbours are scanned, so Peek
                        // above reads the same element.
                        _queue.Dequeue();
                    }

                    current_label++;
                }
            }
        }

        /// <summary>
        /// Reduces number of points in BlobPoints map to save memory space.
        /// </summary>
        public void ReduceNumberOfPoints()
        {
            List<BlobPoint> for_deletion = new List<BlobPoint>();

            // Border pixels are never checked because all eight neighbours must exist.
            for (int j = 1; j < height - 1; j++)
            {
                for (int i = 1; i < width - 1; i++)
                {
                    // The test uses strict < while AssignLabels keeps grayscale equal to
                    // Threshold, and the centre pixel's own value is not checked.
                    if (
                      BlobPoints[i - 1, j].Grayscale < Threshold &&
                      BlobPoints[i - 1, j - 1].Grayscale < Threshold &&
                      BlobPoints[i, j - 1].Grayscale < Threshold &&
                      BlobPoints[i + 1, j - 1].Grayscale < Threshold &&
                      BlobPoints[i + 1, j].Grayscale < Threshold &&
                      BlobPoints[i + 1, j + 1].Grayscale < Threshold &&
                      BlobPoints[i, j + 1].Grayscale < Threshold &&
                      BlobPoints[i - 1, j + 1].Grayscale < Threshold)
                    {
                        for_deletion.Add(BlobPoints[i, j]);
                    }
                }
            }

            // -1 marks interior points; this does not remove them from any blob's point list.
            foreach (BlobPoint b_point in for_deletion)
                b_point.Label = -1;
        }

        /// <summary>
        /// Retrives blobs that have more or equals points than minimum_number_of_points limit.
        /// </summary>
        /// <param name="minimum_number_of_points">Lower limit.</param>
        public List<Blob> GetBlobsBiggerThan(int minimum_number_of_points)
        {
            return this.Blobs.Where(blob => blob.Count >= minimum_number_of_points).ToList();
        }

        /// <summary>
        /// Retrives a list of blobs within specified dimensions.
        /// </summary>
        public List<Blob> GetBlobsWithinSize(int minimum_number_of_points, int maximum_number_of_points)
        {
            return
                this.Blobs.Where
                (
                    blob => blob.Count >= minimum_number_of_points && blob.Count <= maximum_number_of_points
                ).ToList();
        }

        /// <summary>
        /// Visualizes and returns blob result as a new texture.
        /// </summary>
        public Texture2D VisualizeGroups()
        {
            // With no blobs this returns the source texture itself, not a copy.
            if (this.BlobsCount == 0)
                return this.Texture;

            // This indexes by label-1, so it assumes labels run 1..BlobsCount with no gaps.
            Color32[] colors = new Color32[BlobsCount];

            Color32 white = new Color32(255, 255, 255, 255);
            System.Random random = new System.Random();
            for (int i = 0; i < BlobsCount; i++)
            {
                colors[i] = new Color32(
                    (byte)random.Next(0, 256),
                    (byte)random.Next(0, 256),
                    (byte)random.Next(0, 256),
                    255
                );
            }

            Color32[] new_pixels = new Color32[this.pixels.Length];

            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    int idx = j * width + i;
                    int label = BlobPoints[i, j].Label;

                    // Labels of 0 and -1 (background and removed interior) are painted white.
                    new_pixels[idx] = (label <= 0) ? white : colors[label - 1];
                }
            }

            Texture2D new_texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            new_texture.SetPixels32(new_pixels);
            new_texture.Apply();
            return new_texture;
        }

        public static Texture2D VisualizeGroups(List<Blob> blobs)
        {
            int blobsCount = blobs.Count;

            System.Random random = new System.Random();
            for (int i = 0; i < blobsCount; i++)
            {
                Color32 color = new Color32(
                    (byte)random.Next(0, 256),
                    (byte)random.Next(0, 256),
                    (byte)random.Next(0, 256),
                    255
                );

                // This overwrites the color of each point in the shared map, so the source colors
                // are lost for later visualizations.
                blobs[i].SetColor(color);
            }

            // Throws on an empty list. It draws the whole map of the first blob, so every blob
            // must share that map.
            return blobs[0].BlobPointMap.ToTexture2D(TextureFormat.RGBA32);
        }
    }
}
