// Plain stand-in for SRDebugger, the in-game debugger: its settings allow it to start, and starting it
// opens its options panel (SROptions), which the host drives. SRDebugger.UI, SRDebugger.UI.Controls and
// SRF, imported by the game but unused, get a marker.
using System;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

namespace SRDebugger
{
    public sealed class Settings
    {
        public static Settings Instance { get; } = new Settings();
        public bool IsEnabled => true;
        public bool AutoLoad => true;
    }

    public static class SRDebug
    {
        /// <summary>The options panel is open: the host may set SROptions.Current's properties and press its methods.</summary>
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            Console.WriteLine("[SRDebugger] Init");
            IsInitialized = true;
        }
    }
}

namespace SRDebugger.UI
{
    internal static class Marker
    {
    }
}

namespace SRDebugger.UI.Controls
{
    internal static class Marker
    {
    }
}

namespace SRF
{
    internal static class Marker
    {
    }
}
