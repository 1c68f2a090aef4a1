using UnityEngine;
using System;

namespace FeatureDetection
{
    /// <summary>
    /// Texture2D filters. Set of one dimensional algorithms for modifying base texture colors.
    /// </summary>
    public static class Texture2DFilters
    {
        /// <summary>
        /// Make your texture grayscale.
        /// Accepted parameters:
        /// texture - your texture
        /// format - Texture Format (TextureFormat.RGBA32, TextureFormat.ARGB32, TextureFormat.RGB24, etc.)
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// </summary>
        public static Texture2D Grayscale(this Texture2D texture, TextureFormat format = TextureFormat.RGBA32, bool generate_mipmaps = false)
        {
            if (texture == null)
            {
                return null;
            }

            Color[] pixels = texture.GetPixels();
            for (int i = 0; i < pixels.Length; i++)
            {
                float gray = pixels[i].grayscale;
                pixels[i] = new Color(gray, gray, gray, pixels[i].a);
            }

            Texture2D final_tex = new Texture2D(texture.width, texture.height, format, generate_mipmaps);
            final_tex.SetPixels(pixels);
            final_tex.Apply();

            return final_tex;
        }

        /// <summary>
        /// Make your texture sepia.
        /// Accepted parameters:
        /// texture - your texture
        /// format - Texture Format (TextureFormat.RGBA32, TextureFormat.ARGB32, TextureFormat.RGB24, etc.)
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// </summary>
        public static Texture2D Sepia(this Texture2D texture, TextureFormat format = TextureFormat.RGBA32, bool generate_mipmaps = false)
        {
            Color[] pixels = texture.GetPixels();
            for (int i = 0, length = pixels.Length; i < length; i++)
            {
                float red = pixels[i].r;
                float green = pixels[i].g;
                float blue = pixels[i].b;

                // These sepia weights sum to more than 1 for red and green, so bright inputs give
                // values above 1, which are not clamped here.
                float outputRed = (0.393f * red) + (0.769f * green) + (0.189f * blue);
                float outputGreen = (0.349f * red) + (0.686f * green) + (0.168f * blue);
                float outputBlue = (0.272f * red) + (0.534f * green) + (0.131f * blue);

                pixels[i] = new Color(outputRed, outputGreen, outputBlue, pixels[i].a);
            }

            Texture2D final_texture = new Texture2D(texture.width, texture.height, format, generate_mipmaps);
            final_texture.SetPixels(pixels);
            final_texture.Apply();

            return final_texture;
        }

        /// <summary>
        /// Make your texture negative.
        /// Accepted parameters:
        /// texture - your texture
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// </summary>
        public static Texture2D Negative(this Texture2D texture, bool generate_mipmaps = false)
        {
            if (texture == null)
            {
                return null;
            }

            Color[] pixels = texture.GetPixels();
            for (int i = 0; i < pixels.Length; i++)
            {
                Color col = pixels[i];
                pixels[i] = new Color((1.0f - col.r), (1.0f - col.g), (1.0f - col.b), col.a);
            }
            Texture2D final_tex = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, generate_mipmaps);
            final_tex.SetPixels(pixels);
            final_tex.Apply();

            return final_tex;
        }

