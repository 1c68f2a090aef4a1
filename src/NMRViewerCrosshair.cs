using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Desktop uses mouse press and drag to zoom; on mobile one finger shows a crosshair and two
/// fingers set a zoom box.
/// </summary>
public class NMRViewerCrosshair : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
	public enum CrosshairStatus{
		None, Crosshair, Zoom
	}
	public CrosshairStatus Mode;
	public NMRViewerController ViewController;
	public NMRViewerZoomController ZoomController;
	/// <summary>
	/// After a two-finger zoom, the one-finger crosshair is held off for this many seconds so a
	/// lifted finger does not trigger it.
	/// </summary>
	float delay = 2f;
	bool dataLoaded;
	bool clicked;
	bool hide = false;
	float timer;
	public UILineRenderer CrossHairLineRenderer;
	Vector2 [] crosshairPoints = new Vector2[4];
	Vector2 [] zoomPoints = new Vector2 [2];
	public RectTransform Label;
	UnityEngine.UI.Text LabelText;
	float labelOffsetX = 0.1f;
	float width, height;
	float labelOffsetY;
	float frequency;
	Vector2 start_position;
	public RectTransform PointOne;
	Vector2 stop_position;
	public RectTransform PointTwo;
	public void Start()
	{
		width = GetComponent<RectTransform>().rect.width;
		height = GetComponent<RectTransform>().rect.height;
		LabelText = Label.GetComponent<Text> ();
		labelOffsetY = height * 0.1f;
		Mode = CrosshairStatus.Crosshair;

		// The event is static and outlives this object, so OnDestroy unsubscribes.
		NMRViewerController.DataLoaded += OnDataLoaded;
	}

	void OnDestroy() { NMRViewerController.DataLoaded -= OnDataLoaded; }

	/// <summary>
	/// Gets the coords of first touch
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (!dataLoaded)
			return;
		if (Application.isMobilePlatform) {
			clicked = true;
		} else {
			clicked = true;
			start_position = transform.InverseTransformPoint(eventData.pressPosition);
			PointOne.position = PointTwo.position = eventData.pressPosition;
		}
	}

	/// <summary>
	/// Triggers Zoom method when ready
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
		if (!dataLoaded)
			return;
		if (!Application.isMobilePlatform) {
			stop_position = transform.InverseTransformPoint (Input.mousePosition);
			ZoomController.Zoom (start_position, stop_position);
			HideZoom ();

			clicked = false;
		}
	}
	/// <summary>
	/// Draws the crosshair lines and shows the shift under the pointer
	/// </summary>
	private void ShowCrosshair()
	{
		// Read each time, because q is set only after a file has loaded and changes with the next file.
		frequency = (float)ViewController.q.SFO1;

		//Drawing lineRenderer. Lines between [0, y]x[1, y] and [x, 0]x[x, 1]
		float h = start_position.y / height;
		float w = start_position.x / width;

		crosshairPoints[0] = new Vector2(0f, h);
		crosshairPoints[1] = new Vector2(1f, h);
		crosshairPoints[2] = new Vector2(w, 0f);
		crosshairPoints[3] = new Vector2(w, 1f);

		CrossHairLineRenderer.Points = crosshairPoints;
		CrossHairLineRenderer.SetAllDirty();

		//Range of points shown
		float range = (ViewController.DataPoints[ViewController.MinIndexPos].x - ViewController.DataPoints[ViewController.MaxIndexPos - 1].x);

		// Linear map from pointer x to Hz across the visible points, then divided by MHz to give
		// ppm.
		float shift = (ViewController.DataPoints [ViewController.MinIndexPos].x - (start_position.x / width * range)) / this.frequency;

		string output = shift.ToString("F3");

		//Label position
		if (w <= 0.7 && w >= 0.3)
			Label.localPosition = new Vector2((w - 0.2f) * width, start_position.y + labelOffsetY);
		else if (w > 0.7)
			Label.localPosition = new Vector2((w - 0.2f) * width, start_position.y + labelOffsetY);
		else // < 0.3f
			Label.localPosition = new Vector2((w + 0.2f) * width, start_position.y + labelOffsetY);

		LabelText.text = output;
	}

	/// <summary>
	/// Cleanly hides the lines and the text
	/// </summary>
	private void HideCrosshair()
	{
		CrossHairLineRenderer.Points = new Vector2[0];
		CrossHairLineRenderer.SetAllDirty();
		PointOne.gameObject.SetActive (false);
		PointTwo.gameObject.SetActive (false);
		LabelText.text = string.Empty;
	}

	/// <summary>
	/// Shows the actual zoom window if needed
	/// </summary>
	private void ShowZoom()
	{
		if (PointOne.gameObject.activeSelf == false) {
			PointOne.gameObject.SetActive (true);
		}
		if (PointTwo.gameObject.activeSelf == false) {
			PointTwo.gameObject.SetActive (true);
		}

		//IDs of points
		float h1 = start_position.y / height;
		float w1 = start_position.x / width;

		float h2 = stop_position.y / height;
		float w2 = stop_position.x / width;

		zoomPoints[0] = new Vector2(w1, h1);
		zoomPoints[1] = new Vector2(w2, h2);

		CrossHairLineRenderer.Points = zoomPoints;
		CrossHairLineRenderer.SetAllDirty();
	}

	/// <summary>
	/// Cleanly hides the lines and the text
	/// </summary>
	private void HideZoom()
	{
		HideCrosshair ();
	}

	/// <summary>
	/// Triggers two methods: zoom and crosshair
	/// </summary>
	void OnGUI()
	{
		if (!dataLoaded)
			return;

		if (!clicked)
			return;

		// On desktop the press point and the mouse span the zoom window, and the label gives the
		// shift at the press point.
		if (!Application.isMobilePlatform) {
			stop_position = transform.InverseTransformPoint(Input.mousePosition);
			PointTwo.position = Input.mousePosition;
			ShowCrosshair();
			ShowZoom();
			return;
		}

		if (timer > 0) {
			timer -= Time.deltaTime;
		}

		switch (Input.touchCount)
		{
		// Lifting all fingers ends the gesture; the zoom is applied only if the last mode was
		// Zoom.
		case 0: //Stop zoom
			clicked = false;
			timer = 0;
			switch (Mode)
			{
			case CrosshairStatus.Crosshair:
				{
					HideCrosshair();
					break;
				}
			case CrosshairStatus.Zoom:
				{
					HideCrosshair();
					ZoomController.Zoom(start_position, stop_position);
					break;
				}
			}
			break;
		case 1: //Crosshair

			if (timer > 0)
				return;

			if (Mode != CrosshairStatus.Crosshair)
			{
				Mode = CrosshairStatus.Crosshair;
				HideCrosshair();
			}

			Touch touch = Input.GetTouch(0);

			start_position = stop_position = transform.InverseTransformPoint(touch.position);
			ShowCrosshair();
			break;
		case 2:

			Touch touch1 = Input.GetTouch(0);
			Touch touch2 = Input.GetTouch(1);

			// Each frame with two touches restarts the delay that blocks the crosshair.
			timer = delay;

			if (Mode != CrosshairStatus.Zoom)
			{
				Mode = CrosshairStatus.Zoom;
				HideCrosshair();
			}
			start_position = transform.InverseTransformPoint (touch1.position);
			PointOne.position = touch1.position;

			stop_position = transform.InverseTransformPoint (touch2.position);
			PointTwo.position = touch2.position;

			ShowZoom();

			break;
		}
	}
	#region Events
	void OnDataLoaded()
	{
		dataLoaded = true;
	}
	#endregion
}
