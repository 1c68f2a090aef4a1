/*
 * Opens the browser panel from a Resources prefab on a canvas and hands the picked file back
 * through static fields. Both constructors reset ReturnPath, FileParentFolder and hasReturnValue,
 * stretch the panel over the canvas, initialize the browser and start StallClosure on the owner. A
 * file click or Close in the browser fills the fields, sets hasReturnValue and destroys
 * ModalWindow, which ends the coroutine.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Start here to open the browser
/// </summary>
public class AndroidFileBrowserOpener{
    /// <summary>
    /// Static, so only one browser's result is held at a time, and a new opener clears the last
    /// one.
    /// </summary>
    public static string ReturnPath;
    public static string FileParentFolder;
    public static bool hasReturnValue;

    public static GameObject ModalWindow { get; protected set; }
    public Coroutine coroutine { get; protected set; }

    public AndroidFileBrowserOpener(MonoBehaviour owner, Canvas canvas, string startDirectory=null) {
        ReturnPath = null;
        FileParentFolder = null;
        hasReturnValue = false;
        Object panelPrefab = Resources.Load("AndroidFileBrowser/AFBPanel");
        GameObject panelGO = Object.Instantiate(panelPrefab, canvas.transform, canvas.transform) as GameObject;
        panelGO.transform.localScale = Vector3.one;
        RectTransform panelTransform = panelGO.GetComponent<RectTransform>();
        panelTransform.anchoredPosition = Vector2.zero;
        panelTransform.offsetMax = Vector2.one;
        panelTransform.offsetMin = Vector2.zero;
        ModalWindow = panelGO;
        AndroidFileBrowser fileBrowser = panelGO.GetComponent<AndroidFileBrowser>();
        fileBrowser.Initialize(startDirectory);
        // The coroutine ends once a file is picked or the browser is closed; owner can yield on
        // it to wait.
        coroutine=owner.StartCoroutine(StallClosure());
    }

    /// <summary>
    /// The filter is set on the browser before Initialize, because Initialize builds the first
    /// listing with it.
    /// </summary>
    public AndroidFileBrowserOpener(MonoBehaviour owner, Canvas canvas, AndroidFileBrowser.ConditionalNaming useThisConditionalNaming, string nameMustContain, string startDirectory = null)
    {
        ReturnPath = null;
        FileParentFolder = null;
        hasReturnValue = false;
        Object panelPrefab = Resources.Load("AndroidFileBrowser/AFBPanel");
        GameObject panelGO = Object.Instantiate(panelPrefab, canvas.transform, canvas.transform) as GameObject;
        panelGO.transform.localScale = Vector3.one;
        RectTransform panelTransform = panelGO.GetComponent<RectTransform>();
        panelTransform.anchoredPosition = Vector2.zero;
        panelTransform.offsetMax = Vector2.one;
        panelTransform.offsetMin = Vector2.zero;
        ModalWindow = panelGO;
        AndroidFileBrowser fileBrowser = panelGO.GetComponent<AndroidFileBrowser>();
        //files we expect to retrieve.
        fileBrowser.UseConditional = useThisConditionalNaming;
        fileBrowser.NamingConditionString = nameMustContain;
        fileBrowser.Initialize(startDirectory);
        coroutine = owner.StartCoroutine(StallClosure());
    }

    private IEnumerator StallClosure()
    {
        // WaitUntil checks the flag once per frame.
        yield return new WaitUntil(() => hasReturnValue);
        
    }

}
