using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationInitalizationController : MonoBehaviour
{
    /// <summary>
    /// Seconds left before the start screen is opened. It counts down by each frame's time.
    /// </summary>
    public float NextSceneLoadDelayTimer;

    void Update()
    {
        // Once the timer reaches zero, the load is asked for once and this script stops.
        if (NextSceneLoadDelayTimer <= 0)
        {
            enabled = false;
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
            NextSceneLoadDelayTimer -= Time.deltaTime;
        }
    }
}
