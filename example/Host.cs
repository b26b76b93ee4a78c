// The console host: does the engine's run-time part. It registers the two scenes and their
// prefabs, loads level 0 and turns commands (click, drag, tap, swipe, key, wait, send, show) into
// input and frames. Web requests go through the proxy that HTTP_PROXY and HTTPS_PROXY name, by
// default a closed port on this machine, so none leaves it.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Every writable static field of the game's assembly, paired with its value as first seen.
    /// Filled once, then written back on each Start.
    /// </summary>
    static List<(FieldInfo, object)> launchStatics;

    /// <summary>
    /// Runs before any member of Host is used, so the proxy settings exist before the first Start.
    /// A setting the caller already gave is left as it is.
    /// </summary>
    static Host()
    {
        foreach (var setting in new[] { "HTTP_PROXY", "HTTPS_PROXY" })
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(setting))) Environment.SetEnvironmentVariable(setting, "http://127.0.0.1:9");
    }

    /// <summary>A fresh start of the program: statics as at launch, settings read, the menu loaded.</summary>
    public static void Start()
    {
        // Only the first Start takes the snapshot, before any level has run, so later calls reset
        // statics to their launch values. Open generic types, consts and readonly fields are
        // skipped, because their values cannot be read or written back this way.
        if (launchStatics == null)
            launchStatics = typeof(MainMenuScript).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
        foreach (var (field, value) in launchStatics) field.SetValue(null, value);
        // Statics are restored before the engine resets and level 0 loads, so the menu's scripts
        // start from launch values; one frame then runs.
        Engine.Reset();
        Engine.RegisterLevel(0, "Menu", MenuScene.Build);
        Engine.RegisterLevel(1, "GameScene", GameScene.Build);
        Engine.LoadLevel(0);
        Engine.Frame();
    }

    /// <summary>Runs one command line; '#' starts a comment.</summary>
    public static void Run(string line)
    {
        // Everything from the first '#' is dropped, then the rest is split on spaces, so "click
        // Play # go" gives two words.
        string[] w = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        Console.WriteLine("> " + string.Join(" ", w));
        // Invariant culture, so "0.5" parses whatever the machine's locale.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        // A command with the wrong number of words falls through to default.
        switch (w[0])
        {
            case "click" when w.Length == 2: Press(Aim(w[1])); break;
            case "drag" when w.Length == 3: Drag(Aim(w[1]), new Vector2(0, F(2)), 10); break;
            case "tap" when w.Length == 3: Press(new Vector2(F(1), F(2))); break;
            // The swipe covers 20% of screen height from the centre, in one step. Any word other
            // than up or down swipes right.
            case "swipe" when w.Length == 2:
                float d = 0.2f * Screen.height;
                Vector2 move = w[1] == "up" ? new Vector2(0, d) : w[1] == "down" ? new Vector2(0, -d) : new Vector2(d, 0);
                Drag(new Vector2(Screen.width / 2f, Screen.height / 2f), move, 1);
                break;
            // Down for one frame, up the next, then one more frame.
            case "key" when w.Length == 2:
                Engine.Key(w[1], true); Engine.Frame();
                Engine.Key(w[1], false); Engine.Frame();
                Engine.Frame();
                break;
            case "wait" when w.Length == 2: Engine.Wait(F(1)); break;
            case "send" when w.Length >= 3:
                var target = GameObject.Find(w[1]);
                // Only active objects are found. Words after the message name are joined into one
                // string argument; with none, the argument is null.
                if (target == null) Console.WriteLine("no active object " + w[1]);
                else target.SendMessage(w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                break;
            case "show" when w.Length >= 2:
                string name = string.Join(" ", w.Skip(1));
                // Every active object with that exact name, which may contain spaces, is printed
                // with its whole subtree, inactive children included.
                foreach (var go in Engine.Objects.Where(g => g.name == name && g.activeInHierarchy).ToList()) Show(go.transform, "");
                break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>The screen point of the named object's collider (or position), through the main camera.</summary>
    static Vector2 Aim(string name)
    {
        var go = GameObject.Find(name);
        // A missing object gives (-1, -1), which the caller still presses.
        if (go == null) { Console.WriteLine("no active object " + name); return new Vector2(-1, -1); }
        // Only a 3D BoxCollider's centre counts, scaled by the object's world scale. Any other
        // object is aimed at by its position.
        var box = go.GetComponent<BoxCollider>();
        Vector3 at = box != null ? go.transform.position + Vector3.Scale(go.transform.lossyScale, box.center) : go.transform.position;
        return Engine.WorldToScreen(at);
    }

    static void Press(Vector2 at)
    {
        Engine.Pointer(at, true); Engine.Frame();
        Engine.Pointer(at, false); Engine.Frame();
    }

    /// <summary>
    /// Takes steps + 2 frames: press, steps moves, then release at the end point. A swipe's one
    /// step makes three frames.
    /// </summary>
    static void Drag(Vector2 from, Vector2 by, int steps)
    {
        Engine.Pointer(from, true); Engine.Frame();
        for (int i = 1; i <= steps; i++) { Engine.Pointer(from + by * i / steps, true); Engine.Frame(); }
        Engine.Pointer(from + by, false); Engine.Frame();
    }

    static void Show(Transform t, string indent)
    {
        var p = t.position;
        string line = indent + t.name + string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
        // Line breaks in text are escaped so each object stays on one line. Children are indented
        // two spaces per level.
        if (t.GetComponent<TextMesh>() is TextMesh text) line += " text=\"" + text.text.Replace("\n", "\\n") + "\" colour=" + text.color;
        if (t.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) line += " colour=" + sprite.color + (sprite.sprite != null ? " sprite=" + sprite.sprite.name : "");
        if (t.GetComponent<Renderer>() is Renderer r && !r.enabled) line += " hidden";
        if (t.GetComponent<Collider>() is Collider c) line += c.enabled ? " collider=on" : " collider=off";
        Console.WriteLine(line + (t.gameObject.activeSelf ? " active" : " inactive"));
        foreach (Transform child in t) Show(child, indent + "  ");
    }
}
