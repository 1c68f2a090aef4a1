using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using static ChemicalCalculations.KValues.KFunctions;
using ChemicalCalculations.CalibarationCurveControl;

namespace ChemicalCalculations
{

    /// <summary>
    /// This is a Math functions class. Contains included methods for easy formatting.
    /// </summary>
    public static class MathFunc
    {
        /// <summary>
        /// Divides a decimal number by one written with 28 decimal places, dropping trailing zeros
        /// </summary>
        /// <param name="value">value to be converted</param>
        /// <returns>returns a new decimal number</returns>
        public static decimal Normalize(this decimal value)
        {
            // Dividing by 1 written with 28 decimal places changes a decimal's scale, so 2.500M
            // becomes 2.5.
            return value / 1.0000000000000000000000000000M;
        }

        /// <summary>
        /// Returns whether the <paramref name="value"/> is within a certain delta range of a reference value.
        /// </summary>
        /// <param name="value">The value to test</param>
        /// <param name="reference">The referenced value</param>
        /// <param name="delta">The chosen delta</param>
        /// <returns>Whether the <paramref name="value"/> is within the interval of <paramref name="reference"/> ± <paramref name="delta"/></returns>
        public static bool WithinRange(this double value, double reference, double delta = 0.03)
        {
            // Both bounds are exclusive, so a value exactly reference ± delta returns false.
            return (value > (reference - delta) && value < (reference + delta));
        }


        /// <summary>
        /// With rounding on, both numbers are rounded before the same exclusive range test.
        /// </summary>
        public static bool WithinRangeRound(this double value, double reference, double delta = 0.03, bool roundValue = false, int roundTo = 2)
        {

            if (roundValue == true)
            {
                value = Math.Round(value, roundTo);
                reference = Math.Round(reference, roundTo);
            }

            return (value > (reference - delta) && value < (reference + delta));

        }

        public static double RoundDouble(double number, int roundTo = 2)
        {
            return Math.Round(number, roundTo);
        }

        public static double RoundToSignificantFigures(double num, int n)
        {
            if (num == 0)
                return 0;

            // Finds the decimal magnitude. For 0.01234 with n = 3, d = -1 and power = 4, which
            // gives 123 / 10^4 = 0.0123.
            var d =
                Math.Ceiling(Math.Log10(num < 0 ? -num : num));

            var power = n - (int)d;

            var magnitude = Math.Pow(10, power);

            var shifted = Math.Round(num * magnitude);

            return shifted / magnitude;
        }

        public static decimal RoundToDigits(this decimal number, int n)
        {
            // Goes through double, so the precision of decimal beyond double is lost.
            return (decimal)RoundToSignificantFigures((double)number, n);
        }

    }


    /// <summary>
    /// This class contains a density calculation
    /// </summary>
    /// <param name="mass">OUT => Calculated density</param>
    /// <param name="k">k -> value in mili; k1 -> value in liters</param>
    /// <returns>returns VALID/INVALID flag.</returns>
    public static class Density
    {
        public static bool FromMass(decimal nGrams, decimal liters, out decimal density, decimal k1 = 1M, decimal k2 = 1M)
        {
            if (liters > 0 && nGrams >= 0)
            {
                density = (nGrams * k1) / (liters * k2);
                return true;
            }

            density = -1;

            return false;
        }
    }
    /// <summary>
    /// This class contains a concentrations calculations
    /// </summary>
    public static class Concentration
    {
        /// <param name="mass">OUT => Calculated concentration in moles</param>
        /// <param name="k">k -> value in mili; k1 -> value in liters</param>
        /// <returns>returns VALID/INVALID flag.</returns>
        public static bool MolarConcentration(decimal mass, decimal mw, decimal vol, out decimal result, decimal k1 = 1M, decimal k2 = 1M, decimal k3 = 1M)
        {
            if (mass >= 0m && mw > 0m && vol > 0m)
            {
                // Concentration is mass / (MW × volume), with k1 to k3 scaling each input to the
                // base units.
                result = (mass * k1) / (mw * k2 * (vol * k3));
                return true;
            }

            result = -1;

            return false;
        }

        /// <param name="result">OUT => Calculated concentration in percentage</param>
        /// <returns>returns VALID/INVALID flag.</returns>
        public static bool PercentageConcentration(decimal massSM, decimal massSolution, out decimal result, decimal k1 = 1M, decimal k2 = 1M)
        {
            if (massSM >= 0m && massSolution > 0m)
            {
                result = ((massSM * k1) / (massSolution * k2)) * 100;
                return true;
            }

            result = -1;

            return false;
        }

