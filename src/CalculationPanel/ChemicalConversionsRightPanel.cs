/*
 * Right-panel input selector. A click makes ButtonNum the active input, shows that input's suffix
 * on the input-type button, takes this button's child text as the keyboard caption, refreshes the
 * input-type button sets, and fires the left animator's Resize trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CalculationPanel
{
    public class ChemicalConversionsRightPanel : MonoBehaviour, IPointerClickHandler
    {
        public int ButtonNum;
        public Text ButtonText;
        CalculationController.InputList activeInput;
        private Button _button;
        private Text _text;
        CalculationController _ccinstance;
        public Color ActiveColor = new Color(1 / 255f, 77 / 255f, 84 / 255f, 255 / 255f),
            HighlightedColor = Color.grey, NormalColor = Color.white;

        void Start()
        {
            _button = this.GetComponent<Button>();
            _text = this.GetComponentInChildren<Text>();
            // Cached in Start; CalculationController assigns the instance in Awake.
            _ccinstance = CalculationController.CalculationControllerInstance;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            SetActiveInput(ButtonNum);
            _ccinstance.LeftButtonsAnimator.SetTrigger("Resize");
        }

        public void SetActiveInput(int activeInput)
        {
            var buttonZeroText = _ccinstance.InputTypeZeroButtonText;
            // Expects 1–3. The value is cast to InputList and, minus one, indexes the suffix
            // array, so 0 would throw IndexOutOfRangeException.
            CalculationController.ActiveInput = (CalculationController.InputList)activeInput;
            buttonZeroText.text = CalculationController._calculationSuffixesArray[activeInput - 1];
            CalculationController.Caption = _text.text;
            CalculationController.SetInputTypeButtons();
        }
    }
}
