/*
 * Checks start-up through a Session: "Loading..." shows first, the welcome screen needs more than
 * two seconds of waiting, and its Periodic Table button makes PeriodicTable the active scene with
 * no recorded exceptions.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesWelcomeScreenAndItsButtonsOpenScreens()
        {
            using var s = new Session();
            Assert.Contains("Loading...", s.Show());
            s.Run("wait 2");
            Assert.DoesNotContain("Welcome", s.Show());
            s.Run("wait 2");
            Assert.Contains("\"Welcome\"", s.Show());
            s.Run("click Canvas/Screens/Periodic Table");
            Assert.Equal("PeriodicTable", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Empty(UnityEngine.Host.Exceptions);
        }
    }
}