        public static bool PercentageFromMolar(decimal cm, decimal d, decimal mw, out decimal result, decimal k1 = 1M)
        {
            if (cm >= 0m && mw >= 0m && d > 0)
            {
                // Percent = C × MW × 100 / (d × 1000), where the 1000 converts g/mL density to
                // g/L. For example, 1 M × 58.44 with d = 1 gives 5.844%.
                result = (cm * k1 * mw * 100) / (d * 1000M);
                return true;
            }

            result = -1;

            return false;
        }

        public static bool MolarFromPercentage(decimal cp, decimal d, decimal mw, out decimal result)
        {
            if (cp >= 0m && d >= 0 && mw > 0)
            {
                // This is the inverse of PercentageFromMolar. Note that d = 0 passes the check and
                // gives 0.
                result = (cp * d * 1000M) / (mw * 100M);
                return true;
            }

            result = -1;

            return false;
        }

        /// <param name="result">OUT => Calculated concentration needed for dilution</param>
        /// <returns>returns VALID/INVALID flag.</returns>
        public static bool DiluteStockSolution(decimal stockC, decimal desiredC, decimal desiredV, out decimal result, decimal k1 = 1M, decimal k2 = 1M, decimal k3 = 1M)
        {
            if (desiredV > 0 && desiredC > 0 && desiredC * k2 <= stockC * k1 && stockC > 0)
            {
                // The denominator reduces to stockC × k1, so this is C1V1 = C2V2 solved for V1.
                // For example, 10 mL at 1 M from a 5 M stock gives 2 mL.
                result = (desiredV) * k3 * desiredC * k2 / ((desiredC * k2) + (stockC * k1) - (desiredC * k2));
                return true;
            }

            result = -1;

            return false;
        }
    }

    /// <summary>
    /// This class contains a mass calculations.
    /// </summary>
    public static class Mass
    {
        /// <summary>
        /// Calculates the mass
        /// </summary>
        /// <param name="mass">OUT => Calculated mass</param>
        /// <param name="k1">k -> value in mili; k2 -> value in liters</param>
        /// <returns>returns VALID/INVALID flag.</returns>
        public static bool FromDensity(decimal density, decimal volume, out decimal mass, decimal k1 = 1M, decimal k2 = 1M)
        {
            if (density >= 0 && volume >= 0)
            {
                mass = (k1) * density * (k2) * volume;
                return true;
            }
            mass = -1;

            return false;
        }

        /// <see cref='Moles.FromConcentration'/>
        /// <see cref='FromMolarMass'/>
        /// <returns>VALID flag upon success</returns>
        public static bool FromVolumeAndConcentration(decimal concentration, decimal molecularWeight, decimal volume, out decimal result, decimal k1 = 1M, decimal k2 = 1M, decimal k3 = 1M)
        {
            if (concentration >= 0 && molecularWeight >= 0 && volume >= 0)
            {
                result = (k1) * concentration * (k2) * molecularWeight * (k3) * volume;
                return true;
            }
            result = -1;
            return false;
        }

    }

    /// <summary>
    /// This class contains a volume calculations.
    /// </summary>
    public static class Volume
    {
        /// <summary>
        /// Calculates the volume 
        /// </summary>
        /// <param name="volume">OUT => Calculated volume</param>
        /// <param name="k">k -> value needed for conversion, from grams to miligrams. k1 -> value needed for conversion, from liters to mililiters</param>
        /// <returns>returns VALID/INVALID flag.</returns>
        public static bool FromDensity(decimal mass, decimal density, out decimal volume, decimal k1 = 1M, decimal k2 = 1M)
        {
            if (density > 0 && mass >= 0)
            {
                volume = k1 * mass / (k2 * density);
                return true;
            }

            volume = -1;
            return false;
        }

        /// <see cref='Moles.FromMass(decimal, decimal)'/>
        /// <see cref='FromMolarMass'/>
        /// <returns>VALID flag upon success</returns>
        public static bool FromMolesAndConcentration(decimal nMoles, decimal mConcentration, out decimal volume, decimal k1 = 1M, decimal k2 = 1m)
        {
            if (mConcentration > 0 && nMoles >= 0m)
            {
                volume = (nMoles * (k1)) / ((k2) * mConcentration);
                return true;
            }


            volume = -1;
            return false;
        }


