/*
 * The start: does the engine's part for the game. It installs the scene table, loads the first
 * scene (Intro, or the name given on the command line) and runs frames. No scene binds buttons
 * or animation events here, so each line of standard input delivers what the engine would:
 *   Type.Method [args]   call a public method of a live component (a tap or an animation event);
 *                        Type[n].Method picks the n-th live component of that type (from 0);
 *                        a pointer-event argument is a tap at "x,y" (or at 0,0 when left out)
 *   wait N               let N seconds of frames pass, 30 a second, in step with the clock, so
 *                        that replies from a server arrive as they would
 *   key Escape           press and release a key
 *   texts                print the texts now shown on screen
 *   quit                 end the program
 * After each line the visible texts are printed. It runs until its input ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        var missing = Boot(args.Length > 0 ? args[0] : "Intro");
        if (missing.Count > 0) Console.WriteLine("[host] not in the build, left out of their scenes: " + string.Join(", ", missing));
        PrintTexts();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (!Run(line)) break;
            PrintTexts();
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>Installs the scene table and loads the first scene, running one frame.</summary>
    public static List<string> Boot(string scene)
    {
        var missing = SceneTable.Install();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Engine.Frame(FrameTime);
        return missing;
    }

    /// <summary>Runs one command line; false when the program should end.</summary>
    public static bool Run(string line)
    {
        var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0].ToLowerInvariant())
        {
            case "quit": case "exit": return false;
            case "texts": return true;
            case "wait": Wait(parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f, true); return true;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts.Length > 1 ? parts[1] : "Escape", true));
                Wait(FrameTime);
                return true;
        }
        int dot = parts[0].IndexOf('.');
        if (dot <= 0) { Console.WriteLine("[host] unknown command: " + line); return true; }
        Call(parts[0].Substring(0, dot), parts[0].Substring(dot + 1), parts.Skip(1).ToArray());
        Wait(FrameTime);
        return true;
    }

    /// <summary>Runs frames for the given seconds of game time; paced, they also take that long on the clock.</summary>
    public static void Wait(float seconds, bool paced = false)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (float t = 0; t < seconds - 1e-4f; t += FrameTime)
        {
            Engine.Frame(FrameTime);
            int ahead = (int)((t + FrameTime) * 1000 - clock.ElapsedMilliseconds);
            if (paced && ahead > 0) System.Threading.Thread.Sleep(ahead);
        }
    }

    /// <summary>Calls a public method of the first live component of the named type, as a tap or an animation event would.</summary>
    public static object Call(string typeName, string method, params string[] args)
    {
        int nth = 0, bracket = typeName.IndexOf('[');
        if (bracket > 0) { nth = int.Parse(typeName.Substring(bracket + 1).TrimEnd(']')); typeName = typeName.Substring(0, bracket); }
        var target = Engine.AllObjects().SelectMany(g => g.GetComponents<MonoBehaviour>())
            .Where(c => c.GetType().Name == typeName).OrderByDescending(c => c.gameObject.activeInHierarchy).Skip(nth).FirstOrDefault();
        if (target == null) { Console.WriteLine("[host] no live " + typeName); return null; }
        var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional && p.ParameterType != typeof(PointerEventData)) <= args.Length && x.GetParameters().Length >= args.Length);
        if (m == null) { Console.WriteLine("[host] " + typeName + " has no public " + method + " taking " + args.Length + " argument(s)"); return null; }
        var ps = m.GetParameters();
        var values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType)
                : ps[i].ParameterType == typeof(PointerEventData) ? new PointerEventData() : ps[i].DefaultValue;
        try { return m.Invoke(target, values); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
    }

    static object Convert(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s, true);
        // A tap or drag on the screen: the pointer event, here at the given point "x,y" or at the origin.
        if (t == typeof(PointerEventData))
        {
            var xy = s.Split(',');
            return new PointerEventData { position = xy.Length == 2 ? new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)) : Vector2.zero };
        }
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    /// <summary>The texts now shown: every active, enabled Text with something in it.</summary>
    public static List<string> Texts()
    {
        return UnityEngine.Object.FindObjectsOfType<Text>()
            .Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text).ToList();
    }

    static void PrintTexts()
    {
        Console.WriteLine("[screen] scenes " + string.Join("+", Engine.LoadedScenes));
        foreach (var t in Texts()) Console.WriteLine("  " + t);
    }
}
