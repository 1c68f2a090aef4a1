using UnityEngine;
using System.IO;
using UnityEngine.EventSystems;

// Classes to control the user interface
public class AFB_Folder_Drive : MonoBehaviour, IPointerClickHandler
{
    public DirectoryInfo DirInfo;
    public AndroidFileBrowser AFBInstance;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (AFBInstance == null)
        {
            return;
        }

        AFBInstance.OpenDirectory(DirInfo);
    }
}

public class AFB_File : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public FileInfo FileInf;
    public AndroidFileBrowser AFBInstance;

    /// <summary>
    /// Picking a file publishes the path through the opener's static fields and closes the panel;
    /// hasReturnValue is what ends the opener's wait.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        AndroidFileBrowserOpener.ReturnPath = FileInf.FullName;
        AndroidFileBrowserOpener.FileParentFolder = FileInf.DirectoryName;
        AndroidFileBrowserOpener.hasReturnValue = true;
        Destroy(AndroidFileBrowserOpener.ModalWindow);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (AFBInstance == null)
        {
            return;
        }
        string fileExtention = FileInf.Extension;

        if (AFBInstance.PreviewText.gameObject.activeSelf)
        {
            AFBInstance.PreviewText.gameObject.SetActive(false);
        }

        // The extension check is case-sensitive, so ".JPG" gets no preview.
        if (fileExtention == ".jpg" || fileExtention == ".jpeg" || fileExtention == ".png" || fileExtention == ".tiff" || fileExtention == ".tif" )
        {
            AFBInstance.PreviewGroup.SetActive(true);

            try
            {
                byte[] fileData = File.ReadAllBytes(FileInf.FullName);

                // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded
                // image. A new texture is made on each hover, and the last one destroyed.
                Destroy(AFBInstance.PreviewImage.texture);
                Texture2D tex = new Texture2D(2, 2);
                // A format LoadImage cannot decode (tif) shows the text too.
                if (!tex.LoadImage(fileData))
                {
                    AFBInstance.PreviewText.gameObject.SetActive(true);
                }

                AFBInstance.PreviewImage.texture = tex;
            }
            catch
            {
                // The text also shows when reading the file throws; the preview group is already
                // active.
                AFBInstance.PreviewText.gameObject.SetActive(true);
            }
            
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (AFBInstance == null)
        {
            return;
        }

        AFBInstance.PreviewGroup.SetActive(false);
    }
}
