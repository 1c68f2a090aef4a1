/*
 * Instantiates the assigned settings canvas each time settings are opened.
 */
using UnityEngine;

public class SettingsCanvasInializer : MonoBehaviour
{
	public Canvas SettingsCanvas;

	public void OpenSettingsCanvas()
	{
		GameObject.Instantiate(SettingsCanvas);
	}
}
