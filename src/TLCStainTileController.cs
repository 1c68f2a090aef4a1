/*
 * Selects a stain when its tile is clicked. It records the tile's index, resets the recipe
 * modifier to 1, copies the stain's use and comments into the input fields, and shows the recipe
 * chosen by the tile's sibling position, which is separate from index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TLCStainTileController : MonoBehaviour, IPointerClickHandler
{

    public TLCStainsController TLCStainsControllerInstance;
    public int index;

    public Text textObject;

    public void OnPointerClick(PointerEventData eventData)
    {
        TLCStain instanceToDisplay = TLCStainsControllerInstance.TLCStains[index];
        TLCStainsControllerInstance.CurrentTLCStainIndex = index;
        TLCStainsControllerInstance.RecipeValuesModifier = 1;
        TLCStainsControllerInstance.UsedForInputFieldObject.text = instanceToDisplay.Use;
        TLCStainsControllerInstance.CommentsInputFieldObject.text = instanceToDisplay.Comments;
        TLCStainsControllerInstance.DisplayRecipe(transform.GetSiblingIndex());
    }
}
