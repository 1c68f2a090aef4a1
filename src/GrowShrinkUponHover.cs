/*
 * Scales a UI element up by a set percentage while the pointer is over it and restores the
 * remembered scale when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GrowShrinkUponHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	Vector2 originalScale;
	public float percentage_inrease;

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Captured on every enter so that exit returns to the scale the element had just before
		// the hover.
		originalScale = gameObject.GetComponent<RectTransform>().localScale;
		// Adds the percentage of the current scale, e.g. 20 turns a scale of 1 into 1.2.
		gameObject.GetComponent<RectTransform>().localScale = originalScale + originalScale * percentage_inrease/100;
	}
    public void OnPointerExit(PointerEventData eventData)
    {
    	gameObject.GetComponent<RectTransform>().localScale = originalScale;
    }
}
