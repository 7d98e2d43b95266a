/*
 * Reads one command line, plays it into the engine loop through the Input and EventSystem statics,
 * and returns the text to print, empty when there is nothing to report. Run separates the verb
 * from the rest of the line. Input verbs set a key or mouse state and step frames through Frames,
 * so scripts see the change during a frame. Press and Type find their target with Find, which
 * counts only objects that Shown accepts. Parse and lookup errors come back as a "Can't do that"
 * message, but a failure inside a pressed button's handler escapes Run as
 * TargetInvocationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's commands, one a line (README lists them). Each runs frames through the engine
/// stand-in and answers with what there is to see.
/// </summary>
public static class Commands
{
    public static string Run(string line)
    {
        // The count of 2 keeps everything after the first space together, so "type Foo.field hello
        // world" gives the verb "type" and the rest "Foo.field hello world".
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        string rest = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "frames": Frames(int.Parse(rest)); return "";
                // The key is down for exactly one frame; the release is set without a frame of its
                // own, so scripts only see it on the next command's frames.
                case "key": Input.SetKey(Key(rest), true); Frames(1); Input.SetKey(Key(rest), false); return "";
                case "hold": Input.SetKey(Key(rest), true); return "";
                case "release": Input.SetKey(Key(rest), false); return "";
                case "mouse":
                    string[] xy = rest.Split(' ');
                    Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
                    return "";
                // The button is down for one frame and up for the next, so scripts see both the
                // press and the release before the command returns.
                case "click": Input.SetMouseButton(Button(rest), true); Frames(1); Input.SetMouseButton(Button(rest), false); Frames(1); return "";
                case "down": Input.SetMouseButton(Button(rest), true); Frames(1); return "";
                case "up": Input.SetMouseButton(Button(rest), false); Frames(1); return "";
                case "scroll": Input.Scroll(float.Parse(rest)); Frames(1); return "";
                case "press": return Press(rest);
                case "type": return Type(rest);
                case "show": return Show();
                case "pos": return Pos(rest);
                case "pause": EngineLoop.Pause(); return "";
                default: return "Unknown command: " + words[0];
            }
        }
        catch (Exception e) when (!(e is TargetInvocationException))
        {
            return "Can't do that: " + e.Message;
        }
    }

    static void Frames(int count)
    {
        // Stops early once the loop is quitting; a zero or negative count runs no frame.
        for (int i = 0; i < count && !EngineLoop.quitting; i++) EngineLoop.Frame();
    }

    /// <summary>
    /// Key names match KeyCode members ignoring case; an unknown name throws, and Run reports it.
    /// </summary>
    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name.Trim(), true);
    /// <summary>
    /// An empty argument means button 0.
    /// </summary>
    static int Button(string b) => b.Trim().Length == 0 ? 0 : int.Parse(b);

    /// <summary>The n-th active component of the named type (Type or Type#n).</summary>
    static Component Find(string spec)
    {
        int n = 1;
        int hash = spec.IndexOf('#');
        // "Type#2" selects the second match and plain "Type" the first; matching is on the
        // component's simple type name only.
        if (hash >= 0) { n = int.Parse(spec.Substring(hash + 1)); spec = spec.Substring(0, hash); }
        var found = EngineLoop.Objects.Where(Shown)
            .SelectMany(o => o.GetComponents<Component>()).Where(c => c.GetType().Name == spec).ToList();
        if (found.Count < n) throw new ArgumentException("no active " + spec + (n > 1 ? " #" + n : ""));
        return found[n - 1];
    }

    /// <summary>
    /// A click on the shown button that calls the method on that component; the pointer is over the
    /// UI while the button runs and for one frame.
    /// </summary>
    static string Press(string rest)
    {
        // The spec is "Component.Method" or "Component#n.Method", split at the last dot; a spec
        // with no dot makes Substring throw, which Run reports.
        string spec = rest.Split(' ')[0];
        int dot = spec.LastIndexOf('.');
        Component target = Find(spec.Substring(0, dot));
        string name = spec.Substring(dot + 1);
        // The button qualifies only if a listener has this exact component instance (compared by
        // reference) as its target and a method with this name; the first shown match wins.
        Button button = EngineLoop.Objects.Where(Shown).Select(o => o.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.onClick.listeners.Any(call => call.Target == (object)target && call.Method.Name == name));
        if (button == null) return "no button calls " + spec;
        if (!button.interactable) return button.name + " is not interactable";
        // The flag stays set for the click and one frame, and the finally block clears it even
        // when the handler throws.
        EventSystem.pointerOverUI = true;
        try
        {
            button.onClick.Invoke();
            Frames(1);
        }
        catch (Exception e) { throw new TargetInvocationException(e); }
        finally { EventSystem.pointerOverUI = false; }
        return "";
    }

    static string Type(string rest)
    {
        string[] parts = rest.Split(' ', 2);
        int dot = parts[0].LastIndexOf('.');
        Component target = Find(parts[0].Substring(0, dot));
        FieldInfo field = target.GetType().GetField(parts[0].Substring(dot + 1));
        ((InputField)field.GetValue(target)).text = parts.Length > 1 ? parts[1] : "";
        Frames(1);
        return "";
    }

    /// <summary>Active, and, for UI, not parked off the screen (as the coin game's panel is while unused).</summary>
    static bool Shown(GameObject o)
    {
        if (!o.activeInHierarchy) return false;
        // Non-UI objects count as shown whenever they are active in the hierarchy.
        if (!(o.transform is RectTransform)) return true;
        Vector3 p = o.transform.position;
        // A UI object counts only while its position lies within one screen width and height of
        // the origin; a panel moved to x = -5000 is skipped.
        return Math.Abs(p.x) <= UnityEngine.Screen.width && Math.Abs(p.y) <= UnityEngine.Screen.height;
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    static string Show()
    {
        var sb = new StringBuilder(EngineLoop.sceneName);
        foreach (GameObject o in EngineLoop.Objects.Where(Shown))
        {
            // Text takes precedence over InputField. Newlines become " / " so each object stays on
            // one output line.
            string text = o.GetComponent<Text>()?.text ?? o.GetComponent<InputField>()?.text;
            if (text != null && text.Length > 0) sb.Append('\n').Append(Path(o.transform)).Append(": ").Append(text.Replace("\n", " / "));
            Button button = o.GetComponent<Button>();
            if (button != null) sb.Append("\n[").Append(Path(o.transform)).Append(']').Append(button.interactable ? "" : " (disabled)");
        }
        return sb.ToString();
    }

    static string Pos(string spec)
    {
        int n = 1;
        int hash = spec.IndexOf('#');
        if (hash >= 0) { n = int.Parse(spec.Substring(hash + 1)); spec = spec.Substring(0, hash); }
        // Unlike Find, this matches the GameObject's name and includes inactive and off-screen
        // objects, which the output then labels.
        GameObject o = EngineLoop.Objects.Where(g => g.name == spec).ElementAtOrDefault(n - 1);
        if (o == null) return "No object " + spec;
        Vector3 p = o.transform.position;
        Camera camera = Camera.main;
        string screen = camera == null ? "no camera" : Screen(camera.WorldToScreenPoint(p));
        return $"{spec}: world ({p.x:0.##}, {p.y:0.##}, {p.z:0.##}) screen {screen} {(o.activeInHierarchy ? "active" : "inactive")}";
    }

    /// <summary>
    /// A NaN x from WorldToScreenPoint is reported as behind the camera.
    /// </summary>
    static string Screen(Vector3 s) => float.IsNaN(s.x) ? "behind the camera" : $"({s.x:0} {s.y:0})";
}
