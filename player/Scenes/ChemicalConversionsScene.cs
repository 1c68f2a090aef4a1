// Builder of the ChemicalConversions scene: the calculation list, the input-type (prefix) buttons,
// the right-panel input buttons, the inputs with their labels and the result, with the controller,
// and the on-screen keyboard that the prefix buttons open.
using System.Collections.Generic;
using CalculationPanel;
using UnityEngine;
using UnityEngine.UI;
using Calc = CalculationPanel.CalculationController.Calculations;
using K = CalculationPanel.ChemicalConversionsKInputs.Ktype;

namespace ChemPlayer
{
    /// <summary>
    /// Builds the conversions canvas around one CalculationController, which receives the parts it
    /// drives as fields: the unit suffix list, the prefix buttons' animator and first label, three
    /// labelled inputs with the result row, and the right-panel button labels. The calculation list
    /// is a column of texts, each carrying the calculation it selects. Each prefix button carries
    /// its prefix kind and tag, and each right-panel button passes its input field to
    /// SetActiveInputField. The helpers below each build one repeated piece and return the part
    /// that the controller keeps.
    /// </summary>
    public static class ChemicalConversionsScene
    {
        /// <summary>
        /// Each label is both the name and the shown text of its list entry, so
        /// ChemicalConversionDropdown/Dilution reaches the dilution entry.
        /// </summary>
        static readonly (string label, Calc calculation)[] Items =
        {
            ("Density", Calc.Density), ("Mass from density", Calc.DensityToMass), ("Volume from density", Calc.DensityToVolume),
            ("Molar concentration", Calc.MolarConcentration), ("% concentration", Calc.PercentrageConcetration),
            ("Dilution", Calc.DilutionCalculator), ("Volume from mass and conc.", Calc.VolumeFromMassAndConcentration),
            ("Mass from volume and conc.", Calc.MassFromVolumeAndConcentration), ("% to molar", Calc.PercentageToMolar),
            ("Molar to %", Calc.MolarToPercentage),
        };

        public static void Build()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            Ui.Text(c, "Title", "Conversions");
            // A zero-size node that only carries the controller.
            CalculationController cc = Ui.Node("CalculationController", c, 0, 0).AddComponent<CalculationController>();
            // the suffix list that SetCalculationSuffixArray indexes: 0 g, 1 L, 3 M, 4 %, 5 g/mL, 6 g/mol
            cc.Suffixes = new List<string> { "g", "L", "mol", "M", "%", "g/mL", "g/mol", "" };

            Transform list = Ui.Node("ChemicalConversionDropdown", c, 400, 600).transform;
            foreach (var (label, calculation) in Items)
                Ui.Text(list, label, label).gameObject.AddComponent<ChemicalConversionDropdown>().SelectCalculation = calculation;

            // Button zero shows the unit and takes no prefix; then milli, micro, nano; the last child
            // is shown instead of the prefix buttons for units without prefixes.
            GameObject left = Ui.Node("LeftButtons", c, 200, 400);
            // The animator gets a single state named Resize with no behaviours.
            cc.LeftButtonsAnimator = left.AddComponent<Animator>();
            cc.LeftButtonsAnimator.states.Add(("Resize", new StateMachineBehaviour[0]));
            // Only the zero button's label is kept on the controller; its tag and its label start
            // empty.
            cc.InputTypeZeroButtonText = KButton(left.transform, "InputTypeZeroButton", K.one, "", "");
            // Each prefix button uses the same symbol as its tag and as its label.
            KButton(left.transform, "Mili", K.mili, "m", "m");
            KButton(left.transform, "Micro", K.micro, "µ", "µ");
            KButton(left.transform, "Nano", K.nano, "n", "n");
            Ui.Text(left.transform, "NoPrefix", "no prefix");

            Transform inputs = Ui.Node("Inputs", c, 600, 400).transform;
            // The first two groups keep only their field, and their label goes straight into the
            // controller through the out parameter; only the third also keeps its node, as
            // ResultGroupThree.
            cc.FirstInputField = InputGroup(inputs, "InputOne", 1, out cc.FirstTextField).Item2;
            cc.SecondInputField = InputGroup(inputs, "InputTwo", 2, out cc.SecondTextField).Item2;
            (cc.ResultGroupThree, cc.ThirdInputField) = InputGroup(inputs, "InputThree", 3, out cc.ThirdTextField);
            // The result row sits inside Inputs with its own text and field.
            Transform result = Ui.Node("Result", inputs, 600, 40).transform;
            cc.ResultTextField = Ui.Text(result, "ResultTextField", "result");
            cc.ResultInputField = Ui.Input(result, "ResultInputField");

            Transform right = Ui.Node("ChemicalConversionsRightPanel", c, 200, 400).transform;
            cc.ButtonOneTextField = RightButton(right, "ButtonOne", 1, cc, cc.FirstInputField);
            cc.ButtonTwoTextField = RightButton(right, "ButtonTwo", 2, cc, cc.SecondInputField);
            // Unlike the first two, the third right button sits in its own node, which the
            // controller keeps as RightGroupButtonThreeGroup.
            cc.RightGroupButtonThreeGroup = Ui.Node("ButtonThreeGroup", right, 200, 40);
            cc.ButtonThreeTextField = RightButton(cc.RightGroupButtonThreeGroup.transform, "ButtonThree", 3, cc, cc.ThirdInputField);

            Ui.Button(c, "UpdateResult", "Result prefix", Ui.M(cc, "UpdateResult"));
            Ui.Button(c, "Clean", "Clean", Ui.M(cc, "Clean"));
            KeyboardBuilders.VirtualKeyboard(c);
            Ui.BackKeyAndQuickAccess(c);
        }

        static Text KButton(Transform parent, string name, K k, string kTag, string label)
        {
            GameObject go = Ui.Node(name, parent, 120, 40);
            ChemicalConversionsKInputs input = go.AddComponent<ChemicalConversionsKInputs>();
            input.ThisK = k;
            input.KTag = kTag;
            // The returned label is a 120 by 40 child named Text.
            return Ui.Text(go.transform, "Text", label, 120, 40);
        }

        /// <summary>A label (highlighted while its input is the active one) and its field.</summary>
        static (GameObject, InputField) InputGroup(Transform parent, string name, int number, out Text label)
        {
            GameObject group = Ui.Node(name, parent, 600, 40);
            label = Ui.Text(group.transform, "Label", "");
            InputField field = Ui.Input(group.transform, "InputField");
            // The panel sits on the label and is given its group number, 1 to 3, and the field's
            // text component.
            ChemicalConversionsResultGroupPanel panel = label.gameObject.AddComponent<ChemicalConversionsResultGroupPanel>();
            panel.TextNumber = number;
            panel.AdditionalTextField = field.textComponent;
            return (group, field);
        }

        static Text RightButton(Transform parent, string name, int number, CalculationController cc, InputField field)
        {
            // The button starts with an empty caption and passes its field as the argument of
            // SetActiveInputField.
            Button b = Ui.Button(parent, name, "", Ui.M(cc, "SetActiveInputField"), field);
            ChemicalConversionsRightPanel panel = b.gameObject.AddComponent<ChemicalConversionsRightPanel>();
            panel.ButtonNum = number;
            // GetComponentInChildren also searches the button itself, so this is the first Text on
            // the button or beneath it.
            panel.ButtonText = b.GetComponentInChildren<Text>();
            return panel.ButtonText;
        }
    }
}
