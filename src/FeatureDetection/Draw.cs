using System.Collections.Generic;
using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Draws on a copy of a texture.
    /// </summary>
    public static class Draw
    {
        /// <summary>
        /// Draws straight lines from each point to the next and from the last back to the first (a
        /// closed outline) on a copy of the texture; points are pixel positions.
        /// </summary>
        public static Texture2D DrawMultipleLines(List<Vector2> points, Color32 color, Texture2D texture)
        {
            int width = texture.width;
            int height = texture.height;
            Color32[] pixels = texture.GetPixels32();

            for (int i = 0, n = points.Count; i < n; i++)
            {
                Vector2 from = points[i];
                Vector2 to = points[(i + 1) % n];
                // One pixel per step along the longer axis.
                int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Max(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y))));
                for (int s = 0; s <= steps; s++)
                {
                    Vector2 p = Vector2.Lerp(from, to, s / (float)steps);
                    int x = Mathf.RoundToInt(p.x);
                    int y = Mathf.RoundToInt(p.y);
                    if (x >= 0 && y >= 0 && x < width && y < height)
                        pixels[y * width + x] = color;
                }
            }

            Texture2D final_texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            final_texture.SetPixels32(pixels);
            final_texture.Apply();
            return final_texture;
        }
    }
}
