// Builder of the NMR spectrum viewer: the load button and parameters, the spectrum window with its
// trace, the crosshair and zoom area over it, the ppm axis with its label template, the vertical
// zoom slider and the reset button.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace ChemPlayer
{
    /// <summary>
    /// Builds the spectrum viewer. One NMRViewerController on the window is shared by the trace
    /// tile, the crosshair, the zoom controller and the axis labels.
    /// </summary>
    public static class NMRViewerScene
    {
        /// <summary>The spectrum window's size; its lower left corner is at screen (160, 220).</summary>
        public const float Width = 1600, Height = 640;

        /// <summary>
        /// The back key and quick access are added first, so every later sibling, the spectrum
        /// window included, draws above them.
        /// </summary>
        public static void Build()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            Ui.BackKeyAndQuickAccess(c);

            GameObject window = Ui.Node("SpectrumWindow", c, Width, Height);
            NMRViewerController controller = window.AddComponent<NMRViewerController>();
            controller.canvas = canvas.GetComponent<Canvas>();

            // The trace, the crosshair area and the axis count x from their left edge (pivot 0).
            GameObject tile = Stretched("SpectrumTile", window.transform);
            UILineRenderer line = tile.AddComponent<UILineRenderer>();
            // With RelativeSize, the UI Extensions line renderer reads its points as fractions of
            // its rectangle rather than as pixels.
            line.RelativeSize = true;
            NMRWindowTile windowTile = tile.AddComponent<NMRWindowTile>();
            windowTile.UILineRenderer = line;
            windowTile.ViewController = controller;
            controller.SpectrumTile = windowTile;
            controller.Spectrum = (RectTransform)tile.transform;

            GameObject area = Stretched("Crosshair", window.transform);
            NMRViewerCrosshair crosshair = area.AddComponent<NMRViewerCrosshair>();
            // Crosshair and zoom share one area object. The zoom controller works on the same line
            // renderer that draws the trace.
            NMRViewerZoomController zoom = area.AddComponent<NMRViewerZoomController>();
            crosshair.ViewController = zoom.ViewController = controller;
            crosshair.ZoomController = zoom;
            zoom.WindowTile = windowTile;
            zoom.UILineRenderer = line;
            UILineRenderer cross = Stretched("CrossHairLineRenderer", area.transform).AddComponent<UILineRenderer>();
            cross.RelativeSize = true;
            // LineList takes the points in pairs, each pair a separate segment, so the crosshair's
            // two lines are not joined.
            cross.LineList = true;
            crosshair.CrossHairLineRenderer = cross;
            crosshair.Label = (RectTransform)Ui.Text(area.transform, "Label", "", 120, 30).transform;
            // The two markers go into the canvas, not into the window area, and start hidden.
            crosshair.PointOne = Point("PointOne", c);
            crosshair.PointTwo = Point("PointTwo", c);

            GameObject axis = Ui.Node("HorizontalAxis", c, Width, 40);
            RectTransform axisRt = (RectTransform)axis.transform;
            axisRt.pivot = new Vector2(0, 0.5f);
            // A pivot of 0 on x makes anchoredPosition the axis's left end. x = -1600 / 2 = -800
            // is half the window width left of the anchor point, and y = -640 / 2 - 30 = -350 is
            // 30 below half the window height.
            axisRt.anchoredPosition = new Vector2(-Width / 2, -Height / 2 - 30);
            NMRViewerLabelConroller labels = axis.AddComponent<NMRViewerLabelConroller>();
            labels.ViewController = controller;
            labels.LabelTemplate = (RectTransform)Ui.Text(axis.transform, "LabelTemplate", "", 60, 30).transform;
            // The axis Transform serves as both HorizontalAxis and LabelHolder, and the template
            // label serves as the prefab for new labels.
            controller.HorizontalAxis = axis.transform;
            controller.LabelHolder = axisRt;
            controller.LabelPrefab = labels.LabelTemplate;

            // Vertical zoom from 0 to 2, starting at 0; each change calls ResizeHeight.
            Slider slider = Ui.Slider(c, "VerticalZoomSlider", 0, 2, 0, Ui.M(zoom, "ResizeHeight"));
            ((RectTransform)slider.transform).sizeDelta = new Vector2(20, Height);
            ((RectTransform)slider.transform).anchoredPosition = new Vector2(Width / 2 + 40, 0);
            zoom.VerticalZoomSlider = slider;

            Place(Ui.Button(c, "Reset", "Reset", Ui.M(zoom, "Reset")).gameObject, -300, 480);
            Place(Ui.Button(c, "LoadFile", "Load file", Ui.M(controller, "LoadFile")).gameObject, -500, 480);
            controller.DisplayedParameters = Ui.Text(c, "DisplayedParameters", "", 600, 120);
            Place(controller.DisplayedParameters.gameObject, 500, 440);
        }

        /// <summary>
        /// Anchors from 0 to 1, together with the zero size given to Ui.Node, make the node fill
        /// its parent exactly. A pivot of 0 puts its origin at the lower left corner.
        /// </summary>
        static GameObject Stretched(string name, Transform parent)
        {
            GameObject go = Ui.Node(name, parent, 0, 0);
            RectTransform rt = (RectTransform)go.transform;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.pivot = Vector2.zero;
            rt.anchoredPosition = Vector2.zero;
            return go;
        }

        static RectTransform Point(string name, Transform parent)
        {
            GameObject go = Ui.Image(parent, name, 20, 20).gameObject;
            go.SetActive(false);
            return (RectTransform)go.transform;
        }

        static void Place(GameObject go, float x, float y) => ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
    }
}
