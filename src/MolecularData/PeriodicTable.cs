/*
 * Runs the periodic table screen and the molecular weight calculator built on it. Awake publishes
 * the instance through a static field so cell click handlers can reach it. Start then loads the
 * element and isotope lists, attaches isotopes to elements, writes symbols onto the cell labels,
 * and restores the saved mode and zoom. In calculation mode, clicked elements and numbers feed
 * Formula through the display controller, which keeps the formula and weight labels in step. The
 * mode is stored in PlayerPrefs each time it changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ChemicalEntity;
using ChemicalCalculations.MolecularFormula;
using VKeyboard;

namespace MolecularData
{
    public class PeriodicTable : MonoBehaviour
    {
        public static PeriodicTable PtInstance;
        public bool ElementsDbCreated { get; set; }
        public bool IsotopesDbCreated { get; set; }
        public bool InformationModeOn { get; set; }
        public bool CalculationModeOn { get; set; }
        public Font openSansBold;
        public Image ImageGroupObject;
        public Image InformationGroupObject;
        public Image MolecularWeightButtons;
        public GameObject InformationModePanel;
        public static Text ErrorText;
        public Text FormulaText;
        public Text MolecularWeightText;
        public Transform ElementsGroup;
        public Slider ScaleSlider;
        public List<Element> Elements = new List<Element>();
        public List<Isotope> Isotopes = new List<Isotope>();
        [HideInInspector]
        public List<Image> ElementsImages = new List<Image>();
        public MolecularFormula<Element> Formula;

        void Awake()
        {
            PtInstance = this;
        }

        void Start()
        {
            Elements = ElementsDatabaseInitializer.GenerateElementsDatabase();
            Isotopes = ElementsDatabaseInitializer.GenerateIsotopesDatabase();
            Formula = new MolecularFormula<Element>();

            if (Isotopes.Count == Elements.Count) Debug.LogWarning("Periodic Table: Start() -> Make sure that Elements and Isotopes files are correct");
            if (Elements == null || Isotopes == null) Debug.Log("Periodic Table: Start() -> Elements/Isotopes list is empty");

            ElementsDatabaseInitializer.AssignIsotopesToElements(Elements, Isotopes);
            GetElementImages(ImageGroupObject);
            StartUpFunction();
        }

        /// <summary>
        /// The saved mode is read and applied, which also writes it straight back. The slider takes
        /// the stored scale before the group is scaled to match it.
        /// </summary>
        void StartUpFunction()
        {
            CalculationModeController(SaveLoad(false));
            ScaleSlider.value = ChemAidSettings.PerodicTableScale;
            UpdateElementsGroupScale();
        }

        void AssignIsotopesToElements(List<Element> elements, List<Isotope> isotopes)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].Isotopes = isotopes.FindAll(x => x.AtomicNumber.Equals(elements[i].AtomicNumber));
            }
        }

        /// <summary>
        /// Fills the Text children of ImageGroupObject in hierarchy order, so the i-th label gets
        /// the symbol of Elements[i]; there must be at least as many elements as labels.
        /// </summary>
        void GetElementImages(Image imageGrpObject)
        {
            Text[] texts = ImageGroupObject.transform.GetComponentsInChildren<Text>();

            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = Elements[i].Symbol;
            }
        }

        /// <summary>
        /// Shows the weight buttons and hides the information panel when modeOn is true, or the
        /// reverse when it is false. The two mode flags always stay opposite, and the new mode is
        /// saved.
        /// </summary>
        public void CalculationModeController(bool modeOn)
        {
            MolecularWeightButtons.gameObject.SetActive(modeOn);
            InformationModePanel.SetActive(!modeOn);

            InformationModeOn = !modeOn;
            CalculationModeOn = modeOn;
            SaveLoad(true);
        }
        #region Formula Functions
        public void AddElement(Element element)
        {
            MolecularFormulaDisplayController<Element>.AddElement(Formula, element, FormulaText, MolecularWeightText);
        }

        public void AddNumber(int number)
        {
            MolecularFormulaDisplayController<Element>.AddNumber(Formula, number, FormulaText, MolecularWeightText);
        }

        /// <summary>
        /// Changes only the displayed text; Formula itself is not touched.
        /// </summary>
        public void AddOne()
        {
            FormulaText.text += "1";
        }

        public void RemoveLast()
        {
            MolecularFormulaDisplayController<Element>.RemoveLast(Formula, FormulaText, MolecularWeightText);
        }

        public void CalculateMolecularWeight()
        {
            MolecularFormulaDisplayController<Element>.CalculateMolecularWeight(Formula, FormulaText, MolecularWeightText);
        }

        /// <summary>
        /// Resets both labels to their placeholder texts; ElementPressed clears "Formula" before
        /// the first element is added.
        /// </summary>
        public void Clean()
        {
            Formula.Clear();
            FormulaText.text = "Formula";
            MolecularWeightText.text = "Molecular Weight";
        }
#endregion
        /// <summary>
        /// Handles both directions. With save true it stores CalculationModeOn and returns false.
        /// Otherwise it returns true only when the stored string is "True", which is how
        /// bool.ToString writes true; a missing key gives false.
        /// </summary>
        bool SaveLoad(bool save)
        {
            bool modeOn = false;

            if (save) PlayerPrefs.SetString("PeriodicTable/CalculationModeOne", CalculationModeOn.ToString());
            else
            {
                string savedMode = PlayerPrefs.GetString("PeriodicTable/CalculationModeOne", "false");
                if (savedMode == "True") modeOn = true;
            }

            return modeOn;
        }

        /// <summary>
        /// Wraps every digit of the shown formula in a yellow color tag, so "H2O" becomes
        /// "H&lt;color=#ffff00ff&gt;2&lt;/color&gt;O". Rich text is switched on so the tags render.
        /// </summary>
        public void ChangeColor()
        {
            string formula = FormulaText.text;
            FormulaText.supportRichText = true;
            System.Text.StringBuilder colored = new System.Text.StringBuilder();

            foreach (char character in formula)
            {
                if (char.IsDigit(character)) colored.Append("<color=#ffff00ff>" + character + "</color>");
                else colored.Append(character);
            }

            FormulaText.text = colored.ToString();
        }

        /// <summary>
        /// Scales the group on x and y by the slider value, leaving z at 1, and stores the value in
        /// settings only when it differs.
        /// </summary>
        public void UpdateElementsGroupScale()
        {
            ElementsGroup.localScale = new Vector3(ScaleSlider.value, ScaleSlider.value, 1);
            if (ChemAidSettings.PerodicTableScale != ScaleSlider.value)
                ChemAidSettings.PerodicTableScale = ScaleSlider.value;
        }
    }
}
