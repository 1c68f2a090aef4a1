using FeatureDetection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Demo screen; each public method reads the input image, runs one filter or detector and shows the
/// result in the output image.
/// </summary>
public class Examples : MonoBehaviour
{
    // Could also use SpriteRenderer, just have to grab the sprites .texture
    public RawImage InputImage;
    public RawImage OutputImage;

    public void CheckShape()
    {
        // The cast assumes the RawImage holds a Texture2D; any other texture type throws here.
        Texture2D texture = (Texture2D)InputImage.texture;
        float threshold = Threshold.OtsuFloat(texture); // Value between 0 or 1
        // Blob detection below expects a binary image, so the Otsu threshold, from 0 to 1, is
        // applied first.
        texture = texture.Binerize(threshold, generate_mipmaps: false); // Grabs our binerized image, required to be binary!

        BlobDetector blobDetector = new BlobDetector(texture, threshold: 0.5f); // Points with a grey value up to 50% (the black ones) make the blobs
        blobDetector.AssignLabels(); // Will tell the labeld image to assign labels

        // Group of all blob results
        List<Blob> blobs = blobDetector.GetBlobsBiggerThan(3000); // Gets all blobs with a size that is greater than 3000. I have found this to be a good threshold however when shrinking your image you will need to reduce this value
       
        // Index 1 is the second blob in the list, so at least two blobs above the 3000 size limit
        // must exist or this throws.
        Blob blob = blobs[1]; // We then get the first blob with the assigned number from ToString (label)

        // Edge points are set before the hull is built from the blob.
        blob.SetEdgePoints(); // Sets the edge points

        // Gets a list of points to create the convex hull with, as well as point and angle removal
        List<BlobPoint> pointList = EdgePointsShapeOptimization.TrailPointRemoval(EdgePointsShapeOptimization.RemoveRedundantAngles(blob.GetGrahamConvexHull(), 170), 0.1f); // These values will take weeks to perfect

        // Built without a blob, so only the list overloads of GetShape can be used here.
        BlobShapeRecognizer blobShape = new BlobShapeRecognizer(); // Blob shape recogniser required for fucntionality

        Debug.Log(blobShape.GetShape(pointList)); // If a blob instance has been added it can used GetShape() to refer the default blob

        OutputImage.texture = Draw.DrawMultipleLines(pointList.ToVector2(), Color32Colors.Red, texture); // Draw lines on the convex hull points that are stored, DrawLines could also be used
    }

    public void ColorSwap()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        // The three trailing values are per-channel tolerances for red, green and blue, so
        // matching is looser on blue than on red.
        OutputImage.texture = Texture2DFilters.SwapColorAllChannels(texture, new Color(0.64f, 0.38f, 0.47f), Color.blue, 0.09f, 0.04f, 0.35f); //Color to compare, color to change to, Red deviation, green deviation, blue deviation
    }

    public void Greyscale()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        OutputImage.texture = Texture2DFilters.Grayscale(texture);
    }

    public void Negative()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        OutputImage.texture = Texture2DFilters.Negative(texture);
    }

    public void Sepia()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        OutputImage.texture = Texture2DFilters.Sepia(texture);
    }

    public void Contrast()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        OutputImage.texture = Texture2DFilters.ContrastCorrection(texture, 80);
    }

    public void Blur5x5()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        Kernel kernel = new Gaussian5x5();
        OutputImage.texture = ConvolutionFilters.ConvolutionFilterGrayscale(texture, kernel);
    }

    public void NewKernel()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        // Sharpening kernel
        float[,] kernel = new float[3, 3] {
                { -1, -1, -1},
                { -1,  8, -1},
                { -1, -1, -1},
            };
        // The weights sum to 0, so flat regions go to black and only intensity changes remain.
        Kernel customKernel = new Kernel(kernel, 1, 0);
        OutputImage.texture = ConvolutionFilters.ConvolutionFilterGrayscale(texture, customKernel);
    }

    public void GenerateGaussianBlur()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        Kernel customKernel = GenerateGasussianKernel.Create(19, 5.5f);
        OutputImage.texture = ConvolutionFilters.ConvolutionFilter(texture, customKernel);
    }

    public void Sobel()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        Kernel sobelVertical = new SobelVertical();
        Kernel sobelHorizontal = new SobelHorizontal();

        // Horizontal and vertical gradients need separate kernels that are combined into one edge
        // image.
        OutputImage.texture = ConvolutionFilters.ConvolutionFilter(texture, sobelHorizontal, sobelVertical); // Requires two kernels
    }

    public void Canny()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        CannyEdgeDetection cannyEdge = new CannyEdgeDetection();

        OutputImage.texture = cannyEdge.ApplyCannyEdgeDetection(texture, null, 10F, 20F);
    }

    public void LoG()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        Kernel logKernel = new LoG();

        // Example will require you to tweak ranges and values, original image is rather uneven in lighting.
        OutputImage.texture = ConvolutionFilters.ConvolutionFilter(
            Texture2DFilters.Grayscale(texture).ContrastCorrection(100), 
            logKernel);
    }

    public void Otsu()
    {
        Texture2D texture = (Texture2D)InputImage.texture;
        float filterValue = Threshold.OtsuFloat(texture); // Value between 0 and 1 to return a threshold
        OutputImage.texture = Texture2DFilters.Binerize(texture, filterValue); //Binerize our block to get the information we require. Will likely wish to save this to a disc and reopen it
    }

}
