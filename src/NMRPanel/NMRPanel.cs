/*
 * Drives the advanced impurity panel. A report, typed or loaded from a file, is parsed into shifts
 * and matched against the selected solvent's impurity table. When the compound's molecular weight,
 * proton count and integral parse, each hit gets molar and weight percentages before it is shown
 * as a button. InitilizeSearch runs GenerateInputShifts, SearchForMatchingImpurities and
 * DisplayResult in that order, and they pass data along through the private lists, which
 * DisplayResult empties afterwards. The table starts as DMSO and is replaced on solvent selection;
 * the virtual keyboard writes into whichever input field was registered last.
 */
using ChemicalCalculations;
using NMR;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using VKeyboard;

namespace NMRPanel
{
    public class NMRPanel : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Set by the first panel to start; a later instance destroys its own GameObject.
        /// </summary>
        public static NMRPanel instance;

        private string NMRSolventPrefix = "Selected NMR solvent: ";

        #region UI
        /// <summary>
        /// Static, so the keyboard callback writes into the field from the latest
        /// SetActiveInputField call on any panel.
        /// </summary>
        [HideInInspector] internal static InputField ActiveInputField;
        [HideInInspector] internal static string ActiveInputFieldCaption;
        public InputField NMRStringInputField;
        public InputField CompoundsMolecularWeight;
        public InputField CompoundsProtons;
        public InputField CompoundsIntegral;
        public Text NMRSolventCaptionText;
        public Text NMRKeyboardSolventCaption;
        public GameObject NMRSolventPanel;
        public GameObject ResultScrollViewContent;
        public Button ResultButtonPrefab;
        public Canvas Canvas;
        #endregion

        #region Databases
        /// <summary>
        /// Replaced whole by GenerateImpurityDatabase; it is null after a failed load.
        /// </summary>
        private List<NMRImpurity> _impurityDatabase = new List<NMRImpurity>();
        private List<double?> _simpleInputShifts = new List<double?>();
        /// <summary>
        /// Shift-impurity pairs from the simple search; SearchForMatchingImpurities turns each one
        /// into one entry of _advancedImpurityMatches.
        /// </summary>
        private List<Tuple<double, NMRImpurity>> _matchingImpurities = new List<Tuple<double, NMRImpurity>>();
        private List<NMRImpurityMatch> _advancedImpurityMatches = new List<NMRImpurityMatch>();
        #endregion

        #endregion

