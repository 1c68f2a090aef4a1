// Builders of the app's shell: the start-up scene, the welcome screen (navigation, settings, note
// pad, help tips, web links, quit), the quick access panel, and the shell's prefabs and canvases.
using QuickAccessPanel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ChemPlayer
{
    /// <summary>
    /// Builds the shell scenes, plus the prefabs and canvases that other components open. Screens
    /// drives both the welcome buttons and the quick access items, so a scene added there appears
    /// in both.
    /// </summary>
    public static class ShellScenes
    {
        /// <summary>Seconds that the start-up screen waits before the welcome screen.</summary>
        public const float StartDelay = 3f;

        /// <summary>
        /// The start-up scene has a loading title and two objects outside the canvas. One is the
        /// initialization controller, given StartDelay of 3 seconds; the other is a Managers object
        /// with the IdleController.
        /// </summary>
        public static void Initialization()
        {
            GameObject canvas = Ui.Canvas();
            Ui.Text(canvas.transform, "Title", "Loading...");
            new GameObject("ApplicationInitalizationController").AddComponent<ApplicationInitalizationController>().NextSceneLoadDelayTimer = StartDelay;
            new GameObject("Managers").AddComponent<IdleController>();
        }

        /// <summary>Scene names and the captions of their welcome buttons.</summary>
        public static readonly (string scene, string caption)[] Screens =
        {
            ("PeriodicTable", "Periodic Table"), ("IsotopicDistribution", "Isotopic Distribution"),
            ("ChemicalConversions", "Conversions"), ("AcidsBases", "Acids and Bases"),
            ("CalibrationCurve", "Calibration Curve"), ("NMRImpurities", "NMR Impurities"),
            ("NMRViewer", "NMR Viewer"), ("TLCReader", "TLC Reader"), ("TLCStains", "TLC Stains"),
            ("ImageExamples", "Image Examples"),
        };

        public static void WelcomeScreen()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            Ui.Text(c, "Title", "Welcome");
            LoadLevel loader = canvas.AddComponent<LoadLevel>();
            Transform screens = Ui.Node("Screens", c, 1600, 600).transform;
            foreach (var (scene, caption) in Screens)
                Ui.Button(screens, scene, caption, Ui.M(loader, "LoadLvl"), scene).gameObject.AddComponent<MouseOverGrow>();
            Tool(c, "Quit", "Quit", "Shut down the application").AddComponent<ApplicationShutdownController>();
            // Tool returns the button's GameObject, so the settings component sits on the button
            // itself. GetComponent<Button>() therefore finds that same button when wiring
            // OpenSettingsCanvas.
            SettingsCanvasInializer settings = Tool(c, "Settings", "Settings", "Help tips, default screen and idle close").AddComponent<SettingsCanvasInializer>();
            // The settings canvas is built here as an asset and stored for the component to open.
            settings.SettingsCanvas = Host.BuildAsset(SettingsCanvas).GetComponent<Canvas>();
            settings.GetComponent<Button>().onClick.AddPersistentListener(Ui.M(settings, "OpenSettingsCanvas"));
            NoteButton note = Tool(c, "Notes", "Notes", "A note pad that keeps one memo").AddComponent<NoteButton>();
            note.GetComponent<Button>().onClick.AddPersistentListener(Ui.M(note, "OpenNoteCanvas"));
            // One OpenMainWebpage on the canvas serves two buttons: Web page calls Open and App
            // page calls Open2.
            OpenMainWebpage web = canvas.AddComponent<OpenMainWebpage>();
            Tool(c, "Webpage", "Web page", "The studio's web page").GetComponent<Button>().onClick.AddPersistentListener(Ui.M(web, "Open"));
            Tool(c, "AppPage", "App page", "This app's web page").GetComponent<Button>().onClick.AddPersistentListener(Ui.M(web, "Open2"));
            Tool(c, "Advert", "More apps", "Other apps of the studio").AddComponent<AdvertWindowInitializer>().AdvertCanvas = Host.BuildAsset(AdvertCanvas).GetComponent<Canvas>();
            // The quick access panel goes into the welcome canvas as well.
            QuickAccess(c);
        }

        /// <summary>A welcome tool button that grows while pointed at and shows its help tip.</summary>
        static GameObject Tool(Transform c, string name, string label, string tip)
        {
            // The button gets no listener here; callers add the component or listener that gives
            // it an action. It grows by percentage_inrease 20 under the pointer and carries its
            // tip text for PopUpHelper.
            GameObject go = Ui.Button(c, name, label).gameObject;
            go.AddComponent<GrowShrinkUponHover>().percentage_inrease = 20;
            go.AddComponent<PopUpHelper>().PopUpMessage = tip;
            return go;
        }

        /// <summary>The quick access menu: Menu and Close run its Animator's Open and Close states; Home
        /// links to the welcome screen; one item per screen loads it.</summary>
        public static void QuickAccess(Transform canvas)
        {
            GameObject panel = Ui.Node("QuickAccessPanel", canvas, 300, 800);
            QuickAccessPanelController qa = panel.AddComponent<QuickAccessPanelController>();
            Animator anim = panel.AddComponent<Animator>();
            // Each of the two states gets one new behaviour instance, created as a
            // ScriptableObject.
            anim.states.Add(("Open", new StateMachineBehaviour[] { ScriptableObject.CreateInstance<Beh_QuickAccessPanelOpen>() }));
            anim.states.Add(("Close", new StateMachineBehaviour[] { ScriptableObject.CreateInstance<Beh_QuickAccessPanelClose>() }));
            // The cast selects Animator.SetTrigger(string) rather than its int overload, so each
            // button passes the trigger name "Open" or "Close".
            Ui.Button(panel.transform, "Menu", "Menu", (UnityAction<string>)anim.SetTrigger, "Open");
            Ui.Button(panel.transform, "Close", "Close", (UnityAction<string>)anim.SetTrigger, "Close");
            // Home is a text, not a button; LoadLevelOnPointerClick is given the scene name
            // "WelcomeScreen".
            Ui.Text(panel.transform, "Home", "Home").gameObject.AddComponent<LoadLevelOnPointerClick>().SceneName = "WelcomeScreen";
            Transform items = Ui.Node("Items", panel.transform, 300, 600).transform;
            foreach (var (scene, caption) in Screens)
                Ui.Button(items, scene, caption, Ui.M(qa, "LoadSceneAsync"), scene);
        }

        /// <summary>The settings canvas that SettingsCanvasInializer opens: help tips, default screen, idle close.</summary>
        static GameObject SettingsCanvas()
        {
            GameObject canvas = Ui.Canvas("SettingsCanvas");
            Transform c = canvas.transform;
            SettingsCanvasController sc = canvas.AddComponent<SettingsCanvasController>();
            Ui.Text(c, "Title", "Settings");
            // The toggles start on, off and on: help tips shown, no default screen at start, and
            // close when idle enabled.
            sc.PopUpHelpToggle = Ui.Toggle(c, "PopUpHelpToggle", "Help tips", true, Ui.M(sc, "ToggleHelpPopUp"));
            sc.DefaultSceneToggle = Ui.Toggle(c, "DefaultSceneToggle", "Default screen at start", false, Ui.M(sc, "ToggleDefaultScene"));
            sc.IdleControlToggle = Ui.Toggle(c, "IdleControlToggle", "Close when idle", true, Ui.M(sc, "ToggleIdleControl"));
            sc.IdleControlTimer = Ui.Input(c, "IdleControlTimer", "minutes");
            // The timer field starts at "10" minutes. IdleControlSetUpTimer runs when an edit of
            // the field ends.
            sc.IdleControlTimer.text = "10";
            sc.IdleControlTimer.onEndEdit.AddPersistentListener(Ui.M(sc, "IdleControlSetUpTimer"));
            Ui.Button(c, "RequiresRestart", "Restart?", Ui.M(sc, "RequiresRestartMessage"));
            Ui.Button(c, "Close", "Close", Ui.M(sc, "Close"));
            return canvas;
        }

        /// <summary>"NoteCanvas/NoteCanvas": the note pad, NoteController on its root.</summary>
        public static GameObject NoteCanvasPrefab()
        {
            GameObject canvas = Ui.Canvas("NoteCanvas");
            Transform c = canvas.transform;
            NoteController nc = canvas.AddComponent<NoteController>();
            nc.NoteInputField = Ui.Input(c, "NoteInputField", "Write a note", 800, 380);
            // The note allows at most 200 characters. UpdateCharNumber runs on every change, so
            // the counter follows the text.
            nc.NoteInputField.characterLimit = 200;
            nc.NoteInputField.onValueChanged.AddPersistentListener(Ui.M(nc, "UpdateCharNumber"));
            nc.CharacterCounter = Ui.Text(c, "CharacterCounter", "");
            // Each tuple's first item is both the node name and the NoteController method called.
            // Only SaveNote and LoadNote have labels that differ.
            foreach (var (name, label) in new[] { ("Clean", "Clean"), ("Close", "Close"), ("SaveNote", "Save"), ("LoadNote", "Load") })
                Ui.Button(c, name, label, Ui.M(nc, name));
            return canvas;
        }

        /// <summary>"PopUpHelper/PopUpHelper": a help tip with its text.</summary>
        public static GameObject PopUpHelperPrefab()
        {
            GameObject tip = Ui.Node("PopUpHelper", null, 400, 80);
            tip.AddComponent<Image>();
            // The message text is 20 narrower and 10 shorter than the 400 by 80 image behind it.
            Ui.Text(tip.transform, "Message", "", 380, 70);
            return tip;
        }

        /// <summary>The advert canvas that AdvertWindowInitializer opens.</summary>
        static GameObject AdvertCanvas()
        {
            GameObject canvas = Ui.Canvas("AdvertCanvas");
            AdvertController ad = canvas.AddComponent<AdvertController>();
            Ui.Text(canvas.transform, "Message", "More apps of the studio");
            // The Open button passes a fixed address string as the argument of
            // AdvertController.Open.
            Ui.Button(canvas.transform, "Open", "Open", Ui.M(ad, "Open"), "https://www.studio-site.example/main/apps");
            // The cast turns AdvertController's parameterless Destroy into the Close button's
            // action.
            Ui.Button(canvas.transform, "Close", "Close", (UnityAction)ad.Destroy);
            return canvas;
        }

        /// <summary>"ModalWindow/ModalWindow": a canvas whose child 0 holds the controller.</summary>
        public static GameObject ModalWindowPrefab()
        {
            GameObject canvas = Ui.Canvas("ModalWindow");
            GameObject window = Ui.Node("Window", canvas.transform, 800, 400);
            // The controller sits on child 0, Window, not on the canvas root.
            ModalWindowController mw = window.AddComponent<ModalWindowController>();
            GameObject iconFrame = Ui.Node("IconFrame", window.transform, 100, 100);
            mw.Icon = Ui.Image(iconFrame.transform, "Icon");
            mw.MessageTextObject = Ui.Text(window.transform, "Message", "", 700, 200);
            mw.ButtonsContainer = Ui.Node("Buttons", window.transform, 700, 60);
            // Buttons come from a separately built template kept as ButtonPrefab, with the Buttons
            // node as their container.
            mw.ButtonPrefab = Host.BuildAsset(() => Ui.Button(null, "Button", "").gameObject);
            return canvas;
        }
    }
}
