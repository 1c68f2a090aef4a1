using System;
using System.Collections.Generic;
using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Map of blob points built from the pixels of a texture.
    /// </summary>
    public class BlobPointMap
    {
        BlobPoint[,] points;
        /// <summary>
        /// Filled by BuildBlobPointMap in the same row-major order as the texture pixels, so list
        /// index = y * width + x.
        /// </summary>
        List<BlobPoint> blobPoints;
        int width;
        int height;
        Texture2D texture;

        /// <summary>
        /// Creates new BlobPointMap instance.
        /// </summary>
        /// <param name="texture">A texture to process</param>
        public BlobPointMap(Texture2D texture)
        {
            if (texture == null)
                throw new ArgumentNullException("BlobPointMap: You have to provide texture in order to build BlobPoints map");

            // width and height must be set before BuildBlobPointMap, which uses them to size the
            // grid.
            this.width = texture.width;
            this.height = texture.height;
            this.texture = texture;
            this.points = BuildBlobPointMap(texture);
        }

        public BlobPointMap Map
        {
            get { return this; }
        }

        /// <summary>
        /// 2D array of all BlobPoints.
        /// </summary>
        public BlobPoint[,] Points
        {
            get { return points; }
        }

        /// <summary>
        /// List (1D) of all blob points. Totally same as calling using 2D array.
        /// </summary>
        public List<BlobPoint> BlobPoints
        {
            get { return blobPoints; }
        }

        /// <summary>
        /// Returns the width of the original texture.
        /// </summary>
        public int Width
        {
            get { return width; }
        }

        /// <summary>
        /// Returns the height of the original texture.
        /// </summary>
        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// The source texture - to be reproduced in .ToTexture method,
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
        }

        /// <summary>
        /// Builds a new map using texture pixels. Each cell corresponds to relevant pixel.
        /// </summary>
        public BlobPoint[,] BuildBlobPointMap(Texture2D texture)
        {
            Color[] pixels = texture.GetPixels();
            int size = pixels.Length;
            if (size == 0)
                throw new ArgumentNullException("BlobPointMap cannot be created because texture does not contain any pixels.");

            // Indexed [x, y]: the first dimension is width.
            BlobPoint[,] new_points = new BlobPoint[width, height];
            blobPoints = new List<BlobPoint>(size);
            


            int y, x;
            for (int l = 0; l < size; l++)
            {
                // Row-major from GetPixels. For width 4, l = 9 gives x = 1, y = 2.
                y = l / width;
                x = l % width;

                BlobPoint b_point = new BlobPoint(l, x, y, pixels[l]);
                new_points[x, y] = b_point;
                blobPoints.Add(b_point);
            }

            return new_points;
        }

        /// <summary>
        /// Creates a new texture representing this blob point map.
        /// </summary>
        public Texture2D ToTexture2D(TextureFormat format = TextureFormat.RGBA32, bool GenerateMipMaps = false)
        {
            return ToTexture2D(Map, format, GenerateMipMaps);
        }

        /// <summary>
        /// Creates a new texture representing the blob map so far.
        /// </summary>
        public static Texture2D ToTexture2D(BlobPointMap map, TextureFormat format = TextureFormat.RGBA32, bool GenerateMipMaps = false)
        {
            List<BlobPoint> points = map.BlobPoints;

            int size = points.Count;
            int width = map.Width;
            int height = map.Height;


            Texture2D new_texture = new Texture2D(width, height, format, GenerateMipMaps);

            // Colors come from the points, so changes made by Blob.SetColor show up in the output.
            Color[] new_pixels = new Color[size];
            for (int i = 0 ; i < size ; i++)
                new_pixels[i] = points[i].Color;

            new_texture.SetPixels(new_pixels);
            new_texture.Apply();
            return new_texture;
        }

        public static Texture2D ReturnOriginalTexture(BlobPointMap map)
        { return map.Texture; }
    }
}
