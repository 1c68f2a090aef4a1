/*
 * Provides two parameterless methods that open fixed web pages through UtilityFunctions.OpenURL,
 * for use as UI button handlers.
 */
using UnityEngine;

public class OpenMainWebpage : MonoBehaviour {

	string mainPageUrl = "https://www.studio-site.example/main";
	string appPageUrl = "https://www.studio-site.example/main/chemaid";

	public void Open()
    {
		UtilityFunctions.OpenURL (mainPageUrl);
    }

	public void Open2()
	{
		UtilityFunctions.OpenURL (appPageUrl);
	}
}
