/*
 * Drives the TLC reader screen, which shows either the live camera stream or a still image on a
 * RawImage and applies filters to the still. A still comes from capturing the stream (Play pressed
 * while running) or from a file picked in an Android file browser; either way snappedTexture and
 * unmodifiedTexture start as the same texture. Grayscale and negative replace snappedTexture, so
 * they stack, while contrast only changes what is shown. Release destroys filtered textures once
 * nothing refers to them.
 */
using UnityEngine.UI;
using UnityEngine;
using FeatureDetection;
using System.IO;
using System.Collections;

public class TLCReaderController : MonoBehaviour
{

    /// <summary>
    /// Two Canvas instances exist on the TLC Reader scene.
    /// One on the landscape orientation and the other
    /// on the portrait orientation. You need to enable
    /// (on the editor) one Canvas (GameObject) and then
    /// enable this flag to initialize the scene with
    /// desirable components (Raw Image, buttons, sliders...)
    /// on Awake() function
    /// </summary>
    public bool PortraitOrientation;

    /// <summary>
    /// Created on first enable and shared by both orientation canvases and the orientation toggle.
    /// </summary>
    public static WebCamTexture webCamTexture;
    public RawImage StreamObject;
    /// <summary>
    /// Size and rotation of the image rect captured at enable; Play restores them when switching
    /// back to the stream.
    /// </summary>
    Vector2 defaultSize;
    Quaternion defaultRotation;
    RectTransform StreamObjectRect;
    public Text errorMessage;
    public Button GreyB, NegB, ResetB;
    public Slider ContrastSlider;
    public Text SliderHandlerText;
    public Text HelpText;

    // saves the texture after applying specific operations
    Texture2D snappedTexture;
    Texture2D unmodifiedTexture;

    [Header("Lines and spots")]
    public RectTransform SpotsContainer;
    public RectTransform SpotsSpawner;
    public RectTransform TopLine;
    public RectTransform BottomLIne;

    void OnEnable()
    {
        if (webCamTexture == null) webCamTexture = new WebCamTexture();
        if (webCamTexture.isPlaying)
            webCamTexture.Stop();

        StreamObjectRect = StreamObject.GetComponent<RectTransform>();
        defaultRotation = StreamObjectRect.rotation;
        defaultSize = StreamObjectRect.sizeDelta;
        SetDefaultCameraFolder();
        // The camera's stream is no Texture2D; a photo or capture shown is kept.
        if (StreamObject.texture is Texture2D) snappedTexture = (Texture2D)StreamObject.texture;

        // Stretches the spot area vertically between the top and bottom lines, so spot positions
        // are measured within that span.
        SpotsSpawner.anchorMax = SpotsContainer.anchorMax = TopLine.anchorMax;
        SpotsSpawner.anchorMin = SpotsContainer.anchorMin = BottomLIne.anchorMin;
    }

    /// <summary>
    /// Acts only while the folder setting is still persistentDataPath, switching it to the first of
    /// two Android camera folders that exists. A folder chosen earlier is left alone.
    /// </summary>
    private void SetDefaultCameraFolder()
    {
        if (ChemAidSettings.TLCReaderDefaultFileFolder == Application.persistentDataPath)
        {
            if (Directory.Exists("/storage/emulated/0/DCIM/Camera"))
                ChemAidSettings.TLCReaderDefaultFileFolder = "/storage/emulated/0/DCIM/Camera";
            else if (Directory.Exists("/storage/sdcard0/DCIM/Camera"))
                ChemAidSettings.TLCReaderDefaultFileFolder = "/storage/sdcard0/DCIM/Camera";
        }
    }

    public void LoadFile()
    {
        StartCoroutine(GetPath(GetComponentInParent<Canvas>()));
    }

    /// <summary>
    /// Waits for the browser coroutine, then reads the picked path from a static field. On null or
    /// empty it shows an error and stops; otherwise it remembers the file's folder as the next
    /// starting folder.
    /// </summary>
    IEnumerator GetPath(Canvas canvas)
    {
        AndroidFileBrowserOpener fb = new AndroidFileBrowserOpener(this, canvas, ChemAidSettings.TLCReaderDefaultFileFolder);
        yield return fb.coroutine;

        string path = AndroidFileBrowserOpener.ReturnPath;
        if (path == null || path == string.Empty)
        {
            ModalWindowInitializer.ShowMessage("TLCReader -> Error while accessing image.");
            yield break;
        }

        ChemAidSettings.TLCReaderDefaultFileFolder = AndroidFileBrowserOpener.FileParentFolder;
        DisplaySavedPhoto(path);
    }

