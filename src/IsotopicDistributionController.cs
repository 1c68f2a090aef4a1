/*
 * Unity front end for the isotope tool. Awake registers the static Instance, loads the element
 * list and starts an empty formula, and the button handlers hand the formula and both text fields
 * to MolecularFormulaDisplayController to edit and redisplay it. GenerateGraph validates the
 * formula, runs IsotopicDistribution.GetDistribution and shows the result in a newly instantiated
 * graph window.
 */
using System.Collections.Generic;
using ChemicalCalculations;
using ChemicalCalculations.MolecularFormula;
using ChemicalEntity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IsotopicDistributionController : MonoBehaviour, IMolecularFormulaDisplayController<ElementLite>
{
    public static IsotopicDistributionController Instance { get; set; }

    public MolecularFormula<ElementLite> Molecular_Formula { get; set; }

    public Text MolecularFormulaTextObject;

    public Text MolecularWeightTextObject;

    public GameObject GraphCanvas;

    public List<ElementLite> Elements = new List<ElementLite>();

    double[] abundance_array;

    double[] atomic_weight_array;

    double[,] abundance_and_atomic_weight_2D_array;

    void Awake()
    {
        Instance = this;

        // IsotopicDistributionElementPressed reads Elements in its Start, which Unity runs after
        // every Awake in the loaded scene, so the list is ready by then.
        Elements = ElementsDatabaseInitializer.FullInitialization<ElementLite>(null);

        Molecular_Formula = new MolecularFormula<ElementLite>();
    }

    public void AddElement(ElementLite element)
    {
        MolecularFormulaDisplayController<ElementLite>.AddElement(Molecular_Formula, element, MolecularFormulaTextObject, MolecularWeightTextObject);
    }

    public void CalculateMolecularWeight()
    {
        MolecularFormulaDisplayController<ElementLite>.CalculateMolecularWeight(Molecular_Formula, MolecularFormulaTextObject, MolecularWeightTextObject);
    }

    public void RemoveLastItem()
    {
        MolecularFormulaDisplayController<ElementLite>.RemoveLast(Molecular_Formula, MolecularFormulaTextObject, MolecularWeightTextObject);
    }

    /// <summary>
    /// Add number to the element. that was selected
    /// </summary>
    public void UpdateElementsCount(int number)
    {
        // Without any element there is nothing for the count to attach to.
        if (Molecular_Formula.Formula.Count == 0)
            return;

        MolecularFormulaDisplayController<ElementLite>.AddNumber(Molecular_Formula, number, MolecularFormulaTextObject, MolecularWeightTextObject);
    }

    /// <summary>
    /// Clean output and elements list
    /// </summary>
    public void Clean()
    {
        MolecularFormulaTextObject.text = "Formula";

        MolecularWeightTextObject.text = "Molecular Weight";

        Molecular_Formula.Clear();
    }

    public void GenerateGraph()
    {
        // Heavy formulas are refused before the Fourier work, whose array length grows with atom
        // counts.
        if (Molecular_Formula.GetMolecularWeight > 500000)
        {
            ModalWindowInitializer.ShowMessage("Software does not support compouds with molecular weight above 500 000 at this moment", null, 4f);
            return;
        }
        else if (Molecular_Formula.Formula.Count == 0)
        {
            ModalWindowInitializer.ShowMessage("Provide molecular formula", null, 3f);
            return;
        }

        var midpoints = IsotopicDistribution.GetDistribution(Molecular_Formula);

        // Null means an unsupported element; GetRange has already shown the message.
        if (midpoints == null)
        {
            return;
        }

        // When the prefab is active, Unity runs its OnEnable during Instantiate, which sets
        // IsotopicDistributionGraphController.Instance, so the next line reaches the new window.
        Instantiate<GameObject>(GraphCanvas);

        var graphWindow = IsotopicDistributionGraphController.Instance;

        graphWindow.Caption.text = Molecular_Formula.GetFormula;

        graphWindow.Display(midpoints);
    }
}
