using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ChemicalCalculations;
using ChemicalCalculations.CalibarationCurveControl;
using ExtensionMethods;
using VKeyboard;

namespace CalibrationCurvePanel
{
    /// <summary>
    /// Handles the saved linear calibration curves f(x) = Ax + B and works out a sample's
    /// concentration from a reading and two volumes.
    /// </summary>
    public class CalibrationCurveController : MonoBehaviour
    {
        public static CalibrationCurveController instance;
        public static CalibrationCurve ACTIVECALIBRATIONCURVE { get; set; }

        /// <summary>
        /// Indexed by (int)prefixesEnum, so the order must match none, mili, micro, nano.
        /// </summary>
        public static string[] SIprefixes = new string[] { "", "m", "µ", "n", };
        public VirtualKeyboard VKinstance;
        public SIPrefixKeyboard SIKinstance;
        public GameObject ConcentrationPanel;

        public string CalibrationCurveFilename;

        ////////////Values are temporary until calibration curve is loaded in////////////
        public float reading = 100.0f;
        private decimal? ConcentrationFromCurve;
        private decimal? ConversionFromCurve;
        #region New UI vars
        [HeaderAttribute("New UI")]
        public InputField CC_Title_InputField;  // Creating new manual calibration curve - getting a title
        private float _cc_a_value, _cc_b_value;
        private string _cc_title_value;
        private bool _use_b_input;

        internal ConcentrationTextObject ActiveConcentrationInput;
        internal Text ActiveTextObject;

        private float initialVolume;
        public Text InitialVolumeTextObject;
        private float dilutedVolume;
        public Text DilutedVolumeTextObject;

        //Readout type
        [HideInInspector]
        private float readout;  // CV value - area under curve
        public Text ReadoutTextObject;
        // SI prefixes
        List<CalibrationCurve> curves = new List<CalibrationCurve>();
        [HideInInspector]
        public string initialVolumeSI = string.Empty;
        [HideInInspector]
        public string dilutedVolumeSI = string.Empty;
        private prefixesEnum resultEnum;
        [HideInInspector]
        public string resultSI = string.Empty;
        public enum ConcentrationTextObject { InitialVolume, DilutedToVolume };
        public enum SaveOrLoad { save, load };
        [HideInInspector]
        public prefixesEnum ActiveEnum;
        [HideInInspector]
        public enum prefixesEnum { none, mili, micro, nano };
        /// <summary>
        /// -1 means the next press shows milli first.
        /// </summary>
        private int resultPressedTimes = -1;
        private decimal? result;
        public Text ResultTextObject;

        public Dropdown CC_list_dropdown;
        public Text CalibrationCurveTextObject;
        #endregion

        /// <summary>
        /// The list must load before the saved index is read, because LoadCalibrationCurve indexes
        /// into the curves list.
        /// </summary>
        void Start()
        {
            instance = this;

            SaveOrLoadMethod(SaveOrLoad.load);

            CalibrationCurve cc;
            LoadCalibrationCurve(out cc);
            ACTIVECALIBRATIONCURVE = cc;
            PrintActiveCalibrationCurve();
        }

        private void SetCalibrationListDropdown(List<CalibrationCurve> calibrationCurves, Dropdown dropdown)
        {
            if (calibrationCurves == null)
            {
                throw new System.ArgumentNullException("CalibrationCurveController: SetCalibrationCurveList -> calibrationCurves == null");
            }

            // Clear the dropdown of saved OptionData
            dropdown.options.Clear();

            // For each existing CalibrationCurve in our List, get it's Title and add it as a OptionData in the dropdown
            for (int i = 0; i < calibrationCurves.Count; i++)
            {
                CalibrationCurve cc = calibrationCurves[i];
                // The option index matches the index in curves. Selection and removal rely on this.
                dropdown.options.Add(new Dropdown.OptionData("" + cc.Title + ": " + cc.A + "x+" + cc.B + ""));
            }

            // Sets the Text element that holds the current value of the dropdown to it's current value
            if (calibrationCurves.Count > 0)
            {
                // Shows the caption for the current dropdown value, which must be within range of
                // the new options.
                dropdown.GetComponentInChildren<Text>().text = dropdown.options[dropdown.value].text;
            }
            else
            {
                // If there is no CalibrationCurves in our List then show that there is no data
                dropdown.GetComponentInChildren<Text>().text = "No calibration curve data";
            }
        }

