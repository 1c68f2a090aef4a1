/*
 * On click, loads the configured scene in landscape-left orientation unless that scene is already
 * the active one.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class LoadLevelOnPointerClick : MonoBehaviour, IPointerClickHandler
{
	public string SceneName;

	public void OnPointerClick(PointerEventData eventData)
	{
		// Clicking while already in the target scene does nothing, so the scene is not reloaded.
		if (SceneName != SceneManager.GetActiveScene().name)
		{
			if (Screen.orientation != ScreenOrientation.LandscapeLeft)
				Screen.orientation = ScreenOrientation.LandscapeLeft;

			SceneManager.LoadScene(SceneName);
		}
	}
}
