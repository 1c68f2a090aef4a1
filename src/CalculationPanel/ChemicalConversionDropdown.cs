/*
 * On click, makes its serialized calculation current, returns to input one and reapplies suffixes
 * and labels. Clean runs last, so the new layout starts with empty values.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CalculationPanel
{
    public class ChemicalConversionDropdown : MonoBehaviour, IPointerClickHandler
    {
        [Header("Chemical Conversion Dropdown")]
        public CalculationController.Calculations SelectCalculation;

        public void OnPointerClick(PointerEventData eventData)
        {
            CalculationController.CurrentCalculation = SelectCalculation;
            CalculationController.ActiveInput = CalculationController.InputList.InputOne;
            CalculationController.SetCalculationSuffixArray();
            CalculationController.CalculationControllerInstance.Clean();
        }
    }
}
