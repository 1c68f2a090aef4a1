using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace ChemicalEntity
{
	/// <summary>
	/// Reduced element record with symbol, weight and isotopes only.
	/// </summary>
	public class ElementLite : IElement 
	{
		#region Description
		public string Name { get; set; }
		public string Symbol {get; set;}
		public int AtomicNumber {get; set;}
		public double StandardAtomicWeight {get; set;}
		public List<Isotope> Isotopes {get; set;}
		/// <summary>
		/// Throws if Isotopes is null.
		/// </summary>
		public double StandardDeviation { get { return GetStandardDeviation (); } }

		#endregion

		#region constructors

		public ElementLite () {}

		public ElementLite(string name, string symbol, int atomic_number, double standard_atomic_weight, 
		                   List<Isotope> isotopes) {
			Name = name;
			Symbol = symbol;
			AtomicNumber = atomic_number;
			StandardAtomicWeight = standard_atomic_weight;
			Isotopes = isotopes;
		}
		#endregion

		private double GetStandardDeviation () {
			
			double sum_squared_abundance = 0.0f;
			double sum_abundance = 0.0f;

			foreach (Isotope iso in Isotopes) {
				// Isotopes with no abundance or zero abundance are left out of the sums.
				if (iso.Abundance == 0.0f || !iso.Abundance.HasValue) {
					continue;
				}
				// Abundance is taken as a percentage, hence the division by 100.
				sum_squared_abundance += Math.Pow ((double)iso.AtomicWeight, 2) * (double)iso.Abundance / 100.0f;
				sum_abundance += (double)iso.AtomicWeight * (double)iso.Abundance / 100.0f;
			}

			if (sum_abundance <= 0) {
				// Returns -1 when no isotope carries abundance.
				return -1;
			}

			// Square root of the weighted mean of squares minus the square of the weighted mean;
			// rounding can leave the difference just below zero (one isotope), so it is kept at zero or above.
			return (Math.Sqrt (Math.Max (0, sum_squared_abundance - Math.Pow (sum_abundance, 2))));
		}
	} 
}
