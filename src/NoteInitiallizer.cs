/*
 * Finds or creates the single note canvas and makes sure it is showing.
 */
using UnityEngine;

public static class NoteInitiallizer
{
	static GameObject window;
	static NoteController instance;
	static Canvas canvas;
	
	static void SetInstance()
	{
		// The cached controller is reused while it exists; after it is destroyed the lookup runs
		// again.
		if (instance == null)
    	{
            instance = (NoteController)Object.FindObjectOfType(typeof(NoteController));

    		// Uses a NoteController already in the scene if there is one, otherwise instantiates
    		// the NoteCanvas prefab from Resources.
    		window = (instance == null ? (GameObject)GameObject.Instantiate(Resources.Load("NoteCanvas/NoteCanvas")) : instance.gameObject);
    		instance = window.GetComponent<NoteController>();
        }


		// Reactivates a canvas that was hidden so that opening it again shows it.
		if (!window.activeSelf)
			window.SetActive(true);
	}

	public static void DisplayNoteCanvas ()
	{
        SetInstance();
	}
}
