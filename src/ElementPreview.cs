/*
 * Keeps six element info labels able to return to their starting text. Start copies each label's
 * initial text into a matching placeholder field, and Clean writes those copies back, so the text
 * set in the scene editor acts as the empty state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ElementPreview : MonoBehaviour {
    public Text ElementName;
    public Text ElementSymbol;
    public Text ElementAtomicNumber;
    public Text ElementAtomicWeight;
    public Text ElementElectronegativity;
    public Text ElementOxidationStates;
    private string placeholderName;
    private string placeholderSymbol;
    private string placeholderAtomicNumber;
    private string placeholderAtomicWeight;
    private string placeholderElectronegativity;
    private string placeholderOxidationStates;
    void Start() {
        placeholderName = ElementName.text;
        placeholderSymbol = ElementSymbol.text;
        placeholderAtomicNumber = ElementAtomicNumber.text;
        placeholderAtomicWeight = ElementAtomicWeight.text;
        placeholderElectronegativity = ElementElectronegativity.text;
        placeholderOxidationStates = ElementOxidationStates.text;
    }

	/// <summary>
	/// Relies on Start having run first, because before that the placeholder fields are still
	/// unset.
	/// </summary>
	public void Clean () {
        ElementName.text = placeholderName;
        ElementSymbol.text = placeholderSymbol;
        ElementAtomicNumber.text = placeholderAtomicNumber;
        ElementAtomicWeight.text = placeholderAtomicWeight;
        ElementElectronegativity.text = placeholderElectronegativity;
        ElementOxidationStates.text = placeholderOxidationStates;
    }
}
