using System;
using System.Collections.Generic;
using ChemicalCalculations;

namespace NMR
{
    /// <summary>
    /// Pure static helpers for impurity matching by chemical shift and for molar and weight
    /// percentages; nothing here holds state between calls.
    /// </summary>
    public static class NMRCalculations
    {
        /// <summary>
        /// Tries to match impurity to any impurities given in impurity database.
        /// </summary>
        /// <param name="impurityDatabase">NMR Impurity database in form of a list of NMRImpurity.</param>
        /// <param name="impurityShift">Chemical shift of impurity peak - as read from NMR data.</param>
        /// <param name="impurityIntegral">Area under impurity peak.</param>
        /// <param name="compoundsMolecularWeight">Molecular weight of actual compound.</param>
        /// <param name="compoundIntegral">Area under compound peak.</param>
        /// <param name="compoundNumberProtons">Number of protons under the compound peak.</param>
        /// <param name="matchList">When method returns true it contains the list of possible impurities.</param>
        /// <returns>When method ended with success.</returns>
        public static bool GetNMRImuprityMatches(List<NMRImpurity> impurityDatabase, double impurityShift, double impurityIntegral, double compoundsMolecularWeight, double compoundIntegral, int compoundNumberProtons, out List<NMRImpurityMatch> matchList)
        {
            // Always a fresh list, so callers get an empty list rather than null when nothing lies
            // within 0.03 ppm.
            matchList = new List<NMRImpurityMatch>();

            // An impurity yields at most one match per call: the first shift that fits wins and
            // the later ones are not tried.
            for (int i = 0; i < impurityDatabase.Count; i++)
            {
                NMRImpurity currentImpurity = impurityDatabase[i];
                // Tolerance is 0.03 ppm on either side, so a peak at 1.56 matches a database shift
                // of 1.54.
                if (MathFunc.WithinRange(currentImpurity.shift.Value, impurityShift, 0.03d))
                {
                    double molar_percentage;
                    // The status result is ignored; when any input is zero or negative the stored
                    // percentage stays at -1.
                    MolarPercentageImpurity(impurityIntegral, currentImpurity.protons.Value, compoundIntegral, compoundNumberProtons, out molar_percentage);

                    double weight_percentage;
                    // Weight percentage uses the same proton count as the molar figure, so both
                    // describe the same peak.
                    WeightPercentageImpurity(impurityIntegral, currentImpurity.mw.Value, currentImpurity.protons.Value, compoundIntegral, compoundsMolecularWeight, compoundNumberProtons, out weight_percentage);

                    NMRImpurityMatch match = new NMRImpurityMatch(currentImpurity, molar_percentage, weight_percentage);

                    // NMRImpurityMatch does not override Equals, so this
                    // compares references and a freshly built match is never already present.
                    if (!matchList.Contains(match))
                    {
                        matchList.Add(match);
                    }
                }
                else
                {
                    // The second and third shifts are tried only when the first one misses.
                    if (currentImpurity.shift_two.HasValue)
                    {
                        // The second shift uses protons_two, and protons_two.Value throws if that
                        // count was left null while the shift was given.
                        if (MathFunc.WithinRange(currentImpurity.shift_two.Value, impurityShift, 0.03d))
                        {
                            double molar_percentage;
                            MolarPercentageImpurity(impurityIntegral, currentImpurity.protons_two.Value, compoundIntegral, compoundNumberProtons, out molar_percentage);

                            double weight_percentage;
                            WeightPercentageImpurity(impurityIntegral, currentImpurity.mw.Value, currentImpurity.protons_two.Value, compoundIntegral, compoundsMolecularWeight, compoundNumberProtons, out weight_percentage);

                            NMRImpurityMatch match = new NMRImpurityMatch(currentImpurity, molar_percentage, weight_percentage);

                            if (!matchList.Contains(match))
                            {
                                matchList.Add(match);
                            }
                            // The continue skips the third shift once the second has matched.
                            continue;
                        }
                    }
                    if (currentImpurity.shift_three.HasValue)
                    {
                        if (MathFunc.WithinRange(currentImpurity.shift_three.Value, impurityShift, 0.03d))
                        {
                            double molar_percentage;
                            MolarPercentageImpurity(impurityIntegral, currentImpurity.protons_three.Value, compoundIntegral, compoundNumberProtons, out molar_percentage);

                            double weight_percentage;
                            WeightPercentageImpurity(impurityIntegral, currentImpurity.mw.Value, currentImpurity.protons_three.Value, compoundIntegral, compoundsMolecularWeight, compoundNumberProtons, out weight_percentage);

                            NMRImpurityMatch match = new NMRImpurityMatch(currentImpurity, molar_percentage, weight_percentage);

                            if (!matchList.Contains(match))
                            {
                                matchList.Add(match);
                            }
                        }
                    }
                }
            }

            // matchList is assigned at the top, so this is always true; an empty list means no
            // match.
            return matchList != null;
        }

