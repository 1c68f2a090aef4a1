/*
 * Looks up one typed chemical shift in a solvent's impurity table and lists the candidates as
 * buttons. Search clears old tiles, parses the input, loads the table named by the solvent, runs
 * NMRTools.SimpleOutputImpuritySearch and, on a hit, stores the shift text for DisplayResult to
 * put in every tile. AddNumber, AddPeriod and Clean edit the same InputField that Search reads,
 * and AddPeriod keeps it to at most one decimal separator.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace NMR
{
    public class NMRSimpleImpuritySearch : MonoBehaviour
    {
        #region Fields
        #region UI
        public InputField Input;
        public Button ResultPrefab;
        public Transform ResultsHolder;
        #endregion

        #region Rstule Databases
        /// <summary>
        /// Text of the last matched shift; DisplayResult puts it in every tile, so it must be set
        /// before DisplayResult runs.
        /// </summary>
        private string shift;
        /// <summary>
        /// Filled by the search as (shift, impurity) pairs; after a search with no match it is
        /// null, which is why DisplayResult is only called on success.
        /// </summary>
        private List<Tuple<double, NMRImpurity>> impurities = new List<Tuple<double, NMRImpurity>>();
        private List<NMRImpurity> database = new List<NMRImpurity>();
        #endregion
        #endregion

        public void Search(string solvent)
        {
            CleanResult();

            if (Input.text == string.Empty)
            {
                ModalWindowInitializer.ShowMessage("<color='yellow'>First provide a shift value </color>", null, 3);
                return;
            }

            // A typed comma counts as the decimal separator too, as in AddPeriod.
            if (!double.TryParse(Input.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double f_shift))
            {
                ModalWindowInitializer.ShowMessage("Error - check if shift format is correct.");
                return;
            }

            // The table is reloaded on every search, so a solvent change needs no separate step;
            // solvent "DMSO" reads resource NMRSolvents/impurities_DMSO.
            if (!NMRTools.GenerateImpurityTable("NMRSolvents/impurities_" + solvent, out database))
            {
                ModalWindowInitializer.ShowMessage("Error - not able to initilize impurity database. Please send the error report. ");
                return;
            }

            List<double?> shifts = new List<double?>();
            shifts.Add(f_shift);

            if (NMRTools.SimpleOutputImpuritySearch(shifts, database, out impurities))
            {
                ModalWindowInitializer.ShowMessage("Matching impurity was found.");
                shift = f_shift.ToString();
                DisplayResult();
            }
            else
            {
                ModalWindowInitializer.ShowMessage("Matching impurity was not found.");
            }
        }

        private void DisplayResult()
        {
            // With one typed shift each impurity appears at most once, so each tile stands for one
            // candidate.
            for (int i = 0; i < impurities.Count; i++)
            {
                StringBuilder sb = new StringBuilder();
                NMRImpurity temp = impurities[i].Second;

                string name = temp.name;

                Button button = Instantiate(ResultPrefab);
                button.transform.SetParent(ResultsHolder);
                button.transform.localScale = Vector3.one;

                sb.Append("impurity at: " + shift);
                sb.AppendLine(" ppm may be:");
                sb.Append(name);
                button.transform.GetComponentInChildren<Text>().text = sb.ToString();
            }
        }

        private void CleanResult()
        {
            // The count is read once; Unity's Destroy takes effect at frame end, so the children
            // stay indexable through the loop.
            int count = ResultsHolder.childCount;

            for (int i = 0; i < count; i++)
            {
                Destroy(ResultsHolder.GetChild(i).gameObject);
            }
        }

        #region Number and Period adder related Methods
        public void AddNumber(string input)
        {
            Input.text += input;
        }
        public void AddPeriod()
        {
            // Either separator blocks a second one, so the text never holds two.
            if (Input.text.Contains(".") || Input.text.Contains(","))
            {
                return;
            }
            Input.text += ".";
        }
        #endregion

        public void Clean()
        {
            Input.text = string.Empty;
        }


        public void AddTile()
        {
            Button button = Instantiate(ResultPrefab);
            button.transform.SetParent(ResultsHolder);
            button.transform.localScale = Vector3.one;
            button.transform.GetComponentInChildren<Text>().text = "2.00 ppm - Ethyl Acetate - 2.00 wt % - 2.00 mol %";
        }
    }
}
