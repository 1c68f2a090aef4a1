using UnityEngine;
using UnityEngine.UI.Extensions;

/// <summary>
/// The Graph window: shows x_points against y_points as one line. GraphInitializer sets the
/// points, then calls OnActive.
/// </summary>
public class GraphController : MonoBehaviour {

    public float[] x_points;
    public float[] y_points;

    public void OnActive() {

        // Points are paired by index; GraphInitializer has checked that both have the same length.
        Vector2[] points = new Vector2[x_points.Length];

        for (int i = 0; i < points.Length; i++) {
            points[i] = new Vector2(x_points[i], y_points[i]);
        }

        UILineRenderer line = GetComponentInChildren<UILineRenderer>();

        line.Points = points;

        // Forces the line renderer to rebuild its mesh with the new points.
        line.SetAllDirty();
    }
}
