/*
 * Drives a chemistry calculator panel. The user picks a calculation, chooses which of up to three
 * inputs is active, and enters numbers through a virtual keyboard; the result is then recomputed
 * and shown with a unit suffix. SetCalculationSuffixArray maps the current calculation to unit
 * suffixes and labels. SetTempValue receives each typed number and triggers DoCalculations, and
 * UpdateResult re-displays the last result under successive prefixes. Nearly all state is static
 * (current calculation, active input, input values, scale factors K1–K3, result), so the sibling
 * panel scripts read and write it directly. The static helpers reach the UI through
 * CalculationControllerInstance, which Awake assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using VKeyboard;
using ChemicalCalculations;
using System.Collections.Generic;
using ExtensionMethods;

namespace CalculationPanel
{
    public class CalculationController : MonoBehaviour
    {
        #region Unity Stuff
        #region Button Zero Array
        /// <summary>
        /// Selects which formula DoCalculations runs and which suffixes and labels
        /// SetCalculationSuffixArray applies; the dropdown script sets CurrentCalculation from a
        /// serialized value of this enum.
        /// </summary>
        public enum Calculations
        {
            Density = 0,
            DensityToMass = 1,
            DensityToVolume = 2,
            MolarConcentration = 3,
            PercentrageConcetration = 4,
            DilutionCalculator = 5,
            VolumeFromMassAndConcentration = 6,
            MassFromVolumeAndConcentration = 7,
            PercentageToMolar = 8,
            MolarToPercentage = 9
        }
        public static Calculations CurrentCalculation = Calculations.Density;
        /// <summary>
        /// Elements 0–2 hold the unit suffix of inputs one to three. The panel scripts index it
        /// with (int)ActiveInput - 1, and it is rewritten whenever the calculation changes.
        /// </summary>
        internal static string[] _calculationSuffixesArray = new string[4]; // element [3] = result value suffix
        /// <summary>
        /// Label pool indexed by SetCalculationSuffixArray; the last entry is empty, and passing it
        /// as the third label hides the third input group and disables the third button.
        /// </summary>
        static string[] titles = { "mass", "mass SM", "mass solution", "volume", "moles", "m. conc.", "% conc.", "density", "MW", string.Empty };

        #endregion
        /// <summary>
        /// Assigned in Awake; every static helper below dereferences it, so it must exist before
        /// SetCalculationSuffixArray or SetTempValue run.
        /// </summary>
        public static CalculationController CalculationControllerInstance;

        [Header("Suffixes")]
        public List<string> Suffixes;
        /// <summary>
        /// Static copy of the inspector list made in Start. CalculationArraySetUp indexes into it
        /// with values up to 7, so it needs at least eight entries.
        /// </summary>
        private static List<string> _suffixes;
        private static string _activeSuffix, _resultSuffix;

        [Header("InputFields")]
        public InputField FirstInputField;
        public InputField SecondInputField, ThirdInputField, ResultInputField;

        [Header("TextFields")]
        public Text FirstTextField;
        public Text SecondTextField, ThirdTextField, ResultTextField;

        [Header("ResultGroup")]
        public GameObject ResultGroupThree;

        [Header("InputType Button Zero Text")]
        public Text InputTypeZeroButtonText;

        [Header("Left Panel Buttons")]
        public Animator LeftButtonsAnimator;

        #region Right Panel Buttons
        [Header("Right Panel Buttons")]
        public Text ButtonOneTextField;
        public Text ButtonTwoTextField;
        public Text ButtonThreeTextField;
        public GameObject RightGroupButtonThreeGroup;
        #endregion
        #endregion

        /// <summary>
        /// Values start at 1 so that (int)ActiveInput - 1 indexes the first three suffix slots, and
        /// so the numbers match the TextNumber and ButtonNum values the panel components compare
        /// against.
        /// </summary>
        public enum InputList { InputOne = 1, InputTwo = 2, InputThree = 3 }
        internal static InputList ActiveInput = InputList.InputOne;
        /// <summary>
        /// Scale factors for inputs one to three, set from the prefix buttons and passed to the
        /// calculation library. Clean resets them to 1; before that they hold decimal's default of
        /// zero.
        /// </summary>
        internal static decimal K1 { get; set; }
        internal static decimal K2 { get; set; }
        internal static decimal K3 { get; set; }
        internal static decimal CalculationsResult;

        internal static string KTag;
        public static string Caption;
        private int CalculationType { get; set; }

        private const int RoundSignificantDigits = 3;

        #region Update Result Rotation
        /// <summary>
        /// Selects which prefix UpdateResult applies next. The setter folds any value below 0 or
        /// above 3 back to 0, so incrementing past 3 wraps around (3 → 4 → 0).
        /// </summary>
        internal static int ResultTagRotation
        {
            get { return _resultTagRotation; }
            set
            {
                if (value < 0)
                    _resultTagRotation = 0;
                else
                {
                    if (value > 3)
                        _resultTagRotation = 0;
                    else
                        _resultTagRotation = value;
                }
            }
        }
        static int _resultTagRotation = 0;
        static string _resultTag;
        #endregion

        void Awake()
        {
            // Registered in Awake so scripts that read it in their Start find it already set.
            CalculationControllerInstance = this;
            CalculationsResult = 0;
        }

        void Start()
        {
            ActiveInputField = FirstInputField;
            // _suffixes must be filled before SetCalculationSuffixArray, which indexes it; the
            // inspector list is then dropped so only the static copy is used.
            _suffixes = Suffixes;
            Suffixes = null;
            // Caption starts as the first right-panel label and is later replaced by the clicked
            // button's text; it prefixes the keyboard prompt.
            Caption = ButtonOneTextField.text;
            SetCalculationSuffixArray();
        }

        #region Do Calculations **
        /// <summary>
        /// Runs the formula for CurrentCalculation on the three stored inputs and the scale
        /// factors. Each library call writes CalculationsResult through its out parameter and
        /// reports success through its return value. The result field is rewritten only on success,
        /// so a failed call leaves the previous text on screen.
        /// </summary>
        public void DoCalculations()
        {
            switch (CurrentCalculation)
            {
                case Calculations.Density:
                    if (Density.FromMass(_inputOneValue, _inputTwoValue, out CalculationsResult, K1, K2))
                    {
                        // The Density, DensityToMass and DensityToVolume results are scaled by
                        // 1000 (divided, multiplied, divided) before display, and UpdateResult
                        // later reads this scaled value.
                        CalculationsResult /= 1000;
                        ResultInputField.text = PrintResult(CalculationsResult);
                    }
                    break;
                case Calculations.DensityToMass:
                    if (Mass.FromDensity(_inputOneValue, _inputTwoValue, out CalculationsResult, K1, K2))
                    {
                        CalculationsResult *= 1000;
                        ResultInputField.text = PrintResult(CalculationsResult);
                    }
                    break;
                case Calculations.DensityToVolume:
                    if (Volume.FromDensity(_inputOneValue, _inputTwoValue, out CalculationsResult, K1, K2))
                    {
                        CalculationsResult /= 1000;
                        ResultInputField.text = PrintResult(CalculationsResult);
                    }
                    break;
                case Calculations.MolarConcentration:
                    if (Concentration.MolarConcentration(
                        _inputOneValue, _inputTwoValue, _inputThreeValue, out CalculationsResult, K1, K2, K3))
                        ResultInputField.text = PrintResult(CalculationsResult);
                    break;
                case Calculations.PercentrageConcetration:
                    if (Concentration.PercentageConcentration(_inputOneValue, _inputTwoValue, out CalculationsResult, K1, K2))
                        ResultInputField.text = PrintResult(CalculationsResult);
                    break;
                case Calculations.DilutionCalculator:
                    if (Concentration.DiluteStockSolution(
                        _inputOneValue, _inputTwoValue, _inputThreeValue, out CalculationsResult, K1, K2, K3))
                        ResultInputField.text = PrintResult(CalculationsResult);
                    break;
                case Calculations.VolumeFromMassAndConcentration:
                    if (Volume.FromMassAndConcentration(
                        _inputOneValue, _inputTwoValue, _inputThreeValue, out CalculationsResult, K1, K2, K3))
                        ResultInputField.text = PrintResult(CalculationsResult);
                    break;
                case Calculations.MassFromVolumeAndConcentration:
                    if (Mass.FromVolumeAndConcentration(
                        _inputOneValue, _inputTwoValue, _inputThreeValue, out CalculationsResult, K1, K2, K3))
                        ResultInputField.text = PrintResult(CalculationsResult);
                    break;
                case Calculations.PercentageToMolar:
                    // PercentageToMolar passes no scale factors and MolarToPercentage passes only
                    // K1, so prefix choices for the other inputs do not reach these two formulas.
                    if (Concentration.MolarFromPercentage(_inputOneValue, _inputTwoValue, _inputThreeValue, out CalculationsResult))
                        ResultInputField.text = PrintResult(CalculationsResult);
                    break;
                case Calculations.MolarToPercentage:
                    if (Concentration.PercentageFromMolar(_inputOneValue, _inputTwoValue, _inputThreeValue, out CalculationsResult, K1))
                        ResultInputField.text = PrintResult(CalculationsResult);
                    break;
            }
        }

        /// <summary>
        /// Resets the prefix rotation so the next UpdateResult starts at mili, then takes the base
        /// result suffix. It rounds CalculationsResult rather than the argument; every caller
        /// passes that same value. G29 prints the decimal without trailing zeros, so 0.500 shows as
        /// 0.5.
        /// </summary>
        private static string PrintResult(decimal result)
        {
            ResultTagRotation = 0;
            _resultTag = _calculationSuffixesArray[3];
            result = ChemicalCalculations.MathFunc.RoundToDigits(CalculationsResult, RoundSignificantDigits);
            return result.ToString("G29") + " " + _resultTag;
        }
        #endregion

        #region Update Result **
        /// <summary>
        /// Cycles the displayed result through prefixed units on each call: mili, micro, nano, then
        /// the base suffix, then mili again. Density, PercentrageConcetration, DilutionCalculator
        /// and MolarToPercentage are left unchanged. CalculationsResult itself is never modified,
        /// because each step converts a copy, so rounding does not accumulate over the cycle.
        /// </summary>
        public void UpdateResult()
        {
            Calculations[] exclude = { Calculations.MolarToPercentage, Calculations.DilutionCalculator, Calculations.Density, Calculations.PercentrageConcetration };
            if (CurrentCalculation.In(exclude))
                return;

            decimal resultHolder = CalculationsResult;
            string suffixHolder = _calculationSuffixesArray[3];

            switch (ResultTagRotation)
            {
                case 0:
                    // The conversion comes from the mili/micro/nano extension methods, and the tag
                    // is the prefix word joined to the base suffix.
                    resultHolder = ChemicalCalculations.MathFunc.RoundToDigits(resultHolder.mili(), RoundSignificantDigits);
                    _resultTag = "mili" + suffixHolder;
                    break;
                case 1:
                    resultHolder = ChemicalCalculations.MathFunc.RoundToDigits(resultHolder.micro(), RoundSignificantDigits);
                    _resultTag = "micro" + suffixHolder;
                    break;
                case 2:
                    resultHolder = ChemicalCalculations.MathFunc.RoundToDigits(resultHolder.nano(), RoundSignificantDigits);
                    _resultTag = "nano" + suffixHolder;
                    break;
                case 3:
                    resultHolder = ChemicalCalculations.MathFunc.RoundToDigits(CalculationsResult, RoundSignificantDigits);
                    _resultTag = _calculationSuffixesArray[3];
                    break;
            }

            ResultInputField.text = resultHolder.ToString("G29") + " " + _resultTag;
            // Advances after display; the setter wraps 4 back to 0.
            ResultTagRotation++;
        }
        #endregion

        #region Set Values **
        /// <summary>
        /// Callback handed to the virtual keyboard. It stores the typed number in the slot of the
        /// active input and echoes it with the current KTag into the active field. It recalculates
        /// once inputs one and two are both non-zero; input three is not checked, so three-input
        /// formulas can run with it still zero. The float-to-decimal cast throws OverflowException
        /// for NaN, infinity or magnitudes outside decimal's range.
        /// </summary>
        internal static void SetTempValue(float number)
        {
            switch (ActiveInput)
            {
                case InputList.InputOne:
                    _inputOneValue = (decimal)number;
                    break;
                case InputList.InputTwo:
                    _inputTwoValue = (decimal)number;
                    break;
                case InputList.InputThree:
                    _inputThreeValue = (decimal)number;
                    break;
                default:
                    break;
            }

            // The text goes to whichever field Start or SetActiveInputField last chose, which is
            // tracked separately from ActiveInput.
            ActiveInputField.text = number.ToString() + " [" + KTag + "]";

            if (_inputOneValue == 0 || _inputTwoValue == 0)
                return;

            CalculationControllerInstance.DoCalculations();
        }

        internal static void SetActiveSuffix(int suffixesListPosition) { _activeSuffix = _suffixes[suffixesListPosition]; }

        internal static void SetResultSuffix(int suffixesListPosition) { _resultSuffix = _suffixes[suffixesListPosition]; }

        public void SetActiveInputField(InputField inputField)
        {
            ActiveInputField = inputField;
        }
        #endregion

        #region Set Calculation Suffix Array **
        /// <summary>
        /// Applies the layout for CurrentCalculation: four suffix indices (inputs one to three,
        /// then the result) plus the labels for the right-panel buttons and input groups. For
        /// Density, suffixes 0, 1 and 7 go to the inputs and 5 to the result, and the empty third
        /// label hides group three. PercentrageConcetration and DilutionCalculator use literal
        /// labels and repeat suffix indices.
        /// </summary>
        internal static void SetCalculationSuffixArray()
        {
            switch (CurrentCalculation)
            {
                case Calculations.Density:
                    CalculationArraySetUp(0, 1, 7, 5);
                    SetRightPanelButtons(titles[0], titles[3], titles[9]);
                    SetResultGroupNames(titles[0], titles[3], titles[9]);
                    break;
                case Calculations.DensityToMass:
                    CalculationArraySetUp(5, 1, 7, 0);
                    SetRightPanelButtons(titles[7], titles[3], titles[9]);
                    SetResultGroupNames(titles[7], titles[3], titles[9]);
                    break;
                case Calculations.DensityToVolume:
                    CalculationArraySetUp(0, 5, 7, 1);
                    SetRightPanelButtons(titles[0], titles[7], titles[9]);
                    SetResultGroupNames(titles[0], titles[7], titles[9]);
                    break;
                case Calculations.MolarConcentration:
                    CalculationArraySetUp(0, 6, 1, 3);
                    SetRightPanelButtons(titles[0], titles[8], titles[3]);
                    SetResultGroupNames(titles[0], titles[8], titles[3]);
                    break;
                case Calculations.PercentrageConcetration:
                    CalculationArraySetUp(0, 0, 7, 4);
                    SetRightPanelButtons("mass solid", "mass solution", string.Empty);
                    SetResultGroupNames("mass solid", "mass solution", string.Empty);
                    break;
                case Calculations.DilutionCalculator:
                    CalculationArraySetUp(3, 3, 1, 1);
                    SetRightPanelButtons("Stock conc.", "Desired conc.", "Desired vol.");
                    SetResultGroupNames("Stock conc.", "Desired conc.", "Desired vol.");
                    break;
                case Calculations.VolumeFromMassAndConcentration:
                    CalculationArraySetUp(0, 6, 3, 1);
                    SetRightPanelButtons(titles[0], titles[8], titles[5]);
                    SetResultGroupNames(titles[0], titles[8], titles[5]);
                    break;
                case Calculations.MassFromVolumeAndConcentration:
                    CalculationArraySetUp(3, 6, 1, 0);
                    SetRightPanelButtons(titles[5], titles[8], titles[3]);
                    SetResultGroupNames(titles[5], titles[8], titles[3]);
                    break;
                case Calculations.PercentageToMolar:
                    CalculationArraySetUp(4, 5, 6, 3);
                    SetRightPanelButtons(titles[6], titles[7], titles[8]);
                    SetResultGroupNames(titles[6], titles[7], titles[8]);
                    break;
                case Calculations.MolarToPercentage:
                    CalculationArraySetUp(3, 5, 6, 4);
                    SetRightPanelButtons(titles[5], titles[7], titles[8]);
                    SetResultGroupNames(titles[5], titles[7], titles[8]);
                    break;
                default:
                    break;
            }

            // Runs after the setup because SetInputTypeButtons reads the button text that
            // CalculationArraySetUp just wrote, and DeactivateThirdButton reads the third label
            // set above.
            SetInputTypeButtons();
            DeactivateThirdButton();
        }

        /// <summary>
        /// Also shows input one's suffix on the input-type button, which matches ActiveInput being
        /// reset to InputOne when a calculation is picked.
        /// </summary>
        private static void CalculationArraySetUp(int one, int two, int three, int four)
        {
            _calculationSuffixesArray[0] = _suffixes[one];
            CalculationControllerInstance.InputTypeZeroButtonText.text = _suffixes[one];
            _calculationSuffixesArray[1] = _suffixes[two];
            _calculationSuffixesArray[2] = _suffixes[three];
            _calculationSuffixesArray[3] = _suffixes[four];
        }

        private static void SetRightPanelButtons(string one, string two, string three)
        {
            CalculationControllerInstance.ButtonOneTextField.text = one;
            CalculationControllerInstance.ButtonTwoTextField.text = two;
            CalculationControllerInstance.ButtonThreeTextField.text = three;
        }

        private static void SetResultGroupNames(string one, string two, string three)
        {
            CalculationControllerInstance.FirstTextField.text = one;
            CalculationControllerInstance.SecondTextField.text = two;

            // A null or empty third label hides both the third input group and its right-panel
            // button group; any other text shows them again.
            if (three == string.Empty || three == null)
            {
                CalculationControllerInstance.ResultGroupThree.SetActive(false);
                CalculationControllerInstance.RightGroupButtonThreeGroup.SetActive(false);
            }
            else
            {
                CalculationControllerInstance.ResultGroupThree.SetActive(true);
                CalculationControllerInstance.RightGroupButtonThreeGroup.SetActive(true);
                CalculationControllerInstance.ThirdTextField.text = three;
            }
        }

        private static void SetInputFieldsTextFields(string one, string two, string three)
        {
            CalculationControllerInstance.FirstTextField.text = one;
            CalculationControllerInstance.SecondTextField.text = two;
            CalculationControllerInstance.ThirdTextField.text = three;
        }

        /// <summary>
        /// Switches between two button sets under the grandparent of the input-type text. Children
        /// 1 through count-2 are shown when the active suffix is anything other than %, g/mL or
        /// g/mol; for those three, only the last child is shown. Child 0 is never touched. Example:
        /// with five children and suffix g/mol, children 1–3 are hidden and child 4 is shown.
        /// </summary>
        internal static void SetInputTypeButtons()
        {
            var inputTypeButton = CalculationControllerInstance.InputTypeZeroButtonText;
            Transform parent = inputTypeButton.transform.parent.parent;
            int buttonChildCount = parent.childCount;

            bool isActive = (inputTypeButton.text == "%" || inputTypeButton.text == "g/mL" || inputTypeButton.text == "g/mol") ? true : false;

            for (int i = 1; i < buttonChildCount - 1; i++)
                parent.GetChild(i).gameObject.SetActive(!isActive);

            parent.GetChild(buttonChildCount - 1).gameObject.SetActive(isActive);
        }

        private static void DeactivateThirdButton()
        {
            // The Button sits on the label's parent; an empty label disables it, and any other
            // text re-enables it.
            Button button = CalculationControllerInstance.ButtonThreeTextField.transform.parent.GetComponent<Button>();
            if (CalculationControllerInstance.ButtonThreeTextField.text == string.Empty)
                button.interactable = false;
            else if (!button.interactable)
                button.interactable = true;
        }
        #endregion

        /// <summary>
        /// Resets the panel for a new calculation: inputs and result go to zero, scale factors to
        /// 1, all text fields and the result tag to empty, and the prefix rotation to its start.
        /// ActiveInput and ActiveInputField are left as they are.
        /// </summary>
        public void Clean()
        {
            CalculationsResult = _inputThreeValue = _inputTwoValue = _inputOneValue = 0;
            K3 = K2 = K1 = 1;
            ResultInputField.text = FirstInputField.text = ThirdInputField.text = SecondInputField.text = _resultTag = string.Empty;
            ResultTagRotation = 0;
        }

        internal static InputField ActiveInputField;
        /// <summary>
        /// Typed values for inputs one to three, written by SetTempValue and read by
        /// DoCalculations.
        /// </summary>
        internal static decimal _inputOneValue, _inputTwoValue, _inputThreeValue;
        internal static string TempValue;
    }
}
