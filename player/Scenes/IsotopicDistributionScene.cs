// Builders of the isotopic distribution screen: the scene (element tiles, digits and the formula
// buttons), its graph window asset, and the "Graph/Graph" prefab that GraphInitializer loads.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace ChemPlayer
{
    public static class IsotopicDistributionScene
    {
        /// <summary>Number of element tiles: one per element of the element data, named by atomic number.</summary>
        public const int ElementCount = 118;

        public static void Build()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            Ui.Text(c, "Title", "Isotopic Distribution");
            // GraphInitializer (static) finds this canvas and puts the Graph window under it.
            IsotopicDistributionController controller = canvas.AddComponent<IsotopicDistributionController>();
            controller.MolecularFormulaTextObject = Ui.Text(c, "MolecularFormulaTextObject", "Formula", 600, 40);
            controller.MolecularWeightTextObject = Ui.Text(c, "MolecularWeightTextObject", "Molecular Weight", 600, 40);
            controller.GraphCanvas = Host.BuildAsset(GraphCanvas);

            // Each tile shows its symbol once started (IsotopicDistributionElementPressed.Start).
            Transform elements = Ui.Node("Elements", c, 1800, 600).transform;
            for (int z = 1; z <= ElementCount; z++)
            {
                GameObject tile = Ui.Node(z.ToString(), elements, 60, 60);
                Ui.Text(tile.transform, "Symbol", "", 60, 60);
                tile.AddComponent<IsotopicDistributionElementPressed>();
            }

            Transform numbers = Ui.Node("Numbers", c, 800, 40).transform;
            for (int d = 0; d <= 9; d++)
                Ui.Button(numbers, d.ToString(), d.ToString(), Ui.M(controller, "UpdateElementsCount"), d);

            Transform buttons = Ui.Node("Buttons", c, 800, 40).transform;
            Ui.Button(buttons, "RemoveLastItem", "Remove", Ui.M(controller, "RemoveLastItem"));
            Ui.Button(buttons, "Clean", "Clean", Ui.M(controller, "Clean"));
            Ui.Button(buttons, "CalculateMolecularWeight", "Calculate", Ui.M(controller, "CalculateMolecularWeight"));
            Ui.Button(buttons, "GenerateGraph", "Generate Graph", Ui.M(controller, "GenerateGraph"));
            Ui.BackKeyAndQuickAccess(c);
        }

        /// <summary>The graph window that GenerateGraph instantiates: peaks in a horizontal scroll, and the report.</summary>
        static GameObject GraphCanvas()
        {
            GameObject canvas = Ui.Canvas("GraphCanvas");
            Transform c = canvas.transform;
            IsotopicDistributionGraphController graph = canvas.AddComponent<IsotopicDistributionGraphController>();
            graph.Caption = Ui.Text(c, "Caption", "", 600, 50);

            GameObject scroll = Ui.Node("ScrollRect", c, 1200, 500);
            graph.ScrollRect = scroll.AddComponent<ScrollRect>();
            GameObject viewport = Ui.Node("Viewport", scroll.transform, 1200, 500);
            graph.ResultsHolder = Ui.Node("ResultsHolder", viewport.transform, 1200, 500).transform;
            graph.Scrollbar = Ui.Node("Scrollbar", scroll.transform, 1200, 20).AddComponent<Scrollbar>();
            graph.ScrollRect.viewport = (RectTransform)viewport.transform;
            graph.ScrollRect.content = (RectTransform)graph.ResultsHolder;
            graph.ScrollRect.horizontalScrollbar = graph.Scrollbar;

            // A bar whose height is the peak's share of the holder, with its "mass - %" label.
            graph.Peak = Host.BuildAsset(() =>
            {
                GameObject peak = Ui.Node("Peak", null, 10, 100);
                Ui.Text(peak.transform, "Label", "", 150, 30);
                return peak;
            }).transform;

            graph.ReportText = Ui.Text(c, "ReportText", "", 400, 400);
            Ui.Button(c, "Close", "Close", Ui.M(graph, "Close"));
            return canvas;
        }

        /// <summary>"Graph/Graph": the window whose GraphController shows x/y points as one line.</summary>
        public static GameObject GraphPrefab()
        {
            GameObject graph = Ui.Node("Graph", null, 800, 400);
            graph.AddComponent<GraphController>();
            graph.AddComponent<UILineRenderer>();
            return graph;
        }
    }
}
