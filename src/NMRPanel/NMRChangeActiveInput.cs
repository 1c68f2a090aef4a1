/*
 * Click handler that makes its input field the panel's active field and tints it; Update restores
 * the colour captured in Start whenever another field has become active, so only the active field
 * stays tinted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace NMRPanel
{
    public class NMRChangeActiveInput : MonoBehaviour, IPointerClickHandler
    {
        public  InputField ActivateThisInputField;

        Color originalColour;

        public Color ActivatedColour;

        void Start()
        {
            originalColour = ActivateThisInputField.image.color;
        }

        void Update()
        {
            if (ActivateThisInputField != NMRPanel.ActiveInputField)
            {
                // The colour is compared first so it is only written when it differs.
                if (ActivateThisInputField.image.color != originalColour) ActivateThisInputField.image.color = originalColour;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!ActivateThisInputField)
            {
                return;
            }

            NMRPanel.ActiveInputField = ActivateThisInputField;

            ActivateThisInputField.image.color = ActivatedColour;
        }
    }
}