        /// <summary>
        /// Sets the active calibration curve to the one that is selected in CC_list_dropdown
        /// </summary>
        public void SetActiveCalibrationCurve()
        {
            // With an empty dropdown, a new curve is started through the keyboard instead of a
            // selection being made.
            if (CC_list_dropdown.options.Count == 0)
            {
                //if the dropdown is empty then there are no curves, so it trigger the generation function
                AddCalibartionCurve();
            }
            else
            {
                int index = CC_list_dropdown.value;
                // Assumes curves and the dropdown options are still the same length and in the
                // same order.
                ACTIVECALIBRATIONCURVE = curves[index]; // assignment of active/default curve
                CC_list_dropdown.captionText.text = "" + ACTIVECALIBRATIONCURVE.Title + ": " + ACTIVECALIBRATIONCURVE.A + "x+" + ACTIVECALIBRATIONCURVE.B + "";
                // The index is saved, so it only stays correct while the saved list keeps its
                // order.
                PlayerPrefs.SetInt("ChemAid/CalibrationCurveSettings/ActiveCurveIndex", index); // sets ActiveCurveIndex to selected index value
                CalibrationCurveTextObject.text = "" + ACTIVECALIBRATIONCURVE.A + "x + " + ACTIVECALIBRATIONCURVE.B; // activeCalibrationCurveTextObject.text = selected curve information
            }

        }

        /// <summary>
        /// Reads the saved active curve index from PlayerPrefs.
        /// If a CalibrationCurve exists at that index then return it and select it in the dropdown
        /// </summary>
        private bool LoadCalibrationCurve(out CalibrationCurve cc)
        {
            // Returns 0 when nothing has been saved, so the first curve is picked by default.
            int i = PlayerPrefs.GetInt("ChemAid/CalibrationCurveSettings/ActiveCurveIndex");

            if (curves != null && i >= 0 && i < curves.Count && curves[i] != null)
            {
                cc = curves[i];
                CC_list_dropdown.value = i; // shows the current option in the dropdown
                return true;
            }
            else
            {
                cc = null;
                return false;
            }
        }

        public void SaveLoadInterface(int value)
        {
            // Only 0 (save) and 1 (load) are accepted. Larger values are ignored, and negative
            // values are not checked here.
            if (value > 1) return;
            SaveOrLoadMethod((SaveOrLoad)value);
        }

        /// <summary>
        /// Calls the CalibrationCurveList.SaveToFile method to save the current List<CalibrationCurves> to the file
        /// or otherwise loads a previous file with calibration curves into a List<CalibrationCurves>
        /// </summary>
        private void SaveOrLoadMethod(SaveOrLoad parameter)
        {
            if (parameter == SaveOrLoad.save)
            {
                CalibrationCurveList.SaveToFile(Application.persistentDataPath, CalibrationCurveFilename, curves);
                // Saving also makes the dropdown's current selection the active curve, or starts a
                // new curve if the dropdown is empty.
                SetActiveCalibrationCurve();
            }
            else
            {
                // On failure, or when the result is null, the dropdown is left unchanged.
                if ((CalibrationCurveList.LoadFromFile(Application.persistentDataPath, CalibrationCurveFilename, out curves)) == false)
                {
                    curves = new List<CalibrationCurve>();
                    return;
                }
                if (curves == null)
                {
                    
                    return;
                }

                SetCalibrationListDropdown(curves, CC_list_dropdown);
            }
        }
        #region Curve Controller
        /// <summary>
        /// Deletes file that hold List<CalibrationCurves> containing all the CalibrationCurves that have been created
        /// </summary>
        public void DeleteListFile()
        {
            if (CalibrationCurveList.DeleteSaveFile(Application.persistentDataPath, CalibrationCurveFilename) == false)
            {
                return;
            }

            curves.Clear();
            CC_list_dropdown.options.Clear();
            CC_list_dropdown.captionText.text = "Add new curve";
            ACTIVECALIBRATIONCURVE = null;
            PrintActiveCalibrationCurve();
            ModalWindowInitializer.ShowMessage("The file was removed", null, null);
        }

