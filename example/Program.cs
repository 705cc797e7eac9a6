// The start: does the engine host's part. Loads the main menu, then reads one input line at a time,
// runs frames and prints the UI labels that changed; the engine stand-in prints the sounds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    static readonly Dictionary<Component, string> s_shown = new Dictionary<Component, string>();

    /// <summary>--touch plays as a touch device instead of the desktop editor with a mouse.</summary>
    public static void Main(string[] args)
    {
        Start(args.Contains("--touch"));
        for (string line; (line = Console.ReadLine()) != null;)
            Play(line);
    }

    public static void Start(bool touch)
    {
        Application.isEditor = !touch;
        Application.platform = touch ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor;
        s_shown.Clear();
        Scenes.Setup();
        Run(2);
        ShowLabels();
    }

    /// <summary>
    /// press LABEL | tap X Y SECONDS [ui] | axis NAME VALUE | wait SECONDS | show
    /// </summary>
    public static void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words.FirstOrDefault())
        {
            case "press":
                Press(string.Join(" ", words.Skip(1)));
                break;
            case "tap":
                Tap(new Vector2(Number(1), Number(2)), Frames(Number(3)), words.Length > 4 && words[4] == "ui");
                break;
            case "axis":
                Input.axes[string.Join(" ", words.Skip(1).SkipLast(1))] = Number(words.Length - 1);
                Run(1);
                Input.axes.Clear();
                break;
            case "wait":
                Run(Frames(Number(1)));
                break;
            case "show":
                foreach (var g in Host.Objects)
                    Console.WriteLine($"{g.name} {g.transform.position}");
                break;
            default:
                Console.WriteLine("? press LABEL | tap X Y SECONDS [ui] | axis NAME VALUE | wait SECONDS | show");
                break;
        }
        ShowLabels();
    }

    static int Frames(float seconds) => Math.Max(1, (int)Math.Round(seconds / 0.02f));

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Host.Frame();
    }

    /// <summary>Clicks the button whose caption, or a label on it, reads LABEL.</summary>
    static void Press(string label)
    {
        foreach (var text in Live<Text>().Where(t => t.text == label).ToList())
            for (var t = text.transform; t != null; t = t.parent)
                if (t.GetComponent<Button>() is Button button)
                {
                    button.onClick.Invoke();
                    Run(2);
                    return;
                }
        Console.WriteLine("no button " + label);
    }

    /// <summary>Presses at a screen pixel, holds and lets go: the mouse, or one finger on a touch device.</summary>
    static void Tap(Vector2 position, int frames, bool overUI)
    {
        EventSystem.current.pointerOverUI = overUI;
        Input.mousePosition = position;
        var phases = new[] { TouchPhase.Began }.Concat(Enumerable.Repeat(TouchPhase.Stationary, frames - 1)).Append(TouchPhase.Ended);
        foreach (var phase in phases)
        {
            Input.mouseHeld = phase != TouchPhase.Ended;
            Input.touches = Application.isEditor ? new Touch[0] : new[] { new Touch { fingerId = 0, position = position, phase = phase } };
            Run(1);
        }
        Input.touches = new Touch[0];
        EventSystem.current.pointerOverUI = false;
    }

    static IEnumerable<T> Live<T>() => Host.Objects.Select(g => g.GetComponent<T>()).Where(c => c != null);

    static void ShowLabels()
    {
        var shown = Live<Text>().Select(t => ((Component)t, t.text)).Concat(Live<Image>().Select(i => ((Component)i, i.sprite?.name)));
        foreach (var (part, value) in shown.ToList())
            if (s_shown.TryGetValue(part, out var old) ? old != value : !string.IsNullOrEmpty(value))
            {
                s_shown[part] = value;
                Console.WriteLine($"{part.gameObject.name}: {value}");
            }
    }
}
