/*
 * Checks the image-processing library on small textures drawn in code, where each expected pixel
 * can be worked out by hand. Tex draws from a function of x and y with y up, matching GetPixel,
 * and Dark turns a predicate into black shapes on white. The shape predicates are shared by the
 * blob, shape-recognition and demo tests. Tolerance checks go through Near with ±0.01, because
 * colours pass through float maths and 8-bit storage. The last test runs every demo button of the
 * image examples scene on a drawn PNG and reads the console log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FeatureDetection;
using UnityEngine;
using Xunit;
using Shape = FeatureDetection.BlobShapeRecognizerBase.ShapeType;

namespace Tests
{
    public class ImageProcessingTests
    {
        /// <summary>A texture drawn pixel by pixel (x right, y up).</summary>
        static Texture2D Tex(int w, int h, Func<int, int, Color> f)
        {
            // RGBA32 without mipmaps stores 8 bits per channel, so each value is rounded to a
            // multiple of 1/255.
            var t = new Texture2D(w, h, TextureFormat.RGBA32, false);
            for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) t.SetPixel(x, y, f(x, y));
            return t;
        }
        static Texture2D Dark(int w, int h, Func<int, int, bool> dark) => Tex(w, h, (x, y) => dark(x, y) ? Color.black : Color.white);
        static Color Grey(float v) => new Color(v, v, v);
        static bool Square(int x, int y) => x >= 20 && x < 80 && y >= 20 && y < 80;
        /// <summary>
        /// The half-width is 0.6 × (85 − y): 42 on each side at the base y = 15, narrowing to 0 at
        /// the apex y = 85.
        /// </summary>
        static bool Triangle(int x, int y) => y >= 15 && y <= 85 && System.Math.Abs(x - 50) <= (85 - y) * 0.6f;
        /// <summary>
        /// A disc of radius 35 centred at (50, 50).
        /// </summary>
        static bool Circle(int x, int y) => (x - 50) * (x - 50) + (y - 50) * (y - 50) <= 35 * 35;
        static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);

        [Fact]
        public void ColourFiltersChangeEachPixel()
        {
            Texture2D t = Tex(2, 1, (x, y) => x == 0 ? new Color(0.2f, 0.4f, 0.6f) : new Color(0.8f, 0.6f, 0.4f));
            Color c = t.GetPixel(0, 0);
            Near(c.grayscale, t.Grayscale().GetPixel(0, 0).g);
            // Negative gives 1 − value, so green 0.4 becomes 0.6.
            Near(0.6f, t.Negative().GetPixel(0, 0).g);
            // Sepia red is the weighted sum of the source channels, about 0.0786 + 0.3076 + 0.1134
            // ≈ 0.50 for this pixel.
            Near(0.393f * c.r + 0.769f * c.g + 0.189f * c.b, t.Sepia().GetPixel(0, 0).r);
            // Contrast 100 pushes the dark red 0.2 down to 0.
            Near(0f, t.ContrastCorrection(100).GetPixel(0, 0).r);
            // The vector (1, 0) names the second pixel, which is painted red.
            Assert.Equal(Color.red, t.ColorVectors(new[] { new Vector2(1, 0) }, Color32Colors.Red).GetPixel(1, 0));
            // The target red 0.21 is 0.01 from the pixel's 0.2, inside the 0.02 tolerance, so the
            // pixel becomes blue.
            Assert.Equal(Color.blue, t.SwapColor(new Color(0.21f, 0.4f, 0.6f), Color.blue, 0.02f).GetPixel(0, 0));
            // With red 0.05 away from the pixel, the all-channel swap returns the pixel unchanged.
            Assert.Equal(c, t.SwapColorAllChannels(new Color(0.25f, 0.4f, 0.6f), Color.blue, 0.02f, 0.5f, 0.5f).GetPixel(0, 0));
            // Both listed colours are matched with tolerance 0.01, so both pixels turn green.
            Texture2D swapped = t.SwapColors(Color.green, 0.01f, false, t.GetPixel(0, 0), t.GetPixel(1, 0));
            Assert.Equal(Color.green, swapped.GetPixel(0, 0)); Assert.Equal(Color.green, swapped.GetPixel(1, 0));
            Near(0.4f, t.ApplyChannelModifiers(0.5f, 2f, 0f).GetPixel(1, 0).r);
            Assert.Equal(0.6f, t.ApplyChannelModifiers(0.5f, 2f, 0f).GetPixel(1, 0).g, 2);
            // The alpha is given as a byte and is read back as 100 through Color32.
            Assert.Equal(100, ((Color32)t.UpdateAlpha(100).GetPixel(1, 0)).a);
        }

        [Fact]
        public void ThresholdsSplitDarkFromLight()
        {
            // Four dark columns at 51/255 and six light columns at 204/255 give 40 and 60 pixels,
            // the counts checked in the histogram.
            Texture2D t = Tex(10, 10, (x, y) => Grey(x < 4 ? 0.2f : 0.8f));
            int otsu = t.Otsu();
            // The Otsu level must fall between the two grey levels, and OtsuFloat is the same
            // level divided by 255.
            Assert.InRange(otsu, 51, 204);
            Near(otsu / 255f, t.OtsuFloat());
            // The light/dark average is (0.2 + 0.8) / 2 = 0.5, and the total average is (40 × 0.2
            // + 60 × 0.8) / 100 = 0.56.
            Near(0.5f, Threshold.LightDarkAverage(t.GetPixels()));
            Near(0.56f, Threshold.TotalAverageThreshold(t.GetPixels()));
            Texture2D b = t.Binerize(t.OtsuFloat());
            // Column 3 is the last dark column and column 4 the first light one.
            Assert.Equal(Color.black, b.GetPixel(3, 5)); Assert.Equal(Color.white, b.GetPixel(4, 5));
            int[] hist = Histogram.CreateGreyscaleHistogram(t);
            Assert.Equal(40, hist[51]); Assert.Equal(60, hist[204]);
            // HighestDensity returns the most populated level: 204, with 60 pixels.
            Assert.Equal(204, Threshold.HighestDensity(hist));
            Assert.Equal(2, Histogram.CreateColorHistogramDict(t).Count);
            // White falls in bin 255, and 37/255 maps back to bin 37, so rounding does not shift
            // levels.
            Assert.Equal(100, Histogram.CreateGreyscaleHistogram(Dark(10, 10, (x, y) => false))[255]);
            Assert.Equal(1, Histogram.CreateGreyscaleHistogram(Tex(1, 1, (x, y) => Grey(37 / 255f)))[37]);
            // a dark stripe on light: local (Bradley) and variance thresholds mark only near it
            Texture2D s = Tex(20, 20, (x, y) => Grey(x == 10 ? 0.1f : 0.9f));
            // With window 6 and sensitivity 0.15, the stripe is marked black while x = 3, seven
            // columns away, stays white.
            Texture2D local = s.BradleysLocalThresholdGrayscale(0.15f, 6);
            Assert.Equal(Color.black, local.GetPixel(10, 10)); Assert.Equal(Color.white, local.GetPixel(3, 10));
            Texture2D variance = s.VarianceThresholdGrayscale(1f, Color.white, Color.red);
            // Column 9, next to the stripe, gets the marked colour red.
            Assert.Equal(Color.red, variance.GetPixel(9, 10)); Assert.Equal(Color.white, variance.GetPixel(3, 10));
            // The extra argument of 4 still leaves x = 3 white.
            Assert.Equal(Color.white, s.VarianceThresholdGrayscale(1f, Color.white, Color.red, 4).GetPixel(3, 10));
        }

        [Fact]
        public void BlursAndKernelsSpreadADotAndKeepFlatAreas()
        {
            Texture2D flat = Tex(9, 9, (x, y) => Grey(0.4f));
            Texture2D dot = Tex(9, 9, (x, y) => Grey(x == 4 && y == 4 ? 1f : 0f));
            // Every blur and kernel must return 0.4 at the centre of a flat 0.4 image, which holds
            // only when the kernel weights are normalised.
            foreach (Texture2D r in new[] { flat.MeanBlurGrayscale(), flat.MeanBlurColor(), flat.MeanBlurGrayscale(2), flat.MeanBlurColor(4), flat.SigmaBlurGrayscale(0.5f),
                flat.GaussianBlurGrayscale(1f), flat.GaussianBlurColor(1f), ConvolutionFilters.ConvolutionFilterGrayscale(flat, new Gaussian5x5()),
                ConvolutionFilters.ConvolutionFilter(flat, GenerateGasussianKernel.Create(7, 2f)) })
                Near(0.4f, r.GetPixel(4, 4).r);
            // Emboss on a flat image gives mid-grey 0.5, even at the corner pixel (0, 0).
            Near(0.5f, ConvolutionFilters.ConvolutionFilter(flat, new Emboss3x3()).GetPixel(0, 0).g);
            Texture2D g = ConvolutionFilters.ConvolutionFilterGrayscale(dot, new Gaussian3x3());
            // The 3x3 Gaussian spreads the dot as 4/16 at the centre, 2/16 at the side neighbours,
            // 1/16 at the diagonals, and nothing two pixels away.
            Near(4 / 16f, g.GetPixel(4, 4).r); Near(2 / 16f, g.GetPixel(4, 5).r); Near(1 / 16f, g.GetPixel(5, 5).r); Near(0, g.GetPixel(4, 6).r);
            // The mean blur spreads the dot as 1/9 over its 3x3 neighbourhood.
            Near(1 / 9f, dot.MeanBlurGrayscale().GetPixel(3, 3).r);
            // a custom kernel reads its matrix as [x, y]: here only the pixel to the left counts
            Kernel left = new Kernel(3, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0);
            // The dot at (4, 4) shows up at (5, 4), one pixel to its right.
            Near(1f, ConvolutionFilters.ConvolutionFilter(dot, left).GetPixel(5, 4).b);
            Kernel gauss = GenerateGasussianKernel.Create(5, 1f);
            // A generated kernel's factor equals the sum of its weights, so it keeps the level of
            // a flat image.
            Assert.Equal(gauss.Matrix.Cast<float>().Sum(), gauss.Factor, 3);
        }

        [Fact]
        public void EdgeDetectorsMarkOnlyTheStep()
        {
            // The step lies between column 9 (dark) and column 10 (light).
            Texture2D step = Dark(20, 20, (x, y) => x < 10);
            Texture2D sobel = ConvolutionFilters.ConvolutionFilter(step, new SobelHorizontal(), new SobelVertical());
            // Sobel marks column 9 white and leaves the flat column 5 black.
            Assert.Equal(Color.white, sobel.GetPixel(9, 5)); Assert.Equal(Color.black, sobel.GetPixel(5, 5));
            Texture2D log = ConvolutionFilters.ConvolutionFilter(step, new LoG());
            // LoG marks column 10 on the light side and leaves column 15 black.
            Assert.Equal(Color.white, log.GetPixel(10, 5)); Assert.Equal(Color.black, log.GetPixel(15, 5));
            Texture2D canny = new CannyEdgeDetection().ApplyCannyEdgeDetection(step, null, 10, 20);
            var edges = canny.GetPixels().Select((c, i) => (c, x: i % 20, y: i / 20)).Where(p => p.c == Color.white).ToList();
            // Canny marks 18 of the 20 rows, all in a single column.
            Assert.Equal(18, edges.Count);
            Assert.Single(edges.Select(p => p.x).Distinct());
            // A ramp of 0.001 per column produces no edge with thresholds 10 and 20.
            Assert.DoesNotContain(Color.white, new CannyEdgeDetection().ApplyCannyEdgeDetection(Tex(20, 20, (x, y) => Grey(0.5f + x * 0.001f)), null, 10, 20).GetPixels());
        }

        [Fact]
        public void BlobDetectorFindsBlobsWithTheirSizesCentresAndOutlines()
        {
            // Draws a 10x20 rectangle (x 5–14, y 10–29) of 200 pixels and a 5x5 square (x 30–34, y
            // 2–6) of 25 pixels.
            Texture2D t = Dark(50, 40, (x, y) => x >= 5 && x <= 14 && y >= 10 && y <= 29 || x >= 30 && x <= 34 && y >= 2 && y <= 6);
            var detector = new BlobDetector(t, threshold: 0.5f);
            detector.AssignLabels();
            Assert.Equal(2, detector.BlobsCount);
            Blob big = detector.GetBlobsBiggerThan(100).Single();
            Assert.Equal(200, big.Count);
            // The centre is the mean of the coordinates: (5 + 14) / 2 = 9.5 and (10 + 29) / 2 =
            // 19.5.
            Assert.Equal(new Vector2(9.5f, 19.5f), big.Center);
            Assert.Equal(new Vector2(32, 4), detector.GetBlobsWithinSize(1, 100).Single().Center);
            big.GetBoundingRectangle(out Vector2 min, out Vector2 max);
            Assert.Equal((new Vector2(5, 10), new Vector2(14, 29)), (min, max));
            // The rectangle's outline has 2 × 10 + 2 × 20 − 4 = 56 pixels, since each corner is
            // counted once.
            Assert.Equal(56, big.SetEdgePoints().Count);
            // The hull of the rectangle is its four corners, starting at the lower left and
            // running counter-clockwise.
            Assert.Equal(new[] { new Vector2(5, 10), new Vector2(14, 10), new Vector2(14, 29), new Vector2(5, 29) },
                big.GetGrahamConvexHull().ToVector2());
            // points whose label is not in the map have no edge; a lone dark pixel is a blob of one, found once
            Assert.Empty(new Blob(detector.BlobPointMap, new List<BlobPoint> { new BlobPoint(0, 45, 35, Color.black, 7) }).SetEdgePoints());
            var lone = new BlobDetector(Dark(3, 3, (x, y) => x == 1 && y == 1), 0.5f);
            // Calling AssignLabels twice still gives a single one-pixel blob.
            lone.AssignLabels(); lone.AssignLabels();
            Assert.Equal(1, lone.Blobs.Single().Count);
            // the pivot of the hull sort comes first
            Assert.Equal(new Vector2(0, 5), Blob.Sort(new List<BlobPoint> { new BlobPoint(3, 1), new BlobPoint(0, 5), new BlobPoint(3, 9) })[0].Vector2);
        }

        /// <summary>
        /// Labels the single dark shape on a 100x100 image and takes its convex hull. It simplifies
        /// the hull with RemoveRedundantAngles(170) and TrailPointRemoval(0.1), then classifies the
        /// remaining points.
        /// </summary>
        static Shape ShapeOf(Func<int, int, bool> dark)
        {
            var detector = new BlobDetector(Dark(100, 100, dark), 0.5f);
            detector.AssignLabels();
            Blob blob = detector.Blobs.Single();
            var points = EdgePointsShapeOptimization.TrailPointRemoval(EdgePointsShapeOptimization.RemoveRedundantAngles(blob.GetGrahamConvexHull(), 170), 0.1f);
            return new BlobShapeRecognizer().GetShape(points);
        }

        [Fact]
        public void ShapeRecognizerTellsTriangleSquareRectangleAndCircleApart()
        {
            Assert.Equal(Shape.Triangle, ShapeOf(Triangle));
            Assert.Equal(Shape.Square, ShapeOf(Square));
            // An 80 by 30 block, so its sides differ and it is not a square.
            Assert.Equal(Shape.Rectangle, ShapeOf((x, y) => x >= 10 && x < 90 && y >= 30 && y < 60));
            Assert.Equal(Shape.Circle, ShapeOf(Circle));
        }

        [Fact]
        public void BicubicResampleKeepsConstantsAndSameSizeInput()
        {
            double[,] input = new double[6, 4];
            // Fills a small pattern, (7x + 3y) mod 10 / 10, that a same-size resample must return
            // unchanged.
            for (int x = 0; x < 6; x++) for (int y = 0; y < 4; y++) input[x, y] = (x * 7 + y * 3) % 10 / 10.0;
            Assert.Equal(input, BicubicInterpolation.Apply(input, 6, 4));
            double[,] constant = new double[5, 5];
            for (int x = 0; x < 5; x++) for (int y = 0; y < 5; y++) constant[x, y] = 0.3;
            // Both shrinking to 2x2 and growing to 13x13 keep a constant 0.3 to nine decimals.
            foreach (int size in new[] { 2, 13 })
                Assert.All(BicubicInterpolation.Apply(constant, size, size).Cast<double>(), v => Assert.Equal(0.3, v, 9));
            Assert.All(BicubicInterpolation.Apply1D(new[] { 0.7, 0.7, 0.7 }, 8), v => Assert.Equal(0.7, v, 9));
            Assert.Equal(new[] { 1.0, 2, 3 }, BicubicInterpolation.Apply1D(new[] { 1.0, 2, 3 }, 3));
            // The byte array is read as [x, y] with y up: [0, 1] = 128 and [1, 1] = 64 become grey
            // pixels.
            Texture2D t = BicubicInterpolation.ToTexture(new byte[,] { { 0, 128 }, { 255, 64 } });
            Assert.Equal(new Color32(128, 128, 128, 255), (Color32)t.GetPixel(0, 1));
            Assert.Equal(new Color32(64, 64, 64, 255), (Color32)t.GetPixel(1, 1));
            Assert.Equal(255 / 255.0, BicubicInterpolation.ToDouble(t)[1, 0], 5);
        }

        [Fact]
        public void PointArraysAreResizedSimplifiedAndFlattened()
        {
            Vector2[] two = { new Vector2(0, 1), new Vector2(1, 2) };
            // ResizeData keeps x and scales y here: 1 becomes 2048 and 2 becomes 4096.
            Assert.Equal(new[] { new Vector2(0, 2048), new Vector2(1, 4096) }, two.ResizeData());
            Vector2[] dip = { new Vector2(0, 5), new Vector2(1, 0), new Vector2(2, 0), new Vector2(3, 0), new Vector2(4, 5) };
            // Between indices 1 and 3 the points are collinear, so only the two ends remain.
            Assert.Equal(new[] { new Vector2(1, 0), new Vector2(3, 0) }, dip.DouglasPeucker(1, 3, 0.1f));
            Vector2[] line = Enumerable.Range(0, 6).Select(i => new Vector2(i, 1 + i)).ToArray();
            // A straight line y = 1 + x keeps only its endpoints.
            Assert.Equal(new[] { line[0], line[5] }, line.RemoveFlatAngles(1));
        }

        [Fact]
        public void DemoButtonsTurnTheInputImageIntoTheOutput()
        {
            using var s = new Session().Open("ImageExamples");
            string file = Path.Combine(s.DataPath, "shapes.png");
            // Draws a 200x100 PNG with the square at x 20–79 and a disc centred at (150, 50).
            File.WriteAllBytes(file, Dark(200, 100, (x, y) => Square(x, y) || Circle(x - 100, y)).EncodeToPNG());
            s.Run("texture Canvas/InputImage " + file);
            var log = new StringWriter();
            TextWriter console = Console.Out;
            // Redirects the console to capture the Debug.Log lines. The finally block restores it
            // even when an assertion fails.
            Console.SetOut(log);
            try
            {
                foreach (string method in ChemPlayer.ImageExamplesScene.Methods)
                {
                    s.Run("click Canvas/Buttons/" + method);
                    // Every demo button must leave an output the same size as the input.
                    Assert.Contains("OutputImage  [image 200x100]", s.Show("Canvas"));
                }
            }
            finally { Console.SetOut(console); }
            Assert.Empty(UnityEngine.Host.Exceptions);
            // blobs are found from the bottom row up: the circle reaches lower, so the square is second
            Assert.Contains("Debug.Log: Square", log.ToString());
            Texture2D output = (Texture2D)s.Find("Canvas/OutputImage").GetComponent<UnityEngine.UI.RawImage>().texture;
            // After the last button the output is black inside the square at (50, 50) and white at
            // the corner (2, 2).
            Assert.Equal(Color.black, output.GetPixel(50, 50)); Assert.Equal(Color.white, output.GetPixel(2, 2));
        }
    }
}
