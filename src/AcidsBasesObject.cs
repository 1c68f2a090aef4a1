/*
 * Holds the name, formula, density, molecular weight and percentage concentration of a chemical.
 */
using UnityEngine;

public class AcidsBasesObject {
    public string Name { get; set; }
    public string Formula { get; set; }
    public double Density { get; set; }
    public double MolecularWeight { get; set; }
    public double PercentageConcentration { get; set; }
}
