/*
 * Each click on this UI element spawns a new copy of the assigned advert canvas.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AdvertWindowInitializer : MonoBehaviour, IPointerClickHandler
{
    public Canvas AdvertCanvas;

    public void OnPointerClick(PointerEventData eventData)
    {
        Canvas c = Instantiate(AdvertCanvas);
    }


}
