/*
 * Shared helpers: an empty-text check and a two-stage text colour effect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Contains useful methods that can be called from anywhere within the application
/// </summary>
public static class MiscellaneousMethods
{
    /// <summary>
    /// Same result as string.IsNullOrEmpty: true for null or "".
    /// </summary>
    public static bool NullOrNone(string text)
    {
        if (text == null || text == string.Empty)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Shows updatedColor at once, waits timeDelay seconds, then starts the fade back to
    /// normalColor as a separate coroutine on the given behaviour, which must stay active for both
    /// to run.
    /// </summary>
    public static IEnumerator CrossFadeTextColor(MonoBehaviour mono, Text textObject, Color normalColor, Color updatedColor, float timeDelay, float timeCrossFade)
    {
        textObject.color = updatedColor;
        yield return new WaitForSeconds(timeDelay);
        mono.StartCoroutine(ChangeTextColor(textObject, normalColor, timeCrossFade));
    }
    static IEnumerator ChangeTextColor(Text textObject, Color normalColor, float timeCrossFade)
    {
        float duration = timeCrossFade;
        float currentTime = 0;

        // With a zero duration the loop never runs and the text keeps updatedColor.
        while (currentTime < duration)
        {
            // Each frame lerps from the current colour, not the starting one, so the change eases
            // out as the remaining gap shrinks.
            float r = Mathf.Lerp(textObject.color.r, normalColor.r, (currentTime / duration));
            float g = Mathf.Lerp(textObject.color.g, normalColor.g, (currentTime / duration));
            float b = Mathf.Lerp(textObject.color.b, normalColor.b, (currentTime / duration));

            // Alpha is forced to fully opaque whatever the colours' alpha.
            textObject.color = new Color(r, g, b, 1);

            currentTime += Time.deltaTime;
            yield return null;
        }

        yield break;
    }
}
