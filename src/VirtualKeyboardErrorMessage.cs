/*
 * Shows an error text and clears it after about ten seconds of frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class VirtualKeyboardErrorMessage : MonoBehaviour
{
    public Text ErrorMessageTextField;

    private float currentTime;

    private void Update()
    {
        if (ErrorMessageTextField.text == string.Empty)
            return;

        // The timer runs only while text is showing, and a new message does not reset it.
        currentTime += Time.deltaTime;
        if (currentTime > 10.0f)
        {
            ErrorMessageTextField.text = string.Empty;
            currentTime = 0;
        }
    }

    public void ErrorMessage(string message)
    {
        ErrorMessageTextField.text = message;
    }
}
