using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ChemicalEntity;
using UnityEngine;
using UnityEngine.UI;

namespace ExtensionMethods
{
	/// <summary>
	/// Extension methods shared by the molecular formula, the calculators and the graph windows.
	/// </summary>
	public static class ExtensionMethods
	{
		#region Molecular formula

		/// <summary>
		/// True when the formula holds the element (matched by symbol); index is its position, else -1.
		/// </summary>
		public static bool ContainsKey<T> (this List<KeyValuePair<T, int>> formula, T element, out int index) where T : IElement
		{
			return formula.ContainsKey (element.Symbol, out index);
		}

		public static bool ContainsKey<T> (this List<KeyValuePair<T, int>> formula, string symbol, out int index) where T : IElement
		{
			index = formula.FindIndex (x => x.Key.Symbol == symbol);
			return index >= 0;
		}

		/// <summary>
		/// Appends a digit to a count, so 1 then 2 gives 12.
		/// </summary>
		public static int Concat (this int value, int digit)
		{
			return value * 10 + digit;
		}

		/// <summary>
		/// Drops the last digit of a count, never going below the minimum: 12 gives 1, 5 gives 1.
		/// </summary>
		public static int RemoveTillOne (this int value, int minimum)
		{
			return Math.Max (value / 10, minimum);
		}

		/// <summary>
		/// The text with each run of digits that follows a letter or ')' in a smaller rich-text size,
		/// the text's font size divided by the factor.
		/// </summary>
		public static string ReduceNumbersSize (this Text text, int factor)
		{
			int size = Mathf.RoundToInt ((float)text.fontSize / factor);
			text.supportRichText = true;
			return Regex.Replace (text.text, @"(?<=[a-zA-Z\)])\d+", m => "<size=" + size + ">" + m.Value + "</size>");
		}

		#endregion

		#region Calculations

		public static bool In<T> (this T value, params T[] values)
		{
			return values.Contains (value);
		}

		/// <summary>
		/// A result in the base unit shown in milli, micro and nano units.
		/// </summary>
		public static decimal mili (this decimal value) { return value * 1e3m; }
		public static decimal micro (this decimal value) { return value * 1e6m; }
		public static decimal nano (this decimal value) { return value * 1e9m; }

		/// <summary>
		/// A value typed with that prefix in the base unit: 250 with micro is 0.00025.
		/// </summary>
		public static float mili (this float value) { return value * 1e-3f; }
		public static float micro (this float value) { return value * 1e-6f; }
		public static float nano (this float value) { return value * 1e-9f; }

		#endregion
	}
}
