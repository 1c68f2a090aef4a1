using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ApplicationShutdownController : MonoBehaviour, IPointerClickHandler
{
    bool isQuiting = false;

    void Update()
    {
        if (!isQuiting)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
            	isQuiting = true;

            	LoadLevel loader = new LoadLevel();
                ModalWindowInitializer.ShowMessageWithButtons("Do you want to go to Welcome Screen?\n<color=yellow>Unsaved data will be lost!</color>",
                    () => loader.LoadLvl("WelcomeScreen"),
                    DoNotQuit,
                    null, null);
            }
        }
    }

    void ApplicationQuit()
    {
    	isQuiting = false;
#if UNITY_EDITOR
            UnityEditor.EditorApplication.isPlaying = false;
#else
            Application.Quit();
#endif
    }
    void DoNotQuit()
    {
        isQuiting = false;
    }
    public void InitiateQuit()
    {
        ModalWindowInitializer.ShowMessageWithButtons("Do you want to shut down application?",
            ApplicationQuit,
            DoNotQuit,
            null, null);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
    	InitiateQuit();
    }
}
