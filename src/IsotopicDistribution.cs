/*
 * Computes a molecule's isotopic pattern with Fourier transforms. GetDistribution stores the
 * formula and its element list in static fields, then CalculateCenterMasses transforms each
 * element's isotope abundances and abundance-weighted masses. It combines them per frequency by
 * atom count and transforms back to get each combined peak's abundance and centre mass. Array
 * length comes from the range property, which reruns GetRange on every read, so element data and
 * alfa must not change during a run. Because the state is static, only one run can be in progress
 * at a time, and a supplied accuracy stays set for later calls.
 */
using System.Collections.Generic;
using ChemicalEntity;
using System.Linq;
using ChemicalCalculations;
using ChemicalCalculations.MolecularFormula;
using System;
using System.Numerics;
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;


/// <summary>
/// Half mass is mass wich gives mass difference from centriod of isotopic distribution
/// Caculations can go bad for large numbers
/// Data is used from IUPAC data set (http://www.chem.qmul.ac.uk/iupac/AtWt/ || https://www.ciaaw.org/atomic-weights.htm) .
/// </summary>
public static class IsotopicDistribution
{
    /// <summary>
    /// Smallest number to be consider as a valid.
    /// </summary>
    public static double Accuracy = 0.0001;

    /// <summary>
    /// To improve accuracy (alfa > 16)
    /// </summary>
    public static int alfa = 16;

    static MolecularFormula<ElementLite> MolecularFormula;

    static List<KeyValuePair<ElementLite, int>> elements;

    /// <summary>
    /// Not cached: each read, including every loop condition below, recomputes the sum over all
    /// elements.
    /// </summary>
    private static int range
    {
        get { return GetRange(); }
    }

    /// <summary>
    /// Inializes calculations
    /// </summary>
    public static List<KeyValuePair<double, double>> GetDistribution(MolecularFormula<ElementLite> formula, double? accuracy = null)
    {
        MolecularFormula = formula;

        elements = MolecularFormula.Formula;

        // Overwrites the shared static threshold, so it also applies to later calls that pass no
        // accuracy.
        if (accuracy.HasValue)
            Accuracy = accuracy.Value;

        return CalculateCenterMasses();
    }

    /// <summary>
    /// Calculate mass difference from centriod of isotopic distribution and isotopic distribution (not monoisotopic).
    /// </summary>
    private static List<KeyValuePair<double, double>> CalculateCenterMasses()
    {
        int elements_count = elements.Count;

        // GetRange returns 0, after already showing a message, when an element has no standard
        // deviation data; callers then get null.
        if (range == 0)
            return null;

        List<Complex[]> abundances = new List<Complex[]>(elements.Count);
        List<Complex[]> weight_changes = new List<Complex[]>(elements.Count);

        for (int i = 0; i < elements_count; i++)
        {
            ElementLite element = elements[i].Key;

            int number = elements[i].Value;

            int isotope_count = element.Isotopes.Count;

            // Isotope j is placed at index j, so positions count list order, not mass numbers; the
            // rest of the array stays zero.
            Complex[] abundance_complex = new Complex[range];

            Complex[] weight_change_complex = new Complex[range];

            for (int j = 0; j < isotope_count; j++)
            {
                Isotope isotope = element.Isotopes[j];

                double abundance, weight_change;
                abundance = weight_change = 0;

                if (isotope.Abundance.HasValue)
                    abundance = isotope.Abundance.Value / 100d;

                weight_change = abundance * isotope.AtomicWeight.Value;

                abundance_complex[j] = new Complex(abundance, 0);

                weight_change_complex[j] = new Complex(weight_change, 0);
            }

            // With Matlab options the forward transform is unscaled and the inverse divides by the
            // length, so a forward then inverse pair returns the input.
            Fourier.BluesteinForward(abundance_complex, FourierOptions.Matlab);

            Fourier.BluesteinForward(weight_change_complex, FourierOptions.Matlab);

            abundances.Add(abundance_complex);

            weight_changes.Add(weight_change_complex);
        }
        Complex[] abundance_backward = new Complex[range];
        Complex[] weight_changed_backward = new Complex[range];

        // By the convolution theorem, raising each element's transform to its atom count and
        // multiplying across elements gives, after the inverse, the circular convolution of all
        // atoms' isotope distributions; the array length bounds how many combined positions are
        // kept before they wrap.
        for (int i = 0; i < range; i++)
        {
            Complex product = new Complex(1, 1);
            Complex sum = new Complex(0, 0);

            for (int j = 0; j < elements.Count; j++)
            {
                product *= abundances[j].ElementAt(i).Power(elements[j].Value);

                // Adds, per element, atom count times the ratio of the weighted-mass transform to
                // the abundance transform; multiplied by the product below, its inverse gives
                // abundance times mean mass at each position.
                sum += elements[j].Value * (weight_changes[j].ElementAt(i) / abundances[j].ElementAt(i));
            }

            abundance_backward[i] = product;
            weight_changed_backward[i] = sum * product;
        }

        Fourier.BluesteinInverse(abundance_backward, FourierOptions.Matlab);
        Fourier.BluesteinInverse(weight_changed_backward, FourierOptions.Matlab);

        double[] weight_change_result = new double[range];
        double[] abundance_final = new double[range];

        // Calculation center masses
        for (int i = 0; i < range; i++)
        {
            // Inverse transforms leave tiny or negative rounding residue in empty positions; those
            // are zeroed rather than divided.
            if (abundance_backward[i].Real > 0)
            {
                weight_change_result[i] = weight_changed_backward[i].Real / abundance_backward[i].Real;
                abundance_final[i] = abundance_backward[i].Real;
            }
            else
            {
                weight_change_result[i] = 0;
                abundance_final[i] = 0;
            }
        }

        // Normalizationl
        double Max = abundance_final.Max();

        List<KeyValuePair<double, double>> key_values = new List<KeyValuePair<double, double>>();
        for (int i = 0; i < range; i++)
        {
            // After dividing by the largest abundance the top peak is exactly 1, which the graph's
            // value == 1 check uses; peaks at or below Accuracy are then dropped, leaving (centre
            // mass, relative abundance) pairs.
            abundance_final[i] = abundance_final[i] / Max;

            if (abundance_final[i] <= Accuracy)
                continue;

            key_values.Add(new KeyValuePair<double, double>(weight_change_result[i], abundance_final[i]));
        }
        return key_values;
    }

    /// <summary>
    /// alfa can be changed to (16 < alfa < 10d^10)
    /// </summary>
    private static int GetRange()
    {
        double sum = 0;
        foreach (var item in elements)
        {
            var standard_deviation = item.Key.StandardDeviation;

            // -1 marks an element without usable data; the first such element aborts the whole
            // calculation.
            if (standard_deviation == -1)
            {
                ModalWindowInitializer.ShowMessage(item.Key.Name + " is not suppported", null, 3f);
                return 0;
            }

            sum += standard_deviation * item.Value;
        }

        // Width grows with the square root of the count-weighted deviations; alfa 16 and a sum of
        // 3 give ceil(16 × 2) = 32, and an empty formula gives 16.
        return (int)Math.Ceiling(alfa * Math.Sqrt(1 + sum));
    }
}