    private void DisplaySavedPhoto(string path)
    {
        byte[] bytes = File.ReadAllBytes(path);
        // The 2x2 size is temporary, because LoadImage resizes the texture to the image. If
        // LoadImage returns false, nothing on screen changes.
        Texture2D texture = new Texture2D(2, 2);

        if (texture.LoadImage(bytes))
        {
            // Rotation is reset before rotating, since Rotate adds to the current angle and
            // repeated loads would otherwise pile up turns.
            StreamObjectRect.rotation = defaultRotation;
            // The photo replaces the stream, so the next Play starts the camera again.
            webCamTexture.Stop();
            HelpText.text = string.Empty;
            GreyB.interactable = NegB.interactable = ResetB.interactable = ContrastSlider.interactable = true;
            snappedTexture = unmodifiedTexture = texture;
            if (!PortraitOrientation)
            {
                StreamObjectRect.sizeDelta = new Vector2(texture.width, texture.height);
                StreamObject.texture = texture;
                StreamObjectRect.Rotate(new Vector3(0, 0, 180));
            }
            else
            {
                StreamObjectRect.sizeDelta = new Vector2(texture.width, texture.height);
                StreamObjectRect.Rotate(new Vector3(0, 0, 90));
                StreamObject.texture = texture;
            }
        }
    }

    /// <summary>
    /// Works as a toggle. When the stream is stopped it restores the default layout and starts the
    /// stream; when the stream is running it captures a frame.
    /// </summary>
    public void Play()
    {
        if (!webCamTexture.isPlaying)
        {
            HelpText.text = string.Empty;
            if (StreamObjectRect.sizeDelta != defaultSize)
            {
                StreamObjectRect.sizeDelta = defaultSize;
            }
            if (StreamObjectRect.rotation != defaultRotation)
            {
                StreamObjectRect.rotation = defaultRotation;
            }
            webCamTexture.Play();
            StreamObject.texture = webCamTexture;
        }
        else
        {
            StartCoroutine(TakePicture());
        }
    }

    IEnumerator TakePicture()
    {
        yield return new WaitForEndOfFrame();

        Texture2D texture = new Texture2D(webCamTexture.width, webCamTexture.height, TextureFormat.RGBA32, false);
        texture.SetPixels(webCamTexture.GetPixels());
        texture.Apply();
        snappedTexture = unmodifiedTexture = texture;

        webCamTexture.Stop();
        GreyB.interactable = NegB.interactable = ResetB.interactable = ContrastSlider.interactable = true;
    }

    public void UpdateContrast()
    {
        // Always filters snappedTexture rather than the shown image. Moving the slider from 40 to
        // 20 therefore gives contrast 20 on the base image, not two corrections in a row.
        int value = (int)ContrastSlider.value;
        Texture shown = StreamObject.texture;
        StreamObject.texture = Texture2DFilters.ContrastCorrection(snappedTexture, value);
        Release(shown);
        SliderHandlerText.text = value.ToString();
    }

    public void Grayscale()
    {
        // The result becomes the new snappedTexture, so grayscale followed by negative applies
        // both. The previous shown and kept textures are released afterwards.
        Texture shown = StreamObject.texture, kept = snappedTexture;
        StreamObject.texture = Texture2DFilters.Grayscale(snappedTexture, TextureFormat.RGBA32);
        snappedTexture = (Texture2D)StreamObject.texture;
        Release(shown); Release(kept);
    }

    public void InvertTexture()
    {
        Texture shown = StreamObject.texture, kept = snappedTexture;
        StreamObject.texture = Texture2DFilters.Negative(snappedTexture);
        snappedTexture = (Texture2D)StreamObject.texture;
        Release(shown); Release(kept);
    }

    public void ResetPicture()
    {
        // Puts the unmodified image back for both display and filtering, and releases whatever
        // filtered textures it replaces.
        ContrastSlider.value = 0;
        Texture shown = StreamObject.texture, kept = snappedTexture;
        StreamObject.texture = snappedTexture = unmodifiedTexture;
        Release(shown); Release(kept);
    }

    /// <summary>
    /// Destroys a filtered texture that is no longer shown or kept; the camera's stream is no
    /// Texture2D and stays.
    /// </summary>
    void Release(Texture texture)
    {
        // Destroys a texture only if it is a Texture2D and is none of the shown, kept or
        // unmodified textures, so the original image and the stream always survive.
        if (texture is Texture2D && texture != StreamObject.texture && texture != snappedTexture && texture != unmodifiedTexture)
            Destroy(texture);
    }

    public void RotateImage90()
    {
        StreamObjectRect.Rotate(new Vector3(0, 0, 90));
    }
}
