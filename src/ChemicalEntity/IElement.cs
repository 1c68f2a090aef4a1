using System.Collections.Generic;

namespace ChemicalEntity
{
    /// <summary>
    /// Represents a chemical element
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// The name of the element.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The chemical symbol of the element.
        /// </summary>
        string Symbol { get; set; }

        /// <summary>
        /// The atomic number of the element.
        /// </summary>
        int AtomicNumber { get; set; }

        /// <summary>
        /// The standard atomic weight of the element.
        /// </summary>
        double StandardAtomicWeight { get; set; }

        /// <summary>
        /// The isotopes of the element.
        /// </summary>
        List<Isotope> Isotopes { get; set; }
    }
}