        /// <summary>
        /// Make your texture binarize (converts texture colors to grayscale and applies threshold so the pixels become black or white
        /// and then converts the texture to black and white texture).
        /// Accepted parameters:
        /// texture - your texture
        /// threshold - Threshold level (0-1) => this controls black and white strictness / 0.1 = most black. 0.9 = most white
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// </summary>
        public static Texture2D Binerize(this Texture2D texture, float threshold = 0.7f, bool generate_mipmaps = false)
        {
            if (texture == null)
            {
                return null;
            }

            // Values outside 0-1 are clamped; a threshold of 0 makes every pixel white.
            threshold = Mathf.Clamp(threshold, 0f, 1f);
            Color[] pixels = texture.GetPixels();
            for (int i = 0; i < pixels.Length; i++)
            {
                float gray = pixels[i].grayscale;
                // Alpha is dropped: every output pixel is opaque black or white.
                if (gray >= threshold)
                    pixels[i] = Color.white;
                else
                    pixels[i] = Color.black;
            }
            Texture2D final_tex = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, generate_mipmaps);
            final_tex.SetPixels(pixels);
            final_tex.Apply();
            return final_tex;
        }

        /// <summary>
        /// Correct texture contrast based on threshold.
        /// Accepted parameters:
        /// texture - your texture
        /// threshold - Threshold (-100 - 100)
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// </summary>
        public static Texture2D ContrastCorrection(this Texture2D texture, int threshold, bool generate_mipmaps = false)
        {
            if (texture == null)
            {
                return null;
            }

            Color[] pixels = texture.GetPixels();
            // The factor is squared: 0 leaves the image unchanged, 100 gives 4, -100 gives 0,
            // which makes every channel 0.5.
            float factor = Mathf.Pow((100f + threshold) / 100f, 2);
            for (int i = 0; i < pixels.Length; i++)
            {
                Color pixel = pixels[i];
                // Stretches each channel around mid-grey 0.5; the results are not clamped, so
                // values can leave the 0-1 range.
                float outputBlue = (((pixel.b - 0.5f) * factor) + 0.5f);
                float outputGreen = (((pixel.g - 0.5f) * factor) + 0.5f);
                float outputRed = (((pixel.r - 0.5f) * factor) + 0.5f);

                pixels[i] = new Color(outputRed, outputGreen, outputBlue, pixel.a);
            }

            Texture2D final_texture = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, generate_mipmaps);
            final_texture.SetPixels(pixels);
            final_texture.Apply();

            return final_texture;
        }

        /// <summary>
        /// Make the texture seems like is overlayed with specific color vector.
        /// Accepted parameters:
        /// texture - your texture
        /// color - color overlay
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// color - color overlay
        /// </summary>
        public static Texture2D ColorVectors(this Texture2D texture, Vector2[] pixels, Color32 color, bool generate_mipmaps = false)
        {
            // An empty position list returns the input texture itself rather than a copy, and so
            // does a null texture.
            if (texture == null || pixels.Length == 0)
            {
                return texture;
            }

            Color32[] tex_pixels = texture.GetPixels32();
            int width = texture.width;
            int height = texture.height;

            //Iterate thru texture pixels by given positions
            foreach (Vector2 vector in pixels)
            {
                int x = (int)vector.x;
                int y = (int)vector.y;
                // Row-major flat index in the layout GetPixels32 returns; positions are truncated,
                // not bounds-checked.
                int index = y * width + x;
                tex_pixels[index] = color;
            }

            // The copy keeps the source format, unlike most filters here, which write RGBA32.
            Texture2D overlay_texture = new Texture2D(width, height, texture.format, generate_mipmaps);
            overlay_texture.SetPixels32(tex_pixels);
            overlay_texture.Apply();

            return overlay_texture;
        }

        /// <summary>
        /// Swap specific color with another one
        /// Accepted parameters:
        /// texture - your texture
        /// swap_this_color - the color to swap the color with
        /// with_this_color - color which we want to swap with
        /// tolerance - How much tolerance do you want for texture colors 0 - 1
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// </summary>
        public static Texture2D SwapColor(this Texture2D texture, Color swap_this_color, Color with_this_color, float tolerance = 0f,
            bool generate_mipmaps = false)
        {
            // A single tolerance is used for all three channels.
            return SwapColorAllChannels(texture, swap_this_color, with_this_color, tolerance, tolerance, tolerance, generate_mipmaps);
        }

        /// <summary>
        /// Swap specific color with another one on all specific channels
        /// Accepted parameters:
        /// texture - your texture
        /// swap_this_color - the color to swap the color with
        /// with_this_color - color which we want to swap with
        /// tolerance_red_channel - How much tolerance do you want for texture red channel 0 - 1
        /// tolerance_green_channel - How much tolerance do you want for texture green channel 0 - 1
        /// tolerance_blue_channel - How much tolerance do you want for texture blue channel 0 - 1
        /// /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// </summary>
        public static Texture2D SwapColorAllChannels(this Texture2D texture, Color swap_this_color, Color with_this_color,
            float tolerance_red_channel = 0f,
            float tolerance_green_channel = 0f, float tolerance_blue_channel = 0f, bool generate_mipmaps = false)
        {
            int width = texture.width;
            int height = texture.height;
            Color[] tex_pixels_source = texture.GetPixels();
            Color[] tex_pixels_dest = new Color[width * height];

            tolerance_red_channel = Mathf.Clamp01(tolerance_red_channel);
            tolerance_green_channel = Mathf.Clamp01(tolerance_green_channel);
            tolerance_blue_channel = Mathf.Clamp01(tolerance_blue_channel);

            // Each channel window is clamped to 0-1; a tolerance of 0 matches only exact values,
            // and alpha is ignored in the match.
            float red_1 = Mathf.Max(swap_this_color.r - tolerance_red_channel, 0f);
            float red_2 = Mathf.Min(swap_this_color.r + tolerance_red_channel, 1f);
            float green_1 = Mathf.Max(swap_this_color.g - tolerance_green_channel, 0f);
            float green_2 = Mathf.Min(swap_this_color.g + tolerance_green_channel, 1f);
            float blue_1 = Mathf.Max(swap_this_color.b - tolerance_blue_channel, 0f);
            float blue_2 = Mathf.Min(swap_this_color.b + tolerance_blue_channel, 1f);

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int index = y * width + x;
                    var pixel = tex_pixels_source[index];
                    tex_pixels_dest[index] = (pixel.r >= red_1 && pixel.r <= red_2 && pixel.g >= green_1 && pixel.g <= green_2 &&
                                              pixel.b >= blue_1 && pixel.b <= blue_2)
                        ? with_this_color
                        : pixel;
                }
            }

            Texture2D texture_overlay = new Texture2D(width, height, TextureFormat.RGBA32, generate_mipmaps);
            texture_overlay.SetPixels(tex_pixels_dest);
            texture_overlay.Apply();

            return texture_overlay;
        }

        /// <summary>
        /// Modify texture channels
        /// Accepted parameters:
        /// texture - your texture
        /// red_channel_modifier - Red channel (0 - 1 ...)
        /// green_channel_modifier - Green channel (0 - 1 ...)
        /// blue_channel_modifier - Blue channel (0 - 1 ...)
        /// format - Texture Format (TextureFormat.RGBA32, TextureFormat.ARGB32, TextureFormat.RGB24, etc.)
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// </summary>
        public static Texture2D ApplyChannelModifiers(this Texture2D texture, float red_channel_modifier = 1f, float green_channel_modifier = 1f,
            float blue_channel_modifier = 1f,
            TextureFormat format = TextureFormat.RGBA32, bool generate_mipmaps = false)
        {
            Color[] pixels = texture.GetPixels();
            // Modifiers above 1 are clamped, so channels can only be dimmed, never boosted.
            red_channel_modifier = Mathf.Clamp(red_channel_modifier, 0f, 1f);
            green_channel_modifier = Mathf.Clamp(green_channel_modifier, 0f, 1f);
            blue_channel_modifier = Mathf.Clamp(blue_channel_modifier, 0f, 1f);

            for (int i = 0, length = pixels.Length; i < length; i++)
            {
                Color pixel = pixels[i];
                float new_r = pixel.r;
                float new_g = pixel.g;
                float new_b = pixel.b;

                new_r *= red_channel_modifier;
                new_g *= green_channel_modifier;
                new_b *= blue_channel_modifier;
                pixels[i] = new Color(new_r, new_g, new_b, pixels[i].a);
            }

            Texture2D tex = new Texture2D(texture.width, texture.height, format, generate_mipmaps);
            tex.SetPixels(pixels);
            tex.Apply();

            return tex;
        }

        /// <summary>
        /// Swap colors
        /// Accepted parameters:
        /// texture - your texture
        /// use_this_color - the color to swap all all colors we got from swap_these_colors
        /// color_tolerance - How much tolerance do you want for texture colors 0 - 1
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// swap_these_colors - Swap these colors...
        /// </summary>
        public static Texture2D SwapColors(this Texture2D texture, Color use_this_color, float color_tolerance = 0f,
            bool generate_mipmaps = false,
            params Color[] swap_these_colors)
        {
            // An empty colour list throws before any work is done.
            if (swap_these_colors.Length == 0)
                throw new System.ArgumentNullException("You need to specify which colors should be substituted");

            int width = texture.width;
            int height = texture.height;
            Color[] tex_pixels_source = texture.GetPixels();
            Color[] tex_pixels_dest = new Color[width * height];
            color_tolerance = Mathf.Clamp01(color_tolerance);

            float red_1, red_2, green_1, green_2, blue_1, blue_2;
            bool changeMe;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int index = y * width + x;
                    Color pixel = tex_pixels_source[index];
                    changeMe = false;
                    Color swap;
                    // Stops at the first listed colour whose tolerance box contains the pixel; all
                    // matches get the same replacement.
                    for (int op = 0; op < swap_these_colors.Length; op++)
                    {
                        swap = swap_these_colors[op];
                        red_1 = Mathf.Max(swap.r - color_tolerance, 0f);
                        red_2 = Mathf.Min(swap.r + color_tolerance, 1f);
                        green_1 = Mathf.Max(swap.g - color_tolerance, 0f);
                        green_2 = Mathf.Min(swap.g + color_tolerance, 1f);
                        blue_1 = Mathf.Max(swap.b - color_tolerance, 0f);
                        blue_2 = Mathf.Min(swap.b + color_tolerance, 1f);
                        if (pixel.r >= red_1 && pixel.r <= red_2 && pixel.g >= green_1 && pixel.g <= green_2 && pixel.b >= blue_1 && pixel.b <= blue_2)
                        {
                            changeMe = true;
                            break;
                        }
                    }

                    tex_pixels_dest[index] = changeMe ? use_this_color : pixel;
                }
            }

            Texture2D new_texture = new Texture2D(width, height, TextureFormat.RGBA32, generate_mipmaps);
            new_texture.SetPixels(tex_pixels_dest);
            new_texture.Apply();

            return new_texture;
        }

        /// <summary>
        /// Update texture alpha
        /// Accepted parameters:
        /// texture - your texture
        /// new_alpha - alpha 0 - 255
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// format - Texture format (RGBA32, ARGB32, RGBA64, ...)
        /// </summary>
        public static Texture2D UpdateAlpha(this Texture2D texture, byte new_alpha, TextureFormat format = TextureFormat.RGBA32,
            bool generate_mipmaps = false)
        {
            Color32[] pixels = texture.GetPixels32();
            for (int i = 0, length = pixels.Length; i < length; i++)
            {
                Color32 pixel = pixels[i];
                pixels[i] = new Color32(pixel.r, pixel.g, pixel.b, new_alpha);
            }

            Texture2D textureCopy = new Texture2D(texture.width, texture.height, format, generate_mipmaps);
            textureCopy.SetPixels32(pixels);
            textureCopy.Apply();

            return textureCopy;
        }

        /// <summary>
        /// Update texture alpha in specific texture position only
        /// Accepted parameters:
        /// texture - your texture
        /// pixels_to_modify - Which pixels should be updated ?
        /// new_alpha - alpha 0 - 255
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// format - Texture format (RGBA32, ARGB32, RGBA64, ...)
        /// </summary>
        public static Texture2D UpdateAlpha(this Texture2D texture, Vector2[] pixels_to_modify, byte new_alpha,
            TextureFormat format = TextureFormat.RGBA32, bool generate_mipmaps = false)
        {
            Color32[] pixels = texture.GetPixels32();
            int width = texture.width;
            int pixelsToModifyLength = pixels_to_modify.Length;
            // This checks only the count of positions, not whether each one lies inside the
            // texture.
            if (pixelsToModifyLength > pixels.Length) throw new ArgumentException("pixels to modify length cannot be longer than actual number of pixels in the texture!");

            for (int i = 0, length = pixels_to_modify.Length; i < length; i++)
            {
                // Positions are truncated to ints and used as row-major indices.
                int index = ((int)pixels_to_modify[i].y * width + (int)pixels_to_modify[i].x);
                Color32 pixel = pixels[index];
                pixels[index] = new Color32(pixel.r, pixel.g, pixel.b, new_alpha);
            }

            Texture2D textureCopy = new Texture2D(width, texture.height, format, generate_mipmaps);
            textureCopy.SetPixels32(pixels);
            textureCopy.Apply();

            return textureCopy;
        }

        /// <summary>
        /// Uneven illumination generally hinders segmentation. 
        /// This algorithm uses moving average window in a one dimensional space to counter illumination, which works greatly on
        /// normal grayscale images, but isn't awesome for images with hardly uneven lightning.
        /// Accepted parameters:
        /// texture - your texture
        /// T - Threshold in percentage (0-1)
        /// kernel_window - Size of area checked by algorithm, but larger value means slower math. 0 means calculation = width/8
        /// </summary>
        public static Texture2D BradleysLocalThresholdGrayscale(this Texture2D texture, float T = 0.15f, int kernel_window = 3, bool generate_mipmaps = false)
        {
            int width = texture.width;
            int height = texture.height;
            Color[] pixels = texture.GetPixels();
            Color[] new_pixels = new Color[pixels.Length];
            float[] grayscale = new float[pixels.Length];
            Color black = Color.black;
            Color white = Color.white;

            for (int i = 0; i < pixels.Length; i++)
            {
                grayscale[i] = pixels[i].grayscale;
            }

            T = Mathf.Clamp01(T);
            // A window of 0 means width/8, e.g. 64 for a 512-wide texture; s/2 is the half-reach
            // used on each side.
            int s = kernel_window == 0 ? width / 8 : kernel_window;
            float[] integral_image = new float[width * height];

            // Builds the integral image column by column: sum runs down column x, and index-1 is
            // the same row one column left, already filled because x is the outer loop.
            for (int x = 0; x < width; x++)
            {
                float sum = 0;
                for (int y = 0; y < height; y++)
                {
                    int index = y * width + x;
                    sum += grayscale[index];
                    // Column 0 has no left neighbour, so its entry is just the running column sum.
                    if (x == 0)
                    {
                        integral_image[index] = sum;
                    }
                    else
                    {
                        integral_image[index] = integral_image[index - 1] + sum;
                    }
                }
            }

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int index = y * width + x;
                    int x1 = x - s / 2;
                    int x2 = x + s / 2;
                    int y1 = y - s / 2;
                    int y2 = y + s / 2;

                    if (x1 < 0)
                        x1 = 0;

                    if (x2 >= width)
                        x2 = width - 1;

                    if (y1 < 0)
                        y1 = 0;

                    if (y2 >= height)
                        y2 = height - 1;

                    // Corner sums of the integral image give the window total; count is
                    // (x2-x1)*(y2-y1), so on a 3-wide window clipped to one row or one column it
                    // is zero.
                    int count = (x2 - x1) * (y2 - y1);
                    float sum = integral_image[y2 * width + x2] - integral_image[y1 * width + x2] - integral_image[y2 * width + x1] +
                                integral_image[y1 * width + x1];

                    // Black when the pixel is more than T below the window mean, tested as
                    // gray*count < sum*(1-T) to avoid a division; with T=0.15 and mean 0.5 the
                    // cutoff is 0.425.
                    new_pixels[index] = (grayscale[index] * count < sum * (1 - (double)T)) ? black : white;
                }
            }

            Texture2D final_texture = new Texture2D(width, height, TextureFormat.RGBA32, generate_mipmaps);
            final_texture.SetPixels(new_pixels);
            final_texture.Apply();
            return final_texture;
        }

        /// <summary>
        /// Computes variance on kernel window which is further used for setting pixel value to white or black.
        /// computationalpower=roughness
        /// Accepted parameters:
        /// texture - your texture
        /// minimum_variance - Pixels with smaller variance than minimum variance will not be changed
        /// kernel_window - How far will be the window far in calculations
        /// background - Background color
        /// foreground - Foreground color
        /// generate_mipmaps - Generate mipmaps for new texture ?
        /// </summary>
        public static Texture2D VarianceThresholdGrayscale(this Texture2D texture, float minimum_variance, Color background, Color foreground, int kernel_window = 3, bool generate_mipmaps = false)
        {
            Color[] pixels = texture.GetPixels();
            Color[] new_pixels = new Color[pixels.Length];
            int width = texture.width;
            int height = texture.height;
            float[] grayscale = new float[pixels.Length];

            // The input is clamped to 0-1 and then divided by 10000, so 1 becomes a cutoff of
            // 0.0001 on the window variance.
            minimum_variance = Mathf.Clamp01(minimum_variance) / 10000;
            // Even windows drop to the odd size below and anything under 3 becomes 3, so 4 gives 3
            // and 1 gives 3.
            int kernel_size = Mathf.Max(3, ((kernel_window % 2) != 0) ? kernel_window : kernel_window - 1);
            int kernel_half_size = kernel_size / 2;
            // Sized from kernel_size, the window that the loops fill.
            float[] variance_array = new float[kernel_size * kernel_size];

            // Store image data in raw array (faster to access)
            for (int i = 0; i < pixels.Length; i++)
            {
                grayscale[i] = pixels[i].grayscale;
            }

            int kernel_global_pos = 0;
            float variance = 0;
            int kernel_local_pos = 0;
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    kernel_global_pos = y * width + x;
                    // Recovers x and y from the flat index, so they equal the loop x and y.
                    int kernel_posX = kernel_global_pos % width;
                    int kernel_posY = kernel_global_pos / width;

                    kernel_local_pos = 0;
                    for (int kernel_row = -kernel_half_size; kernel_row <= kernel_half_size; kernel_row++)
                    {
                        for (int kernel_column = -kernel_half_size; kernel_column <= kernel_half_size; kernel_column++)
                        {
                            int offsetY = kernel_posY + kernel_row;
                            int offsetX = kernel_posX + kernel_column;

                            // OffsetX must be in range 0 (first pixel) through width-1 (last pixel)
                            if (offsetX < 0)
                            {
                                offsetX = 0;
                            }
                            else if (offsetX >= width)
                            {
                                offsetX = width - 1;
                            }

                            // OffsetY must be in range 0 (first pixel) through height-1 (last pixel)
                            if (offsetY < 0)
                            {
                                offsetY = 0;
                            }
                            else if (offsetY >= height)
                            {
                                offsetY = height - 1;
                            }

                            int index = offsetX + width * (offsetY);
                            variance_array[kernel_local_pos] = grayscale[index];
                            kernel_local_pos++;
                        }
                    }
                    variance = Math.Variance(variance_array);
                    // Windows whose variance is below the cutoff, i.e. flat areas, get background;
                    // textured areas get foreground.
                    new_pixels[kernel_global_pos] = (variance < minimum_variance) ? background : foreground;
                }
            }

            Texture2D final_texture = new Texture2D(width, height, TextureFormat.RGBA32, generate_mipmaps);
            final_texture.SetPixels(new_pixels);
            final_texture.Apply();
            return final_texture;
        }

        /// <summary>
        /// Apply sigma blur on the texture.
        /// Accepted parameters:
        /// texture - your texture
        /// sigma - blur intensity
        /// kernel_window - Size of area checked by algorithm, but larger value means slower math.
        /// generate_mipmaps - Generate mipmaps for new texture ?
        /// </summary>
        public static Texture2D SigmaBlurGrayscale(this Texture2D texture, float sigma, int kernel_window = 3, bool generate_mipmaps = false)
        {
            int width = texture.width;
            int height = texture.height;
            Color[] pixels = texture.GetPixels();
            // This array is replaced by the helper's result on every pixel, so only its type
            // matters here.
            Color[] kernel = new Color[kernel_window * kernel_window];
            Color[] new_pixels = new Color[pixels.Length];

            // Forced to an odd size of at least 3 so the window has a single centre element.
            int kernel_window_size = Mathf.Max(3, ((kernel_window % 2) != 0) ? kernel_window : kernel_window - 1);
            sigma = Mathf.Clamp01(sigma);

            int kernel_index = 0;
            float sum = 0f;
            int length = 0;

            for (int kernel_x = 0; kernel_x < width; kernel_x++)
            {
                for (int kernel_y = 0; kernel_y < height; kernel_y++)
                {
                    kernel_index = kernel_y * width + kernel_x;
                    sum = length = 0;
                    kernel = GetKernelValuesSafe(pixels, width, height, kernel_index, kernel_window_size);
                    // With an odd window the centre is at (Length-1)/2, e.g. index 4 of 9 for a
                    // 3x3 window.
                    Color currentPixel = kernel[(kernel.Length - 1) / 2];
                    for (int i = 0; i < kernel.Length; i++)
                    {
                        // The centre pixel is left out of its own average.
                        if (i == (kernel.Length - 1) / 2) continue;
                        // Only neighbours whose gray differs from the centre by less than sigma
                        // are averaged, which keeps edges sharp; sigma is clamped to 0-1, the gray
                        // range.
                        if (Mathf.Abs(currentPixel.grayscale - kernel[i].grayscale) < sigma)
                        {
                            sum += kernel[i].grayscale;
                            length += 1;
                        }
                    }

                    // If no neighbour is close enough the pixel keeps its own gray value, which
                    // also avoids dividing by zero.
                    if (length > 0)
                    {
                        float col = sum / length;
                        Color final_col = new Color(col, col, col, pixels[kernel_index].a);
                        new_pixels[kernel_index] = final_col;
                    }
                    else
                    {
                        float col = pixels[kernel_index].grayscale;
                        Color final_col = new Color(col, col, col, pixels[kernel_index].a);
                        new_pixels[kernel_index] = final_col;
                    }
                }
            }

            Texture2D final_texture = new Texture2D(width, height, TextureFormat.RGBA32, generate_mipmaps);
            final_texture.SetPixels(new_pixels);
            final_texture.Apply();

            return final_texture;
        }

        /// <summary>
        /// Apply mean blur on the texture (black/white only).
        /// Accepted parameters:
        /// texture - your texture
        /// kernel_window - Size of area checked by algorithm, but larger value means slower math.
        /// generate_mipmaps - Generate mipmaps for new texture ?
        /// </summary>
        public static Texture2D MeanBlurGrayscale(this Texture2D texture, int kernel_window = 3, bool generate_mipmaps = false)
        {
            int width = texture.width;
            int height = texture.height;
            Color[] pixels = texture.GetPixels();
            float[] grayscale = ConvertColorsToGrayscale(pixels);
            Color[] new_pixels = new Color[grayscale.Length];

            float sum = 0;
            float average = 0;
            int kernel_center_index = 0;
            float[] kernel;
            for (int kernel_x = 0; kernel_x < width; kernel_x++)
            {
                for (int kernel_y = 0; kernel_y < height; kernel_y++)
                {
                    kernel_center_index = kernel_y * width + kernel_x;
                    sum = average = 0;
                    // The helper rounds the window to an odd size of at least 3, so kernel.Length
                    // can exceed kernel_window squared; the average divides by the real length.
                    kernel = GetKernelValuesSafe(grayscale, width, height, kernel_center_index, kernel_window);
                    for (int i = 0; i < kernel.Length; i++)
                    {
                        sum += kernel[i];
                    }
                    average = sum / kernel.Length;
                    new_pixels[kernel_center_index] = new Color(average, average, average, pixels[kernel_center_index].a);
                }
            }

            Texture2D final_texture = new Texture2D(width, height, TextureFormat.RGBA32, generate_mipmaps);
            final_texture.SetPixels(new_pixels);
            final_texture.Apply();

            return final_texture;
        }

        /// <summary>
        /// Apply mean blur on the texture (colors).
        /// Accepted parameters:
        /// texture - your texture
        /// kernel_window - Size of area checked by algorithm, but larger value means slower math.
        /// generate_mipmaps - Generate mipmaps for new texture ?
        /// </summary>
        public static Texture2D MeanBlurColor(this Texture2D texture, int kernel_window = 3, bool generate_mipmaps = false)
        {
            int width = texture.width;
            int height = texture.height;
            Color32[] pixels = texture.GetPixels32();
            Color32[] new_pixels = new Color32[pixels.Length];

            Color32[] kernel;
            int kernel_center_index = 0;

            for (int kernel_x = 0; kernel_x < width; kernel_x++)
            {
                for (int kernel_y = 0; kernel_y < height; kernel_y++)
                {
                    kernel_center_index = kernel_y * width + kernel_x;
                    // The helper rounds the window to an odd size of at least 3, so the average divides
                    // by the real length: 4 gives 3 x 3.
                    kernel = GetKernelValuesSafe(pixels, width, height, kernel_center_index, kernel_window);
                    int sum_blue = 0;
                    int sum_green = 0;
                    // Sums are kept in int because a byte would overflow after a few channel
                    // values.
                    int sum_red = sum_blue = sum_green = 0;
                    int average_red = 0, average_green = 0, average_blue = 0;
                    for (int i = 0; i < kernel.Length; i++)
                    {
                        Color32 col = kernel[i];
                        sum_red += col.r;
                        sum_green += col.g;
                        sum_blue += col.b;
                    }
                    average_red = sum_red / kernel.Length;
                    average_green = sum_green / kernel.Length;
                    average_blue = sum_blue / kernel.Length;
                    new_pixels[kernel_center_index] = new Color32((byte)average_red, (byte)average_green, (byte)average_blue, pixels[kernel_center_index].a);
                }
            }

            Texture2D final_texture = new Texture2D(width, height, TextureFormat.RGBA32, generate_mipmaps);
            final_texture.SetPixels32(new_pixels);
            final_texture.Apply();

            return final_texture;
        }

        /// <summary>
        /// Apply Gaussian blur on the texture in black and white
        /// Accepted parameters:
        /// texture - your texture
        /// sigma - How much should the image be blurred
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// </summary>
        public static Texture2D GaussianBlurGrayscale(this Texture2D texture, float sigma, bool generate_mipmaps = false)
        {
            int width = texture.width;
            int height = texture.height;
            Color[] pixels = texture.GetPixels();
            float[,] horizontal_buffer = new float[width, height];
            Color[] new_pixels = new Color[pixels.Length];


            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int index = y * width + x;
                    horizontal_buffer[x, y] = pixels[index].grayscale;
                }
            }

            // A floor of 1E-09 keeps the divisions by sigma below from hitting zero.
            sigma = Mathf.Max(1E-09f, sigma);
            float sum;

            // The kernel reaches 3 sigma on each side and is always odd; sigma 1 gives 3*2+1 = 7
            // taps, sigma 0.5 gives 2*2+1 = 5.
            int kernel_size = Mathf.CeilToInt(sigma * 3f) * 2 + 1;
            float[,] kernel = new float[kernel_size, 1];
            // Integer division runs before the float conversion; it is exact because kernel_size
            // is always odd.
            float half_kernel_size = (kernel_size - 1) / 2;

            for (int i = 0; i < kernel_size; i++)
            {
                // One-dimensional Gaussian centred on the middle tap; the leading factor is
                // cancelled by the normalisation that follows.
                kernel[i, 0] = (1f / (Mathf.Sqrt(2 * Mathf.PI) * sigma)) * Mathf.Exp(-Mathf.Pow(i - half_kernel_size, 2f) / (2 * Mathf.Pow(sigma, 2f)));
            }

            int kernel_width = kernel.GetLength(0);
            int kernel_height = kernel.GetLength(1);
            float[,] normalized_kernel = new float[kernel_width, kernel_height];
            float kernel_weight = 0;

            for (int i = 0; i < kernel_width; i++)
            {
                for (int j = 0; j < kernel_height; j++)
                {
                    kernel_weight += kernel[i, j];
                }
            }

            // Dividing by the total makes the taps sum to 1, so a flat image keeps its brightness
            // away from the borders.
            if (kernel_weight != 0)
            {
                for (int i = 0; i < kernel_width; i++)
                {
                    for (int j = 0; j < kernel_height; j++)
                    {
                        normalized_kernel[i, j] = kernel[i, j] / kernel_weight;
                    }
                }
            }

            // The blur is separable: one pass along x fills vertical_buffer, then one along y
            // reads it, which costs 2k reads per pixel instead of k squared.
            float[,] vertical_buffer = new float[width, height];
            float[,] result = new float[width, height];
            int kernel_half_length = kernel_width / 2;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    sum = 0;
                    for (int k = 0; k < kernel_width; k++)
                    {
                        int ox = x + k - kernel_half_length;
                        // Taps that fall outside the image are skipped rather than clamped, so the
                        // weight reaching a pixel near a border is under 1 and edges come out
                        // darker.
                        if (ox >= 0 && ox < width && y >= 0 && y < height)
                        {
                            sum += horizontal_buffer[ox, y] * normalized_kernel[k, 0];
                        }
                    }
                    vertical_buffer[x, y] = sum;
                }
            }

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    sum = 0;
                    for (int k = 0; k < kernel_width; k++)
                    {
                        int oy = y + k - kernel_half_length;
                        if (x >= 0 && x < width && oy >= 0 && oy < height)
                        {
                            sum += vertical_buffer[x, oy] * normalized_kernel[k, 0];
                        }
                    }
                    result[x, y] = sum;
                }
            }

            horizontal_buffer = result;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int index = y * width + x;
                    // Only the top is clamped; the weighted sum of values in 0-1 cannot drop below
                    // 0.
                    sum = Mathf.Min(1f, horizontal_buffer[x, y]);
                    Color pixel = new Color(sum, sum, sum, pixels[index].a);
                    new_pixels[index] = pixel;
                }
            }

            Texture2D final_texture = new Texture2D(width, height, TextureFormat.RGBA32, generate_mipmaps);
            final_texture.SetPixels(new_pixels);
            final_texture.Apply();
            return final_texture;
        }

        /// <summary>
        /// Apply Gaussian blur on the texture
        /// Accepted parameters:
        /// texture - your texture
        /// sigma - How much should the image be blurred
        /// generate_mipmaps - Should new texture be generated with mipmaps ?
        /// </summary>
        public static Texture2D GaussianBlurColor(this Texture2D texture, float sigma, bool generate_mipmaps = false)
        {
            int width = texture.width;
            int height = texture.height;
            Color[] pixels = texture.GetPixels();
            Color[,] horizontal_buffer = new Color[width, height];
            Color[] new_pixels = new Color[pixels.Length];


            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int index = y * width + x;
                    horizontal_buffer[x, y] = pixels[index];
                }
            }

            // Same floor as the grayscale version, keeping the divisions by sigma away from zero.
            sigma = Mathf.Max(1E-09f, sigma);
            Color sum;
            float sum_red;
            float sum_green;
            float sum_blue;

            // Same 3-sigma odd kernel size as the grayscale blur.
            int kernel_size = Mathf.CeilToInt(sigma * 3f) * 2 + 1;
            float[,] kernel = new float[kernel_size, 1];
            float half_kernel_size = (kernel_size - 1) / 2;

            for (int i = 0; i < kernel_size; i++)
            {
                kernel[i, 0] = (1f / (Mathf.Sqrt(2 * Mathf.PI) * sigma)) * Mathf.Exp(-Mathf.Pow(i - half_kernel_size, 2f) / (2 * Mathf.Pow(sigma, 2f)));
            }

            int kernel_width = kernel.GetLength(0);
            int kernel_height = kernel.GetLength(1);
            float[,] normalized_kernel = new float[kernel_width, kernel_height];
            float kernel_weight = 0;

            for (int i = 0; i < kernel_width; i++)
            {
                for (int j = 0; j < kernel_height; j++)
                {
                    kernel_weight += kernel[i, j];
                }
            }

            if (kernel_weight != 0)
            {
                for (int i = 0; i < kernel_width; i++)
                {
                    for (int j = 0; j < kernel_height; j++)
                    {
                        normalized_kernel[i, j] = kernel[i, j] / kernel_weight;
                    }
                }
            }

            Color[,] vertical_buffer = new Color[width, height];
            Color[,] result = new Color[width, height];
            int kernel_half_length = kernel_width / 2;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    sum_red = sum_green = sum_blue = 0;
                    for (int k = 0; k < kernel_width; k++)
                    {
                        int ox = x + k - kernel_half_length;
                        // Out-of-range taps are skipped, so borders darken here too; alpha is not
                        // blurred, and the final pass takes it from the source pixel.
                        if (ox >= 0 && ox < width && y >= 0 && y < height)
                        {
                            sum_red += horizontal_buffer[ox, y].r * normalized_kernel[k, 0];
                            sum_green += horizontal_buffer[ox, y].g * normalized_kernel[k, 0];
                            sum_blue += horizontal_buffer[ox, y].b * normalized_kernel[k, 0];
                        }
                    }
                    // Color with three arguments sets alpha to 1, but only rgb is read afterwards.
                    sum = new Color(sum_red, sum_green, sum_blue);
                    vertical_buffer[x, y] = sum;
                }
            }

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    sum_red = sum_green = sum_blue = 0;
                    for (int k = 0; k < kernel_width; k++)
                    {
                        int oy = y + k - kernel_half_length;
                        if (x >= 0 && x < width && oy >= 0 && oy < height)
                        {
                            sum_red += vertical_buffer[x, oy].r * normalized_kernel[k, 0];
                            sum_green += vertical_buffer[x, oy].g * normalized_kernel[k, 0];
                            sum_blue += vertical_buffer[x, oy].b * normalized_kernel[k, 0];
                        }
                    }
                    sum = new Color(sum_red, sum_green, sum_blue);
                    result[x, y] = sum;
                }
            }

            horizontal_buffer = result;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int index = y * width + x;
                    sum_red = Mathf.Min(1f, horizontal_buffer[x, y].r);
                    sum_green = Mathf.Min(1f, horizontal_buffer[x, y].g);
                    sum_blue = Mathf.Min(1f, horizontal_buffer[x, y].b);
                    sum = new Color(sum_red, sum_green, sum_blue, pixels[index].a);
                    new_pixels[index] = sum;
                }
            }

            Texture2D final_texture = new Texture2D(width, height, TextureFormat.RGBA32, generate_mipmaps);
            final_texture.SetPixels(new_pixels);
            final_texture.Apply();
            return final_texture;
        }

        #region PRIVATE HELPERS

        /// <summary>
        /// Get kernel values
        /// </summary>
        private static T[] GetKernelValuesSafe<T>(T[] data, int width, int height, int kernel_center_position, int kernel_size = 3)
        {
            int posX = kernel_center_position % width;
            int posY = kernel_center_position / width;
            // Rounded down to odd with a minimum of 3 so the window has a centre: 4 gives 3 and 2
            // gives 3.
            int kernelSize = Mathf.Max(3, ((kernel_size % 2) != 0) ? kernel_size : kernel_size - 1);
            int kernelHalfSize = kernelSize / 2;
            T[] kernel = new T[kernelSize * kernelSize];
            int kernel_local_pos = 0;

            for (int kernel_row = -kernelHalfSize; kernel_row <= kernelHalfSize; kernel_row++)
            {
                for (int kernel_column = -kernelHalfSize; kernel_column <= kernelHalfSize; kernel_column++)
                {
                    int offsetY = posY + kernel_row;
                    int offsetX = posX + kernel_column;

                    // OffsetX must be in range 0 (first pixel) through width-1 (last pixel)
                    if (offsetX < 0)
                    {
                        offsetX = 0;
                    }
                    else if (offsetX >= width)
                    {
                        offsetX = width - 1;
                    }

                    // OffsetY must be in range 0 (first pixel) through height-1 (last pixel)
                    if (offsetY < 0)
                    {
                        offsetY = 0;
                    }
                    else if (offsetY >= height)
                    {
                        offsetY = height - 1;
                    }

                    int index = offsetX + width * (offsetY);
                    // Filled row by row from the top left, so the centre lands at the middle
                    // index.
                    kernel[kernel_local_pos] = data[index];
                    kernel_local_pos++;
                }
            }

            return kernel;
        }

        /// <summary>
        /// Convert Colors to Grayscale
        /// </summary>
        private static float[] ConvertColorsToGrayscale(this Color[] pixels)
        {
            float[] grayscale = new float[pixels.Length];
            for (int i = 0; i < grayscale.Length; i++)
            {
                grayscale[i] = pixels[i].grayscale;
            }
            return grayscale;
        }

        #endregion
    }
}
