// Builder of the NMR impurity search screen: the simple view (a shift typed on a keypad, searched
// in a solvent's table) and the advanced view (a report typed on the NMR keyboard, the compound's
// values, solvent choice, table listing), switched by NMRSimpleAdvancedSwap.
using NMR;
using NMRPanel;
using UnityEngine;
using UnityEngine.UI;

namespace ChemPlayer
{
    /// <summary>
    /// Builds the NMR impurity screen. Solvents feeds three sets of buttons (the simple search, the
    /// advanced solvent window and the report keyboard), so an entry added there appears in all
    /// three.
    /// </summary>
    public static class NMRImpuritiesScene
    {
        /// <summary>The solvents whose tables are NMRSolvents/impurities_&lt;solvent&gt;.</summary>
        public static readonly string[] Solvents = { "DMSO", "CDCl3", "D2O", "CD3OD", "Acetone", "C6D6", "CD3CN" };

        /// <summary>
        /// Builds both views into one canvas, then a Swap button whose NMRSimpleAdvancedSwap holds
        /// both views and the button's own label. The advanced view is hidden at the end, so the
        /// simple view shows first and the label "Advanced" names the hidden one.
        /// </summary>
        public static void Build()
        {
            GameObject canvas = Ui.Canvas();
            Transform c = canvas.transform;
            Ui.Text(c, "Title", "NMR Impurities");

            GameObject simple = Simple(c);
            // The advanced panel keeps the root Canvas component, the one on the object that
            // Ui.Canvas returned.
            GameObject advanced = Advanced(c, canvas.GetComponent<Canvas>());

            // The caption names the hidden view.
            Button button = Ui.Button(c, "Swap", "Advanced");
            NMRSimpleAdvancedSwap swap = button.gameObject.AddComponent<NMRSimpleAdvancedSwap>();
            swap.SimpleObject = simple;
            swap.AdvancedObject = advanced;
            // The button's own label Text, found among its children, so the swap can rewrite the
            // caption after each switch.
            swap.Caption = button.GetComponentInChildren<Text>();
            button.onClick.AddPersistentListener(Ui.M(swap, "Swap"));
            advanced.SetActive(false);
            // The compound's values are typed on the on-screen keyboard.
            KeyboardBuilders.VirtualKeyboard(c);
            Ui.BackKeyAndQuickAccess(c);
        }

        /// <summary>
        /// Each call builds a separate template tile: a parentless button with an empty caption and
        /// no listener. Each view keeps its own as the prefab of its result tiles.
        /// </summary>
        static Button ResultTile() =>
            Host.BuildAsset(() => Ui.Button(null, "Result", "", null).gameObject).GetComponent<Button>();

        /// <summary>
        /// Makes a scroll view and renames its content to the given name. The content, not the
        /// scroll root, is returned because the result tiles go under it.
        /// </summary>
        static Transform Results(Transform parent, string content)
        {
            ScrollRect sr = Ui.Scroll(parent, "Results", 900, 500);
            sr.content.gameObject.name = content;
            return sr.content;
        }

        static GameObject Simple(Transform c)
        {
            GameObject view = Ui.Node("Simple", c, 1800, 900);
            Transform v = view.transform;
            // The search component sits on the view root, and the results holder is a child of
            // that root, so hiding the view through the swap also hides its results.
            NMRSimpleImpuritySearch search = view.AddComponent<NMRSimpleImpuritySearch>();
            search.Input = Ui.Input(v, "Input", "shift [ppm]");

            Transform keypad = Ui.Node("Keypad", v, 500, 300).transform;
            // Digit keys pass their digit as a string argument to AddNumber, for example "7". The
            // period and Clean keys pass no argument.
            for (int d = 0; d <= 9; d++)
                Ui.Button(keypad, d.ToString(), d.ToString(), Ui.M(search, "AddNumber"), d.ToString());
            Ui.Button(keypad, ".", ".", Ui.M(search, "AddPeriod"));
            Ui.Button(keypad, "Clean", "Clean", Ui.M(search, "Clean"));

            Transform buttons = Ui.Node("Search", v, 1200, 40).transform;
            // Each solvent button passes its own name, so tapping "CDCl3" calls Search("CDCl3").
            foreach (string s in Solvents)
                Ui.Button(buttons, s, s, Ui.M(search, "Search"), s);

            search.ResultsHolder = Results(v, "ResultsHolder");
            search.ResultPrefab = ResultTile();
            return view;
        }

