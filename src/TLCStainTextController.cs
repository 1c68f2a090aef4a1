/*
 * Opens a virtual keyboard on click and turns the number entered into a recipe scale: entering 25
 * where value is 10 sets a 2.5 modifier and redraws the recipe.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using VKeyboard;

public class TLCStainTextController : MonoBehaviour, IPointerClickHandler
{
    public static TLCStainsController TLCSinstance;
    public float value;

    public void OnPointerClick(PointerEventData eventData)
    {
        VirtualKeyboard.OpenVirtualKeyboard(GetModifier);
    }

    public void GetModifier(float newValue)
    {
        TLCSinstance.RecipeValuesModifier = newValue / value;
        TLCSinstance.DisplayUpdatedRecipe();
    }
}
