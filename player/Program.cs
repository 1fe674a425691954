// The start: stands in for the Unity player. It registers the build's scenes (Scenes.cs), loads the
// first one and runs the frame loop, reading one command a line from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text commands in place of a player: Main reads the options, Run starts the
/// game through Start and passes each remaining line to Command until "quit", the end of input or
/// an engine quit request. Execute splits a line into a command word and arguments and turns it
/// into InputFeed, GuiFeed or EngineLoop calls, most of them followed by frames so the input takes
/// effect. Objects are named through FindActive, which walks the active objects in the same order
/// Dump prints them, so a "#N" that Dump shows selects that same object.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The default data folder is "data" under the working directory.
        string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        string scene = null, server = null;
        bool tradeFair = false;
        // Only --trade-fair stands alone; the other options take the next argument, and an option
        // that is the last argument stops the scan, so "--scene Hill_01 --data" sets the scene and
        // leaves the data folder at its default. Unknown arguments are skipped.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--trade-fair") tradeFair = true;
            else if (i + 1 == args.Length) break;
            else if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--scene") scene = args[++i];
            else if (args[i] == "--server") server = args[++i];
        }
        Run(Console.In, data, scene, server, tradeFair);
        return 0;
    }

    /// <summary>Starts the game, as clean as a new process, with its data in dataFolder and runs the commands of input until quit.</summary>
    public static void Run(TextReader input, string dataFolder, string firstScene, string server = null, bool tradeFair = false)
    {
        Start(dataFolder, firstScene, server, tradeFair);
        string line;
        // The quit request is checked before each read, so once the game asks to quit no further
        // line is consumed.
        while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped without an echo.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") { Console.WriteLine("> " + line); break; }
            Command(line);
        }
    }

    /// <summary>Loads the first scene (build index 0 unless named) of a new start; server is the game
    /// server's host and port on this machine (localhost unless given); tradeFair starts the trade-fair
    /// build.</summary>
    public static void Start(string dataFolder, string firstScene, string server = null, bool tradeFair = false)
    {
        // The domain reset comes first; the server host, data path and scenes are set after it,
        // for this start.
        EngineLoop.ResetDomain(typeof(AppEntry).Assembly, typeof(Program).Assembly);
        if (server != null) StaticGameVar.localHost = server;
        EngineLoop.SetDataPath(Path.GetFullPath(dataFolder));
        Scenes.Register(tradeFair);
        // A named first scene is loaded by name; otherwise build index 0 is loaded.
        if (firstScene != null) EngineLoop.LoadFirstScene(firstScene);
        else EngineLoop.LoadFirstScene(0);
    }

    /// <summary>Runs one command line; a malformed one is reported and skipped.</summary>
    public static void Command(string line)
    {
        // The echo comes before execution, so any output a command prints follows its own line.
        Console.WriteLine("> " + line);
        try
        {
            Execute(line);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("player: " + e.Message);
        }
    }

    static void Execute(string line)
    {
        // For "axis Mouse X 0.5", cmd is "axis", arg is "Mouse X 0.5" and parts is ["Mouse", "X",
        // "0.5"]; repeated spaces give no empty parts.
        int space = line.IndexOf(' ');
        string cmd = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (cmd)
        {
            case "wait": EngineLoop.RunSeconds(Number(parts[0])); break;
            case "frames": EngineLoop.Run(int.Parse(parts[0], CultureInfo.InvariantCulture)); break;
            case "click": Click(arg); break;
            case "tap": Tap(arg); break;
            case "mouse": MoveMouse(arg); EngineLoop.Step(); break;
            case "down": InputFeed.Hold(KeyCode.Mouse0); EngineLoop.Step(); break;
            case "up": InputFeed.Release(KeyCode.Mouse0); EngineLoop.Step(); break;
            case "key": InputFeed.Press(InputFeed.ParseKey(arg)); EngineLoop.Run(2); break;
            case "hold": InputFeed.Hold(InputFeed.ParseKey(arg)); EngineLoop.Step(); break;
            case "release": InputFeed.Release(InputFeed.ParseKey(arg)); EngineLoop.Step(); break;
            // The axis name is everything before the last space and the value is the last part, so
            // names may contain spaces. With no space in arg, Substring(0, -1) throws
            // ArgumentOutOfRangeException, an ArgumentException, which Command reports.
            case "axis": InputFeed.SetAxis(arg.Substring(0, arg.LastIndexOf(' ')), Number(parts[parts.Length - 1])); break;
            case "set": Set(parts[0], Number(parts[1])); break;
            // Typed text goes both to the input feed and to the GUI feed.
            case "type": InputFeed.Type(arg); GuiFeed.Type(arg); EngineLoop.Step(); break;
            case "gui": GuiFeed.PressButton(arg); EngineLoop.Step(); break;
            case "dump": Dump(); break;
            case "scene": Console.WriteLine(SceneManager.GetActiveScene().name); break;
            default: Console.WriteLine("player: unknown command " + cmd); break;
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse with a dot whatever the machine's locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>The active objects in the order dump prints them: the scene's roots, then the kept ones, each depth first.</summary>
    static List<GameObject> ActiveObjects()
    {
        List<GameObject> found = new List<GameObject>();
        // The active scene's roots come first, then the persistent roots.
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects().Concat(EngineLoop.PersistentRoots()))
            Collect(root, found);
        return found;
    }

    static void Collect(GameObject go, List<GameObject> found)
    {
        // An inactive object ends its whole branch, since none of its children can be active in
        // the hierarchy.
        if (!go.activeInHierarchy) return;
        found.Add(go);
        foreach (Transform child in go.transform) Collect(child.gameObject, found);
    }

    /// <summary>NAME, a path ending in it (Page0/NAME), and NAME#N for the Nth of several (dump numbers them).</summary>
    static GameObject FindActive(string name)
    {
        // "Page0/Button#2" gives n = 2 and path ["Page0", "Button"]. A "#" at index 0, or one
        // followed by no number, stays part of the name.
        int hash = name.LastIndexOf('#'), n = 1;
        string[] path = (hash > 0 && int.TryParse(name.Substring(hash + 1), out n) ? name.Substring(0, hash) : name).Split('/');
        // The path only has to match the end of an object's ancestry, not from a root. Skip picks
        // the Nth match; an n of 0 selects the first.
        GameObject go = ActiveObjects().Where(g => Matches(g.transform, path, path.Length - 1)).Skip(Math.Max(n, 1) - 1).FirstOrDefault();
        if (go == null) Console.WriteLine("player: no active object " + name);
        return go;
    }

    static bool Matches(Transform t, string[] path, int last)
    {
        // Checks the last segment against t, then the segment before against t's parent, and so on
        // up to the first segment.
        return t != null && t.name == path[last] && (last == 0 || Matches(t.parent, path, last - 1));
    }

    static void Click(string name)
    {
        GameObject go = FindActive(name);
        if (go == null) return;
        // Only the first IClickable on the object is clicked.
        IClickable control = go.GetComponents<IClickable>().FirstOrDefault();
        if (control == null) { Console.WriteLine("player: " + name + " is not clickable"); return; }
        control.Click();
        EngineLoop.Step();
    }

    /// <summary>Moves a Slider or a Dropdown to a value, as a drag or a choice does: onValueChanged fires.</summary>
    static void Set(string name, float value)
    {
        GameObject go = FindActive(name);
        if (go == null) return;
        Slider slider = go.GetComponent<Slider>();
        Dropdown dropdown = go.GetComponent<Dropdown>();
        // A Slider wins over a Dropdown on the same object; a Dropdown gets the value truncated,
        // so 2.7 selects option 2.
        if (slider != null) slider.value = value;
        else if (dropdown != null) dropdown.value = (int)value;
        else { Console.WriteLine("player: " + name + " is no slider or dropdown"); return; }
        EngineLoop.Step();
    }

    /// <summary>A tap on the object NAME, or on the world point X Y Z, as the main camera shows it.</summary>
    static void Tap(string arg)
    {
        // When MoveMouse finds no object, nothing is pressed.
        if (!MoveMouse(arg)) return;
        InputFeed.Press(KeyCode.Mouse0);
        EngineLoop.Run(2);
    }

    /// <summary>The mouse to the screen point X Y, or to where the main camera shows the world point X Y Z or the object NAME.</summary>
    static bool MoveMouse(string arg)
    {
        string[] xyz = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float unused;
        Vector3 point;
        // Two numbers are a screen point used as is; three are a world point projected below.
        // Anything else, such as "1 2 3 4", is looked up as an object name.
        if (xyz.All(v => float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out unused)) && (xyz.Length == 2 || xyz.Length == 3))
        {
            point = new Vector3(Number(xyz[0]), Number(xyz[1]), xyz.Length == 3 ? Number(xyz[2]) : 0f);
            if (xyz.Length == 2)
            {
                InputFeed.MoveMouse(point.x, point.y);
                return true;
            }
        }
        else
        {
            GameObject go = FindActive(arg);
            if (go == null) return false;
            point = go.transform.position;
        }
        Camera cam = Camera.main;
        // Without a main camera the world point's x and y are used as screen coordinates
        // unchanged.
        Vector3 p = cam != null ? cam.WorldToScreenPoint(point) : point;
        InputFeed.MoveMouse(p.x, p.y);
        return true;
    }

    static void Dump()
    {
        Scene scene = SceneManager.GetActiveScene();
        StringBuilder sb = new StringBuilder("scene " + scene.name + " (" + scene.buildIndex + ")\n");
        List<GameObject> active = ActiveObjects();
        Dictionary<GameObject, int> numbers = new Dictionary<GameObject, int>();
        // Only names held by more than one active object are numbered, from 1 in active order,
        // matching the count FindActive skips for a plain NAME#N.
        foreach (IGrouping<string, GameObject> named in active.GroupBy(g => g.name).Where(g => g.Count() > 1))
        {
            int n = 0;
            foreach (GameObject go in named) numbers[go] = ++n;
        }
        foreach (GameObject go in active)
        {
            // Roots get depth 1, so every line is indented by at least two spaces.
            int depth = 1;
            for (Transform t = go.transform.parent; t != null; t = t.parent) depth++;
            DumpObject(go, depth, numbers.ContainsKey(go) ? go.name + "#" + numbers[go] : go.name, sb);
        }
        // The labels GuiFeed recorded in its last pass follow the objects.
        foreach (string label in GuiFeed.LastPass) sb.Append("  gui \"" + label + "\"\n");
        Console.Write(sb.ToString());
    }

    static void DumpObject(GameObject go, int depth, string name, StringBuilder sb)
    {
        sb.Append(new string(' ', depth * 2)).Append(name).Append(' ').Append(go.transform.position.ToString());
        // Rotation is printed only when it differs from identity.
        if (go.transform.rotation != Quaternion.identity) sb.Append(" rotation ").Append(go.transform.eulerAngles.ToString());
        foreach (IShowsText text in go.GetComponents<IShowsText>())
            if (!string.IsNullOrEmpty(text.ShownText)) sb.Append(" \"").Append(text.ShownText.Replace("\n", "\\n")).Append('"');
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Toggle toggle) sb.Append(toggle.isOn ? " [on]" : " [off]");
            else if (c is tk2dUIToggleButton toggleButton) sb.Append(toggleButton.IsOn ? " [on]" : " [off]");
            else if (c is Slider slider) sb.Append(" [value " + slider.value.ToString(CultureInfo.InvariantCulture) + "]");
            else if (c is Dropdown dropdown) sb.Append(" [option " + dropdown.value + "]");
            else if (c is SpriteRenderer sprite && sprite.enabled && sprite.sprite != null) sb.Append(" [sprite " + sprite.sprite.name + "]");
            else if (c is tk2dBaseSprite tk2d && tk2d.CurrentSprite.name != "") sb.Append(" [sprite " + tk2d.CurrentSprite.name + "]");
            // This is a separate test, so a Slider can show both its value and "[not
            // interactable]".
            if (c is Selectable selectable && !selectable.interactable) sb.Append(" [not interactable]");
        }
        Collider collider = go.GetComponent<Collider>();
        // An object is marked clickable when it has an IClickable and either no collider or an
        // enabled one.
        if (go.GetComponents<IClickable>().Length > 0 && (collider == null || collider.enabled)) sb.Append(" [clickable]");
        sb.Append('\n');
    }
}
