/*
 * Describes one chemical element with identifying data, atomic weight, optional physical values
 * and its isotopes, all held in settable properties. As an IElement it can be used where formulas
 * need a symbol and a standard atomic weight.
 */
using System.Collections.Generic;

namespace ChemicalEntity
{
	public class Element : IElement
	{

		#region Description
		public string Name { get; set; }
		public string Symbol { get; set; }
		public int AtomicNumber { get; set; }
		public bool Natural { get; set; }
		public double StandardAtomicWeight { get; set; }
		/// <summary>
		/// Nullable properties stay without a value where the data gives none.
		/// </summary>
		public double? Electronegativity { get; set; } // Pauling
		public string OxidationStates { get; set; } 
		public string TypicalOxidationStates { get; set; } 
		public double? CovalentRadius { get; set; }
		public double? CovalentRadiusAccuracy { get; set; }
		public double? VanDerWallsRadius { get; set; }
		public string SolidState { get; set; }
		public string ElectronConfiguration { get; set; }
		/// <summary>
		/// Null unless passed in or assigned later. ElementDatabase fills it with the isotopes
		/// whose AtomicNumber matches.
		/// </summary>
		public List<Isotope> Isotopes { get; set; }
		// additional information, ie hyperlink etc
		public string Description { get; set; }

		#endregion

		#region constructors

		/// <summary>
		/// ElementDatabase builds elements through JsonMapper, which creates each one with this
		/// constructor and then fills the properties.
		/// </summary>
		public Element () {}

		public Element (string symbol, string name, string description, string hyperlink, string solid_state, 
						bool natural, string electron_configuration, int atomic_number, double standard_atomic_weight, 
						double? electronegativity, double? covalent_radius, double? covalent_radius_accuracy, 
		                double? van_der_walls_radius, string oxidation_states, 	List<Isotope> isotopes = null) {
			Symbol = symbol; 
			Name = name; 
			Description = description;
			Natural = natural;
			SolidState = solid_state;
			ElectronConfiguration = electron_configuration;
			AtomicNumber = atomic_number;
			StandardAtomicWeight = standard_atomic_weight;
			Electronegativity = electronegativity;
			CovalentRadius = covalent_radius;
			CovalentRadiusAccuracy = covalent_radius_accuracy;
			VanDerWallsRadius = van_der_walls_radius;
			Isotopes = isotopes;
			OxidationStates = oxidation_states;
		}
		#endregion

	}
}
