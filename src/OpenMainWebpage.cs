using UnityEngine;

/// <summary>
/// Button handlers that open the two fixed web pages.
/// </summary>
public class OpenMainWebpage : MonoBehaviour {

	string add = "https://www.studio-site.example/main";
	string add2 = "https://www.studio-site.example/main/chemaid";

	public void Open()
    {
		UtilityFunctions.OpenURL (add);
    }

	public void Open2()
	{
		UtilityFunctions.OpenURL (add2);
	}
}
