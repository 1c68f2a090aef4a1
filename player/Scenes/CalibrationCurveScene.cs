// Builder of the calibration curve screen: the curves (title, list, add, remove, delete, save,
// load), the unknown concentration from a readout and two volumes, a reaction's conversion, and
// the on-screen keyboards that take the numbers.
using System;
using CalibrationCurvePanel;
using UnityEngine;
using UnityEngine.UI;

namespace ChemPlayer
{
    public static class CalibrationCurveScene
    {
        /// <summary>The file under persistentDataPath that holds the saved curves.</summary>
        public const string CurvesFile = "CalibrationCurves.dat";

        public static void Build()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            Ui.Text(c, "Title", "Calibration Curve");

            CalibrationCurveController cc = Ui.Node("CalibrationCurveController", c, 0, 0).AddComponent<CalibrationCurveController>();
            cc.CalibrationCurveFilename = CurvesFile;

            // The curves: a new one takes its title here and A and B through the keyboard.
            Transform curves = Ui.Node("CurvesPanel", c, 800, 300).transform;
            cc.CC_Title_InputField = Ui.Input(curves, "CC_Title_InputField", "Title of the new curve");
            cc.CC_list_dropdown = Ui.Dropdown(curves, "CC_list_dropdown", Ui.M(cc, "SetActiveCalibrationCurve"));
            cc.CalibrationCurveTextObject = Ui.Text(curves, "CalibrationCurveTextObject", "", 400);
            Ui.Button(curves, "AddCalibartionCurve", "Add", Ui.M(cc, "AddCalibartionCurve"));
            Ui.Button(curves, "RemoveCalibrationCurve", "Remove", Ui.M(cc, "RemoveCalibrationCurve"));
            Ui.Button(curves, "DeleteListFile", "Delete file", Ui.M(cc, "DeleteListFile"));
            Ui.Button(curves, "Save", "Save", Ui.M(cc, "SaveLoadInterface"), 0);
            Ui.Button(curves, "Load", "Load", Ui.M(cc, "SaveLoadInterface"), 1);

            // The unknown concentration: each value opens its keyboard; Calculate asks for the missing ones in turn.
            GameObject concentration = Ui.Node("ConcentrationPanel", c, 800, 300);
            cc.ConcentrationPanel = concentration;
            Transform p = concentration.transform;
            Ui.Button(p, "InputGateSwitch", "Calculate", Ui.M(cc, "InputGateSwitch"));
            cc.ReadoutTextObject = Field(p, "ReadoutTextObject", "Readout", Ui.M(cc, "SingleInputSwitch"), 0);
            cc.InitialVolumeTextObject = Field(p, "InitialVolumeTextObject", "Aliquot volume", Ui.M(cc, "SingleInputSwitch"), 1);
            cc.DilutedVolumeTextObject = Field(p, "DilutedVolumeTextObject", "Diluted volume", Ui.M(cc, "SingleInputSwitch"), 2);
            cc.ResultTextObject = Field(p, "ResultTextObject", "", Ui.M(cc, "RecalculateResultBasedOnUserInput"));

            // The conversion of a reaction: volume, starting material, molecular weight or loading, concentration.
            Transform r = Ui.Node("ConversionPanel", c, 800, 400).transform;
            CalibrationCurveConversion conv = r.gameObject.AddComponent<CalibrationCurveConversion>();
            conv.CCC_instance = cc;
            Ui.Button(r, "InputGateSwitch", "Calculate", Ui.M(conv, "InputGateSwitch"));
            conv.ReactionVolumeTextObject = Field(r, "ReactionVolumeTextObject", "Reaction volume", Ui.M(conv, "SingleInputSwitchManual"), 0);
            conv.ReactionStartingMaterialTextObject = Field(r, "ReactionStartingMaterialTextObject", "Starting material", Ui.M(conv, "SingleInputSwitchManual"), 1);
            conv.MolecularWeightCaptionTextObject = Ui.Text(r, "MolecularWeightCaptionTextObject", "Molecular Weight:");
            conv.MolecularWeightTextObject = Field(r, "MolecularWeightTextObject", "", Ui.M(conv, "SingleInputSwitchManual"), 2);
            conv.ConcentrationTextObjext = Field(r, "ConcentrationTextObjext", "Concentration", Ui.M(conv, "SingleInputSwitchManual"), 4);
            conv.ConversionTextObject = Ui.Text(r, "ConversionTextObject", "");
            // One of the two is on: the molecular weight toggle's value picks the mode.
            ToggleGroup group = r.gameObject.AddComponent<ToggleGroup>();
            conv.MolecularWeightToggle = Ui.Toggle(r, "MolecularWeightToggle", conv.MolecularWeightCaption, true, Ui.M(conv, "SetToggle"));
            conv.LoadingToggle = Ui.Toggle(r, "LoadingToggle", conv.LoadingCaption, false);
            conv.MolecularWeightToggle.group = conv.LoadingToggle.group = group;

            // The keyboards come last in the canvas, drawn over the panels.
            cc.VKinstance = KeyboardBuilders.VirtualKeyboard(c);
            conv.SIK_instance = cc.SIKinstance = KeyboardBuilders.SIPrefixKeyboard(c, cc.VKinstance);
            Ui.BackKeyAndQuickAccess(c);
        }

        /// <summary>A text that shows a value and opens its input when tapped.</summary>
        static Text Field(Transform parent, string name, string text, Delegate call, params object[] args)
        {
            Text t = Ui.Text(parent, name, text);
            t.gameObject.AddComponent<Button>().onClick.AddPersistentListener(call, args);
            return t;
        }
    }
}
