using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the user move the stream image by dragging it and resize it with two fingers. The flags
/// stay true until the drag ends, so TLCSpotSpawner places no spot on that release.
/// </summary>
public class TLCStreamController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool isDragged;
    public bool isResizing;

    RectTransform rectTransform;
    Canvas canvas;

    void OnEnable()
    {
        rectTransform = GetComponent<RectTransform>();
        canvas = GetComponentInParent<Canvas>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragged = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Input.touchCount == 2)
        {
            // Two fingers scale the image by the change of their distance, once a frame (on the
            // first finger's event).
            isResizing = true;
            Touch t0 = Input.GetTouch(0), t1 = Input.GetTouch(1);
            if (eventData.pointerId != t0.fingerId) return;
            float before = Vector2.Distance(t0.position - t0.deltaPosition, t1.position - t1.deltaPosition);
            if (before > 0) rectTransform.sizeDelta *= Vector2.Distance(t0.position, t1.position) / before;
            return;
        }
        // The screen delta in canvas units.
        rectTransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragged = isResizing = false;
    }
}
