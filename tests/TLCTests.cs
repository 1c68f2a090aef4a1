/*
 * Drives the TLC reader and stain screens through Session commands (click, wait, tap, drag, slide,
 * type) and checks the text that Show returns or the scene objects themselves. Plate writes a 2x1
 * PNG under the session's DataPath. Captured points WEBCAM_IMAGE at that PNG and clicks Play
 * twice, so the filter and spot tests start from a taken picture. Shown and Red read back the
 * texture on the stream object's RawImage. The stain tests edit recipes, restart the session to
 * see that edits were saved, and corrupt the local JSON copy.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TLCTests
    {
        /// <summary>
        /// Scene paths built by concatenation: B is the landscape button row, Img the stream object
        /// whose RawImage shows the picture, MW the spawned modal window, and Files the entry list
        /// inside the panel at F.
        /// </summary>
        const string L = "LandscapeCanvas/", B = L + "Buttons/", Img = L + "SpotsSpawner/StreamObject", Tile = "Canvas/Stains/Viewport/Content/", MW = "ModalWindow(Clone)",
            F = L + "AFBPanel(Clone)/", Files = F + "Files/Viewport/Content/";

        /// <summary>A 2x1 PNG (dark, light) as the camera's frame or a photo.</summary>
        static string Plate(Session s)
        {
            var t = new Texture2D(2, 1);
            // Pixel 0 has red 0.2 and pixel 1 has red 0.8, the values the filter asserts read
            // back.
            t.SetPixel(0, 0, new Color(0.2f, 0.2f, 0.2f)); t.SetPixel(1, 0, new Color(0.8f, 0.6f, 0.4f));
            string file = Path.Combine(s.DataPath, "plate.png");
            File.WriteAllBytes(file, t.EncodeToPNG());
            return file;
        }
        /// <summary>
        /// The explicit cast throws InvalidCastException while the RawImage still holds the
        /// WebCamTexture, so Shown only works once a picture is taken.
        /// </summary>
        static Texture2D Shown(Session s) => (Texture2D)s.Find(Img).GetComponent<RawImage>().texture;
        static float Red(Session s, int x) => Shown(s).GetPixel(x, 0).r;
        /// <summary>The camera's frames are the plate; Play starts the stream, Play again takes the picture.</summary>
        static Session Captured()
        {
            var s = new Session().Open("TLCReader");
            // Plate needs the session's DataPath, so the variable is set after the session exists
            // but before Play is clicked.
            Environment.SetEnvironmentVariable("WEBCAM_IMAGE", Plate(s));
            s.Run("click " + B + "Play", "click " + B + "Play", "wait 0.04");
            return s;
        }
        static string Stains(Session s) => s.Show("Canvas/RecipeAdvancedGroup");

        [Fact]
        public void CameraStreamsThenTakesThePictureAndEnablesTheFilters()
        {
            using var s = new Session().Open("TLCReader");
            // GreyB is disabled before any picture has been taken.
            Assert.Contains("GreyB  [button disabled]", s.Show(L + "Buttons"));
            s.Run("click " + B + "Play");
            // webCamTexture is static on the controller, so the test reads it directly.
            Assert.True(TLCReaderController.webCamTexture.isPlaying);
            Assert.Same(TLCReaderController.webCamTexture, s.Find(Img).GetComponent<RawImage>().texture);
            Assert.Equal("", s.Find(L + "HelpText").GetComponent<Text>().text);
            // The second Play stops the stream, and the filter buttons and contrast slider become
            // usable.
            s.Run("click " + B + "Play", "wait 0.04");
            Assert.False(TLCReaderController.webCamTexture.isPlaying);
            Assert.Contains("GreyB  [button]", s.Show(L + "Buttons"));
            Assert.True(s.Find(B + "ContrastSlider").GetComponent<Slider>().interactable);
        }

        [Fact]
        public void PhotoIsPickedInTheKeptFolderAndShownSizedAndTurned()
        {
            using var s = new Session();
            string dir = Path.Combine(s.DataPath, "photos");
            Directory.CreateDirectory(dir);
            File.Move(Plate(s), Path.Combine(dir, "plate.png"));
            // The folder also holds a file that is not an image, which the first pick uses to
            // reach the no-image case.
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "not an image");
            s.Open("TLCReader").Run("click " + B + "LoadFile", "click " + Files + "photos", "click " + Files + "notes.txt", "wait 0.04");
            Assert.Contains("[image none]", s.Show(Img));
            // Reopening the picker starts in the photos folder chosen earlier.
            s.Run("click " + B + "Play", "click " + B + "LoadFile");
            Assert.Contains("Current directory: photos", s.Show(F + "RootMessage"));
            s.Run("click " + Files + "plate.png", "wait 0.04");
            Assert.False(TLCReaderController.webCamTexture.isPlaying); // the next Play starts the stream again
            var rt = (RectTransform)s.Find(Img).transform;
            // The size equals the picture's 2x1 pixels, and the z rotation is rounded to 180
            // degrees so float noise does not fail the tuple comparison.
            Assert.Equal((new Vector2(2, 1), 180f), (rt.sizeDelta, Mathf.Round(rt.localEulerAngles.z)));
            Assert.Contains("GreyB  [button]", s.Show(L + "Buttons"));
            // Closing the picker without a choice ends in the modal error message.
            s.Run("click " + B + "LoadFile", "click " + F + "Buttons/Close", "wait 0.04");
            Assert.Contains("TLCReader -> Error while accessing image.", s.Show(MW));
        }

        [Fact]
        public void FiltersChangeTheShownPictureAndResetRestoresIt()
        {
            using var s = Captured();
            s.Run("click " + B + "GreyB");
            // After greyscale, pixel 1 has equal red and green to two decimals.
            Assert.Equal(Shown(s).GetPixel(1, 0).g, Red(s, 1), 2);
            Texture2D grey = Shown(s);
            s.Run("click " + B + "NegB");
            // Pixel 0 is an even grey at 0.2, so greyscale leaves it at 0.2 and the negative gives
            // 1 - 0.2 = 0.8.
            Assert.Equal(0.8f, Red(s, 0), 2);
            s.Run("slide " + B + "ContrastSlider 50");
            Texture2D contrast = Shown(s);
            // The result is clamped to 1.
            Assert.Equal(1f, Red(s, 0), 2); // (0.8 - 0.5) * 2.25 + 0.5, beyond 1
            Assert.Contains("\"50\"", s.Show(B + "ContrastSlider"));
            s.Run("click " + B + "ResetB");
            // Reset shows the unfiltered plate again, with red 0.8 at pixel 1.
            Assert.Equal(0.8f, Red(s, 1), 2);
            // Unity's bool conversion of an Object is false once it is destroyed, so this passes
            // only if both textures were destroyed.
            Assert.False(grey || contrast); // filtered textures no longer shown or kept are released
            Assert.Contains("[slider 0 of", s.Show(B + "ContrastSlider"));
            // The rotate button turns the stream object 90 degrees about z.
            s.Run("click " + B + "RotateImage90");
            Assert.Equal(90f, s.Find(Img).transform.localEulerAngles.z, 1);
        }

        [Fact]
        public void TapsPutSpotsWithTheirRfAndLinesKeepIt()
        {
            using var s = Captured();
            // the lines lie at 20 % and 80 % of the 1080 px high screen: the area spans y 216..864
            s.Run("tap " + Img + " 400 378", "tap " + Img + " 500 540", "tap " + Img + " 600 702");
            // The spot area is 864 - 216 = 648 px high, so y 378 gives (378 - 216) / 648 = 0.25, y
            // 540 gives 0.50 and y 702 gives 0.75.
            Assert.Equal(new[] { "0.25", "0.50", "0.75" }, Array.ConvertAll(s.Find(L + "SpotsContainer").GetComponentsInChildren<Text>(), t => t.text));
            // Clicking a spot's label removes it. Dragging the top line by -100 lowers it.
            s.Run("click " + L + "SpotsContainer/0.25", "wait 0.04", "drag " + L + "TopLine 0 -100");
            Assert.True(((RectTransform)s.Find(L + "TopLine").transform).anchorMax.y < 0.8f);
            // 648 - 100 = 548. The remaining labels still read 0.50 and 0.75, so a spot keeps the
            // Rf it got when it was placed.
            Assert.Equal(548, ((RectTransform)s.Find(L + "SpotsContainer").transform).rect.height, 0);
            Assert.Equal(new[] { "0.50", "0.75" }, Array.ConvertAll(s.Find(L + "SpotsContainer").GetComponentsInChildren<Text>(), t => t.text));
            // a drag moves the photo and places no spot
            s.Run("drag " + Img + " 50 20");
            // The photo's anchored position moves by exactly the drag delta.
            Assert.Equal(new Vector2(50, 20), ((RectTransform)s.Find(Img).transform).anchoredPosition);
            Assert.Equal(2, s.Find(L + "SpotsContainer").transform.childCount);
        }

        [Fact]
        public void OrientationSwapsTheCanvasesAndStopsTheCamera()
        {
            using var s = new Session().Open("TLCReader");
            // Switching orientation while streaming stops the camera and hides the landscape
            // canvas.
            s.Run("click " + B + "Play", "click " + L + "Orientation");
            Assert.False(TLCReaderController.webCamTexture.isPlaying);
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            Assert.False(s.Find("LandscapeCanvas").activeSelf);
            // the portrait canvas covers the 1920 px high screen (lines at 30 % and 85 %) and its spawner finds its own stream
            s.Run("tap PortraitCanvas/SpotsSpawner/StreamObject 540 1104");
            Assert.Equal("0.50", s.Find("PortraitCanvas/SpotsContainer").GetComponentInChildren<Text>().text);
            s.Run("click PortraitCanvas/Orientation");
            // Switching back restores LandscapeRight and swaps the canvases again.
            Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
            Assert.True(s.Find("LandscapeCanvas").activeSelf && !s.Find("PortraitCanvas").activeSelf);
            // back on the canvas that showed the camera's stream, its spot area is fitted again
            s.Run("tap " + Img + " 500 540");
            Assert.Equal("0.50", s.Find(L + "SpotsContainer").GetComponentInChildren<Text>().text);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void StainTilesShowTheirRecipesAndEditsAreKeptLocally()
        {
            using var s = new Session().Open("TLCStains");
            // The tile label keeps the rich-text size tag used for the subscript.
            Assert.Contains("\"Potassium permanganate (KMnO<size=9>4</size>)\"", s.Show("Canvas/Stains"));
            s.Run("click " + Tile + "Ninhydrin", "wait 0.04");
            Assert.Contains("\"1.5 g ninhydrin\"", Stains(s));
            Assert.Contains("Amines and amino acids", s.Show("Canvas/UsedForInputFieldObject"));
            const string K = "click Canvas/VirtualKeyboard/Panel/";
            // Clicking a recipe line opens the virtual keyboard. Typing 3 and accepting sets
            // ninhydrin to 3 g and leaves n-butanol at 200 mL.
            s.Run("click Canvas/RecipeAdvancedGroup/1.5 g ninhydrin", K + "Keys/3", K + "Accept", "wait 0.04");
            Assert.Contains("\"3 g ninhydrin\"", Stains(s));
            Assert.Contains("\"200 mL n-butanol\"", Stains(s));
            // Setting n-butanol to 7 mL rescales the other lines: 3 g * 7 / 200 = 0.105 g.
            s.Run("click Canvas/RecipeAdvancedGroup/200 mL n-butanol", K + "Keys/7", K + "Accept", "wait 0.04");
            Assert.Contains("\"0.105 g ninhydrin\"", Stains(s)); // float sums printed with 7 digits, not 0.105000004
            Assert.Contains("\"0.21 mL acetic acid\"", Stains(s));
            // UpdateTLCStain saves the comment. After Restart the tile still shows "Mine", so the
            // edit outlived the session.
            s.Run("type Canvas/CommentsInputFieldObject Mine", "click Canvas/UpdateTLCStain");
            s.Restart();
            s.Run("scene TLCStains", "click " + Tile + "Ninhydrin");
            Assert.Contains("[input \"Mine\"]", s.Show("Canvas/CommentsInputFieldObject"));
            // Reset brings back the built-in comment.
            s.Run("click Canvas/ResetTLCStain");
            Assert.Contains("Dip and heat", s.Show("Canvas/CommentsInputFieldObject"));
            // Confirming the removal empties the TLCStains folder under DataPath.
            s.Run("click Canvas/RemoveLocalDatabase", "click " + MW + "/Window/Buttons/Yes");
            Assert.Empty(Directory.GetFiles(Path.Combine(s.DataPath, "TLCStains")));
            // With no copy left, a second removal reports that there is no user copy.
            s.Run("wait 2", "click Canvas/RemoveLocalDatabase");
            Assert.Contains("There is no user copy", s.Show(MW));
        }

        [Fact]
        public void EveryLineAfterTheValuesIsShownAndAPlainRecipeReplacesTheLastOne()
        {
            using var s = new Session().Open("TLCStains");
            s.Run("click " + Tile + "Dragendorff reagent", "wait 0.04");
            // For Dragendorff, the line after the values ("Before use, dilute...") is shown too.
            Assert.Contains("Before use, dilute", Stains(s));
            s.Run("click " + Tile + "Iodine (I2)", "wait 0.04");
            // Iodine's plain recipe leaves a single Text, so none of the previous stain's lines
            // remain.
            Assert.Single(s.Find("Canvas/RecipeAdvancedGroup").GetComponentsInChildren<Text>());
        }

        [Fact]
        public void ABrokenLocalCopyIsReportedAndTheBuiltInStainsAreShown()
        {
            using var s = new Session();
            Directory.CreateDirectory(Path.Combine(s.DataPath, "TLCStains"));
            // A truncated JSON file is written before the scene opens, so loading it fails.
            File.WriteAllText(Path.Combine(s.DataPath, "TLCStains", "LocalTLCStainsDatabase.json"), "[{");
            s.Open("TLCStains");
            // The failure is reported in the modal window, and the built-in stains are still
            // listed.
            Assert.Contains("Local database failed to load", s.Show(MW));
            Assert.Contains("Ninhydrin", s.Show("Canvas/Stains"));
        }
    }
}
