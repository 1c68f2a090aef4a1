using ChemicalEntity;
using UnityEngine;

/// <summary>
/// The element information panel: the scene's ElementPreview labels show the tapped element, and
/// ElementPreview.Clean puts them back.
/// </summary>
public static class ElementInformationWindow
{
	public static void Open (Element element) {
		ElementPreview preview = Object.FindObjectOfType<ElementPreview> ();
		preview.ElementName.text = element.Name;
		preview.ElementSymbol.text = element.Symbol;
		preview.ElementAtomicNumber.text = element.AtomicNumber.ToString ();
		preview.ElementAtomicWeight.text = element.StandardAtomicWeight.ToString ();
		preview.ElementElectronegativity.text = element.Electronegativity.ToString ();
		preview.ElementOxidationStates.text = element.OxidationStates;
	}
}
