using UnityEngine.UI;
using System;
using ExtensionMethods;
using ChemicalEntity;

namespace ChemicalCalculations.MolecularFormula
{
	/// <summary>
	/// Keeps a MolecularFormula and its text fields in step as the user presses element and digit
	/// buttons.
	/// </summary>
	public static class MolecularFormulaDisplayController<T> where T : IElement
	{
		public static string Empty_molecular_weight_text = "Molecular Weight";
		public static string Empty_molecular_formula_text = "Formula";

		public static void AddElement (MolecularFormula<T> Formula, T element, Text formula_text_field, Text molecular_weight_text_field = null){
			// Each element press adds one atom; pressing the same element again raises its count.
			Formula.Add (element, 1);
			formula_text_field.text = Formula.Display ();

			if (molecular_weight_text_field != null) {
				CalculateMolecularWeight (Formula, molecular_weight_text_field);
			}
		}

		public static void AddNumber (MolecularFormula<T> Formula, int number, Text formula_text_field, Text molecular_weight_text_field = null) {

			// Digits are ignored until an element has been entered.
			if (formula_text_field.text.Length == 0 || Formula.Count == 0) {
				return;
			} 
			// only add to number of elements if there is an element in formula
			if (number == 0 && Char.IsLetter (formula_text_field.text [formula_text_field.text.Length - 1])) {
				return;
			} 
			else if (number == 1 && Char.IsLetter (formula_text_field.text [formula_text_field.text.Length - 1])) {
				// Only the text changes; the stored count is already 1, so the next digit is
				// concatenated onto it, e.g. 1 then 2 gives 12.
				formula_text_field.text = formula_text_field.text + "1";
				return;
			}

			// append the digit to the existing last number, otherwise use the digit as the number
			Formula.SetNumberForLastElement = Char.IsDigit (formula_text_field.text [formula_text_field.text.Length - 1]) ? 
                Formula.GetNumberForLastElement.Concat(number) : number;
			
			// display the formula to the text field
			formula_text_field.text = Formula.Display ();

			if (molecular_weight_text_field != null) {
				CalculateMolecularWeight (Formula, molecular_weight_text_field);
			}	
		}

		public static void RemoveLast (MolecularFormula<T> Formula, Text formula_text_field, Text molecular_weight_text_field = null)
		{

			// if last symbol is a number, remove until one, else remove element
			if (Char.IsDigit (formula_text_field.text [formula_text_field.text.Length - 1])) {
				// Removes one trailing digit of the count and never goes below 1, as the comment
				// above says.
				Formula.SetNumberForLastElement = Formula.GetNumberForLastElement.RemoveTillOne (1);
				formula_text_field.text = Formula.GetFormula;
			} else {
				Formula.Remove ();

                formula_text_field.text = Formula.Count > 0 ? Formula.Display() : Empty_molecular_formula_text;
			
			}

			if (molecular_weight_text_field != null) {
				CalculateMolecularWeight (Formula, molecular_weight_text_field);
			}
		}

		public static void CalculateMolecularWeight (MolecularFormula<T> Formula, Text text_field, Text molecular_weight_text_field = null)
		{
			double result = Formula.GetMolecularWeight;
			// Zero or less shows the placeholder text instead of a number; with both fields given
			// the weight goes to the second.
			(molecular_weight_text_field ?? text_field).text = result > 0 ? result.ToString ("G15") : Empty_molecular_weight_text;
		}
	}
}
