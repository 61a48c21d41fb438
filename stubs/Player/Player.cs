// Stand-in for the Unity player, and the game's start: it makes the scene object with the TalbeVan
// component, points the server address at the given one (this machine by default), runs frames
// (FixedUpdate every 0.02 s of game time, Update each frame) and takes typed commands for the player's hands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
    public const float frameTime = 0.02f;
    public const int framesAfterCommand = 25;   // time for a request and its answer
    public readonly TalbeVan game;
    int urls, calls, note;      // what the device showed so far: store pages, Java calls, the last notification

    public Player(string dataPath, string ip)
    {
        EngineLoop.Reset();
        // A start is a new process: the game's static fields (the socket flags) start at their defaults
        foreach (FieldInfo f in typeof(TalbeVan).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
        Application.persistentDataPath = dataPath;
        game = GameObject.Find("TalbeVan").AddComponent<TalbeVan>();
        game.ip = ip;
        Scene();
    }

    // The colliders the scene's art would carry and the code never makes: the unit prototypes' body
    // colliders (under ProtoSoldat, which the code hides), and a trigger box on each prototype of the
    // base view (Proto2), over its floor (Pole) laid a little below them; the base name field's text object,
    // and the message box's text inside the box.
    void Scene()
    {
        GameObject.Find("BaseNameInputField").AddComponent<InputField>().textComponent = GameObject.Find("BaseNameText").AddComponent<Text>();
        GameObject.Find("MessageText").transform.SetParent(GameObject.Find("Message").transform, false);
        foreach (string u in new[] { "soldat_all", "Tank1", "Tank2", "civil" })
            GameObject.Find("ProtoSoldat/" + u).AddComponent<CapsuleCollider>();
        Run(2);     // Start, then Start2, which takes the prototypes
        foreach (Transform t in GameObject.all.Find(g => g.name == "Proto2").transform.children.ToArray())
        {
            if (t.gameObject.name.StartsWith("pole")) t.Find("Pole").localPosition = new Vector3(0, -1, 0);
            else t.gameObject.AddComponent<Collider>().isTrigger = true;
        }
    }

    public const string help = "click N [name] | down N [name] | up N [name] | cam N | type PATH TEXT | pick PATH N | " +
        "toggle PATH on|off | touch X Y | drag X1 Y1 X2 Y2 | pinch X Y D1 D2 | event NAME | back | text PATH | units | run N | quit";

    // Does one command, then runs the frames that follow it; returns what changed on screen.
    // Commands joined by ';' follow each other with no frames between (a double tap).
    public List<string> Do(string line)
    {
        string[] parts = line.Split(';');
        List<string> seen = new List<string>();
        for (int i = 0; i < parts.Length; i++) seen.AddRange(Do(parts[i], i < parts.Length - 1 ? 0 : framesAfterCommand));
        return seen;
    }

    List<string> Do(string line, int frames)
    {
        string[] a = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        List<string> seen = new List<string>();
        if (a.Length == 0) return seen;
        switch (a[0])
        {
            case "click":
            case "down":
            case "up":
                if (Press(a[0] == "click" ? "clickButton" : a[0] == "down" ? "DownButton" : "UpButton", a)) break;
                seen.Add("button " + a[2] + " is not on screen");
                return seen;
            case "cam": Send("setCam", int.Parse(a[1])); break;
            case "type":    // as a user types into the input field whose text object is PATH (NicText has none)
                Text t = GameObject.Find(a[1]).GetComponent<Text>();
                InputField f = (InputField)GameObject.all.SelectMany(g => g.components).FirstOrDefault(c => c is InputField i && i.textComponent == t);
                if (f != null) f.text = a.Length > 2 ? a[2] : "";
                else t.text = a.Length > 2 ? a[2] : "";
                break;
            case "pick": GameObject.Find(a[1]).GetComponent<Dropdown>().value = int.Parse(a[2]); break;
            case "toggle": GameObject.Find(a[1]).GetComponent<Toggle>().isOn = a[2] == "on"; break;
            case "touch":
            case "drag":
            case "pinch":
                float[] p = Array.ConvertAll(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)[1..], s => float.Parse(s, CultureInfo.InvariantCulture));
                // Each finger from x1 y1 to x2 y2: a touch stays, a pinch spreads two fingers about X Y from D1 to D2 apart
                float[][] fingers = a[0] == "touch" ? new[] { new[] { p[0], p[1], p[0], p[1] } } : a[0] == "drag" ? new[] { p } :
                    new[] { new[] { p[0] - p[2] / 2, p[1], p[0] - p[3] / 2, p[1] }, new[] { p[0] + p[2] / 2, p[1], p[0] + p[3] / 2, p[1] } };
                Touch(TouchPhase.Began, 0, fingers);
                if (a[0] != "touch")
                    for (int i = 1; i <= 10; i++) Touch(TouchPhase.Moved, i, fingers);
                Touch(TouchPhase.Ended, 10, fingers);
                Input.touchList.Clear();
                break;
            case "event": Send(a[1]); break;
            case "back": Input.keysDown.Add(KeyCode.Escape); frames = 1; break;
            case "text":
                GameObject o = Object(a[1]);
                seen.Add(a[1] + (o == null ? " is absent" : " = " + o.GetComponent<Text>()?.text + (o.activeInHierarchy ? "" : " (hidden)")));
                return seen;
            case "units": return Units();
            case "run": frames = int.Parse(a[1]); break;
            default: seen.Add("commands: " + help); return seen;
        }
        Run(frames);
        seen.AddRange(EngineLoop.TakeLog());
        // What the device shows outside the game's screens: the store page, the share sheet, the reminder
        for (; urls < Application.openedUrls.Count; urls++) seen.Add("store page " + Application.openedUrls[urls]);
        for (; calls < AndroidJavaObject.calls.Count; calls++)
            if (AndroidJavaObject.calls[calls].EndsWith(".currentActivity.Call(startActivity, android.content.Intent)"))
                seen.Add("share sheet: " + AndroidJavaObject.calls.FindLast(c => c.StartsWith(shareText)).Substring(shareText.Length).TrimEnd(')').Replace("\n", "\\n"));
        foreach (NotificationParams n in NotificationManager.sent)
            if (n.Id > note) seen.Add("notification in " + n.Delay + ": " + n.Title + ": " + n.Message);
        if (NotificationManager.sent.Count > 0) note = NotificationManager.sent[^1].Id;
        foreach (Exception e in EngineLoop.Errors) seen.Add("error: " + e.GetType().Name + ": " + e.Message);
        EngineLoop.Errors.Clear();
        return seen;
    }

    public void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Wait();
            EngineLoop.Frame(frameTime);
        }
    }

    // While a request is out, a frame lasts its real time (as on the device) or until the socket is ready.
    void Wait()
    {
        const BindingFlags own = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic;
        if (!(bool)typeof(TalbeVan).GetField("readySocket", own).GetValue(null)) return;
        bool sending = (int)typeof(TalbeVan).GetField("sockState", own).GetValue(null) == 0;
        try { ((Socket)typeof(TalbeVan).GetField("sock", own).GetValue(game)).Poll((int)(frameTime * 1e6), sending ? SelectMode.SelectWrite : SelectMode.SelectRead); }
        catch (Exception) { }       // closed in the game's last frame
    }

    const string shareText = "android.content.Intent.Call<AndroidJavaObject>(putExtra, android.content.Intent.EXTRA_TEXT, ";

    // A UI button: the pressed object (by its name, where a handler reads it) is the selected one;
    // false, and not pressed, where no shown object has the name.
    bool Press(string method, string[] a)
    {
        if (a.Length > 2 && (EventSystem.current.currentSelectedGameObject = GameObject.all.Find(g => g.name == a[2] && g.activeInHierarchy)) == null) return false;
        Send(method, int.Parse(a[1]));
        return true;
    }

    // A handler's exception is logged (EngineLoop.Errors) and the player goes on, as Unity does.
    void Send(string method, params object[] args)
    {
        try { EngineLoop.Call(game, method, args); }
        catch (Exception e) { EngineLoop.Errors.Add(e); }
    }

    // One frame with the fingers at step i of 10 of their ways.
    void Touch(TouchPhase phase, int i, float[][] fingers)
    {
        Input.touchList.Clear();
        for (int k = 0; k < fingers.Length; k++)
        {
            float[] f = fingers[k];
            Input.touchList.Add(new Touch { fingerId = k, phase = phase, position = i == 10 ? new Vector2(f[2], f[3]) : new Vector2(f[0] + (f[2] - f[0]) * i / 10, f[1] + (f[3] - f[1]) * i / 10) });
        }
        EngineLoop.Frame(frameTime);
    }

    // Each unit shown in battle: its name, where the camera shows it, and its health (healthMax less the damage
    // kept in health) and time as the battle menu shows them; then the camera.
    List<string> Units()
    {
        List<string> l = new List<string>();
        foreach (string side in new[] { "soldierBattle", "soldierAlien", "soldierNeutral" })
            foreach (TalbeVan.Soldier s in (TalbeVan.Soldier[])typeof(TalbeVan).GetField(side, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game))
                if (s.GO != null && s.GO.activeInHierarchy)
                    l.Add("unit " + s.GO.name + " at " + OnScreen(s.GO.transform.position) + ", health " + Math.Max(s.healthMax - s.health, 0) + "/" + s.healthMax + ", time " + s.time + "/" + s.timeMax);
        Camera c = Object("Main Camera").GetComponent<Camera>();
        Vector3 p = c.transform.position;
        l.Add(FormattableString.Invariant($"camera at {p.x:0.##} {p.y:0.##} {p.z:0.##}, field of view {c.fieldOfView:0.##}"));
        return l;
    }

    // The screen point (pixels, "x y") where the main camera shows a point of the world.
    public static string OnScreen(Vector3 p)
    {
        Camera c = Object("Main Camera").GetComponent<Camera>();
        Transform t = c.transform;
        Vector3 v = p - t.position;
        float w = Screen.width * c.rect.width, h = Screen.height * c.rect.height;
        float z = Vector3.Dot(v, t.forward.normalized) * (float)Math.Tan(c.fieldOfView * Math.PI / 360);
        return Math.Round((Vector3.Dot(v, t.right.normalized) / z * h / w + 1) / 2 * w + Screen.width * c.rect.x) + " " +
            Math.Round((Vector3.Dot(v, t.up.normalized) / z + 1) / 2 * h + Screen.height * c.rect.y);
    }

    // The object at the end of the path, hidden ones too, without making one.
    public static GameObject Object(string name)
    {
        return GameObject.all.FindLast(g => g.path == name || g.path.EndsWith("/" + name));
    }

    static void Main(string[] args)
    {
        string ip = "127.0.0.1", data = Application.persistentDataPath;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--ip") ip = args[i + 1];
            else if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--lang") Application.systemLanguage = Enum.Parse<SystemLanguage>(args[i + 1], true);
        }
        Player player = new Player(data, ip);
        Console.WriteLine("TalbeVan on the stand-in player; server " + ip + ":8301, saves in " + data);
        Console.WriteLine(help);
        Print(player.Do("run 50"));
        string line;
        while (!Application.quitCalled && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Print(player.Do(line));
    }

    // Long paths (the parts of a unit) are printed as their first and last names.
    static void Print(List<string> lines)
    {
        foreach (string l in lines)
        {
            int e = l.StartsWith("text ") ? l.IndexOf(" = ") : l.StartsWith("show ") || l.StartsWith("hide ") ? l.Length : -1;
            string[] path = e < 0 ? null : l.Substring(5, e - 5).Split('/');
            Console.WriteLine("  " + (path == null || path.Length < 4 ? l : l.Substring(0, 5) + path[0] + "/.../" + path[path.Length - 1] + l.Substring(e)));
        }
    }
}
