/*
 * Gathers four reaction inputs through keyboard dialogs: concentration, reaction volume,
 * starting-material amount, and either molecular weight or solid loading. After each entry it
 * recomputes a percent conversion with the calibration-curve library. Each input's callback
 * records the chosen SI prefix on the controller, stores CCC_instance.UpdatedFloat of the value,
 * and labels it with the value as typed. InputGateSwitch opens the dialog for the first input
 * still at zero, and in auto mode each callback calls it again, so entries are requested in a
 * fixed order until all four are non-zero. SetToggle switches between molecular weight and
 * loading, which changes the prompt, the unit label and the library function.
 */
using UnityEngine;
using UnityEngine.UI;
using VKeyboard;
using ChemicalCalculations;
using System;

namespace CalibrationCurvePanel
{
    public class CalibrationCurveConversion : MonoBehaviour
    {
        public CalibrationCurveController CCC_instance;
        public static CalibrationCurveConversion CCConversion_instance;

        public Text ConcentrationTextObjext;
        float _concentration;
        /// <summary>
        /// The input property setters clamp negatives to 0, which InputGateSwitch then treats as
        /// still missing.
        /// </summary>
        internal float Concentration
        {
            get { return _concentration; }
            set
            {
                if (value < 0)
                    _concentration = 0;
                else
                    _concentration = value;
            }
        }

        public Text ReactionVolumeTextObject;
        private float _reactionVolume;
        internal float ReactionVolume
        {
            get { return _reactionVolume; }
            set
            {
                if (value < 0)
                    _reactionVolume = 0;
                else
                    _reactionVolume = value;
            }
        }
        public Text ReactionStartingMaterialTextObject;
        float _reactionStartingMaterial;
        internal float ReactionStartingMaterial
        {
            get { return _reactionStartingMaterial; }
            set
            {
                if (value < 0)
                    _reactionStartingMaterial = 0;
                else
                    _reactionStartingMaterial = value;
            }
        }
        public Text MolecularWeightTextObject;
        public Text MolecularWeightCaptionTextObject;
        enum MW_or_Loading { MolecularWeight, Loading }
        private MW_or_Loading molecular_weight_or_loading;
        public string LoadingCaption = "Loading";
        public string MolecularWeightCaption = "Molecular Weight";
        public Toggle MolecularWeightToggle;
        public Toggle LoadingToggle;
        float _molecularWeight;
        internal float MolecularWeight
        {
            get { return _molecularWeight; }
            set
            {
                if (value < 0)
                    _molecularWeight = 0;
                else
                    _molecularWeight = value;
            }
        }
        public Text ConversionTextObject;
        float _conversion;
        /// <summary>
        /// Conversion has no clamp; it holds whatever percentage the library returned.
        /// </summary>
        internal float Conversion
        {
            get { return _conversion; }
            set { _conversion = value; }
        }
        SIPrefixKeyboard.SIPrefix prefixReturned;
        private string activePrefix = string.Empty;

        public SIPrefixKeyboard SIK_instance;

        /// <summary>
        /// Both references are required. The static instance is published only when they are
        /// present; otherwise Start throws.
        /// </summary>
        void Start()
        {
            if (SIK_instance == null || CCC_instance == null)
                throw new NullReferenceException("CalibrationCurveConversion: Start -> SIKinstance or CKinstance cannot be null");
            else
                CCConversion_instance = this;
        }

        /// <summary>
        /// Also decides which prompt SingleInputSwitch shows for the molecular-weight slot and
        /// which library call GetConversion makes. The stored number is kept as it is.
        /// </summary>
        public void SetToggle(bool useMolecularWeight)
        {
            if (useMolecularWeight)
            {
                molecular_weight_or_loading = MW_or_Loading.MolecularWeight;
                MolecularWeightCaptionTextObject.text = "Molecular Weight:";
            }
            else
            {
                molecular_weight_or_loading = MW_or_Loading.Loading;
                MolecularWeightCaptionTextObject.text = "Solid loading:";
            }
        }

        /// <summary>
        /// Checks inputs in the order concentration, volume, starting material, molecular weight,
        /// and opens a keyboard in auto mode for the first one equal to 0. When all four are set it
        /// does nothing, which ends the auto chain.
        /// </summary>
        public void InputGateSwitch()
        {
            if (Concentration == 0)
                SingleInputSwitch((int)caseEnum.Concentration, true);
            else if (ReactionVolume == 0)
                SingleInputSwitch((int)caseEnum.ReactionVolume, true);
            else if (ReactionStartingMaterial == 0)
                SingleInputSwitch((int)caseEnum.StartingMaterial, true);
            else if (MolecularWeight == 0)
                SingleInputSwitch((int)caseEnum.MolecularWeight, true);
        }

