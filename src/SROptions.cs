/*
 * Options exposed to a settings panel through attributes: a level number from 1 to 100 that can be
 * started directly, and a god mode toggle forwarded to the hold-based player. The nested attribute
 * classes carry range, step, sort order and display name data for the panel to read.
 */
using System;
using System.ComponentModel;

public class SROptions
{
    /// <summary>
    /// The single shared instance returned by Current.
    /// </summary>
    private static readonly SROptions _current = new SROptions();
    private const string startLevelCategory = "Start Level";
    private const string godModeCategory = "God mode";

    public static SROptions Current { get { return _current; } }

    public event SROptionsPropertyChanged PropertyChanged;
    /// <summary>
    /// Raises PropertyChanged when a handler is attached; the Level and GodMode setters don't call
    /// it.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, propertyName);
    }

    [Category(startLevelCategory)]
    [Sort(1)]
    [SROptions.NumberRange(1, 100)]
    [Increment(1)]
    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    [Category(startLevelCategory)]
    [Sort(1)]
    public void StartLevel()
    {
        // Saves the chosen level as current, closes the shown screen and restarts play at that
        // level.
        GameData.Instance.CurrentLevel = Level;
        GameData.Instance.Save();
        ScreensManager.HideCurrentScreen();
        GamePlayManager.Instance.StartCurrentLevel(true);
    }

    [Category(godModeCategory)]
    [Sort(2)]
    public bool GodMode
    {
        get
        {
            return isGodMode;
        }
        // Forwards straight to the hold player, which must exist; this stored flag is not cleared
        // when the three-second countdown ends god mode.
        set
        {
            isGodMode = value;
            if (isGodMode)
            {
                PlayerControlHold.Instance.EnableGodMode();
            }
            else
            {
                PlayerControlHold.Instance.DisableGodMode();
            }
        }
    }

    bool isGodMode = false;
    int level = 1;

    /// <summary>
    /// Numeric bounds for a property, as used on Level.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;
        public NumberRangeAttribute(double min, double max)
        {
            this.Min = min;
            this.Max = max;
        }
    }

    /// <summary>
    /// Step size for numeric property input.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;
        public IncrementAttribute(double increment)
        {
            this.Increment = increment;
        }
    }

    /// <summary>
    /// Ordering priority for methods and properties; Level and StartLevel use 1, GodMode uses 2.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;
        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    /// <summary>
    /// Optional display label for a method or property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;
        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
}
