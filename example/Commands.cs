/*
 * Reads one typed line at a time and turns it into frame input or printed scene state. Run guards
 * Execute: a number that will not parse prints a message, and any other exception goes to
 * Engine.Report, so the read loop goes on either way. Commands that change input or press a
 * control break out of the switch and get one Engine.Step. Commands that only print, or that step
 * for themselves, return early. Objects, PathOf, Matches and Find turn slash-joined paths into
 * scene objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part for input and screen: each typed command becomes input for the next frame, or
/// prints what the screen shows.
/// </summary>
public static class Commands
{
    /// <summary>Runs one command; false when the program should end. A script's exception is logged, as the engine does.</summary>
    public static bool Run(string line, TextWriter output)
    {
        try
        {
            return Execute(line, output);
        }
        catch (FormatException)
        {
            output.WriteLine("not a number: " + line.Trim());
            return true;
        }
        catch (Exception e)
        {
            Engine.Report(e);
            return true;
        }
    }

    static bool Execute(string line, TextWriter output)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // Parses word i with the invariant culture, so "1.5" reads and "abc" throws the
        // FormatException that Run reports; a missing word gives the default.
        float Number(int i, float otherwise = 0) => words.Length > i ? float.Parse(words[i], CultureInfo.InvariantCulture) : otherwise;
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                // Hands the first number, 0 if none is given, to Engine.Run and skips the step at
                // the end of Execute.
                Engine.Run(Number(1));
                return true;
            case "touch":
                // "touch 100" gives (100, 150): a missing y defaults to 150 and a missing x to 0.
                Input.SetTouch(new Vector2(Number(1), Number(2, 150)));
                break;
            case "release":
                Input.SetTouch(null);
                break;
            case "rdrag":
                // Mouse1 is held for exactly one step while the mouse moves by the two numbers;
                // the release comes after that step, and no step follows it here.
                Input.SetKey(KeyCode.Mouse1, true);
                Input.SetMouseMove(Number(1), Number(2));
                Engine.Step();
                Input.SetKey(KeyCode.Mouse1, false);
                return true;
            // A bare "click", "type" or "menu" fails its guard and falls to the default case as an
            // unknown command.
            case "click" when words.Length > 1:
                var buttons = Objects().Where(go => go.activeInHierarchy && Matches(go, words[1]))
                    .Select(go => go.GetComponent<Button>()).Where(b => b != null && b.enabled && b.interactable).ToList();
                // The third word picks among the matches in scene order, 0 when absent, so "click
                // Start 1" presses the second active, enabled, interactable match.
                int n = (int)Number(2);
                if (n >= buttons.Count)
                {
                    output.WriteLine("no button " + words[1]);
                    return true;
                }
                buttons[n].onClick.Invoke();
                break;
            case "type" when words.Length > 1:
                var text = Find(words[1])?.GetComponent<Text>();
                if (text == null)
                {
                    output.WriteLine("no input " + words[1]);
                    return true;
                }
                // Runs of spaces were dropped by the split, so the text is rebuilt with single
                // spaces; "type Name" alone sets it to an empty string.
                text.text = string.Join(" ", words.Skip(2));
                break;
            case "menu" when words.Length > 2:
                // Takes the first component, in order, whose type has a method of that name marked
                // ContextMenu; a null Find and no such method both leave m null.
                var method = Find(words[1])?.GetComponents<Component>().Select(c => (c, m: c.GetType().GetMethod(words[2], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)))
                    .FirstOrDefault(p => p.m?.GetCustomAttribute<ContextMenu>() != null);
                if (method?.m == null)
                {
                    output.WriteLine("no menu " + words[2]);
                    return true;
                }
                method.Value.m.Invoke(method.Value.c, null);
                break;
            // Texts first, then buttons, each in scene order; newlines print as \n so each entry
            // stays on one line.
            case "show" when words.Length == 1:
                var shown = Objects().Where(go => go.activeInHierarchy).ToList();
                foreach (var go in shown)
                    if (go.GetComponent<Text>() is Text t && t.enabled) output.WriteLine(PathOf(go) + ": " + t.text.Replace("\n", "\\n"));
                foreach (var go in shown)
                    if (go.GetComponent<Button>() is Button b && b.enabled && b.interactable) output.WriteLine("[button] " + PathOf(go));
                return true;
            case "show":
                // The rest of the line is one path, so a name with spaces such as "Main Camera" is
                // found.
                var path = string.Join(" ", words.Skip(1));
                var found = Find(path);
                if (found == null) output.WriteLine("no object " + path);
                else Describe(found, output);
                return true;
            default:
                output.WriteLine("unknown command: " + line.Trim());
                return true;
        }
        // Reached only by commands that break out of the switch, so their input is taken up in one
        // frame before the next line is read.
        Engine.Step();
        return true;
    }

    static void Describe(GameObject go, TextWriter output)
    {
        var t = go.transform;
        output.WriteLine($"{PathOf(go)}: active {go.activeInHierarchy}, position {t.position}, rotation {t.rotation}, scale {t.localScale}");
        if (go.GetComponent<Graphic>() is Graphic g) output.WriteLine($"  colour {g.color}");
        if (go.GetComponent<Image>() is Image i) output.WriteLine($"  sprite {(i.sprite ? i.sprite.name : "none")}, fill {i.fillAmount.ToString(CultureInfo.InvariantCulture)}");
        if (go.GetComponentInChildren<Text>(true) is Text text) output.WriteLine($"  text {text.text.Replace("\n", "\\n")}");
        if (go.GetComponent<Animator>() is Animator a && a.lastTrigger != null) output.WriteLine($"  animator {a.lastTrigger}");
    }

    /// <summary>Every object, depth first, in the order of the scenes.</summary>
    public static IEnumerable<GameObject> Objects()
    {
        IEnumerable<GameObject> Walk(Transform t) => new[] { t.gameObject }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Walk(t.GetChild(i))));
        // The roots and the result are both copied into lists, so objects made or destroyed while
        // a caller iterates do not change what it walks.
        return Engine.Roots.ToList().SelectMany(go => Walk(go.transform)).ToList();
    }

    public static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

    static bool Matches(GameObject go, string path)
    {
        var p = PathOf(go);
        // "Ready/Start" matches "Canvas/Menu/Ready/Start" and a copy ending "/Ready/Start(Clone)",
        // but "tart" matches neither, since a tail must follow a slash.
        return p == path || p.EndsWith("/" + path) || p.EndsWith("/" + path + "(Clone)") || p == path + "(Clone)";
    }

    /// <summary>The object whose path ends with PATH, an active one first.</summary>
    public static GameObject Find(string path) =>
        Objects().Where(go => Matches(go, path)).OrderBy(go => go.activeInHierarchy ? 0 : 1).FirstOrDefault();
}
