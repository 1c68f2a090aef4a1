using System.Collections.Generic;
using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Canny edge detection: Gaussian smoothing, Sobel gradients, non-maximum suppression, a double
    /// threshold and hysteresis. The result is white one-pixel edges on black.
    /// </summary>
    public class CannyEdgeDetection
    {
        /// <summary>
        /// Finds the edges of the texture's grey values (0-255).
        /// blur - the smoothing kernel; null means Gaussian5x5
        /// low_threshold, high_threshold - gradient magnitudes (of Sobel on 0-255 grey values): edges
        /// at or over high are kept, and those at or over low only when they join a kept edge
        /// </summary>
        public Texture2D ApplyCannyEdgeDetection(Texture2D texture, Kernel blur, float low_threshold, float high_threshold)
        {
            int width = texture.width;
            int height = texture.height;
            Color[] pixels = texture.GetPixels();
            float[] gray = new float[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
                gray[i] = pixels[i].grayscale * 255f;

            float[] smooth = ConvolutionFilters.Convolve(gray, width, height, blur ?? new Gaussian5x5());
            float[] gx = ConvolutionFilters.Convolve(smooth, width, height, new SobelHorizontal());
            float[] gy = ConvolutionFilters.Convolve(smooth, width, height, new SobelVertical());
            float[] magnitude = new float[gray.Length];
            for (int i = 0; i < gray.Length; i++)
                magnitude[i] = Mathf.Sqrt(gx[i] * gx[i] + gy[i] * gy[i]);

            // Non-maximum suppression: a pixel stays only if it is the peak across the edge, along
            // the gradient direction rounded to 0, 45, 90 or 135 degrees.
            float[] thin = new float[gray.Length];
            for (int y = 1; y < height - 1; y++)
            {
                for (int x = 1; x < width - 1; x++)
                {
                    int i = y * width + x;
                    float angle = Mathf.Atan2(gy[i], gx[i]) * Mathf.Rad2Deg;
                    if (angle < 0)
                        angle += 180;
                    int step;
                    if (angle < 22.5f || angle >= 157.5f)
                        step = 1;
                    else if (angle < 67.5f)
                        step = width + 1;
                    else if (angle < 112.5f)
                        step = width;
                    else
                        step = width - 1;
                    if (magnitude[i] > magnitude[i - step] && magnitude[i] >= magnitude[i + step])
                        thin[i] = magnitude[i];
                }
            }

            // Hysteresis: grows the strong edges through their weak 8-neighbours.
            bool[] edge = new bool[gray.Length];
            Stack<int> stack = new Stack<int>();
            for (int i = 0; i < thin.Length; i++)
            {
                if (thin[i] >= high_threshold && thin[i] > 0)
                {
                    edge[i] = true;
                    stack.Push(i);
                }
            }
            while (stack.Count > 0)
            {
                int i = stack.Pop();
                int x = i % width;
                int y = i / width;
                for (int ny = Mathf.Max(0, y - 1); ny <= Mathf.Min(height - 1, y + 1); ny++)
                {
                    for (int nx = Mathf.Max(0, x - 1); nx <= Mathf.Min(width - 1, x + 1); nx++)
                    {
                        int n = ny * width + nx;
                        if (!edge[n] && thin[n] >= low_threshold && thin[n] > 0)
                        {
                            edge[n] = true;
                            stack.Push(n);
                        }
                    }
                }
            }

            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = edge[i] ? Color.white : Color.black;

            Texture2D final_texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            final_texture.SetPixels(pixels);
            final_texture.Apply();
            return final_texture;
        }
    }
}
