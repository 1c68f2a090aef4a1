using UnityEngine;

/// <summary>
/// To assign a 32bit color using byte values
/// </summary>
public static class Color32Colors
{
    /// <summary>
    /// Getters return a new Color32 on each call, so callers cannot change a shared value.
    /// </summary>
    public static Color32 Red => new Color32(255, 0, 0, 255);
    public static Color32 Blue => new Color32(0, 0, 255, 255);
    public static Color32 Green => new Color32(0, 255, 0, 255);
    public static Color32 Yellow => new Color32(255, 255, 0, 255);
    public static Color32 Purple => new Color32(128, 0, 128, 255);
    public static Color32 Cyan => new Color32(0, 255, 255, 255);

}
