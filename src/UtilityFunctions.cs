/*
 * Static helpers for reading text from Resources or disk, filling dropdown option lists and
 * opening web addresses. Failures are reported to the user through modal messages and signalled by
 * a null or false return.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;
using System.IO;

public class UtilityFunctions : MonoBehaviour
{
    public Dropdown dropdown;

    public static string OpenResourceFileAsString(string fileName)
    {
        try
        {  
            // A missing resource, or one that is not a TextAsset, gives null here, and ToString
            // then throws into the catch below.
            TextAsset textAsset = Resources.Load(fileName) as TextAsset;  
            return textAsset.ToString();
        }       
        catch
        {
            // The same message is shown whatever file was requested.
            ModalWindowInitializer.ShowMessage("Error- opening of solvent impurity file failed.");
            return null;
        }
    }
    public static string OpenFile(string fileName)
    {
        // A missing file gives null instead of an exception.
        if (!File.Exists(fileName))
            return null;

        using (StreamReader sr = File.OpenText(fileName))
        {
            return sr.ReadToEnd();
        }
    }
    /// <summary>
    /// Update UI dropdown list
    /// </summary>
	public static bool UpdateDropdown<T>(List<T> list, out List<Dropdown.OptionData> dataList)
	{		
            dataList = new List<Dropdown.OptionData>();

            for (int i = 0; i < list.Count; i++)
                dataList.Add(list[i] as Dropdown.OptionData);

			// Fails on an empty list or a null first entry; later entries are not checked.
			if (dataList.Count == 0 || dataList[0] == null)
				return false;
			
			return true;
	}
    public static bool OpenURL(string address)
    {
        // No connection is caught before opening, with a message and a false return.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ModalWindowInitializer.ShowMessage("Error. Check your internet connection.");
            return false;
        }

        try
        {
            Application.OpenURL(address);
            return true;
        }
        catch (Exception e)
        {
            ModalWindowInitializer.ShowMessage("Error. URL could not be open\n" + e.Message);
            return false;
        }
    }
}
