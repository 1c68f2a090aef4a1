/*
 * Models a peptide as an ordered list of amino acids with an N-terminal and a C-terminal group.
 * Its molecular weight is computed on each read from the residue weights and both terminal groups.
 * All three classes are marked serializable and keep their data in public fields.
 */
using System.Collections.Generic;

using System;

namespace ChemicalEntity
{
    [Serializable]
	public class Peptide
    {
		/// <summary>
		/// Starts empty, so Add works right after the parameterless constructor.
		/// </summary>
		public List <AminoAcid>Sequence = new List<AminoAcid> ();
        public N_Terminus N_terminus;
        public C_Terminus C_terminus;

		/// <summary>
		/// Recomputed on every read; nothing is cached.
		/// </summary>
		public double MolecularWeight { get { return Molecular_Weight (); } }

        public Peptide()
        {
        }

        /// <summary>
        /// The list passed in is kept as is, so a later Add also changes the caller's list.
        /// </summary>
        public Peptide(List<AminoAcid> sequence, N_Terminus n_terminus, C_Terminus c_terminus)
        {
			Sequence = sequence;
			N_terminus = n_terminus;
			C_terminus = c_terminus;
        }

        public void Add(AminoAcid aminoacid)
        {
			Sequence.Add (aminoacid);
        }

        public double Molecular_Weight()
        {
            // A null or empty sequence gives 0 before either terminus is read.
            if (Sequence == null || Sequence.Count < 1)
            {
                return 0;
            }
			double sum = 0.0f;
            for (int i = 0; i < Sequence.Count; i++) {
                sum += Sequence [i].MolecularWeight;
            }
			// Subtracts one water per residue and adds both terminal groups; with a null terminus
			// this throws. Example: two residues of 100 each with terminal groups of 1.00794 and
			// 17.00734 give 200 - 36.03056 + 18.01528 = 181.98472.
			sum = sum - Sequence.Count * 18.01528 + N_terminus.MolecularWeight + C_terminus.MolecularWeight;
            return sum;
        }
    }

    // peptide modifications
    [Serializable]
	public class N_Terminus
    {
        public string Name;
        public string Abr; 
        public double MolecularWeight;

        public N_Terminus()
        {
        }

        public N_Terminus(string name ,string abr, double molecular_weight)
        {
            Name = name;
            Abr = abr;
            MolecularWeight = molecular_weight;
        }
    }

    [Serializable]
	public class C_Terminus
    {
        public string Name;
        public string Abr;
        public double MolecularWeight;

        public C_Terminus()
        {
        }

        public C_Terminus(string name, string abr, double molecular_weight)
        {
            Name = name;
            Abr = abr;
            MolecularWeight = molecular_weight;
        }
    }
}
