/*
 * Saves a list of calibration curves to a binary-formatted file at path/fileName, loads it back,
 * deletes it, and removes from or sorts curve lists in place. Loading installs the nested binder,
 * so the file can only rebuild types from the curves' own assembly, a few primitive-like types,
 * and generic collections or nullables built from these. The sort helpers reorder the list they
 * are given and return that same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ChemicalCalculations.CalibarationCurveControl
{
	public static class CalibrationCurveList
	{
		/// <summary>
		/// The result is whether the file exists after writing. FileMode.Create has already made
		/// the file by then, so a failed Serialize throws rather than returning false.
		/// </summary>
		public static bool SaveToFile (string path, string fileName, List<CalibrationCurve> calibrationCurves)
		{
			var formatter = new BinaryFormatter ();
			string currentPath = Path.Combine (path, fileName);
			// Create truncates an existing file; the stream is closed also if Serialize throws.
			using var file = File.Open (currentPath, FileMode.Create);
			formatter.Serialize (file, calibrationCurves);
			file.Close ();
			return File.Exists (currentPath) ? true : false;
		}

		/// <summary>
		/// Returns false and a null list when no file is at the path. A disallowed type makes the
		/// binder throw SerializationException. A root object that is not a
		/// List&lt;CalibrationCurve&gt; makes the cast throw InvalidCastException.
		/// </summary>
		public static bool LoadFromFile (string path, string fileName, out List<CalibrationCurve> calibrationCurves)
		{
			string currentPath = Path.Combine (path, fileName);
			if (!File.Exists (currentPath)) {
				calibrationCurves = null;
				return false;
			} else {
				var formatter = new BinaryFormatter ();
				// The binder must be set before Deserialize, because it is asked for every type
				// named in the stream.
				formatter.Binder = new CalibrationCurveBinder ();
				using var file = File.Open (currentPath, FileMode.Open);
				calibrationCurves = ((List<CalibrationCurve>)formatter.Deserialize (file));
				file.Close ();
				return true;
			}
		}

		public static bool DeleteSaveFile (string path, string fileName)
		{
			string currentPath = Path.Combine (path, fileName);
			File.Delete (currentPath);
			// File.Delete does not throw for a missing file, so this also returns true when there
			// was nothing to delete.
			return File.Exists (currentPath) ? false : true;
		}

		/// <summary>
		/// Removes the item from the list itself and returns that same list as newList. A null list
		/// gives false and a null newList, and an index outside the list throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static bool RemoveCalibrationCurve<T> (List<T> list, int index, out List<T> newList)
		{
			newList = null;
			if (list == null)
				return false;
			else
				list.RemoveAt (index);
				newList = list;
				return true;
		}

		/// <summary>
		/// List.Sort is unstable, so curves with equal keys may change their relative order. The
		/// same applies to SortA and SortB.
		/// </summary>
		public static List<CalibrationCurve> SortTitle (List<CalibrationCurve> list)
		{
			list.Sort ((x, y) => 
				x.Title.CompareTo (y.Title)
			);
			return list;
		}

		public static List<CalibrationCurve> SortA (List<CalibrationCurve> list)
		{
			list.Sort ((x, y) => 
				x.A.CompareTo (y.A)
			);
			return list;
		}

		public static List<CalibrationCurve> SortB (List<CalibrationCurve> list)
		{
			list.Sort ((x, y) => 
				x.B.CompareTo (y.B)
			);
			return list;
		}

		// only lets the save file's own types through when reading it back
		sealed class CalibrationCurveBinder : SerializationBinder
		{
			public override Type BindToType (string assemblyName, string typeName)
			{
				Type type = Type.GetType (typeName + ", " + assemblyName);
				if (type == null || !IsAllowed (type))
					throw new SerializationException ("Type not allowed in save file: " + typeName);
				return type;
			}

			/// <summary>
			/// Arrays are checked by their element type. Generic collections and Nullable&lt;&gt;
			/// pass only if every type argument passes, so List&lt;CalibrationCurve&gt; is
			/// accepted, while a list whose element type comes from another assembly and is not
			/// primitive-like is rejected.
			/// </summary>
			static bool IsAllowed (Type type)
			{
				if (type.IsArray)
					return IsAllowed (type.GetElementType ());
				if (type.IsPrimitive || type.IsEnum || type == typeof (string) || type == typeof (decimal) || type == typeof (DateTime))
					return true;
				if (type.Assembly == typeof (CalibrationCurve).Assembly)
					return true;
				if (type.IsGenericType && (type.Namespace == "System.Collections.Generic" || type.GetGenericTypeDefinition () == typeof (Nullable<>)))
					return Array.TrueForAll (type.GetGenericArguments (), IsAllowed);
				return false;
			}
		}
	}
}
