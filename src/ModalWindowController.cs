using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// script is paired with ModalPanel prefab and used for MessageCanvas
/// </summary>
public class ModalWindowController : MonoBehaviour
{
	#region Variables
	public GameObject ButtonPrefab, ButtonsContainer;
	public Text MessageTextObject;
	public Image Icon;
	public Sprite Sprite;
	public string[] ButtonLabels = new string[] { "Yes", "No", "Cancel", "OK" };
	public Button[] Buttons;
	public UnityAction yesEvent, noEvent, cancelEvent;

	public string Message;
	public float CloseDownTimer;
	#endregion

	#region Class functions
	public void SetModalWindowData(string message, Button[] buttons, Sprite icon = null, UnityAction yesEvent = null, UnityAction noEvent = null, UnityAction cancelEvent = null)
	{
		this.yesEvent = yesEvent;
		this.noEvent = noEvent;
		this.cancelEvent = cancelEvent;
		// A new message on a reused window stops an earlier status message's pending close.
		CancelInvoke("CloseModalWindow");
		Sprite = icon;
		Message = message;
		Buttons = buttons;
	}
	/// <summary>
	/// Method is called if there are Yes/No/Cancel option is provided to the user
	/// </summary>
	public void DisplayWithButtons()
	{
		UpdateIcon();
		UpdateButtons(true);

		// The message text is set after the buttons are reset, so a reused panel never shows the
		// previous dialog's text with fresh buttons.
		MessageTextObject.text = Message;

		Buttons[0].gameObject.SetActive(true);
		// With no yes action the first button becomes a plain "OK" that only closes the window;
		// ButtonLabels index 3 is its label.
		if (yesEvent != null)
		{
			Buttons[0].GetComponentInChildren<Text>().text = ButtonLabels[0];
			Buttons[0].onClick.AddListener(yesEvent);
			Buttons[0].onClick.AddListener(CloseModalWindow);
		}
		else
		{
			Buttons[0].GetComponentInChildren<Text>().text = ButtonLabels[3];
			Buttons[0].onClick.AddListener(CloseModalWindow);
		}

		// Buttons 1 and 2 stay hidden unless their action is given, because UpdateButtons
		// deactivated every button.
		if (noEvent != null && Buttons[1] != null)
		{
			Buttons[1].gameObject.SetActive(true);
			Buttons[1].GetComponentInChildren<Text>().text = ButtonLabels[1];
			Buttons[1].onClick.AddListener(noEvent);
			Buttons[1].onClick.AddListener(CloseModalWindow);
		}

		if (cancelEvent != null && Buttons[2] != null)
		{
			Buttons[2].gameObject.SetActive(true);
			Buttons[2].GetComponentInChildren<Text>().text = ButtonLabels[2];
			Buttons[2].onClick.AddListener(cancelEvent);
			Buttons[2].onClick.AddListener(CloseModalWindow);
		}
	}
	/// <summary>
	/// Method is called if there are no options provided - compare with ShowMessage method in ModalWindowInitializer
	/// This method is used to display status messages that do not require input from user
	/// </summary>
	public void DisplayWithoutButtons()
	{
		UpdateIcon();
		UpdateButtons(false);
		MessageTextObject.text = Message;
		// CloseDownTimer is in seconds; at 0 the window closes on the next frame.
		Invoke("CloseModalWindow", CloseDownTimer);
	}
	/// <summary>
	/// Method is called when we wish to use a single button option - compare with ShowMessageWithButtons(string, UnityAction)
	/// This method can be helpful for closing dialog windows - e.g. appear after button click (Done, Close, Ok)
	/// </summary>
	/// <param name="custom_label">adjust button text to closely reflect adopted method</param>

	public void DisplayCustomButtom(string custom_label)
	{
		UpdateIcon();
		UpdateButtons(true);
		Buttons[0].gameObject.SetActive(true);
		Buttons[0].GetComponentInChildren<Text>().text = custom_label;

		// An empty action stands in so the listener call always has a target; clicking then only
		// closes the window.
		if (yesEvent == null)
			yesEvent = ModalWindowInitializer.UnityActionEmpty;

		Buttons[0].onClick.AddListener(yesEvent);
		Buttons[0].onClick.AddListener(CloseModalWindow);
		MessageTextObject.text = Message;
	}

	public void UpdateIcon()
	{
		// The icon's parent frame is hidden when no sprite is set, so no empty image slot shows.
		Icon.transform.parent.gameObject.SetActive((Sprite ? true : false));

		if (Sprite)
			Icon.sprite = Sprite;
	}
	/// <summary>
	/// ModalPanel prefab has 3 buttons
	/// Turn off(withButtons = false) any of them to use you aren't using any of them 
	/// </summary>
	/// <param name="withButtons"></param>

	public void UpdateButtons(bool withButtons)
	{
		// The array is rebuilt from the container each time, hidden buttons included, so buttons
		// passed to SetModalWindowData are replaced here.
		Buttons = ButtonsContainer.GetComponentsInChildren<Button>(true);

		if (withButtons == true)
		{
			// Three buttons are created only when the container has none, matching indices 0 to 2
			// used by the display methods.
			if (Buttons == null || Buttons.Length == 0) // if Buttons array is empty we need to fill it with 3 Buttons from our prefab
			{
				Buttons = new Button[3];

				for (int i = 0; i < Buttons.Length; i++)
					Buttons[i] = Instantiate(ButtonPrefab).GetComponent<Button>();

				foreach (Button b in Buttons)
				{
					b.transform.parent = ButtonsContainer.transform;
					b.GetComponent<RectTransform>().sizeDelta = Vector3.one;
				}
			}
		}
		else
		{
			// Without buttons the container is hidden and listeners are left untouched.
			ButtonsContainer.gameObject.SetActive(false);
			return;
		}

		ButtonsContainer.gameObject.SetActive(true);

		for (int i = 0; i < Buttons.Length; i++)
		{
			// Old listeners are removed first; otherwise a reused button would fire every earlier
			// dialog's actions too.
			Buttons[i].onClick.RemoveAllListeners();
			Buttons[i].gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Passed to the modal window buttons to close down MessageCanvas(defined in ModalPanel prefab)
	/// </summary>

	public void CloseModalWindow()
	{
		// you need to destroy a parent object that is MessageCanvas - switching scenes will destroy any created MessageCanvas 
		Destroy(this.transform.parent.gameObject);
	}
	#endregion
}