        /// <summary>
        /// Calculates impurity's molar percentage.
        /// </summary>
        /// <param name="impurityIntegral">Integral value from NMR spectra for impurity (as positive values).</param>
        /// <param name="impurityNumberProtons">Number of protons for a given impurity in NMR spectrum.</param>
        /// <param name="compoundIntegral">Integral value from NMR spectra for target compound (as positive values).</param>
        /// <param name="compoundProtons">Number of protons for a given compound in NMR spectrum.</param>
        /// <param name="result">Result of calculation.</param>
        /// <returns>True if calculation succeeded.</returns>
        public static bool MolarPercentageImpurity (double impurityIntegral, double impurityNumberProtons, double compoundIntegral, double compoundProtons, out double result)
        {
            // -1 marks a failed calculation, because a real percentage is never negative.
            result = -1d;

            // Every input must be positive; zero would divide by zero and a negative value would
            // give a meaningless ratio.
            if (impurityIntegral <= 0d || impurityNumberProtons <= 0d || compoundIntegral <= 0d || compoundProtons <= 0d)
            {
                return false;
            }

            // Signal per proton is proportional to moles. For example, impurity 2/2 = 1 and
            // compound 9/3 = 3 give 1/(3+1)*100 = 25 %.
            result = impurityIntegral/impurityNumberProtons
                /( compoundIntegral/compoundProtons 
                    + impurityIntegral/impurityNumberProtons
                  ) * 100;

            return true;
        }

        /// <summary>
        /// Calculates impurity's weight percentage.
        /// </summary>
        /// <param name="impurityIntegral">Integral value from NMR spectra for impurity (as positive values).</param>
        /// <param name="impurityMolecularWeight">Molar mass of impurity.</param>
        /// <param name="impurityNumberProtons">Number of protons for a given impurity in NMR spectrum.</param>
        /// <param name="compoundIntegral">Integral value from NMR spectra for target compound (as positive values).</param>
        /// <param name="compoundMolecularWeight">Molar mass of target compound.</param>
        /// <param name="compoundProtons">Number of protons for a given compound in NMR spectrum.</param>
        /// <param name="result">Result of calculation.</param>
        /// <returns>True if calculation succeeded.</returns>
        public static bool WeightPercentageImpurity(double impurityIntegral, double impurityMolecularWeight, double impurityNumberProtons, double compoundIntegral, double compoundMolecularWeight, double compoundProtons, out double result)
        {
            // -1 marks a failed calculation, as in the molar version.
            result = -1d;

            // Molecular weights must also be positive, because each molar amount is scaled by its
            // weight.
            if (impurityIntegral <= 0d || impurityMolecularWeight <= 0d || impurityNumberProtons <= 0d || compoundIntegral <= 0d || compoundMolecularWeight <= 0d || compoundProtons <= 0d)
            {
                return false;
            }

            // Each molar amount is scaled by molar mass. For example, impurity 1 mol × 46 and
            // compound 3 mol × 100 give 46/(300+46)*100 ≈ 13.3 %.
            result = impurityIntegral * impurityMolecularWeight / impurityNumberProtons
                / (compoundIntegral * compoundMolecularWeight / compoundProtons
                   + impurityIntegral * impurityMolecularWeight / impurityNumberProtons) * 100d;

            return true;
        }
    }

    /// <summary>
    /// Defines a single impurity from NMR and calulations aspect.
    /// </summary>
    public class NMRImpurity
    {
        /// <summary>
        /// Inits a new instance.
        /// </summary>
        /// <param name="sh_1">Chemical shift in PPM for this impurity.</param>
        /// <param name="sh_2">Another chemical shift in PPM for this impurity. It can be safely null - it will work properly.</param>
        /// <param name="sh_3">Another chemical shift in PPM for this impurity. It can be safely null - it will work properly.</param>
        /// <param name="prot">Number of protons on a spectrum field of chemical shift.</param>
        /// <param name="prot_2">Number of protons on a spectrum field of chemical shift {sh_2}.</param>
        /// <param name="prot_3">Number of protons on a spectrum field of chemical shift {sh_3}.</param>
        /// <param name="iname">Identification of impurity (name).</param>
        /// <param name="imw">Molar mass of impurity.</param>
        public NMRImpurity(double? sh_1, double? sh_2, double? sh_3, int? prot, int? prot_2, int? prot_3, string iname, double? imw)
        {
            this.shift = sh_1;
            this.shift_two = sh_2;
            this.shift_three = sh_3;
            this.protons = prot;
            this.protons_two = prot_2;
            this.protons_three = prot_3;
            this.name = iname;
            this.mw = imw;
        }