        public static bool FromMassAndConcentration(decimal mass, decimal mw, decimal conc, out decimal result, decimal k1, decimal k2, decimal k3)
        {
            if (mass >= 0 && mw > 0 && conc > 0)
            {
                result = (mass * (k1)) / (mw * (k2) * (conc * k3));
                return true;
            }
            result = -1;

            return false;
        }
    }

    /// <summary>
    /// This class contains a moles calculations.
    /// </summary>
    public static class Moles
    {
        /// <summary>
        /// Calculates a moles from weight
        /// </summary>
        /// <param name="moles">OUT => Calculated moles</param>
        /// <param name="k">k -> value needed for conversion, from grams to miligrams.</param>
        /// <returns>returns VALID/INVALID flag.</returns>
        public static bool FromMass(decimal nGrams, decimal MW, out decimal moles, decimal k1 = 1M)
        {
            if (MW > 0 && nGrams >= 0)
            {
                moles = k1 * nGrams / MW;
                return true;
            }
            moles = -1;
            return false;
        }


        /// <summary>
        /// Calculates a moles from concentration and volume
        /// </summary>
        /// <param name="moles">OUT => Calculated concentration needed for dilution.</param>
        /// <param name="k1">Value needed for conversion, from micro to molar units</param>
        /// <param name="k2">Value needed for conversion, from liters to mililiters</param>
        /// <returns>returns VALID/INVALID flag</returns>
        public static bool FromConcentration(decimal mConcentration, decimal volume, out decimal moles, decimal k1 = 1M, decimal k2 = 1m)
        {
            if (mConcentration > 0 && volume > 0)
            {
                moles = (mConcentration) * k1 * volume * k2;
                return true;
            }
            moles = -1;
            return false;
        }
    }

    /// <summary>
    /// A static class for caclulating molecular weights
    /// </summary>
    public static class MolecularWeight
    {
        /// <summary>
        /// Calculates a molecular weight from masses
        /// </summary>
        /// <param name="mw">OUT molecular weight</param>
        /// <returns>returns VALID/INVALID flag.</returns>
        public static bool FromMass(decimal[] masses, int[] multipliers, out decimal mw, decimal k1 = 1)
        {
            if (masses.Length == multipliers.Length)
            {
                mw = 0;

                for (int i = 0; i < masses.Length; i++)
                {
                    // Sums mass × count for each entry. An empty pair of arrays gives 0 and true.
                    mw += (masses[i] * k1 * multipliers[i]);
                }


                return true;
            }

            mw = -1;
            return false;
        }
    }

    /// <summary>
    /// A static class for caclulating values from a validCurve
    /// </summary>
    public static class FromCalibaratioCurve
    {
        /// <summary>
        /// A method for calculating concentration from calibration curve, safely
        /// </summary>
        /// <param name="calibrationCurve">Calibration curve to be used</param>
        /// <param name="readout">The instrument readout</param>
        /// <param name="volumeTaken">The volume taken for absorbance reading</param>
        /// <param name="finalVolume">The final volume in the volumetric flask before taking an absorbance reading</param>
        /// <param name="k1">Value needed for conversion to desired units</param>
        /// <param name="k2">Value needed for conversion to desired units</param>
        /// <param name="result">The resulted </param>
        /// <returns></returns>
        public static bool Concentration(CalibrationCurve calibrationCurve, decimal readout, decimal volumeTaken, decimal finalVolume, decimal k1, decimal k2, out decimal? result)
        {
            result = null;

            // The dilution factor finalVolume / volumeTaken must be at least 1.
            if (volumeTaken <= 0 || finalVolume < volumeTaken)
            {
                return false;
            }

            // The concentration is A·readout + B, scaled by the dilution factor and by k2/k1.
            result = (((decimal)calibrationCurve.A * readout + (decimal)calibrationCurve.B) * (finalVolume / volumeTaken) * (k2 / k1));
            return true;
        }

        public static bool CalculateConversionSolution(decimal rConc, decimal amount, decimal mW, decimal volume, decimal k1, decimal k2, out decimal? result)
        {
            result = null;
            if (mW <= 0 || volume <= 0 || rConc <= 0 || amount <= 0)
                return false;

            decimal nResidual = (rConc * volume) * k2;
            decimal nInitial = amount * k1 / mW;

            if (nInitial <= 0 || nResidual < 0)
            {
                return false;
            }

            // Conversion is 100 − (residual moles / initial moles)·100. If residual moles exceed
            // initial moles, the result is negative.
            result = 100M - ((nResidual / nInitial) * 100M);
            return true;
        }


