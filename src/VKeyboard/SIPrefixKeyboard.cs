/*
 * Adds a prefix-picking panel to the shared VirtualKeyboard for numeric entry. EnableSIKeyboard
 * opens the base keyboard and stores the callback here. It also hides the base accept buttons and
 * shows the prefix panel labelled with a unit, so acceptance comes through a prefix button calling
 * OnAccept. OnAccept parses the typed text, closes everything, records the chosen prefix and then
 * runs the stored callback. EventListener hides the panel whenever the keyboard raises Disabled,
 * and both Start methods must have run before EnableSIKeyboard, which works through the static
 * instances.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VKeyboard
{
    public class SIPrefixKeyboard : MonoBehaviour
    {
        #region Singleton

        public static SIPrefixKeyboard instance;

        #endregion

        public VirtualKeyboard VKInstance;
        public GameObject SIPrefixMainBody;
        public Text UnitTextObject;

        internal GameObject VKAcceptButton1;
        internal GameObject VKAcceptButton2;

        [HideInInspector]
        public SIPrefix PrefixReturned;

        //functions
        internal Action<float> RunThisMethod;
        internal Action<float, object> RunThisMethodObject;

        private object container;
        private bool withObject;
        /// <summary>
        /// This array is indexed by the SIUnit value, so its order must match the enum: L, g, M.
        /// </summary>
        public string[] unit = { "L", "g", "M" };

        private EventListener listener;

        private void Start()
        {
            // The static methods reach this object only through instance, so calls made before
            // Start fail.
            instance = this;

            if (VKInstance == null)
                throw new NullReferenceException("SIPRefixKeyboard: Start -> VKInstance cannot be null");
            if (UnitTextObject == null)
                throw new NullReferenceException("SIPRefixKeyboard: Start -> UnitTextObject cannot be null");

            // These buttons are cached so each open can hide them, and
            // VirtualKeyboard.CloseVirtualKeyboard shows them again.
            VKAcceptButton1 = VKInstance.AcceptButton1;
            VKAcceptButton2 = VKInstance.AccpetButton2;

            // Subscribing to Disabled hides the prefix panel whenever the keyboard closes, by any
            // path.
            listener = new EventListener(VKInstance, this);

            SIPrefixMainBody.SetActive(false);
        }

        /// <summary>
        /// Open Virtual Keyboard with SI Prefix option model
        /// </summary>
        /// <param name="method">Method to run on accepting the values</param>
        /// <param name="caption">Caption to show on the keyboard</param>
        /// <param name="si_unit">What caption to show on si prefix model</param>
        public static void EnableSIKeyboard(Action<float> method, string caption = "", SIUnit si_unit = SIUnit.L)
        {
            // The base keyboard stores the callback too, but with its accept buttons hidden the
            // call is made from OnAccept here.
            VirtualKeyboard.OpenVirtualKeyboard(method, caption);
            // Resetting the prefix keeps a callback from seeing the one chosen for the previous
            // entry.
            instance.PrefixReturned = SIPrefix.none;

            //custom for SI option
            instance.RunThisMethod = method;
            instance.withObject = false;

            instance.VKAcceptButton1.SetActive(false);
            instance.VKAcceptButton2.SetActive(false);

            instance.SIPrefixMainBody.SetActive(true);

            instance.UnitTextObject.text = instance.unit[(int)si_unit];
        }

        /// <summary>
        /// Open Virtual Keyboard with SI Prefix option model
        /// </summary>
        /// <param name="method">Method to run on accepting the values</param>
        /// <param name="container">Argument to pass to Action method</param>
        /// <param name="caption">Caption to show on the keyboard</param>
        /// <param name="si_unit">What caption to show on si prefix model</param>
        public static void EnableSIKeyboard(Action<float, object> method, object container, string caption = "", SIUnit si_unit = SIUnit.L)
        {
            // The container is kept here rather than passed to the base keyboard, which gets null.
            VirtualKeyboard.OpenVirtualKeyboard(method, null, caption);
            instance.PrefixReturned = SIPrefix.none;

            //For container based
            instance.RunThisMethodObject = method;
            instance.container = container;
            instance.withObject = true;

            //custom for SI option
            instance.VKAcceptButton1.SetActive(false);
            instance.VKAcceptButton2.SetActive(false);

            instance.SIPrefixMainBody.SetActive(true);

            instance.UnitTextObject.text = instance.unit[(int)si_unit];
        }

        public static void DisableSIKeyboard()
        {
            instance.SIPrefixMainBody.SetActive(false);
            instance.VKInstance.CloseVirtualKeyboard();
        }

        public void ReturnThisPrefix(SIPrefix prefix)
        {
            PrefixReturned = prefix;
        }

        #region Buttons

        public void OnAccept(int prefix)
        {
            // The caret marker is stripped before parsing. Empty input counts as 0, and unparsable
            // input shows an error and leaves the keyboard open.
            var s = VirtualKeyboard.Input_Field.text.Replace('▁'.ToString(), string.Empty);

            float value;
            if (s == string.Empty)
                value = 0;
            else if (!float.TryParse(s, out value))
            {
                VKInstance.ErrorMessageInstance.ErrorMessage("Not a valid number.");
                return;
            }

            DisableSIKeyboard();

            // The prefix is set before the callback runs so the callback can read PrefixReturned.
            // Button values 0..3 map to none, mili, micro and nano, and other values are cast
            // without a check.
            ReturnThisPrefix((SIPrefix)prefix);
            if (withObject)
            {
                withObject = false;
                RunThisMethodObject(value, container);
            }
            else
                RunThisMethod(value);
        }

        #endregion

        public enum SIPrefix
        {
            none = 0,
            mili,
            micro,
            nano
        }

        public enum SIUnit
        {
            L,
            g,
            M
        }
    }

    /// <summary>
    /// Detach undoes the subscription made in the constructor and drops both references.
    /// </summary>
    internal class EventListener
    {
        private VirtualKeyboard vk;
        private SIPrefixKeyboard sk;

        public EventListener(VirtualKeyboard virutal_keyboard, SIPrefixKeyboard si_keyboard)
        {
            vk = virutal_keyboard;
            sk = si_keyboard;
            vk.Disabled += Disabled;
        }

        private void Disabled(object sender, EventArgs e)
        {
            sk.SIPrefixMainBody.SetActive(false);
        }

        public void Detach()
        {
            vk.Disabled -= Disabled;
            vk = null;
            sk = null;
        }
    }
}
