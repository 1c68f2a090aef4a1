/*
 * Highlights a label while its input is active. FixedUpdate compares ActiveInput's number with
 * TextNumber and recolors this Text and AdditionalTextField only when the state flips. Awake sets
 * only this Text to the inactive color, so the additional field keeps its own color until the
 * first flip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CalculationPanel
{
    public class ChemicalConversionsResultGroupPanel : MonoBehaviour
    {
        public int TextNumber;
        private Text _text;
        public Color ActiveColor = Color.white, InactiveColor = Color.gray;
        public Text AdditionalTextField;

        void Awake()
        {
            _text = this.GetComponent<Text>();
            _text.color = InactiveColor;
        }

        void FixedUpdate()
        {
            if ((int)CalculationController.ActiveInput == TextNumber && _text.color != ActiveColor)
            {
                _text.color = ActiveColor;
                AdditionalTextField.color = ActiveColor;
            }
            else if ((int)CalculationController.ActiveInput != TextNumber && _text.color == ActiveColor)
            {
                _text.color = InactiveColor;
                AdditionalTextField.color = InactiveColor;
            }
        }
    }
}
