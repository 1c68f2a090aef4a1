// The file browser prefab "AndroidFileBrowser/AFBPanel" that AndroidFileBrowserOpener puts into
// the caller's canvas.
using UnityEngine;
using UnityEngine.UI;

namespace ChemPlayer
{
    /// <summary>
    /// Builds the file browser's panel as a free-standing object with an AndroidFileBrowser
    /// component, and gives the browser its icons, message texts, buttons, search field, scrolling
    /// file list, tile template, search progress panel and preview. Its buttons call the browser's
    /// methods by name, and the three sort buttons pass 0, 1 and 2. The progress panel and the
    /// preview start hidden.
    /// </summary>
    public static class FileBrowserPrefab
    {
        /// <summary>
        /// A 1x1 sprite on a blank texture; only its name tells the drive, file and folder icons
        /// apart.
        /// </summary>
        static Sprite Icon(string name) { Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero); s.name = name; return s; }

        /// <summary>"AFBPanel": "RootMessage", "Message", "Buttons/Close|Up|Drives|Name|Date|Size",
        /// "Search" with "Find", "Files/Viewport/Content" (the tiles, reached by the name they show),
        /// "Searching" (its "Abort") and "Preview".</summary>
        public static GameObject Build()
        {
            // No parent: the panel is a root object until it is placed in a canvas.
            GameObject go = Ui.Node("AFBPanel", null, 1920, 1080);
            AndroidFileBrowser afb = go.AddComponent<AndroidFileBrowser>();
            Transform p = go.transform;
            afb.SpriteDrive = Icon("Drive"); afb.SpriteFile = Icon("File"); afb.SpriteFolder = Icon("Folder");
            afb.RootMessage = Ui.Text(p, "RootMessage", "", 800, 40);
            afb.DisplayMessage = Ui.Text(p, "Message", "", 800, 40);
            Transform buttons = Ui.Node("Buttons", p, 1800, 60).transform;
            Ui.Button(buttons, "Close", "Close", Ui.M(afb, "Close"));
            Ui.Button(buttons, "Up", "Up", Ui.M(afb, "UpdateToParentDirectory"));
            Ui.Button(buttons, "Drives", "Drives", Ui.M(afb, "DiplayDrives"));
            Ui.Button(buttons, "Name", "Name", Ui.M(afb, "SortFiles"), 0);
            Ui.Button(buttons, "Date", "Date", Ui.M(afb, "SortFiles"), 1);
            Ui.Button(buttons, "Size", "Size", Ui.M(afb, "SortFiles"), 2);
            // Only the search field's text component is given to the browser.
            afb.SearchInput = Ui.Input(p, "Search", "File name").textComponent;
            Ui.Button(p, "Find", "Find", Ui.M(afb, "FindFile"));
            // The browser is handed the scroll view's content object, Files/Viewport/Content.
            afb.ScrollViewContent = Ui.Scroll(p, "Files", 1800, 800).content.gameObject;
            // The tile is built once as an asset, and the browser keeps its Button as the
            // template.
            afb.PrefabLabel = Host.BuildAsset(Tile).GetComponent<Button>();
            afb.SearchOngoingPanel = Ui.Node("Searching", p, 600, 200);
            afb.SearchOngoingIcon = Ui.Image(afb.SearchOngoingPanel.transform, "Icon", 60, 60);
            afb.SearchOngoingText = Ui.Text(afb.SearchOngoingPanel.transform, "Text", "");
            Ui.Button(afb.SearchOngoingPanel.transform, "Abort", "Abort", Ui.M(afb, "AbortSearch"));
            afb.SearchOngoingPanel.SetActive(false);
            afb.PreviewGroup = Ui.Node("Preview", p, 400, 400);
            afb.PreviewImage = Ui.RawImage(afb.PreviewGroup.transform, "Image", 400, 300);
            afb.PreviewText = Ui.Text(afb.PreviewGroup.transform, "Text", "No preview");
            // The preview text is hidden on its own as well as inside the hidden Preview group.
            afb.PreviewText.gameObject.SetActive(false);
            afb.PreviewGroup.SetActive(false);
            return go;
        }

        /// <summary>A folder, drive or file tile: child 0 its icon, then the name it shows; the
        /// browser adds AFB_Folder_Drive or AFB_File.</summary>
        static GameObject Tile()
        {
            GameObject go = Ui.Node("Tile", null, 1800, 50);
            // The Image on the tile itself is the Button's target graphic.
            go.AddComponent<Button>().targetGraphic = go.AddComponent<Image>();
            Ui.Image(go.transform, "Icon", 40, 40);
            Ui.Text(go.transform, "Text", "", 1700, 50);
            return go;
        }
    }
}
