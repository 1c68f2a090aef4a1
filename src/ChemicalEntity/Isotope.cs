/*
 * Holds one isotope's symbol and atomic number, with optional atomic weight and abundance.
 * Elements collect their isotopes by matching AtomicNumber.
 */
namespace ChemicalEntity
{
	public class Isotope
	{
		#region Description
		public string Symbol { get; set; }
		public int AtomicNumber { get; set; }
		public double? AtomicWeight { get; set; }
		public double? Abundance { get; set; }
		
		#endregion

		#region constructor
		public Isotope() {}
		public Isotope( string symbol, int an, double? saw, double? abundance) {
			
			Symbol = symbol;
			AtomicNumber = an;
			AtomicWeight = saw;
			Abundance = abundance;
		}
		#endregion

	} 
}