        /// <summary>
        /// Removes a CalibrationCurve from the List<CalibrationCurves> based on the value selected in the dropdown.
        /// </summary>
        public void RemoveCalibrationCurve()
        {
            if (curves.Count == 0)
            {
                return;
            }

            // The dropdown index has to point to the same curve in the curves list.
            int index = CC_list_dropdown.value;

            if (CalibrationCurveList.RemoveCalibrationCurve<CalibrationCurve>(curves, index, out curves) == false)
            {
                return;
            }

            // Remove the item from Dropdown
            CC_list_dropdown.options.RemoveAt(index);

            if (CC_list_dropdown.options.Count > 0)
            {
                // Index 1 falls back to 0, the same as index 0. Only indexes from 2 upward move to
                // the previous entry.
                int ind = index > 1 ? index - 1 : 0;
                CC_list_dropdown.value = ind;
                CC_list_dropdown.captionText.text = CC_list_dropdown.options[ind].text;
                // The shown curve becomes active also when the index is unchanged (no change event).
                SetActiveCalibrationCurve();

                ModalWindowInitializer.ShowMessage("Calibration curve was removed", null, null);
            }
            else
            {
                CC_list_dropdown.captionText.text = "Load or add new curve";
                ACTIVECALIBRATIONCURVE = null;
                PrintActiveCalibrationCurve();
            }
        }

        /// <summary>
        /// Adding new curve via user's input, 
        /// </summary>
        public void AddCalibartionCurve()
        {
            // The title is read now, before the A and B values are entered.
            _cc_title_value = CC_Title_InputField.text;
            VirtualKeyboard.OpenVirtualKeyboard(UseVirtualKeyboardToGenerateCurve,
                                                        "Type in A value for f(x) = Ax + B");
        }
        /// <summary>
        /// Creates a new CalibrationCurve and saves with the required data and then saves for future use.
        /// The values are passed from out of the function from UseVirtualKeyboardToGenerateCurve().
        /// </summary>
        public void GenerateCalibrationCurve()
        {
            //takes values provided by user and populate calibration curve as Ax+B

            CalibrationCurve cc = new CalibrationCurve(_cc_a_value, _cc_b_value, _cc_title_value);

            // if List<> doesn't exist, then create a new one
            if (curves == null)
            {
                curves = new List<CalibrationCurve>();
            }
            // Add the new curve

            curves.Add(cc);

            // update and select new list in dropstown menu.
            CC_list_dropdown.options.Add(new Dropdown.OptionData("" + cc.Title + ": " + cc.A + "x+" + cc.B + ""));
            // Selects the added curve, which is always at the end of both the list and the
            // options.
            CC_list_dropdown.value = CC_list_dropdown.options.Count - 1;
            CC_list_dropdown.captionText.text = CC_list_dropdown.options[CC_list_dropdown.options.Count - 1].text;

            // Sets this new CalibrationCurve to the variable we're using to calculate with
            ACTIVECALIBRATIONCURVE = cc;

            // nulls
            _cc_a_value = _cc_b_value = 0.0f;
            _cc_title_value = string.Empty;
            ModalWindowInitializer.ShowMessage("Calibration curve was added.", null, null);
            // Saves the whole list to the file, then sets the new curve as active again through
            // SetActiveCalibrationCurve.
            SaveOrLoadMethod(SaveOrLoad.save);
        }
        private void PrintActiveCalibrationCurve()
        {
            if (ACTIVECALIBRATIONCURVE == null)
            {
                CalibrationCurveTextObject.text = "Select curve in settings panel";
                return;
            }
            CalibrationCurveTextObject.text = "f(x) = " + ACTIVECALIBRATIONCURVE.A.ToString() + "x + " + ACTIVECALIBRATIONCURVE.B.ToString();
        }
        #endregion

        #region SI Readout Panel

        /// <summary>
        /// Helper function to print out the result on the screens
        /// </summary>
        /// 
        private void PrintConcentration()
        {
            ResultTextObject.text = RecalculateResultBasedOnSignificantDigits();
        }

        /// <summary>
        /// Sets the entered volume on the active input
        /// </summary>
        /// <param name="value"></param>
        public void UpdateData(float value)
        {
            // The text shows the value as typed with its prefix. The stored volume is converted to
            // litres by UpdatedFloat.
            ActiveTextObject.text = value.ToString() + " " + SIprefixes[(int)ActiveEnum] + "L";

            if (ActiveConcentrationInput == ConcentrationTextObject.InitialVolume)
            {
                initialVolume = UpdatedFloat(value);
                initialVolumeSI = SIprefixes[(int)ActiveEnum] + "L";
            }
            else
            {
                dilutedVolume = UpdatedFloat(value);
                dilutedVolumeSI = SIprefixes[(int)ActiveEnum] + "L";
            }

            // The result is only calculated when all three inputs are positive and a curve is
            // active.
            if (initialVolume > 0 && dilutedVolume > 0 && readout > 0 && ACTIVECALIBRATIONCURVE != null)
            {
                ObtainConcentration();
                PrintConcentration();
            }
        }

