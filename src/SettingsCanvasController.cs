/*
 * Backs the settings screen: on enable it copies saved settings into its toggles and timer field,
 * and each UI callback writes one control back to ChemAidSettings. The idle timer is kept in
 * seconds but shown and edited in minutes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingsCanvasController : MonoBehaviour
{
	public Toggle PopUpHelpToggle, DefaultSceneToggle, IdleControlToggle;
	public InputField IdleControlTimer;

    void OnEnable()
    {
    	PopUpHelpToggle.isOn = ChemAidSettings.PopUpHelperEnabled;
    	DefaultSceneToggle.isOn = ChemAidSettings.DefaultSceneON;
    	IdleControlToggle.isOn = ChemAidSettings.IdleDetectionEnabled;
    	// Seconds to minutes for display, e.g. a stored 600 shows as 10.
    	IdleControlTimer.text = (ChemAidSettings.IdleDetectionTimer/60).ToString();
    }
    public void Close()
    {
    	Destroy(gameObject);
    }
	public void ToggleHelpPopUp()
	{
		ChemAidSettings.PopUpHelperEnabled = PopUpHelpToggle.isOn;
	}
	public void ToggleDefaultScene()
	{
		ChemAidSettings.DefaultSceneON = DefaultSceneToggle.isOn;
	}
    public void ToggleIdleControl()
    {
        ChemAidSettings.IdleDetectionEnabled = IdleControlToggle.isOn;
       
        // Saving the timer together with the toggle keeps the stored time in line with the field.
        IdleControlSetUpTimer();
    }
    public void IdleControlSetUpTimer()
    {
        // Minutes typed are stored as seconds, e.g. 2.5 becomes 150; float.Parse throws on empty
        // or non-numeric text.
        ChemAidSettings.IdleDetectionTimer = float.Parse(IdleControlTimer.text)*60;
    }
	public void RequiresRestartMessage()
	{
		ModalWindowInitializer.ShowMessage("Requires application restart to take effect.");
	}
}
