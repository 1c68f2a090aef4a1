using Xunit;

namespace Tests
{
    public class ConversionsTests
    {
        const string Calc = "Canvas/Calculator/";

        [Fact]
        public void ReagentTileFillsTheFieldsAndShowsItsMolarConcentration()
        {
            using var s = new Session().Open("Acids and Bases");
            s.Run("click Canvas/Reagents/Hydrochloric acid");
            string shown = s.Show(Calc.TrimEnd('/'));
            foreach (string t in new[] { "\"HCl\"", "\"1.19 g/mL\"", "\"36.46 g/mol\"", "\"37 % w/w\"", "\"12.1 M\"" })
                Assert.Contains(t, shown);
            s.Run("click Canvas/Reagents/Ammonia");
            Assert.Contains("\"14.8 M\"", s.Show(Calc + "ResultTextField"));
        }

        [Fact]
        public void ReagentFieldWithoutNumberGivesMessageAndNoResult()
        {
            using var s = new Session().Open("Acids and Bases");
            s.Run("click Canvas/Reagents/Nitric acid", "type " + Calc + "MolecularWeightInputField g/mol", "click " + Calc + "Calculate");
            Assert.DoesNotContain(" M\"", s.Show(Calc + "ResultTextField"));
            Assert.Contains("molecular weight as a number", s.Show("ModalWindow(Clone)"));
            s.Run("type " + Calc + "MolecularWeightInputField 0", "click " + Calc + "Calculate");
            Assert.Contains("Error - check if the values are correct.", s.Show("ModalWindow(Clone)"));
        }
    }
}