        /// <summary>
        /// Case numbers passed as ints map to this order: ReactionVolume 0, StartingMaterial 1,
        /// MolecularWeight 2, Loading 3, Concentration 4.
        /// </summary>
        enum caseEnum { ReactionVolume, StartingMaterial, MolecularWeight, Loading, Concentration }
        /// <summary>
        /// Manual entry: the callback receives false and so does not chain to the next missing
        /// input.
        /// </summary>
        public void SingleInputSwitchManual(int case_number)
        {
            SingleInputSwitch(case_number, false);
        }
        /// <summary>
        /// auto_mode travels through the keyboard and comes back as the callbacks' container, which
        /// they unbox with (bool), so it must be a boxed bool. In loading mode the molecular-weight
        /// case jumps to the loading prompt.
        /// </summary>
        public void SingleInputSwitch(int case_number, object auto_mode)
        {
            switch ((caseEnum)case_number)
            {
                case caseEnum.ReactionVolume:
                    SIPrefixKeyboard.EnableSIKeyboard(GetReactionVolume, auto_mode, "Insert reaction volume", SIPrefixKeyboard.SIUnit.L);
                    break;
                case caseEnum.StartingMaterial:
                    SIPrefixKeyboard.EnableSIKeyboard(GetStartingMaterial, auto_mode, "Insert amount of starting material", SIPrefixKeyboard.SIUnit.g);
                    break;
                case caseEnum.MolecularWeight:
                    if (molecular_weight_or_loading == MW_or_Loading.Loading)
                        goto case caseEnum.Loading;
                    else
                        VirtualKeyboard.OpenVirtualKeyboard(GetMolecularWeight, auto_mode, "Insert molecular weight [g/mol]");
                    break;
                case caseEnum.Loading:
                    VirtualKeyboard.OpenVirtualKeyboard(GetMolecularWeight, auto_mode, "Insert loading [mmol/g]");
                    break;
                case caseEnum.Concentration:
                    SIPrefixKeyboard.EnableSIKeyboard(GetConcentration, auto_mode, "Insert concentration of the reaction mixture", SIPrefixKeyboard.SIUnit.M);
                    break;
                default:
                    break;
            }
        }

        private void GetConcentration(float value, object container)
        {
            // The prefix index returned by the SI keyboard picks the label prefix and is also
            // stored as the controller's ActiveEnum right before UpdatedFloat is called. The
            // property keeps UpdatedFloat's result, while the label shows the number as typed.
            activePrefix = CalibrationCurveController.SIprefixes[(int)SIK_instance.PrefixReturned] + "M";
            CCC_instance.ActiveEnum = (CalibrationCurveController.prefixesEnum)SIK_instance.PrefixReturned;
            Concentration = CCC_instance.UpdatedFloat(value);
            ConcentrationTextObjext.text = value.ToString() + " " + activePrefix;

            // In auto mode, InputGateSwitch is called before the conversion is recomputed.
            if ((bool)container)
                InputGateSwitch();
            GetConversion();
        }
        private void GetReactionVolume(float value, object container)
        {
            activePrefix = CalibrationCurveController.SIprefixes[(int)SIK_instance.PrefixReturned] + "L";
            CCC_instance.ActiveEnum = (CalibrationCurveController.prefixesEnum)SIK_instance.PrefixReturned;
            ReactionVolume = CCC_instance.UpdatedFloat(value);
            ReactionVolumeTextObject.text = value.ToString() + " " + activePrefix;

            if ((bool)container)
                InputGateSwitch();
            GetConversion();
        }
        private void GetStartingMaterial(float value, object container)
        {
            activePrefix = CalibrationCurveController.SIprefixes[(int)SIK_instance.PrefixReturned] + "g";
            CCC_instance.ActiveEnum = (CalibrationCurveController.prefixesEnum)SIK_instance.PrefixReturned;
            ReactionStartingMaterial = CCC_instance.UpdatedFloat(value);
            ReactionStartingMaterialTextObject.text = value.ToString() + " " + activePrefix;

            if ((bool)container)
                InputGateSwitch();
            GetConversion();
        }
        private void GetMolecularWeight(float value, object container)
        {
            activePrefix = (molecular_weight_or_loading == MW_or_Loading.MolecularWeight) ? "g/mol" : "mmol/g";
            // Molecular weight and loading take no SI prefix, so ActiveEnum is reset to none.
            CCC_instance.ActiveEnum = CalibrationCurveController.prefixesEnum.none;
            MolecularWeight = CCC_instance.UpdatedFloat(value);
            MolecularWeightTextObject.text = value.ToString() + " " + activePrefix;

            if ((bool)container)
                InputGateSwitch();
            GetConversion();
        }
        /// <summary>
        /// Returns early only when all four inputs are ≤ 0. Once any one is positive, the library
        /// is called with zero for the rest, and the label changes only when the call reports
        /// success. Both branches pass 1 for the last two factors. G5 keeps five significant
        /// digits, so 12.345678 shows as 12.346%.
        /// </summary>
        private void GetConversion()
        {
            if (Concentration <= 0 && ReactionVolume <= 0 && ReactionStartingMaterial <= 0 && MolecularWeight <= 0)
                return;

            decimal? result;

            if (molecular_weight_or_loading == MW_or_Loading.MolecularWeight)
            {
                if (ChemicalCalculations.FromCalibaratioCurve.CalculateConversionSolution(
                    (decimal)Concentration, (decimal)ReactionStartingMaterial, (decimal)MolecularWeight,
                    (decimal)ReactionVolume, 1, 1, out result))
                {
                    Conversion = (float)result.Value;
                    ConversionTextObject.text = Conversion.ToString("G5") + "%";
                }
            }
            else
                if (ChemicalCalculations.FromCalibaratioCurve.CalculateConversionLoading(
                    (decimal)Concentration, (decimal)ReactionStartingMaterial, (decimal)MolecularWeight,
                    (decimal)ReactionVolume, 1, 1, out result))
            {
                Conversion = (float)result.Value;
                ConversionTextObject.text = Conversion.ToString("G5") + "%";
                Debug.Log(result + " " + Conversion);
            }
        }
    }
}
