// The host program's part of the game, in Unity's place: starts the scene, turns typed commands into
// touches, button presses and debugger actions, runs game time, and tells what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SRDebugger;
using SRDebugger.Internal;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class GameHost
{
    public const string Commands = "hold S | wait S | click NAME | skin NAME | debug NAME [VALUE] | pause | resume | screenshot FILE | quit";

    /// <summary>Starts the game as the app's launch does, and runs its first frame.</summary>
    public static string Start()
    {
        Host.StartScene(SceneBuilder.Build());
        Host.RunFrames(1);
        return Screen();
    }

    /// <summary>Carries out one command line and tells what the screen then shows; null for quit.</summary>
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return Screen();
        }
        var argument = words.Length > 1 ? words[1] : null;
        float seconds = 0;
        var timed = words[0] == "hold" || words[0] == "wait";
        if (timed && !float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
        {
            return words[0] + " needs a number of seconds";
        }
        switch (words[0])
        {
            case "hold":
                var cover = Shown().FirstOrDefault(s => !(s is GameHUD));
                if (cover != null)
                {
                    return "The play area is covered by " + cover.name + ": nothing is touched";
                }
                Host.Touch(true);
                PlayerControl.Instance.MoveToNextStep();
                Host.RunSeconds(seconds);
                Host.Touch(false);
                Host.RunFrames(1);
                break;
            case "wait":
                Host.RunSeconds(seconds);
                break;
            case "click":
                var button = Object.FindObjectsOfType<RectTransform>().FirstOrDefault(t => t.name == argument && t.GetComponentInParent<ScreenBase>() != null);
                if (button == null)
                {
                    return "No button " + argument + " on the screen shown";
                }
                var screen = button.GetComponentInParent<ScreenBase>();
                screen.GetType().GetMethod(argument).Invoke(screen, null);
                Host.RunFrames(1);
                break;
            case "skin":
                var tile = Object.FindObjectsOfType<PlayerSkinIcon>().FirstOrDefault(t => t.PlayerSkinType.ToString() == argument);
                if (tile == null)
                {
                    return "No skin tile " + argument + " on the screen shown";
                }
                tile.OnIconClick();
                Host.RunFrames(1);
                break;
            case "debug":
                var error = Debugger(argument, words.Length > 2 ? words[2] : null);
                if (error != null)
                {
                    return error;
                }
                Host.RunFrames(1);
                break;
            case "pause":
            case "resume":
                Host.Pause(words[0] == "pause");
                break;
            case "screenshot":
                if (argument == null)
                {
                    return "screenshot needs a file name";
                }
                GamePlayManager.Instance.StartCoroutine(BugReportScreenshotUtil.ScreenshotCaptureCo());
                Host.RunFrames(1);
                File.WriteAllBytes(argument, BugReportScreenshotUtil.ScreenshotData);
                BugReportScreenshotUtil.ScreenshotData = null;
                return "Screenshot written to " + argument;
            case "quit":
                return null;
            default:
                return "Unknown command. Commands: " + Commands;
        }
        return Screen();
    }

    /// <summary>The debugger's options panel: sets a property of SROptions or presses one of its methods.</summary>
    static string Debugger(string name, string value)
    {
        if (!SRDebug.IsInitialized)
        {
            return "The debugger is not started";
        }
        var property = typeof(SROptions).GetProperty(name ?? "");
        var method = typeof(SROptions).GetMethod(name ?? "", Type.EmptyTypes);
        if (property != null && value != null)
        {
            object converted;
            try
            {
                converted = Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return value + " is not a value for " + name;
            }
            property.SetValue(SROptions.Current, converted);
            return null;
        }
        if (method != null && method.DeclaringType == typeof(SROptions))
        {
            method.Invoke(SROptions.Current, null);
            return null;
        }
        return "The debugger has no option " + name + (property != null ? " without a value" : "");
    }

    static ScreenBase[] Shown() => Object.FindObjectsOfType<ScreenBase>();

    /// <summary>What the screen shows: the screens, every visible text and filled image, and the images' sprites.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        text.AppendLine("--- " + string.Join(", ", Shown().Select(s => s.name.Replace("(Clone)", ""))));
        foreach (var item in Object.FindObjectsOfType<Behaviour>())
        {
            if (item is Text label && label.text.Length > 0)
            {
                text.AppendLine("  " + item.name + ": " + label.text);
            }
            else if (item is Image image && image.type == Image.Type.Filled)
            {
                text.AppendLine("  " + item.name + ": " + (int)Math.Round(image.fillAmount * 100) + "% filled");
            }
            else if (item is Image picture && picture.sprite != null)
            {
                text.AppendLine("  " + item.name + ": [" + picture.sprite.name + "]");
            }
        }
        return text.ToString().TrimEnd();
    }
}
