/*
 * Tests the file browser from a scene whose buttons make a Picker component open it and wait on
 * the opener's coroutine. Scene lays out a folder whose files differ in name, write time and size,
 * so each sort button produces a distinct tile order. The tests click panel buttons, read the tile
 * captions in display order, and check the Picker's Result and Folder after the panel closes. The
 * sort state carries over from one opening to the next, and the second test depends on that.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using ChemPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>A caller as the screens are: it opens the browser and waits for it.</summary>
    public class Picker : MonoBehaviour
    {
        /// <summary>
        /// Result holds "waiting" while the browser is open, then either the picked path or the
        /// fallback text. Folder holds the picked file's parent.
        /// </summary>
        public string Result, Folder;
        public void Open(string dir) => StartCoroutine(Wait(new AndroidFileBrowserOpener(this, FindObjectOfType<Canvas>(), dir)));
        /// <summary>
        /// Passes a file-naming condition with ".txt", so only matching files are listed beside the
        /// folders.
        /// </summary>
        public void OpenTxt(string dir) => StartCoroutine(Wait(new AndroidFileBrowserOpener(this, FindObjectOfType<Canvas>(), AndroidFileBrowser.ConditionalNaming.File, ".txt", dir)));
        IEnumerator Wait(AndroidFileBrowserOpener fb)
        {
            Result = "waiting";
            // Resumes once the opener's coroutine ends, which the tests reach through Close or by
            // tapping a file.
            yield return fb.coroutine;
            // The static ReturnPath is null when nothing was picked, and the fallback text takes
            // its place.
            Result = AndroidFileBrowserOpener.ReturnPath ?? "no file chosen";
            Folder = AndroidFileBrowserOpener.FileParentFolder;
        }
    }

    public class FileBrowserTests
    {
        /// <summary>
        /// Path prefix of every node in the browser panel, which is a clone placed under the
        /// canvas.
        /// </summary>
        const string B = "Canvas/AFBPanel(Clone)/";

        // browse/ with b.png (a 2x2 image, the largest), c.dat (20 bytes), a.txt (30 bytes), made
        // in that order, and sub/deep.txt; the Browse button opens the browser in browse/sub.
        static Session Scene(out string dir)
        {
            var s = new Session();
            string d = dir = Path.Combine(s.DataPath, "browse");
            Directory.CreateDirectory(Path.Combine(d, "sub"));
            // The sleeps keep the write times apart, so the order of creation becomes the date
            // order.
            File.WriteAllBytes(Path.Combine(d, "b.png"), new Texture2D(2, 2).EncodeToPNG()); Thread.Sleep(30);
            File.WriteAllBytes(Path.Combine(d, "c.dat"), new byte[20]); Thread.Sleep(30);
            File.WriteAllBytes(Path.Combine(d, "a.txt"), new byte[30]);
            File.WriteAllText(Path.Combine(d, "sub", "deep.txt"), "x");
            return s.Build(() =>
            {
                Transform c = Ui.Canvas().transform;
                Picker p = c.gameObject.AddComponent<Picker>();
                Ui.Button(c, "Browse", "Browse", Ui.M(p, "Open"), Path.Combine(d, "sub"));
                Ui.Button(c, "BrowseTxt", "Browse text", Ui.M(p, "OpenTxt"), d);
            });
        }

        /// <summary>
        /// Takes the first Text of each tile in child order, which is the order they appear on
        /// screen.
        /// </summary>
        static string[] Tiles(Session s) =>
            s.Find(B + "Files/Viewport/Content").transform.Cast<Transform>().Select(t => t.GetComponentInChildren<Text>().text).ToArray();
        static Picker Caller => Object.FindObjectOfType<Picker>();

        [Fact]
        public void OpensFoldersGoesUpShowsDrivesAndSortsEachWay()
        {
            using var s = Scene(out _);
            s.Run("click Canvas/Browse");
            Assert.Contains("Current directory: sub", s.Show(B + "RootMessage"));
            Assert.Equal(new[] { "deep.txt" }, Tiles(s));
            s.Run("click " + B + "Buttons/Up");
            // Folders stay ahead of files in every sort. Descending by name gives c, b, a.
            Assert.Equal(new[] { "sub", "c.dat", "b.png", "a.txt" }, Tiles(s)); // the name sort, descending, kept on Up
            s.Run("click " + B + "Buttons/Name");
            Assert.Equal(new[] { "sub", "a.txt", "b.png", "c.dat" }, Tiles(s));
            s.Run("click " + B + "Buttons/Date");
            // Date order is oldest first here: b.png, c.dat, a.txt, the order the files were
            // written.
            Assert.Equal(new[] { "sub", "b.png", "c.dat", "a.txt" }, Tiles(s));
            // After two clicks on Size the order is descending size: b.png, then a.txt (30 bytes),
            // then c.dat (20 bytes).
            s.Run("click " + B + "Buttons/Size", "click " + B + "Buttons/Size");
            Assert.Equal(new[] { "sub", "b.png", "a.txt", "c.dat" }, Tiles(s));
            s.Run("click " + B + "Files/Viewport/Content/sub");
            Assert.Equal(new[] { "deep.txt" }, Tiles(s));
            s.Run("click " + B + "Buttons/Drives");
            Assert.Contains("Current directory: Root", s.Show(B + "RootMessage"));
            // The drives view lists the file-system root "/" among its tiles.
            Assert.Contains("/", Tiles(s));
        }

        [Fact]
        public void ClosingWithoutPickingEndsTheWaitAndTheSortIsKept()
        {
            using var s = Scene(out string dir);
            s.Run("click Canvas/Browse", "click " + B + "Buttons/Size", "click " + B + "Buttons/Size", "click " + B + "Buttons/Close");
            Assert.Equal("no file chosen", Caller.Result);
            Assert.DoesNotContain("AFBPanel", s.Show());
            s.Run("click Canvas/Browse", "click " + B + "Buttons/Up");
            // The reopened browser lists by ascending size: c.dat (20 bytes), a.txt (30 bytes),
            // then b.png.
            Assert.Equal(new[] { "sub", "c.dat", "a.txt", "b.png" }, Tiles(s));
            s.Run("click " + B + "Files/Viewport/Content/sub");
            Directory.Delete(dir, true); // the shown folder's parent goes, so Up cannot list it
            s.Run("click " + B + "Buttons/Up");
            // When Up fails, both the listing and the directory caption stay on sub.
            Assert.Equal(new[] { "deep.txt" }, Tiles(s));
            Assert.Contains("Current directory: sub", s.Show(B + "RootMessage"));
        }

        [Fact]
        public void SearchShowsTheFileBelowAndATapHandsItsPathToTheCaller()
        {
            using var s = Scene(out string dir);
            // A search with no match shows "File not found" after the one-second wait and clears
            // the searching state.
            s.Run("click Canvas/Browse", "click " + B + "Buttons/Up", "type " + B + "Search zzz", "click " + B + "Find", "wait 1");
            Assert.Contains("\"File not found\"", s.Show(B + "Message"));
            Assert.DoesNotContain("Searching", s.Show(B.TrimEnd('/'))); // no Abort left to stop the next search
            s.Run("type " + B + "Search deep.txt", "click " + B + "Find", "wait 1");
            Assert.Equal(new[] { "deep.txt" }, Tiles(s));
            // Tapping a found tile hands its full path and its parent folder to the caller and
            // closes the panel.
            s.Run("click " + B + "Files/Viewport/Content/deep.txt");
            Assert.Equal((Path.Combine(dir, "sub", "deep.txt"), Path.Combine(dir, "sub")), (Caller.Result, Caller.Folder));
            Assert.DoesNotContain("AFBPanel", s.Show());
        }

        [Fact]
        public void OnlyFilesWithTheCallersConditionAreListedAndAnImageIsPreviewed()
        {
            using var s = Scene(out _);
            s.Run("click Canvas/BrowseTxt");
            // Under the .txt condition folders are still listed, but b.png and c.dat are not.
            Assert.Equal(new[] { "sub", "a.txt" }, Tiles(s));
            s.Run("click " + B + "Buttons/Close", "click Canvas/Browse", "click " + B + "Buttons/Up");
            // Pointing at an image tile during one frame builds a preview at the image's own 2x2
            // size.
            Host.RunFrame(() => Host.PointAt(s.Find(B + "Files/Viewport/Content/b.png"), Vector2.zero));
            Assert.Contains("[image 2x2]", s.Show(B + "Preview"));
            Texture first = s.Find(B + "Preview/Image").GetComponent<RawImage>().texture;
            // Leaving the tile and pointing at it again within one frame builds a new preview.
            // Unity's overloaded == makes a destroyed texture compare equal to null.
            Host.RunFrame(() => { Host.PointAt(null, Vector2.zero); Host.PointAt(s.Find(B + "Files/Viewport/Content/b.png"), Vector2.zero); });
            Assert.True(first == null); // the last preview's texture is released
            Assert.Empty(Host.Exceptions);
        }
    }
}
