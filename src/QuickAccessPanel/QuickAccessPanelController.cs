/*
 * Gives the quick access panel a static instance and static open and close events, which animator
 * state behaviours raise through the instance. It also loads scenes by name, either directly or
 * asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuickAccessPanel
{
    public class QuickAccessPanelController : MonoBehaviour
    {
        public static event EventHandler MenuOpen;
        public static event EventHandler MenuClosed;

        //Singleton Instance
        public static QuickAccessPanelController Instance;

        void Awake()
        {
            // Each Awake overwrites the instance, so the most recently awakened panel is the one
            // used.
            Instance = this;
        }

        public virtual void OnMenuOpen()
        {
            // Copies the delegate before the null check so an unsubscribe in between cannot leave
            // a null to be called.
            EventHandler handler = MenuOpen;
            if (handler != null)
                handler();
        }
        public virtual void OnMenuClose()
        {
            EventHandler handler = MenuClosed;
            if (handler != null)
                handler();
        }
        public void LoadSceneAsync(string sceneName)
        {
            // The returned operation is not kept, so callers cannot track progress.
            SceneManager.LoadSceneAsync(sceneName);
        }

        public void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }

        public delegate void EventHandler();
    }
}
