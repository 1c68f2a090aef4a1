/*
 * Drives the CalibrationCurve scene through a Session by scripted commands ("click", "type",
 * "pick", "toggle" followed by a UI path) and checks the text that Show gives for an object.
 * Numbers go in through the virtual keyboard's key buttons and are closed by Accept or by an SI
 * prefix button, so each Enter fills whichever field's keyboard is open at that moment. Each test
 * opens its own Session in a using block. The tests that check what is kept call Restart, open the
 * scene again and read the list back. Some also assert that Host.Exceptions is empty, so any
 * exception recorded there during the run fails them.
 */
using System.IO;
using System.Linq;
using ChemPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CalibrationTests
    {
        /// <summary>
        /// Path prefixes for the curves, concentration and conversion panels. Each ends in a slash,
        /// so a child's name is appended directly.
        /// </summary>
        const string C = "Canvas/CurvesPanel/", R = "Canvas/ConcentrationPanel/", V = "Canvas/ConversionPanel/";

        static Session Open() => new Session().Open("CalibrationCurve");

        /// <summary>Types the number on the keyboard's keys, then Accept or the named prefix button.</summary>
        static void Enter(Session s, string number, string prefix = null) =>
            s.Run(number.Select(ch => "click Canvas/VirtualKeyboard/Panel/Keys/" + ch)
                .Append(prefix == null ? "click Canvas/VirtualKeyboard/Panel/Accept" : "click Canvas/SIPrefixKeyboard/Body/" + prefix).ToArray());

        /// <summary>
        /// The title is typed before AddCalibartionCurve is clicked, then two numbers follow. Per
        /// the asserts, Add(s, "Cu", "2", ".1") is listed as "Cu: 2x+0.1", so a is the slope and b
        /// the intercept. Each Enter clicks one key per character: ".1" clicks the keys "." and
        /// "1", then Accept.
        /// </summary>
        static void Add(Session s, string title, string a, string b)
        {
            s.Run("type " + C + "CC_Title_InputField " + title, "click " + C + "AddCalibartionCurve");
            Enter(s, a);
            Enter(s, b);
        }

        /// <summary>
        /// Only the first line of what Show returns is kept, so these asserts test that line alone.
        /// The tests that need the whole text call s.Show directly.
        /// </summary>
        static string Show(Session s, string path) => s.Show(path).Split('\n')[0];

        [Fact]
        public void AddedCurvesAreListedAndKeptWithTheChosenOneAtTheNextStart()
        {
            using var s = Open();
            Add(s, "Cu", "2", ".1");
            Add(s, "Fe", ".5", "0");
            // The last curve added, index 1, is the one selected, and its equation is the one
            // shown.
            Assert.Contains("[dropdown 1: Cu: 2x+0.1 | Fe: 0.5x+0]", Show(s, C + "CC_list_dropdown"));
            Assert.Contains("\"0.5x + 0\"", Show(s, C + "CalibrationCurveTextObject"));
            s.Run("pick " + C + "CC_list_dropdown 0");
            // The pick of index 0 must survive the restart. After reopening, the shown text
            // carries the "f(x) = " prefix, unlike the text right after an Add.
            s.Restart();
            s.Open("CalibrationCurve");
            Assert.Contains("[dropdown 0: Cu: 2x+0.1 | Fe: 0.5x+0]", Show(s, C + "CC_list_dropdown"));
            Assert.Contains("\"f(x) = 2x + 0.1\"", Show(s, C + "CalibrationCurveTextObject"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheReadoutAndTwoVolumesGiveTheConcentrationOnlyForADilution()
        {
            using var s = Open();
            Add(s, "Fe", ".5", "0");
            // The three Enters below fill the readout, the initial volume and the diluted volume,
            // in that order. Here the "initial" volume is the larger of the two.
            s.Run("click " + R + "InputGateSwitch");
            Enter(s, ".8");
            Enter(s, "10", "mili");
            Enter(s, "250", "micro");
            // 10 mL cannot be diluted into 250 uL: no result
            Assert.DoesNotContain("M", Show(s, R + "ResultTextObject"));
            // Clicking a field reopens its keyboard, so the volumes can be swapped into the right
            // order.
            s.Run("click " + R + "InitialVolumeTextObject");
            Enter(s, "250", "micro");
            s.Run("click " + R + "DilutedVolumeTextObject");
            Enter(s, "10", "mili");
            // The asserted value fits the curve applied to the readout, times diluted over initial
            // volume: 0.5 × 0.8 + 0 = 0.4, and 10 mL / 250 µL = 40, so 0.4 × 40 = 16 M.
            Assert.Contains("\"16 M\"", Show(s, R + "ResultTextObject"));
            // The same concentration must also appear on the conversion panel.
            Assert.Contains("\"16 M\"", Show(s, V + "ConcentrationTextObjext"));
            // Clicking the result changes its unit, so 16 M is shown as 16000 mM.
            s.Run("click " + R + "ResultTextObject");
            Assert.Contains("\"16000 mM\"", Show(s, R + "ResultTextObject"));
            s.Run("click " + R + "ReadoutTextObject");
            Enter(s, ".000039");
            // By the same rule, 0.5 × 0.000039 × 40 = 0.00078 M. That is 0.78 in mM, which is
            // below 1, so µM is chosen and gives 780.
            Assert.Contains("\"780 µM\"", Show(s, R + "ResultTextObject")); // the largest prefix that keeps it at 1 or more
        }

        [Fact]
        public void TheConversionComesFromTheMolecularWeightOrTheLoadingInMmolPerGram()
        {
            using var s = Open();
            s.Run("click " + V + "InputGateSwitch");
            Enter(s, "20", "mili");
            Enter(s, "10", "mili");
            Enter(s, "200", "mili");
            Enter(s, "200");
            // The asserted values fit 1 − (20 mM × 10 mL) / (200 mg / 200 g/mol) = 1 − 0.2 / 1 =
            // 80%.
            Assert.Contains("\"80%\"", Show(s, V + "ConversionTextObject"));
            // With the loading toggle on, the molecular-weight field takes a loading, and its
            // keyboard caption and field caption change to say so. For the same amounts, 200 mg ×
            // 2.5 mmol/g = 0.5 mmol, and 1 − 0.2 / 0.5 gives 60%.
            s.Run("toggle " + V + "LoadingToggle on", "click " + V + "MolecularWeightTextObject");
            Assert.Contains("\"Insert loading [mmol/g]\"", s.Show("Canvas/VirtualKeyboard/Panel/Caption"));
            Enter(s, "2.5");
            Assert.Contains("\"Solid loading:\"", Show(s, V + "MolecularWeightCaptionTextObject"));
            Assert.Contains("\"60%\"", Show(s, V + "ConversionTextObject"));
        }

        [Fact]
        public void RemoveWithNoCurveDoesNothingAndARemovalIsKeptOnlyWhenSaved()
        {
            using var s = Open();
            // With an empty list, removal must not throw.
            s.Run("click " + C + "RemoveCalibrationCurve");
            Assert.Empty(Host.Exceptions);
            Add(s, "Cu", "2", ".1");
            Add(s, "Fe", ".5", "0");
            // This removes the selected curve, Fe, the last one added. Cu is left, as index 0.
            s.Run("click " + C + "RemoveCalibrationCurve");
            Assert.Contains("[dropdown 0: Cu: 2x+0.1]", Show(s, C + "CC_list_dropdown"));
            Assert.Contains("\"2x + 0.1\"", Show(s, C + "CalibrationCurveTextObject"));
            // Load brings Fe back, so the Adds had already been kept while the removal had not.
            s.Run("click " + C + "Load");
            Assert.Contains("[dropdown 0: Cu: 2x+0.1 | Fe: 0.5x+0]", Show(s, C + "CC_list_dropdown"));
            // After Load, index 0 (Cu) is selected, so this removes Cu. Save keeps that removal,
            // and only Fe is listed after the restart.
            s.Run("click " + C + "RemoveCalibrationCurve", "click " + C + "Save");
            s.Restart();
            s.Open("CalibrationCurve");
            Assert.Contains("[dropdown 0: Fe: 0.5x+0]", Show(s, C + "CC_list_dropdown"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void RemovingTheFirstCurveMakesTheShownOneActiveAndNoneOnceTheListIsEmpty()
        {
            using var s = Open();
            Add(s, "Cu", "2", ".1");
            Add(s, "Fe", ".5", "0");
            // Removing Cu, at index 0, must leave Fe as the active curve. The 16 M asserted below
            // comes from Fe's 0.5x + 0.
            s.Run("pick " + C + "CC_list_dropdown 0", "click " + C + "RemoveCalibrationCurve", "click " + R + "InputGateSwitch");
            Enter(s, ".8");
            Enter(s, "250", "micro");
            Enter(s, "10", "mili");
            Assert.Contains("\"16 M\"", Show(s, R + "ResultTextObject"));
            // Removing the last curve leaves no active curve, so the prompt text is shown instead
            // of an equation.
            s.Run("click " + C + "RemoveCalibrationCurve");
            Assert.Contains("\"Select curve in settings panel\"", Show(s, C + "CalibrationCurveTextObject"));
        }

        [Fact]
        public void AVolumeGoesToTheFieldWhoseKeyboardIsOpenAfterAnotherWasClosed()
        {
            using var s = Open();
            // The reaction-volume keyboard is opened and closed before the initial-volume field is
            // opened. The entered value must reach only the initial volume, and the reaction
            // volume keeps its caption.
            s.Run("click " + V + "ReactionVolumeTextObject", "click Canvas/VirtualKeyboard/Panel/Close", "click " + R + "InitialVolumeTextObject");
            Enter(s, "250", "micro");
            Assert.Contains("\"250 µL\"", Show(s, R + "InitialVolumeTextObject"));
            Assert.Contains("\"Reaction volume\"", Show(s, V + "ReactionVolumeTextObject"));
        }

        [Fact]
        public void AfterTheFileIsDeletedOnlyTheNewCurveIsListedActiveAndKept()
        {
            using var s = Open();
            Add(s, "Cu", "2", ".1");
            Add(s, "Fe", ".5", "0");
            s.Run("click " + C + "DeleteListFile");
            // The whole Show text is searched here, since the "Add new curve" text need not be on
            // the first line.
            Assert.Contains("\"Add new curve\"", s.Show(C + "CC_list_dropdown"));
            Assert.Contains("\"Select curve in settings panel\"", Show(s, C + "CalibrationCurveTextObject"));
            Add(s, "Zn", "3", "1");
            Assert.Contains("[dropdown 0: Zn: 3x+1]", Show(s, C + "CC_list_dropdown"));
            Assert.Contains("\"3x + 1\"", Show(s, C + "CalibrationCurveTextObject"));
            s.Restart();
            s.Open("CalibrationCurve");
            Assert.Contains("[dropdown 0: Zn: 3x+1]", Show(s, C + "CC_list_dropdown"));
        }

        [Fact]
        public void ACurveAddedAfterAnUnreadableFileIsKept()
        {
            using var s = new Session();
            // The unreadable file is written before the scene is opened, so the scene starts from
            // it.
            File.WriteAllText(Path.Combine(s.DataPath, CalibrationCurveScene.CurvesFile), "not a save file");
            s.Open("CalibrationCurve");
            Add(s, "Zn", "3", "1");
            s.Restart();
            s.Open("CalibrationCurve");
            Assert.Contains("[dropdown 0: Zn: 3x+1]", Show(s, C + "CC_list_dropdown"));
        }
    }
}
