/*
 * Opens the note canvas when its public method is called, e.g. from a UI button.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoteButton : MonoBehaviour {

	public void OpenNoteCanvas ()
	{
        NoteInitiallizer.DisplayNoteCanvas();
	}
}
