/*
 * On-screen keyboard that edits a copy of the NMR query text with a visible cursor character,
 * _position_marker, stored inside the text itself. Every edit inserts at _POSITION, and the
 * _POSITION setter clamps the value and redraws the marker, so edits must move _POSITION
 * afterwards. Accept strips the marker, copies the text to NMRPanel's field and starts the search.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace NMRPanel
{
    public class NMRKeyboard : MonoBehaviour
    {
        public InputField Input_Field;

        public GameObject MainPanel;

        private int _position = 0;

        public char _position_marker = '▁';

        int _POSITION
        {
            get
            {
                return _position;
            }
            // Clamps to the range 0 to the text length, a length that includes the marker; a value
            // above the length is clamped but returns before the marker is redrawn.
            set
            {
                if (value < 0)
                {
                    _position = 0;
                }
                else if (value > Input_Field.text.Length)
                {
                    _position = Input_Field.text.Length;

                    return;
                }
                else
                {
                    _position = value;
                }

                HighlightCurrentPosition();
            }
        }

        public void HighlightCurrentPosition()
        {
            string c = _position_marker.ToString();

            // Removing every marker first leaves exactly one in the text after each redraw.
            Input_Field.text = Input_Field.text.Replace(c, string.Empty);

            Input_Field.text = Input_Field.text.Insert(_POSITION, c);
        }

        public void SetPositionBasedOnCaret()
        {
            // Only positions before the last character are taken, so a caret at the very end is
            // ignored.
            if (Input_Field.caretPosition <= Input_Field.text.Length - 1)
                _POSITION = Input_Field.caretPosition;
        }

        public void AddPeriod()
        {
            if (_POSITION == 0)
                return;

            // The marker sits at _POSITION, so the character before it is the one left of the
            // cursor.
            if (!char.IsDigit(Input_Field.text[_POSITION - 1]))
                return;

            // The period goes in just before the marker: "12▁" at position 2 becomes "12.▁", and
            // the increment redraws the marker at 3, giving "12.▁" again.
            Input_Field.text = Input_Field.text.Insert(_POSITION, ".");

            _POSITION++;
        }

        public void AddMinus()
        {
            // These checks read the character before the cursor.
            if (_POSITION > 0 && Input_Field.text[_POSITION - 1] == '-')
                return;

            if (_POSITION > 0 && Input_Field.text[_POSITION - 1] == '.')
                return;

            Input_Field.text = Input_Field.text.Insert(_POSITION, "-");

            _POSITION++;
        }

        public void SquareBracket()
        {
            if (_POSITION == 0)
                return;

            if (Input_Field.text[_POSITION - 1] != ')')
                return;

            // Advancing by one leaves the cursor between the brackets.
            Input_Field.text = Input_Field.text.Insert(_POSITION, "[]");
            _POSITION++;
        }

        public void RoundBracket()
        {
            if (_POSITION == 0)
                return;


            // The cursor lands inside the parentheses, before "H".
            if (!char.IsDigit(Input_Field.text[_POSITION - 1]))
                return;

            Input_Field.text = Input_Field.text.Insert(_POSITION, "(H)");

            _POSITION++;
        }

        public void InsertSymbol(string symbol)
        {
            Input_Field.text = Input_Field.text.Insert(_POSITION, symbol);

            // Moves past the whole inserted string, so the cursor follows multi-character symbols.
            _POSITION += symbol.Length;
        }

        public void Backspace()
        {
            if (Input_Field.text.Length == 0 || _POSITION == 0)
                return;

            // Deletes the character left of the marker.
            Input_Field.text = Input_Field.text.Remove(_POSITION - 1, 1);

            _POSITION--;
        }

        public void Clean()
        {
            Input_Field.text = string.Empty;

            _POSITION = 0;
        }

        public void MoveLeft()
        {
            _POSITION--;
        }

        public void MoveRight()
        {
            // The marker itself takes a slot, so Length - 1 is the rightmost position reachable.
            if (_POSITION >= Input_Field.text.Length - 1)
                return;

            _POSITION++;
        }

        public void Accept()
        {
            NMRPanel.instance.NMRStringInputField.text = Input_Field.text.Replace(_position_marker.ToString(), string.Empty);

            MainPanel.SetActive(false);

            NMRPanel.instance.InitilizeSearch();
        }

        public void AcceptSolvent(string solvent)
        {
            NMRPanel.instance.SelectNMRSolvent(solvent);

            Accept();
        }

        public void Reject()
        {
            MainPanel.SetActive(false);
        }

        public void OpenNMRKeyboard()
        {
            MainPanel.SetActive(true);

            Input_Field.text = NMRPanel.instance.NMRStringInputField.text;

            // Places the cursor at the end, which also inserts the marker.
            _POSITION = Input_Field.text.Length;
        }

        public void LoadFile()
        {
            NMRPanel.instance.LoadFile();

            MainPanel.SetActive(false);
        }
    }
}
