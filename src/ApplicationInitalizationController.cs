using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationInitalizationController : MonoBehaviour
{
    /// <summary>
    /// Seconds left before the start screen is opened. It counts down by the fixed step once per
    /// rendered frame, so the real wait depends on the frame rate.
    /// </summary>
    public float NextSceneLoadDelayTimer;

    void Update()
    {
        // Once the timer reaches zero, the load call runs again on every later frame until the
        // scene changes.
        if (NextSceneLoadDelayTimer <= 0)
        {
            if (ChemAidSettings.DefaultSceneON)
            {
                SceneManager.LoadSceneAsync(ChemAidSettings.DefaultScene);
            }
            else
            {
                // With no default scene set, build index 1 is loaded. It is loaded in the usual
                // blocking way, while the default scene is loaded asynchronously.
                SceneManager.LoadScene(1);
            }
        }
        else
        {
            NextSceneLoadDelayTimer -= Time.fixedDeltaTime;
        }
    }
}
