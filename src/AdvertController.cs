/*
 * Opens a web link from the UI, reports a missing connection or a failed open in a modal message,
 * and can remove its own GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AdvertController : MonoBehaviour
{
    string _url;

    string StoredUrl { get => _url; set => _url = value; }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void Open(string url = null)
    {

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ModalWindowInitializer.ShowMessage("Error. Check internet connection.");
            return;
        }

        // A null or empty argument falls back to the stored address, so a button can call Open()
        // with no parameter.
        if (url == null || url == string.Empty)
        {
            url = StoredUrl;
        }

        try
        {
            Application.OpenURL(url);
        }
        catch (System.Exception e)
        {
            ModalWindowInitializer.ShowMessage($"Failed to open the website, please quote this error:\n{e.Message}", null, 5);
        }
    }
}
