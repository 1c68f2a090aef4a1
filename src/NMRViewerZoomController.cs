/*
 * Turns a horizontal drag over the spectrum into a narrower index window, and scales the spectrum
 * tile vertically from a slider. Zoom cuts the current startIndex..stopIndex span in proportion to
 * where the drag starts and ends, slices those points from ViewController.DataPoints, thins them
 * with DouglasPeucker, rescales x to 0..1 for the line renderer, then stores the indices back on
 * ViewController. Reset and the DataLoaded handler both restore the full span
 * 0..DataPoints.Length, which Zoom relies on.
 */
using SpinWorks;
using UnityEngine.UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;


using MathNet.Numerics.IntegralTransforms;
using MathNet.Numerics;
using LitJson;












public class NMRViewerZoomController : MonoBehaviour {

    private Vector2 startPosition;
    private Vector2 stopPosition;

    private int startIndex;
    /// <summary>
    /// Stays -1 until the first DataLoaded; the handler and Reset set it to DataPoints.Length, one
    /// past the last point.
    /// </summary>
    private int stopIndex = -1;

    /// <summary>
    /// Drags shorter than this fraction of the panel width are ignored.
    /// </summary>
    private float minimumDeltaX = 0.1f;
    private float minimumDeltaY = 0.1f;

    private float width;
    private float height;

    public NMRViewerController ViewController;
    public NMRWindowTile WindowTile;

    public UnityEngine.UI.Extensions.UILineRenderer UILineRenderer;

    public Slider VerticalZoomSlider;

    private RectTransform rect_t;

    float verticalZoomStep = 2;

    float verticalMaximumExpDelta = 2;
    float verticalMinimumExpDelta = 0.5f;

    RectTransform tile;

    void Start () {
        if(ViewController == null) {
            ViewController = FindObjectOfType<NMRViewerController>();
        }

        if(WindowTile == null) {
            WindowTile = FindObjectOfType<NMRWindowTile>();
        }

        if (UILineRenderer == null) {

            throw new NullReferenceException(String.Format("{0} object is missing UILineRenderer reference!", gameObject.name));
        }

        if (VerticalZoomSlider == null) {

            throw new NullReferenceException(String.Format("{0} object is missing VerticalZoomSlider reference!", gameObject.name));
        }

        rect_t = GetComponent<RectTransform>();

        tile =  ViewController.SpectrumTile.GetComponent<RectTransform>();


        NMRViewerController.DataLoaded += OnDataLoaded;
        

        // Read once here; Zoom divides drag positions by this width.
        width = rect_t.rect.width;
        height = rect_t.rect.height;
    }
    
    public void Zoom(Vector2 startPosition, Vector2 stopPosition) {

        if(ViewController.DataWasLoaded == false) {

            return;
        }


        // Example: width 800 and a 60-pixel drag give 0.075, which is at most 0.1, so nothing
        // happens.
        float delta_value = (stopPosition.x - startPosition.x) / width;

        if(Math.Abs(delta_value) <= minimumDeltaX) {
            delta_value = 0;
        }

        if(delta_value == 0) {

            return;

        }


        // Swapping makes a right-to-left drag zoom the same way as a left-to-right one.
        if (startPosition.x > stopPosition.x) {

            Vector2 temp = stopPosition;

            stopPosition = startPosition;

            startPosition = temp;

        }






        this.startPosition = startPosition;

        this.stopPosition = stopPosition;

        // Zooms compound: each one cuts the current span, not the full data.
        int delta = stopIndex - startIndex;






        // The offsets are the drag ends' fractions of the current span. Example: span 0..16384,
        // width 1000 and a drag from 250 to 750 give 4096 off each side, so the new span is
        // 4096..12288; the left offset is truncated and the right one rounded up.
        float offset_left = delta * (float)Math.Round(startPosition.x / width, 5);
        float offset_right = delta * (float)Math.Round((width - stopPosition.x) / width, 5);


        startIndex = startIndex + (int)offset_left;

        stopIndex = stopIndex - (int)Math.Ceiling(offset_right);


        Vector2[] sliced_points = ViewController.DataPoints.Slice(startIndex, stopIndex);

        float epsilon = .00001f;

        int i = 0;

        // At most 31 passes run, the first with epsilon 1e-5 and the rest with 1e-3, stopping
        // early once the count fits NumberOfScreenDataPoints.
        while (sliced_points.Length > ViewController.NumberOfScreenDataPoints) {

            sliced_points = sliced_points.DouglasPeucker(0, sliced_points.Length - 1, epsilon);

            epsilon = .001f;

            i++;

            if(i > 30) {
                break;
            }
        }

        float max_x = sliced_points[0].x;

        // x is rescaled so the first sliced point maps to 0 and the last to 1; e.g. x from 5000
        // down to 3000 gives delta 2000, and 4000 maps to 0.5.
        float delta_x = sliced_points[0].x - sliced_points[sliced_points.Length - 1].x;

        sliced_points = sliced_points.Select((Vector2 vector) => {

            vector.x = (max_x - vector.x) / delta_x;

            return vector;

        }).ToArray();


        UILineRenderer.Points = sliced_points;

        // The indices are stored before OnDataZoomed is called, so anything it triggers that reads
        // MinIndexPos or MaxIndexPos sees the new window.
        ViewController.MinIndexPos = startIndex;

        ViewController.MaxIndexPos = stopIndex;

        ViewController.OnDataZoomed();


    }

    public void ResizeHeight() {


        // The slider value is an exponent: 0 gives scale 1, 1 gives about 2.72, and negative
        // values shrink the tile.
        tile.localScale = new Vector2(1, Mathf.Exp(VerticalZoomSlider.value));

    }

    public void Reset() {


        if (ViewController.DataWasLoaded == false) {

            return;
        }

        ViewController.MinIndexPos = startIndex = 0;
        ViewController.MaxIndexPos = stopIndex = ViewController.DataPoints.Length;

        // Reuses the reduced, rescaled points that NMRWindowTile keeps in its DataPoints.
        WindowTile.UILineRenderer.Points = WindowTile.DataPoints;

        VerticalZoomSlider.value = 0;

        ViewController.OnResetView();

    }


    void OnDestroy() {
        NMRViewerController.DataLoaded -= OnDataLoaded;
    }

    private void OnDataLoaded() {

        startIndex = 0;
        stopIndex = ViewController.DataPoints.Length;
    }

}
