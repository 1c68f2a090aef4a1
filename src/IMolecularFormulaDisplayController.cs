/// <summary>
/// Represents a controller for displaying the constituent elements of a molecular formula
/// </summary>

public interface IMolecularFormulaDisplayController<T> where T : ChemicalEntity.IElement
{
    /// <summary>
    /// Returns the Molecular Formula stored by this controller
    /// </summary>
    /// <value>The Molecular Formula.</value>
    ChemicalCalculations.MolecularFormula.MolecularFormula<T> Molecular_Formula { get; set; }

    /// <summary>
    /// Adds an element to the Molecular Formula.
    /// </summary>
    /// <param name="element">Element.</param>
    void AddElement(T element);

    /// <summary>
    /// Removes the last element from the Molecular Formula.
    /// </summary>
    void RemoveLastItem();

    /// <summary>
    /// Updates a chemical element's number to exactly the given number.
    /// </summary>
    /// <param name="number">Number.</param>
    void UpdateElementsCount(int number);


    /// <summary>
    /// Calculates the molecular weight of the elements stored in the molecular formula.
    /// </summary>
    void CalculateMolecularWeight();
}
