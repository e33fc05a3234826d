// The player's part of the engine: loads scenes, runs frames and turns typed commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the engine from typed text. Boot resets the host, sets GameLoop's execution order to
/// -100, registers the scenes and loads the first one. Execute then turns each line into pointer
/// moves and presses, UI clicks, field text, scene loads or a listing of the visible UI. Tap,
/// click, type and drag step frames through EngineHost.Frame after setting input, so their effects
/// land before the next line. Every command that names an object resolves it with Find: first as an
/// exact path from a root, then as a path suffix among active objects.
/// </summary>
public static class PlayerCommands
{
    public static void Boot(string scene)
    {
        EngineHost.Reset();
        EngineHost.SetExecutionOrder(typeof(GameLoop), -100);
        SceneTable.RegisterAll();
        LoadScene(scene);
    }

    /// Runs one command line; false when the player should end.
    public static bool Execute(string line, TextWriter output)
    {
        // Empty entries are dropped, so "  tap   X" still gives "tap" as the command word.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        // rest is the text after the command word with its inner spaces kept, e.g. "scene Level 5"
        // gives "Level 5"; type and drag use the split words instead.
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                // Parsed with the invariant culture, so "wait 1.5" uses a dot; float.Parse throws
                // on an empty or malformed number.
                EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "tap":
                Tap(rest, output);
                break;
            case "click":
                Click(rest, output);
                break;
            case "type":
                Type(words, output);
                break;
            case "drag":
                Drag(words, output);
                break;
            case "scene":
                LoadScene(rest);
                break;
            case "show":
                Show(output);
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        // Any command other than quit keeps the player going unless the engine has asked to quit.
        return !EngineHost.QuitRequested;
    }

    static void LoadScene(string scene)
    {
        int index;
        // Numeric text is a build index ("1" loads index 1); anything else is a scene name.
        if (int.TryParse(scene, out index))
            EngineHost.LoadScene(index);
        else
            EngineHost.LoadScene(scene);
        EngineHost.Frame();
    }

    static void Tap(string name, TextWriter output)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            output.WriteLine("no object " + name);
            return;
        }
        // The main camera projects the object's world position to the screen point the pointer
        // moves to.
        EngineHost.MousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
        // Pressed for one frame and released on the next, so the press and the release each fall
        // in a frame of their own.
        EngineHost.MouseHeld = true;
        EngineHost.Frame();
        EngineHost.MouseHeld = false;
        EngineHost.Frame();
    }

    static void Click(string path, TextWriter output)
    {
        GameObject target = Find(path);
        Button button = target != null ? target.GetComponent<Button>() : null;
        if (button == null)
        {
            // No such UI button: it may be an IMGUI button's label.
            EngineHost.GuiClick = path;
            EngineHost.Frame();
            return;
        }
        // A button that is inactive, disabled or not interactable is reported, not invoked, and a
        // frame still runs.
        if (button.gameObject.activeInHierarchy && button.enabled && button.interactable)
        {
            // As the event system does, an exception in a listener is logged and the game goes on.
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                EngineHost.Exceptions.Add(e);
                output.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
            }
        }
        else
            output.WriteLine("button " + path + " is not clickable");
        EngineHost.Frame();
    }

    static void Type(string[] words, TextWriter output)
    {
        // Needs at least three words: "type Name hello world" sets Name's text to "hello world",
        // with runs of spaces collapsed to one.
        GameObject target = words.Length > 2 ? Find(words[1]) : null;
        InputField field = target != null ? target.GetComponent<InputField>() : null;
        if (field == null)
            output.WriteLine("no input field " + (words.Length > 1 ? words[1] : ""));
        else
            field.text = string.Join(" ", words, 2, words.Length - 2);
        EngineHost.Frame();
    }

    static void Drag(string[] names, TextWriter output)
    {
        // The pointer stays held across all waypoints, one frame each; a missing name leaves it at
        // the previous point.
        EngineHost.MouseHeld = true;
        for (int i = 1; i < names.Length; i++)
        {
            GameObject target = Find(names[i]);
            if (target == null)
                output.WriteLine("no object " + names[i]);
            else if (target.GetComponent<RectTransform>() != null)
                EngineHost.MousePosition = target.transform.position;
            else
                EngineHost.MousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
            EngineHost.Frame();
        }
        EngineHost.MouseHeld = false;
        EngineHost.Frame();
    }

    static void Show(TextWriter output)
    {
        Scene scene = SceneManager.GetActiveScene();
        output.WriteLine("scene " + scene.buildIndex + " " + scene.name);
        foreach (GameObject root in EngineHost.RootObjects())
            Show(root, root.name, output);
    }

    static void Show(GameObject go, string path, TextWriter output)
    {
        // An inactive object is skipped along with its whole subtree.
        if (!go.activeInHierarchy)
            return;
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled)
            output.WriteLine(path + " = " + text.text);
        TMP_Text tmp = go.GetComponent<TMP_Text>();
        if (tmp != null && tmp.enabled)
            output.WriteLine(path + " = " + tmp.text);
        Button button = go.GetComponent<Button>();
        if (button != null && button.enabled)
            output.WriteLine(path + " [button" + (button.interactable ? "]" : ", not interactable]"));
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            // Paths are joined with "/", the same form Find accepts.
            Show(child, path + "/" + child.name, output);
        }
    }

    /// Finds an object by its path from a root ("Main_Canvas/ActionsUI/SwitchMode"), else the first
    /// active object whose path ends with the given one.
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        foreach (GameObject root in EngineHost.RootObjects())
        {
            // Roots sharing a name are tried in turn; the remaining parts go to Transform.Find,
            // e.g. "Main_Canvas/ActionsUI/SwitchMode" looks up "ActionsUI/SwitchMode" under
            // Main_Canvas.
            if (root.name != parts[0])
                continue;
            Transform found = parts.Length == 1 ? root.transform : root.transform.Find(path.Substring(parts[0].Length + 1));
            if (found != null && found.gameObject.activeInHierarchy)
                return found.gameObject;
        }
        // Breadth-first: the list grows while it is walked, and children of inactive objects are
        // never added.
        List<GameObject> stack = new List<GameObject>(EngineHost.RootObjects());
        for (int i = 0; i < stack.Count; i++)
        {
            GameObject go = stack[i];
            if (!go.activeInHierarchy)
                continue;
            // "ActionsUI/SwitchMode" matches Main_Canvas/ActionsUI/SwitchMode because the name and
            // its parents match the parts from the end.
            if (go.name == parts[parts.Length - 1] && EndsWithPath(go.transform, parts))
                return go;
            for (int c = 0; c < go.transform.childCount; c++)
                stack.Add(go.transform.GetChild(c).gameObject);
        }
        return null;
    }

    static bool EndsWithPath(Transform t, string[] parts)
    {
        // Walks up one parent per part; running out of parents before the parts are used up is a
        // mismatch.
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || t.name != parts[i])
                return false;
        return true;
    }
}
