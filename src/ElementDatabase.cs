/*
 * A Unity component that, on Awake, loads the element and isotope JSON files from Resources with
 * LitJson and attaches to each element the isotopes that share its atomic number. A missing or
 * unreadable file shows a modal message and leaves the matching list null.
 */
using System.Collections.Generic;
using ChemicalEntity;
using LitJson;
using UnityEngine;

public sealed class ElementDatabase : MonoBehaviour
{
	public List<Element> Elements { get; set; }
	public List<Isotope> Isotopes { get; set; }

	/// <summary>
	/// Each step runs only if the previous one produced a non-empty list, so
	/// AssignIsotopesToElements never sees a null list.
	/// </summary>
	private void Awake () {
		GenerateElements ();
		if (Elements == null || Elements.Count <= 0) {
			return;
		}
		GenerateIsotopes ();
		if (Isotopes == null || Isotopes.Count <= 0) {
			return;
		}
		AssignIsotopesToElements ();
	}

	private void GenerateElements () {
		TextAsset databaseJsonFile = Resources.Load ("PeriodicTable/ElementalDataFull") as TextAsset;
		string json = databaseJsonFile != null ? databaseJsonFile.ToString () : null;

		if (json != null) {
			try {
				Elements = JsonMapper.ToObject<List<Element>> (json);
			}
			catch {
				ModalWindowInitializer.ShowMessage ("Error while opening elements file", null, null);
			}
		}
		else {
			ModalWindowInitializer.ShowMessage ("Elements database is missing.", null, null);
		}
	}

	private void GenerateIsotopes () {
		TextAsset databaseJsonFile = Resources.Load ("PeriodicTable/IsotopicData") as TextAsset;
		string json = databaseJsonFile != null ? databaseJsonFile.ToString () : null;

		if (json != null) {
			try {
				Isotopes = JsonMapper.ToObject<List<Isotope>> (json);
			}
			catch {
				ModalWindowInitializer.ShowMessage ("Error while opening isotopes file.", null, null);
			}
		}
		else {
			ModalWindowInitializer.ShowMessage ("Isotopes database file is missing.", null, null);
		}
	}

	private void AssignIsotopesToElements () {

		// assign elements their isotopes (need both database to run)
		for (int i = 0; i < Elements.Count; i++) {
			// FindAll runs right away, so the lambda reads Elements[i] for the current i.
			Elements [i].Isotopes = Isotopes.FindAll (x => x.AtomicNumber.Equals (Elements [i].AtomicNumber));
		}
	}
}
