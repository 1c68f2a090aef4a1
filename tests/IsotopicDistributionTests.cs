/*
 * Exercises the isotopic distribution screen. Element and digit tiles build a formula, buttons
 * compute the molecular weight and open a graph canvas of isotope peaks, and a modal window
 * refuses invalid input. Open waits 0.02 s after loading, and the tests wait again after closing
 * the graph before acting further. The last test calls GraphInitializer directly inside a frame
 * and captures console output to read its length check.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class IsotopicDistributionTests
    {
        /// <summary>
        /// Click prefixes for element tiles, digit tiles and action buttons.
        /// </summary>
        const string C = "click Canvas/Elements/", N = "click Canvas/Numbers/", B = "click Canvas/Buttons/";

        static Session Open()
        {
            var s = new Session().Open("Isotopic Distribution");
            s.Run("wait 0.02");
            return s;
        }

        [Fact]
        public void TilesDigitsAndButtonsBuildFormulaWeightAndGraph()
        {
            using var s = Open();
            // Digits typed after an element form its count, so 1 then 2 gives H12.
            s.Run(C + "C", N + "6", C + "H", N + "1", N + "2", C + "O", N + "6", B + "CalculateMolecularWeight");
            Assert.Contains("\"C6H12O6\"", s.Show("Canvas/MolecularFormulaTextObject"));
            // 6 × 12.0107 + 12 × 1.00794 + 6 × 15.9994 = 180.15588.
            Assert.Contains("\"180.15588\"", s.Show("Canvas/MolecularWeightTextObject"));
            s.Run(B + "GenerateGraph");
            Assert.Contains("\"181.07 - 7%\"", s.Show("GraphCanvas(Clone)")); // 15 digits, not 7.000000000000001
            s.Run("click GraphCanvas(Clone)/Close", "wait 0.02");
            // RemoveLastItem drops the last token, the digit 6 after O.
            s.Run(B + "RemoveLastItem");
            Assert.Contains("\"C6H12O\"", s.Show("Canvas/MolecularFormulaTextObject"));
            s.Run(B + "Clean");
            // Clean restores the placeholder texts of both fields.
            Assert.Contains("\"Formula\"", s.Show("Canvas/MolecularFormulaTextObject"));
            Assert.Contains("\"Molecular Weight\"", s.Show("Canvas/MolecularWeightTextObject"));
        }

        [Fact]
        public void Br2GraphShowsThreePeaksNearOneTwoOneAndCloses()
        {
            using var s = Open();
            s.Run(C + "Br", N + "2", B + "GenerateGraph");
            string graph = s.Show("GraphCanvas(Clone)");
            // The atom count is written as a rich-text size tag.
            Assert.Contains("\"Br<size=7>2</size>\"", graph);
            Assert.Equal(3, graph.Split("Peak(Clone)").Length - 1);
            // The three Br2 peaks sit at about 158, 160 and 162, listed strongest first.
            Assert.Contains("\"159.8346 - 100%\\n157.8367 - 51.3993%\\n161.8326 - 48.6388%\\n\"", graph);
            s.Run("click GraphCanvas(Clone)/Close", "wait 0.02");
            Assert.Null(s.Player.TryFind("GraphCanvas(Clone)"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ElementWithOneIsotopeGivesItsPeak()
        {
            // The variance of Tb (one isotope) came out just below zero: NaN range, no graph.
            using var s = Open();
            s.Run(C + "Tb", B + "GenerateGraph");
            // A single isotope gives one peak, 158.9254 at 100 %.
            Assert.Contains("\"158.9254 - 100%\\n\"", s.Show("GraphCanvas(Clone)/ReportText"));
        }

        [Fact]
        public void GenerateGraphRefusesEmptyFormulaAndElementWithoutIsotopes()
        {
            using var s = Open();
            s.Run(B + "GenerateGraph");
            Assert.Contains("\"Provide molecular formula\"", s.Show("ModalWindow(Clone)"));
            s.Run(C + "Tc", B + "GenerateGraph");
            // Technetium has no isotope data, so the modal refuses it and no graph canvas is
            // created.
            Assert.Contains("\"Technetium is not suppported\"", s.Show("ModalWindow(Clone)"));
            Assert.Null(s.Player.TryFind("GraphCanvas(Clone)"));
        }

        [Fact]
        public void CreateGraphShowsPointsOnCanvasAndRefusesUnequalArrays()
        {
            using var s = Open();
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            // Arrays of lengths 2 and 1 log a message and create no graph.
            try { Host.RunFrame(() => GraphInitializer.CreateGraph(new[] { 1f, 2f }, new[] { 4f })); }
            finally { Console.SetOut(console); }
            Assert.Contains("GraphInitializer: CreateGraph -> both arrays need to have same length.", log.ToString());
            Assert.Null(s.Player.TryFind("Canvas/Graph(Clone)"));
            Host.RunFrame(() => GraphInitializer.CreateGraph(new[] { 1f, 2f, 3f }, new[] { 4f, 6f, 5f }));
            // Three points give a line whose x runs 1..3 and whose y runs 4..6.
            Assert.Contains("[line 3 points x 1..3 y 4..6]", s.Show("Canvas/Graph(Clone)"));
        }
    }
}
