using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Puts the preview labels back to the text they held when the scene started.
/// </summary>
public class ElementPreview : MonoBehaviour {
    public Text ElementName;
    public Text ElementSymbol;
    public Text ElementAtomicNumber;
    public Text ElementAtomicWeight;
    public Text ElementElectronegativity;
    public Text ElementOxidationStates;
    private string en;
    private string es;
    private string ean;
    private string eaw;
    private string ee;
    private string eos;
    /// <summary>
    /// Captures the placeholder texts once. Clean restores exactly these values.
    /// </summary>
    void Start() {
        en = ElementName.text;
        es = ElementSymbol.text;
        ean = ElementAtomicNumber.text;
        eaw = ElementAtomicWeight.text;
        ee = ElementElectronegativity.text;
        eos = ElementOxidationStates.text;
    }

	public void Clean () {
        ElementName.text = en;
        ElementSymbol.text = es;
        ElementAtomicNumber.text = ean;
        ElementAtomicWeight.text = eaw;
        ElementElectronegativity.text = ee;
        ElementOxidationStates.text = eos;
    }
}
