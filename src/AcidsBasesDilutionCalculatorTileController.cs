/*
 * Fills the main dilution calculator's input fields from one preset reagent tile when the tile is
 * clicked, then asks the main controller to recalculate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AcidsBasesDilutionCalculatorTileController : MonoBehaviour, IPointerClickHandler
{
    public AcidsBasesDilutionCalculatorController MainController;

    public string Name;
    public string Formula;
    public double Density;
    public double MolecularWeight;
    public double PercentageConcentration;

    public void OnPointerClick(PointerEventData eventData)
    {
        MainController.NameInputField.text = Name;
        MainController.FormulaInputField.text = Formula;
        // Each number is written with a unit suffix, so a density of 1.84 becomes "1.84 g/mL",
        // formatted in the current culture.
        MainController.DensityInputField.text = Density.ToString() + " g/mL";
        MainController.MolecularWeightInputField.text = MolecularWeight.ToString() + " g/mol";
        MainController.PercentageConcentrationInputField.text = PercentageConcentration.ToString() + " % w/w";
        // Runs only after all five fields are set, so the calculation sees the whole preset.
        MainController.Calculate();
    }
}
