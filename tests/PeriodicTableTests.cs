/*
 * Tests the periodic table screen in its two modes and the formula functions behind it.
 * Calculation mode builds a formula from element taps and count keys and shows its molar mass.
 * Information mode shows the facts of the last element tapped. The mode and the scale slider
 * survive a restart. The last test calls the parsing and weight functions directly on the element
 * list that the opened scene loaded.
 */
using System.Collections.Generic;
using System.Linq;
using ChemicalCalculations;
using ChemicalCalculations.MolecularFormula;
using ChemicalEntity;
using MolecularData;
using Xunit;

namespace Tests
{
    public class PeriodicTableTests
    {
        static string Tap(string tile) => "click Canvas/ElementsGroup/" + tile;
        static string Key(string button) => "click Canvas/MolecularWeightButtons/" + button;

        [Fact]
        public void TapsBuildFormulaAndShowMolarMassBesideIt()
        {
            using var s = new Session();
            // CalculationMode switches from information mode, and the "2" pressed before any
            // element must be ignored.
            s.Open("Periodic Table").Run("click Canvas/CalculationMode", Key("2"));
            Assert.Contains("\"Formula\"", s.Show("Canvas/FormulaText")); // no digit before an element
            // After O, the "0" is dropped as a leading zero, so "0" then "6" gives O6.
            s.Run(Tap("C"), Key("6"), Tap("H"), Key("1"), Key("2"), Tap("O"), Key("0"), Key("6"), Key("CalculateMolecularWeight"));
            Assert.Contains("\"C6H12O6\"", s.Show("Canvas/FormulaText"));
            Assert.Contains("\"180.155", s.Show("Canvas/MolecularWeightText"));
            s.Run(Key("RemoveLast")); // a count drops its last digit, never below 1
            Assert.Contains("\"C6H12O\"", s.Show("Canvas/FormulaText"));
            // The second RemoveLast removes the bare O, and tapping C again adds one to the
            // existing C6, giving C7 instead of a new C.
            s.Run(Key("RemoveLast"), Tap("C"));
            Assert.Contains("\"C7H12\"", s.Show("Canvas/FormulaText"));
            s.Run(Key("Clean"));
            Assert.Contains("\"Formula\"", s.Show("Canvas/FormulaText"));
            Assert.Contains("\"Molecular Weight\"", s.Show("Canvas/MolecularWeightText"));
            // AddOne then 2 gives H12, and ChangeColor wraps each count digit in a yellow color
            // tag.
            s.Run(Tap("H"), Key("AddOne"), Key("2"), Tap("O"), Key("ChangeColor"));
            Assert.Contains("\"H<color=#ffff00ff>1</color><color=#ffff00ff>2</color>O\"", s.Show("Canvas/FormulaText"));
            // H12O: 12 × 1.00794 + 15.9994 = 28.09468.
            Assert.Contains("\"28.09468\"", s.Show("Canvas/MolecularWeightText"));
            s.Run(Key("Clean"), Tap("Na"), Tap("Cl"), Key("CalculateMolecularWeight"));
            Assert.Contains("\"58.44276928\"", s.Show("Canvas/MolecularWeightText")); // 15 digits, not 58.44276928000001
            Assert.Empty(UnityEngine.Host.Exceptions);
        }

        [Fact]
        public void InformationModeShowsTappedElementAndModeAndScaleLast()
        {
            using var s = new Session();
            s.Open("Periodic Table").Run("wait 0.02");
            Assert.DoesNotContain("MolecularWeightButtons", s.Show()); // information mode at first
            // Only the last tap, Na, fills the panel.
            s.Run(Tap("Fe"), Tap("Na"));
            string panel = s.Show("Canvas/InformationModePanel");
            foreach (string shown in new[] { "Sodium", "Na", "11", "22.98976928", "0.93", "-1, +1" })
                Assert.Contains("\"" + shown + "\"", panel);
            s.Run("click Canvas/InformationModePanel/Clean");
            Assert.Contains("ElementName  \"Name\"", s.Show("Canvas/InformationModePanel"));
            s.Run("click Canvas/CalculationMode", "slide Canvas/ScaleSlider 0.7");
            // Restart keeps the persistent data, so the saved mode and scale come back.
            s.Restart();
            s.Open("Periodic Table").Run("wait 0.02");
            Assert.Contains("MolecularWeightButtons", s.Show());
            Assert.DoesNotContain("InformationModePanel", s.Show());
            Assert.Contains("[slider 0.7 ", s.Show("Canvas/ScaleSlider"));
            Assert.Equal(0.7f, s.Find("Canvas/ElementsGroup").transform.localScale.x, 3);
        }

        [Fact]
        public void FormulaStringGivesMolarMassAndSkipsUnknownSymbols()
        {
            using var s = new Session();
            s.Open("Periodic Table").Run("wait 0.02");
            List<Element> elements = PeriodicTable.PtInstance.Elements;
            Assert.True("C6H12O6".GetMolecularFormula(elements, out var glucose));
            Assert.Equal(180.156, new MolecularFormula<Element> { Formula = glucose }.GetMolecularWeight, 3);
            Assert.Equal(180.156, MolecularFunctions.CalculateMolecularWeight("C6H12O6", elements), 3);
            // An unknown symbol is skipped along with its count, so only O:1 is parsed.
            Assert.True("Xx2O".GetMolecularFormula(elements, out var oxygen));
            Assert.Equal("O:1", string.Join(",", oxygen.Select(p => p.Key.Symbol + ":" + p.Value)));
            Assert.Equal(15.9994, MolecularFunctions.CalculateMolecularWeight("Xx2O", elements), 4);
            // With no known symbol left, parsing fails and the formula comes back null.
            Assert.False("Xx2".GetMolecularFormula(elements, out var none));
            Assert.Null(none);
        }
    }
}
