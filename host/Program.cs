/*
 * The start: does the engine's part for the game. It installs the scene table, loads the first
 * scene (Intro, or the name given on the command line) and runs frames. No scene binds buttons
 * or animation events here, so each line of standard input delivers what the engine would:
 *   Type.Method [args]   call a public method of a live component (a tap or an animation event);
 *                        Type[n].Method picks the n-th live component of that type (from 0);
 *                        a pointer-event argument is a tap at "x,y" (or at 0,0 when left out)
 *                        (InputField[n].set_text value types into an input field)
 *   tap Type[n]          a tap on the screen where that object is shown (its position through the
 *                        main camera), delivered as the event system would: to the pointer handlers
 *                        of the object or its parents, or, when it takes none (a door, a cage), to
 *                        the frontmost input panel on screen (SceneTable.Panels)
 *   tap x,y              a tap at that screen point, delivered to that input panel
 *   drag A B             press at A, move in steps to B and release; A and B are each Type[n] or a
 *                        screen point x,y; a press taken by no drag handler is released at B (a
 *                        swipe on a panel)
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
            case "tap": if (parts.Length > 1) Tap(parts[1]); return true;
            case "drag": if (parts.Length > 2) Drag(parts[1], parts[2]); return true;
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

    /// <summary>The live component named "Type" or "Type[n]" (the n-th, from 0), active ones first; null when there is none.</summary>
    static MonoBehaviour Live(string typeName)
    {
        int nth = 0, bracket = typeName.IndexOf('[');
        if (bracket > 0) { nth = int.Parse(typeName.Substring(bracket + 1).TrimEnd(']')); typeName = typeName.Substring(0, bracket); }
        var target = Engine.AllObjects().SelectMany(g => g.GetComponents<MonoBehaviour>())
            .Where(c => c.GetType().Name == typeName).OrderByDescending(c => c.gameObject.activeInHierarchy).Skip(nth).FirstOrDefault();
        if (target == null) Console.WriteLine("[host] no live " + typeName);
        return target;
    }

    /// <summary>Calls a public method of the first live component of the named type, as a tap or an animation event would.</summary>
    public static object Call(string typeName, string method, params string[] args)
    {
        var target = Live(typeName);
        if (target == null) return null;
        var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional && p.ParameterType != typeof(PointerEventData)) <= args.Length && x.GetParameters().Length >= args.Length);
        if (m == null) { Console.WriteLine("[host] " + target.GetType().Name + " has no public " + method + " taking " + args.Length + " argument(s)"); return null; }
        var ps = m.GetParameters();
        var values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType)
                : ps[i].ParameterType == typeof(PointerEventData) ? new PointerEventData() : ps[i].DefaultValue;
        try { return m.Invoke(target, values); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
    }

    /// <summary>A tap on the screen where the named object is shown: press, a frame, release.</summary>
    public static void Tap(string what)
    {
        GameObject target; Vector2 point;
        if (!Touch(what, out target, out point)) return;
        GameObject hit = Under(target);
        var e = new PointerEventData { position = point, pointerId = -1 };
        GameObject press = Handler<IPointerDownHandler>(hit);
        Send<IPointerDownHandler>(press, h => h.OnPointerDown(e));
        press = press ?? Handler<IPointerClickHandler>(hit);
        Wait(FrameTime);
        Send<IPointerUpHandler>(press, h => h.OnPointerUp(e));
        if (press != null && press == Handler<IPointerClickHandler>(hit)) Send<IPointerClickHandler>(press, h => h.OnPointerClick(e));
        Wait(FrameTime);
    }

    /// <summary>A drag from one object or screen point to another: press, ten moves a frame apart, release.</summary>
    public static void Drag(string from, string to)
    {
        GameObject a, b; Vector2 pa, pb;
        if (!Touch(from, out a, out pa) || !Touch(to, out b, out pb)) return;
        GameObject hitA = Under(a), hitB = Under(b);
        var e = new PointerEventData { position = pa, pointerId = -1 };
        GameObject press = Handler<IPointerDownHandler>(hitA), drag = Handler<IDragHandler>(hitA);
        Send<IPointerDownHandler>(press, h => h.OnPointerDown(e));
        press = press ?? Handler<IPointerClickHandler>(hitA);
        Wait(FrameTime);
        const int steps = 10;
        for (int i = 1; i <= steps; i++)
        {
            e.position = Vector2.Lerp(pa, pb, (float)i / steps);
            if (i == 1)
            {
                if (hitA != hitB) Send<IPointerExitHandler>(Handler<IPointerExitHandler>(hitA), h => h.OnPointerExit(e));
                Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(e));
                // A drag taken by another object than the press ends the press: no click follows.
                // With no drag handler, the press is released at the end (a swipe on a panel).
                if (drag != null && press != drag) { Send<IPointerUpHandler>(press, h => h.OnPointerUp(e)); press = null; }
            }
            Send<IDragHandler>(drag, h => h.OnDrag(e));
            if (i == steps && hitA != hitB) Send<IPointerEnterHandler>(Handler<IPointerEnterHandler>(hitB), h => h.OnPointerEnter(e));
            Wait(FrameTime);
        }
        Send<IPointerUpHandler>(press, h => h.OnPointerUp(e));
        if (press != null && press == Handler<IPointerClickHandler>(hitB)) Send<IPointerClickHandler>(press, h => h.OnPointerClick(e));
        Send<IEndDragHandler>(drag, h => h.OnEndDrag(e));
        Wait(FrameTime);
    }

    /// <summary>"x,y" is a screen point; "Type[n]" is that object, at the screen point where the main camera shows it.</summary>
    static bool Touch(string what, out GameObject target, out Vector2 point)
    {
        target = null;
        point = ((PointerEventData)Convert(what, typeof(PointerEventData))).position;
        if (what.Contains(",")) return true;
        var c = Live(what);
        if (c == null) return false;
        target = c.gameObject;
        point = Camera.main.WorldToScreenPoint(target.transform.position);
        return true;
    }

    /// <summary>
    /// What a touch on the object meets: the object itself when it or a parent takes pointer
    /// events (a card, a button), else the frontmost live input panel under everything on screen.
    /// </summary>
    static GameObject Under(GameObject target)
    {
        if (target != null && Handler<IEventSystemHandler>(target) != null) return target;
        foreach (var panel in SceneTable.Panels.Reverse())
        {
            var c = Engine.AllObjects().SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(x => x.GetType().Name == panel && x.isActiveAndEnabled);
            if (c != null) return c.gameObject;
        }
        Console.WriteLine("[host] nothing on screen takes the touch");
        return null;
    }

    /// <summary>The first object, from this one up its parents, with an active and enabled handler of T.</summary>
    static GameObject Handler<T>(GameObject go)
    {
        for (var t = go == null ? null : go.transform; t != null; t = t.parent)
            if (t.GetComponents<MonoBehaviour>().Any(c => c is T && c.isActiveAndEnabled)) return t.gameObject;
        return null;
    }

    /// <summary>Runs a pointer event on each active, enabled handler of T on the object (explicit implementations included).</summary>
    static void Send<T>(GameObject go, Action<T> call)
    {
        if (go == null) return;
        foreach (var c in go.GetComponents<MonoBehaviour>().Where(c => c is T && c.isActiveAndEnabled).ToList())
            try { call((T)(object)c); }
            catch (Exception e) { Debug.LogException(e); }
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
