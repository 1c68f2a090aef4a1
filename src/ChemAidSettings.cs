/*
 * Keeps the application's user settings in PlayerPrefs, one fixed key per property, and gives each
 * property its own default when the key is absent. Flags are stored as the strings "true" and
 * "false", and numbers and text are stored directly. Every getter reads PlayerPrefs again and
 * every setter writes straight through, so nothing is cached here. Other scripts read and change
 * these values only through the properties.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ChemAidSettings
{
	static string PopUpHelperEnabledKey = "ChemAid/PopUpHelpEnabled";
	static string DefaultSceneONKey = "ChemAid/DefaultSceneEnabled";
	static string DefaultSceneKey = "ChemAid/DefaultScene";
	static string IdleDetectionKey = "ChemAid/IdleDetectionEnabled";
	static string IdleDetectionTimerKey = "ChemAid/IdleDetectionTimerValue";
	/// <summary>
	/// Ten minutes in seconds (600); the settings screen divides by 60 to show it as 10.
	/// </summary>
	static float IdleDetectionDefaultTimer = 10*60;
	static string NoteCanvasMemoKey = "ChemAid/NoteCanvasMemo";
	static string PeriodicTableScaleKey = "ChemAid/PeriodicTableScaleValue";
	static string TLCReaderDefaultFileFolderKey = "ChemAid/TLCReader/DefaultFileFolder";

	public static bool PopUpHelperEnabled  //see PopUpHelper.cs
	{
		get
		{
			// Only the exact string "false" reads as disabled, so any other stored text counts as
			// true; with no key the helper is on.
			return PlayerPrefs.GetString(PopUpHelperEnabledKey, "true") == "false" ? false : true;
		}
		set
		{
			PlayerPrefs.SetString(PopUpHelperEnabledKey, value ? "true" : "false");
		}
	}

	public static bool DefaultSceneON  //see ApplicationInitalizationController.cs
	{
		get
		{
			// Off unless a value other than "false" has been stored.
			return PlayerPrefs.GetString(DefaultSceneONKey, "false") == "false" ? false : true;
		}
		set
		{
			PlayerPrefs.SetString(DefaultSceneONKey, value ? "true" : "false");
		}
	}
	public static string DefaultScene
	{
		get
		{
            // Falls back to the scene at build index 1, named from its path since it is not loaded.
            string defaultValue = System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(1));

            string lvl = PlayerPrefs.GetString(DefaultSceneKey, defaultValue);
            // A stored name equal to the build-index-0 scene is swapped for the build-index-1
            // default, so the start scene is never returned as the default target.
            return lvl == SceneManager.GetSceneByBuildIndex(0).name ? defaultValue : lvl;
		}
		set
		{
			PlayerPrefs.SetString(DefaultSceneKey, value);
		}
	}

	public static bool IdleDetectionEnabled  //see IdleController.cs
	{
		get
		{
			return PlayerPrefs.GetString(IdleDetectionKey, "false") == "false" ? false : true;
		}
		set
		{
			PlayerPrefs.SetString(IdleDetectionKey, value ? "true" : "false");
		}
	}
	public static float IdleDetectionTimer
	{
		get
		{
			// Defaults to 600 seconds when nothing has been saved.
			return PlayerPrefs.GetFloat(IdleDetectionTimerKey, IdleDetectionDefaultTimer);
		}
		set
		{
			PlayerPrefs.SetFloat(IdleDetectionTimerKey, value);
		}
	}

	public static string NoteCanvasMemo  //see NoteController.cs
	{
		get
		{
			// Empty text when no memo has been saved.
			return PlayerPrefs.GetString(NoteCanvasMemoKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(NoteCanvasMemoKey, value);
		}
	}

	public static float PerodicTableScale  //see PeriodicTable.cs
	{
		get
		{
			// With no saved value the table is scaled to 0.98.
			return PlayerPrefs.GetFloat(PeriodicTableScaleKey, 0.98f);
		}
		set
		{
			PlayerPrefs.SetFloat(PeriodicTableScaleKey, value);
		}
	}

	public static string TLCReaderDefaultFileFolder // See TLCReader.cs
	{
		get
		{
			// Falls back to the platform's persistent data folder.
			return PlayerPrefs.GetString(TLCReaderDefaultFileFolderKey, Application.persistentDataPath);
		}
		set
		{
			PlayerPrefs.SetString(TLCReaderDefaultFileFolderKey, value);
		}		
	}
}