        public static bool CalculateConversionLoading(decimal rConc, decimal amount, decimal loading, decimal volume, decimal k1, decimal k2, out decimal? result)
        {
            result = null;
            if (volume <= 0 || rConc < 0 || amount <= 0 || loading <= 0)
                return false;

            // Initial moles come from resin amount × loading, where loading / 1000 takes mmol/g to
            // mol/g.
            decimal nInitial = amount * k1 * (loading / 1000M);
            decimal nSmEquivalent = (rConc * volume) * k2;

            if (nInitial <= 0 || nSmEquivalent < 0)
            {
                return false;
            }

            result = 100M - ((nSmEquivalent / nInitial) * 100M);
            return true;
        }
    }

    /// <summary>
    /// A static class for Molecular
    /// </summary>
    public static class MolecularFunctions
    {
        /// <summary>
        /// Calculates a molecular weight from molecular formula
        /// Requires ChemicalEntity.Element enum as List
        /// </summary>
        /// <param name="input">molecular formula as string,case sensitive</param>
        /// <param name="elements">elements as regex referenced list</param>
        /// <returns>a double value of molecular weight</returns>
        public static double CalculateMolecularWeight(string input, List<ChemicalEntity.Element> elements)
        {
            // Tokens are element symbols and digit runs only. Parentheses and other characters are
            // dropped, so group counts such as (OH)2 are not applied.
            MatchCollection matches = Regex.Matches(input,
                @"([A-Z][a-z]*)|(\d+)");

            List<string> output = (from match in matches.Cast<Match>()
                                   select match.Value)
                                  .ToList();

            double molecularWeight = 0.0;
            double currentElementMolecularWeight = 0.0;
            int multiplier = 1;

            //iterate the strings
            for (int i = 0; i < output.Count; i++)
            {
                //element name or an int
                if (!int.TryParse(output[i], out multiplier))
                {
                    //iterate the elements
                    for (int j = 0; j < elements.Count; j++)
                    {
                        //set default size
                        currentElementMolecularWeight = elements[j].StandardAtomicWeight;
                        multiplier = 1;

                        //if current elements matches
                        if (output[i] == elements[j].Symbol)
                        {
                            //increase molecular weight
                            if (i == output.Count - 1)
                            {
                                molecularWeight += currentElementMolecularWeight;
                                continue;
                            }

                            // A count is taken only from the token directly after a symbol, so
                            // "H2" gives 2 × H.
                            if (int.TryParse(output[i + 1], out multiplier))
                            {
                                molecularWeight += currentElementMolecularWeight * multiplier;
                            }
                            else if (!int.TryParse(output[i], out multiplier))
                            {
                                molecularWeight += currentElementMolecularWeight;
                            }
                        }
                        else
                        {
                            if (!elements.Exists(x => x.Symbol.Equals(output[i])))
                            {
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    continue;
                }



            }
            return molecularWeight;
        }

        /// <summary>
        /// Strips trailing non-alphanumerics, then removes the last digit or capital letter. If the
        /// string ends in lowercase letters, those letters and the preceding character are removed.
        /// </summary>
        public static string RemoveLastElement(string input)
        {
            char[] charArray = input?.ToCharArray();
            char currentChar = ' ';

            // Null and empty input are returned unchanged.
            if (!string.IsNullOrEmpty(input))
            {
                if (!Char.IsLetterOrDigit(charArray[charArray.Length - 1]))
                {
                    int i = charArray.Length;

                    while (i-- > 0)
                    {
                        if (!Char.IsLetterOrDigit(charArray[i])) input = input.TrimEnd(charArray[i]);
                    }

                    charArray = input.ToCharArray();
                }

                if (charArray.Length >= 1)
                {
                    currentChar = charArray[charArray.Length - 1];

                    if (Char.IsNumber(currentChar) || Char.IsUpper(currentChar))
                    {
                        input = input.Remove(input.Length - 1);
                    }
                    else if (Char.IsLower(currentChar))
                    {
                        int i = charArray.Length;

                        while (i-- > 0)
                        {
                            if (Char.IsLower(charArray[i]))
                                input = input.TrimEnd(charArray[i]);
                        }

                        input = input.Remove(input.Length - 1);
                    }
                }
            }

            return input;
        }


    }


}