        public NMRImpurity()
        {
        }

        /// <summary>
        /// A shift with no protons value throws when it matches, because the matcher reads
        /// protons.Value without a check.
        /// </summary>
        public double? shift { get; private set; }

        public double? shift_two { get; private set; }

        public double? shift_three { get; private set; }

        public int? protons { get; private set; }

        public int? protons_two { get; private set; }

        public int? protons_three { get; private set; }

        public string name { get; private set; }

        /// <summary>
        /// Required for the weight percentage; mw.Value throws if it is null when a shift matches.
        /// </summary>
        public double? mw { get; private set; }

        public int MatchCount { get; set;}
        public int MaxMatch { get; set; }
    }

    /// <summary>
    /// Defines NMR compound data.
    /// </summary>
    public class NMRCompound
    {
        public NMRCompound()
        { 
        }
        /// <summary>
        /// Inits a new instance.
        /// </summary>
        /// <param name="molecularWeight">Molecular weight of compound.</param>
        /// <param name="number_of_protons">Number of protons visible for this compound in NMR test.</param>
        /// <param name="integral">Integral value for given compound.</param>
        /// <param name="contains_values">Bools whether the user has inserted some values.</param>
        public NMRCompound(double molecularWeight, double number_of_protons, double integral, bool contains_values)
        {
            MOL_WT = molecularWeight;
            N_PROTONS = number_of_protons;
            INTEGRAL = integral;
            CONTAINS_VALUES = contains_values;
        }

        /// <summary>
        /// Values are read-only after construction; the parameterless constructor leaves them all
        /// at zero.
        /// </summary>
        public double MOL_WT { get; private set; }

        public double N_PROTONS { get; private set; }

        public double INTEGRAL { get; private set; }

        public bool CONTAINS_VALUES { get; private set; }
    }

    /// <summary>
    /// Defines a single result from NMR impurity DB.
    /// </summary>
    public class NMRImpurityMatch
    {
        /// <summary>
        /// Inits a new instance.
        /// </summary>
        /// <param name="impurity">Single, independent impurity defined previously.</param>
        /// <param name="mol_per">Molar percentage of impurity ([%] notation inside the method).</param>
        /// <param name="wt_per">Mass percentage of impurity ([%] notation inside the method).</param>
        public NMRImpurityMatch(NMRImpurity impurity, double mol_per, double wt_per)
        {
            IMPURITY = impurity;
            MOL_PER = mol_per;
            WT_PER = wt_per;
        }

        public NMRImpurityMatch(NMRImpurity impurity, double mol_per, double wt_per, double matched_shift, bool contains_calc_values)
        {
            IMPURITY = impurity;
            MOL_PER = mol_per;
            WT_PER = wt_per;
            MATCHED_SHIFT = matched_shift;
            CONTAINS_CALC_VALUES = contains_calc_values;
        }

        public NMRImpurityMatch(NMRImpurity impurity, double mol_per, double wt_per, double matched_shift, bool contains_calc_values, int match_count, int max_match_count)
        {
            IMPURITY = impurity;
            MOL_PER = mol_per;
            WT_PER = wt_per;
            MATCHED_SHIFT = matched_shift;
            CONTAINS_CALC_VALUES = contains_calc_values;
            MATCH_COUNT = match_count;
            MAX_MATCH_COUNT = max_match_count;
        }

        public NMRImpurityMatch()
        { 
        }


        /// <summary>
        /// The match keeps a reference to the database entry rather than a copy of it.
        /// </summary>
        public NMRImpurity IMPURITY { get; private set; }

        public double MOL_PER { get; private set; }

        public double WT_PER { get; private set; }

        public double MATCHED_SHIFT { get; private set; }

        /// <summary>
        /// Unlike the other values, MATCH_COUNT has a public setter so it can be changed after
        /// construction.
        /// </summary>
        public int MATCH_COUNT { get; set; }

        public bool CONTAINS_CALC_VALUES { get; private set; }
        public int MAX_MATCH_COUNT { get; private set; }
    }
}
