/*
 * Draws a reduced overview of the whole spectrum once data is loaded. On DataLoaded it thins
 * DataPoints with DouglasPeucker, rescales x to 0..1 and hands the result to its line renderer;
 * DataPoints is overwritten in place, and NMRViewerZoomController.Reset reuses that stored result.
 */
using SpinWorks;
using UnityEngine.UI.Extensions;
using UnityEngine;
using System.Linq;

public class NMRWindowTile : MonoBehaviour {


    private float width;
    private float height;

    public Vector2[] DataPoints;

    public UILineRenderer UILineRenderer;

    public NMRViewerController ViewController;

    private float epsilon_step = 100f;

    // Use this for initialization
    void Start() {

        if (UILineRenderer == null) {

            UILineRenderer = GetComponent<UILineRenderer>();
        }

        NMRViewerController.DataLoaded += OnDataLoaded;



        Rect current_rect = GetComponent<RectTransform>().rect;

        width = current_rect.width;
        height = current_rect.height;

    }


    private void DrawLines() {

        if(DataPoints.Length == 0) {

            return;
        }

        float max_y = DataPoints.Max((Vector2 vector) => {

            return vector.y;

        });
     
 

        float epsilon = .000001f;

        int i = 0;

        // At most 11 passes run, the first with epsilon 1e-6 and the rest with 1e-3, stopping once
        // the count fits NumberOfScreenDataPoints.
        while (DataPoints.Length > ViewController.NumberOfScreenDataPoints) {

            DataPoints = DataPoints.DouglasPeucker(0, DataPoints.Length - 1, epsilon);

            epsilon = .001f;

            i++;

            if(i > 10) {
                break;
            }
        }

        float max_x = DataPoints.Max((Vector2 vector) => {

            return vector.x;

        });

        float delta_x = max_x - DataPoints.Min((Vector2 vector) => {

            return vector.x;

        });

        // The largest x maps to 0 and the smallest to 1, so x runs right to left; e.g. x spanning
        // 0..5000 puts 1000 at 0.8.
        DataPoints = DataPoints.Select((Vector2 vector) => {

            vector.x = (max_x - vector.x) / delta_x;

            return vector;

        }).ToArray();


        UILineRenderer.Points = DataPoints;

        // SetAllDirty asks the UI to rebuild the line from the new points.
        UILineRenderer.SetAllDirty();
    }


    void OnDestroy() {
        NMRViewerController.DataLoaded -= OnDataLoaded;
    }

    private void OnDataLoaded() {

        if (DataPoints.Length == 0) {

            return;
        }



        DrawLines();
    }

}
