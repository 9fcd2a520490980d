// The host's side of a run: builds a scene as Unity would load it, runs the player loop and carries out typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Session.Start reads its options, clears Host and SceneKit state, applies platform, orientation,
/// prefs file and random seed, then builds the demo or game scene between Host.BeginScene and
/// Host.EndScene. Do splits a typed line and hands it to Run, which steps the player loop, feeds
/// simulated touches and keys through Input, prints object details, or quits, and prints any error
/// through Host.Exception instead of throwing. Find turns slash paths into objects for tap, drag,
/// show and ls. Ended becomes true once, through Quit or a "[quit]" line, and Do ignores every
/// command after that.
/// </summary>
public class Session
{
    public const string Usage = "usage: dotnet run --project player [-- --scene game|demo] [--platform Android|IPhonePlayer] [--portrait] [--prefs FILE] [--seed N]";
    /// <summary>
    /// 60 * 60 = 3600 steps is the most Settle will run while Input still reports a gesture in
    /// progress.
    /// </summary>
    const int MaxGestureFrames = 60 * 60;

    /// <summary>
    /// Holds the checked --scene value, "game" or "demo".
    /// </summary>
    public string Scene { get; private set; }
    /// <summary>
    /// Set by Quit, or by Do when a command printed "[quit]"; once true, Do returns at once.
    /// </summary>
    public bool Ended { get; private set; }

    // Every line printed since this session started (Host.Reset empties Host.Lines).
    public List<string> Lines
    {
        get { return Host.Lines; }
    }

