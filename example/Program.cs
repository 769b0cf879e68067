using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// The start. The engine is not here, so this program does its part: it builds the scene, starts
/// it, runs the frame loop and takes typed commands, one a line (see README.md).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = "playerprefs.txt";
        var remote = new Dictionary<string, bool>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length)
            {
                prefs = args[++i];
            }
            else if (args[i] == "--seed" && i + 1 < args.Length)
            {
                Host.Seed(int.Parse(args[++i]));
            }
            else if (args[i].Contains('='))
            {
                var pair = args[i].Split('=', 2);
                remote[pair[0]] = bool.Parse(pair[1]);
            }
            else
            {
                Console.Error.WriteLine("usage: dotnet run --project example [--prefs FILE] [--seed N] [Key=true|false ...]");
                return 2;
            }
        }

        Host.PrefsFile = Path.GetFullPath(prefs);
        GameScene.Build(remote);
        Host.StartScene();

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
            {
                Run(line.Trim());
            }
        }
        Host.EndScene();
        return 0;
    }

    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "wait":
                Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "hold":
                Host.PressKey(KeyCode.Space);
                break;
            case "release":
                Host.ReleaseKey(KeyCode.Space);
                break;
            case "tap":
                Host.BeginTouch();
                Host.Frame();
                Host.EndTouch();
                Host.Frame();
                break;
            case "click":
                Click(arg, words.Length > 2 ? words[2] : null);
                break;
            case "show":
                Show();
                break;
            case "pause":
                Host.ApplicationFocus(false);
                Host.ApplicationPause(true);
                break;
            case "resume":
                Host.ApplicationPause(false);
                Host.ApplicationFocus(true);
                break;
            case "video":
                IronSource.VideoAvailable = arg == "on";
                break;
            case "offerwall":
                IronSourceEvents.CreditOfferwall(int.Parse(arg));
                break;
            case "notification":
                NotificationService.LaunchWithLocalNotification(arg);
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Calls a public method of a live component, as a button does: "Type.Method" takes the first,
    /// "Type#N.Method" the N-th in scene order.
    /// </summary>
    static void Click(string target, string arg)
    {
        int dot = target == null ? -1 : target.LastIndexOf('.');
        if (dot < 0)
        {
            Console.WriteLine("click Type.Method [arg]");
            return;
        }
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        int index = 0;
        if (typeName.Contains('#'))
        {
            index = int.Parse(typeName.Substring(typeName.IndexOf('#') + 1));
            typeName = typeName.Substring(0, typeName.IndexOf('#'));
        }
        var type = typeof(PlayerController).Assembly.GetType(typeName);
        var component = type == null ? null : Live(type).ElementAtOrDefault(index);
        var method = type?.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
        if (component == null || method == null)
        {
            Console.WriteLine("nothing to click: " + target);
            return;
        }
        var parameters = method.GetParameters();
        var values = parameters.Select((p, i) => i == 0 && arg != null
            ? Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)
            : (p.HasDefaultValue ? p.DefaultValue : null)).ToArray();
        Host.Guard(typeName + "." + methodName, () => method.Invoke(component, values));
    }

    /// <summary>Components of a type on active scene objects, in scene order.</summary>
    public static IEnumerable<Component> Live(Type type)
    {
        return Host.SceneObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents(type));
    }

    /// <summary>Prints each active screen and the visible text labels under it as "name: text".</summary>
    public static void Show()
    {
        foreach (Transform screen in GameScene.Canvas.transform)
        {
            if (!screen.gameObject.activeInHierarchy)
            {
                continue;
            }
            Console.WriteLine("[" + screen.name + "]");
            foreach (var label in screen.GetComponentsInChildren<TextMeshProUGUI>())
            {
                if (label.enabled && !string.IsNullOrEmpty(label.text))
                {
                    Console.WriteLine("  " + label.name + ": " + label.text.Replace("\n", " / "));
                }
            }
        }
    }
}
