// The build list (scene index and name, each with the builder that makes the scene) and the
// prefabs that the scripts load by path with Resources.Load.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChemPlayer
{
    public static class Game
    {
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>
        {
            ("Initialization", ShellScenes.Initialization),
            ("WelcomeScreen", ShellScenes.WelcomeScreen),
            ("PeriodicTable", PeriodicTableScene.Build),
            ("IsotopicDistribution", IsotopicDistributionScene.Build),
            ("ChemicalConversions", () => ShellScenes.Placeholder("Conversions")),
            ("AcidsBases", () => ShellScenes.Placeholder("Acids and Bases")),
            ("CalibrationCurve", CalibrationCurveScene.Build),
            ("NMRImpurities", () => ShellScenes.Placeholder("NMR Impurities")),
            ("NMRViewer", () => ShellScenes.Placeholder("NMR Viewer")),
            ("TLCReader", () => ShellScenes.Placeholder("TLC Reader")),
            ("TLCStains", () => ShellScenes.Placeholder("TLC Stains")),
            ("ImageExamples", ImageExamplesScene.Build),
        };

        public static void RegisterPrefabs()
        {
            Host.RegisterPrefab("ModalWindow/ModalWindow", ShellScenes.ModalWindowPrefab);
            Host.RegisterPrefab("Graph/Graph", IsotopicDistributionScene.GraphPrefab);
            Host.RegisterPrefab("NoteCanvas/NoteCanvas", ShellScenes.NoteCanvasPrefab);
            Host.RegisterPrefab("PopUpHelper/PopUpHelper", ShellScenes.PopUpHelperPrefab);
            Host.RegisterPrefab("AndroidFileBrowser/AFBPanel", FileBrowserPrefab.Build);
        }
    }
}
