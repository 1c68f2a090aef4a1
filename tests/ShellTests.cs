/*
 * Tests the shell shared by all screens: the modal message window, the back key and quit, settings
 * kept across restarts, idle shutdown warnings, the note pad, the quick access panel, pop-up help
 * and web links. Welcome waits 4 seconds so the start-up screen has passed. Scene reads the active
 * scene's name. Restart keeps the session's persistent data, so settings and notes saved before it
 * are seen after.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class ShellTests
    {
        /// <summary>
        /// Paths of the cloned modal window, its button row, the settings canvas and the note
        /// canvas.
        /// </summary>
        const string MW = "ModalWindow(Clone)", Btn = "ModalWindow(Clone)/Window/Buttons/", SC = "SettingsCanvas(Clone)/", NC = "NoteCanvas(Clone)/";
        static Session Welcome() { var s = new Session(); s.Run("wait 4"); return s; }
        static string Scene => SceneManager.GetActiveScene().name;

        [Fact]
        public void MessageWindowClosesByItselfOrRunsTheTappedButton()
        {
            using var s = Welcome();
            string said = "";
            // The three callbacks belong to the Yes, No and Cancel buttons, and only the tapped
            // one runs.
            Host.RunFrame(() => ModalWindowInitializer.ShowMessageWithButtons("Sure?", () => said = "yes", () => said = "no", () => said = "cancel"));
            s.Run("click " + Btn + "Cancel");
            Assert.Equal("cancel", said);
            Host.RunFrame(() => ModalWindowInitializer.ShowMessageCustomButton("Done", "Got it"));
            Assert.Contains("Got it", s.Show(MW));
            s.Run("click " + Btn + "Got it");
            Host.RunFrame(() => ModalWindowInitializer.ShowMessage("Hi"));
            // A plain message is still shown after 1.4 s and is gone by 1.6 s.
            s.Run("wait 1.4");
            Assert.Contains("\"Hi\"", s.Show(MW));
            s.Run("wait 0.2");
            Assert.Null(s.Player.TryFind(MW));
            Host.RunFrame(() => ModalWindowInitializer.ShowMessageCustomButton("Done", "Got it"));
            Host.RunFrame(() => ModalWindowInitializer.ShowMessage("Saved"));
            Host.RunFrame(() => ModalWindowInitializer.ShowMessageWithButtons("Sure?", () => said = "yes", () => said = "no"));
            s.Run("wait 2"); // a dialog over earlier messages keeps its three buttons and stays until answered
            // The dialog opened last keeps all three buttons even though earlier messages were
            // shown just before it.
            Assert.Equal(3, s.Find(MW + "/Window/Buttons").transform.childCount);
            s.Run("click " + Btn + "No");
            Assert.Equal("no", said);
        }

        [Fact]
        public void BackKeyAsksForWelcomeScreenAndQuitButtonQuits()
        {
            using var s = Welcome();
            // Escape on another screen asks before going back to the welcome screen.
            s.Run("click Canvas/Screens/TLC Stains", "key escape");
            Assert.Contains("Do you want to go to Welcome Screen?", s.Show(MW));
            s.Run("click " + Btn + "No");
            Assert.Null(s.Player.TryFind(MW));
            s.Run("key escape", "click " + Btn + "Yes");
            Assert.Equal("WelcomeScreen", Scene);
            // Confirming Quit sets the player's Quit flag.
            s.Run("click Canvas/Quit", "click " + Btn + "Yes");
            Assert.True(s.Player.Quit);
        }

        [Fact]
        public void SettingsAreSavedAndShownAgain()
        {
            using var s = Welcome();
            // Typing "x" into the timer throws a FormatException, the only one recorded. The timer
            // keeps 2, as the dump after the restart shows.
            s.Run("click Canvas/Settings", "toggle " + SC + "PopUpHelpToggle off", "toggle " + SC + "DefaultSceneToggle on",
                  "toggle " + SC + "IdleControlToggle on", "type " + SC + "IdleControlTimer 2", "type " + SC + "IdleControlTimer x",
                  "click " + SC + "RequiresRestart");
            Assert.Contains("Requires application restart", s.Show(MW));
            Assert.IsType<FormatException>(Assert.Single(Host.Exceptions));
            s.Run("click " + SC + "Close");
            Assert.Null(s.Player.TryFind("SettingsCanvas(Clone)"));
            s.Restart();
            // The first line of each dump holds the control's state, and the four lines are joined
            // for one comparison.
            s.Run("wait 1", "scene WelcomeScreen", "click Canvas/Settings");
            Assert.Equal("PopUpHelpToggle  [toggle off]DefaultSceneToggle  [toggle on]IdleControlToggle  [toggle on]IdleControlTimer  [input \"2\"]",
                string.Concat(Array.ConvertAll(new[] { "PopUpHelpToggle", "DefaultSceneToggle", "IdleControlToggle", "IdleControlTimer" }, n => s.Show(SC + n).Split('\n')[0])));
        }

        static Session IdleAfterOneMinute()
        {
            var s = Welcome();
            // Idle control is on with a 1-minute timer; the restart makes it take effect.
            s.Run("click Canvas/Settings", "toggle " + SC + "IdleControlToggle on", "type " + SC + "IdleControlTimer 1");
            s.Restart();
            // The first warning is shown 34 s after the restart.
            s.Run("wait 34");
            Assert.Contains("less than 30 seconds", s.Show(MW));
            return s;
        }

        [Fact]
        public void IdleCloseWarnsThenQuits()
        {
            using var s = IdleAfterOneMinute();
            // The warnings follow at 54 s and 61 s after the restart, and the quit comes at 64 s.
            s.Run("wait 20");
            Assert.Contains("less than 10 seconds", s.Show(MW));
            s.Run("wait 7");
            Assert.Contains("less than 3 seconds", s.Show(MW + "/Window/Message"));
            Assert.Contains("Cancel", s.Show(MW));
            s.Run("wait 3");
            Assert.True(s.Player.Quit);
        }

        [Fact]
        public void TouchAfterFirstWarningRestartsCountAndWarningsComeAgain()
        {
            using var s = IdleAfterOneMinute();
            // Cancel restarts the count: no window 29 s later, the first warning again by 31 s,
            // and the last warning by 58 s, without quitting.
            s.Run("click " + Btn + "Cancel", "wait 29");
            Assert.Null(s.Player.TryFind(MW));
            s.Run("wait 2");
            Assert.Contains("less than 30 seconds", s.Show(MW));
            s.Run("wait 27");
            Assert.Contains("less than 3 seconds", s.Show(MW));
            Assert.False(s.Player.Quit);
        }

        [Fact]
        public void NoteIsCountedSavedAndLoadedAfterRestartAndStaysOneAcrossScenes()
        {
            using var s = Welcome();
            s.Run("click Canvas/Notes", "type " + NC + "NoteInputField Hello world!");
            // "Hello world!" has 12 characters.
            Assert.Contains("\"12/200\"", s.Show(NC + "CharacterCounter"));
            s.Run("click " + NC + "SaveNote");
            Assert.Contains("Memo saved.", s.Show(MW));
            s.Run("click Canvas/Screens/TLC Stains", "key escape", "click " + Btn + "Yes", "click Canvas/Notes");
            // After a scene change and reopening, only one note canvas exists among the root
            // objects.
            Assert.Single(Array.FindAll(Host.Roots(), g => g.name == "NoteCanvas(Clone)"));
            s.Restart();
            s.Run("wait 4", "click Canvas/Notes", "click " + NC + "LoadNote");
            Assert.Contains("[input \"Hello world!\"]", s.Show(NC + "NoteInputField"));
        }

        [Fact]
        public void QuickAccessPanelRaisesMenuEventsAndOpensScreens()
        {
            using var s = Welcome();
            string events = "";
            // The handlers are removed before the asserts, because the events are static and would
            // keep adding to this string in later tests.
            QuickAccessPanel.QuickAccessPanelController.EventHandler open = () => events += "open ", closed = () => events += "closed";
            QuickAccessPanel.QuickAccessPanelController.MenuOpen += open;
            QuickAccessPanel.QuickAccessPanelController.MenuClosed += closed;
            s.Run("click Canvas/QuickAccessPanel/Menu", "click Canvas/QuickAccessPanel/Close");
            QuickAccessPanel.QuickAccessPanelController.MenuOpen -= open;
            QuickAccessPanel.QuickAccessPanelController.MenuClosed -= closed;
            Assert.Equal("open closed", events);
            s.Run("click Canvas/Settings", "click Canvas/QuickAccessPanel/Home");
            Assert.NotNull(s.Player.TryFind("SettingsCanvas(Clone)")); // the shown scene is not loaded again
            s.Run("click Canvas/QuickAccessPanel/Items/TLC Reader");
            Assert.Equal("TLCReader", Scene);
            // Calling LoadScene directly switches the scene the same way the panel items do.
            Host.RunFrame(() => QuickAccessPanel.QuickAccessPanelController.Instance.LoadScene("WelcomeScreen"));
            Assert.Equal("WelcomeScreen", Scene);
        }

        [Fact]
        public void QuickAccessPanelOfAnotherScreenLeadsHomeAndToTheOtherScreens()
        {
            using var s = Welcome();
            s.Run("click Canvas/Screens/TLC Stains", "click Canvas/QuickAccessPanel/Home");
            Assert.Equal("WelcomeScreen", Scene);
            s.Run("click Canvas/Screens/TLC Stains", "click Canvas/QuickAccessPanel/Items/NMR Viewer");
            Assert.Equal("NMRViewer", Scene);
        }

        [Fact]
        public void HelpTipGoesUnderItsButtonsCanvasAfterTheNotePadCloses()
        {
            using var s = Welcome();
            // The note is opened, the scene changed and then changed back, and the note closed
            // before pointing at Webpage, so the tip must find its place again.
            s.Run("click Canvas/Notes", "click Canvas/Screens/TLC Stains", "click Canvas/QuickAccessPanel/Home", "click " + NC + "Close", "click Canvas/Webpage");
            Assert.Contains("\"The studio's web page\"", s.Show("Canvas/PopUpHelper(Clone)"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void DefaultScreenOnWithNoneSavedStartsOnTheWelcomeScreen()
        {
            using var s = Welcome();
            s.Run("click Canvas/Settings", "toggle " + SC + "DefaultSceneToggle on");
            s.Restart();
            s.Run("wait 4");
            Assert.Equal("WelcomeScreen", Scene);
        }

        [Fact]
        public void HelpTipShowsOnPointingUnlessOffAndButtonsGrow()
        {
            using var s = Welcome();
            s.Run("click Canvas/Quit");
            Assert.Contains("\"Shut down the application\"", s.Show("Canvas/PopUpHelper(Clone)"));
            // The pointed button grows to 1.2, the tip clears after 3 s, and the button returns to
            // 1 once the dialog is answered.
            Assert.Equal(1.2f, s.Find("Canvas/Quit").transform.localScale.x, 3);
            s.Run("wait 3");
            Assert.Equal("", s.Show("Canvas/PopUpHelper(Clone)"));
            s.Run("click " + Btn + "No");
            Assert.Equal(1f, s.Find("Canvas/Quit").transform.localScale.x, 3);
            // With pop-up help off, pointing at the button shows no tip.
            s.Run("click Canvas/Settings", "toggle " + SC + "PopUpHelpToggle off", "click " + SC + "Close", "click Canvas/Quit");
            Assert.Equal("", s.Show("Canvas/PopUpHelper(Clone)"));
            var tile = (RectTransform)s.Find("Canvas/Screens/PeriodicTable").transform;
            Host.PointAt(tile.gameObject, Vector2.zero);
            // Pointing at the tile widens it from 160 to 320 and moves it to sibling index 9;
            // pointing at nothing restores both.
            Assert.Equal((320f, 9), (tile.sizeDelta.x, tile.GetSiblingIndex()));
            Host.PointAt(null, Vector2.zero);
            Assert.Equal((160f, 0), (tile.sizeDelta.x, tile.GetSiblingIndex()));
        }

        [Fact]
        public void WebLinksHandTheAddressOverOrSayThereIsNoConnection()
        {
            using var s = Welcome();
            TextWriter console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            // Console output is captured to count the OpenURL lines and restored in the finally
            // block.
            try { s.Run("click Canvas/Webpage", "click Canvas/AppPage", "click Canvas/Advert", "click AdvertCanvas(Clone)/Open", "click AdvertCanvas(Clone)/Close"); }
            finally { Console.SetOut(console); }
            // Three of the five clicks hand over the same address.
            Assert.Equal(3, printed.ToString().Split("Application.OpenURL: https://www.studio-site.example/main").Length - 1);
            Assert.Null(s.Player.TryFind("AdvertCanvas(Clone)"));
            // With no connection, the click shows an error instead of opening the page.
            Application.internetReachability = NetworkReachability.NotReachable;
            s.Run("click Canvas/Webpage");
            Assert.Contains("Error. Check your internet connection.", s.Show(MW));
        }
    }
}
