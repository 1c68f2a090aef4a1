using System;
using UnityEngine;

public class BicubicInterpolation
{
    public BicubicInterpolation ()
    {
    }

    /// <summary>
    /// Reduces or increases size of an input.
    /// </summary>
    /// <param name="input">Input array</param>
    /// <param name="desired_width">Width of the output.</param>
    /// <param name="desired_height">Height of the output.</param>
    /// <returns>Interpolated image.</returns>
    public static double[,] Apply(double[,] input, int desired_width, int desired_height)
    {
        int width = input.GetLength(0);
        int height = input.GetLength(1);

        int maxX = width - 1;
        int maxY = height - 1;

        // Above 1 shrinks and below 1 enlarges. With width 4 and desired_width 8 the ratio is 0.5,
        // so output x = 0 maps to u = -0.25, giving cx = -1 and dx = 0.75.
        double ratioWidth = (double)width / desired_width;
        double ratioHeight = (double)height / desired_height;

        double[,] output = new double[desired_width, desired_height];
        for (int y = 0; y < desired_height; y++)
        {
            // The +0.5 and -0.5 offsets align pixel centres, so a same-size resample reads each
            // sample exactly. Flooring keeps dy in 0..1 when v is negative near the edge.
            double v = (y + 0.5) * ratioHeight - 0.5;
            int cy = (int)Math.Floor(v);
            double dy = v - cy;

            for (int x = 0; x < desired_width; x++)
            {
                double u = (x + 0.5) * ratioWidth - 0.5;
                int cx = (int)Math.Floor(u);
                double dx = u - cx;
                double result = 0;

                // Taps run from one sample before the floor position to two after it, the four
                // points the kernel reaches.
                for (int i = -1; i < 3; i++)
                {
                    // The kernel is even, so dy - i and j - dx give the same weights as their
                    // negatives.
                    double cardinalFactY = BiCubicKernel(dy - i);
                    int row = cy + i;
                    if (row < 0) row = 0;
                    if (row > maxY) row = maxY;

                    for (int j = -1; j < 3; j++)
                    {
                        // Row and column weights multiply into one 2D weight. For dx = 0.5 the
                        // four column weights are -0.0625, 0.5625, 0.5625 and -0.0625, summing to
                        // 1.
                        double cardinalFactX = cardinalFactY * BiCubicKernel(j - dx);
                        int column = cx + j;
                        if (column < 0) column = 0;
                        if (column > maxX) column = maxX;

                        result += cardinalFactX * input[column, row];
                    }
                }
                // Negative weights can push sums outside the input range near sharp edges, so
                // results are clamped to 0..1.
                output[x, y] = Math.Max(0, Math.Min(1, result));
            }
        }
        return output;
    }

    /// <summary>
    /// Reduces or increases a size of 1D array,
    /// </summary>
    public static double[] Apply1D(double[] input, int new_length)
    {
        int old_length = input.Length;
        double ratio = (double)old_length / new_length;
        int maxX = old_length - 1;

        double[] output = new double[new_length];

        for (int x = 0; x < new_length; x++)
        {
            double u = (x + 0.5) * ratio - 0.5;
            int cx = (int)Math.Floor(u);
            double dx = u - cx;
            double result = 0;

            for (int j = -1; j < 3; j++)
            {
                double cardinalFactX = BiCubicKernel(j - dx);

                int column = cx + j;
                if (column < 0) column = 0;
                if (column > maxX) column = maxX;

                result += cardinalFactX * input[column];
            }

            // Unlike Apply, there is no clamp here, so values may overshoot the input's range.
            output[x] = result;
        }
        return output;
    }

    /// <summary>
    /// Converts a 2D array to a Texture2D with appropriate encoding.
    /// </summary>
    public static Texture2D ToTexture(double[,] input)
    {
        int width = input.GetLength(0);
        int height = input.GetLength(1);
        int size = width * height;

        int index = 0;
        Color[] output = new Color[size];

        for (int i = 0; i < height; i++)
            for (int j = 0; j < width; j++)
            {
                // Rows of constant y follow each other, the order SetPixels reads, so input[j, i]
                // lands at column j of row i.
                index = i * width + j;

                float value = (float)input[j, i];
                output[index] = new Color(value, value, value);
            }

        Texture2D result = new Texture2D(width, height);
        result.SetPixels(output);
        result.Apply();

        return result;
    }

    /// <summary>
    /// Converts a 2D array to texture 2D with appropriate encoding.
    /// </summary>
    public static Texture2D ToTexture(byte[,] input)
    {
        int width = input.GetLength(0);
        int height = input.GetLength(1);
        int size = width * height;

        int index = 0;
        Color32[] output = new Color32[size];

        for (int i = 0; i < height; i++)
            for (int j = 0; j < width; j++)
            {
                index = i * width + j;

                byte value = input[j, i];
                output[index] = new Color32(value, value, value, 255);
            }

        Texture2D result = new Texture2D(width, height);
        result.SetPixels32(output);
        result.Apply();

        return result;
    }

    /// <summary>
    /// Converts a texture2D to a 2D array of doubles.
    /// </summary>
    public static double[,] ToDouble(Texture2D texture)
    {
        int width = texture.width;
        int height = texture.height;

        Color[] pixels = texture.GetPixels();
        int size = pixels.Length;

        double[,] output = new double[width, height];

        for (int i = 0; i < size; i++)
        {
            // Inverts the row-after-row layout ToTexture writes; grayscale reduces each colour to
            // one intensity.
            int x = i % width;
            int y = i / width;

            output[x, y] = pixels[i].grayscale;
        }
        return output;
    }

    public static double BiCubicKernel(double x)
    {
        if (x < 0) x = -x;
        double result = 0;

        // The weight is 1 at 0, falls to 0 at 1, and is 0 from 2 outward, so only four taps
        // matter.
        if (x <= 1)
            result = (1.5 * x - 2.5) * x * x + 1;
        else if (x < 2)
            result = ((-0.5 * x + 2.5) * x - 4) * x + 2;

        return result;
    }
}
