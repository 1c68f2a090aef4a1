/*
 * Drives the conversions screen and the acids-and-bases calculator through scripted clicks and
 * typing, then checks the text dump of the scene. The Conversions helper turns each "Prefix value"
 * string into a click sequence that runs in one batch, so every test sees the screen only after
 * all inputs are accepted. The tests then read the labels, the inputs and the result field, and
 * several also check that the host logged no exceptions. Each session is disposed through using.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    public class ConversionsTests
    {
        /// <summary>
        /// Calc ends with a slash so field names can be appended to it. It is trimmed when the
        /// calculator node itself is shown.
        /// </summary>
        const string Calc = "Canvas/Calculator/", Result = "Canvas/Inputs/Result/ResultInputField";

        /// <summary>Opens the screen and picks the calculation; then, for each "Prefix value", taps
        /// the input's right-panel button and the prefix button, types the value on the on-screen
        /// keyboard and accepts it.</summary>
        static Session Conversions(string calculation, params string[] inputs)
        {
            var s = new Session().Open("Conversions");
            var c = new List<string> { "click Canvas/ChemicalConversionDropdown/" + calculation };
            // Inputs are matched to right-panel buttons by position, so at most three inputs can
            // be given. A fourth would index past this array.
            string[] buttons = { "ButtonOne", "ButtonTwo", "ButtonThreeGroup/ButtonThree" };
            for (int i = 0; i < inputs.Length; i++)
            {
                // Prefix and value are split on one space. "One " splits into "One" and an empty
                // value, so no keys are tapped for it.
                string[] pv = inputs[i].Split(' ');
                c.Add("click Canvas/ChemicalConversionsRightPanel/" + buttons[i]);
                // The prefix "One" is tapped as InputTypeZeroButton. Any other prefix, such as
                // "Mili", is used as the button name itself.
                c.Add("click Canvas/LeftButtons/" + (pv[0] == "One" ? "InputTypeZeroButton" : pv[0]));
                // Each character of the value becomes one key tap, so "12.5" taps 1, 2, . and 5.
                c.AddRange(pv[1].Select(k => "click Canvas/VirtualKeyboard/Panel/Keys/" + k));
                c.Add("click Canvas/VirtualKeyboard/Panel/Accept");
            }
            s.Run(c.ToArray());
            return s;
        }

        /// <summary>
        /// Each row gives the labels the calculation must show and the result it must print. For
        /// example, Density gives 10 g / 12.5 mL = 0.8 g/mL, and % concentration gives 5 / 200 ×
        /// 100 = 2.5 %.
        /// </summary>
        [Theory]
        [InlineData("Density", "mass|volume", "One 10|Mili 12.5", "0.8 g/mL")]
        [InlineData("Mass from density", "density|volume", "One 1.19|Mili 10", "11.9 g")]
        [InlineData("Volume from density", "mass|density", "One 11.9|One 1.19", "0.01 L")]
        [InlineData("Molar concentration", "mass|MW|volume", "One 2|One 58.44|Mili 100", "0.342 M")]
        [InlineData("% concentration", "mass solid|mass solution", "One 5|One 200", "2.5 %")]
        [InlineData("Dilution", "Stock conc.|Desired conc.|Desired vol.", "One 1|Mili 500|Mili 100", "0.05 L")]
        [InlineData("Volume from mass and conc.", "mass|MW|m. conc.", "One 2|One 58.44|Mili 100", "0.342 L")]
        [InlineData("Mass from volume and conc.", "m. conc.|MW|volume", "Mili 100|One 58.44|Mili 250", "1.46 g")]
        [InlineData("% to molar", "% conc.|density|MW", "One 37|One 1.19|One 36.46", "12.1 M")]
        [InlineData("Molar to %", "m. conc.|density|MW", "One 12.1|One 1.19|One 36.46", "37.1 %")]
        public void EachCalculationSetsItsLabelsAndShowsItsResult(string calculation, string labels, string inputs, string result)
        {
            using var s = Conversions(calculation, inputs.Split('|'));
            string shown = s.Show("Canvas/Inputs");
            foreach (string l in labels.Split('|')) Assert.Contains("Label  \"" + l + "\"", shown);
            // Only three-label calculations show a third input, so InputThree must be absent for
            // the two-input ones.
            Assert.Equal(labels.Split('|').Length == 3, shown.Contains("InputThree"));
            Assert.Contains("[input \"" + result + "\"]", s.Show(Result));
            Assert.Empty(UnityEngine.Host.Exceptions);
        }

        [Fact]
        public void ResultCyclesThroughPrefixesExceptExcludedOnesAndCleanEmptiesInputs()
        {
            using var s = Conversions("% to molar", "One 37", "One 1.19", "One 36.46");
            Assert.DoesNotContain("Mili", s.Show("Canvas/LeftButtons"));
            // Each UpdateResult click moves to the next prefix: 12.1 M is 12100 mM, then 12100000
            // µM, then 12100000000 nM, and the fourth click returns to M. Mili was already checked
            // to be missing from the left buttons of this calculation.
            foreach (string r in new[] { "12100 miliM", "12100000 microM", "12100000000 nanoM", "12.1 M" })
                Assert.Contains("\"" + r + "\"", s.Run("click Canvas/UpdateResult", "show " + Result));
            s.Run("click Canvas/Clean");
            // Splitting on the empty-input marker gives one more piece than there are matches, so
            // four fields under Canvas/Inputs must show empty text after Clean.
            Assert.Equal(4, s.Show("Canvas/Inputs").Split("[input \"\"]").Length - 1);

            // A fresh Density session checks that one UpdateResult click still leaves its result
            // as g/mL.
            using var d = Conversions("Density", "One 10", "Mili 12.5");
            d.Run("click Canvas/UpdateResult");
            Assert.Contains("\"0.8 g/mL\"", d.Show(Result));
        }

        [Fact]
        public void EmptyInputOrStrongerThanStockGivesNoResult()
        {
            using var s = Conversions("Molar concentration", "One ", "One 58.44", "Mili 100");
            // An empty value makes the first input show 0 with its unit, and the result stays
            // empty.
            Assert.Contains("\"0 [g]\"", s.Show("Canvas/Inputs/InputOne"));
            Assert.Contains("[input \"\"]", s.Show(Result));
            // 1 M from a 500 mM stock: the typed numbers alone (1 <= 500) would pass
            using var d = Conversions("Dilution", "Mili 500", "One 1", "Mili 100");
            Assert.Contains("[input \"\"]", d.Show(Result));
        }

        [Fact]
        public void ReagentTileFillsTheFieldsAndShowsItsMolarConcentration()
        {
            using var s = new Session().Open("Acids and Bases");
            s.Run("click Canvas/Reagents/Hydrochloric acid");
            string shown = s.Show(Calc.TrimEnd('/'));
            // The reagent tile fills the formula, density, molecular weight and percentage with
            // their units, and computes molarity: 0.37 × 1190 g/L / 36.46 ≈ 12.1 M.
            foreach (string t in new[] { "\"HCl\"", "\"1.19 g/mL\"", "\"36.46 g/mol\"", "\"37 % w/w\"", "\"12.1 M\"" })
                Assert.Contains(t, shown);
            s.Run("click Canvas/Reagents/Ammonia");
            // A second tile replaces the values, so the result follows the reagent tapped last.
            Assert.Contains("\"14.8 M\"", s.Show(Calc + "ResultTextField"));
        }

        [Fact]
        public void NumbersTypedOnTheKeyboardOfATappedFieldAreCalculated()
        {
            using var s = new Session().Open("Acids and Bases");
            const string K = "click Canvas/VirtualKeyboard/Panel/";
            // Density is entered through the on-screen keyboard and confirmed with Enter, while
            // the other two fields are typed directly. The result is 0.50 × 1500 g/L / 40 = 18.75,
            // shown as 18.8 M.
            s.Run("click " + Calc + "DensityInputField", K + "Keys/1", K + "Keys/.", K + "Keys/5", K + "Enter",
                  "type " + Calc + "MolecularWeightInputField 40", "type " + Calc + "PercentageConcentrationInputField 50", "click " + Calc + "Calculate");
            Assert.Contains("[input \"1.5\"]", s.Show(Calc + "DensityInputField"));
            Assert.Contains("\"18.8 M\"", s.Show(Calc + "ResultTextField"));
        }

        [Fact]
        public void ReagentFieldWithoutNumberGivesMessageAndNoResult()
        {
            using var s = new Session().Open("Acids and Bases");
            // A molecular weight holding only a unit gives a message naming the field and no
            // molarity. A weight of 0 is a number but still gives the generic error.
            s.Run("click Canvas/Reagents/Nitric acid", "type " + Calc + "MolecularWeightInputField g/mol", "click " + Calc + "Calculate");
            Assert.DoesNotContain(" M\"", s.Show(Calc + "ResultTextField"));
            Assert.Contains("molecular weight as a number", s.Show("ModalWindow(Clone)"));
            s.Run("type " + Calc + "MolecularWeightInputField 0", "click " + Calc + "Calculate");
            Assert.Contains("Error - check if the values are correct.", s.Show("ModalWindow(Clone)"));
        }
    }
}
