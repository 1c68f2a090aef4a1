using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

// to use an elements database, intiialize the elemtns lite database and assign isotopes
// the lite database is acceptable to other applications such as molecular formula as i only
// rely on symbols etc
// however in some case you might want to get more information about the element, ie electonr configuration etc
// therefore need to initialize another lite database with electrons but slowlr as the json file is much biger

namespace ChemicalEntity
{
	/// <summary>
	/// Static loaders for element and isotope lists from Resources JSON files.
	/// </summary>
	public static class ElementsDatabaseInitializer
	{
		public static string ElementsDatabasePath = "PeriodicTable/ElementalDataFull";
		public static string IsotopesDatabasePath = "PeriodicTable/IsotopicData";

		// by default the path is static variable above, ie data base inside Resources folder\
		// on desktop always point to local location, ie tool can not read from within app
		public static List<ElementLite> GenerateElementsLiteDatabase(string path = null) {
			
			// A null path falls back to the default Resources path; the direct cast throws if the
			// asset exists but is not a TextAsset.
			TextAsset databaseJsonFile = (TextAsset) Resources.Load(path != null ? path : ElementsDatabasePath);  
			string json = databaseJsonFile != null ? databaseJsonFile.ToString() : null;

			if (json != null) {
				try {
					// Parse errors are swallowed here without logging, and null is returned.
					return JsonMapper.ToObject<List<ElementLite>> (json);
				}
				catch {
				}
			}
			else {
			}
			return null;
		}

		public static List<Element> GenerateElementsDatabase(string path = null) {

			TextAsset databaseJsonFile = (TextAsset) Resources.Load(path != null ? path : ElementsDatabasePath);  
			string json = databaseJsonFile != null ? databaseJsonFile.ToString() : null;

			if (json != null) {
				try {


					return JsonMapper.ToObject<List<Element>> (json);

				}
				catch {
					Debug.Log("ElementsDatabaseInitializer: GenerateElementsDatabase -> Error while parsing file");
				}
			}
			else {
				Debug.Log("ElementsDatabaseInitializer: GenerateElementsDatabase -> File does not exist");
			}
			// Returns null both for a missing file and for a parse error, so callers must check
			// the result.
			return null;
		}

		// by default the path is static variable above, ie data base inside Resources folder\
		// on desktop always point to local location, ie tool can not read from within app
		public static List<Isotope> GenerateIsotopesDatabase(string path = null) {

			TextAsset databaseJsonFile = (TextAsset) Resources.Load (path != null ? path : IsotopesDatabasePath);  
			string json = databaseJsonFile != null ? databaseJsonFile.ToString() : null;

			if (json != null) {
				try {

					return JsonMapper.ToObject<List<Isotope>> (json);
				}
				catch {
					Debug.Log("ElementsDatabaseInitializer: GenerateIsotopesDatabase -> Error while parsing file");
				}
			}
			else {
				Debug.Log("ElementsDatabaseInitializer: GenerateIsotopesDatabase -> File does not exist");
			}
			return null;
		}

		public static void AssignIsotopesToElementsLite (List<ElementLite> elements, List<Isotope> isotopes) {

			// assign elements their isotopes (need both database to run)
			for (int i = 0; i < elements.Count; i++) {
				// Each element gets a new list of the isotopes that share its atomic number;
				// elements with no match get an empty list.
				elements [i].Isotopes = isotopes.FindAll (x => x.AtomicNumber.Equals (elements [i].AtomicNumber));
			}
		}

		public static void AssignIsotopesToElements (List<Element> elements, List<Isotope> isotopes) {

			// assign elements their isotopes (need both database to run)
			for (int i = 0; i < elements.Count; i++) {
				elements [i].Isotopes = isotopes.FindAll (x => x.AtomicNumber.Equals (elements [i].AtomicNumber));
			}
		}

		/// <summary>
		/// Loads elements of any IElement type and attaches isotopes from the default isotope path.
		/// </summary>
		public static List<T> FullInitialization<T>(string path = null) where T : IElement
        {
            TextAsset databaseJsonFile = (TextAsset) Resources.Load(path != null ? path : ElementsDatabasePath);  
            string json = databaseJsonFile != null ? databaseJsonFile.ToString() : null;

			// Starts as an empty list, so a missing or unreadable element file returns an empty
			// list rather than null.
			List <T> elements = new List <T> ();
			List<Isotope> isotopes = new List<Isotope> ();

			if (json != null) {
				try {
					elements = JsonMapper.ToObject<List <T>> (json);
				}
				catch {
					Debug.Log ("ElementsDatabaseInitializer: FullInitialization -> Error while parsing file");
				}
			}
			else {
				Debug.Log ("ElementsDatabaseInitializer: FullInitialization -> File does not exist");
			}

			// Returns null on failure, and the elements then keep the empty isotope list.
			isotopes = GenerateIsotopesDatabase () ?? isotopes;

			for (int i = 0; i < elements.Count; i++) {
				T e = elements [i];
				// The lambda reads elements[i] while the loop runs, which works because FindAll
				// finishes before i changes.
				e.Isotopes = isotopes.FindAll (x => x.AtomicNumber.Equals (elements [i].AtomicNumber));
			}
            
            return elements;
		}
	} 
}
