/*
 * Loads a scene by name after making sure the screen is in landscape-left orientation.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour
{
	public void LoadLvl(string name)
	{
		if (Screen.orientation != ScreenOrientation.LandscapeLeft)
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		
		SceneManager.LoadScene(name);
	}
}
