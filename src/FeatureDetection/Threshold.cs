/*
 * Computes gray-level thresholds from colors in four ways: the midpoint of the lightest and
 * darkest gray, the mean gray, Otsu's between-class variance over a 256-bin histogram of a
 * texture, and the fullest bin of a histogram. The color-based results are on the 0..1 grayscale
 * scale. Otsu and HighestDensity return bin indices, and OtsuFloat rescales Otsu's index by
 * dividing by 255.
 */
using UnityEngine;

namespace FeatureDetection
{
    public static class Threshold
    {
        /// <summary>
        /// Calculate threshold by using average gray scale of two values, one being lightest and other one being the darkest.
        /// </summary>
        public static float LightDarkAverage(BlobPoint[] points)
        {
            // Starting the extremes at opposite ends lets the first value set both, and an empty
            // input returns 0.5. For grays 0.2 and 0.8 the result is 0.5, and for a single 0.3 it
            // is 0.3.
            var lightest = 0f;
            var darkest = 1f;
            foreach (var point in points)
            {
                var gs = point.Color.grayscale;
                if (gs > lightest)
                    lightest = gs;
                if (gs < darkest)
                    darkest = gs;
            }
            return (lightest + darkest) / 2;
        }

        public static float LightDarkAverage(Color[] pixels)
        {
            var lightest = 0f;
            var darkest = 1f;
            foreach (var color in pixels)
            {
                var gs = color.grayscale;
                if (gs > lightest)
                    lightest = gs;
                if (gs < darkest)
                    darkest = gs;
            }
            return (lightest + darkest) / 2;
        }

        public static float TotalAverageThreshold(BlobPoint[] points)
        {
            var sum = 0.0f;
            foreach (var point in points)
                sum += point.Color.grayscale;
            // This is float division, so an empty array gives 0/0, which is NaN rather than an
            // exception.
            return sum / points.Length;
        }

        public static float TotalAverageThreshold(Color[] pixels)
        {
            var sum = 0.0f;
            foreach (var color in pixels)
                sum += color.grayscale;
            return sum / pixels.Length;
        }

        public static int Otsu(this Texture2D texture)
        {
            //histogram table
            int[] hist_table_freq = new int[256];
            float[] prob_table = new float[256];

            var texture_colors = texture.GetPixels();
            var pix_num = texture_colors.Length;

            int i;
            float _grand_mean = 0;
            for (i = 0; i < pix_num; i++)
            {
                // Scaling by 255 and truncating maps gray 0..1 to bins 0..255, and gray 1.0 lands
                // in bin 255.
                int index = (int)(texture_colors[i].grayscale * 255);
                hist_table_freq[index]++;
            }
            for (i = 0; i < 256; i++)
            {
                prob_table[i] = hist_table_freq[i] / (float)pix_num;
                _grand_mean += prob_table[i] * i;
            }


            float buffer_interClassVariance = int.MinValue;
            int optimumThrLevel = 0;
            float WK = 0, WK1 = 1, _grand_mean1 = 0;
            // At step i the lower class holds levels below i. WK is its weight, WK1 the remaining
            // weight and _grand_mean1 its mean, and the loop stops once no weight remains above.
            // With half the pixels at 0 and half at 255, step 0 scores 0 and step 1 scores
            // 0.25*255². Later steps tie without beating it, so the result is 1.
            for (i = 0; i < 256 && WK1 > 0; i++)
            {
                float _old_part_mean1 = _grand_mean1;
                float _new_part_mean = (_grand_mean - _old_part_mean1 * WK) / WK1;

                float interClassVariance = WK * (1 - WK) * (_old_part_mean1 - _new_part_mean) * (_old_part_mean1 - _new_part_mean);
                // The strict comparison keeps the lowest level among equal scores.
                if (interClassVariance > buffer_interClassVariance)
                {
                    buffer_interClassVariance = interClassVariance;
                    optimumThrLevel = i;
                }


                // The lower-class mean is turned back into a sum, extended by level i, then
                // divided by the new weight. The WK == 0 guard skips the division while no pixels
                // have been counted.
                _grand_mean1 *= WK;
                WK = WK + prob_table[i];
                WK1 = WK1 - prob_table[i];
                _grand_mean1 = _grand_mean1 + i * prob_table[i];

                _grand_mean1 = WK == 0 ? _grand_mean1 : _grand_mean1 / WK;
            }
            return optimumThrLevel;

        }

        public static float OtsuFloat(this Texture2D texture)
        {
            return texture.Otsu() / 255f;
        }

        public static int HighestDensity(int[] histogram)
        {
            var greyLevel = 0;
            var maxDensity = 0;
            for (int i = 0; i < histogram.Length; i++)
            {
                // Strictly greater keeps the first of tied peaks, and an empty or all-zero
                // histogram returns 0.
                if (histogram[i] > maxDensity)
                {
                    greyLevel = i;
                    maxDensity = histogram[i];
                }
            }

            return greyLevel;
        }
    }
}
