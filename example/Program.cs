/*
 * Reads commands from standard input until the input ends or a line reads "quit", trimming each
 * line and skipping blank ones. Run splits off the command word and dispatches: load, click and
 * drag each end with Engine.Frame, wait hands its seconds to Engine.Run, and show prints the
 * active object tree through ShowTree or one object's components through ShowComponent and Format.
 * Find reports a missing object itself, so callers just return. A failing command prints its
 * exception's message and the loop goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start program plays the engine's part: it reads commands on standard input, one a line
/// (load SCENE, click PATH, drag PATH > PATH, wait SECONDS, show [PATH], quit), until the end of
/// its input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Fixed members shown for a RectTransform, in this order, in place of walking its type
    /// hierarchy.
    /// </summary>
    static readonly string[] rectMembers = { "anchoredPosition", "sizeDelta", "anchorMin", "anchorMax", "offsetMin", "offsetMax", "pivot", "localScale", "localRotation", "position" };

    public static void Main()
    {
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim() == "") continue;
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                // Scenes are built through reflection, which wraps what Build throws.
                Console.WriteLine((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
            }
        }
    }

    static void Run(string line)
    {
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        // The argument is everything after the first space, trimmed; "drag A > B" gives command
        // "drag" and paths A and B.
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        string[] paths = arg.Split(" > ");
        GameObject go;
        switch (command)
        {
            case "load":
                SceneManager.LoadScene(arg);
                Engine.Frame();
                return;
            case "click":
                if ((go = Find(arg)) == null) return;
                Engine.Click(go);
                Engine.Frame();
                return;
            case "drag":
                // Without exactly one " > " the line falls through to "not a command".
                if (paths.Length != 2) break;
                // The second path is looked up only when the first is found, so at most one "no
                // object" message is printed.
                GameObject to = (go = Find(paths[0])) == null ? null : Find(paths[1]);
                if (to == null) return;
                Engine.Drag(go, to);
                Engine.Frame();
                return;
            case "wait":
                // Parsed with invariant culture, so "0.5" means half a second whatever the locale;
                // a bad number falls through to "not a command".
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) break;
                Engine.Run(seconds);
                return;
            case "show":
                if (arg == "")
                {
                    foreach (GameObject root in Engine.ActiveObjects())
                        if (root.transform.parent == null) ShowTree(root.transform, "");
                }
                else if ((go = Find(arg)) != null)
                    foreach (Component c in go.GetComponents<Component>()) ShowComponent(c);
                return;
        }
        Console.WriteLine("not a command: " + line);
    }

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) Console.WriteLine("no object at " + path);
        return go;
    }

    static void ShowTree(Transform t, string indent)
    {
        Text text = t.GetComponent<Text>();
        Console.WriteLine(indent + t.name + (text == null ? "" : " \"" + text.text + "\""));
        // A child whose own active flag is off is left out, along with its whole subtree.
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) ShowTree(t.GetChild(i), indent + "  ");
    }

    /// <summary>The type's name, then its own public state: members from Component and Behaviour are left out, but enabled.</summary>
    static void ShowComponent(Component c)
    {
        var members = new List<MemberInfo>();
        if (c is RectTransform)
            foreach (string name in rectMembers) members.Add(typeof(RectTransform).GetMember(name)[0]);
        else
            for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
            {
                var own = new List<MemberInfo>(t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));
                own.AddRange(t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));
                // Inserting each level at the front puts base-class members before derived ones.
                members.InsertRange(0, own);
            }
        // enabled is declared on Behaviour, where the walk stops, so it is added back at the
        // front.
        if (c is Behaviour) members.Insert(0, typeof(Behaviour).GetField("enabled"));
        var line = new StringBuilder(c.GetType().Name);
        foreach (MemberInfo m in members)
        {
            var field = m as FieldInfo;
            var property = m as PropertyInfo;
            // Write-only and indexed properties are skipped, as they have no value to read without
            // arguments.
            if (property != null && (property.GetGetMethod() == null || property.GetIndexParameters().Length > 0)) continue;
            Type type = field != null ? field.FieldType : property.PropertyType;
            // Delegates and UnityEngine.Events types are left out of the line.
            if (typeof(Delegate).IsAssignableFrom(type) || type.Namespace == "UnityEngine.Events") continue;
            try
            {
                line.Append(" " + m.Name + "=" + Format(field != null ? field.GetValue(c) : property.GetValue(c)));
            }
            catch (TargetInvocationException) { }
        }
        Console.WriteLine(line);
    }

    static string Format(object v)
    {
        // Unity's == treats a destroyed object as null, so it prints "null" rather than a name.
        if (v is UnityEngine.Object o) return o == null ? "null" : o.name;
        // Collections print only their size, e.g. a three-item list as "[3]".
        if (v is ICollection list) return "[" + list.Count + "]";
        if (v is string s) return "\"" + s + "\"";
        // Formattable values use invariant culture, so 1.5 prints "1.5" in any locale.
        if (v is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
        // A class without its own ToString prints its type's name.
        return v == null ? "null" : v.ToString() == v.GetType().ToString() ? v.GetType().Name : v.ToString();
    }
}
