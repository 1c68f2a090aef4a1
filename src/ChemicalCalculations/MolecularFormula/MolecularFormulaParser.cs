using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using ExtensionMethods;
using ChemicalEntity;

namespace ChemicalCalculations.MolecularFormula
{
	/// <summary>
	/// Turns formula text such as "C6H12O6" into element and count pairs.
	/// </summary>
	public static class MolecularFormulaParser
	{
		// parse a formula string into pairs of elements from the list and their number of atoms
		public static bool GetMolecularFormula<T> (this string input, List<T> elements, out List<KeyValuePair<T, int>> molecular_formula) where T : IElement { 

			molecular_formula = new List<KeyValuePair<T, int>>();

            // Each match is an uppercase letter, optional lowercase letters and optional digits;
            // anything else in the input is skipped.
            MatchCollection matches = Regex.Matches(input, @"([A-Z][a-z]*)(\d+)*");

			List <string> tokens = matches.Cast<Match>().Select(match => match.Value).ToList();

			for (int i = 0; i < tokens.Count; i++) {

                string token = tokens[i];

				// Match numbers and letters 
                Regex r = new Regex(@"(?<Symbol>[a-zA-Z]+)(?<Numbers>[0-9]*)");

				// Match the regular expression pattern against a text string.
				Match m = r.Match (token);

				string symbol = m.Groups ["Symbol"].Value;	
				string numbers = (m.Groups ["Numbers"].Value);
				// A symbol with no digits counts as one atom, so "CH4" gives C 1 and H 4;
				// int.Parse throws on a count too large for int.
				int count = numbers != string.Empty ? int.Parse (numbers) : 1;

				// Find Element in the list 
				T element = elements.Find (x => x.Symbol == symbol);
				// Symbols not found in the element list are silently skipped.
				if (element != null)
				{
					int index;

					// find if the Element exits in the list
					if (molecular_formula.ContainsKey (element, out index)) {	

						// if the element exits, add new count to the exiting one
						int totalCount = molecular_formula [index].Value + count;
						molecular_formula.RemoveAt (index);
						// A repeated element moves to the end with the summed count, so "CHC"
						// gives H 1, C 2.
						molecular_formula.Add (new KeyValuePair<T, int>(element, totalCount));
					} else {

						// add to the list
						molecular_formula.Add (new KeyValuePair<T, int>(element, count));
					}
				}
			}
            if (molecular_formula.Count > 0) {
				return true;
            }
            else {
				// A formula with no known elements yields null and false.
				molecular_formula = null;
				return false;
			}
		}
	}
}
