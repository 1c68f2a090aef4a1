/*
 * Shows modal message windows through one shared ModalWindowController. Each Show method first
 * calls SetModalWindowInstance, which reuses the cached window, an existing controller in the
 * scene or a newly instantiated prefab. It then passes the message, icon and callbacks to the
 * controller and picks a display mode: three buttons, none with a timed close, or one
 * custom-labelled button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public static class ModalWindowInitializer {

    public static GameObject ModalWindow;
    public static float defaultCloseDownTimer = 1.5f;

    public static ModalWindowController ModalCheck;
    public static Canvas canvas;

    static void SetModalWindowInstance() {
        ModalCheck = (ModalWindowController)MonoBehaviour.FindObjectOfType(typeof(ModalWindowController));
        canvas = MonoBehaviour.FindObjectOfType<Canvas>();
        if (!canvas) {
            Debug.Log("ModalWindowInitializer: SetModalWindow -> you need to have an active Canvas object in the scene");
            return;
        }
        if (ModalWindow == null) {
            // When created here, the window is the prefab copy's first child, which carries the
            // controller; the copy itself is not stored.
            ModalWindow = ModalCheck == null ? ((GameObject)MonoBehaviour.Instantiate(Resources.Load("ModalWindow/ModalWindow"))).transform.GetChild(0).gameObject : ModalCheck.gameObject;
        }
        if (!ModalWindow.activeSelf) { ModalWindow.SetActive(true); }
        if (ModalCheck == null) { ModalCheck = ModalWindow.GetComponent<ModalWindowController>(); }
    }

    public static void ShowMessageWithButtons(string message, UnityAction yesEvent = null, UnityAction noEvent = null, UnityAction cancelEvent = null, Sprite icon = null) {

        SetModalWindowInstance();

        Button[] currentButtons;

        // Three buttons are created from the controller's prefab only when it holds none;
        // otherwise its existing buttons are reused.
        if (ModalCheck.Buttons == null) {
            currentButtons = new Button[3];
            for (int i = 0; i < 3; i++) {
                currentButtons[i] = MonoBehaviour.Instantiate<GameObject>(ModalCheck.ButtonPrefab, ModalCheck.ButtonsContainer.transform).GetComponent<Button>();
            }
        }
        else {
            currentButtons = ModalCheck.Buttons;
        }
        ModalCheck.SetModalWindowData(message, currentButtons, icon, yesEvent, noEvent, cancelEvent);
        ModalCheck.DisplayWithButtons();

        currentButtons = null;
    }

    public static void ShowMessage(string message, Sprite icon = null, float? closeDownTimer = null) {

        SetModalWindowInstance();

        ModalCheck.SetModalWindowData(message, null, icon, null, null, null);
        // A null timer falls back to defaultCloseDownTimer, 1.5 unless changed.
        ModalCheck.CloseDownTimer = closeDownTimer.HasValue ? closeDownTimer.Value : defaultCloseDownTimer;
        ModalCheck.DisplayWithoutButtons();
    }

    public static void ShowMessageCustomButton(string message, string button_label, Sprite icon = null, UnityAction yesEvent = null) {
        SetModalWindowInstance();

        ModalCheck.SetModalWindowData(message, null, icon, yesEvent, null, null);
        ModalCheck.DisplayCustomButtom(button_label);
    }

    public static void CloseModalWindow() {
        // Destroys the stored window object, which is the prefab's child when it was created here.
        MonoBehaviour.Destroy(ModalWindow);
    }

    public static void UnityActionEmpty() { return; }
}
