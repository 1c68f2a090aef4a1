// Builders of the on-screen keyboards, which every scene that types numbers or text puts into its
// canvas: the keyboard (VKeyboard.VirtualKeyboard) and the unit-prefix panel beside it
// (VKeyboard.SIPrefixKeyboard).
using UnityEngine;
using UnityEngine.UI;
using VKeyboard;

namespace ChemPlayer
{
    public static class KeyboardBuilders
    {
        /// <summary>Keys that type their own label at the caret marker.</summary>
        public static readonly string[] Symbols = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", ".", "-", "E" };

        /// <summary>"VirtualKeyboard" in the canvas: child 0 "Panel" (hidden by the script's Start)
        /// with "Caption", "InputField", "ErrorMessage", "Keys/&lt;symbol&gt;", "Keys/Backspace",
        /// "Keys/Clean", "Keys/MoveLeft", "Keys/MoveRight", "Accept" (Accept), "Enter" (writes into
        /// the field of a VirtualKeyboardTrigger) and "Close".</summary>
        public static VirtualKeyboard VirtualKeyboard(Transform canvas)
        {
            GameObject root = Ui.Node("VirtualKeyboard", canvas, 1920, 1080);
            VirtualKeyboard vk = root.AddComponent<VirtualKeyboard>();
            Transform panel = Ui.Node("Panel", root.transform, 900, 700).transform;
            vk.NameField = Ui.Text(panel, "Caption", "", 800, 60);
            // Tapping a key ends the field's edit, which moves the marker to the field's caret.
            Ui.Input(panel, "InputField", "", 800, 60).onEndEdit.AddPersistentListener(Ui.M(vk, "SetPositionBasedOnCaret"));
            Text error = Ui.Text(panel, "ErrorMessage", "", 800, 40);
            vk.ErrorMessageInstance = error.gameObject.AddComponent<VirtualKeyboardErrorMessage>();
            vk.ErrorMessageInstance.ErrorMessageTextField = error;
            Transform keys = Ui.Node("Keys", panel, 800, 500).transform;
            foreach (string symbol in Symbols) Ui.Button(keys, symbol, symbol, Ui.M(vk, "InsertSymbol"), symbol);
            foreach (string method in new[] { "Backspace", "Clean", "MoveLeft", "MoveRight" }) Ui.Button(keys, method, method, Ui.M(vk, method));
            vk.AcceptButton1 = Ui.Button(panel, "Accept", "Accept", Ui.M(vk, "Accept")).gameObject;
            vk.AccpetButton2 = Ui.Button(panel, "Enter", "Enter", Ui.M(vk, "SetTextValueInTextReceiver")).gameObject;
            Ui.Button(panel, "Close", "Close", Ui.M(vk, "CloseVirtualKeyboard"));
            return vk;
        }

        /// <summary>"SIPrefixKeyboard" in the canvas, beside the keyboard: "Body" (hidden until
        /// EnableSIKeyboard) with "Unit" and the prefix buttons "none", "mili", "micro", "nano"
        /// (OnAccept 0..3).</summary>
        public static SIPrefixKeyboard SIPrefixKeyboard(Transform canvas, VirtualKeyboard keyboard)
        {
            GameObject root = Ui.Node("SIPrefixKeyboard", canvas, 300, 700);
            SIPrefixKeyboard si = root.AddComponent<SIPrefixKeyboard>();
            si.VKInstance = keyboard;
            si.SIPrefixMainBody = Ui.Node("Body", root.transform, 300, 700);
            si.UnitTextObject = Ui.Text(si.SIPrefixMainBody.transform, "Unit", "", 200, 40);
            string[] prefixes = { "none", "mili", "micro", "nano" };
            for (int i = 0; i < prefixes.Length; i++) Ui.Button(si.SIPrefixMainBody.transform, prefixes[i], prefixes[i], Ui.M(si, "OnAccept"), i);
            return si;
        }
    }
}