    /// <summary>
    /// Options are read left to right, so a repeated option overwrites the earlier one. An unknown
    /// option, a missing value, or a bad scene, platform or seed throws ArgumentException before
    /// any global state changes.
    /// </summary>
    public static Session Start(params string[] args)
    {
        string scene = "game";
        RuntimePlatform platform = RuntimePlatform.Android;
        bool portrait = false;
        string prefs = null;
        int seed = 1;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
            case "--scene":
                scene = Value(args, ref i);
                if (scene != "game" && scene != "demo")
                {
                    throw new ArgumentException("unknown scene " + scene);
                }
                break;
            case "--platform":
                string name = Value(args, ref i);
                if (name != "Android" && name != "IPhonePlayer")
                {
                    throw new ArgumentException("unknown platform " + name);
                }
                platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), name);
                break;
            case "--portrait":
                portrait = true;
                break;
            case "--prefs":
                prefs = Value(args, ref i);
                break;
            case "--seed":
                // NumberStyles.Integer allows a sign and surrounding spaces, so "-3" is accepted;
                // "2.5" and "x" throw.
                if (!int.TryParse(Value(args, ref i), NumberStyles.Integer, CultureInfo.InvariantCulture, out seed))
                {
                    throw new ArgumentException("--seed needs a whole number");
                }
                break;
            default:
                throw new ArgumentException("unknown option " + args[i]);
            }
        }

        // Host and SceneKit are reset first, then the new platform, orientation, prefs path and
        // seed are set, all before the scene is built.
        Host.Reset();
        SceneKit.Forget();
        Application.platform = platform;
        Host.Portrait = portrait;
        PlayerPrefs.FilePath = prefs;
        // Seeding before Build makes any randomness during scene construction repeat for the same
        // --seed.
        UnityEngine.Random.InitState(seed);

        Session session = new Session();
        session.Scene = scene;
        Host.BeginScene();
        // If Build throws, EndScene still runs, the exception reaches Start's caller, and no
        // Session is returned.
        try
        {
            if (scene == "demo")
            {
                DemoScene.Build();
            }
            else
            {
                GameScene.Build();
            }
        }
        finally
        {
            Host.EndScene();
        }
        return session;
    }

    /// <summary>
    /// Moves i onto the value so the caller's loop skips it: with {"--seed","5"} and i = 0 it
    /// returns "5" and leaves i = 1, so the loop continues at 2.
    /// </summary>
    static string Value(string[] args, ref int i)
    {
        if (i + 1 >= args.Length)
        {
            throw new ArgumentException(args[i] + " needs a value");
        }
        return args[++i];
    }

    // Carries out one typed command; whatever goes wrong is printed and the session goes on.
    public void Do(string commandLine)
    {
        // Null separators split on any whitespace, and empty entries are dropped, so "  tap   Ball
        // " becomes ["tap", "Ball"]; a null line counts as empty.
        string[] words = (commandLine ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines, lines starting with "#", and every line after the run has ended are dropped
        // without output.
        if (words.Length == 0 || words[0].StartsWith("#") || Ended)
        {
            return;
        }
        // Only lines printed by this command, from this index on, are scanned for "[quit]".
        int printed = Host.Lines.Count;
        try
        {
            Run(words);
        }
        catch (Exception e)
        {
            Host.Exception(e);
        }
        // A script that called Application.Quit (which already told the scripts) ends the run as the device would.
        for (int i = printed; i < Host.Lines.Count && !Ended; i++)
        {
            if (Host.Lines[i] == "[quit]")
            {
                Ended = true;
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Each case returns once it has acted, or breaks when its words don't fit, which reaches the
    /// shared "bad arguments" message at the end.
    /// </summary>
    void Run(string[] words)
    {
        string command = words[0];
        switch (command)
        {
        case "wait":
            if (words.Length != 2)
            {
                break;
            }
            // "wait 1.5" runs Host.Run(1.5f); "wait -1" or "wait 2 3" prints bad arguments.
            float seconds;
            if (!Seconds(words[1], out seconds))
            {
                break;
            }
            Host.Run(seconds);
            return;
        case "tap":
            if (words.Length != 2)
            {
                break;
            }
            // Touchable has already printed why when it returns null, so the command just ends.
            GameObject tapped = Touchable(words[1]);
            if (tapped != null)
            {
                Input.Tap(tapped);
                Settle();
            }
            return;
        case "drag":
            // The gesture lasts 0.5 seconds unless a fourth word passes Seconds: "drag Ball Bed 2"
            // takes 2 seconds, and "drag Ball Bed x" prints bad arguments.
            float over = 0.5f;
            if ((words.Length != 3 && words.Length != 4) || (words.Length == 4 && !Seconds(words[3], out over)))
            {
                break;
            }
            GameObject dragged = Touchable(words[1]);
            if (dragged == null)
            {
                return;
            }
            // The target goes through Find, not Touchable, so it may be inactive and needs no
            // touch area.
            GameObject target = Find(words[2]);
            if (target == null)
            {
                Host.Print("[touch] nothing at " + words[2]);
                return;
            }
            Input.Drag(dragged, target, over);
            Settle();
            return;
        case "key":
            if (words.Length != 2 || words[1] != "back")
            {
                break;
            }
            // Unity reports Android's back button as KeyCode.Escape. Exactly two frames are
            // stepped, without Settle's wait on Input.Busy.
            Input.PressKey(KeyCode.Escape);
            Host.Step();
            Host.Step();
            return;
        // show and ls take the rest of the line as the path: names may hold spaces ("SFX 1").
        case "show":
            if (words.Length < 2)
            {
                break;
            }
            Show(string.Join(" ", words, 1, words.Length - 1));
            return;
        case "ls":
            List(words.Length >= 2 ? string.Join(" ", words, 1, words.Length - 1) : null);
            return;
        case "quit":
            if (words.Length != 1)
            {
                break;
            }
            Quit();
            return;
        default:
            Host.Print("unknown command: " + string.Join(" ", words) + " (wait S, tap PATH, drag PATH TARGET [S], key back, show PATH, ls [PATH], quit)");
            return;
        }
        Host.Print("bad arguments: " + string.Join(" ", words));
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse on any machine locale. Negative values, NaN (it fails
    /// the &gt;= test), infinity and anything from 1e6 up are rejected.
    /// </summary>
    static bool Seconds(string text, out float value)
    {
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value >= 0f && value < 1e6f;
    }

    // The object a finger can reach at that path, or null after printing why not.
    GameObject Touchable(string path)
    {
        // Find also returns inactive objects, so they are refused here.
        GameObject go = Find(path);
        if (go == null || !go.activeInHierarchy)
        {
            Host.Print("[touch] nothing at " + path);
            return null;
        }
        // A finger on a thing without a touch area of its own lands on the first enabled one inside it (a child's TouchCollider).
        if (go.GetComponent<Collider2D>() == null && go.GetComponent<UnityEngine.UI.Graphic>() == null)
        {
            // GetComponentsInChildren skips inactive children by default, and disabled areas are
            // passed over. An object with a UI Graphic is kept as it is, and if no enabled area is
            // found the object itself is returned.
            foreach (Collider2D area in go.GetComponentsInChildren<Collider2D>())
            {
                if (area.enabled)
                {
                    return area.gameObject;
                }
            }
        }
        return go;
    }

    // Steps frames until the finger has lifted.
    static void Settle()
    {
        // The do-while always steps at least one frame, even when Input is not busy after the
        // gesture starts.
        int frames = 0;
        do
        {
            Host.Step();
            frames++;
        }
        while (Input.Busy && frames < MaxGestureFrames);
    }

    // The player closes the app: scripts get OnApplicationQuit and the preferences are saved.
    public void Quit()
    {
        // A second call does nothing, because Ended is set before anything else.
        if (Ended)
        {
            return;
        }
        Ended = true;
        // SendMessage already reaches every script on a GameObject, so each active object is
        // messaged once however many MonoBehaviours it has. DontRequireReceiver keeps objects
        // without the method quiet.
        List<GameObject> told = new List<GameObject>();
        foreach (MonoBehaviour script in Host.AllComponents<MonoBehaviour>())
        {
            GameObject go = script.gameObject;
            if (go.activeInHierarchy && !told.Contains(go))
            {
                told.Add(go);
                go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
            }
        }
        PlayerPrefs.Save();
    }

    // ------------------------------------------------------------------ finding objects

    public static List<Transform> Roots()
    {
        // Keeps Host.Roots' order, which sets the order Find tries roots in.
        List<Transform> roots = new List<Transform>();
        foreach (GameObject go in Host.Roots())
        {
            roots.Add(go.transform);
        }
        return roots;
    }

    // "A/B/C" from a root by names; a bare name (or a path whose head is not a root) starts at the first
    // object of that name anywhere, breadth-first over every object, inactive ones included.
    public GameObject Find(string path)
    {
        // Starts are tried in order: roots named like the head, then every object of that name
        // breadth-first, roots included again. The first start whose whole path resolves wins, so
        // "A/B" tries the next A when the first has no child B.
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        string[] names = path.Split('/');
        List<Transform> starts = new List<Transform>();
        foreach (Transform root in Roots())
        {
            if (root.name == names[0])
            {
                starts.Add(root);
            }
        }
        starts.AddRange(Everywhere(names[0]));
        foreach (Transform start in starts)
        {
            Transform t = Descend(start, names);
            if (t != null)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// names[0] counts as matched by t, so a one-name path returns t itself. Each step takes the
    /// first child with the next name and never tries same-named siblings, and the walk returns
    /// null at the first missing name.
    /// </summary>
    static Transform Descend(Transform t, string[] names)
    {
        for (int i = 1; i < names.Length && t != null; i++)
        {
            Transform next = null;
            for (int c = 0; c < t.childCount; c++)
            {
                if (t.GetChild(c).name == names[i])
                {
                    next = t.GetChild(c);
                    break;
                }
            }
            t = next;
        }
        return t;
    }

    /// <summary>
    /// Children are reached through Transform whatever their active state, and breadth-first order
    /// lists shallower matches before deeper ones.
    /// </summary>
    static List<Transform> Everywhere(string name)
    {
        List<Transform> found = new List<Transform>();
        Queue<Transform> queue = new Queue<Transform>(Roots());
        while (queue.Count > 0)
        {
            Transform t = queue.Dequeue();
            if (t.name == name)
            {
                found.Add(t);
            }
            for (int i = 0; i < t.childCount; i++)
            {
                queue.Enqueue(t.GetChild(i));
            }
        }
        return found;
    }

    /// <summary>
    /// A C under B under root A gives "A/B/C", which Find can resolve again unless a name holds
    /// '/'.
    /// </summary>
    public static string PathOf(Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    // ------------------------------------------------------------------ show and ls

    void List(string path)
    {
        // Only activeSelf is marked, so a child of an inactive parent prints without "(inactive)".
        if (path == null)
        {
            foreach (Transform root in Roots())
            {
                Host.Print(root.name + (root.gameObject.activeSelf ? "" : " (inactive)"));
            }
            return;
        }
        GameObject go = Find(path);
        if (go == null)
        {
            Host.Print("no object " + path);
            return;
        }
        Transform t = go.transform;
        // Only direct children are listed, each by its full path.
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            Host.Print(PathOf(child) + (child.gameObject.activeSelf ? "" : " (inactive)"));
        }
    }

    void Show(string path)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Host.Print("no object " + path);
            return;
        }
        Transform t = go.transform;
        Host.Print(PathOf(t) + ": activeSelf " + go.activeSelf + ", activeInHierarchy " + go.activeInHierarchy
            + ", position " + t.position + ", tag " + go.tag + ", layer " + go.layer);
        Host.Print("  parent: " + (t.parent != null ? PathOf(t.parent) : "(root)"));
        List<string> children = new List<string>();
        for (int i = 0; i < t.childCount; i++)
        {
            children.Add(t.GetChild(i).name);
        }
        Host.Print("  children: " + (children.Count == 0 ? "(none)" : string.Join(", ", children)));
        // Null components are skipped so GetType is never called on them.
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c == null)
            {
                continue;
            }
            // Only Behaviours have an enabled flag, so other components are never marked disabled.
            Host.Print("  " + c.GetType().FullName + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
            foreach (string member in Members(c))
            {
                Host.Print("    " + member);
            }
        }
    }

    // "name = value" for each public field and readable property of the component's own types
    // (Object's and Component's plumbing left out), skipping ones that throw.
    static List<string> Members(Component c)
    {
        // The walk runs from the runtime type up through its bases and stops before Component or
        // Object. DeclaredOnly reads each level's own members once, and seen keeps the most
        // derived member when a base declares the same name. A field or getter that throws is left
        // out, so one failure does not stop the rest.
        List<string> lines = new List<string>();
        HashSet<string> seen = new HashSet<string>();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
        for (Type t = c.GetType(); t != null && t != typeof(Component) && t != typeof(UnityEngine.Object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(flags))
            {
                if (seen.Add(f.Name))
                {
                    try
                    {
                        lines.Add(f.Name + " = " + Format(f.GetValue(c)));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            foreach (PropertyInfo p in t.GetProperties(flags))
            {
                // Reading Renderer.material would give the renderer a copy of its material: its sharedMaterial is shown.
                if (p.GetIndexParameters().Length > 0 || p.GetGetMethod() == null || p.IsDefined(typeof(ObsoleteAttribute), true) || !seen.Add(p.Name)
                    || (c is Renderer && p.Name == "material"))
                {
                    continue;
                }
                try
                {
                    lines.Add(p.Name + " = " + Format(p.GetValue(c)));
                }
                catch (Exception)
                {
                }
            }
        }
        return lines;
    }

    /// <summary>
    /// Unity objects come before the null test: a destroyed one has a live reference but compares
    /// equal to null, and prints "null". Strings come before IEnumerable because a string is also a
    /// sequence of chars.
    /// </summary>
    public static string Format(object value)
    {
        if (value is UnityEngine.Object o)
        {
            return o == null ? "null" : o.name;
        }
        if (value == null)
        {
            return "null";
        }
        if (value is string s)
        {
            return "\"" + s.Replace("\n", "\\n") + "\"";
        }
        if (value is Delegate d)
        {
            List<string> calls = new List<string>();
            foreach (Delegate call in d.GetInvocationList())
            {
                calls.Add((call.Target is UnityEngine.Object target ? target.name + "." : "") + call.Method.Name);
            }
            return "[" + string.Join(", ", calls) + "]";
        }
        if (value is IEnumerable items)
        {
            List<string> names = new List<string>();
            foreach (object item in items)
            {
                // Items are not formatted recursively: a nested list prints its type name. For
                // example, int[]{1, 2} gives "2 [1, 2]".
                names.Add(item is UnityEngine.Object || item is string || item == null ? Format(item) : Convert.ToString(item, CultureInfo.InvariantCulture));
            }
            return names.Count + " [" + string.Join(", ", names) + "]";
        }
        if (value is IFormattable formattable)
        {
            // Invariant formatting prints 0.5f as "0.5" whatever the machine's culture.
            return formattable.ToString(null, CultureInfo.InvariantCulture);
        }
        return value.ToString();
    }
}
