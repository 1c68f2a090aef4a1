/*
 * Tests the impurity search screen in its two views. The simple view reads one shift from a keypad
 * and lists the matching impurities for the solvent button pressed. The advanced view, reached
 * through Swap, reads a whole peak report from a text field, the NMR keyboard or a file. When
 * compound values are present it adds weight and mole percentages. Results are counted as
 * "Result(Clone)" tiles in the dumped text, and messages are read from the modal window's message
 * text. Each test opens a fresh session, so both views start empty.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NMRImpuritiesTests
    {
        /// <summary>
        /// P, B and K are whole click commands ending in "/", so only a button name is appended. A
        /// is a bare path used for Show and for building commands.
        /// </summary>
        const string P = "click Canvas/Simple/Keypad/", A = "Canvas/Advanced/", B = "click Canvas/Advanced/Buttons/",
            K = "click Canvas/Advanced/NMRKeyboard/MainPanel/", Msg = "ModalWindow(Clone)/Window/Message";

        static Session Open(bool advanced)
        {
            var s = new Session().Open("NMR Impurities");
            // Only the advanced view needs the Swap click, followed by a short wait before its
            // buttons are used.
            if (advanced) s.Run("click Canvas/Swap", "wait 0.02");
            return s;
        }

        /// <summary>
        /// Splitting gives one more piece than there are markers: a text holding "Result(Clone)"
        /// twice splits into 3 pieces and counts 2.
        /// </summary>
        static int Tiles(string shown) => shown.Split("Result(Clone)").Length - 1;

        [Fact]
        public void SimpleSearchListsMatchesSaysWhenNoneAndRefusesText()
        {
            using var s = Open(false);
            // The second "." is dropped, so the keypad yields 7.26, as the asserts below confirm.
            s.Run(P + "7", P + ".", P + ".", P + "2", P + "6", "click Canvas/Simple/Search/CDCl3");
            string results = s.Show("Canvas/Simple/Results");
            Assert.Contains("\"impurity at: 7.26 ppm may be:\\nresidual solvent (CHCl3)\"", results);
            Assert.Contains("\"impurity at: 7.26 ppm may be:\\ntoluene\"", results);
            Assert.Equal(2, Tiles(results));
            // Clean empties the keypad first; otherwise 2.50 would be appended to 7.26.
            s.Run(P + "Clean", P + "2", P + ".", P + "5", P + "0", "click Canvas/Simple/Search/CDCl3", "wait 0.02");
            Assert.Contains("\"Matching impurity was not found.\"", s.Show(Msg));
            // A search with no match also clears the tiles of the previous search.
            Assert.Equal(0, Tiles(s.Show("Canvas/Simple/Results")));
            // Text typed past the keypad is refused with the format message instead of being
            // searched.
            s.Run("type Canvas/Simple/Input abc", "click Canvas/Simple/Search/DMSO");
            Assert.Contains("\"Error - check if shift format is correct.\"", s.Show(Msg));
        }

        [Fact]
        public void ExampleSearchGivesPercentagesAndGlobalCleanEmptiesAll()
        {
            using var s = Open(true);
            // Example fills in a sample report, and Search over it gives 17 tiles plus a count
            // message.
            s.Run(B + "Example", B + "Search");
            string results = s.Show(A + "Results");
            Assert.Contains("\"impurity at 1.09 ppm may be:\\ndiethyl ether\\nwt %: 7.609, mol %: 25\"", results);
            Assert.Contains("\"impurity at 3.32 ppm may be:\\nwater\\nwt %: 26.31, mol %: 85.599\"", results);
            Assert.Equal(17, Tiles(results));
            Assert.Contains("\"17 matches were found.\"", s.Show(Msg));
            // The report prints the solvent's 2.5 as 2.50.
            s.Run("type " + A + "NMRStringInputField 2.50 (s, 6H)[1.0]", B + "Search");
            // The assert stops at "wt %: " and checks only that percentages follow the DMSO-d5
            // match.
            Assert.Contains("\"impurity at 2.5 ppm may be:\\nresidual solvent (DMSO-d5)\\nwt %: ", s.Show(A + "Results"));
            s.Run(B + "Clean", "wait 0.02");
            Assert.Equal(0, Tiles(s.Show(A + "Results")));
            // Empty fields are removed from the dump first, so any "[input \"" still found would
            // be a field that Clean left filled.
            Assert.DoesNotContain("[input \"", s.Show(A).Replace("[input \"\"]", ""));
        }

        [Fact]
        public void CommaDecimalLocaleReadsThePeriodsOfKeypadAndReport()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German formatting uses a comma as the decimal separator. The finally block restores
            // the old culture so later tests, which run one at a time, keep theirs.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using var s = Open(false);
                s.Run(P + "7", P + ".", P + "2", P + "6", "click Canvas/Simple/Search/CDCl3");
                Assert.Contains("\\nresidual solvent (CHCl3)\"", s.Show("Canvas/Simple/Results"));
                s.Run("click Canvas/Swap", "wait 0.02", B + "Example", B + "Search");
                // The periods in both the keypad input and the report are still read, while the
                // percentages are printed with the comma, as 7,609.
                Assert.Contains("\\ndiethyl ether\\nwt %: 7,609, mol %: 25\"", s.Show(A + "Results"));
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void MissingCompoundValuesListMatchesWithoutPercentages()
        {
            using var s = Open(true);
            // No compound values were entered, so the match lists no percentages and the integral
            // field shows the error text.
            s.Run("type " + A + "NMRStringInputField 5.76 (s, 2H)[1.0]", B + "Search");
            Assert.Contains("\"impurity at 5.76 ppm may be:\\ndichloromethane\"", s.Show(A + "Results"));
            Assert.Contains("CompoundsIntegral  [input \"Error: check input value\"]", s.Show(A + "Compound"));
        }

        [Fact]
        public void ReportWithoutAnyNumberFindsNoShiftsAndDoesNotThrow()
        {
            using var s = Open(true);
            // Text with no number yields no shifts, so the search must end with no tiles and no
            // exception.
            s.Run("type " + A + "NMRStringInputField no peaks at all", B + "Search");
            Assert.Empty(Host.Exceptions);
            Assert.Equal(0, Tiles(s.Show(A + "Results")));
        }

        [Fact]
        public void KeyboardKeysAndBracketsTypeAtTheCaretAndAcceptInSolventSearches()
        {
            using var s = Open(true);
            s.Run(B + "Keyboard", K + "Keys/1", K + "Keys/.", K + "Keys/2", K + "Keys/6", K + "Keys/(H)");
            // RoundBracket edits the keyboard's own text at the caret, which lands before "H".
            Assert.Contains("[input \"1.26(▁H)\"]", s.Show(A + "NMRKeyboard"));
            // Trace: 2 goes before "H", the two Right presses pass "H" and ")", "[]" inserts a
            // pair with the caret between them, and 1.0 goes inside.
            s.Run(K + "Keys/2", K + "Keys/Right", K + "Keys/Right", K + "Keys/[]", K + "Keys/1", K + "Keys/.", K + "Keys/0");
            Assert.Contains("[input \"1.26(2H)[1.0▁]\"]", s.Show(A + "NMRKeyboard"));
            // One button sets the solvent, copies the keyboard text into the report field, runs
            // the search and hides the keyboard, as the four asserts check.
            s.Run(K + "AcceptIn/CDCl3");
            Assert.Contains("\"Selected NMR solvent: CDCl3\"", s.Show(A + "NMRSolventCaptionText"));
            Assert.Contains("[input \"1.26(2H)[1.0]\"]", s.Show(A + "NMRStringInputField"));
            Assert.Contains("\"impurity at 1.26 ppm may be:\\ngrease (hydrocarbon, per CH2 unit)\"", s.Show(A + "Results"));
            Assert.False(s.Find(A + "NMRKeyboard/MainPanel").activeInHierarchy);
        }

        [Fact]
        public void ReportFromTextFileWithValuesTypedOnKeyboardIsSearched()
        {
            using var s = Open(true);
            // The report keeps each peak's integral in square brackets after its parentheses, as
            // in the typed reports above.
            File.WriteAllText(Path.Combine(s.DataPath, "report.txt"), "1H NMR δ 1.09 (t, J = 7.0 Hz, 3H) [1.1], 7.00 (s, 1H)[2.2]");
            string gone = Path.Combine(s.DataPath, "gone.txt");
            File.WriteAllText(gone, "5.76 (s, 2H)[1.0]");
            const string V = "click Canvas/VirtualKeyboard/Panel/";
            // These fields open the general keyboard (path V), not the NMR keyboard. Each value
            // takes its own Accept: 300, 2 and 2.2.
            s.Run("click " + A + "Compound/MolecularWeight", V + "Keys/3", V + "Keys/0", V + "Keys/0", V + "Accept",
                "click " + A + "Compound/Protons", V + "Keys/2", V + "Accept",
                "click " + A + "Compound/Integral", V + "Keys/2", V + "Keys/.", V + "Keys/2", V + "Accept");
            // Picking a file in the browser loads and searches it at once, with no Search click.
            s.Run(B + "LoadFile", "click Canvas/AFBPanel(Clone)/Files/Viewport/Content/report.txt", "wait 0.02");
            Assert.Contains("\"impurity at 1.09 ppm may be:\\ndiethyl ether\\nwt %: 7.609, mol %: 25\"", s.Show(A + "Results"));
            // A file that is gone by the time it is opened.
            s.Run(B + "LoadFile");
            File.Delete(gone);
            s.Run("click Canvas/AFBPanel(Clone)/Files/Viewport/Content/gone.txt", "wait 0.02");
            Assert.Contains("\"Error while opening the file!\"", s.Show(Msg));
        }

        [Fact]
        public void SolventChoiceChangesCaptionsAndDatabaseListsTheTable()
        {
            using var s = Open(true);
            // Picking D2O sets the caption and closes the solvent panel.
            s.Run(B + "Solvent", "click " + A + "NMRSolventPanel/D2O");
            Assert.Contains("\"Selected NMR solvent: D2O\"", s.Show(A + "NMRSolventCaptionText"));
            Assert.False(s.Find(A + "NMRSolventPanel").activeInHierarchy);
            s.Run(B + "Keyboard");
            Assert.Contains("\"Current solvent: D2O\"", s.Show(A + "NMRKeyboard"));
            // Reject closes the keyboard without a search. Database then lists the whole table for
            // DMSO, with each tile giving a name, its shifts and its molar mass.
            s.Run(K + "Reject", B + "Solvent", "click " + A + "NMRSolventPanel/DMSO", B + "Database");
            string table = s.Show(A + "Results");
            Assert.Equal(34, Tiles(table));
            Assert.Contains("\"residual solvent (DMSO-d5)\\n2.5  ppm\\n83.16[g/mol\"", table);
            Assert.Contains("\"toluene\\n2.3 7.18 7.25ppm\\n92.14[g/mol\"", table);
        }

        [Fact]
        public void SwapShowsTheOtherViewAndNamesTheHiddenOne()
        {
            using var s = Open(false);
            s.Run("click Canvas/Swap");
            Assert.Contains("\"Simple\"", s.Show("Canvas/Swap"));
            Assert.DoesNotContain("Keypad", s.Show("Canvas"));
            Assert.Contains("NMRStringInputField", s.Show("Canvas"));
            s.Run("click Canvas/Swap");
            Assert.Contains("\"Advanced\"", s.Show("Canvas/Swap"));
            Assert.Contains("Keypad", s.Show("Canvas"));
        }
    }
}
