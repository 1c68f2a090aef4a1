/*
 * Prefix-factor buttons for the calculation panel. Start turns the chosen Ktype into a factor (1,
 * 1E-3, 1E-6 or 1E-9). A click stores that factor as K1, K2 or K3 for the active input, builds the
 * unit tag, and opens the virtual keyboard with SetTempValue as its callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using VKeyboard;

namespace CalculationPanel
{
    public class ChemicalConversionsKInputs : MonoBehaviour, IPointerClickHandler
    {
        public enum Ktype { one, mili, micro, nano };
        public Ktype ThisK;
        private decimal ThisKValue;
        public string KTag;
        public decimal KValue;
        #region K_singles
        static readonly decimal K_one = 1, K_mili = 1E-3m, K_micro = 1E-6m, K_nano = 1E-9m;
        #endregion

        void Start()
        {
            switch (ThisK)
            {
                case Ktype.one:
                    ThisKValue = K_one;
                    break;
                case Ktype.mili:
                    ThisKValue = K_mili;
                    break;
                case Ktype.micro:
                    ThisKValue = K_micro;
                    break;
                case Ktype.nano:
                    ThisKValue = K_nano;
                    break;
                default:
                    ThisKValue = K_one;
                    break;
            }
        }

        public void SetKValues()
        {
            switch (CalculationController.ActiveInput)
            {
                case CalculationController.InputList.InputOne:
                    CalculationController.K1 = ThisKValue;
                    break;
                case CalculationController.InputList.InputTwo:
                    CalculationController.K2 = ThisKValue;
                    break;
                case CalculationController.InputList.InputThree:
                    CalculationController.K3 = ThisKValue;
                    break;
                default:
                    break;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // No keyboard opens until an input field has been chosen.
            if (CalculationController.ActiveInputField == null)
                return;

            SetKValues();
            // The tag is this button's prefix text plus the active input's unit suffix; for
            // example, InputTwo reads suffix slot 1. SetTempValue later shows the tag in brackets
            // after the number.
            CalculationController.KTag = KTag + CalculationController._calculationSuffixesArray[(int)CalculationController.ActiveInput - 1];
            VirtualKeyboard.OpenVirtualKeyboard(CalculationController.SetTempValue, CalculationController.Caption + " [" + CalculationController.KTag + "]");
        }
    }
}
