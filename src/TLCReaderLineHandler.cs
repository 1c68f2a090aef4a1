/*
 * Lets the top and bottom lines of the reader be dragged vertically by moving their anchors. On
 * release it re-fits the spot area between the lines and rescales every spot and its label. The
 * static isBeingDragged flag is set on pointer down and cleared on pointer up, so the spot spawner
 * ignores that release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TLCReaderLineHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// only for the lines and sub-lines    
    /// </summary>
    public bool isTopLine;
    public static bool isBeingDragged = false;

    public Transform TopLine;
    public Transform BottomLine;
    public RectTransform SpotsSpawner;
    public RectTransform SpotsContainer;

    /// <summary>
    /// Screen y limits taken from the lines when this is enabled; they are not updated as the lines
    /// move.
    /// </summary>
    float maxY;
    float minY;
    float adjustmentFactor;

    RectTransform rectTransform;

    void OnEnable()
    {
        maxY = TopLine.position.y;
        minY = BottomLine.position.y;
        // Integer division: a 1920-pixel-high screen gives a 96-pixel gap that the lines must keep
        // between them.
        adjustmentFactor = Screen.height / 20;
        rectTransform = GetComponent<RectTransform>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.position.y >= maxY || eventData.position.y <= minY) return;
        if (!isTopLine) { if (eventData.position.y >= TopLine.position.y - adjustmentFactor) return; }
        if (isTopLine) { if (eventData.position.y <= BottomLine.position.y + adjustmentFactor) return; }
        // Both anchors move by the pointer delta as a share of screen height, so a 96-pixel drag
        // on a 1920-pixel screen shifts them by 0.05.
        rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x, rectTransform.anchorMax.y + (eventData.delta.y / Screen.height));
        rectTransform.anchorMin = new Vector2(rectTransform.anchorMin.x, rectTransform.anchorMin.y + (eventData.delta.y / Screen.height));
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.position.y >= maxY || eventData.position.y <= minY) return;
        if (!isTopLine) { if (eventData.position.y >= TopLine.position.y - adjustmentFactor) return; }
        if (isTopLine) { if (eventData.position.y <= BottomLine.position.y + adjustmentFactor) return; }
        rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x, rectTransform.anchorMax.y + (eventData.delta.y / Screen.height));
        rectTransform.anchorMin = new Vector2(rectTransform.anchorMin.x, rectTransform.anchorMin.y + (eventData.delta.y / Screen.height));
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isBeingDragged = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        float prevHeight = SpotsContainer.GetComponent<RectTransform>().rect.height;
        SpotsSpawner.anchorMax = SpotsContainer.anchorMax = TopLine.GetComponent<RectTransform>().anchorMax;
        SpotsSpawner.anchorMin = SpotsContainer.anchorMin = BottomLine.GetComponent<RectTransform>().anchorMin;

        for (int i = 0, count = SpotsContainer.childCount; i < count; i++)
        {
            Transform t = SpotsContainer.GetChild(i);
            RectTransform rt = t.GetComponent<RectTransform>();
            // Keeps each spot at the same fraction of the span. A spot at y 100 in a 400-high area
            // moves to 125 when the area becomes 500, and its label reads 0.25.
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, (rt.anchoredPosition.y * SpotsContainer.rect.height / prevHeight));
            float rf = (rt.anchoredPosition.y / SpotsContainer.rect.height);
            t.GetComponent<TLCSpot>().Label.text = rf.ToString("F");
        }
        isBeingDragged = false;
    }
}
