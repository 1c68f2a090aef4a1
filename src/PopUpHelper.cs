/*
 * Shows a help popup with this element's message while the pointer hovers over it, if the setting
 * allows it. All helpers share one popup object, created from a Resources prefab under the first
 * canvas that shows it and then reused by being hidden and shown again. The popup hides when the
 * pointer leaves or after three seconds of being visible. If no parent canvas or prefab is found
 * in Start, every pointer handler does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PopUpHelper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public string PopUpMessage;

	/// <summary>
	/// Static, so every helper in the scene reuses one popup rather than each creating its own.
	/// </summary>
	static GameObject PopUp;
	Text textObject;
	Canvas canvas;
	GameObject prefab;
	Vector3 cursorPosition;

	float timer;
	const float defaultTimer = 3f;

	void Start ()
	{
		canvas = GetComponentInParent<Canvas>();

		// Returning here leaves the prefab unloaded, which turns off every later handler.
		if (!canvas)
		{
			Debug.Log("PopUpHelper: Start -> There is not canvas in the scene.");
			return;
		}

    	prefab = Resources.Load("PopUpHelper/PopUpHelper") as GameObject;

		if (!prefab)
			Debug.Log("PopUpHelper: Start -> PopUpHelper prefab is missing from Resouces folder.");

		timer = defaultTimer;
	}
    void Update()
    {
        // Counts down only while the popup is visible; otherwise the timer goes back to 3 seconds,
        // so each showing gets the full time.
        if (PopUp && PopUp.activeSelf)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                timer = defaultTimer;
                ClosePopUp();
            }
        }
        else if (timer != defaultTimer)
            timer = defaultTimer;
    }
    public void OnPointerEnter(PointerEventData eventData)
	{
        // Reads the saved setting on each hover, so a change in the settings screen applies at
        // once.
        if (!ChemAidSettings.PopUpHelperEnabled)
            return;

    	if (!prefab)
    		return;

    	cursorPosition = eventData.position;

    	ShowPopUp();
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!prefab)
    		return;

    	ClosePopUp();
    }
	void ShowPopUp()
	{
		if (!prefab)
    		return;

    	if (!PopUp)
    		PopUp = Instantiate(prefab, canvas.transform);
    	else
    		PopUp.SetActive(true);
		
		// Resets the scale and replaces the text, because the shared popup may have last shown
		// another helper's message.
		PopUp.transform.localScale = Vector3.one;
		PopUp.GetComponentInChildren<Text>().text = PopUpMessage;

		PopUpPosition();
	}
	void ClosePopUp()
	{
		if (!PopUp)
			return;

		if (!PopUp.activeSelf)
			return;

		PopUp.SetActive(false);
	}
	void DestroyPopUp()
	{
		Destroy(PopUp);	
	}
	void PopUpPosition()
	{
		// Integer division, so an odd screen width loses half a pixel in the centre.
		Vector2 screenCentre = new Vector2(Screen.width/2, Screen.height/2);
		float sizeX = PopUp.GetComponent<RectTransform>().rect.width/2 ;
		float sizeY = PopUp.GetComponent<RectTransform>().rect.height/2;

		// Uses half of the popup's larger side, e.g. 200 × 80 gives 100.
		float fitSize = sizeX >= sizeY ? sizeX : sizeY;

		// Moves from this element's position up to that distance toward the screen centre, so the
		// popup leans inward from edges.
		Vector2 newPos = Vector2.MoveTowards(this.gameObject.transform.position, screenCentre, fitSize);

		PopUp.transform.position = newPos;
	}
}
