/*
 * Handles clicks on a periodic table cell whose GameObject name is its atomic number. The number
 * picks the element from the shared table, which is added to the formula in calculation mode and
 * shown in the information window otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MolecularData
{
    public class ElementPressed : MonoBehaviour, IPointerClickHandler
    {
        PeriodicTable _instance;

        public void OnPointerClick(PointerEventData eventData)
        {
            if( _instance == null )
            {
                _instance = PeriodicTable.PtInstance;
            }

            int atomicNumber;
            // A name such as "6" selects Elements[5]; any non-numeric name ignores the click.
            if( !int.TryParse( name, out atomicNumber) )
            {
                return;
            }

            if(_instance.CalculationModeOn)
            {
                if (_instance.FormulaText.text == "Formula")
                {
                    _instance.FormulaText.text = string.Empty;
                }
                _instance.AddElement(_instance.Elements[atomicNumber - 1]);
            }
            else
            {
                ElementInformationWindow.Open(_instance.Elements[atomicNumber-1]);
            }
        }
    }
}