        /// <summary>
        /// Called twice in a row by the keyboard. The first call stores A and asks for B. The
        /// second stores B and creates the curve.
        /// </summary>
        public void UseVirtualKeyboardToGenerateCurve(float value)
        {//A->B->end

            if (_use_b_input == false)
            {
                _cc_a_value = value;
                VirtualKeyboard.OpenVirtualKeyboard(UseVirtualKeyboardToGenerateCurve, "Type in B value for f(x) = " + _cc_a_value.ToString() + "x + B");
                _use_b_input = true;
            }
            else
            {
                _cc_b_value = value;
                _use_b_input = false;
                GenerateCalibrationCurve();
            }
        }

        /// <summary>
        /// Asks for the first missing input in order: reading, then aliquot volume, then diluted
        /// volume. A value of zero counts as missing.
        /// </summary>
        public void InputGateSwitch()
        {
            //First, the Peak readout is obtained, then initial volume - aliquot, followed by diluted volume - volumetric flask
            if (readout == 0)
            {
                VirtualKeyboard.OpenVirtualKeyboard(GetReadoutValue, "This should be value obtained from analyzed chromatogram e.g. Area Under Curve or intensity");
            }
            else if (initialVolume == 0)
            {
                SIPrefixKeyboard.EnableSIKeyboard(GetInitialVolumeValue, "Volume of aliquot taken", SIPrefixKeyboard.SIUnit.L);
            }
            else if (dilutedVolume == 0)
            {
                SIPrefixKeyboard.EnableSIKeyboard(GetDilutedVolumeValue, "Volume of aliquot after modification i.e. volume after aliquot was diluted", SIPrefixKeyboard.SIUnit.L);

            }
        }

        /// <param name="case_number">
        /// Case_number explanation:
        /// 0 - reading,
        /// 1 - initial volume
        /// 2 - diluted to volume</param>
        public void SingleInputSwitch(int case_number)
        {
            // The keyboard only opens here. The calculation below uses the values held before the
            // new input is entered.
            switch (case_number)
            {
                case 0:
                    VirtualKeyboard.OpenVirtualKeyboard(GetReadoutValue, "This should be value obtained from analyzed chromatogram e.g. Area Under Curve or intensity");
                    break;
                case 1:
                    SIPrefixKeyboard.EnableSIKeyboard(GetInitialVolumeValue, "Volume of aliquot taken", SIPrefixKeyboard.SIUnit.L);
                    break;
                case 2:
                    SIPrefixKeyboard.EnableSIKeyboard(GetDilutedVolumeValue, "Volume of aliquot after modification i.e. volume after aliquot was diluted", SIPrefixKeyboard.SIUnit.L);
                    break;
                default:
                    VirtualKeyboard.OpenVirtualKeyboard(GetReadoutValue, "This should be value obtained from analyzed chromatogram e.g. Area Under Curve or intensity");
                    break;
            }

            if (ObtainConcentration())
            {
                PrintConcentration();
            }
        }

        public void GetReadoutValue(float value)
        {
            // A reading has no unit, so the prefix is reset. This stops UpdatedFloat from scaling
            // it.
            ActiveEnum = prefixesEnum.none;
            ReadoutTextObject.text = value.ToString();
            readout = value;

            InputGateSwitch();

            if (ObtainConcentration())
            {
                PrintConcentration();
            }
        }

        public void GetInitialVolumeValue(float value)
        {
            // The prefix index from the SI keyboard is cast directly to prefixesEnum, so it must
            // be between 0 and 3.
            ActiveEnum = (prefixesEnum)SIPrefixKeyboard.instance.PrefixReturned;
            initialVolume = UpdatedFloat(value);
            initialVolumeSI = SIprefixes[(int)ActiveEnum] + "L";
            InitialVolumeTextObject.text = value.ToString() + " " + initialVolumeSI;

            InputGateSwitch();

            if (ObtainConcentration())
            {
                PrintConcentration();
            }
        }

        public void GetDilutedVolumeValue(float value)
        {
            ActiveEnum = (prefixesEnum)SIPrefixKeyboard.instance.PrefixReturned;
            dilutedVolume = UpdatedFloat(value);
            dilutedVolumeSI = SIprefixes[(int)ActiveEnum] + "L";
            DilutedVolumeTextObject.text = value.ToString() + " " + dilutedVolumeSI;

            InputGateSwitch();

            if (ObtainConcentration())
            {
                PrintConcentration();
            }
        }

