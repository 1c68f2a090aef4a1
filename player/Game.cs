// The build list (scene index and name, each with the builder that makes the scene) and the
// prefabs that the scripts load by path with Resources.Load.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChemPlayer
{
    /// <summary>
    /// Lists the scenes the player can load, each as a name with its builder, and maps each prefab
    /// path to the builder that makes that prefab. Player.Start passes Scenes to Host.SetBuildList
    /// unless it is given another list, then calls RegisterPrefabs before scene 0 loads.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// A scene's place in this list is its build index, so Initialization is the scene 0 that
        /// Player.Start loads, and moving an entry renumbers every entry after it.
        /// </summary>
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>
        {
            ("Initialization", ShellScenes.Initialization),
            ("WelcomeScreen", ShellScenes.WelcomeScreen),
            ("PeriodicTable", PeriodicTableScene.Build),
            ("IsotopicDistribution", IsotopicDistributionScene.Build),
            ("ChemicalConversions", ChemicalConversionsScene.Build),
            ("AcidsBases", AcidsBasesScene.Build),
            ("CalibrationCurve", CalibrationCurveScene.Build),
            ("NMRImpurities", NMRImpuritiesScene.Build),
            ("NMRViewer", NMRViewerScene.Build),
            ("TLCReader", TLCReaderScene.Build),
            ("TLCStains", TLCStainsScene.Build),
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
