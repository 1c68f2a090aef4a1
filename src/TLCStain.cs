/*
 * Serializable record holding a stain's name, use, comments and recipe.
 */
using UnityEngine;

[System.Serializable]
public class TLCStain {

	public string Stain { get; set; }
    public string Use { get; set; }
    public string Comments { get; set; }
    public string Recipe { get; set; }
}
