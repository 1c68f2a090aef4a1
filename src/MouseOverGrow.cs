/*
 * Highlights a UI element under the pointer. It doubles the element's size and its child text's
 * font size, changes its colour, and moves it to the last sibling so it draws above its siblings.
 * On exit it restores the size, font size, colour and sibling index saved in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MouseOverGrow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// The factor used for both size and font size, so a size of 40 by 20 grows to 80 by 40.
	/// </summary>
	float modifier = 2.0f;
	Vector2 orginal_size;
	Color32 HighlightedColor  = new Color32(30, 40, 45, 255);
	RectTransform rect; 
	public bool ApplyToChildText = true;
	Text childText;
	int childTextFontSize;
	Image image;
	Color originalColor;
	int childIndex;
	Transform parentTransform;

    void Start()
    {
		rect = GetComponent<RectTransform>();
		orginal_size = rect.sizeDelta;
		childText = GetComponentInChildren<Text> ();
		childTextFontSize = childText.fontSize;
		image = GetComponent<Image> ();
		originalColor = image.color;
		parentTransform = transform.parent;
		// Saved once, so a sibling order changed later by other code is reset to this index on
		// exit.
		childIndex = transform.GetSiblingIndex ();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        rect.sizeDelta = new Vector2(orginal_size.x * modifier, orginal_size.y * modifier);
        childText.fontSize = Mathf.RoundToInt (childTextFontSize * modifier);
		image.color = HighlightedColor;
		// The last sibling is drawn last, on top of the others under the same parent.
		transform.SetSiblingIndex (parentTransform.childCount - 1);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        rect.sizeDelta = orginal_size;
        childText.fontSize = childTextFontSize;
		image.color = originalColor;
		transform.SetSiblingIndex (childIndex);
    }
}