        bool ObtainConcentration()
        {
            if (readout > 0 && initialVolume > 0 && dilutedVolume > 0 && ACTIVECALIBRATIONCURVE != null)
            {
                // Volumes are passed in litres after the prefix conversion. The two 1 arguments
                // are passed as fixed values.
                if (FromCalibaratioCurve.Concentration(ACTIVECALIBRATIONCURVE, (decimal)readout, (decimal)initialVolume, (decimal)dilutedVolume, 1, 1, out result))
                {
                    CalibrationCurveConversion.CCConversion_instance.Concentration = (float)result.Value;
                    // The value is shown in molar, rounded to five significant digits.
                    CalibrationCurveConversion.CCConversion_instance.ConcentrationTextObjext.text = result.Value.ToString("G5") + " M";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts a value with the active prefix to the base unit, for example 250 with micro
        /// gives 0.00025.
        /// </summary>
        public float UpdatedFloat(float value)
        {
            switch (ActiveEnum)
            {
                case prefixesEnum.none:
                    return value;
                case prefixesEnum.mili:
                    return value.mili();
                case prefixesEnum.micro:
                    return value.micro();
                case prefixesEnum.nano:
                    return value.nano();
                default:
                    return value;
            }
        }

        /// <summary>
        /// Picks the largest prefix that keeps the value at 1 or more. For example, 0.00042 M
        /// becomes 420 µM. Values of zero or below fall into the nano branch.
        /// </summary>
        private string RecalculateResultBasedOnSignificantDigits()
        {
            if (result == null)
            {
                Debug.Log("Calibration Curve Controller: RecalculateResult -> result == null");
                // Null is returned to the caller, so ResultTextObject is cleared.
                return null;
            }

            float calc_result = (float)result.Value;

            if (calc_result < Mathf.Pow(10, -6))
            {
                resultSI = SIprefixes[3] + "M";
                resultEnum = prefixesEnum.nano;
                return (calc_result * Mathf.Pow(10, 9)).ToString("G7") + " " + resultSI;
            }
            else if (calc_result < Mathf.Pow(10, -3))
            {
                resultSI = SIprefixes[2] + "M";
                resultEnum = prefixesEnum.micro;
                return (calc_result * Mathf.Pow(10, 6)).ToString("G7") + " " + resultSI;
            }
            else if (calc_result < 1)
            {
                resultSI = SIprefixes[1] + "M";
                resultEnum = prefixesEnum.mili;
                return (calc_result * Mathf.Pow(10, 3)).ToString("G7") + " " + resultSI;
            }
            else // none
            {
                resultSI = "M";
                resultEnum = prefixesEnum.none;
                return calc_result.ToString("G7") + " " + resultSI;
            }
        }

        /// <summary>
        /// Each press moves the display to the next unit in the order mM, µM, nM, M, and then
        /// starts again.
        /// </summary>
        public void RecalculateResultBasedOnUserInput()
        {
            if (result == null)
            {
                return;
            }
            float calc_result = (float)result.Value;
            // The cycle counter is separate from the automatic choice, so the first press always
            // shows milli whatever the current display is.
            resultPressedTimes++;
            switch (resultPressedTimes)
            {
                case 0:
                    resultSI = SIprefixes[1] + "M";
                    resultEnum = prefixesEnum.mili;
                    ResultTextObject.text = (calc_result * Mathf.Pow(10, 3)).ToString("G7") + " " + resultSI;
                    break;
                case 1:
                    resultSI = SIprefixes[2] + "M";
                    resultEnum = prefixesEnum.micro;
                    ResultTextObject.text = (calc_result * Mathf.Pow(10, 6)).ToString("G7") + " " + resultSI;
                    break;
                case 2:
                    resultSI = SIprefixes[3] + "M";
                    resultEnum = prefixesEnum.nano;
                    ResultTextObject.text = (calc_result * Mathf.Pow(10, 9)).ToString("G7") + " " + resultSI;
                    break;
                case 3:
                    resultSI = "M";
                    resultEnum = prefixesEnum.none;
                    ResultTextObject.text = (calc_result).ToString("G7") + " " + resultSI;
                    resultPressedTimes = -1;
                    break;
                default:
                    resultPressedTimes = 0;
                    goto case 0;
            }
        }
        #endregion
    }
}
