/*
 * Parses NMR report text and matches its peaks against per-solvent impurity tables.
 * GenerateImpurityTable loads a table from a JSON resource and records how many reference shifts
 * each entry has; ReturnMatchingShifts pulls shift values out of a report;
 * SimpleOutputImpuritySearch or ReducedOutputImpuritySearch pairs those shifts with table entries
 * using a 0.03 window; AdvancedImpurityMatch then finds a matched shift's multiplet in the report
 * and computes molar and weight percentages through NMRCalculations. The search methods reset and
 * raise MatchCount on the table objects they are given, so the counts describe only the latest
 * search over that table.
 */
using ChemicalCalculations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;



namespace NMR
{
    public static class NMRTools
    {
        /// <summary>
        /// Reads the whole file at path/filename; a missing file returns false with nmrString left
        /// empty.
        /// </summary>
        public static bool OpenNMRReport(string path, string filename, out string nmrString)
        {
            nmrString = string.Empty;

            string fullPath = Path.Combine(path, filename);

            if (!File.Exists(fullPath))
            {
                return false;
            }

            nmrString = File.ReadAllText(fullPath);

            return true;
        }
        /// <summary>
        /// Same as the two-part overload but takes an already combined path.
        /// </summary>
        public static bool OpenNMRReport(string fullPath, out string nmrString)
        {
            nmrString = string.Empty;

            if (!File.Exists(fullPath))
            {
                return false;
            }

            nmrString = File.ReadAllText(fullPath);

            return true;
        }

        public static bool ReturnMatchingShifts(string input, out List<double?> listOfShifts)
        {
            listOfShifts = new List<double?>();

            if (input == null || input == string.Empty)
            {
                return false;
            }

            // Spaces are stripped first so the patterns need no whitespace handling; "1.09 (t"
            // becomes "1.09(t".
            input = input.Replace(" ", string.Empty);


            List<double?> tempShift = new List<double?>();
            // A shift is a decimal number directly followed by a comma, semicolon, opening bracket
            // or period. In "δ1.09(t,J=7.0Hz,3H)[1.1]," only 1.09 qualifies: 7.0 is followed by H
            // and 1.1 by a closing square bracket, so coupling constants and integrals are left
            // out.
            string pattern = @"(\-)?(\d+\.\d+)([,;(.])";
            MatchCollection match_shifts = Regex.Matches(input, pattern);

            // Fallback for a single bare shift such as "1.09"; a text with no decimal number at
            // all has no shifts.
            if (match_shifts.Count == 0)
            {
                pattern = @"(\-)?(\d+\.\d+)";
                Match singleShift = Regex.Match(input, pattern);
                if (!singleShift.Success)
                    return false;
                // Only the first decimal number is taken, so "shift 1.09" gives 1.09.
                double? value = double.Parse(singleShift.Value, CultureInfo.InvariantCulture);
                tempShift.Add(value);
            }
            else
            {
                for (int i = 0; i < match_shifts.Count; i++)
                {
                    Match shiftMatch = match_shifts[i];
                    // The terminating character is dropped by matching just the number again,
                    // keeping an optional leading minus.
                    Match shiftNumber = Regex.Match(shiftMatch.Value, @"(\-)?\d+\.\d+");
                    double? value = double.Parse(shiftNumber.Value, CultureInfo.InvariantCulture);
                    tempShift.Add(value);
                }
            }
            if (tempShift.Count == 0)
            {
                return false;
            }

            listOfShifts = tempShift;
            tempShift = null;
            return true;
        }