        /// <summary>
        /// Builds the advanced view around an NMRPanel on its root. The solvent window and the
        /// report keyboard are built as children and start hidden; each is opened by a button in
        /// the Buttons row.
        /// </summary>
        static GameObject Advanced(Transform c, Canvas rootCanvas)
        {
            GameObject view = Ui.Node("Advanced", c, 1800, 900);
            Transform v = view.transform;
            NMRPanel.NMRPanel panel = view.AddComponent<NMRPanel.NMRPanel>();
            panel.Canvas = rootCanvas;
            panel.NMRSolventCaptionText = Ui.Text(v, "NMRSolventCaptionText", "", 400, 30);
            panel.NMRStringInputField = Ui.Input(v, "NMRStringInputField", "1H NMR report", 1200, 100);

            // Each compound field: a tap makes it the active field, highlights it and opens the keyboard for it.
            Transform compound = Ui.Node("Compound", v, 1200, 60).transform;
            // The panel keeps each returned input field so it can read the compound's typed value.
            panel.CompoundsMolecularWeight = CompoundField(compound, panel, "MolecularWeight", "Molecular weight [g/mol]", "CompoundsMolecularWeight");
            panel.CompoundsProtons = CompoundField(compound, panel, "Protons", "Number of protons", "CompoundsProtons");
            panel.CompoundsIntegral = CompoundField(compound, panel, "Integral", "Integral", "CompoundsIntegral");

            GameObject solventPanel = Ui.Node("NMRSolventPanel", v, 800, 300);
            foreach (string s in Solvents)
                Ui.Button(solventPanel.transform, s, s, Ui.M(panel, "SelectNMRSolvent"), s);
            Ui.Button(solventPanel.transform, "Close", "Close", Ui.M(panel, "CloseNMRSolventSelectionWindow"));
            panel.NMRSolventPanel = solventPanel;

            NMRKeyboard keyboard = Keyboard(v, panel);

            Transform buttons = Ui.Node("Buttons", v, 1200, 40).transform;
            Ui.Button(buttons, "Search", "Search", Ui.M(panel, "InitilizeSearch"));
            Ui.Button(buttons, "Keyboard", "Keyboard", Ui.M(keyboard, "OpenNMRKeyboard"));
            // Opens the solvent window by calling SetActive(true) on it directly. The window's own
            // Close button goes through the panel instead.
            Ui.Button(buttons, "Solvent", "Solvent", Ui.M(solventPanel, "SetActive"), true);
            Ui.Button(buttons, "Database", "Database", Ui.M(panel, "DisplayImpurityDatabase"));
            Ui.Button(buttons, "Example", "Example", Ui.M(panel, "Example"));
            Ui.Button(buttons, "LoadFile", "Load file", Ui.M(panel, "LoadFile"));
            Ui.Button(buttons, "Clean", "Clean", Ui.M(panel, "GlobalClean"));

            // The panel takes the content's GameObject, while the simple view takes the content's
            // Transform.
            panel.ResultScrollViewContent = Results(v, "ResultScrollViewContent").gameObject;
            panel.ResultButtonPrefab = ResultTile();
            // Hidden only after its buttons exist; the Solvent button shows it again.
            solventPanel.SetActive(false);
            return view;
        }

