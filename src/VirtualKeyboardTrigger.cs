/*
 * Clicking this object makes it the keyboard's text receiver and opens the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VirtualKeyboardTrigger : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        VKeyboard.VirtualKeyboard.SetTextReceiver(gameObject);
    }
}