        public static bool ReturnAdvancedTuple(string input, out List<Tuple<double, double, double>> matchList)
        {
            matchList = new List<Tuple<double, double, double>>();

            if (input == null || input == string.Empty)
            {
                return false;
            }

            input = input.Replace(" ", string.Empty);
            // "Hz" is removed so a coupling like "J=7.0Hz" is not taken for a proton count.
            input = input.Replace("Hz", string.Empty);
            input = input.Replace("hz", string.Empty);

            // A peak is a shift, a parenthesised group holding at least one digit, and a bracketed
            // decimal integral, as in "1.09(t,J=7.0,3H)[1.1]" once spaces and Hz are removed.
            string pattern = @"\d+\.\d+\(.*?\d+.*?\)\[\d+\.\d+\]";
            MatchCollection peakMatches = Regex.Matches(input, pattern);

            if (peakMatches.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < peakMatches.Count; i++)
            {
                Match peak = peakMatches[i];

                Match shiftMatch = Regex.Match(peak.Value, @"\d+\.\d+");
                // The proton count is written either as "3H" or "H3"; the first such token in the
                // peak is used.
                Match protonMatch = Regex.Match(peak.Value, @"(\d+(\.\d+)?H)|(H\d+(\.\d+)?)");
                Match integralMatch = Regex.Match(peak.Value, @"\[\d+\.\d+\]");

                // A single incomplete peak fails the whole call, leaving the peaks parsed before
                // it in matchList.
                if (!shiftMatch.Success || !protonMatch.Success || !integralMatch.Success)
                {
                    return false;
                }

                double f_shift = double.Parse(shiftMatch.Value, CultureInfo.InvariantCulture);
                // Everything but digits and periods is stripped before parsing, so "3H" gives 3
                // and "[1.1]" gives 1.1.
                double protons = double.Parse(Regex.Replace(protonMatch.Value, "[^0-9.]", ""), CultureInfo.InvariantCulture);
                double integral = double.Parse(Regex.Replace(integralMatch.Value, "[^0-9.]", ""), CultureInfo.InvariantCulture);

                matchList.Add(new Tuple<double, double, double>(f_shift, protons, integral));
            }

            return matchList.Count > 0;
        }

        /// <summary>
        /// Returns false only for empty input or shift and for a failed percentage calculation;
        /// every other shortfall (zero compound values, peak not found, a missing part) returns
        /// true with a match lacking percentages, so callers can still list the impurity.
        /// </summary>
        public static bool AdvancedImpurityMatch(string input, string f_shift, NMRImpurity impurity, NMRCompound compound, out NMRImpurityMatch match)
        {
            double _molPerc = 0, _wtPerc = 0;

            // Set first so every early return hands back a usable match without percentages; a null
            // or empty shift gives 0.
            double.TryParse(f_shift, NumberStyles.Float, CultureInfo.InvariantCulture, out double shiftVal);
            match = new NMRImpurityMatch(impurity, 0, 0, shiftVal, false, impurity.MatchCount, impurity.MaxMatch);

            if (input == null || input == string.Empty || f_shift == null || f_shift == string.Empty)
            {
                Debug.Log("AdvanvedImpurityMatch: input or f_shift is empty or null");
                return false;
            }

            // With any of these at zero the percentage step is skipped and the match keeps its
            // zero percentages.
            if (compound.MOL_WT == 0 || compound.N_PROTONS == 0 || compound.INTEGRAL == 0)
            {
                Debug.Log("AdvanvedImpurityMatch: mol_wt, n_protons or integral = 0");
                return true;
            }

            // Spaces and Hz are stripped as in ReturnAdvancedTuple so the same peak layout is
            // matched.
            input = input.Replace(" ", string.Empty);
            input = input.Replace("Hz", string.Empty);
            input = input.Replace("hz", string.Empty);

            // The shift is matched as a whole number, which the report may print with trailing
            // zeros (2.50 for 2.5, 7.00 for 7); the first such peak in the report is taken.
            string pattern = @"(?<![\d.])" + Regex.Escape(f_shift) + (f_shift.Contains(".") ? "0*" : @"\.0*")
                + @"(\(.*?\d+.*?\)\[\d+\.\d+\])";
            // The lookbehind keeps a shift from matching inside a longer number: for "2.5" the
            // pattern accepts "2.50(s,3H)[1.4]" but not "12.5(...", and "2.55(" fails because only
            // zeros may follow the given digits.
            Match peak = Regex.Match(input, pattern);

            if (!peak.Success)
            {
                Debug.Log("AdvancedImpurityMatch for shift at " + f_shift + " failed");
                return true;
            }

            Match shiftMatch = Regex.Match(peak.Value, @"(\-)?(\d+\.\d+)");
            Match protonMatch = Regex.Match(peak.Value, @"(\d+(\.\d+)?H)|(H\d+(\.\d+)?)");
            Match integralMatch = Regex.Match(peak.Value, @"\[\d+\.\d+\]");

            if (!shiftMatch.Success)
            {
                Debug.Log("AdvancedImpurityMatch: shift match failed");
                return true;
            }

            if (!protonMatch.Success)
            {
                Debug.Log("AdvancedImpurityMatch: proton match failed");
                return true;
            }

            if (!integralMatch.Success)
            {
                Debug.Log("AdvancedImpurityMatch: integral match failed");
                return true;
            }

            // Same token rules as ReturnAdvancedTuple: "3H" or "H3" for protons, the bracketed
            // decimal for the integral.
            double f_shiftVal = double.Parse(shiftMatch.Value, CultureInfo.InvariantCulture);
            double protons = double.Parse(Regex.Replace(protonMatch.Value, "[^0-9.]", ""), CultureInfo.InvariantCulture);
            double integral = double.Parse(Regex.Replace(integralMatch.Value, "[^0-9.]", ""), CultureInfo.InvariantCulture);

            // The sample's own molecular weight, proton count and integral come from the compound;
            // the impurity's molecular weight comes from its table entry.
            double molWt = compound.MOL_WT;
            double nProtons = compound.N_PROTONS;
            double sampleIntegral = compound.INTEGRAL;

            if (!NMRCalculations.MolarPercentageImpurity(integral, protons, sampleIntegral, nProtons, out _molPerc))
            {
                Debug.Log("AdvanvedImpurityMatch: molar percentage calculation failed.");
                return false;
            }

            // impurity.mw is nullable and read with .Value, so the table entry must carry a
            // molecular weight when this step is reached.
            if (!NMRCalculations.WeightPercentageImpurity(integral, impurity.mw.Value, protons, sampleIntegral, molWt, nProtons, out _wtPerc))
            {
                Debug.Log("AdvanvedImpurityMatch: weight percentage calculation failed.");
                return false;
            }

            // The final match carries the shift as read from the report and is flagged as holding
            // calculated values.
            match = new NMRImpurityMatch(impurity, _molPerc, _wtPerc, f_shiftVal, true, impurity.MatchCount, impurity.MaxMatch);
            return true;
        }