        /// <summary>
        /// Builds a compound row: a button holding the input field. Its three persistent listeners
        /// run in the order added, so the panel learns the active field and its caption before
        /// OpenVirtualKeyboard runs. For "Protons", the row sets CompoundsProtons and "Number of
        /// protons", then opens the keyboard.
        /// </summary>
        static InputField CompoundField(Transform parent, NMRPanel.NMRPanel panel, string name, string caption, string field)
        {
            Button row = Ui.Button(parent, name, caption);
            InputField input = Ui.Input(row.transform, field, caption);
            row.onClick.AddPersistentListener(Ui.M(panel, "SetActiveInputField"), input);
            row.onClick.AddPersistentListener(Ui.M(panel, "SetActiveInputFieldCaption"), caption);
            row.onClick.AddPersistentListener(Ui.M(panel, "OpenVirtualKeyboard"));
            // NMRChangeActiveInput gets the row's field and a pale yellow colour for marking it as
            // active.
            NMRChangeActiveInput active = row.gameObject.AddComponent<NMRChangeActiveInput>();
            active.ActivateThisInputField = input;
            active.ActivatedColour = new Color(1f, 0.9f, 0.5f);
            return input;
        }

        /// <summary>The report keyboard: its panel (hidden until opened) with the text, keys and accept buttons.</summary>
        static NMRKeyboard Keyboard(Transform v, NMRPanel.NMRPanel panel)
        {
            // NMRKeyboard sits on the outer node and everything it shows sits on MainPanel. Hiding
            // MainPanel at the end therefore leaves the component's own object active.
            NMRKeyboard kb = Ui.Node("NMRKeyboard", v, 1800, 600).AddComponent<NMRKeyboard>();
            GameObject main = Ui.Node("MainPanel", kb.transform, 1800, 600);
            Transform m = main.transform;
            kb.MainPanel = main;
            kb.Input_Field = Ui.Input(m, "Input_Field", "", 1600, 100);
            // This caption lives on the keyboard's panel but is handed to NMRPanel. Its starting
            // text names DMSO, the first entry in Solvents.
            panel.NMRKeyboardSolventCaption = Ui.Text(m, "NMRKeyboardSolventCaption", "Current solvent: DMSO", 400, 30);

            Transform keys = Ui.Node("Keys", m, 1600, 300).transform;
            for (int d = 0; d <= 9; d++)
                Ui.Button(keys, d.ToString(), d.ToString(), Ui.M(kb, "InsertSymbol"), d.ToString());
            foreach (string s in new[] { "s", "d", "t", "q", "m", "br", "H", "J", "=", "Hz", ",", " " })
                Ui.Button(keys, s == " " ? "Space" : s, s, Ui.M(kb, "InsertSymbol"), s);
            Ui.Button(keys, ".", ".", Ui.M(kb, "AddPeriod"));
            Ui.Button(keys, "-", "-", Ui.M(kb, "AddMinus"));
            Ui.Button(keys, "(H)", "(H)", Ui.M(kb, "RoundBracket"));
            Ui.Button(keys, "[]", "[]", Ui.M(kb, "SquareBracket"));
            Ui.Button(keys, "Backspace", "Backspace", Ui.M(kb, "Backspace"));
            Ui.Button(keys, "Left", "<", Ui.M(kb, "MoveLeft"));
            Ui.Button(keys, "Right", ">", Ui.M(kb, "MoveRight"));
            Ui.Button(keys, "Clean", "Clean", Ui.M(kb, "Clean"));

            Transform accept = Ui.Node("AcceptIn", m, 1600, 40).transform;
            foreach (string s in Solvents)
                Ui.Button(accept, s, s, Ui.M(kb, "AcceptSolvent"), s);
            Ui.Button(m, "Accept", "Accept", Ui.M(kb, "Accept"));
            Ui.Button(m, "Reject", "Reject", Ui.M(kb, "Reject"));
            Ui.Button(m, "LoadFile", "Load file", Ui.M(kb, "LoadFile"));
            // The keyboard starts closed; the Keyboard button of the advanced view calls
            // OpenNMRKeyboard.
            main.SetActive(false);
            return kb;
        }
    }
}
