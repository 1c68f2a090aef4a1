/*
 * Toggles between the simple and advanced panels. After Swap exactly one is active, and the
 * caption names the mode the next press switches to.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMRSimpleAdvancedSwap : MonoBehaviour
{
    #region Fields
    public GameObject SimpleObject;
    public GameObject AdvancedObject;
    public Text Caption;
    #endregion

    public void Swap()
    {
        if (SimpleObject.activeSelf)
        {
            SimpleObject.SetActive(false);
            AdvancedObject.SetActive(true);
            Caption.text = "Simple";
        }
        else
        {
            SimpleObject.SetActive(true);
            AdvancedObject.SetActive(false);
            Caption.text = "Advanced";
        }
    }
}
