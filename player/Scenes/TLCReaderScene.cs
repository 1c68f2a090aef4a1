// Builder of the TLC plate reader: a landscape and a portrait canvas (the portrait one inactive),
// each with its TLCReaderController, the stream image, the filter buttons and contrast slider, the
// spot area between the two lines, and the control that swaps the canvases.
using UnityEngine;
using UnityEngine.UI;

namespace ChemPlayer
{
    public static class TLCReaderScene
    {
        public static void Build()
        {
            GameObject landscape = ReaderCanvas("LandscapeCanvas", false);
            GameObject portrait = ReaderCanvas("PortraitCanvas", true);
            portrait.SetActive(false);
            foreach (GameObject canvas in new[] { landscape, portrait })
            {
                TLCReaderOrientationController o = canvas.transform.Find("Orientation").gameObject.AddComponent<TLCReaderOrientationController>();
                o.LandscapeCanvas = landscape;
                o.PortraitCanvas = portrait;
            }
        }

        /// <summary>Stretches rt over a part of its parent given as anchors (fractions).</summary>
        static RectTransform Place(GameObject go, float xMin, float yMin, float xMax, float yMax, float height = 0)
        {
            RectTransform rt = (RectTransform)go.transform;
            rt.anchorMin = new Vector2(xMin, yMin);
            rt.anchorMax = new Vector2(xMax, yMax);
            rt.sizeDelta = new Vector2(0, height);
            return rt;
        }

        static GameObject ReaderCanvas(string name, bool portrait)
        {
            GameObject canvas = Ui.Canvas(name);
            Transform c = canvas.transform;
            Ui.Text(c, "Title", "TLC Reader");
            TLCReaderController reader = canvas.AddComponent<TLCReaderController>();
            reader.PortraitOrientation = portrait;

            // The spot area lies between the lines (the controller fits its anchors to them). The
            // stream image is inside it, so a tap on the photo reaches the spawner and a drag on
            // it reaches the stream's TLCStreamController.
            float xMax = portrait ? 0.95f : 0.78f, top = portrait ? 0.85f : 0.8f, bottom = portrait ? 0.3f : 0.2f;
            GameObject spawner = Ui.Node("SpotsSpawner", c, 0, 0);
            spawner.AddComponent<Image>().color = Color.clear;
            reader.StreamObject = Ui.RawImage(spawner.transform, "StreamObject", portrait ? 720 : 960, portrait ? 960 : 720);
            reader.StreamObject.gameObject.AddComponent<TLCStreamController>();
            reader.SpotsSpawner = (RectTransform)spawner.transform;
            reader.SpotsContainer = (RectTransform)Ui.Node("SpotsContainer", c, 0, 0).transform;
            reader.TopLine = Place(Ui.Image(c, "TopLine").gameObject, 0.05f, top, xMax, top, 8);
            reader.BottomLIne = Place(Ui.Image(c, "BottomLine").gameObject, 0.05f, bottom, xMax, bottom, 8);

            TLCSpotSpawner spots = spawner.AddComponent<TLCSpotSpawner>();
            spots.TLCSpotPrefab = Host.BuildAsset(SpotPrefab);
            spots.TLCSpotContainer = reader.SpotsContainer;
            foreach (RectTransform line in new[] { reader.TopLine, reader.BottomLIne })
            {
                TLCReaderLineHandler h = line.gameObject.AddComponent<TLCReaderLineHandler>();
                h.isTopLine = line == reader.TopLine;
                h.TopLine = reader.TopLine;
                h.BottomLine = reader.BottomLIne;
                h.SpotsSpawner = reader.SpotsSpawner;
                h.SpotsContainer = reader.SpotsContainer;
            }

            reader.HelpText = Ui.Text(c, "HelpText", "Play starts the camera and Play again takes the picture; or load a photo.", 600, 60);
            GameObject buttons = Ui.Node("Buttons", c);
            if (portrait) Place(buttons, 0.05f, 0.05f, 0.95f, 0.25f); else Place(buttons, 0.8f, 0.1f, 0.98f, 0.9f);
            Transform b = buttons.transform;
            Ui.Button(b, "LoadFile", "Load photo", Ui.M(reader, "LoadFile"));
            Ui.Button(b, "Play", "Camera", Ui.M(reader, "Play"));
            reader.GreyB = Ui.Button(b, "GreyB", "Grey", Ui.M(reader, "Grayscale"));
            reader.NegB = Ui.Button(b, "NegB", "Invert", Ui.M(reader, "InvertTexture"));
            reader.ResetB = Ui.Button(b, "ResetB", "Reset", Ui.M(reader, "ResetPicture"));
            Ui.Button(b, "RotateImage90", "Rotate", Ui.M(reader, "RotateImage90"));
            reader.ContrastSlider = Ui.Slider(b, "ContrastSlider", -100, 100, 0, Ui.M(reader, "UpdateContrast"));
            reader.ContrastSlider.wholeNumbers = true;
            reader.SliderHandlerText = Ui.Text(reader.ContrastSlider.transform, "SliderHandlerText", "0", 60, 30);
            // the filters wait for a picture: a capture or a photo enables them
            reader.GreyB.interactable = reader.NegB.interactable = reader.ResetB.interactable = reader.ContrastSlider.interactable = false;

            Ui.Text(c, "Orientation", portrait ? "Landscape" : "Portrait");
            Ui.BackKeyAndQuickAccess(c);
            return canvas;
        }

        /// <summary>A spot: a mark with its Rf label; its anchor is the container's bottom edge.</summary>
        static GameObject SpotPrefab()
        {
            GameObject spot = Ui.Node("Spot", null, 30, 30);
            spot.AddComponent<Image>();
            RectTransform rt = (RectTransform)spot.transform;
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0);
            Ui.Text(spot.transform, "Label", "", 60, 30);
            spot.AddComponent<TLCSpot>();
            return spot;
        }
    }
}
