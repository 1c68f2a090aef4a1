using UnityEngine;
using UnityEngine.UI;
using ChemicalCalculations;

/// <summary>
/// The acid/base reagent calculator: a reagent's molar concentration from its density, molar mass
/// and % w/w. Each number is read from the text before its unit suffix (" g/mL", " g/mol",
/// " % w/w"), as the tiles write them.
/// </summary>
public class AcidsBasesDilutionCalculatorController : MonoBehaviour
{
    public InputField NameInputField, FormulaInputField, DensityInputField, MolecularWeightInputField, PercentageConcentrationInputField;
    public Text ResultTextField;

    private const int RoundSignificantDigits = 3;

    public void Calculate()
    {
        decimal density, molecularWeight, percentage, result;
        ResultTextField.text = string.Empty;

        if (!ReadNumber(DensityInputField, "density", out density)
            || !ReadNumber(MolecularWeightInputField, "molecular weight", out molecularWeight)
            || !ReadNumber(PercentageConcentrationInputField, "% concentration", out percentage))
            return;

        if (!Concentration.MolarFromPercentage(percentage, density, molecularWeight, out result))
        {
            ModalWindowInitializer.ShowMessage("Error - check if the values are correct.");
            return;
        }

        ResultTextField.text = MathFunc.RoundToDigits(result, RoundSignificantDigits).ToString("G29") + " M";
    }

    /// <summary>
    /// The number before the first space: "1.19 g/mL" gives 1.19.
    /// </summary>
    private static bool ReadNumber(InputField field, string name, out decimal value)
    {
        if (decimal.TryParse(field.text.Split(' ')[0], out value))
            return true;

        ModalWindowInitializer.ShowMessage("<color='yellow'>First provide the " + name + " as a number</color>", null, 3);
        return false;
    }
}
