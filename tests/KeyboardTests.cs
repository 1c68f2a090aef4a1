/*
 * Drives the on-screen number keyboard through the test player. Each test builds a one-scene
 * session holding the general keyboard, the prefix keyboard and a trigger field. It opens a
 * keyboard either by a direct call inside a host frame or by clicking the field, presses keys by
 * path, and reads the panel back as text. Callbacks write into locals so the asserts can check
 * what was handed over, and the panel's absence from the whole-screen dump shows that it closed.
 */
using System.Linq;
using ChemPlayer;
using UnityEngine;
using VKeyboard;
using Xunit;

namespace Tests
{
    public class KeyboardTests
    {
        /// <summary>
        /// Shared path prefix: Press appends key names to it and the Show calls read the panel
        /// through it.
        /// </summary>
        const string P = "Canvas/VirtualKeyboard/Panel";

        static Session Scene() => new Session().Build(() =>
        {
            Transform c = Ui.Canvas().transform;
            // The general keyboard is built inside the argument list, so it exists before the
            // prefix keyboard receives its object.
            KeyboardBuilders.SIPrefixKeyboard(c, KeyboardBuilders.VirtualKeyboard(c));
            Ui.Input(c, "Field").gameObject.AddComponent<VirtualKeyboardTrigger>();
        });

        /// <summary>
        /// Each key such as "Keys/1" becomes "click Canvas/VirtualKeyboard/Panel/Keys/1", and all
        /// the clicks go through one Run.
        /// </summary>
        static void Press(Session s, params string[] keys) => s.Run(keys.Select(k => "click " + P + "/" + k).ToArray());

        [Fact]
        public void KeysEditAtTheMarkerAndAcceptHandsTheNumberToTheCallback()
        {
            using var s = Scene();
            Assert.DoesNotContain("Panel", s.Show());
            float got = -1;
            Host.RunFrame(() => VirtualKeyboard.OpenVirtualKeyboard((float v) => got = v, "Mass"));
            Assert.Contains("Caption  \"Mass\"", s.Show(P));
            // Trace: 1, 2 and 3 give "123", and Backspace leaves "12". Then 5 gives "125",
            // MoveLeft puts the marker before the 5, and "." goes in there, leaving the marker (▁)
            // after the dot.
            Press(s, "Keys/1", "Keys/2", "Keys/3", "Keys/Backspace", "Keys/5", "Keys/MoveLeft", "Keys/.");
            Assert.Contains("[input \"12.▁5\"]", s.Show(P));
            // The caret is set on the input field itself, and EndEdit must carry it over to the
            // keyboard's own marker.
            Host.RunFrame(() => { var f = s.Find(P + "/InputField").GetComponent<UnityEngine.UI.InputField>(); f.caretPosition = 5; f.EndEdit(); }); // a tap at the end
            Assert.Contains("[input \"12.5▁\"]", s.Show(P));
            Press(s, "Accept");
            // Accept parses the text "12.5" and hands the float to the callback, which shows the
            // dot is read as the decimal point.
            Assert.Equal(12.5f, got);
            Assert.DoesNotContain("Panel", s.Show());
        }

        [Fact]
        public void TextThatIsNotANumberShowsTheErrorAndKeepsThePanelOpen()
        {
            using var s = Scene();
            // Counts callback calls: rejected text must leave it at zero.
            int calls = 0;
            Host.RunFrame(() => VirtualKeyboard.OpenVirtualKeyboard((float v) => calls++, "Mass"));
            // "type" writes the text straight into the field without going through the keys.
            s.Run("type " + P + "/InputField abc");
            Press(s, "Accept");
            Assert.Contains("ErrorMessage  \"Not a valid number.\"", s.Show(P));
            Assert.Equal(0, calls);
            Press(s, "Close");
            Assert.DoesNotContain("Panel", s.Show());
        }

        [Fact]
        public void AContainerCallbackAndThenAStringCallbackGetTheirAnswers()
        {
            using var s = Scene();
            (float, object) pair = default;
            string text = null;
            // The container overload hands back the object it was given, unchanged, paired with
            // the value.
            Host.RunFrame(() => VirtualKeyboard.OpenVirtualKeyboard((v, o) => pair = (v, o), "box", "Loading"));
            Press(s, "Keys/4", "Accept");
            Assert.Equal((4f, (object)"box"), pair);
            Host.RunFrame(() => VirtualKeyboard.OpenVirtualKeyboard((string t) => text = t, "Shift"));
            // The string callback gets the raw text "1E3", not a parsed number.
            Press(s, "Keys/1", "Keys/E", "Keys/3", "Accept");
            Assert.Equal("1E3", text);
            // The first pair is unchanged, so the second opening replaced the container callback
            // instead of calling it again.
            Assert.Equal((4f, (object)"box"), pair);
        }

        [Fact]
        public void ATriggerFieldOpensTheKeyboardAndGetsTheTypedText()
        {
            using var s = Scene();
            s.Run("click Canvas/Field");
            // Enter, not Accept, closes the panel here and writes "42" back into the field that
            // opened it.
            Press(s, "Keys/4", "Keys/2", "Enter");
            Assert.Contains("[input \"42\"]", s.Show("Canvas/Field"));
            Assert.DoesNotContain("Panel", s.Show());
        }

        [Fact]
        public void APrefixButtonHandsTheNumberWithItsPrefix()
        {
            using var s = Scene();
            float got = -1;
            Host.RunFrame(() => SIPrefixKeyboard.EnableSIKeyboard(v => got = v, "Volume", SIPrefixKeyboard.SIUnit.g));
            Assert.Contains("Unit  \"g\"", s.Show());
            // The prefix keyboard has no Accept key: tapping a prefix is what hands the number
            // over.
            Assert.DoesNotContain("Accept", s.Show());
            Press(s, "Keys/2", "Keys/.", "Keys/5");
            s.Run("click Canvas/SIPrefixKeyboard/Body/micro");
            Assert.Equal((2.5f, SIPrefixKeyboard.SIPrefix.micro), (got, SIPrefixKeyboard.instance.PrefixReturned));
            Assert.DoesNotContain("Body", s.Show());
            // An empty list shows that no exception escaped from any frame of the run.
            Assert.Empty(Host.Exceptions);
        }
    }
}
