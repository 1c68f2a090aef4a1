// Builder of the AcidsBases scene: the reagent calculator's five fields, its result text and
// Calculate button, a tile per common reagent (density g/mL, molar mass g/mol, % w/w), and the
// on-screen keyboard for the number fields.
using UnityEngine;
using UnityEngine.UI;

namespace ChemPlayer
{
    /// <summary>
    /// Builds the AcidsBases canvas: a Calculator node whose controller gets the five input fields,
    /// the Calculate button and the result text, a Reagents node with one tile per entry in
    /// Reagents, and the on-screen keyboard. Each tile is named after its reagent, shows its name
    /// and formula, and carries its values and a link to the calculator's controller.
    /// </summary>
    public static class AcidsBasesScene
    {
        /// <summary>
        /// The field order matches the tile's deconstruction below: name, formula, density, molar
        /// mass, percentage.
        /// </summary>
        static readonly (string name, string formula, double density, double mw, double percentage)[] Reagents =
        {
            ("Hydrochloric acid", "HCl", 1.19, 36.46, 37),
            ("Sulfuric acid", "H2SO4", 1.84, 98.08, 96),
            ("Nitric acid", "HNO3", 1.41, 63.01, 70),
            ("Acetic acid", "CH3COOH", 1.049, 60.05, 99.7),
            ("Phosphoric acid", "H3PO4", 1.685, 98.00, 85),
            ("Perchloric acid", "HClO4", 1.67, 100.46, 70),
            ("Ammonia", "NH3", 0.90, 17.03, 28),
        };

        public static void Build()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            Ui.Text(c, "Title", "Acids and Bases");

            GameObject calculator = Ui.Node("Calculator", c, 600, 400);
            Transform t = calculator.transform;
            // The controller sits on the Calculator node itself, and the Calculate button is bound
            // to it by method name.
            var controller = calculator.AddComponent<AcidsBasesDilutionCalculatorController>();
            controller.NameInputField = Ui.Input(t, "NameInputField", "name");
            controller.FormulaInputField = Ui.Input(t, "FormulaInputField", "formula");
            controller.DensityInputField = Ui.Input(t, "DensityInputField", "density g/mL");
            controller.MolecularWeightInputField = Ui.Input(t, "MolecularWeightInputField", "molar mass g/mol");
            controller.PercentageConcentrationInputField = Ui.Input(t, "PercentageConcentrationInputField", "% w/w");
            Ui.Button(t, "Calculate", "Calculate", Ui.M(controller, "Calculate"));
            // The result text is made after the button, so it follows the button among the
            // calculator's children.
            controller.ResultTextField = Ui.Text(t, "ResultTextField", "");
            // A tap on a number field opens the on-screen keyboard, whose Enter writes into it.
            foreach (InputField f in new[] { controller.DensityInputField, controller.MolecularWeightInputField, controller.PercentageConcentrationInputField })
                f.gameObject.AddComponent<VirtualKeyboardTrigger>();

            Transform reagents = Ui.Node("Reagents", c, 600, 600).transform;
            foreach (var r in Reagents)
            {
                // The tile's name is the reagent name, so a path such as Reagents/Ammonia reaches
                // it.
                GameObject tile = Ui.Node(r.name, reagents, 200, 60);
                Ui.Text(tile.transform, "Text", r.name + " " + r.formula);
                var tc = tile.AddComponent<AcidsBasesDilutionCalculatorTileController>();
                tc.MainController = controller;
                (tc.Name, tc.Formula, tc.Density, tc.MolecularWeight, tc.PercentageConcentration) = r;
            }
            // The keyboard is added after the calculator and the tiles, which makes it a later
            // child of the canvas.
            KeyboardBuilders.VirtualKeyboard(c);
            Ui.BackKeyAndQuickAccess(c);
        }
    }
}
