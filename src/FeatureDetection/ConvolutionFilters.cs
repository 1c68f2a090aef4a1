using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Convolution of a texture with a Kernel. Channel values are taken as 0-255; each output is the
    /// weighted sum (Matrix[x, y] over the pixel's neighbourhood) divided by Factor, plus Bias,
    /// clamped to 0-255. Pixels past the borders repeat the edge pixels.
    /// </summary>
    public static class ConvolutionFilters
    {
        /// <summary>
        /// Convolves the grey values of the texture; the result is grey, with the source alpha.
        /// </summary>
        public static Texture2D ConvolutionFilterGrayscale(Texture2D texture, Kernel kernel)
        {
            Color[] pixels = texture.GetPixels();
            float[] gray = Convolve(Channel(pixels, 3), texture.width, texture.height, kernel);
            for (int i = 0; i < pixels.Length; i++)
            {
                float value = Clamp(gray[i]);
                pixels[i] = new Color(value, value, value, pixels[i].a);
            }
            return ToTexture(texture, pixels);
        }

        /// <summary>
        /// Convolves the red, green and blue channels each; alpha is kept.
        /// </summary>
        public static Texture2D ConvolutionFilter(Texture2D texture, Kernel kernel)
        {
            Color[] pixels = texture.GetPixels();
            for (int c = 0; c < 3; c++)
            {
                float[] channel = Convolve(Channel(pixels, c), texture.width, texture.height, kernel);
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i][c] = Clamp(channel[i]);
            }
            return ToTexture(texture, pixels);
        }

        /// <summary>
        /// Convolves each colour channel with both kernels and keeps the magnitude of the two
        /// responses, sqrt(h * h + v * v), as with Sobel's gradients.
        /// </summary>
        public static Texture2D ConvolutionFilter(Texture2D texture, Kernel horizontal, Kernel vertical)
        {
            Color[] pixels = texture.GetPixels();
            for (int c = 0; c < 3; c++)
            {
                float[] channel = Channel(pixels, c);
                float[] h = Convolve(channel, texture.width, texture.height, horizontal);
                float[] v = Convolve(channel, texture.width, texture.height, vertical);
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i][c] = Clamp(Mathf.Sqrt(h[i] * h[i] + v[i] * v[i]));
            }
            return ToTexture(texture, pixels);
        }

        /// <summary>
        /// The weighted sums divided by Factor plus Bias, not clamped; values is row by row.
        /// </summary>
        internal static float[] Convolve(float[] values, int width, int height, Kernel kernel)
        {
            float[,] matrix = kernel.Matrix;
            int size = matrix.GetLength(0);
            int half = size / 2;
            float factor = kernel.Factor;
            int bias = kernel.Bias;
            float[] result = new float[values.Length];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    float sum = 0;
                    for (int ky = 0; ky < size; ky++)
                    {
                        int oy = Mathf.Clamp(y + ky - half, 0, height - 1);
                        for (int kx = 0; kx < size; kx++)
                        {
                            int ox = Mathf.Clamp(x + kx - half, 0, width - 1);
                            sum += matrix[kx, ky] * values[oy * width + ox];
                        }
                    }
                    result[y * width + x] = sum / factor + bias;
                }
            }
            return result;
        }

        /// <summary>
        /// One channel (0 red, 1 green, 2 blue, 3 grey) as 0-255 values.
        /// </summary>
        static float[] Channel(Color[] pixels, int channel)
        {
            float[] values = new float[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
                values[i] = (channel == 3 ? pixels[i].grayscale : pixels[i][channel]) * 255f;
            return values;
        }

        static float Clamp(float value)
        {
            return Mathf.Clamp(value, 0f, 255f) / 255f;
        }

        static Texture2D ToTexture(Texture2D source, Color[] pixels)
        {
            Texture2D final_texture = new Texture2D(source.width, source.height, TextureFormat.RGBA32, false);
            final_texture.SetPixels(pixels);
            final_texture.Apply();
            return final_texture;
        }
    }
}