        /// <summary>
        /// Joins pairs as "(shift nH), " and trims the trailing comma and space; an empty list
        /// gives an empty string.
        /// </summary>
        public static bool ReportNMRString(List<Tuple<double?, double>> pair, out string result)
        {
            result = string.Empty;

            if (pair == null)
            {
                return false;
            }

            for (int i = 0; i < pair.Count; i++)
            {
                result += "(" + pair[i].First + " " + pair[i].Second + "H), ";
            }

            if (pair.Count > 0)
                result = result.Remove(result.Length - 2, 2);

            return true;
        }

        public static bool GenerateImpurityTable(string solvent, out List<NMRImpurity> NMRImpurityDatabase)
        {
            NMRImpurityDatabase = null;

            // The solvent argument is a resource path such as "NMRSolvents/impurities_DMSO"; a
            // null result returns false.
            string jsonSolnetTable = UtilityFunctions.OpenResourceFileAsString(solvent);

            if (jsonSolnetTable == null)
            {
                return false;
            }

            try
            {
                // Any exception from the JSON mapping becomes a false return instead of being
                // thrown.
                NMRImpurityDatabase = LitJson.JsonMapper.ToObject<List<NMRImpurity>>(jsonSolnetTable);
            }
            catch
            {
                Debug.Log("Failed to load a file");
                return false;
            }

            // MaxMatch records how many reference shifts an entry has: 1 with only shift, 2 with
            // shift_two, and 3 whenever shift_three is set, even if shift_two is null. The entries
            // are reference objects (their members are assigned through the list indexer in the
            // searches), so writing through temp updates the table.
            for (int i = 0; i < NMRImpurityDatabase.Count; i++)
            {
                NMRImpurity temp = NMRImpurityDatabase[i];

                if (temp.shift_two == null)
                {
                    temp.MaxMatch = 1;
                }
                else
                {
                    temp.MaxMatch = 2;
                }

                if (temp.shift_three != null)
                {
                    temp.MaxMatch = 3;
                }
            }

            return true;
        }

