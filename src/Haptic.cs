/// <summary>
/// Static shortcuts that trigger a heavy or a light haptic feedback pulse.
/// </summary>
public class Haptic
{
    public static void StrongFeedback()
    {
        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Heavy);
    }
    public static void LightFeedback()
    {
        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);
    }
}
