/* Controller for Idle Detection system
 * The class can be found on the object in the Persistent scene (Managers)
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Closes the app after a stretch with no touches. It shows warnings at 30, 10 and 3 seconds left,
/// and quits at zero.
/// </summary>
public class IdleController : MonoBehaviour {

    bool IdleDetectionEnabled;
    float idleTimeout = 0;
    float timeLeft = 0;
    bool warning_message_displayed_30 = false;
    bool warning_message_displayed_10 = false;
    bool warning_message_displayed_3 = false;

    /// <summary>
    /// Kept across scene loads. If another IdleController is found, that object is destroyed so
    /// only one stays in the persistent scene.
    /// </summary>
    void Awake()
    {
        //This function marks target GameObject as to not be destroyed.
        DontDestroyOnLoad(gameObject);
        // There can be only one object in the persistent scene - this one!
        IdleController controller = GameObject.FindObjectOfType<IdleController>();
        if (controller.gameObject != gameObject)
        {
            Destroy(controller.gameObject);
        }
        // Checks for scene change even if the gameObject is disabled
        SceneManager.sceneLoaded += OnSceneLoad;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoad;
    }

    // Idle timer is reset after every scene reload.
    void OnSceneLoad(Scene scene, LoadSceneMode sceneMode)
    {
        IdleDetectionEnabled = ChemAidSettings.IdleDetectionEnabled;
        // Both the reference value and the running countdown are reset to the configured number of
        // seconds.
        timeLeft = idleTimeout = ChemAidSettings.IdleDetectionTimer;
    }

    void Update()
    {
        // Stays idle until a scene has loaded, because the enabled flag is only set in
        // OnSceneLoad.
        if (IdleDetectionEnabled)
        {
            // TIMER ONLY COUNTS DOWN IF THERE IS NO DISTURBANCES
            if (Input.touchCount > 0)
            {
                if (timeLeft != idleTimeout)
                {
                    timeLeft = idleTimeout;
                }
                if (warning_message_displayed_30)
                {
                    warning_message_displayed_30 = false;
                }
                if (warning_message_displayed_10)
                {
                    warning_message_displayed_10 = false;
                }
                if (warning_message_displayed_3)
                {
                    warning_message_displayed_3 = false;
                }
            }
            else
            {
                timeLeft -= Time.deltaTime;
            }

            // The thresholds are in seconds. A configured timer of 30 or less shows the first
            // warning on the first frame.
            if (timeLeft <= 30)
            {
                if (!warning_message_displayed_30)
                {
                    warning_message_displayed_30 = true;
                    ModalWindowInitializer.ShowMessageCustomButton("Warning: the application will shut down in less than 30 seconds", 
                        "Cancel", null, null);
                }
                if (timeLeft <= 10 && !warning_message_displayed_10)
                {
                    warning_message_displayed_10 = true;
                    ModalWindowInitializer.ShowMessageCustomButton("Warning: the application will shut down in less than 10 seconds",
                        "Cancel", null, null);
                }
                if (timeLeft <= 3 && !warning_message_displayed_3)
                {
                    warning_message_displayed_3 = true;
                    ModalWindowInitializer.ShowMessageCustomButton("Warning: the application will shut down in less than 3 seconds",
                        "Cancel", null, null);
                }
                // Quit is requested on every frame while the countdown stays at or below zero.
                if (timeLeft <= 0)
                {
                    Application.Quit();
                }
            }
        }
    }
}
