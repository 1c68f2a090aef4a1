/*
 * Moves a RectTransform's pivot while keeping the rectangle in place within its parent.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIExtensions {
    public static void SetPivot(this RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null) return;

        Vector2 size = rectTransform.rect.size;
        Vector2 deltaPivot = rectTransform.pivot - pivot;
        Vector2 scale = rectTransform.localScale;
        // Example: width 100, scale 1, pivot x from 0.5 to 0 gives 50, so localPosition.x drops by
        // 50.
        Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x * scale.x, deltaPivot.y * size.y * scale.y);
        rectTransform.pivot = pivot;
        rectTransform.localPosition -= deltaPosition;
    }
}
