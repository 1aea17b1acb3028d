/*
 * Coroutine that captures the full screen as static PNG bytes, replacing earlier data with a
 * warning; it must be run with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

namespace SRDebugger.Internal
{
    public class BugReportScreenshotUtil
    {
        public static byte[] ScreenshotData;

#pragma warning disable 1591
        public static IEnumerator ScreenshotCaptureCo()
        {
            if (ScreenshotData != null)
            {
                Debug.LogWarning("[SRDebugger] Warning, overriding existing screenshot data.");
            }

            // Waits for the end of the frame so ReadPixels copies a fully rendered frame.
            yield return new WaitForEndOfFrame();

            // ReSharper disable once PossibleLossOfFraction
            var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();

            ScreenshotData = tex.EncodeToPNG();
            Object.Destroy(tex);
        }
    }
}
