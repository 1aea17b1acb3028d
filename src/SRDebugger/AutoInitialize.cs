/*
 * Runs once when the game starts and initializes SRDebugger only when its settings have both
 * IsEnabled and AutoLoad set.
 */
using SRDebugger.UI;
using SRDebugger.UI.Controls;
using SRF;
using UnityEngine;

namespace SRDebugger
{
#pragma warning restore 1591
    public static class AutoInitialize
    {
        [RuntimeInitializeOnLoadMethod]
        public static void OnLoad()
        {
            if (Settings.Instance.IsEnabled && Settings.Instance.AutoLoad)
            {
                SRDebug.Init();
            }
        }
    }
}
#pragma warning disable 1591
