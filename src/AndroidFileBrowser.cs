/*
 * Lists drives, folders and files as button tiles in a scroll view, sorts and filters them by
 * name, searches subfolders on a background thread, and shows status messages that clear
 * themselves after a delay. Initialize picks a start folder, reads the drives and the saved sort
 * choice, then UpdateView rebuilds the tiles and reapplies the sort. Each tile gets an
 * AFB_Folder_Drive or AFB_File component that points back here, so a click on a folder or drive
 * comes back through OpenDirectory. FindFile starts the worker thread and the ShowResult
 * coroutine, which share the static foundFiles list and the _forcedStop flag. Close saves the sort
 * choice and ends the dialog through the opener's static fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;

public class AndroidFileBrowser : MonoBehaviour {
    //Use this data to define specific files that need to be saved, or directories that are only allowed (directory browsing only)
    public enum ConditionalNaming
    {
        /// <summary>
        /// None shows everything; Folder filters only the folder tiles and File only the file
        /// tiles, both by NamingConditionString.
        /// </summary>
        None,
        Folder,
        File
    }

    #region Variables

    //Stored data
    internal DirectoryInfo currentDirectory;
    /// <summary>
    /// _directories and _files hold the filtered listing of currentDirectory from the last
    /// UpdateView; _drives is filled once in Initialize.
    /// </summary>
    private DirectoryInfo[] _directories;
    private DirectoryInfo[] _drives;
    private FileInfo[] _files;

    /// <summary>
    /// Collects only the tiles made since the last ClearView; SortFiles works on the scroll view's
    /// children instead.
    /// </summary>
    private List<Button> _tiles = new List<Button>();

    //Ui Elements
    public Sprite SpriteDrive;
    public Sprite SpriteFile;
    public Sprite SpriteFolder;
    public Text DisplayMessage;
    public Text RootMessage;
    public Text SearchInput;

    //Scrollview Related
    public GameObject ScrollViewContent;
    public Button PrefabLabel;

    //Subthreads
    protected Thread searchThread;
    /// <summary>
    /// Set on the main thread by AbortSearch and read by the search thread, which returns at its
    /// next folder; ShowResult resets it.
    /// </summary>
    private bool _forcedStop;
    /// <summary>
    /// Static, so every browser instance shares the results; the search thread fills it while
    /// ShowResult reads its count each frame.
    /// </summary>
    private static List<FileInfo> foundFiles = new List<FileInfo>();

    //Search UI
    public GameObject SearchOngoingPanel;
    public Image SearchOngoingIcon;
    public Text SearchOngoingText;

    //Search parameters
    public int MaxSearchCount=30;
    /// <summary>
    /// LimitSearchFiles caps how many matches the search collects, while MaxSearchCount caps how
    /// many of them get tiles.
    /// </summary>
    public int LimitSearchFiles=100;

    //Sorting and ordering and other parameters
    private bool files_ascending=false;
    /// <summary>
    /// previous_sort holds the category of the last SortFiles call, or -1 after a reload, so a
    /// repeated category can be told apart and flips files_ascending.
    /// </summary>
    private bool previous_ascending=false;
    private int sort_by=0;
    private int previous_sort =-1;
    /// <summary>
    /// Prefix of the PlayerPrefs keys that keep sort_by and files_ascending between sessions.
    /// </summary>
    private string sort_path = "ChemAid/FileBrowser/Sorting";
    private float clear_message_delay=20f;
    internal float counter=0f;
    //Thumbnail preview
    [Header("Preview objects")]
    public GameObject PreviewGroup;
    public RawImage PreviewImage;
    public Text PreviewText;
    /// <summary>
    /// Must be set before Initialize, since the first UpdateView already applies it.
    /// </summary>
    public ConditionalNaming UseConditional;
    public string NamingConditionString;

    #endregion

    void Update()
    {
        if (DisplayMessage.text != string.Empty)
        {
            // The timer only runs while a message is shown and ClearView resets it, so a message
            // stays about clear_message_delay seconds.
            counter += Time.deltaTime;
        }

        // Clearing the message resets counter through DisplayTextmessage, so this fires once per
        // message.
        if (counter > clear_message_delay)
        {
            DisplayTextmessage(string.Empty);
        }
    }

    #region Initialization

    /// <summary>
    /// Falls back to Application.persistentDataPath when startDirectory is null or does not exist.
    /// The drive list is read once here and reused by DiplayDrives.
    /// </summary>
    public void Initialize(string startDirectory= null)
    {
        if (startDirectory != null && Directory.Exists(startDirectory))
            currentDirectory = new DirectoryInfo(startDirectory);
        else
        {
            currentDirectory = new DirectoryInfo(Application.persistentDataPath);
        }
        
        
        var drives = Directory.GetLogicalDrives() ;
        _drives = new DirectoryInfo[drives.Length];

        for (int i = 0; i < drives.Length; i++)
        {
            _drives[i] = new DirectoryInfo(drives[i]);
        }

        // Loading the sort choice before UpdateView makes the first listing use it.
        LoadSortingData();

        UpdateView();
    }

    public void UpdateToParentDirectory()
    {
        if (currentDirectory == null)
            return;

        // A root folder has no parent, so going up from it lists the drives instead.
        if (currentDirectory.Parent == null)
        {
            DiplayDrives();
        }
        else
        {
            OpenDirectory(currentDirectory.Parent);
        }
    }

    public void OpenDirectory(DirectoryInfo directory)
    {
        // Probes the folder by listing its subfolders; if that throws, for example on a folder
        // without permission, the error text is shown and the current folder and tiles stay as
        // they were.
        try
        {
            directory.GetDirectories();
        }
        catch (Exception e)
        {
            DisplayTextmessage(e.Message);
            return;
        }

        currentDirectory = directory;
        UpdateView();
    }

    /// <summary>
    /// Every new message, the empty one included, restarts the clear timer in Update.
    /// </summary>
    internal void DisplayTextmessage(string message)
    {
        DisplayMessage.text = message;
        counter = 0f;
    }

    #endregion

    #region Display Functions
    public void DiplayDrives()
    {
        ClearView();

        RootMessage.text = "Current directory: Root";

        foreach (var t in _drives.Select((value, i) => new {i,value}))
        {
            // Each drive tile gets an AFB_Folder_Drive, so a click opens the drive through
            // OpenDirectory just like a folder tile.
            var tile = Instantiate(PrefabLabel);
            tile.transform.SetParent(ScrollViewContent.transform);
            tile.transform.localScale = Vector3.one;
            tile.transform.GetChild(0).GetComponent<Image>().sprite = SpriteDrive;
            tile.transform.GetComponentInChildren<Text>().text = t.value.Name;

            var buttonData = tile.gameObject.AddComponent<AFB_Folder_Drive>();
            buttonData.DirInfo = t.value;
            buttonData.AFBInstance = this;

            _tiles.Add(tile);
        }

        //horizontal scroll set to 0
        var xPos=ScrollViewContent.GetComponent<RectTransform>().anchoredPosition.x;
        // Keeps the x offset and sets y to 0, which scrolls the list back to its start.
        ScrollViewContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(xPos,0f);
    }

    public void ClearView()
    {
        DisplayTextmessage(string.Empty);

        // Only the list is emptied here; the loop below destroys the tile objects themselves.
        _tiles.Clear();
        
        for(int i=0; i<ScrollViewContent.transform.childCount; i++)
            Destroy(ScrollViewContent.transform.GetChild(i).gameObject);
    }

    public void UpdateView()
    {
        ClearView();

        RootMessage.text = "Current directory: " + currentDirectory.Name;
        // GetDirectories and GetFiles can throw on unreadable folders; OpenDirectory checks
        // access before setting currentDirectory.
        _directories = currentDirectory.GetDirectories();
        //Apply conditional naming for folders.
        if (UseConditional == ConditionalNaming.Folder)
        {
            // Keeps folders whose name contains NamingConditionString, case-sensitive: with
            // "data", a folder named "mydata" stays and "Data" is dropped. Files are not filtered
            // in Folder mode.
            List<DirectoryInfo> foundFolders=new List<DirectoryInfo>();

            foreach(var directory in _directories)
            {
                if(directory.Name.Contains(NamingConditionString))
                {
                    foundFolders.Add(directory);
                }
            }

            _directories = foundFolders.ToArray();
        }

        _files = currentDirectory.GetFiles();
        //Apply conditional naming for files.
        if (UseConditional == ConditionalNaming.File)
        {
            // Same filter for files; in File mode every folder stays listed, so the user can still
            // move between folders.
            List<FileInfo> matchingFiles = new List<FileInfo>();

            foreach (var file in _files)
            {
                if (file.Name.Contains(NamingConditionString))
                {
                    matchingFiles.Add(file);
                }
            }

            _files = matchingFiles.ToArray();
        }

        // Folder tiles are made before file tiles; SortFiles then keeps directories ahead of
        // files.
        for (int i = 0; i < _directories.Length; i++)
        {
            var tile = Instantiate(PrefabLabel);
            tile.transform.SetParent(ScrollViewContent.transform);
            tile.transform.localScale = Vector3.one;
            tile.transform.GetChild(0).GetComponent<Image>().sprite = SpriteFolder;
            tile.transform.GetComponentInChildren<Text>().text = _directories[i].Name;

            var buttonData = tile.gameObject.AddComponent<AFB_Folder_Drive>();
            buttonData.DirInfo = _directories[i];
            buttonData.AFBInstance = this;

            _tiles.Add(tile);
        }

        for (int i = 0; i < _files.Length; i++)
        {
            var tile = Instantiate(PrefabLabel);
            tile.transform.SetParent(ScrollViewContent.transform);
            tile.transform.localScale = Vector3.one;
            tile.transform.GetChild(0).GetComponent<Image>().sprite = SpriteFile;
            tile.transform.GetComponentInChildren<Text>().text = _files[i].Name;

            // The file tile's AFB_File ends the dialog on click and shows an image preview on
            // hover.
            tile.gameObject.AddComponent<AFB_File>();
            tile.gameObject.GetComponent<AFB_File>().FileInf = _files[i];
            tile.gameObject.GetComponent<AFB_File>().AFBInstance = this;

            _tiles.Add(tile);
        }

        //horizontal scroll set to 0
        var xPos = ScrollViewContent.GetComponent<RectTransform>().anchoredPosition.x;
        ScrollViewContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(xPos, 0f);

        //Tiles are reordered every time they get loaded, keeping the direction
        previous_sort = -1;
        SortFiles(sort_by);
    }

    
    //Categorie indexes: 0=name, 1=time, 2=size
    public void SortFiles(int category)
    {
        // A call with the same category as the last one flips the direction, and a new category
        // keeps the current direction. Example: after name ascending, pressing name again sorts by
        // name descending, and then pressing time sorts by time still descending.
        sort_by = category;
        if (previous_sort == sort_by)
        {
            files_ascending = !files_ascending;
        }

        var childs = ScrollViewContent.transform.childCount;
        var scollparent = ScrollViewContent.transform;
        List<GameObject> files = new List<GameObject>();
        List<GameObject> directoryies = new List<GameObject>();
        GameObject[] files_sorted;
        GameObject[] directories_sorted;
        GameObject[] Objects=new GameObject[childs];
        // Children are split by the component on each tile, so drive tiles fall in the directory
        // group, and children with neither component are left out of the reorder.
        for (int i = 0; i < childs; i++)
        {
            var childObject=scollparent.GetChild(i).gameObject;

            if(childObject.GetComponent<AFB_File>())
            {
                files.Add(childObject);
            }
            else if(childObject.GetComponent<AFB_Folder_Drive>())
            {
                directoryies.Add(childObject);
            }
        }

        // In every category the directories are placed before the files.
        switch (category)
        {
            case 0://name
                //Directories and files are sorted by name
                if (files_ascending)
                {
                    files_sorted = files.OrderBy(x => x.GetComponent<AFB_File>().FileInf.Name).ToArray();
                    directories_sorted = directoryies.OrderBy(x => x.GetComponent<AFB_Folder_Drive>().DirInfo.Name).ToArray();
                    Objects = directories_sorted.Concat(files_sorted).ToArray();
                }
                else
                {
                    files_sorted = files.OrderByDescending(x => x.GetComponent<AFB_File>().FileInf.Name).ToArray();
                    directories_sorted = directoryies.OrderByDescending(x => x.GetComponent<AFB_Folder_Drive>().DirInfo.Name).ToArray();
                    Objects = directories_sorted.Concat(files_sorted).ToArray();
                }
                break;

            case 1://time
                //Directories and files are sorted by creation time
                if (files_ascending)
                {
                    files_sorted = files.OrderBy(x => x.GetComponent<AFB_File>().FileInf.CreationTime).ToArray();
                    directories_sorted = directoryies.OrderBy(x => x.GetComponent<AFB_Folder_Drive>().DirInfo.CreationTime).ToArray();
                    Objects = directories_sorted.Concat(files_sorted).ToArray();
                }
                else
                {
                    files_sorted = files.OrderByDescending(x => x.GetComponent<AFB_File>().FileInf.CreationTime).ToArray();
                    directories_sorted = directoryies.OrderByDescending(x => x.GetComponent<AFB_Folder_Drive>().DirInfo.CreationTime).ToArray();
                    Objects = directories_sorted.Concat(files_sorted).ToArray();
                }
                break;

            case 2://size
                // DirectoryInfo has no length, so in size order the folders go by name ascending
                // in both directions and only the files follow the size direction.
                if (files_ascending)
                {
                    files_sorted = files.OrderBy(x => x.GetComponent<AFB_File>().FileInf.Length).ToArray();
                    directories_sorted = directoryies.OrderBy(x => x.GetComponent<AFB_Folder_Drive>().DirInfo.Name).ToArray();
                    Objects = directories_sorted.Concat(files_sorted).ToArray();
                }
                else
                {
                    files_sorted = files.OrderByDescending(x => x.GetComponent<AFB_File>().FileInf.Length).ToArray();
                    directories_sorted = directoryies.OrderBy(x => x.GetComponent<AFB_Folder_Drive>().DirInfo.Name).ToArray();
                    Objects = directories_sorted.Concat(files_sorted).ToArray();
                }
                break;
        }

        // Setting sibling indexes in order moves the tiles in the layout to match Objects.
        for(int i=0; i<Objects.Length; i++)
        {
            Objects[i].transform.SetSiblingIndex(i);
        }
        
        previous_sort = sort_by;
    }

    /// <summary>
    /// Called only from Close, so the sort choice is stored when the browser is closed through it.
    /// </summary>
    private void SaveSortingData()
    {
        PlayerPrefs.SetInt(sort_path+"/sortby", sort_by);
        PlayerPrefs.SetInt(sort_path + "/ascending", files_ascending ? 1 : 0);
    }

    private void LoadSortingData()
    {
        sort_by = PlayerPrefs.GetInt(sort_path + "/sortby", 0);
        // Missing keys give name order, descending.
        files_ascending = PlayerPrefs.GetInt(sort_path + "/ascending", 0) == 0 ? false : true;
    }

    #endregion

    #region Search Functions
    public void FindFile()
    {
        SearchOngoingPanel.SetActive(true);
        // The search runs off the main thread; ShowResult polls it each frame and builds the tiles
        // on the main thread once it ends.
        searchThread = new Thread(SearchForFile);
        searchThread.Start();

        SearchOngoingPanel.SetActive(true);

        StartCoroutine(ShowResult());
    }

    private void SearchForFile()
    {
        // The search starts from the folder shown when FindFile was called, and the typed text is
        // used as a GetFiles wildcard such as *.png.
        string searchPattern=SearchInput.text; 
        // Clearing here drops the results of any earlier search.
        foundFiles.Clear();
        DirectoryInfo baseDirectory = currentDirectory;

        SearchThroughDirectories(baseDirectory, searchPattern);

    }


    void SearchThroughDirectories(DirectoryInfo directory, string searchPattern)
    {
        // The test is count > LimitSearchFiles, so one file more than the limit is kept: with 100,
        // collecting stops at 101 files.
        if (foundFiles.Count > LimitSearchFiles || _forcedStop)
        {
            return;
        }

        try
        {
            var files = directory.GetFiles(searchPattern);

            foreach (var file in files)
            {
                if (foundFiles.Count > LimitSearchFiles)
                {
                    break;
                }

                foundFiles.Add(file);
            }
        }
        catch
        {
            // A folder whose files can't be listed is skipped together with all of its subfolders.
            return;
        }
        

        if (foundFiles.Count > LimitSearchFiles)
        {
            return;
        }

        // Depth-first: each subfolder is searched fully before the next one.
        var directories = directory.GetDirectories();

        foreach (var dir in directories)
        {
            SearchThroughDirectories(dir, searchPattern);
        }
    }

    IEnumerator ShowResult()
    {
        // Polls once per frame until the thread ends, updating the running count.
        while (searchThread.IsAlive)
        {
            yield return new WaitForEndOfFrame();
            SearchOngoingText.text = "Files found: " + foundFiles.Count;
        }

        // After an abort the results are dropped, and AbortSearch has already hidden the panel.
        if (_forcedStop)
        {
            _forcedStop = false;
            DisplayTextmessage("Search was aborted");
            foundFiles.Clear();
            yield break;
        }

        if (foundFiles.Count == 0)
        {
            SearchOngoingPanel.SetActive(false);
            DisplayTextmessage("File not found");
            yield break;
        }

        // The results replace the current listing; these tiles are not passed through SortFiles.
        ClearView();

        int iCount = foundFiles.Count;

        // From MaxSearchCount found files on, only that many tiles are made: with 30 and 45 found,
        // 30 tiles show and the message reports 45.
        if (foundFiles.Count >= MaxSearchCount)
        {
            iCount= MaxSearchCount;
            DisplayTextmessage("To many files("+ foundFiles.Count+"). Only first " + MaxSearchCount+" are displayed." );
        }
            
        for (int i = 0; i < iCount; i++)
        {
            var tile = Instantiate(PrefabLabel);
            tile.transform.SetParent(ScrollViewContent.transform);
            tile.transform.localScale = Vector3.one;
            tile.transform.GetChild(0).GetComponent<Image>().sprite = SpriteFile;
            tile.transform.GetComponentInChildren<Text>().text = foundFiles[i].Name;

            var buttonData = tile.gameObject.AddComponent<AFB_File>();
            buttonData.FileInf = foundFiles[i];
            buttonData.AFBInstance = this;

            _tiles.Add(tile);
        }

        SearchOngoingPanel.SetActive(false);


        yield return null;
    }

    public void AbortSearch()
    {
        

        SearchOngoingPanel.SetActive(false);
        // The search thread sees the flag at its next folder and returns; ShowResult then reports
        // the abort.
        _forcedStop = true;
    }
    #endregion

    public void Close()
    {
        SaveSortingData();
        // A null ReturnPath with hasReturnValue set tells the caller that the dialog closed with
        // no file picked; setting the flag also ends the opener's waiting coroutine.
        AndroidFileBrowserOpener.ReturnPath = null;
        AndroidFileBrowserOpener.FileParentFolder = null;
        AndroidFileBrowserOpener.hasReturnValue = true;
        Destroy(AndroidFileBrowserOpener.ModalWindow);
    }
}
