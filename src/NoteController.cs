using System;
using UnityEngine;
using UnityEngine.UI;

public class NoteController : MonoBehaviour
{
    // [Info:] this script is attached to a singleton note canvas
    public InputField NoteInputField;
    public Text CharacterCounter;
    
    string previousString;
    int maxCharacter;
    int chars;
    int longestCharHeight = 380;

    private void Awake()
    {
        // do not destroy on load so we still have a reference to the script despite loading a new scene
        DontDestroyOnLoad(gameObject);
        // destroy the other game object if another game object with the same script already exists
        NoteController originator = FindObjectOfType<NoteController>();
        // FindObjectOfType returns a single active NoteController. Only when that is a different
        // one is it destroyed, leaving the newer panel alive. At most one duplicate is removed per
        // call.
        if (originator.gameObject != gameObject)
            Destroy(originator.gameObject);
    }

    void OnEnable()
    {
        // Fail here on enable, since every button method below dereferences this field.
        if (NoteInputField==null)
            throw new NullReferenceException("NoteController -> Please assign input field in the inspector!");

        // destroy the other game object if another game object with the same script already exists
        NoteController originator = FindObjectOfType<NoteController>();
        if (originator.gameObject != gameObject)
            Destroy(originator.gameObject);

        // A characterLimit of 0 means no limit, so the counter then shows "/0".
        maxCharacter = NoteInputField.characterLimit;
        UpdateCharNumber();        
    }

    #region BUTTONS

    public void Clean()
    {
        NoteInputField.text = string.Empty;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void SetNote(string note)
    {
        NoteInputField.text = note;
    }

    public void SaveNote()
    {
        ChemAidSettings.NoteCanvasMemo = NoteInputField.text;
        ModalWindowInitializer.ShowMessage("Memo saved.");
    }

    public void LoadNote()
    {
        NoteInputField.text = ChemAidSettings.NoteCanvasMemo;
    }

    #endregion

    #region HELPER METHODS

    #region PROCESS TEXT INPUT

    public void UpdateCharNumber()
    {
        chars = NoteInputField.text.Length;
        // For example, 12 typed characters with a limit of 200 shows "12/200".
        CharacterCounter.text = chars.ToString() + "/" + maxCharacter;
    }

    #endregion

    #endregion
}
