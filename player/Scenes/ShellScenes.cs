// Builders of the app's shell: the start-up scene, the welcome screen, and the message window prefab.
using UnityEngine;
using UnityEngine.UI;

namespace ChemPlayer
{
    public static class ShellScenes
    {
        /// <summary>Seconds that the start-up screen waits before the welcome screen.</summary>
        public const float StartDelay = 3f;

        public static void Initialization()
        {
            GameObject canvas = Ui.Canvas();
            Ui.Text(canvas.transform, "Title", "Loading...");
            new GameObject("ApplicationInitalizationController").AddComponent<ApplicationInitalizationController>().NextSceneLoadDelayTimer = StartDelay;
            new GameObject("Managers").AddComponent<IdleController>();
        }

        /// <summary>Scene names and the captions of their welcome buttons.</summary>
        public static readonly (string scene, string caption)[] Screens =
        {
            ("PeriodicTable", "Periodic Table"), ("IsotopicDistribution", "Isotopic Distribution"),
            ("ChemicalConversions", "Conversions"), ("AcidsBases", "Acids and Bases"),
            ("CalibrationCurve", "Calibration Curve"), ("NMRImpurities", "NMR Impurities"),
            ("NMRViewer", "NMR Viewer"), ("TLCReader", "TLC Reader"), ("TLCStains", "TLC Stains"),
            ("ImageExamples", "Image Examples"),
        };

        public static void WelcomeScreen()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            Ui.Text(c, "Title", "Welcome");
            LoadLevel loader = canvas.AddComponent<LoadLevel>();
            Transform screens = Ui.Node("Screens", c, 1600, 600).transform;
            foreach (var (scene, caption) in Screens)
                Ui.Button(screens, scene, caption, Ui.M(loader, "LoadLvl"), scene);
            Ui.Button(c, "Quit", "Quit").gameObject.AddComponent<ApplicationShutdownController>();
        }

        /// <summary>A screen whose scripts are not in the build yet: its canvas, title and back key.</summary>
        public static void Placeholder(string title)
        {
            GameObject canvas = Ui.Canvas();
            Ui.Text(canvas.transform, "Title", title);
            Ui.BackKey(canvas.transform);
        }

        /// <summary>"ModalWindow/ModalWindow": a canvas whose child 0 holds the controller.</summary>
        public static GameObject ModalWindowPrefab()
        {
            GameObject canvas = Ui.Canvas("ModalWindow");
            GameObject window = Ui.Node("Window", canvas.transform, 800, 400);
            ModalWindowController mw = window.AddComponent<ModalWindowController>();
            GameObject iconFrame = Ui.Node("IconFrame", window.transform, 100, 100);
            mw.Icon = Ui.Image(iconFrame.transform, "Icon");
            mw.MessageTextObject = Ui.Text(window.transform, "Message", "", 700, 200);
            mw.ButtonsContainer = Ui.Node("Buttons", window.transform, 700, 60);
            mw.ButtonPrefab = Host.BuildAsset(() => Ui.Button(null, "Button", "").gameObject);
            return canvas;
        }
    }
}
