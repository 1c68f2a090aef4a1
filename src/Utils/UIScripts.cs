/*
 * UI helpers for working out how far the screen differs from a CanvasScaler's reference resolution
 * and for clearing text fields.
 */
using System;
using UnityEngine.UI;
using JetBrains.Annotations;
using UnityEngine;

namespace Utils
{
    public class UIScripts : MonoBehaviour
    {
        public static Vector2 ReturnScaleFactor([NotNull]CanvasScaler cs)
        {
            // Throws rather than returning a default when no scaler is given.
            if (cs == null)
            {
                throw new ArgumentNullException("cs");
            }
            Vector2 resolution = cs.referenceResolution;
            Vector2 size = new Vector2(Screen.width, Screen.height);

            // Per-axis ratio of screen to reference, e.g. 1920 × 1080 against 1280 × 720 gives
            // (1.5, 1.5).
            return new Vector2(size.x / resolution.x, size.y / resolution.y);
        }

        public static void CleanText(Text[] textFields)
        {
            // A null array throws; a null element throws when reached.
            foreach (Text tf in textFields)
                tf.text = String.Empty;
        }
    }
}
