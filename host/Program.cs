// The start: builds the scene, runs frames in real time and reads one command a line (README, "Start").
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Fixed simulation step in seconds: the loop advances the engine by exactly this amount per
    /// step, so one second of engine time is 50 steps.
    /// </summary>
    const float Frame = 0.02f;

    public static int Main(string[] args)
    {
        // Lines typed on standard input are queued by a background reader thread, so the frame
        // loop never blocks on Console.ReadLine and keeps stepping while no command is pending.
        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            // At end of input the queue is marked complete, so the loop can tell "no command yet"
            // apart from "no more commands ever".
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        Scene.Build();
        // One step runs before the wall clock starts, so engine time is one frame ahead of the
        // clock when the loop begins.
        Engine.Step(Frame);
        Stopwatch clock = Stopwatch.StartNew();
        float waitUntil = 0f;
        while (!Application.quitRequested)
        {
            // How far the wall clock is ahead of engine time; at most one frame is stepped per
            // pass, so after a slow pass the loop steps on every pass without sleeping until it
            // catches up. Example: elapsed 0.05 and engine time 0.02 give 0.03, which is at least
            // 0.02, so one step is taken.
            float behind = (float)clock.Elapsed.TotalSeconds - Engine.time;
            if (behind >= Frame) Engine.Step(Frame);
            else Thread.Sleep(5);
            // A pending "wait" holds back further commands while frames keep running, until engine
            // time reaches the absolute time that Run returned.
            if (Engine.time < waitUntil) continue;
            // TryTake does not block, so frames keep stepping while the queue is empty.
            if (!commands.TryTake(out string command))
            {
                // IsCompleted is true only when adding has ended and the queue is empty, so every
                // queued command still runs before the loop exits.
                if (commands.IsCompleted) break;
                continue;
            }
            // The command is echoed before it runs, so any output or error it causes follows its
            // own line.
            Console.Out.WriteLine("> " + command);
            // "quit" is handled here and never reaches Run.
            if (command.Trim() == "quit") break;
            // The lambda assigns waitUntil, and every command except "wait" returns 0, which lifts
            // any earlier wait. A failing command only prints its message and the loop goes on.
            // InnerException is preferred because methods run through MethodInfo.Invoke in Call
            // have their exceptions wrapped in a TargetInvocationException.
            try { Engine.Execute(() => waitUntil = Run(command.Trim())); }
            catch (Exception e) { Console.Out.WriteLine("! " + (e.InnerException ?? e).Message); }
            // A command can itself request quit, for example through a button's handler, and this
            // check ends the loop right after it.
            if (Application.quitRequested) break;
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>Runs one command; returns the engine time until which the next must wait.</summary>
    public static float Run(string command)
    {
        // The split yields at most three parts: the verb, the first argument, and the rest of the
        // line left unsplit. Example: "type Panel/InputField hello world" gives ["type",
        // "Panel/InputField", "hello world"], so typed text keeps its spaces.
        string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with "#" do nothing and set no wait.
        if (words.Length == 0 || words[0].StartsWith("#")) return 0f;
        // Everything after the first space, for verbs whose single argument may itself contain
        // spaces, such as a tap path or push pairs.
        string rest = words.Length > 1 ? command.Substring(command.IndexOf(' ') + 1).Trim() : "";
        switch (words[0])
        {
            // Returns an absolute engine time: "wait 1.5" at engine time 3.0 returns 4.5.
            case "wait": return Engine.time + float.Parse(rest, CultureInfo.InvariantCulture);
            // Arguments are split on single spaces with no quoting, so no call argument can
            // contain a space.
            case "call": Call(words[1], words.Length > 2 ? words[2].Split(' ') : new string[0]); break;
            case "press":
                // Press reports failure by returning false rather than throwing, so failure is
                // printed here as a note.
                if (!Need(words[1]).GetComponent<Button>().Press()) Console.Out.WriteLine("! not pressable now: " + words[1]);
                break;
            case "type":
                InputField field = Need(words[1]).GetComponent<InputField>();
                // The text is set first and onEndEdit is then fired with it, as when a user
                // finishes editing; with no text given the field is cleared.
                field.text = words.Length > 2 ? words[2] : "";
                field.onEndEdit.Invoke(field.text);
                break;
            // Any word other than "on" turns the toggle off.
            case "toggle": Need(words[1]).GetComponent<Toggle>().isOn = words[2] == "on"; break;
            case "tap": Tap(Need(rest)); break;
            // Key names are matched case-insensitively against KeyCode.
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
            case "network": Application.internetReachability = rest == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; break;
            case "push": Push(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
            case "show": Console.Out.Write(Show()); break;
            default: Console.Out.WriteLine("! commands: call Type.Method [args], press PATH, type PATH TEXT, toggle PATH on|off, tap PATH, key NAME, network on|off, push KEY=VALUE..., wait SECONDS, show, quit"); break;
        }
        // Every command other than "wait" returns 0, which the caller uses to clear the wait.
        return 0f;
    }

    /// <summary>The device receives a push message with these data.</summary>
    static void Push(string[] pairs)
    {
        var message = new Firebase.Messaging.FirebaseMessage();
        // Each pair is split at its first '=', so values may contain '=': "a=b=c" gives key "a"
        // and value "b=c". A pair with no '=' makes Substring throw, and Main prints the error.
        foreach (string pair in pairs) message.Data[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
        Firebase.Messaging.FirebaseMessaging.Receive(message);
    }

    static GameObject Need(string path)
    {
        // A missing object becomes an ArgumentException, so the command fails with the path in its
        // message instead of a null dereference later.
        return Scene.At(path) ?? throw new ArgumentException("no object at " + path);
    }

    /// <summary>A tap on a board object: OnMouseDown reaches it only through an enabled collider.</summary>
    public static void Tap(GameObject target)
    {
        // Only the first BoxCollider2D counts; the target must have it enabled and be active in
        // the hierarchy, otherwise a note is printed and nothing is sent.
        BoxCollider2D collider = target.GetComponents<BoxCollider2D>().FirstOrDefault();
        if (collider == null || !collider.enabled || !target.activeInHierarchy) { Console.Out.WriteLine("! not tappable now: " + target.name); return; }
        // OnMouseDown goes to every MonoBehaviour on the target, not only the first.
        foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnMouseDown");
    }

    /// <summary>Calls a public method of the scene's component of that type, as a button of the scene would.</summary>
    public static object Call(string target, string[] args)
    {
        // The target is split at its last dot: "EditProfileManager.SelectProfileAvatar" gives the
        // type "EditProfileManager" and the method "SelectProfileAvatar".
        string typeName = target.Substring(0, target.LastIndexOf('.')), methodName = target.Substring(target.LastIndexOf('.') + 1);
        // The component is matched by simple type name on the first object that has one.
        Component component = Scene.Find(typeName) ?? throw new ArgumentException("no component " + typeName);
        // Overloads are told apart only by name and parameter count, and the first match in
        // GetMethods order is used.
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length) ?? throw new ArgumentException("no method " + target);
        // Each text argument is converted by parameter type. A GameObject is looked up by path; a
        // Component subtype is the component of that type on the object at the path; an enum is
        // parsed by name, case-sensitively; anything else goes through Convert.ChangeType with
        // invariant culture, so "1.5" becomes 1.5f. Example: "call
        // EditProfileManager.SelectProfileAvatar 3" passes the int 3.
        object[] values = method.GetParameters().Select((p, i) => p.ParameterType == typeof(GameObject) ? Need(args[i])
            : typeof(Component).IsAssignableFrom(p.ParameterType) ? Need(args[i]).GetComponent(p.ParameterType)
            : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // Static methods are invoked with a null target.
        return method.Invoke(method.IsStatic ? null : component, values);
    }

    /// <summary>What a person would see: the screens shown, the open panels (top first) with the texts
    /// shown in each, and the seats on the board with their dice and tokens.</summary>
    public static string Show()
    {
        var text = new System.Text.StringBuilder();
        // Candidate screens are the public GameObject fields of components on root objects and on
        // the main menu canvas. The name filters drop the same list parents that
        // Scene.ListsWithTemplates opens, and drop prefabs, so neither is reported as a screen.
        foreach (MonoBehaviour manager in Engine.AllObjects.Where(g => g.transform.parent == null || g == UIManager.instance.mainMenuCanvasParent).SelectMany(g => g.GetComponents<MonoBehaviour>()))
            foreach (FieldInfo field in manager.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject) && !f.Name.EndsWith("ParentRef") && !f.Name.Contains("ContentParent") && !f.Name.EndsWith("Prefab")))
            {
                GameObject screen = field.GetValue(manager) as GameObject;
                // A screen is listed only if it is active, is not on the panel stack (panels are
                // listed separately below), and is a direct child of its manager's object.
                if (screen == null || !screen.activeInHierarchy || StackManager.stack.Contains(screen) || screen.transform.parent != manager.transform) continue;
                text.AppendLine("[screen] " + screen.name);
                foreach (Text t in Texts(screen.transform)) text.AppendLine("  " + t.name + ": " + t.text);
            }
        // Null entries on the stack are skipped; an inactive panel is still listed, marked
        // "(hidden)".
        foreach (GameObject panel in StackManager.stack.Where(p => p != null))
        {
            text.AppendLine("[panel] " + panel.name + (panel.activeInHierarchy ? "" : " (hidden)"));
            foreach (Text t in Texts(panel.transform)) text.AppendLine("  " + t.name + ": " + t.text);
        }
        if (StackManager.stack.Count == 0) text.AppendLine("[no panel open]");
        // A seat is any active object carrying either player manager component, on the online,
        // offline or tutorial board.
        foreach (GameObject seat in Engine.AllObjects.Where(g => g.activeInHierarchy && (g.GetComponents<OfflinePlayerManager>().Any() || g.GetComponents<PlayerManager>().Any())))
        {
            // "DiceHandller" is the child name that Scene.Seat creates and must be matched exactly
            // as spelled.
            Transform dice = seat.transform.Find("DiceHandller");
            // Tokens are found by the "<seat>_Token" name prefix. The position comes from the
            // handler on child 0, offline handler first, then online, else 0. A tap hint is added
            // only while that child's collider is enabled, giving the path for the tap command.
            var tokens = Engine.AllObjects.Where(g => g.name.StartsWith(seat.name + "_Token") && g.activeInHierarchy)
                .Select(g => g.transform.GetChild(0).gameObject)
                .Select(t => t.transform.parent.name + "=" + (t.GetComponent<OfflineTokenHandler>()?.currentPositionIndex ?? t.GetComponent<TokenHandler>()?.currentPositionIndex ?? 0)
                    + (t.GetComponent<BoxCollider2D>().enabled ? " (tap " + t.transform.parent.name + "/" + t.name + ")" : ""));
            // The dice sprite name is shown only while the dice object is active, with a tap hint
            // only while its collider is enabled.
            text.AppendLine("[board] " + Scene.PathOf(seat.transform) + (dice.gameObject.activeSelf ? " dice " + dice.Find("DiceSprite").GetComponent<SpriteRenderer>().sprite?.name
                + (dice.GetComponent<BoxCollider2D>().enabled ? " (tap " + seat.name + "/DiceHandller)" : "") : "") + " tokens " + string.Join(" ", tokens));
        }
        return text.ToString();
    }

    static System.Collections.Generic.IEnumerable<Text> Texts(Transform root)
    {
        // An inactive subtree is skipped whole, including all its descendants.
        if (!root.gameObject.activeInHierarchy) yield break;
        // Texts are yielded depth-first, each object's own non-empty texts before its children's,
        // in child order.
        foreach (Text t in root.gameObject.GetComponents<Text>()) if (!string.IsNullOrEmpty(t.text)) yield return t;
        for (int i = 0; i < root.childCount; i++)
            foreach (Text t in Texts(root.GetChild(i))) yield return t;
    }
}
