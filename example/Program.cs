// The start: does the host's part (boot scene, scenes and prefabs by name, frame loop) and reads typed lines from stdin.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
    public const float Step = 1 / 30f;

    public static int Main(string[] args)
    {
        string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "game-data");
        Boot(data, args.Length > 0 ? args[0] : null);
        Run(1.5f, true);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Command(line); VisitOpenedPages(); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
            if (Host.quitRequested) break;
        }
        Host.SendToAll("OnApplicationQuit", null);
        return 0;
    }

    /// <summary>A fresh engine with the scenes and prefabs registered and the boot scene built; a scene name plays that scene instead.</summary>
    public static void Boot(string dataFolder, string scene)
    {
        Host.Reset(dataFolder);
        mVisited = 0;
        Scenes.Register();
        if (scene != null) Application.LoadLevelAsync(scene);
        else Host.Build(Scenes.Boot);
    }

    /// <summary>Runs frames for that much time; in step with the clock when asked, as the game also reads DateTime.Now.</summary>
    public static void Run(float seconds, bool realTime)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / Step));
        DateTime start = DateTime.Now;
        for (int i = 1; i <= frames; i++)
        {
            Host.Frame(Step);
            if (realTime)
            {
                TimeSpan ahead = start.AddSeconds(i * Step) - DateTime.Now;
                if (ahead > TimeSpan.Zero) System.Threading.Thread.Sleep(ahead);
            }
        }
    }

    public static void Command(string line)
    {
        List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
        switch (words[0])
        {
            case "click": Click(words[1]); break;
            case "send":
                object arg = words.Count > 3 ? (int.TryParse(words[3], out int n) ? n : (object)words[3]) : null;
                Find(words[1]).SendMessage(words[2], arg, SendMessageOptions.DontRequireReceiver);
                Run(Step, false);
                break;
            case "tap": Tap(float.Parse(words[1]), float.Parse(words[2])); break;
            case "hold": Press(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]), false); break;
            case "touch":
                Host.SetTouches(new Vector2(float.Parse(words[1]), float.Parse(words[2])), new Vector2(float.Parse(words[3]), float.Parse(words[4])));
                Run(Step, false);
                break;
            case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); Run(Step, false); break;
            case "wait": Run(float.Parse(words[1]), true); break;
            case "show": Show(); break;
            default: Console.WriteLine("! unknown command " + words[0]); break;
        }
    }

    static int mVisited;

    /// <summary>The phone's part when the game opens a page: the browser visits it, then the game has focus again.</summary>
    public static void VisitOpenedPages()
    {
        string[] urls = Host.openedURLs;
        for (; mVisited < urls.Length; mVisited++)
        {
            WWW page = new WWW(urls[mVisited]);
            while (!page.isDone) Run(Step, true);
            Console.WriteLine("  visited " + urls[mVisited] + (page.error == null ? "" : ": " + page.error));
            Host.SendToAll("OnApplicationFocus", false);
            Host.SendToAll("OnApplicationFocus", true);
            Run(Step, false);
        }
    }

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new Exception("no active object " + path);
        return go;
    }

    /// <summary>Taps an object as NGUI's camera does: OnClick.</summary>
    public static void Click(string path)
    {
        Find(path).SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        Run(Step, false);
    }

    /// <summary>Presses the mouse at a screen point for a frame and clicks what the raycast hits there.</summary>
    public static void Tap(float x, float y) { Press(x, y, Step, true); }

    static void Press(float x, float y, float seconds, bool click)
    {
        Host.SetMouse(true, x, y);
        Run(seconds, !click);
        Host.SetMouse(false, x, y);
        if (click && Physics.Raycast(new Camera().ScreenPointToRay(new Vector3(x, y, 0)), out RaycastHit hit, 10000f))
            hit.collider.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        Run(Step, false);
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    public static void Show()
    {
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
            if (label.alpha > 0) Console.WriteLine("  " + PathOf(label.transform) + " = \"" + label.text.Replace("\n", "\\n") + "\"");
        foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType(typeof(UISprite)))
            if (sprite.alpha > 0 && sprite.spriteName != "") Console.WriteLine("  " + PathOf(sprite.transform) + " [" + sprite.spriteName + "]");
    }
}
