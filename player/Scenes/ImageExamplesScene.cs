// Builder of the image-processing demo screen: Examples with its input and output images and a
// button for each of its public methods.
using UnityEngine;
using UnityEngine.UI;

namespace ChemPlayer
{
    public static class ImageExamplesScene
    {
        /// <summary>The demo's methods, each with its button.</summary>
        public static readonly string[] Methods =
        {
            "CheckShape", "ColorSwap", "Greyscale", "Negative", "Sepia", "Contrast", "Blur5x5",
            "NewKernel", "GenerateGaussianBlur", "Sobel", "Canny", "LoG", "Otsu",
        };

        public static void Build()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            Ui.Text(c, "Title", "Image Examples");
            Examples examples = Ui.Node("Examples", c, 0, 0).AddComponent<Examples>();
            // the input image's texture is an imported asset; a blank one until the player's
            // `texture` command gives an image
            examples.InputImage = Ui.RawImage(c, "InputImage");
            examples.InputImage.texture = new Texture2D(300, 300, TextureFormat.RGBA32, false);
            examples.OutputImage = Ui.RawImage(c, "OutputImage");
            Transform buttons = Ui.Node("Buttons", c, 1600, 100).transform;
            foreach (string method in Methods)
                Ui.Button(buttons, method, method, Ui.M(examples, method));
            Ui.BackKeyAndQuickAccess(c);
        }
    }
}
