/*
 * Switches between the landscape and portrait canvases on click. It stops the shared camera
 * stream, hides the active canvas, sets the matching screen orientation and shows the other
 * canvas, whose controller then re-runs its enable setup.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TLCReaderOrientationController : MonoBehaviour, IPointerClickHandler
{
    public GameObject LandscapeCanvas;
    public GameObject PortraitCanvas;

    public void OnPointerClick(PointerEventData eventData)
    {
        WebCamTexture wct = TLCReaderController.webCamTexture;
        if (wct.isPlaying)
            wct.Stop();

        if (LandscapeCanvas.activeSelf)
        {
            LandscapeCanvas.SetActive(false);
            Screen.orientation = ScreenOrientation.Portrait;
            PortraitCanvas.SetActive(true);
        }
        else
        {
            PortraitCanvas.SetActive(false);
            Screen.orientation = ScreenOrientation.LandscapeRight;
            LandscapeCanvas.SetActive(true);
        }
    }
}
