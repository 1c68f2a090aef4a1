// Builder of the PeriodicTable scene: the table's tiles, the formula and weight texts with their
// buttons (calculation mode), the element information panel (information mode), the mode buttons
// and the scale slider.
using MolecularData;
using UnityEngine;
using UnityEngine.UI;

namespace ChemPlayer
{
    /// <summary>
    /// Builds the periodic table scene onto one PeriodicTable component on the canvas, which every
    /// button here calls into.
    /// </summary>
    public static class PeriodicTableScene
    {
        public static void Build()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            PeriodicTable pt = canvas.AddComponent<PeriodicTable>();
            pt.FormulaText = Ui.Text(c, "FormulaText", "Formula", 600);
            pt.MolecularWeightText = Ui.Text(c, "MolecularWeightText", "Molecular Weight", 600);

            // Tiles named by atomic number, in that order: PeriodicTable.Start writes symbol i
            // into text i of the group.
            pt.ImageGroupObject = Ui.Image(c, "ElementsGroup", 1800, 700);
            pt.ElementsGroup = pt.ImageGroupObject.transform;
            // Makes 118 tiles, numbered 1 to 118. Each gets ElementPressed and a Symbol text that
            // starts empty.
            for (int z = 1; z <= 118; z++)
            {
                GameObject tile = Ui.Image(pt.ElementsGroup, z.ToString(), 90, 90).gameObject;
                tile.AddComponent<ElementPressed>();
                Ui.Text(tile.transform, "Symbol", "", 90, 90);
            }

            pt.MolecularWeightButtons = Ui.Image(c, "MolecularWeightButtons", 1800, 100);
            Transform buttons = pt.MolecularWeightButtons.transform;
            // Digit buttons pass their digit to AddNumber as an int.
            for (int n = 0; n <= 9; n++) Ui.Button(buttons, n.ToString(), n.ToString(), Ui.M(pt, "AddNumber"), n);
            // Each of these buttons is named and captioned by the PeriodicTable method it calls.
            foreach (string m in new[] { "CalculateMolecularWeight", "RemoveLast", "Clean", "AddOne", "ChangeColor" })
                Ui.Button(buttons, m, m, Ui.M(pt, m));

            // Both mode buttons call CalculationModeController: true for calculation mode, false
            // for information mode.
            Ui.Button(c, "CalculationMode", "Calculation Mode", Ui.M(pt, "CalculationModeController"), true);
            Ui.Button(c, "InformationMode", "Information Mode", Ui.M(pt, "CalculationModeController"), false);
            // Scale slider from 0.5 to 1, starting at 0.98; each change calls
            // UpdateElementsGroupScale.
            pt.ScaleSlider = Ui.Slider(c, "ScaleSlider", 0.5f, 1f, 0.98f, Ui.M(pt, "UpdateElementsGroupScale"));

            pt.InformationModePanel = Ui.Node("InformationModePanel", c, 600, 400);
            Transform p = pt.InformationModePanel.transform;
            // ElementPreview holds the panel's six texts, which start with captions such as
            // "Name", and its Clean button calls into it.
            ElementPreview preview = pt.InformationModePanel.AddComponent<ElementPreview>();
            preview.ElementName = Ui.Text(p, "ElementName", "Name");
            preview.ElementSymbol = Ui.Text(p, "ElementSymbol", "Symbol");
            preview.ElementAtomicNumber = Ui.Text(p, "ElementAtomicNumber", "Atomic Number");
            preview.ElementAtomicWeight = Ui.Text(p, "ElementAtomicWeight", "Atomic Weight");
            preview.ElementElectronegativity = Ui.Text(p, "ElementElectronegativity", "Electronegativity");
            preview.ElementOxidationStates = Ui.Text(p, "ElementOxidationStates", "Oxidation States");
            Ui.Button(p, "Clean", "Clean", Ui.M(preview, "Clean"));

            Ui.BackKeyAndQuickAccess(c);
        }
    }
}
