/*
 * Holds one amino acid's name, abbreviation, one-letter code, registry number, structure string
 * and molecular weight in readonly fields set only by the constructor. Peptide sums the weights.
 */
using System;

namespace ChemicalEntity
{
    [Serializable]
	public class AminoAcid
    {
        public readonly string Name;
        public readonly string Abr; 
        public readonly string Letter; 
        public readonly string CAS; 
        public readonly string Smiles; 
        public readonly double MolecularWeight;

        /// <summary>
        /// Leaves every string null and the weight at zero.
        /// </summary>
        public AminoAcid()
        {
        }

        public AminoAcid(string name ,string abr, string letter, double molecular_weight, 
                         string cas = null, string smiles = null)
        {
            Name = name;
            Abr = abr;
            Letter = letter;
            MolecularWeight = molecular_weight;
            CAS = cas;
            Smiles = smiles;
        }
    }
}
