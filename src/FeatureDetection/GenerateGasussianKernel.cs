using UnityEngine;

namespace FeatureDetection
{
    /// <summary>
    /// Builds Gaussian blur kernels of any odd size.
    /// </summary>
    public static class GenerateGasussianKernel
    {
        /// <summary>
        /// A size x size kernel of exp(-(x² + y²) / (2 sigma²)) around its centre; Factor is the sum
        /// of the weights, so overall brightness is kept.
        /// </summary>
        public static Kernel Create(int size, float sigma)
        {
            float[,] matrix = new float[size, size];
            int half = size / 2;
            float sum = 0;
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    int dx = x - half;
                    int dy = y - half;
                    matrix[x, y] = Mathf.Exp(-(dx * dx + dy * dy) / (2 * sigma * sigma));
                    sum += matrix[x, y];
                }
            }
            return new Kernel(matrix, sum, 0);
        }
    }
}
