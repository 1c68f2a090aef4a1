/*
 * Runs a single on-screen keyboard whose state lives in static fields set in Start, so Start must
 * run before any static method. The text field holds the typed text plus a '▁' marker at the
 * caret. CARETPOSITION clamps the position and redraws the marker, and the editing buttons rebuild
 * the text around it. An OpenVirtualKeyboard overload picks one of three callbacks and return
 * modes, Accept parses and dispatches, and CloseVirtualKeyboard resets the field and raises
 * Disabled. Separately, SetTextReceiver and SetTextValueInTextReceiver copy the typed text into
 * another object's InputField.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace VKeyboard
{
    public class VirtualKeyboard : MonoBehaviour
    {
        #region Singleton

        public static VirtualKeyboard instance;

        #endregion

        public Text NameField;

        internal static Text TextField;
        internal static InputField Input_Field;
        internal static GameObject _mainPanel;

        internal static float _returnFloat;
        internal static string _returnString = string.Empty;
        internal static int _position;

        internal static GameObject _objectToModify;

        internal static Action<float> RunThisMethod;
        internal static Action<string> RunThisMethodString;
        internal static Action<float, object> RunThisMethodObject;

        private static object container;
        internal static bool returnTypeString;
        internal static bool returnTypeObject;

        public VirtualKeyboardErrorMessage ErrorMessageInstance;
        public GameObject AcceptButton1;
        public GameObject AccpetButton2;

        private string _bufferedText;

        #region Properties

        //Property to callculate caret position

        internal static int CARETPOSITION
        {
            get
            {
                return _position;
            }
            set
            {
                // The upper clamp compares against text that already includes the marker and
                // returns without redrawing. Any other assignment strips the marker and reinserts
                // it at the new position.
                if (value < 0)
                    _position = 0;
                else if (value > Input_Field.text.Length)
                {
                    _position = Input_Field.text.Length;
                    return;
                }
                else
                    _position = value;

                HighlightCurrentPosition();
            }
        }

        #endregion

        #region Events

        public event EventHandler Disabled;

        #endregion

        private void Start()
        {
            try
            {
                instance = this;
                Input_Field = GetComponentInChildren<InputField>();
                TextField = NameField;
                // The first child is the panel shown and hidden by open and close.
                _mainPanel = transform.GetChild(0).gameObject;

                GetComponent<RectTransform>().position = Vector3.zero;

                Input_Field.text = string.Empty;
                TextField.text = string.Empty;

                // From here on the caption is reached through the static TextField.
                NameField = null;

                CARETPOSITION = 0;

                _mainPanel.SetActive(false);
            }
            catch
            {
                Debug.Log("Virtual Keyboard -> Error during loading objects on" + instance.gameObject.name);
            }
        }

        public void SetPositionBasedOnCaret()
        {
            // The field's caret counts the marker, which the position leaves out, so a caret past
            // the marker is one less.
            CARETPOSITION = Input_Field.caretPosition > _position ? Input_Field.caretPosition - 1 : Input_Field.caretPosition;
        }

        #region Placing Elements

        public void InsertSymbol(string symbol)
        {
            var length = Input_Field.text.Length > 0 ? Input_Field.text.Length : 0;
            var text = Input_Field.text;

            // Splitting at the caret keeps the marker in the second part. With "1▁" at position 1,
            // inserting "5" builds "15▁", and the increment redraws the marker after the 5.
            var firstPart = text.Substring(0, CARETPOSITION);
            var secondPart = text.Substring(CARETPOSITION, length - CARETPOSITION);

            Input_Field.text = firstPart + symbol + secondPart;
            CARETPOSITION++;
        }

        public void Backspace()
        {
            if (Input_Field.text.Length == 0 || CARETPOSITION == 0)
                return;

            var length = Input_Field.text.Length > 0 ? Input_Field.text.Length : 0;
            var text = Input_Field.text;
            // This drops the character left of the caret: with "15▁" at position 2 the result is
            // "1▁" and the position becomes 1.
            var firstPart = text.Substring(0, CARETPOSITION - 1);
            var secondPart = text.Substring(CARETPOSITION, length - CARETPOSITION);
            Input_Field.text = firstPart + secondPart;

            CARETPOSITION--;
        }

        public void Clean()
        {
            Input_Field.text = string.Empty;
            // Setting the position after clearing leaves a lone marker in the field.
            CARETPOSITION = 0;
        }

        public void MoveLeft()
        {
            // At position 0 the setter clamps -1 back to 0 and redraws the marker.
            CARETPOSITION--;
        }

        public void MoveRight()
        {
            // Length counts the marker, so with "15▁" the caret can reach 2 but not go past it.
            if (CARETPOSITION >= Input_Field.text.Length - 1)
                return;
            CARETPOSITION++;
        }

        public static void HighlightCurrentPosition()
        {
            var marker = '▁'.ToString();
            // Removing every marker first leaves exactly one in the text.
            Input_Field.text = Input_Field.text.Replace(marker, string.Empty);
            Input_Field.text = Input_Field.text.Insert(CARETPOSITION, marker);
        }

        #endregion

        #region Setting Text In Text Receiver

        public static void SetTextReceiver(GameObject go)
        {
            if (go == null)
            {
                Debug.LogWarning("Virtual Keyboard: game object cannot be null.");
                return;
            }

            if (go.GetComponentInChildren<Text>() == null)
            {
                Debug.LogWarning("Virtual Keyboard: game object or its child should contain Text component.");
                return;
            }

            _objectToModify = go;

            _mainPanel.SetActive(true);
        }

        public void SetTextValueInTextReceiver()
        {
            // This looks only on the object itself, not its children. Without an InputField the
            // error is logged and the panel stays open.
            var field = _objectToModify.GetComponent<InputField>();

            if (field == null)
            {
                Debug.LogError("Virtual Keyboard: Text component in the game object " + _objectToModify.name + " was not found.");
                return;
            }

            // The target gets the text without the marker, and this path runs no callback and
            // raises no Disabled.
            field.text = Input_Field.text.Replace('▁'.ToString(), string.Empty);

            Input_Field.text = string.Empty;
            CARETPOSITION = 0;

            _mainPanel.SetActive(false);
        }

        #endregion

        #region Open Virtual Keyboard

        /// <summary>
        /// Opens virtual keyboard with your string output.
        /// </summary>
        /// <param name="RunThis">The method you want to run. E.g myText => textField.text = myText;</param>
        /// <param name="caption">[optional] The heading to show</param>
        public static void OpenVirtualKeyboard(Action<string> RunThis, string caption = "")
        {
            instance.SetVirtualKeyboard(caption);
            RunThisMethodString = RunThis;

            returnTypeString = true;
            returnTypeObject = false;
        }

        /// <summary>
        /// Opens virtual keyboard with your float output.
        /// </summary>
        /// <param name="RunThis">The method you want to run. E.g myFloat => floatReference = myFloat;</param>
        /// <param name="caption">[optional] The heading to show</param>
        public static void OpenVirtualKeyboard(Action<float> RunThis, string caption = "")
        {
            returnTypeString = returnTypeObject = false;
            instance.SetVirtualKeyboard(caption);
            RunThisMethod = RunThis;
        }

        /// <param name="RunThis">The method you want to run. E.g (myValue, myObj) => myObj.myFunction(myValue);</param>
        /// <param name="container">Obeject to pass as an argument in your method</param>
        public static void OpenVirtualKeyboard(Action<float, object> RunThis, object container, string caption = "")
        {
            returnTypeObject = true;
            returnTypeString = false;
            instance.SetVirtualKeyboard(caption);
            RunThisMethodObject = RunThis;
            // The container is stored statically and handed back unchanged at acceptance.
            VirtualKeyboard.container = container;
        }

        #endregion

        #region Events

        internal virtual void SetVirtualKeyboard(string caption)
        {
            _mainPanel.SetActive(true);
            instance.OnKeyboardOpen();
            // The position is set before the text is cleared, so the marker inserted by the setter
            // is wiped and the field opens empty.
            CARETPOSITION = 0;
            Input_Field.text = string.Empty;
            TextField.text = caption;
        }

        public virtual void Accept()
        {
            // Parsing runs before the mode is checked, so in every mode the text must be empty,
            // giving 0, or parse as a float. Otherwise the error shows and the keyboard stays
            // open.
            _returnString = Input_Field.text.Replace('▁'.ToString(), string.Empty);

            if (_returnString == string.Empty)
                _returnFloat = 0;
            else if (!float.TryParse(_returnString, out _returnFloat))
            {
                ErrorMessageInstance.ErrorMessage("Not a valid number.");
                return;
            }

            // The OnAccept hook runs while the keyboard is still open.
            OnAccept();
            // Closing clears returnTypeString, so the mode is read first.
            var returnsString = returnTypeString;
            CloseVirtualKeyboard();
            if (returnsString)
                RunThisMethodString(_returnString);
            else if (returnTypeObject)
                RunThisMethodObject(_returnFloat, container);
            else
                RunThisMethod(_returnFloat);
        }

        public void CloseVirtualKeyboard()
        {
            Input_Field.text = string.Empty;
            CARETPOSITION = 0;
            ErrorMessageInstance.ErrorMessage(string.Empty);
            returnTypeString = false;
            // These buttons are shown again because SIPrefixKeyboard hides them when it opens.
            AcceptButton1.SetActive(true);
            AccpetButton2.SetActive(true);
            _mainPanel.SetActive(false);

            // Disabled is raised after the panel is hidden, and SIPrefixKeyboard's listener uses
            // it to hide its prefix panel.
            OnDisabled(EventArgs.Empty);
        }

        protected virtual void OnDisabled(EventArgs e)
        {
            // Copying to a local before the null check means a handler removed between the check
            // and the call cannot cause a null invocation.
            EventHandler handler = Disabled;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// This is an empty hook for subclasses, called from Accept before the keyboard closes.
        /// </summary>
        internal virtual void OnAccept()
        {

        }

        /// <summary>
        /// This is an empty hook for subclasses, called from SetVirtualKeyboard as the panel opens.
        /// </summary>
        internal virtual void OnKeyboardOpen()
        {

        }

        #endregion
    }
}
