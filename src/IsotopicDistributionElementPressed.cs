/*
 * Element button: its GameObject name is parsed as a 1-based index into the controller's Elements,
 * used to label the button with the symbol and, on click, to add that element to the formula.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IsotopicDistributionElementPressed : MonoBehaviour, IPointerClickHandler
{
    IsotopicDistributionController instance;

    void Start()
    {
        instance = IsotopicDistributionController.Instance;

        GetComponentInChildren<Text>().text = instance.Elements[int.Parse(name) - 1].Symbol;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        instance.AddElement(instance.Elements[int.Parse(name) - 1]);
    }
}
