using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: loads Startup, runs frames at a fixed step and takes one command a line
/// from standard input (tap, wait, press, console, screen) until quit.
/// </summary>
public static class Program
{
    public const float Step = 1f / 60f;

    public static void Main()
    {
        Start(true);
        Console.WriteLine("started: tap | wait <s> | press <Component>[#n] <Method> [arg] | console <line> | screen | quit");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.WriteLine(Command(line.Trim()));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>
    /// Loads Startup; the server comes up half a second later, as the engine's GameSparks object
    /// connects, unless told not to (a server that never answers).
    /// </summary>
    public static void Start(bool server)
    {
        Scenes.Register();
        SceneManager.LoadScene("Startup");
        Wait(0.5f);
        if (server)
        {
            GSServer.Start();
        }
    }

    static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "tap":
                Tap();
                return "tapped";
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "waited " + words[1] + " s";
            case "press":
                object result = Press(words[1], words[2], words.Length > 3 ? words[3] : null);
                return "pressed " + words[1] + " " + words[2] + (result == null ? "" : ": " + result);
            case "console":
                return "console: " + (CommandHandlers.Execute(line.Substring(8)) ? "done" : "failed");
            case "screen":
                return Screen();
        }
        return "unknown command: " + line;
    }

    /// <summary>
    /// One frame; the server's clock moves with the game's, so a wait is a wait for both.
    /// </summary>
    public static void Frame()
    {
        Engine.Frame(Step);
        GSServer.ClockOffset += TimeSpan.FromSeconds(Step);
    }

    public static void Wait(float seconds)
    {
        for (int i = Mathf.RoundToInt(seconds / Step); i > 0; i--)
        {
            Frame();
        }
    }

    public static void Tap()
    {
        Engine.Tap();
        Frame();
    }

    /// <summary>
    /// As the engine's button does: calls the public method on the n-th active component of the
    /// type ("PetUIItem#2"), the argument converted to the parameter's type.
    /// </summary>
    public static object Press(string target, string method, string arg = null)
    {
        string[] parts = target.Split('#');
        Type type = typeof(Stax).Assembly.GetType(parts[0]) ?? throw new ArgumentException("unknown component " + parts[0]);
        Component component = Find(type, parts.Length > 1 ? int.Parse(parts[1]) : 0) ?? throw new ArgumentException("no active " + target);
        int given = arg == null ? 0 : 1;
        MethodInfo call = type.GetMethods()
            .Where(m => m.Name == method && m.GetParameters().Length >= given && m.GetParameters().Count(p => !p.IsOptional) <= given)
            .OrderByDescending(m => m.GetParameters().Count(p => !p.IsOptional))
            .FirstOrDefault() ?? throw new ArgumentException("no method " + method);
        object[] args = call.GetParameters().Select((p, i) => i >= given ? p.DefaultValue
            : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, arg) : Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        return call.Invoke(component, args);
    }

    /// <summary>
    /// The n-th component of the type on an active object, or null.
    /// </summary>
    public static Component Find(Type type, int n = 0)
    {
        MethodInfo get = typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type);
        return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => (Component)get.Invoke(o, null)).Where(c => c != null).ElementAtOrDefault(n);
    }

    /// <summary>
    /// The open windows, the active texts and buttons, and the world's boxes with their position and turn about Y.
    /// </summary>
    public static string Screen()
    {
        List<string> lines = new List<string>();
        foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            string name = (go.transform.parent == null ? "" : go.transform.parent.name + "/") + go.name;
            Text text = go.GetComponent<Text>();
            Button button = go.GetComponent<Button>();
            BoxCollider box = go.GetComponent<BoxCollider>();
            if (go.GetComponent<WindowUI>() != null)
            {
                lines.Add("window " + name);
            }
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                lines.Add("text   " + name + ": " + text.text);
            }
            if (button != null)
            {
                lines.Add("button " + name + (button.interactable ? "" : " (not interactable)"));
            }
            if (box != null)
            {
                Vector3 p = go.transform.position;
                float turn = go.transform.eulerAngles.y;
                lines.Add(string.Format(CultureInfo.InvariantCulture, "box    {0} at ({1:0.00}, {2:0.00}, {3:0.00}) turn {4:0.0}", name, p.x, p.y, p.z, turn > 180 ? turn - 360 : turn));
            }
        }
        return string.Join(Environment.NewLine, lines);
    }
}
