/*
 * Places a spot where a single-finger press was released over the spot area. Nothing is placed
 * while the stream is being dragged or resized or while a line is being moved.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TLCSpotSpawner : MonoBehaviour, IPointerUpHandler, IPointerDownHandler 
{
    public GameObject TLCSpotPrefab;
    public Transform TLCSpotContainer;

    float RfValue;

    bool isDragged;

    private TLCStreamController StreamControllerInstance;
	void Start () {
        StreamControllerInstance = FindObjectOfType<TLCStreamController>();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // prevent the spawning process while the user is dragging the stream 
        if (StreamControllerInstance.isDragged) return;
        if (TLCReaderLineHandler.isBeingDragged) return;
        // A second touch means a multi-finger gesture, so nothing is placed.
        if (Input.touchCount > 1) return;
        if (StreamControllerInstance.isResizing) return;

        GameObject instantiatedSpot = Instantiate(TLCSpotPrefab, TLCSpotContainer);
        instantiatedSpot.transform.position = eventData.pressPosition;
        instantiatedSpot.GetComponent<RectTransform>().localScale = Vector3.one;

        // The label shows the spot's anchored y over the container height, so y 150 in a 300-high
        // container reads 0.50.
        float rfValue = (instantiatedSpot.GetComponent<RectTransform>().anchoredPosition.y / TLCSpotContainer.GetComponent<RectTransform>().rect.height);
        instantiatedSpot.GetComponent<TLCSpot>().Label.text = rfValue.ToString("F");
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
