/*
 * A marked spot that finds its label among its children on enable and deletes itself when clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TLCSpot : MonoBehaviour, IPointerClickHandler {

    public Text Label;

    public void OnPointerClick(PointerEventData eventData)
    {
        Destroy(this.gameObject);
    }

    private void OnEnable()
    {
        Label = GetComponentInChildren<Text>();
    }
}
