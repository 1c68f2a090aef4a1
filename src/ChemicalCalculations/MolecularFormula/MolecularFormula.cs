/*
 * Keeps a molecular formula as an ordered list of element and atom-count pairs, and merges
 * repeated elements into one pair. Add, Update, Remove and the last-element properties edit the
 * list; Sort reorders it and Display turns it into text. A count of 1 is shown without a digit.
 * The molecular weight is recomputed from the list on every read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using ChemicalEntity;
using ExtensionMethods;

namespace ChemicalCalculations.MolecularFormula
{
	public class MolecularFormula<T> where T : IElement
	{
		public List <KeyValuePair<T, int>> Formula { get; set; }

		public int Count { get { return Formula.Count; } }
		public double GetMolecularWeight { get { return CalculateMolecularWeight (); } }
		public string GetFormula { get { return Display (); } }
		/// <summary>
		/// Reading this property reorders Formula in place as a side effect.
		/// </summary>
		public string GetSortedFormula { get { Sort (); return Display (); } }
		/// <summary>
		/// The getter and the setter both act on the final pair and throw
		/// ArgumentOutOfRangeException when the formula is empty. The setter keeps the element and
		/// replaces only its count.
		/// </summary>
		public int GetNumberForLastElement { get { return Formula [Formula.Count - 1].Value;  } }
		public int SetNumberForLastElement {
			set {
				T element = (Formula [Formula.Count - 1].Key);
				Formula.RemoveAt (Formula.Count - 1);
				Formula.Add (new KeyValuePair<T, int> (element, value));
			}
		}
	
		public MolecularFormula () {
			Formula = new List<KeyValuePair<T, int>> ();
		}

		/// <summary>
		/// Null elements and quantities of zero or less are ignored. An element already present
		/// keeps its position and has its count summed, so adding H 2 and then H 1 gives H3.
		/// </summary>
		public void Add (T element, int quantity) {
			if (element == null || quantity <= 0) {
				return;
			}
			int index = -1;
			if (Formula.ContainsKey (element, out index)) {
				int existingQuantity = Formula [index].Value;
				quantity = quantity + existingQuantity;
				Formula.RemoveAt (index);
				Formula.Insert (index, new KeyValuePair<T, int> (element, quantity));
			} else {
				Formula.Add (new KeyValuePair<T, int> (element, quantity));
			}
		}

		public void Remove (T element) {
			if (element == null) {
				return;
			}
			int index = -1;
			if (Formula.ContainsKey (element, out index)) {
				Formula.RemoveAt (index);
			}
		}

        // overload
        public void Remove() {
            if (Formula.Count() == 0) {
                return;
            }
            Formula.RemoveAt(Formula.Count() - 1);
        }
    

		/// <summary>
		/// Unlike Add, this moves the element to the end of the list and replaces its count instead
		/// of summing it.
		/// </summary>
		public void Update (T element, int newNumberOfAtoms) {
			if (element == null || newNumberOfAtoms <= 0) {
				return;
			}
			int index = -1;
			if (Formula.ContainsKey (element, out index)) {
				Formula.RemoveAt (index);
			}
			Formula.Add (new KeyValuePair<T, int> (element, newNumberOfAtoms));
		}

		/// <summary>
		/// Pairs are first ordered by symbol, then C, H, N and O are pulled to the front in that
		/// order, and the rest follow alphabetically. For example, O2, Na, H2, C becomes C, H2, O2,
		/// Na.
		/// </summary>
		public void Sort() {
			List<KeyValuePair<T, int>> temp = new List<KeyValuePair<T, int>> ();
			temp = Formula.OrderBy (x => x.Key.Symbol).ToList<KeyValuePair<T, int>> ();
			Formula.Clear ();
			int index = -1;
			if (temp.ContainsKey ("C", out index)) {
				Formula.Add (temp [index]);
			} 
			if (temp.ContainsKey ("H", out index)) {
				Formula.Add (temp [index]);
			}
			if (temp.ContainsKey ("N", out index)) {
				Formula.Add (temp [index]);
			}
			if (temp.ContainsKey ("O", out index)) {
				Formula.Add (temp [index]);
			}
			// Union appends the pairs from temp that are not already present and drops the
			// duplicates of the ones placed first.
			Formula = Formula.Union (temp).ToList<KeyValuePair<T, int>> ();
		}

		// convert List<KeyValuePair<T, int>> to string
		public string Display()
		{
			StringBuilder build = new StringBuilder ();
			for (int i = 0; i < Formula.Count(); i++) {
				// for chemical formula do not display the 1 which is mandatory in the code
				string count = Formula [i].Value > 1 ? Formula [i].Value.ToString () : string.Empty;
				build.Append(Formula[i].Key.Symbol + count);
			}
			string final = build.ToString ();
            // Removes a lone "1" that sits between a letter and a capital letter in the built
            // text.
            string pattern = @"(.*?[a-zA-Z])(1)([A-Z].*?)";
            final = Regex.Replace(final, pattern, m => m.Groups[1].Value + string.Empty + m.Groups[3].Value);
			return final;
		}

		// clean all keys and values
		public void Clear()
		{
			Formula.Clear ();
		}
			
		// calculate molecular weight
		public double CalculateMolecularWeight()
		{
			// Sums the standard atomic weight times the count for each pair; an empty formula
			// gives 0. For example, C with 12.011 and H4 with 1.008 give 12.011 + 4.032 = 16.043.
			double molecularWeight = 0;
			for (int i = 0; i < Formula.Count; i++)
			{
				molecularWeight +=  (Formula [i].Key.StandardAtomicWeight * Formula [i].Value);
			}
			return molecularWeight;
		}
    }
}
