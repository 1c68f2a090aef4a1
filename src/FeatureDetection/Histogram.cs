using UnityEngine;
using System.Collections.Generic;

namespace FeatureDetection
{
    /// <summary>
    /// Histogram class. Just simple class that returns dictionary where key is a color 32 and value is pixel color count.
    /// </summary>
    public static class Histogram
    {
        /// <summary>
        /// Create a simple color histogram.
        /// </summary>
        public static Dictionary<Color32, int> CreateColorHistogramDict(Texture2D texture)
        {
            Dictionary<Color32, int> colorHistogram = new Dictionary<Color32, int>();
            Color32[] pixels = texture.GetPixels32();

            foreach (Color32 col in pixels)
            {
                // Color32 is a struct, so keys compare by their r, g, b and a bytes; colours
                // differing only in alpha get separate entries.
                if (colorHistogram.ContainsKey(col))
                {
                    colorHistogram[col]++;
                }
                else
                {
                    colorHistogram.Add(col, 1);
                }
            }

            return colorHistogram;
        }

        /// <summary>
        /// Create a simple greyscale histogram (0-255)
        /// </summary>
        public static int[] CreateGreyscaleHistogram(Texture2D texture)
        {
            Color[] pixels = texture.GetPixels();
            int[] histogram_array = new int[256];
            float greyscaleIntervals = 1f / 255f;
            for (int i = 0; i < pixels.Length; i++)
            {
                float greyscaleValue = pixels[i].grayscale;
                // Bin = round(gray*255), giving 0-255 for gray in 0-1; a grey of 37/255, a float
                // error above 37 steps, stays in bin 37.
                histogram_array[Mathf.RoundToInt(greyscaleValue / greyscaleIntervals)]++;
            }

            return histogram_array;
        }
    }

}
