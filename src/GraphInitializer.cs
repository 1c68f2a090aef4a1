/*
 * Shows a graph for paired x and y arrays by finding or creating one graph object under the
 * scene's Canvas and handing both arrays to its GraphController before calling OnActive. Unequal
 * lengths, no Canvas or no Graph/Graph resource each log a message and stop before anything
 * changes.
 */
using UnityEngine;

public static class GraphInitializer {
    public static Canvas Canvas;
    public static GameObject Graph;

    public static void CreateGraph(float[] x_points, float[] y_points) {
        if (x_points.Length != y_points.Length) {
            Debug.Log("GraphInitializer: CreateGraph -> both arrays need to have same length.");
            return;
        }
        Canvas = MonoBehaviour.FindObjectOfType<Canvas>();
        if (!Canvas) {
            Debug.Log("GraphInitializer: CreateGraph -> you need to have an active Canvas object in the scene");
            return;
        }
        if (!Resources.Load("Graph/Graph")) {
            Debug.Log("GraphInitializer: CreateGraph -> Graph prefab is missing from Resource/Graph folder");
            return;
        }
        GraphController graphRef = (GraphController)MonoBehaviour.FindObjectOfType(typeof(GraphController));
        if (Graph == null) {
            // Prefers the cached object, then an existing controller's object, then a new prefab
            // copy parented to the Canvas.
            Graph = graphRef == null ? (GameObject)MonoBehaviour.Instantiate(Resources.Load("Graph/Graph"), Canvas.transform) : graphRef.gameObject;
        }
        if (!Graph.activeSelf) { Graph.SetActive(true); }
        GraphController gc = Graph.GetComponent<GraphController>();
        gc.x_points = x_points;
        gc.y_points = y_points;
        gc.OnActive();
    }
}