        public static bool ReducedOutputImpuritySearch(List<double?> reportShifts,
                                                        List<NMRImpurity> impurityDatabase,
                                                        out List<Tuple<double, NMRImpurity>> matches)
        {
            // Impurities already paired with a report shift; each impurity appears at most once in
            // matches, paired with the first report shift that hit it.
            List<NMRImpurity> tempEntries = new List<NMRImpurity>();
            matches = new List<Tuple<double, NMRImpurity>>();

            // Counts live on the shared table objects, so they are zeroed before this report is
            // counted.
            for (int i = 0; i < impurityDatabase.Count; i++)
            {
                impurityDatabase[i].MatchCount = 0;
            }

            for (int i = 0; i < reportShifts.Count; i++)
            {
                if (reportShifts[i] == null)
                {
                    Debug.Log("Error during impurity look up. Shift at postion " + i.ToString() + "is null");
                }

                double reportShift = (double)reportShifts[i];

                for (int k = 0; k < impurityDatabase.Count; k++)
                {
                    NMRImpurity impurity = impurityDatabase[k];

                    double? shift_one = impurity.shift;
                    double? shift_two = impurity.shift_two;
                    double? shift_three = impurity.shift_three;

                    // The else-if chain lets one report shift count at most once per impurity,
                    // testing shift, then shift_two, then shift_three with the 0.03 window passed
                    // to MathFunc.WithinRange.
                    if (MathFunc.WithinRange(reportShift, (double)shift_one, 0.03))
                    {
                        if (!tempEntries.Contains(impurity))
                        {
                            impurity.MatchCount++;
                            tempEntries.Add(impurity);
                            matches.Add(new Tuple<double, NMRImpurity>(reportShift, impurity));
                        }
                        else
                        {
                            // A repeat hit only raises MatchCount, so an impurity with two of its
                            // shifts in the report gets MatchCount 2 but a single entry in
                            // matches.
                            int matchIndex = tempEntries.IndexOf(impurity);
                            tempEntries[matchIndex].MatchCount++;
                        }
                    }
                    else if (shift_two != null
                        && MathFunc.WithinRange(reportShift, (double)shift_two, 0.03))
                    {
                        if (!tempEntries.Contains(impurity))
                        {
                            impurity.MatchCount++;
                            tempEntries.Add(impurity);
                            matches.Add(new Tuple<double, NMRImpurity>(reportShift, impurity));
                        }
                        else
                        {
                            int matchIndex = tempEntries.IndexOf(impurity);
                            tempEntries[matchIndex].MatchCount++;
                        }
                    }
                    else if (shift_three != null
                        && MathFunc.WithinRange(reportShift, (double)shift_three, 0.03))
                    {
                        if (!tempEntries.Contains(impurity))
                        {
                            impurity.MatchCount++;
                            tempEntries.Add(impurity);
                            matches.Add(new Tuple<double, NMRImpurity>(reportShift, impurity));
                        }
                        else
                        {
                            int matchIndex = tempEntries.IndexOf(impurity);
                            tempEntries[matchIndex].MatchCount++;
                        }
                    }
                }
            }

            // With no hit the matches list is returned empty, not null.
            if (tempEntries.Count == 0 || tempEntries == null)
            {
                return false;
            }

            tempEntries = null;
            return true;
        }

        /// <summary>
        /// Unlike ReducedOutputImpuritySearch, every (report shift, impurity) hit is added, so an
        /// impurity whose two shifts both appear in the report is listed twice, once per shift.
        /// </summary>
        public static bool SimpleOutputImpuritySearch(List<double?> reportShifts,
                                                        List<NMRImpurity> impurityDatabase,
                                                        out List<Tuple<double, NMRImpurity>> matches)
        {
            matches = new List<Tuple<double, NMRImpurity>>();

            for (int i = 0; i < impurityDatabase.Count; i++)
            {
                impurityDatabase[i].MatchCount = 0;
            }

            // An empty shift list returns false with matches still an empty list.
            if (reportShifts.Count == 0)
            {
                Debug.Log("NMR Tools: repoftShifts = 0");
                return false;
            }

            for (int i = 0; i < reportShifts.Count; i++)
            {
                if (reportShifts[i] == null)
                {
                    Debug.Log("Error during impurity look up. Shift at postion " + i.ToString() + "is null");
                }

                double reportShift = (double)reportShifts[i];

                for (int k = 0; k < impurityDatabase.Count; k++)
                {
                    NMRImpurity impurity = impurityDatabase[k];

                    double? shift_one = impurity.shift;
                    double? shift_two = impurity.shift_two;
                    double? shift_three = impurity.shift_three;

                    if (MathFunc.WithinRange(reportShift, (double)shift_one, 0.03))
                    {
                        impurity.MatchCount++;
                        matches.Add(new Tuple<double, NMRImpurity>(reportShift, impurity));
                    }
                    else if (shift_two != null
                        && MathFunc.WithinRange(reportShift, (double)shift_two, 0.03))
                    {
                        impurity.MatchCount++;
                        matches.Add(new Tuple<double, NMRImpurity>(reportShift, impurity));
                    }
                    else if (shift_three != null
                        && MathFunc.WithinRange(reportShift, (double)shift_three, 0.03))
                    {
                        impurity.MatchCount++;
                        matches.Add(new Tuple<double, NMRImpurity>(reportShift, impurity));
                    }
                }
            }

            // Here the out list becomes null on failure, so a caller reading it after a false
            // return gets null.
            if (matches.Count == 0)
            {
                matches = null;
                return false;
            }

            return true;
        }

    }
}