        #region Unity Methods
        void Start()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }

            // The panel starts with the DMSO table, so a search works before any solvent is
            // chosen.
            GenerateImpurityDatabase("DMSO");
        }
        #endregion



        #region Virtual Keyboard related Methods
        public void OpenVirtualKeyboard() =>
            VirtualKeyboard.OpenVirtualKeyboard(UpdateInputField, ActiveInputFieldCaption);

        public void SetActiveInputField(InputField setActive) =>
            ActiveInputField = setActive;

        public void SetActiveInputFieldCaption(string caption) =>
            ActiveInputFieldCaption = caption;

        /// <summary>
        /// With no field registered this throws, so SetActiveInputField must run before the
        /// keyboard returns text.
        /// </summary>
        private void UpdateInputField(string text) =>
            ActiveInputField.text = text;
        #endregion

        #region NMR Solvent Selection 
        public void CloseNMRSolventSelectionWindow()
        {
            if (NMRSolventPanel.activeSelf)
            {
                NMRSolventPanel.SetActive(false);
            }
        }
        #endregion

        public void LoadFile()
        {
            StartCoroutine(GetPath(Canvas));
        }

        IEnumerator GetPath(Canvas canvas)
        {
            AndroidFileBrowserOpener fb = new AndroidFileBrowserOpener(this, canvas);

            // Waits for the browser to finish; the chosen path is then read from a static on
            // AndroidFileBrowserOpener.
            yield return fb.coroutine;

            string path = AndroidFileBrowserOpener.ReturnPath;

            // A null or empty path ends the coroutine without a message.
            if (path is null || path == string.Empty)
            {
                yield break;
            }

            string report = null;

            try
            {
                report = UtilityFunctions.OpenFile(path);
            }
            catch (Exception e)
            {
                ModalWindowInitializer.ShowMessage("Error while opening the file\n" + e.Message);
                yield break;
            }

            if(report == null)
            {
                ModalWindowInitializer.ShowMessage("Error while opening the file!");
            }
            else
            {
                // The loaded report replaces the field's text and the search runs on it at once.
                NMRStringInputField.text = report;
                StartCoroutine(StartSearchCoroutine());
            }
        }

        IEnumerator StartSearchCoroutine()
        {
            // StartCoroutine runs this body up to the yield straight away, so the search finishes
            // within the call that started it.
            InitilizeSearch();
            yield return null;
        }

        #region Container for various tools
        public void GenerateImpurityDatabase(string solvent)
        {
            // GenerateImpurityTable sets its out value to null on failure, so the old table is not
            // kept and the caption still names the previous solvent.
            _impurityDatabase = null;

            if (NMRTools.GenerateImpurityTable("NMRSolvents/impurities_" + solvent, out _impurityDatabase))
            {
                NMRSolventCaptionText.text = NMRSolventPrefix + solvent;
            }
            else
            {
                Debug.Log("NMRPane: GenerateImpurityDatabase -> Generation of inpurity table failed.");
            }
        }

        public void DisplayImpurityDatabase()
        {
            if (_impurityDatabase.Count == 0)
            {
                return;
            }

            // One builder is reused and reset by Length = 0 after each tile; a missing second or
            // third shift prints as empty text.
            StringBuilder sb = new StringBuilder();
            ClearResultWindow();

            for (int i = 0; i < _impurityDatabase.Count; i++)
            {
                NMRImpurity temp = _impurityDatabase[i];

                sb.AppendLine(temp.name);
                sb.Append(temp.shift + " ");
                sb.Append(temp.shift_two + " ");
                sb.AppendLine(temp.shift_three + "ppm");
                sb.Append(temp.mw.ToString());
                sb.Append("[g/mol");

                Button button = Instantiate(ResultButtonPrefab);
                button.transform.SetParent(ResultScrollViewContent.transform);
                button.transform.localScale = Vector3.one;
                button.transform.GetComponentInChildren<Text>().text = sb.ToString();
                sb.Length = 0;
            }
            sb = new StringBuilder();
        }

        public void SelectNMRSolvent(string solvent)
        {
            // Old tiles are cleared because they come from the previous solvent's table.
            ClearResultWindow();
            GenerateImpurityDatabase(solvent);
            CloseNMRSolventSelectionWindow();
            NMRKeyboardSolventCaption.text = "Current solvent: " + solvent;
        }


        public void GenerateInputShifts()
        {
            List<double?> returnList = new List<double?>();

            // On a parse failure the previous _simpleInputShifts stay; once DisplayResult has
            // emptied them, the next search ends early.
            if (!NMRTools.ReturnMatchingShifts(NMRStringInputField.text, out returnList))
            {
                return;
            }
            else
            {
                _simpleInputShifts = returnList;
                returnList = null;
            }
        }

        public void GenerateInputShifts(string input)
        {
            List<double?> returnList = new List<double?>();

            if (!NMRTools.ReturnMatchingShifts(input, out returnList))
            {
                return;
            }
            else
            {
                _simpleInputShifts = returnList;
            }
        }


        /// <summary>
        /// Builds one tile per advanced match as "impurity at &lt;shift&gt; ppm may be:" followed
        /// by the name, plus a "wt %: ..., mol %: ..." line only when values were calculated.
        /// </summary>
        public void DisplayResult()
        {
            ClearResultWindow();

            if (_advancedImpurityMatches.Count <= 0)
            {
                Debug.Log("_advancedImpuirtyMatch.Count = 0");
                return;
            }

            StringBuilder sb;

            for (int i = 0; i < _advancedImpurityMatches.Count; i++)
            {
                sb = new StringBuilder();

                NMRImpurityMatch temp = _advancedImpurityMatches[i];

                string f_shift = temp.MATCHED_SHIFT.ToString();

                string name = temp.IMPURITY.name;


                string molPer;
                string wtPer;

                if (!temp.CONTAINS_CALC_VALUES)
                {
                    molPer = wtPer = "N/A";
                }
                else
                {
                    molPer = MathFunc.RoundDouble(temp.MOL_PER, 3).ToString();
                    wtPer = MathFunc.RoundDouble(temp.WT_PER, 3).ToString();
                }

                Button button = Instantiate(ResultButtonPrefab);
                button.transform.SetParent(ResultScrollViewContent.transform);
                button.transform.localScale = Vector3.one;

                sb.Append("impurity at ");
                sb.Append(f_shift);
                sb.AppendLine(" ppm may be:");
                sb.Append(name);

                if (!temp.CONTAINS_CALC_VALUES)
                {
                    molPer = wtPer = "N/A";
                }
                else
                {
                    molPer = MathFunc.RoundDouble(temp.MOL_PER, 3).ToString();
                    wtPer = MathFunc.RoundDouble(temp.WT_PER, 3).ToString();

                    sb.Append("\nwt %: ");
                    sb.Append(wtPer);
                    sb.Append(", mol %: ");
                    sb.Append(molPer);
                }

                button.transform.GetComponentInChildren<Text>().text = sb.ToString();

            }
            // The three lists are cleared after display, so results are shown once and the next
            // InitilizeSearch starts from empty lists.
            _advancedImpurityMatches.Clear();
            _matchingImpurities.Clear();
            _simpleInputShifts.Clear();
            sb = new StringBuilder();
            sb = null;
        }

        public void ClearResultWindow()
        {
            // Destroy takes effect at frame end, so childCount and the indices stay stable while
            // the loop runs.
            for (int i = 0; i < ResultScrollViewContent.transform.childCount; i++)
            {
                Destroy(ResultScrollViewContent.transform.GetChild(i).gameObject);
            }
        }


        public void SearchForMatchingImpurities()
        {
            // An empty report field returns before the previous matches are cleared.
            if (NMRStringInputField.text == string.Empty)
            {
                return;
            }

            _matchingImpurities.Clear();

            if (_simpleInputShifts.Count == 0)
            {
                return;
            }

            // A false return leaves the out list null, so it is replaced with an empty list at
            // once.
            if (!NMRTools.SimpleOutputImpuritySearch(_simpleInputShifts, _impurityDatabase, out _matchingImpurities))
            {
                ModalWindowInitializer.ShowMessage("No known impurity was found.");
                _matchingImpurities = new List<Tuple<double, NMRImpurity>>();
                return;
            }

            // The count is of shift-impurity pairs, so one impurity hit at two shifts counts
            // twice.
            ModalWindowInitializer.ShowMessage(_matchingImpurities.Count.ToString() + " matches were found.");
            
            if (_matchingImpurities.Count > 0)
            {
                _advancedImpurityMatches.Clear();

                double molWt;
                double numProtons;
                double integral;

                bool inputCheck = true;

                // Each field is parsed with the invariant culture (period decimals); a bad one is
                // overwritten with error text, which fails again until it is retyped.
                if (!double.TryParse(CompoundsMolecularWeight.text, NumberStyles.Float, CultureInfo.InvariantCulture, out molWt))
                {
                    CompoundsMolecularWeight.text = "Error: check input value";
                    inputCheck = false;
                }
                if (!double.TryParse(CompoundsProtons.text, NumberStyles.Float, CultureInfo.InvariantCulture, out numProtons))
                {
                    CompoundsProtons.text = "Error: check input value";
                    inputCheck = false;
                }
                if (!double.TryParse(CompoundsIntegral.text, NumberStyles.Float, CultureInfo.InvariantCulture, out integral))
                {
                    CompoundsIntegral.text = "Error: check input value";
                    inputCheck = false;
                }

                // With any compound value missing, every hit is still listed, flagged as lacking
                // percentages so DisplayResult shows N/A.
                if (!inputCheck)
                {
                    for (int i = 0; i < _matchingImpurities.Count; i++)
                    {
                        _advancedImpurityMatches.Add(new NMRImpurityMatch(_matchingImpurities[i].Second, 0, 0, _matchingImpurities[i].First, false));
                    }
                    return;
                }


                // One compound object serves every hit; AdvancedImpurityMatch can still return
                // true without percentages, for instance when the shift's multiplet is not found
                // in the report, and that entry also shows N/A.
                NMRCompound targetCompound = new NMRCompound(molWt, numProtons, integral, true);

                for (int i = 0; i < _matchingImpurities.Count; i++)
                {
                    NMRImpurityMatch tempImpurityMatch = new NMRImpurityMatch();

                    // The matched shift is turned back into the report's period-decimal text to
                    // find its multiplet in the report.
                    if (!NMRTools.AdvancedImpurityMatch(NMRStringInputField.text,
                        _matchingImpurities[i].First.ToString(CultureInfo.InvariantCulture),
                        _matchingImpurities[i].Second,
                        targetCompound,
                        out tempImpurityMatch))
                    {
                        Debug.Log("Error while calculating data.");
                        // A false result, from empty text or a failed percentage calculation,
                        // still lists the hit without percentages.
                        tempImpurityMatch = new NMRImpurityMatch(_matchingImpurities[i].Second, 0, 0, _matchingImpurities[i].First, false);
                    }

                    _advancedImpurityMatches.Add(tempImpurityMatch);

                }
            }
            else
            {
                Debug.Log("Matching impurity was not found");
            }
        }

        public void InitilizeSearch()
        {
            // Shifts must be parsed before the search, and DisplayResult must come last since it
            // empties the lists.
            GenerateInputShifts();
            SearchForMatchingImpurities();
            DisplayResult();
        }


        #endregion

        #region Misc. Methods
        public void GlobalClean()
        {
            // Clears every input, tile and list so a new report starts from nothing; the solvent
            // table is kept.
            NMRStringInputField.text = CompoundsIntegral.text = CompoundsProtons.text = CompoundsMolecularWeight.text = string.Empty;
            ClearResultWindow();
            _advancedImpurityMatches.Clear();
            _simpleInputShifts.Clear();
            _matchingImpurities.Clear();
        }

        public void Example()
        {
            GlobalClean();

            // Sample DMSO report; the parsers strip its spaces and "Hz", and each peak ends with
            // its integral in square brackets as AdvancedImpurityMatch expects. The search is not
            // started here.
            NMRStringInputField.text = "1H NMR (400 MHz, DMSO-d6) δ 1.09 (t, J = 7.0 Hz, 3H) [1.1], 1.17 (t, J = 7.1 Hz, 1H)[1.2], 1.99 (s, 1H)[1.3], 2.07 (s, 6H)[1.4], 3.16 (s, 2H)[1.5], 3.17 (s, 3H)[1.6], 3.32 (s, 0.26H)[1.7], 3.38 (q, J = 7.0 Hz, 2H)[1.8], 4.03 (q, J = 7.1 Hz, 1H)[1.9], 4.09 (q, J = 5.3 Hz, 2H)[2.0], 5.75 (s, 1H)[2.1].";
            CompoundsMolecularWeight.text = "300";
            CompoundsProtons.text = "2";
            CompoundsIntegral.text = "2.2";
        }

        public void AddTile()
        {
            Button button = Instantiate(ResultButtonPrefab);
            button.transform.SetParent(ResultScrollViewContent.transform);
            button.transform.localScale = Vector3.one;
            // Fixed sample text showing the tile layout; no search data is used.
            button.transform.GetComponentInChildren<Text>().text = "2.00 ppm - Ethyl Acetate - 2.00 wt % - 2.00 mol %";
        }

        #endregion
    }
}
